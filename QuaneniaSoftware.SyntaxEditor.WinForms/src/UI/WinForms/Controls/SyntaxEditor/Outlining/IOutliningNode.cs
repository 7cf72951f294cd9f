using System.Collections.Generic;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining {

	/// <summary>
	/// Represents a node of the outlining tree of a document: a range of text that can be collapsed, and the nodes within it.
	/// </summary>
	public interface IOutliningNode : IEnumerable<IOutliningNode> {

		/// <summary>
		/// Gets the number of child nodes.
		/// </summary>
		/// <value>The number of child nodes.</value>
		int Count { get; }

		/// <summary>
		/// Gets the definition of the node.
		/// </summary>
		/// <value>The <see cref="IOutliningNodeDefinition"/> of the node; <see langword="null"/> for the root node.</value>
		IOutliningNodeDefinition Definition { get; }

		/// <summary>
		/// Returns the innermost node below this one that contains the specified offset.
		/// </summary>
		/// <param name="offset">The offset in the document's current snapshot.</param>
		/// <returns>The innermost <see cref="IOutliningNode"/> containing the offset; or <see langword="null"/> if no child node contains it.</returns>
		IOutliningNode FindNodeRecursive(int offset);

		/// <summary>
		/// Gets or sets whether the node is collapsed.
		/// </summary>
		/// <value><c>true</c> if the node is collapsed; otherwise, <c>false</c>.</value>
		bool IsCollapsed { get; set; }

		/// <summary>
		/// Gets whether the node is the root node, which spans the whole document.
		/// </summary>
		/// <value><c>true</c> if the node is the root node; otherwise, <c>false</c>.</value>
		bool IsRoot { get; }

		/// <summary>
		/// Gets the parent node.
		/// </summary>
		/// <value>The parent <see cref="IOutliningNode"/>; <see langword="null"/> for the root node.</value>
		IOutliningNode ParentNode { get; }

		/// <summary>
		/// Gets the range of the node in the document's current snapshot.
		/// </summary>
		/// <value>The <see cref="TextSnapshotRange"/> of the node.</value>
		TextSnapshotRange SnapshotRange { get; }

	}

}
