using System;

using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Implements the <see cref="IDebuggableEbnfTerm"/> interface.
    /// </summary>
    internal class DebuggableEbnfTerm : InfiniteLifetimeObjectBase, IDebuggableEbnfTerm
    {
        /// <summary>
        /// The wrapped term is set once in the constructor and never reassigned, so every getter
        /// below can dereference it without a null check.
        /// </summary>
        private EbnfTerm wrappedTerm;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebuggableEbnfTerm"/> class.
        /// </summary>
        /// <param name="term">An EBNF term to wrap.</param>
        public DebuggableEbnfTerm(EbnfTerm term)
        {
            // Rejecting null here is what lets EbnfPositionRange, MatchCondition and ToString call
            // into the term unguarded.
            if (term == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(392));
            }
            this.SetWrappedTerm(term);
        }

        internal EbnfTerm GetWrappedTerm()
        {
            return this.wrappedTerm;
        }

        private void SetWrappedTerm(EbnfTerm term)
        {
            this.wrappedTerm = term;
        }

        /// <summary>
        /// Gets the EBNF object in which the node was defined; otherwise, null.
        /// </summary>
        /// <value>The EBNF object in which the node was defined; otherwise, null.</value>
        public QuaneniaSoftware.Text.TextPositionRange EbnfPositionRange
        {
            get
            {
                return GetWrappedTerm().GetPositionRange();
            }
        }

        /// <summary>
        /// Gets the match condition.
        /// </summary>
        /// <value>The match condition.</value>
        public IDebuggableMatchCondition MatchCondition
        {
            get
            {
                // A term with no match condition yields null rather than an empty wrapper, so
                // callers must test for null.
                if (GetWrappedTerm().MatchCondition != null)
                {
                    // A new wrapper is built on every read, so two reads never return the same
                    // reference; the grammar is passed because the first set is computed against
                    // it.
                    return new DebuggableMatchCondition(GetWrappedTerm().GetGrammar(), GetWrappedTerm().MatchCondition);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return GetWrappedTerm().ToString();
        }
    }
}
