using System;
using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation {

	/// <summary>
	/// Represents a node of the outlining tree that an <see cref="OutliningManager"/> keeps.
	/// </summary>
	internal class OutliningNode : IOutliningNode {

		private List<OutliningNode>	children = new List<OutliningNode>();
		private bool				isCollapsed;
		private OutliningManager	manager;
		private ITextVersionRange	versionRange;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutliningNode"/> class.
		/// </summary>
		/// <param name="manager">The owning <see cref="OutliningManager"/>.</param>
		/// <param name="snapshotRange">The range of the node; <see cref="TextSnapshotRange.Deleted"/> for the root node.</param>
		/// <param name="definition">The definition of the node; <see langword="null"/> for the root node.</param>
		/// <param name="isManual">Whether the node was added by hand.</param>
		internal OutliningNode(OutliningManager manager, TextSnapshotRange snapshotRange, IOutliningNodeDefinition definition, bool isManual) {
			this.manager = manager;
			this.Definition = definition;
			this.IsManual = isManual;
			// A node vanishes when its text is deleted or replaced as a whole.
			if (!snapshotRange.IsDeleted)
				this.versionRange = snapshotRange.ToVersionRange(TextRangeTrackingModes.DeleteWhenZeroLength | TextRangeTrackingModes.DeleteWhenSurrounded);
		}

		/// <summary>
		/// Gets the child nodes, ordered by their start.
		/// </summary>
		internal List<OutliningNode> Children {
			get { return children; }
		}

		/// <inheritdoc/>
		public int Count {
			get { return children.Count; }
		}

		/// <inheritdoc/>
		public IOutliningNodeDefinition Definition { get; private set; }

		/// <summary>
		/// Returns the innermost visible node below this one that contains the offset: the search does not go into a collapsed node.
		/// </summary>
		/// <param name="offset">The offset in the document's current snapshot.</param>
		/// <returns>The innermost visible <see cref="IOutliningNode"/> containing the offset, or <see langword="null"/>.</returns>
		public IOutliningNode FindNodeRecursive(int offset) {
			foreach (OutliningNode child in children) {
				TextSnapshotRange range = child.SnapshotRange;
				if (!range.IsDeleted && (range.StartOffset <= offset) && (offset < range.EndOffset))
					return child.IsCollapsed ? child : (child.FindNodeRecursive(offset) ?? child);
			}
			return null;
		}

		/// <inheritdoc/>
		public IEnumerator<IOutliningNode> GetEnumerator() {
			foreach (OutliningNode child in children)
				yield return child;
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}

		/// <summary>
		/// Gets or sets whether the node is collapsed. A node whose definition is not collapsible stays expanded.
		/// </summary>
		/// <value><c>true</c> if the node is collapsed; otherwise, <c>false</c>.</value>
		public bool IsCollapsed {
			get { return isCollapsed; }
			set {
				if (value && ((this.Definition == null) || !this.Definition.IsCollapsible))
					return;
				if (isCollapsed != value) {
					isCollapsed = value;
					manager.OnNodesChanged(this.SnapshotRange);
				}
			}
		}

		/// <summary>
		/// Gets whether the node was added by hand.
		/// </summary>
		internal bool IsManual { get; private set; }

		/// <inheritdoc/>
		public bool IsRoot {
			get { return this.ParentNode == null; }
		}

		/// <inheritdoc/>
		public IOutliningNode ParentNode {
			get { return this.Parent; }
		}

		/// <summary>
		/// Gets or sets the parent node.
		/// </summary>
		internal OutliningNode Parent { get; set; }

		/// <summary>
		/// Sets whether the node is collapsed without telling the manager, while it builds or changes many nodes at once.
		/// </summary>
		/// <param name="value">Whether the node is collapsed.</param>
		internal void SetCollapsed(bool value) {
			isCollapsed = value && (this.Definition != null) && this.Definition.IsCollapsible;
		}

		/// <inheritdoc/>
		public TextSnapshotRange SnapshotRange {
			get {
				ITextSnapshot snapshot = manager.Document.CurrentSnapshot;
				return (versionRange != null) ? versionRange.Translate(snapshot) : snapshot.SnapshotRange;
			}
		}

		/// <summary>
		/// Returns the definition key and range of the node.
		/// </summary>
		/// <returns>The definition key and range of the node.</returns>
		public override string ToString() {
			return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}{2}", (this.Definition != null ? this.Definition.Key : "(root)"), this.SnapshotRange.TextRange, (isCollapsed ? " collapsed" : String.Empty));
		}

	}

}
