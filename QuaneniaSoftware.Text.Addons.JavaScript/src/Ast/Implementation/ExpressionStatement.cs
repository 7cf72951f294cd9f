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
	/// Represents a statement containing an expression.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ExpressionStatement : AstNodeBase, IStatement
	{
		
		private IExpression fExpression;
		
		/// <inheritdoc/>
		public override int Id { get => JavaScriptAstNodeId.ExpressionStatement; }
		
		/// <summary>
		/// Gets or sets the IExpression.
		/// </summary>
		public IExpression Expression
		{
			get => this.fExpression;
			set => this.fExpression = value;
		}

		/// <inheritdoc/>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator is not null)
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			if (this.fExpression is not null)
				yield return this.fExpression;
		}
	}
}
