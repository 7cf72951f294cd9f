namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	using System.CodeDom.Compiler;
	using System.Collections;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using JavaScriptParser = QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptParser;

	/// <summary>Represents a <c>BinaryOperatorExpression</c> node in the AST.</summary>
	/// <remarks>
	/// BinaryOperatorExpression
	///   + LeftExpression -> IExpression
	///   + Operator -> OperatorKind
	///   + RightExpression -> IExpression
	/// </remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class BinaryOperatorExpression : AstNodeBase, IExpression
	{
		private IExpression leftExpression;
		private OperatorKind @operator;
		private IExpression rightExpression;

		/// <summary>
		/// Gets the node unique Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.BinaryOperatorExpression; }
		}
		#region Properties
		
		/// <summary>
		/// Gets or sets the "LeftExpression" child node.
		/// </summary>
		/// <value>The "LeftExpression" AST node, or <c>null</c> if none is set.</value>
		public IExpression LeftExpression { 
			get { return this.leftExpression; }
			set { this.leftExpression = (IExpression)value; }
		}
		
		/// <summary>
		/// Gets or sets the "Operator" child node, which is always an <see cref="QuaneniaSoftware.Text.Languages.JavaScript.Ast.OperatorKind"/>.
		/// </summary>
		/// <value>The "Operator" AST node, or <see cref="QuaneniaSoftware.Text.Languages.JavaScript.Ast.OperatorKind.Unknown"/> if none is set.</value>
		public OperatorKind Operator { 
			get { return this.@operator; }
			set { this.@operator = value; }
		}
		
		/// <summary>
		/// Gets or sets the "RightExpression" child node.
		/// </summary>
		/// <value>The "RightExpression" AST node, or <c>null</c> if none is set.</value>
		public IExpression RightExpression { 
			get { return this.rightExpression; }
			set { this.rightExpression = (IExpression)value; }
		}
		#endregion

		#region GetChildrenEnumerator
		/// <summary>
		/// Gets an enumerator that allows enumeration of this node's children.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> instance.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			if (this.leftExpression != null)
				yield return this.leftExpression;
			if (this.rightExpression != null)
				yield return this.rightExpression;
		}
		#endregion
	}
}
