/*
 * Places overlay panes, each a WinForms control paired with a logical tree node, inside the
 * SyntaxEditor that contains this renderer's pane host. AddOverlayPane registers a pane as a
 * logical child of the host and adds its control to the editor's Controls. RemoveOverlayPane
 * undoes both steps. Draw paints nothing, and the host is exposed as the visual element.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.Internal {
  internal class OverlayPaneRenderer : SyntaxEditorAdornmentRenderer {
    
    private OverlayPaneHost overlayPaneHost = null;
    
    private static OverlayPaneRenderer defaultInstance = null;
    
    public void AddOverlayPane(IOverlayPane overlayPane) {
      Control visualElement = overlayPane.VisualElement;
      if ((visualElement == null)) {
        return;
      }
      // The editor is found as a logical ancestor of the host; if there is none, or the pane has
      // no control, the pane is neither registered nor shown.
      QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor = (((ILogicalTreeNode)(this.overlayPaneHost)).FindAncestor(typeof(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor)) as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor);
      if ((syntaxEditor == null)) {
        return;
      }
      ((ILogicalTreeNode)(this.overlayPaneHost)).Children.Add(overlayPane);
      syntaxEditor.Controls.Add(visualElement);
    }
    
    public override void Draw(TextViewDrawContext drawContext) {
    }
    
    public void RemoveOverlayPane(IOverlayPane overlayPane) {
      Control visualElement = overlayPane.VisualElement;
      if ((visualElement == null)) {
        return;
      }
      // The control is removed from whatever parent it has now; if it has none, the method returns
      // before touching the host's logical children, so the pane stays registered.
      Control parent = visualElement.Parent;
      if ((parent == null)) {
        return;
      }
      parent.Controls.Remove(visualElement);
      ((ILogicalTreeNode)(this.overlayPaneHost)).Children.Remove(overlayPane);
    }
    
    public override IUIElement VisualElement {
      get {
        return this.overlayPaneHost;
      }
    }
    
    internal static bool HasNoDefaultInstance() {
      return defaultInstance == null;
    }
    
    internal static OverlayPaneRenderer GetDefaultInstance() {
      return defaultInstance;
    }
  }
}
