namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using QuaneniaSoftware.Text.Utility;
	using IList=System.Collections.IList;

	/// <summary>
	/// Represents a for/while node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ForStatement : AstNodeBase, IStatement
	{
		
		private IStatement fChildStatement;
		private IExpression fConditionExpression;
		private IAstNode fInitializer;
		private IExpression fIteratorExpression;
		
		/// <inheritdoc/>
		public override int Id { get => JavaScriptAstNodeId.ForStatement; }
		
		/// <summary>
		/// Gets or sets the IStatement.
		/// </summary>
		public IStatement ChildStatement
		{
			get => this.fChildStatement;
			set => this.fChildStatement = value;
		}

		/// <summary>
		/// Gets or sets the IExpression.
		/// </summary>
		public IExpression ConditionExpression
		{
			get => this.fConditionExpression;
			set => this.fConditionExpression = value;
		}

		/// <summary>
		/// Gets or sets the IAstNode.
		/// </summary>
		public IAstNode Initializer
		{
			get => this.fInitializer;
			set => this.fInitializer = value;
		}

		/// <summary>
		/// Gets or sets the IExpression.
		/// </summary>
		public IExpression IteratorExpression
		{
			get => this.fIteratorExpression;
			set => this.fIteratorExpression = value;
		}

		/// <inheritdoc/>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator is not null)
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			if (this.fInitializer is not null)
				yield return this.fInitializer;
			if (this.fConditionExpression is not null)
				yield return this.fConditionExpression;
			if (this.fIteratorExpression is not null)
				yield return this.fIteratorExpression;
			if (this.fChildStatement is not null)
				yield return this.fChildStatement;
		}
	}
}
