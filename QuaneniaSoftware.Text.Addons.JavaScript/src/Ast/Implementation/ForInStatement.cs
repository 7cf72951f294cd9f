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
	/// Represents a for-in statement.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ForInStatement : AstNodeBase, IStatement
	{
		
		private IStatement fChildStatement;
		private IAstNode fElement;
		private IExpression fEnumerableExpression;
		
		/// <inheritdoc/>
		public override int Id { get => JavaScriptAstNodeId.ForInStatement; }
		
		/// <summary>
		/// Gets or sets the IStatement.
		/// </summary>
		public IStatement ChildStatement
		{
			get => this.fChildStatement;
			set => this.fChildStatement = value;
		}

		/// <summary>
		/// Gets or sets the IAstNode.
		/// </summary>
		public IAstNode Element
		{
			get => this.fElement;
			set => this.fElement = value;
		}

		/// <summary>
		/// Gets or sets the IExpression.
		/// </summary>
		public IExpression EnumerableExpression
		{
			get => this.fEnumerableExpression;
			set => this.fEnumerableExpression = value;
		}

		/// <inheritdoc/>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator is not null)
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			if (this.fElement is not null)
				yield return this.fElement;
			if (this.fEnumerableExpression is not null)
				yield return this.fEnumerableExpression;
			if (this.fChildStatement is not null)
				yield return this.fChildStatement;
		}
	}
}
