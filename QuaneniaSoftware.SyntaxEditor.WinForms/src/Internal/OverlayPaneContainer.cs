using System.Collections;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents the element of an overlay pane layer, whose children are the layer's overlay panes; the pane controls
	/// themselves sit in the editor.
	/// </summary>
	internal class OverlayPaneContainer : UIElement
	{
		/// <summary>
		/// Returns <c>false</c>: the panes are controls that take their own pointer input.
		/// </summary>
		public override bool ContainsLocation(Point location) => false;

		protected override IList CreateChildren() => new UIElementCollection(this);
	}
}
