/*
 * A text view layer that paints nothing itself and instead hosts overlay panes as real WinForms
 * controls inside the enclosing SyntaxEditor, while also listing each pane as a logical child of
 * the host element. Adding a pane requires three things: its visual element is present, that
 * element is a Control, and the host has a SyntaxEditor ancestor. Removal detaches the control
 * from whatever parent it has and drops the logical child. The host element is what the layer
 * exposes as its visual element.
 */
namespace QuaneniaSoftware.Internal
{
    internal class OverlayPaneLayer : TextViewLayerBase
    {
        private Hk overlayHost;
        /// <summary>
        /// Returns without any change if any of the three checks fails, so a pane either ends up
        /// both as a logical child and in the editor's controls, or in neither.
        /// </summary>
        public void AddOverlayPane(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane pane)
        {
            object visualElement = pane.VisualElement;
            if (visualElement == null)
            {
                return;
            }
            global::System.Windows.Forms.Control control = visualElement as global::System.Windows.Forms.Control;
            if (control == null)
            {
                return;
            }
            global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor = ((global::QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)overlayHost).FindAncestor(typeof(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor)) as global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor;
            if (editor == null)
            {
                return;
            }
            ((global::QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)overlayHost).Children.Add(pane);
            // Adding the control to the editor's control collection makes the editor itself its
            // WinForms parent.
            editor.Controls.Add(control);
        }
        /// <summary>
        /// Empty because the panes are separate controls that paint themselves.
        /// </summary>
        public override void Draw(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context)
        {
        }
        /// <summary>
        /// The logical child is removed only inside the parent check, so a control that has no
        /// parent leaves the logical children unchanged.
        /// </summary>
        public void RemoveOverlayPane(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane pane)
        {
            object visualElement = pane.VisualElement;
            if (visualElement == null)
            {
                return;
            }
            global::System.Windows.Forms.Control control = visualElement as global::System.Windows.Forms.Control;
            if (control == null)
            {
                return;
            }
            global::System.Windows.Forms.Control parent = control.Parent;
            if (parent != null)
            {
                parent.Controls.Remove(control);
                ((global::QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)overlayHost).Children.Remove(pane);
            }
        }
        /// <summary>
        /// Replaces the base class's null element with the host, making the layer's hosted element
        /// reachable through the layer.
        /// </summary>
        public override global::QuaneniaSoftware.UI.WinForms.Controls.IUIElement VisualElement
        {
            get
            {
                return overlayHost;
            }
        }
    }
}
