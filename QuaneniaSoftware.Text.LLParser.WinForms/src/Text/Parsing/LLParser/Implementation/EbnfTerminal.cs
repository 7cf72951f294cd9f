using QuaneniaSoftware.Internal;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
    /// <summary>
    /// Represents a terminal in an Grammar.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ebnf")]
    public sealed class EbnfTerminal : EbnfSymbol
    {
        /// <summary>
        /// This may be null. Children, Symbol and ToString all handle that case.
        /// </summary>
        private Terminal terminal;

        /// <summary>
        /// Initializes a new instance of the <see cref="EbnfTerminal"/> class.
        /// </summary>
        /// <param name="terminal">The terminal.</param>
        public EbnfTerminal(Terminal terminal)
        {
            this.terminal = terminal;
        }

        /// <summary>
        /// Gets whether this term is a terminal.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsTerminal()
        {
            return true;
        }

        /// <summary>
        /// Gets the children of this instance.
        /// </summary>
        internal override IEnumerable<IGrammarNode> Children {
            // The sequence is empty when no terminal is set. It never yields null.
            get { if (((this.terminal)) != null) { yield return this.terminal; } }
        }

        /// <summary>
        /// Gets the symbol for this term.
        /// </summary>
        internal override Symbol Symbol => this.terminal;

        /// <summary>
        /// Gets the type of this term.
        /// </summary>
        internal override EbnfTermKind Type => EbnfTermKind.Terminal;

        /// <summary>
        /// Gets or sets the terminal.
        /// </summary>
        public Terminal Terminal
        {
            get { return this.terminal; }
            set {
                // This is frozen the same way as the base term properties once a grammar is
                // assigned.
                if (this.IsCompiled)
                    throw new System.InvalidOperationException(QuaneniaSoftware.Products.Text.LLParser.SR.GetString(QuaneniaSoftware.Products.Text.LLParser.SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
                this.terminal = value;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The order of preference is key, then id, then placeholder. For example, a key of if
            // prints as "if" in quotes, and an id of 7 with no key prints as <T7>.
            if (this.terminal == null) {
                return "<TERMINAL>";
            }
            else if (!String.IsNullOrEmpty(this.terminal.Key)) {
                return "\"" + this.terminal.Key + "\"";
            }
            else if (this.terminal.Id != null) {
                // Id is nullable, so Value is read only after the null check.
                return "<T" + this.terminal.Id.Value.ToString() + ">";
            }
            else {
                return "<TERMINAL>";
            }
        }

    }
}
