namespace QuaneniaSoftware.Internal {
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents a pane that hosts the visual elements of other overlay panes.
	/// </summary>
	internal class OutliningIndicatorPane : OverlayPaneBase {

		private UIElement uiElement;

		/// <summary>
		/// Attaches the visual element of an overlay pane.
		/// </summary>
		/// <param name="overlayPane">The <see cref="IOverlayPane"/> to attach.</param>
		public void Attach(IOverlayPane overlayPane) {
			// Only visual elements that are Windows Forms controls can be hosted.
			QuaneniaSoftware.UI.WinForms.Controls.IUIElement visualElement = overlayPane.VisualElement;
			if (visualElement != null) {
				Control control = visualElement as Control;
				if (control != null) {
					// The control is added only when this pane sits inside a SyntaxEditor;
					// otherwise the attach does nothing.
					SyntaxEditor syntaxEditor = ((ILogicalTreeNode)this.uiElement).FindAncestor(typeof(SyntaxEditor)) as SyntaxEditor;
					if (syntaxEditor != null) {
						((ILogicalTreeNode)this.uiElement).Children.Add(overlayPane);
						syntaxEditor.Controls.Add(control);
					}
				}
			}
		}

		/// <summary>
		/// Renders the pane contents.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> for the draw operation.</param>
		public override void Draw(TextViewDrawContext context) {
		}

		/// <summary>
		/// Detaches the visual element of an overlay pane.
		/// </summary>
		/// <param name="overlayPane">The <see cref="IOverlayPane"/> to detach.</param>
		public void Detach(IOverlayPane overlayPane) {
			Control control = overlayPane.VisualElement as Control;
			if (control != null) {
				// A control with no parent is treated as already detached, and the pane is left in
				// the logical tree.
				Control parent = control.Parent;
				if (parent != null) {
					parent.Controls.Remove(control);
					((ILogicalTreeNode)this.uiElement).Children.Remove(overlayPane);
				}
			}
		}

		/// <summary>
		/// Gets a reference to the owning visual element, if any.
		/// </summary>
		public override QuaneniaSoftware.UI.WinForms.Controls.IUIElement VisualElement {
			get { return this.uiElement; }
		}
	}
}
