namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	using System.CodeDom.Compiler;
	using System.Collections;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using JavaScriptParser = QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptParser;

	/// <summary>Represents an <c>AwaitExpression</c> node in the AST.</summary>
	/// <remarks>
	/// AwaitExpression
	///   + Argument -> IExpression
	/// </remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class AwaitExpression : AstNodeBase, IExpression
	{
		private IExpression argument;

		/// <summary>
		/// Gets the node unique Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.AwaitExpression; }
		}
		#region Properties
		
		/// <summary>
		/// Gets or sets the "Argument" child node.
		/// </summary>
		/// <value>The "Argument" AST node, or <c>null</c> if none is set.</value>
		public IExpression Argument { 
			get { return this.argument; }
			set { this.argument = (IExpression)value; }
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
			if (this.argument != null)
				yield return this.argument;
		}
		#endregion
	}
}
