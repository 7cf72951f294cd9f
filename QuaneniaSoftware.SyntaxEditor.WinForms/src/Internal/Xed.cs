/*
 * A layer that draws nothing and exposes overlayHost as its visual element. It adds overlay pane
 * controls to the enclosing SyntaxEditor and tracks each pane as a logical child of the host.
 */
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal class Xed : UeM
{
    private Gg overlayHost;

    public void AddOverlayPane(IOverlayPane pane)
    {
        Control visualElement = pane.VisualElement as Control;
        // Does nothing when the pane's visual element is not a Control, or when no SyntaxEditor
        // ancestor of the host is found.
        if (visualElement == null || !(((ILogicalTreeNode)overlayHost).FindAncestor(typeof(SyntaxEditor)) is SyntaxEditor syntaxEditor))
        {
            return;
        }
        ((ILogicalTreeNode)overlayHost).Children.Add(pane);
        ((Control)syntaxEditor).Controls.Add(visualElement);
    }

    public override void Draw(TextViewDrawContext drawContext)
    {
    }

    public void RemoveOverlayPane(IOverlayPane pane)
    {
        Control visualElement = pane.VisualElement as Control;
        if (visualElement == null)
        {
            return;
        }
        // The logical child is removed only when the control still had a parent.
        Control parent = visualElement.Parent;
        if (parent != null)
        {
            parent.Controls.Remove(visualElement);
            ((ILogicalTreeNode)overlayHost).Children.Remove(pane);
        }
    }

    public override IUIElement VisualElement => overlayHost;
}
