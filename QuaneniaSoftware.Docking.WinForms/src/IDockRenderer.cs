/*
 * Defines what a docking renderer supplies: layout metrics as integer margins, fonts and sizes,
 * plus paint and measure methods. Each Draw method gets the paint arguments, the rectangle to
 * paint and the object being painted, so an implementation can read that object's state; each
 * Measure method takes a Graphics and returns a Size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Provides the members of a renderer for docking controls.
	/// </summary>
	[TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
	public interface IDockRenderer : IUIRenderer
	{
		int AutoHideTabGroupMargin { get; }

		int AutoHideTabImageMargin { get; }

		int AutoHideTabIndent { get; }

		int AutoHideTabOuterMargin { get; }

		int AutoHideTabOverlap { get; }

		Font AutoHideTabSelectedFont { get; }

		int AutoHideTabStripPanelMargin { get; }

		int AutoHideTabTextMargin { get; }

		Font AutoHideTabUnselectedFont { get; }

		Size DockContainerTitleBarButtonSize { get; }

		Font DockContainerTitleBarFont { get; }

		void DrawAutoHideTabStripPanelBackground(PaintEventArgs e, Rectangle bounds, AutoHideTabStripPanel autoHideTabStripPanel);

		void DrawAutoHideTab(PaintEventArgs e, Rectangle bounds, AutoHideTab autoHideTab);

		void DrawDockContainerBackground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer);

		void DrawDockContainerTitleBarBackground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer);

		void DrawDockContainerTitleBarForeground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer);

		void DrawDockContainerTitleBarButton(PaintEventArgs e, Rectangle bounds, DockContainerTitleBarButton button);

		/// <summary>
		/// Takes the general IDockObject and an orientation, so one method paints the splitter of
		/// any dock object, and an implementation can branch on its DockObjectType and on
		/// horizontal or vertical.
		/// </summary>
		void DrawDockObjectSplitter(PaintEventArgs e, Rectangle bounds, IDockObject dockObject, Orientation orientation);

		void DrawTabbedMdiContainerBackground(PaintEventArgs e, Rectangle bounds, TabbedMdiContainer tabbedMdiContainer);

		void DrawTabbedMdiRootContainerBackground(PaintEventArgs e, Rectangle bounds, TabbedMdiRootContainer mdiRootContainer);

		void DrawTabbedMdiWindowBackground(PaintEventArgs e, Rectangle bounds, TabbedMdiWindow tabbedMdiWindow);

		Size MeasureAutoHideTab(Graphics g, AutoHideTab autoHideTab);

		/// <summary>
		/// Unlike MeasureAutoHideTab, this also receives the available size, so the returned title
		/// bar size can depend on the room the container offers.
		/// </summary>
		Size MeasureDockContainerTitleBar(Graphics g, Size availableSize, DockContainer dockContainer);

		int SplitterExtent { get; }

		int TabbedMdiContainerPadding { get; }
	}
}
