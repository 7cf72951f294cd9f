using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.Text.LLParser;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
    /// <summary>
    /// Represents a term in an Grammar.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ebnf")]
    public abstract class EbnfTerm: IGrammarNode
    {
        /// <summary>
        /// Null until set. Term setters only check that a grammar is assigned, so this label can
        /// stay null through compilation.
        /// </summary>
        private string label;
        private ParserCallback completeCallback;
        private ParserErrorCallback errorCallback;
        private ParserCallback initializeCallback;
        private ParserCallback successCallback;
        /// <summary>
        /// A non-null grammar is what makes IsCompiled true. Assigning it freezes the label, the
        /// callbacks and any subclass properties guarded the same way.
        /// </summary>
        private Grammar grammar;
        private TerminalMatchCondition matchCondition;
        private TextPositionRange positionRange;

        /// <summary>
        /// Children and Type are exposed again below through the IGrammarNode interface, so visitors
        /// that only know IGrammarNode can walk the tree.
        /// </summary>
        internal abstract IEnumerable<IGrammarNode> Children { get; }

        internal abstract EbnfTermKind Type { get; }

        IEnumerable<IGrammarNode> IGrammarNode.Children => this.Children;

        TextPositionRange IGrammarNode.EbnfPositionRange
        {
            get { return this.GetPositionRange(); }
            set { this.SetPositionRange(value); }
        }

        Grammar IGrammarNode.Grammar
        {
            get { return this.GetGrammar(); }
            set { this.SetGrammar(value); }
        }

        /// <summary>
        /// Terms built on this class always report false to IGrammarNode callers.
        /// </summary>
        bool IGrammarNode.IsReusable => false;

        EbnfTermKind IGrammarNode.Type => this.Type;

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool IsTerminal()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal TextPositionRange GetPositionRange()
        {
            return this.positionRange;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetPositionRange(TextPositionRange value)
        {
            this.positionRange = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Grammar GetGrammar()
        {
            return this.grammar;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetGrammar(Grammar value)
        {
            // OnGrammarChanged runs only when the reference actually changes. Setting the same
            // grammar again does nothing.
            if (this.grammar != value) {
                this.grammar = value;
                this.OnGrammarChanged();
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool AllowsEmptyMatch()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal TerminalMatchCondition GetMatchCondition()
        {
            return this.matchCondition;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetMatchCondition(TerminalMatchCondition value)
        {
            this.matchCondition = value;
        }

        /// <summary>
        /// The three handlers below ignore the state and return a fixed result. Because they are
        /// static methods, every term that uses one shares the same delegate target.
        /// </summary>
        internal static IParserErrorResult ContinueOnError(IParserState state)
        {
            return ParserErrorResults.Continue;
        }

        internal static IParserErrorResult IgnoreError(IParserState state)
        {
            return ParserErrorResults.Ignore;
        }

        internal static IParserErrorResult NoReportError(IParserState state)
        {
            return ParserErrorResults.NoReport;
        }

        /// <summary>
        /// Called when the grammar has changed.
        /// </summary>
        internal virtual void OnGrammarChanged()
        {
        }

        /// <summary>
        /// Gets or sets the callback to invoke when this node is processed during completion.
        /// </summary>
        public ParserCallback CompleteCallback
        {
            get { return this.completeCallback; }
            set {
                if (this.IsCompiled)
                    throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
                this.completeCallback = value;
            }
        }

        /// <summary>
        /// Gets or sets the callback to invoke when this node is at an error position.
        /// </summary>
        public ParserErrorCallback ErrorCallback
        {
            get { return this.errorCallback; }
            set {
                if (this.IsCompiled)
                    throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
                this.errorCallback = value;
            }
        }

        /// <summary>
        /// Gets or sets the callback to invoke when this node is processed during initialization.
        /// </summary>
        public ParserCallback InitializeCallback
        {
            get { return this.initializeCallback; }
            set {
                if (this.IsCompiled)
                    throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
                this.initializeCallback = value;
            }
        }

        /// <summary>
        /// Gets whether the object has been compiled.
        /// </summary>
        public bool IsCompiled
        {
            get { return this.grammar != null; }
        }

        /// <summary>
        /// Gets or sets the label of the term.
        /// </summary>
        public virtual string Label
        {
            get { return this.label; }
            set {
                if (this.IsCompiled)
                    throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
                this.label = value;
            }
        }

        /// <summary>
        /// Gets the match condition to use when parsing this term.
        /// </summary>
        public IMatchCondition MatchCondition
        {
            get { return this.GetMatchCondition(); }
        }

        /// <summary>
        /// Sets the callback to invoke when this node is processed during completion.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <returns>This instance.</returns>
        public EbnfTerm OnComplete(ParserCallback callback)
        {
            this.CompleteCallback = callback;
            return this;
        }

        /// <summary>
        /// Sets the callback to invoke when this node is at an error position.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <returns>This instance.</returns>
        public EbnfTerm OnError(ParserErrorCallback callback)
        {
            this.ErrorCallback = callback;
            return this;
        }

        /// <summary>
        /// Indicates that an error should be reported and parsing continued.
        /// </summary>
        public EbnfTerm OnErrorContinue()
        {
            this.ErrorCallback = ContinueOnError;
            return this;
        }

        /// <summary>
        /// Indicates that no error should be reported and parsing continued.
        /// </summary>
        public EbnfTerm OnErrorIgnore()
        {
            this.ErrorCallback = IgnoreError;
            return this;
        }

        /// <summary>
        /// Indicates that no error should be reported and parsing should stop.
        /// </summary>
        public EbnfTerm OnErrorNoReport()
        {
            this.ErrorCallback = NoReportError;
            return this;
        }

        /// <summary>
        /// Sets the callback to invoke when this node is processed during initialization.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <returns>This instance.</returns>
        public EbnfTerm OnInitialize(ParserCallback callback)
        {
            this.InitializeCallback = callback;
            return this;
        }

        /// <summary>
        /// Sets the callback to invoke when this node is successfully processed during parsing.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <returns>This instance.</returns>
        public EbnfTerm OnSuccess(ParserCallback callback)
        {
            this.SuccessCallback = callback;
            return this;
        }

        /// <summary>
        /// Sets the label of this node.
        /// </summary>
        /// <param name="newLabel">The new label.</param>
        /// <returns>This instance.</returns>
        public virtual EbnfTerm SetLabel(string newLabel)
        {
            this.Label = newLabel;
            return this;
        }

        /// <summary>
        /// Gets or sets the callback to invoke when this node is successfully processed during parsing.
        /// </summary>
        public ParserCallback SuccessCallback
        {
            get { return this.successCallback; }
            set {
                if (this.IsCompiled)
                    throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
                this.successCallback = value;
            }
        }

        /// <summary>
        /// Gets a string representing the EBNF of this instance.
        /// </summary>
        /// <returns>A string representing the EBNF of this instance.</returns>
        public string ToEbnfString()
        {
            return (new EbnfRepresentation(this)).ToString();
        }

        /// <summary>
        /// Wraps this term in a new production on every call. The | operator uses it for operands
        /// that are not already alternations.
        /// </summary>
        public virtual EbnfProduction ToProduction()
        {
            return new EbnfProduction(this);
        }

        /// <summary>
        /// Defines the OrExpression operator for a term.
        /// </summary>
        /// <param name="left">The left-hand object.</param>
        /// <param name="right">The right-hand object.</param>
        /// <returns>The product of the operation.</returns>
        public static EbnfAlternation operator |(EbnfTerm left, EbnfTerm right)
        {
            EbnfAlternation result, rightENBA;
            result = left as EbnfAlternation;
            rightENBA = right as EbnfAlternation;
            // Right-hand productions are appended in their order and null entries are skipped. If
            // right is null and not an alternation, nothing is added.
            if ((result != null) && (result.Productions != null)) {
                if (rightENBA != null) {
                    if (rightENBA.Productions != null) {
                        foreach (EbnfProduction production in rightENBA.Productions) {
                            if (production != null)
                                result.Productions.Add(production);
                        }
                    }
                }
                else if (right != null) {
                    result.Productions.Add(right.ToProduction());
                }
                return result;
            }
            else if ((rightENBA != null) && (rightENBA.Productions != null) && (left != null)) {
                rightENBA.Productions.Add(left.ToProduction());
                return rightENBA;
            }

            // Neither side can be extended, so a new alternation is built. A null operand becomes
            // a null production entry.
            return new EbnfAlternation(new EbnfProduction[] {
				left == null ? null : left.ToProduction(),
				right == null ? null : right.ToProduction()
			});
        }

        /// <summary>
        /// Defines the composition (concatenation) operator for an EBNF term.
        /// </summary>
        /// <param name="left">The left-hand object.</param>
        /// <param name="right">The right-hand object.</param>
        /// <returns>The product of the operation.</returns>
        [SuppressMessage("Microsoft.Design", "CA1013:OverloadOperatorEqualsOnOverloadingAddAndSubtract")]
        public static EbnfConcatenation operator +(EbnfTerm left, EbnfTerm right)
        {
            EbnfConcatenation result, rightENBS;
            result = left as EbnfConcatenation;
            rightENBS = right as EbnfConcatenation;
            if ((result != null) && (result.Terms != null)) {
                if (rightENBS != null) {
                    if (rightENBS.Terms != null) {
                        // Null terms from the right concatenation are skipped. A plain right
                        // operand is added as it is.
                        foreach (EbnfTerm term in rightENBS.Terms) {
                            if (term != null)
                                result.Terms.Add(term);
                        }
                    }
                }
                else {
                    result.Terms.Add(right);
                }
                return result;
            }
            else if ((rightENBS != null) && (rightENBS.Terms != null)) {
                rightENBS.Terms.Insert(0, left);
                return rightENBS;
            }

            // Neither side is a concatenation with a term list, so a new two-element sequence is
            // made in operand order.
            return new EbnfConcatenation(new EbnfTerm[] { left, right });
        }

        /// <summary>
        /// Defines "treeConstructor" operator for a production.
        /// </summary>
        /// <param name="term">The EBNF term being resolved.</param>
        /// <param name="treeConstructor">The rule production constructing the AST.</param>
        /// <returns>The resulting operation.</returns>
        public static EbnfProduction operator >(EbnfTerm term, ITreeConstructionNode treeConstructor)
        {
            // Only the term is checked. A null treeConstructor is passed on to the production
            // unchanged.
            if (term == null) {
                throw new ArgumentNullException(@"term");
            }
            return new EbnfProduction(term, treeConstructor);
        }

        /// <summary>
        /// Defines the treeConstructor operator for a production.
        /// </summary>
        /// <param name="term">The EBNF term being resolved.</param>
        /// <param name="treeConstructor">The rule production constructing the AST.</param>
        /// <returns>The resulting operation.</returns>
        public static EbnfProduction operator <(EbnfTerm term, ITreeConstructionNode treeConstructor)
        {
            // C# requires > and < to be declared as a pair. Both build the same production.
            return term > treeConstructor;
        }

        protected EbnfTerm()
        {
        }
    }
}
