using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Docking.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using WinFormsPoint = System.Drawing.Point;
using WinFormsRectangle = System.Drawing.Rectangle;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>Provides rendering for docking tabs.</summary>
	/// <remarks>This renderer was intended for the private betas of Visual Studio 2005.</remarks>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506")]
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[Obsolete("The Visual Studio 2005 Beta 2 renders have been deprecated and will be removed in a future release. Migrate to one of the other renders to avoid a future breaking change.")]
	public class VisualStudio2005Beta2ToolWindowTabStripRenderer : VisualStudioClassicToolWindowTabStripRenderer {

		/// <summary>Initializes a new instance.</summary>
		/// <param name="colorScheme">The color scheme to use for similar colors.</param>
		protected VisualStudio2005Beta2ToolWindowTabStripRenderer(IWindowsColorScheme colorScheme)
			: base(colorScheme) {
		}

		/// <summary>Gets a value indicating if the tabs' inner boders are visible.</summary>
		/// <value>
		/// <c>true</c> if tabs' inner borders are visible; otherwise, <c>false</c>.
		/// </value>
		internal override bool AreSelectedTabInnerBordersVisible {
			get { return false; }
		}

		/// <summary>Gets a value indicating if the tabs' inner boders are visible.</summary>
		/// <value>
		/// <c>true</c> if tabs' inner borders are visible; otherwise, <c>false</c>.
		/// </value>
		internal override bool AreUnselectedTabInnerBordersVisible {
			get { return false; }
		}

		/// <summary>Gets a value indicating if the tabs' unselected separators are visible.</summary>
		/// <value>
		/// <c>true</c> if tabs' unselected separators are visible; otherwise, <c>false</c>.
		/// </value>
		internal override bool AreUnselectedTabSeparatorsVisible {
			get { return false; }
		}

		/// <summary>Creates the default tab strip background.</summary>
		/// <returns>The default tab strip background.</returns>
		internal override BackgroundFill CreateDefaultTabStripBackgroundFill() {
			return new SolidColorBackgroundFill(ColorScheme.GetKnownColor(KnownColor.ControlLight));
		}

		/// <summary>Creates the default background fill for unselected tabs.</summary>
		/// <returns>The default tab strip tab unselected background.</returns>
		internal override BackgroundFill CreateDefaultTabStripTabUnselectedBackgroundFill() {
			return new TwoColorLinearGradient(
				ColorScheme.GetKnownColor(KnownColor.ControlLight),
				ColorScheme.GetKnownColor(KnownColor.Window),
				270,
				TwoColorLinearGradientStyle.Normal,
				BackgroundFillRotationType.Rotate3dRight
			);
		}

		/// <summary>Creates the path for the specified <see cref="TabStripTab"/>.</summary>
		/// <param name="bounds">The bounds of the overall tab.</param>
		/// <param name="tabStripTab">The <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The resolved <see cref="TabStripTabAlignment"/>.</param>
		/// <param name="borderWidth">The border width.</param>
		/// <param name="pathBounds">The bounds of the path.</param>
		/// <param name="contentPadding">The padding of the content area within the path.</param>
		/// <returns>A <see cref="GraphicsPath"/> for the tab.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		internal override GraphicsPath CreateTabStripTabPath(Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment, int borderWidth, out Rectangle pathBounds, out Padding contentPadding) {
			// The 8-pixel inset keeps text clear of the curved ends; at a scale factor of 1.5 it
			// becomes 12 pixels.
			int borderOffset = DpiHelper.ScaleInt32(8, ResolveScaleFactor(tabStripTab)); // Resolve DPI resolution
			pathBounds = GetTabStripTabBoundsForBorderPath(bounds, tabStripTab, borderWidth);
			GraphicsPath graphicsPath = GetCurvedTabPath(tabAlignment, pathBounds);
			// Every side starts at the border width, and only the two ends along the strip's
			// direction are widened to the curve inset.
			Padding padding = new Padding(borderWidth);
			// The first action runs for a horizontal strip and the second for a vertical one, so
			// the wide padding always sits at the curved ends.
			tabStripTab.TabStrip.PerformOrientedAction(
				() => {
					padding.Left = borderOffset;
					padding.Right = borderOffset;
				},
				() => {
					padding.Top = borderOffset;
					padding.Bottom = borderOffset;
				}
			);
			contentPadding = padding;
			return graphicsPath;
		}

		/// <summary>
		/// Gets the default inner margin between <see cref="SourceWindowTab"/> instances.
		/// </summary>
		internal override int DefaultTabStripTabInnerMargin {
			get { return 0; }
		}

		/// <summary>
		/// Gets the default amount of overlap between <see cref="TabStrip"/> tabs.
		/// </summary>
		internal override int DefaultTabStripTabOverlap {
			// Neighbouring tabs overlap by 12 pixels, matching the slanted ends drawn by
			// GetCurvedTabPath, so each tab's curve tucks under the next.
			get { return 12; }
		}

		/// <summary>Gets the default tab strip tab unselected border color.</summary>
		internal override Color DefaultTabStripTabUnselectedBorderColor {
			get { return DrawingHelper.ResolveFirstNonEmptyColor(base.DefaultTabStripTabUnselectedBorderColor, ColorScheme.GetKnownColor(KnownColor.ControlDark)); }
		}

		/// <summary>Gets the default tab strip tab unselected fore color.</summary>
		internal override Color DefaultTabStripTabUnselectedForeColor {
			get { return ColorScheme.GetKnownColor(KnownColor.ControlText); }
		}

		/// <summary>
		/// Gets a curved tab path.
		/// </summary>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment"/>.</param>
		/// <param name="bounds">The bounds.</param>
		/// <returns>A <see cref="GraphicsPath"/>.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		internal static GraphicsPath GetCurvedTabPath(TabStripTabAlignment tabAlignment, Rectangle bounds) {
			// An alignment outside the four cases leaves this null, and CloseFigure below would
			// then throw.
			GraphicsPath graphicsPath = null;
			switch (tabAlignment) {

				case TabStripTabAlignment.Bottom:
					// The first point has type 0, which starts the figure, and the rest have type
					// 1, which are straight lines. The "curve" is a polyline of short segments
					// whose slope flattens near the outer edge. For Height 21, the slant runs from
					// Left to Left+8 over 15 pixels, and the flat edge starts at Left+14.
					graphicsPath = new GraphicsPath(
						new WinFormsPoint[] {
							new WinFormsPoint(bounds.Left, bounds.Top),
							new WinFormsPoint(bounds.Left + (bounds.Height - 5) / 2, bounds.Bottom - 6),
							new WinFormsPoint(bounds.Left + (bounds.Height / 2) + 1, bounds.Bottom - 3),
							new WinFormsPoint(bounds.Left + (bounds.Height / 2) + 4, bounds.Bottom - 1),
							new WinFormsPoint(bounds.Right - (bounds.Height / 2) - 5, bounds.Bottom - 1),
							new WinFormsPoint(bounds.Right - (bounds.Height / 2) - 2, bounds.Bottom - 3),
							new WinFormsPoint(bounds.Right - (bounds.Height - 5) / 2 - 1, bounds.Bottom - 6),
							new WinFormsPoint(bounds.Right - 1, bounds.Top)
						},
						new byte[] { 0, 1, 1, 1, 1, 1, 1, 1 }
					);
					break;

				case TabStripTabAlignment.Left:
					// For side alignments the same outline is turned: Width takes the place of
					// Height, and the open edge faces Right (Left alignment) or Left (Right
					// alignment).
					graphicsPath = new GraphicsPath(
						new WinFormsPoint[] {
							new WinFormsPoint(bounds.Right, bounds.Top),
							new WinFormsPoint(bounds.Left + 5, bounds.Top + (bounds.Width - 5) / 2),
							new WinFormsPoint(bounds.Left + 2, bounds.Top + (bounds.Width / 2) + 1),
							new WinFormsPoint(bounds.Left, bounds.Top + (bounds.Width / 2) + 4),
							new WinFormsPoint(bounds.Left, bounds.Bottom - (bounds.Width / 2) - 5),
							new WinFormsPoint(bounds.Left + 2, bounds.Bottom - (bounds.Width / 2) - 2),
							new WinFormsPoint(bounds.Left + 5, bounds.Bottom - (bounds.Width - 5) / 2 - 1),
							new WinFormsPoint(bounds.Right, bounds.Bottom - 1)
						},
						new byte[] { 0, 1, 1, 1, 1, 1, 1, 1 }
					);
					break;

				case TabStripTabAlignment.Top:
					graphicsPath = new GraphicsPath(
						new WinFormsPoint[] {
							new WinFormsPoint(bounds.Left, bounds.Bottom),
							new WinFormsPoint(bounds.Left + (bounds.Height - 5) / 2, bounds.Top + 5),
							new WinFormsPoint(bounds.Left + (bounds.Height / 2) + 1, bounds.Top + 2),
							new WinFormsPoint(bounds.Left + (bounds.Height / 2) + 4, bounds.Top),
							new WinFormsPoint(bounds.Right - (bounds.Height / 2) - 5, bounds.Top),
							new WinFormsPoint(bounds.Right - (bounds.Height / 2) - 2, bounds.Top + 2),
							new WinFormsPoint(bounds.Right - (bounds.Height - 5) / 2 - 1, bounds.Top + 5),
							new WinFormsPoint(bounds.Right - 1, bounds.Bottom)
						},
						new byte[] { 0, 1, 1, 1, 1, 1, 1, 1 }
					);
					break;

				case TabStripTabAlignment.Right:
					graphicsPath = new GraphicsPath(
						new WinFormsPoint[] {
							new WinFormsPoint(bounds.Left, bounds.Top),
							new WinFormsPoint(bounds.Right - 6, bounds.Top + (bounds.Width - 5) / 2),
							new WinFormsPoint(bounds.Right - 3, bounds.Top + (bounds.Width / 2) + 1),
							new WinFormsPoint(bounds.Right - 1, bounds.Top + (bounds.Width / 2) + 4),
							new WinFormsPoint(bounds.Right - 1, bounds.Bottom - (bounds.Width / 2) - 5),
							new WinFormsPoint(bounds.Right - 3, bounds.Bottom - (bounds.Width / 2) - 2),
							new WinFormsPoint(bounds.Right - 6, bounds.Bottom - (bounds.Width - 5) / 2 - 1),
							new WinFormsPoint(bounds.Left, bounds.Bottom - 1)
						},
						new byte[] { 0, 1, 1, 1, 1, 1, 1, 1 }
					);
					break;
			}
			// Closing joins the last point back to the first, so the open edge against the page
			// becomes a straight side and fills cover the whole outline.
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		/// <summary>Updates the overlap clipping for a <see cref="TabStripTab"/>.</summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> containing the event data.</param>
		/// <param name="tabStripTabBounds">The bounds of the tab.</param>
		/// <param name="tabStripTab">The <see cref="TabStripTab"/> that should have its clipping region updated.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		internal override void UpdateTabStripTabOverlapClipping(PaintEventArgs e, Rectangle tabStripTabBounds, TabStripTab tabStripTab) {
			TabStrip tabStrip = tabStripTab.TabStrip;
			TabStripPage tabStripPage = tabStripTab.TabStripPage;

			TabStripTabAlignment resolvedTabAlignment = tabStrip.ResolvedTabAlignment;
			int tabPageIndex = tabStrip.Pages.IndexOf(tabStripPage);
			// Only the border thickness on the side facing the page is used, because that is the
			// side the tab path is inset by.
			int borderWidth = ResolveTabBorderThickness(tabStripTab, resolvedTabAlignment).ForSide(resolvedTabAlignment.ToSide());
			bool isRightToLeft = (tabStrip.RightToLeft == RightToLeft.Yes);

			if (tabStripPage.IsSelected)
				return; // The selected tab is drawn on top of its neighbors

			// Keep the previous active tab drawn above this one
			TabStripPage previousPage = tabStrip.FindPreviousActivePage(tabPageIndex - 1);
			TabStripTab previousTab = (previousPage != null ? previousPage.Tab : null);

			if (previousTab == null)
				return; // Nothing to clip

			// Bounds is a struct, so the offsets below change a copy and leave the previous tab's
			// real bounds alone.
			WinFormsRectangle previousTabStripTabBounds = previousTab.Bounds;
			switch (resolvedTabAlignment) {
				// The one-pixel nudges line the excluded outline up with where the previous tab's
				// border is actually drawn for each alignment and reading direction. Left
				// alignment needs none.
				case TabStripTabAlignment.Bottom:
					if (isRightToLeft)
						previousTabStripTabBounds.Offset(-1, 0);
					else
						previousTabStripTabBounds.Offset(1, -1);
					break;
				case TabStripTabAlignment.Left:
					break;
				case TabStripTabAlignment.Right:
					previousTabStripTabBounds.Offset(-1, 1);
					break;
				default:
					if (!isRightToLeft)
						previousTabStripTabBounds.Offset(1, 1);
					break;
			}

			// Exclude from clipping region
			GraphicsPath graphicsPath = CreateTabStripTabPath(previousTabStripTabBounds, previousTab, resolvedTabAlignment, borderWidth, out Rectangle pathBounds, out Padding contentPadding);
			using (graphicsPath) {
				// Graphics.Clip returns a copy, so the changed region must be assigned back or the
				// exclusion is lost.
				Region clip = e.Graphics.Clip;
				// Removing the previous tab's outline leaves that tab visible over this one where
				// they overlap.
				clip.Exclude(graphicsPath);
				e.Graphics.Clip = clip;
			}
		}

		/// <summary>Measures the size of a tab.</summary>
		/// <param name="g">The <see cref="Graphics"/> surface.</param>
		/// <param name="tabStripPage">The tab strip page instance that should be used for measurement.</param>
		/// <returns>The calculated size of the tab.</returns>
		public override Size MeasureTabStripTab(Graphics g, TabStripPage tabStripPage) {
			Size result = base.MeasureTabStripTab(g, tabStripPage);
			// Measurement adds the same 8-pixel DPI-scaled inset to both ends that
			// CreateTabStripTabPath reserves as content padding, so text keeps its base width
			// inside the curves.
			int extraSpace = DpiHelper.ScaleInt32(8, ResolveScaleFactor(tabStripPage)); // Resolve DPI resolution
			tabStripPage.TabStrip.PerformOrientedAction(
				() => result.Width += 2 * extraSpace,
				() => result.Height += 2 * extraSpace
			);
			return result;
		}
	}
}
