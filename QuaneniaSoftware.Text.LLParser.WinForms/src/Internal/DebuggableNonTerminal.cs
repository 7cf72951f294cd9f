using System;

using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Implements the <see cref="IDebuggableNonTerminal"/> interface.
    /// </summary>
    internal class DebuggableNonTerminal : InfiniteLifetimeObjectBase, IDebuggableNonTerminal
    {
        /// <summary>
        /// Assigned only through the private setter in the constructor, so it is never null once
        /// built.
        /// </summary>
        private NonTerminal nonTerminal;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebuggableNonTerminal"/> class.
        /// </summary>
        /// <param name="nonTerminal">The NonTerminal to wrap.</param>
        public DebuggableNonTerminal(NonTerminal nonTerminal)
        {
            // Guarding here means the pass-through getters below need no null checks of their own.
            if (nonTerminal == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(1058));
            }
            this.NonTerminal = nonTerminal;
        }

        /// <summary>
        /// Gets or sets the NonTerminal.
        /// </summary>
        /// <value>The NonTerminal.</value>
        internal NonTerminal NonTerminal
        {
            get
            {
                return this.nonTerminal;
            }
            // The setter is private so the wrapped non-terminal cannot be swapped after
            // construction.
            private set
            {
                this.nonTerminal = value;
            }
        }

        /// <summary>
        /// Gets the EBNF object in which the node was defined; otherwise, null.
        /// </summary>
        /// <value>The EBNF object in which the node was defined; otherwise, null.</value>
        public QuaneniaSoftware.Text.TextPositionRange EbnfPositionRange
        {
            get
            {
                // May be null when the non-terminal was not defined from EBNF, per the interface
                // contract.
                return NonTerminal.GetEbnfPositionRange();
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
                return NonTerminal.ErrorAlias;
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
                return NonTerminal.Key;
            }
        }
    }
}
