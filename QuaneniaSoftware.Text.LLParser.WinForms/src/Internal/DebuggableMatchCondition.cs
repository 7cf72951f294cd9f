using System;
using System.Collections.Generic;

using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Implements the <see cref="IDebuggableMatchCondition"/> interface.
    /// </summary>
    internal class DebuggableMatchCondition : MarshalByRefObject, IDebuggableMatchCondition
    {
        /// <summary>
        /// Both fields are fixed at construction and never null afterwards.
        /// </summary>
        private IMatchCondition matchCondition;
        /// <summary>
        /// The grammar is kept only so FirstSet can ask the match condition for its terminals.
        /// </summary>
        private Grammar grammar;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebuggableMatchCondition"/> class.
        /// </summary>
        /// <param name="grammar">The grammar in which the match condition resides.</param>
        /// <param name="matchCondition">The match condition to wrap.</param>
        public DebuggableMatchCondition(Grammar grammar, IMatchCondition matchCondition)
        {
            if (grammar == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(338));
            }
            if (matchCondition == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(1840));
            }
            this.grammar = grammar;
            this.matchCondition = matchCondition;
        }

        /// <summary>
        /// Gets the number of callbacks performed on the match condition for one token.
        /// </summary>
        /// <value>The number of callbacks performed on the match condition for one token.</value>
        public int CallbackCount
        {
            get
            {
                return this.matchCondition.CallbackCount;
            }
        }

        /// <summary>
        /// Gets the set of all terminals that can legally appear first for this match condition.
        /// </summary>
        /// <value>The set of all terminals that can legally appear first for this match condition.</value>
        public IEnumerable<IDebuggableTerminal> FirstSet
        {
            get
            {
                // The first set is recomputed on each read; nothing is cached here.
                IEnumerable<Terminal> term = this.matchCondition.GetFirstSet(this.grammar);
                // A null set from the condition is passed through as null, while an empty set
                // becomes an empty list, so callers can tell the two apart.
                if (term != null)
                {
                    List<IDebuggableTerminal> result = new List<IDebuggableTerminal>();
                    foreach (Terminal item in term)
                    {
                        // Each terminal is wrapped so the caller across the boundary gets a proxy
                        // instead of the parser's own object.
                        result.Add(new DebuggableTerminal(item));
                    }
                    return result;
                }
                // Null rather than an empty list, matching what the condition returned.
                return null;
            }
        }
    }
}
