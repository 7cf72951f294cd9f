namespace QuaneniaSoftware.Internal {

	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms;
	using QuaneniaSoftware.UI.WinForms.Controls;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents an artifact that will be drawn during the rendering process and is a node in the overall logical tree.
	/// </summary>
	internal class LogicalTreeDrawingArtifact : DrawingArtifact {
		// Private members
		private ILogicalTreeDrawingArtifact myItem;

		/// <summary>
		/// Adds the <see cref="IOverlayPane"/> to the logical tree and adds its visual element
		/// to the <see cref="Control"/> collection of the containing <see cref="SyntaxEditor"/>.
		/// </summary>
		/// <param name="item">The <see cref="IOverlayPane"/>.</param>
		public void AttachItem(IOverlayPane item) {
			// Items without a visual element are skipped entirely and never join the logical tree.
			var visualElement = item.VisualElement;
			if (visualElement == null) return;

			// With no ancestor SyntaxEditor there is no control collection to host the element, so
			// nothing is attached.
			var syntaxEditor = ((ILogicalTreeNode)myItem).FindAncestor(typeof(SyntaxEditor)) as SyntaxEditor;
			if (syntaxEditor == null) return;

			((ILogicalTreeNode)myItem).Children.Add(item);
			// The item joins the logical tree before its element joins the editor's controls;
			// DetachItem undoes the two in reverse order.
			syntaxEditor.Controls.Add(visualElement);
		}

		/// <summary>
		/// Draws the artifact.
		/// </summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that will be used for drawing operations.</param>
		public override void Draw(TextViewDrawContext drawContext) {
			// Nothing to draw
		}

		/// <summary>
		/// Removes the visual element of the <see cref="IOverlayPane"/> from its parent <see cref="Control"/>
		/// and removes the <see cref="IOverlayPane"/> from the logical tree.
		/// </summary>
		/// <param name="item">The <see cref="IOverlayPane"/>.</param>
		public void DetachItem(IOverlayPane item) {
			// Detaching does nothing unless the element currently has a parent, so an item whose
			// element was never added stays in the logical tree.
			var visualElement = item.VisualElement;
			if (visualElement == null) return;

			var control = visualElement.Parent;
			if (control == null) return;

			control.Controls.Remove(visualElement);

			((ILogicalTreeNode)myItem).Children.Remove(item);
		}

		/// <summary>
		/// Gets the <see cref="IUIElement"/> which is used for hit testing and other operations
		/// directly related to the artifact.
		/// </summary>
		/// <value>The <see cref="IUIElement"/> which is used for hit testing and other operations
		/// directly related to the artifact.</value>
		public override IUIElement? VisualElement {
			// The wrapped item serves as this artifact's visual element.
			get { return myItem; }
		}
	} // LogicalTreeDrawingArtifact

}
