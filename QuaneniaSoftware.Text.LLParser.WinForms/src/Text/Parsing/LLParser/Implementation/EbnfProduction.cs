using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.Text.LLParser;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
	/// <summary>
	/// Represents an EBNF pattern expression together with the tree constructor that builds the AST node
	/// for what it matches.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ebnf")]
	public class EbnfProduction : EbnfTerm
	{
		private bool isStandardTreeConstructor;
		private EbnfTerm patternExpression;
		private KeyedNode standardTreeConstructor;
		private ITreeConstructionNode treeConstructor;

		/// <summary>
		/// Initializes a new instance of the <see cref="EbnfProduction"/> class.
		/// </summary>
		/// <param name="patternExpression">The pattern expression.</param>
		public EbnfProduction(EbnfTerm patternExpression) : this(patternExpression, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EbnfProduction"/> class.
		/// </summary>
		/// <param name="patternExpression">The pattern expression.</param>
		/// <param name="treeConstructor">The tree constructor, or <see langword="null"/>.</param>
		public EbnfProduction(EbnfTerm patternExpression, ITreeConstructionNode treeConstructor)
		{
			this.patternExpression = patternExpression;
			this.treeConstructor = treeConstructor;
		}

		/// <summary>
		/// Gets whether the term gathers its matches in a list of its own, as a quantifier that may
		/// match nothing does: a production does, and its tree constructor sees only those matches, so
		/// the labels of its pattern belong to it alone.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool AllowsEmptyMatch()
		{
			return true;
		}

		/// <summary>
		/// Gets the standard tree constructor, which builds a node holding every match, creating it when
		/// needed.
		/// </summary>
		/// <returns>The standard tree constructor.</returns>
		internal KeyedNode AutoCreateStandardTreeConstructor()
		{
			return this.AutoCreateStandardTreeConstructor(false);
		}

		/// <summary>
		/// Gets the standard tree constructor, creating it when needed.
		/// </summary>
		/// <param name="useWhenNoTreeConstructor">Whether the standard tree constructor becomes the
		/// <see cref="TreeConstructor"/> when none is set.</param>
		/// <returns>The standard tree constructor.</returns>
		internal KeyedNode AutoCreateStandardTreeConstructor(bool useWhenNoTreeConstructor)
		{
			if (this.standardTreeConstructor == null)
				this.standardTreeConstructor = new KeyedNode();
			if (useWhenNoTreeConstructor && (this.treeConstructor == null))
				this.treeConstructor = this.standardTreeConstructor;
			return this.standardTreeConstructor;
		}

		/// <summary>
		/// Gets whether the tree constructor is the standard one of a non-terminal whose pattern is an
		/// alternation; the chosen production then builds the node.
		/// </summary>
		internal bool GetIsStandardTreeConstructor()
		{
			return this.isStandardTreeConstructor;
		}

		internal void SetIsStandardTreeConstructor(bool value)
		{
			this.isStandardTreeConstructor = value;
		}

		/// <summary>
		/// Gets whether the production has no tree constructor of its own, so its matches go to the
		/// enclosing production.
		/// </summary>
		internal bool HasNoTreeConstructor()
		{
			return (this.treeConstructor == null) || this.isStandardTreeConstructor;
		}

		/// <summary>
		/// Gets whether the production is written without its own parentheses: it has no tree
		/// constructor or the standard one.
		/// </summary>
		internal bool HasDefaultTreeConstructor()
		{
			return (this.treeConstructor == null) || (this.treeConstructor == this.standardTreeConstructor);
		}

		/// <summary>
		/// Gets the children of this instance.
		/// </summary>
		internal override IEnumerable<IGrammarNode> Children
		{
			get {
				if (this.patternExpression != null)
					yield return this.patternExpression;
				IGrammarNode treeConstructorTerm = this.treeConstructor as IGrammarNode;
				if (treeConstructorTerm != null)
					yield return treeConstructorTerm;
			}
		}

		/// <summary>
		/// Gets the type of this term.
		/// </summary>
		internal override EbnfTermKind Type => EbnfTermKind.Production;

		/// <summary>
		/// Gets or sets the pattern expression.
		/// </summary>
		public EbnfTerm PatternExpression
		{
			get { return this.patternExpression; }
			set {
				if (this.IsCompiled)
					throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
				this.patternExpression = value;
			}
		}

		/// <summary>
		/// Gets or sets the tree constructor that builds the AST node for the matched pattern.
		/// </summary>
		public ITreeConstructionNode TreeConstructor
		{
			get { return this.treeConstructor; }
			set {
				if (this.IsCompiled)
					throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
				this.treeConstructor = value;
			}
		}

		/// <summary>
		/// Returns this production, so that the | operator does not wrap it again.
		/// </summary>
		/// <returns>This instance.</returns>
		public override EbnfProduction ToProduction()
		{
			return this;
		}
	}
}
