namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	using System.CodeDom.Compiler;
	using System.Collections;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using JavaScriptParser = QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptParser;

	/// <summary>Represents a <c>BlockStatement</c> node in the AST.</summary>
	/// <remarks>
	/// BlockStatement
	///   + ChildStatements[] -> IStatement
	/// </remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class BlockStatement : AstNodeBase, IStatement
	{
		private IList<IStatement> childStatements;

		/// <summary>
		/// Gets the node unique Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.BlockStatement; }
		}
		#region Properties
		
		/// <summary>
		/// Gets a collection of the "ChildStatements" child nodes.
		/// </summary>
		public IList<IStatement> ChildStatements {
			get {
				if (this.childStatements == null)
					this.childStatements = new List<IStatement>();
				return this.childStatements;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the node has "ChildStatements" child nodes.
		/// </summary>
		/// <value>
		/// <c>true</c> if the node has "ChildStatements" child nodes; otherwise, <c>false</c>.
		/// </value>
		public bool HasChildStatements {
			get { return this.childStatements != null && this.childStatements.Count > 0; }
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
			if (this.childStatements != null) {
				foreach (IStatement item in this.childStatements)
					if (item != null)
						yield return item;
			}
		}
		#endregion
	}
}
