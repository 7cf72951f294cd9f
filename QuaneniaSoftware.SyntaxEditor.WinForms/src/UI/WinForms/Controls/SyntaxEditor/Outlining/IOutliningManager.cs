using System.Collections.Generic;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining {

	/// <summary>
	/// Represents the manager of the outlining nodes of a document.
	/// </summary>
	public interface IOutliningManager {

		/// <summary>
		/// Gets or sets the outlining mode in effect.
		/// </summary>
		/// <value>The <see cref="OutliningMode"/> in effect.</value>
		OutliningMode ActiveMode { get; set; }

		/// <summary>
		/// Adds a node by hand, collapsed, while manual outlining is in effect.
		/// </summary>
		/// <param name="snapshotRange">The range of the node.</param>
		/// <param name="definition">The definition of the node; <see langword="null"/> for a plain manual node.</param>
		/// <returns>The new <see cref="IOutliningNode"/>; or <see langword="null"/> if manual outlining is not in effect.</returns>
		IOutliningNode AddManualNode(TextSnapshotRange snapshotRange, IOutliningNodeDefinition definition);

		/// <summary>
		/// Collapses each node whose definition is collapsed by default and expands the others.
		/// </summary>
		void ApplyDefaultOutliningExpansion();

		/// <summary>
		/// Collapses each node that holds an implementation and expands the others.
		/// </summary>
		void CollapseToDefinitions();

		/// <summary>
		/// Expands every node.
		/// </summary>
		void ExpandAllOutlining();

		/// <summary>
		/// Returns the outlining state of a line.
		/// </summary>
		/// <param name="snapshotRange">The range of the line, with its line terminator.</param>
		/// <returns>The <see cref="OutliningState"/> of the line.</returns>
		OutliningState GetOutliningState(TextSnapshotRange snapshotRange);

		/// <summary>
		/// Returns the nodes that start in a range, outer nodes before the nodes within them.
		/// </summary>
		/// <param name="snapshotRange">The range.</param>
		/// <returns>The nodes that start in the range.</returns>
		IEnumerable<IOutliningNode> GetStartingNodes(TextSnapshotRange snapshotRange);

		/// <summary>
		/// Removes every node that was added by hand.
		/// </summary>
		void RemoveAllManualNodes();

		/// <summary>
		/// Removes the innermost node added by hand that contains an offset; the nodes within it stay.
		/// </summary>
		/// <param name="snapshotOffset">The offset.</param>
		/// <returns><c>true</c> if a node was removed; otherwise, <c>false</c>.</returns>
		bool RemoveManualNode(TextSnapshotOffset snapshotOffset);

		/// <summary>
		/// Gets the root node, which spans the whole document.
		/// </summary>
		/// <value>The root <see cref="IOutliningNode"/>.</value>
		IOutliningNode RootNode { get; }

		/// <summary>
		/// Expands every node if any is collapsed; otherwise collapses every node.
		/// </summary>
		void ToggleAllOutliningExpansion();

		/// <summary>
		/// Toggles the node that starts on a view line, or else collapses the innermost node that contains it.
		/// </summary>
		/// <param name="viewLine">The <see cref="ITextViewLine"/>.</param>
		void ToggleOutliningExpansion(ITextViewLine viewLine);

	}

}
