/*
 * Adds and removes overlay panes as WinForms child controls of the enclosing SyntaxEditor, and
 * registers them as logical children of the host element. The host is also exposed as the layer's
 * visual element. Draw does nothing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
  internal class OverlayPaneLayer : TextViewLayerBase {
    private MC host;

    public void AddOverlayPane(IOverlayPane pane) {
      Control control = pane.VisualElement;
      // A pane without a visual control is ignored.
      if (control == null)
        return;
      SyntaxEditor syntaxEditor = ((ILogicalTreeNode) this.host).FindAncestor(typeof (SyntaxEditor)) as SyntaxEditor;
      // If no SyntaxEditor ancestor is found, the pane is neither registered nor added as a
      // control.
      if (syntaxEditor == null)
        return;
      ((ILogicalTreeNode) this.host).Children.Add(pane);
      syntaxEditor.Controls.Add(control);
    }

    public override void Draw(TextViewDrawContext a) {
    }

    public void RemoveOverlayPane(IOverlayPane pane) {
      Control control = pane.VisualElement;
      if (control == null)
        return;
      Control parent = control.Parent;
      // Removal uses the control's current parent rather than looking for the editor. A control
      // with no parent leaves the pane registered among the logical children.
      if (parent == null)
        return;
      parent.Controls.Remove(control);
      ((ILogicalTreeNode) this.host).Children.Remove(pane);
    }

    public override IUIElement VisualElement => this.host;
  }
}
