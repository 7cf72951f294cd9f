namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	using System.CodeDom.Compiler;
	using System.Collections;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using JavaScriptParser = QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptParser;

	/// <summary>Represents a <c>CatchClause</c> node in the AST.</summary>
	/// <remarks>
	/// CatchClause
	///   + CatchBlock -> BlockStatement
	///   + Parameter -> IPattern?
	/// </remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class CatchClause : AstNodeBase
	{
		private BlockStatement catchBlock;
		private IPattern parameter;

		/// <summary>
		/// Gets the node unique Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.CatchClause; }
		}
		#region Properties
		
		/// <summary>
		/// Gets or sets the "CatchBlock" child node, which is always a <see cref="BlockStatement"/>.
		/// </summary>
		/// <value>The "CatchBlock" AST node, or <c>null</c> if none is set.</value>
		public BlockStatement CatchBlock { 
			get { return (BlockStatement)this.catchBlock; }
			set { this.catchBlock = (BlockStatement)value; }
		}
		
		/// <summary>
		/// Gets or sets the "Parameter" child node.
		/// </summary>
		/// <value>The "Parameter" AST node, or <c>null</c> if none is set.</value>
		public IPattern Parameter { 
			get { return this.parameter; }
			set { this.parameter = (IPattern)value; }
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
			if (this.parameter != null)
				yield return this.parameter;
			if (this.catchBlock != null)
				yield return this.catchBlock;
		}
		#endregion
	}
}
