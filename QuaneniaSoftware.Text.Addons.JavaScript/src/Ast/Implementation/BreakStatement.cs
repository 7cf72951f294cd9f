namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	using System.CodeDom.Compiler;
	using System.Collections;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using JavaScriptParser = QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptParser;

	/// <summary>Represents a <c>BreakStatement</c> node in the AST.</summary>
	/// <remarks>
	/// BreakStatement
	///   + Label -> Identifier?
	/// </remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class BreakStatement : AstNodeBase, IStatement
	{
		private Identifier label;

		/// <summary>
		/// Gets the node unique Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.BreakStatement; }
		}
		#region Properties
		
		/// <summary>
		/// Gets or sets the "Label" child node, which is always an <see cref="Identifier"/>.
		/// </summary>
		/// <value>The "Label" AST node, or <c>null</c> if none is set.</value>
		public Identifier Label { 
			get { return (Identifier)this.label; }
			set { this.label = (Identifier)value; }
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
			if (this.label != null)
				yield return this.label;
		}
		#endregion
	}
}
