/*
 * Hosts overlay panes as child controls of the enclosing SyntaxEditor and keeps them in the
 * logical children of element. JVU attaches a pane, IVN detaches it, and Draw paints nothing
 * because the hosted controls paint themselves.
 */
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
    internal class Wep : aev
    {
        private nY element;

        public void JVU(IOverlayPane overlayPane)
        {
            Control control = overlayPane.VisualElement;
            if (control == null) return;

            // When element has no SyntaxEditor ancestor, nothing is attached, so the pane stays
            // out of both trees.
            SyntaxEditor syntaxEditor = ((ILogicalTreeNode)element).FindAncestor(typeof(SyntaxEditor)) as SyntaxEditor;
            if (syntaxEditor == null) return;

            ((ILogicalTreeNode)element).Children.Add(overlayPane);
            syntaxEditor.Controls.Add(control);
        }

        public override void Draw(TextViewDrawContext drawContext)
        {
            // No drawing here since the overlay panes are child controls of the editor
        }

        public void IVN(IOverlayPane overlayPane)
        {
            Control control = overlayPane.VisualElement;
            if (control == null) return;

            Control parent = control.Parent;
            if (parent == null) return;

            // Removes the control from whatever parent it has now. A control without a parent
            // returns early above, which leaves the pane in the logical children.
            parent.Controls.Remove(control);

            ((ILogicalTreeNode)element).Children.Remove(overlayPane);
        }

        public override IUIElement VisualElement
        {
            get { return element; }
        }
    }
}
