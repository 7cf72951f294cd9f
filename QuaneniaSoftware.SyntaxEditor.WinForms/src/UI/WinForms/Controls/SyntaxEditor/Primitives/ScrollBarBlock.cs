using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>
/// Represents the <see cref="UIElement "/> that is included as content in the bottom right corner of a <see cref="DockedEditorViewHost "/> control.
/// </summary>
[ToolboxItem(false)]
public class ScrollBarBlock : UIElement {
	
	/// <summary>
	/// Initializes a new instance of the <see cref="ScrollBarBlock"/> class.
	/// </summary>
	public ScrollBarBlock() : base() {
	}
	
	/// <summary>
	/// Measures the element.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The measured size, if known; otherwise, <see cref="Size.Empty"/>.</returns>
	protected override Size MeasureOverride(Graphics g, Size availableSize) {
		SizeF dpiScaleFactor = base.DpiScaleFactor;
		// Sized like the system scroll bar at the current DPI, so it fills exactly the corner
		// between the two bars.
		return new Size(DpiHelper.GetScaledSystemVerticalScrollBarWidth(dpiScaleFactor), DpiHelper.GetScaledSystemHorizontalScrollBarHeight(dpiScaleFactor));
	}
	
	/// <summary>
	/// Occurs when a Microsoft Windows message is sent to the control to cause it to paint itself.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> object that contains the event data.</param>
	protected override void OnRender(PaintEventArgs e) {
		Rectangle bounds = base.Bounds;
		
		EditorView view = ((ILogicalTreeNode)this).FindAncestor(typeof(EditorView)) as EditorView;
		if (view != null) {
			view.SyntaxEditor.RendererResolved.DrawScrollBarBlockBackground(e, bounds, view);
		}
		else {
			// Without an ancestor EditorView there is no renderer, so it falls back to the system
			// control color.
			e.Graphics.FillRectangle(SystemBrushes.Control, bounds);
		}
	}
}
