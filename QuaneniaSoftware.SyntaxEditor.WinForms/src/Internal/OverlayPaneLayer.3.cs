using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using SyntaxEditorControl = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor;

namespace QuaneniaSoftware.Internal {

	/// <summary>A render buffer portion that hosts overlay panes.</summary>
	internal partial class OverlayPaneLayer : RenderBufferPortion {
		private OverlayPaneContainer _visualElement;

		/// <summary>
		/// Adds the overlay pane to the owner of this render buffer portion.
		/// </summary>
		/// <param name="overlayPane">The overlay pane that was added.</param>
		public void AddedToEditor(IOverlayPane overlayPane) {
			Control control = overlayPane.VisualElement;
			if (control == null)
				return;

			// The pane is only attached once this layer's element sits under a SyntaxEditor.
			// Otherwise the call does nothing and the pane is not tracked.
			SyntaxEditorControl syntaxEditor = ((ILogicalTreeNode)_visualElement).FindAncestor(typeof(SyntaxEditorControl)) as SyntaxEditorControl;
			if (syntaxEditor != null) {
				((ILogicalTreeNode)_visualElement).Children.Add(overlayPane);
				syntaxEditor.Controls.Add(control);
			}
		}

		/// <summary>
		/// Draws the object.
		/// </summary>
		/// <param name="drawContext">The draw context to use.</param>
		public override void Draw(TextViewDrawContext drawContext) {
		}

		/// <summary>
		/// Removes the overlay pane from the owner of this render buffer portion.
		/// </summary>
		/// <param name="overlayPane">The overlay pane that was removed.</param>
		public void RemovedFromEditor(IOverlayPane overlayPane) {
			Control control = overlayPane.VisualElement;
			if (control == null)
				return;

			// Removal goes through the control's actual parent, so it works whichever control
			// hosts it. A control with no parent is left alone, and so is the logical child.
			Control parent = control.Parent;
			if (parent == null)
				return;

			parent.Controls.Remove(control);
			((ILogicalTreeNode)_visualElement).Children.Remove(overlayPane);
		}

		/// <summary>
		/// Gets the underlying visual element, if any.
		/// </summary>
		/// <value>An <see cref="IUIElement"/> instance; or <see langword="null" /> if there is no underlying visual element.</value>
		public override IUIElement VisualElement {
			get {
				return _visualElement;
			}
		}
	}
}
