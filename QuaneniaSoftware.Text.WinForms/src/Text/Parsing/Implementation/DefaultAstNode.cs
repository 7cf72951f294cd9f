namespace QuaneniaSoftware.Text.Parsing.Implementation
{
	using System.Collections.Generic;

	/// <summary>
	/// Represents a general-purpose AST node with a value and a list of children, as built by a parser's default tree construction.
	/// </summary>
	public class DefaultAstNode : AstNodeBase
	{
		private List<IAstNode> children = new List<IAstNode>();

		/// <summary>
		/// Gets the list of child nodes, to which children may be added.
		/// </summary>
		public override IList<IAstNode> Children
			=> this.children;

		/// <summary>
		/// Returns an enumerator over the child nodes.
		/// </summary>
		/// <returns>An enumerator over the child nodes.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
			=> this.children.GetEnumerator();

		/// <summary>
		/// Gets the identifier of the node type, always 0 for a default node.
		/// </summary>
		public override int Id
			=> 0;

		/// <summary>
		/// Gets or sets the text value of the node.
		/// </summary>
		public new string Value
		{
			get => base.Value;
			set => base.Value = value;
		}
	}
}
