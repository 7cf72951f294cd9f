/*
 * Defines what a tab strip renderer supplies: paint methods for the strip and its buttons, pages
 * and tabs, each given the paint arguments, the target rectangle and the object drawn, plus the
 * metrics used for layout.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Provides the members of a renderer for tab strips.
	/// </summary>
	[TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
	public interface ITabStripRenderer : IUIRenderer
	{
		void DrawTabStripBackground(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip);

		void DrawTabStripButton(PaintEventArgs e, Rectangle bounds, TabStripButton button);

		void DrawTabStripPageBackground(PaintEventArgs e, Rectangle bounds, TabStripPage tabStripPage);

		void DrawTabStripTab(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab);

		/// <summary>
		/// Measures a tab from its page rather than from a TabStripTab, returning the size that tab
		/// needs.
		/// </summary>
		Size MeasureTabStripTab(Graphics g, TabStripPage tabStripPage);

		Size TabStripButtonSize { get; }

		int TabStripPageMargin { get; }

		int TabStripTabImageMargin { get; }

		int TabStripTabIndent { get; }

		int TabStripTabInnerMargin { get; }

		int TabStripTabOuterMargin { get; }

		int TabStripTabOverlap { get; }

		int TabStripTabTextMargin { get; }
	}
}
