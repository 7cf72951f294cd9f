using System;

using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Implements the <see cref="IDebuggableTerminal"/> interface.
    /// </summary>
    internal class DebuggableTerminal : InfiniteLifetimeObjectBase, IDebuggableTerminal
    {
        /// <summary>
        /// Never null after construction; all members read straight through it.
        /// </summary>
        private Terminal terminal;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebuggableTerminal"/> class.
        /// </summary>
        /// <param name="terminal">The Terminal to wrap.</param>
        public DebuggableTerminal(Terminal terminal)
        {
            // The null check here is the only validation; Id, Key and ErrorAlias may still be null
            // on the terminal.
            if (terminal == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(1084));
            }
            this.terminal = terminal;
        }

        /// <summary>
        /// Gets the EBNF object in which the node was defined; otherwise, null.
        /// </summary>
        /// <value>The EBNF object in which the node was defined; otherwise, null.</value>
        public QuaneniaSoftware.Text.TextPositionRange EbnfPositionRange
        {
            get
            {
                return terminal.GetEbnfPositionRange();
            }
        }

        /// <summary>
        /// Gets the error alias; otherwise, null.
        /// </summary>
        /// <value>The error alias; otherwise, null.</value>
        public string ErrorAlias
        {
            get
            {
                return terminal.ErrorAlias;
            }
        }

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        public int? Id
        {
            get
            {
                // Nullable: a terminal need not have a numeric id, and null is passed through
                // unchanged.
                return terminal.Id;
            }
        }

        /// <summary>
        /// Gets the unique key.
        /// </summary>
        /// <value>The unique key.</value>
        public string Key
        {
            get
            {
                return terminal.Key;
            }
        }
    }
}
