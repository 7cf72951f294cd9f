using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Docking.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

/// <summary>
/// Represents a Visual Studio 2005 <see cref="TabStrip"/> renderer with a document flavor.
/// </summary>
public class VisualStudioClassicDocumentWindowTabStripRenderer : VisualStudioClassicToolWindowTabStripRenderer, IDocumentWindowTabStripRenderer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="VisualStudioClassicDocumentWindowTabStripRenderer"/> class with the VisualStudioClassic color scheme.
	/// </summary>
	public VisualStudioClassicDocumentWindowTabStripRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.VisualStudioClassic))
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="VisualStudioClassicDocumentWindowTabStripRenderer"/> class.
	/// </summary>
	/// <param name="colorScheme">An <see cref="IWindowsColorScheme"/> object identifying the color scheme.</param>
	protected VisualStudioClassicDocumentWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme)
	{
	}

	/// <summary>
	/// Document tabs overlap and have slanted near edges, so separators between unselected tabs are
	/// turned off.
	/// </summary>
	internal override bool AreUnselectedTabSeparatorsVisible => false;

	/// <summary>
	/// Gets the "normal" (meaning the main part of the tab) and ramped (the part that extends past the center to the bottom of the tab's bounds) measurements for the specified tab.
	/// </summary>
	private RampedTabMeasurements GetRampedTabMeasurements(Size size, TabStripTab tabStripTab)
	{
		// The ramp is split into a normal slope and a dampened tail. With an ascent of 20 at 100%
		// scale, margin = min(20, 4) = 4, the dampened extent = min(extent, 10), and the normal
		// ascent and extent are both 16. A normal extent equal to the normal ascent gives the
		// straight part of the ramp a 45-degree slope.
		var scaleFactor = ResolveScaleFactor(tabStripTab);
		var ascent = tabStripTab.TabStrip.GetSizeAscent(size);
		var extent = tabStripTab.TabStrip.GetSizeExtent(size);
		// The margin is clamped to the ascent so the normal ascent never goes negative on very
		// short tabs.
		var margin = Math.Min(ascent, DpiHelper.ScaleInt32(4, scaleFactor));
		// The dampened extent is capped at 2.5 times the margin, and also at the full extent so
		// the ramp never runs past the tab.
		var dampenedExtent = Math.Min(extent, (int)(2.5f * margin));

		var normalAscent = ascent - margin;
		var normalExtent = normalAscent;

		return new RampedTabMeasurements
		{
			NormalAscent = normalAscent,
			NormalExtent = normalExtent,
			DampenedAscent = margin,
			DampenedExtent = dampenedExtent,
		};
	}

	/// <summary>
	/// Creates the default background fill object for the tabstrip.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultTabStripBackgroundFill() => new SolidColorBackgroundFill(ColorScheme.GetKnownColor(KnownColor.Window));

	/// <summary>
	/// Creates the default background fill object for the tabstrip default page.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultTabStripPageDefaultBackgroundFill() => new TwoColorLinearGradient(ColorScheme.GetKnownColor(KnownColor.Window), ColorScheme.GetKnownColor(KnownColor.ControlLight), 90, TwoColorLinearGradientStyle.Linear, BackgroundFillRotationType.Reverse);

	/// <summary>
	/// Creates the default background fill object for the tabstrip tab container.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultTabStripTabContainerBackgroundFill() => new SolidColorBackgroundFill(ColorScheme.GetKnownColor(KnownColor.Control));

	/// <summary>
	/// Creates the default font object for a selected tab.
	/// </summary>
	/// <returns>
	/// A new <see cref="Font"/>.
	/// </returns>
	internal override Font CreateDefaultTabStripTabSelectedFont() => CreateDefaultFont(FontStyle.Bold);

	/// <summary>
	/// Creates the default background fill object for the tabstrip tab container.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultTabStripTabUnselectedBackgroundFill() => new TwoColorLinearGradient(
		ColorScheme.GetKnownColor(KnownColor.ControlLightLight),
		ColorScheme.GetKnownColor(KnownColor.ControlLight),
		90,
		TwoColorLinearGradientStyle.Linear,
		BackgroundFillRotationType.Reverse);

	/// <summary>
	/// Creates a new <see cref="GraphicsPath"/> that represents a tab with a near ramped side and far normal side and the specified rounded bounds radius.
	/// </summary>
	/// <param name="bounds">The <see cref="Rectangle"/> boundaries.</param>
	/// <param name="cornerRadius">The amount to radius rounded edges.</param>
	/// <param name="tabStripTab">The <see cref="TabStripTab"/> to create the path for.</param>
	/// <param name="rampedTab">The measurements of the ramped tab.</param>
	/// <returns>
	/// An instance of a <see cref="GraphicsPath"/> class.
	/// </returns>
	internal GraphicsPath CreateNearRampedFarRoundedTabPath(Rectangle bounds, int cornerRadius, TabStripTab tabStripTab, out RampedTabMeasurements rampedTab)
	{
		var isRightToLeft = tabStripTab.TabStrip.RightToLeft == RightToLeft.Yes;
		var alignment = tabStripTab.TabStrip.ResolvedTabAlignment;
		rampedTab = GetRampedTabMeasurements(bounds.Size, tabStripTab);

		// The path is left open from point1 to point7. It runs up the slanted near side, along the
		// far edge to a rounded corner, and down the far side, leaving out the base edge that
		// touches the page.
		var path = new GraphicsPath();
		// The arc rectangle is twice the radius square so that a quarter arc of that radius fits
		// in the chosen corner.
		var cornerSize = 2 * cornerRadius;
		var cornerBounds = new Size(cornerSize, cornerSize);
		var arc = new Rectangle(bounds.Location, cornerBounds);
		Point point1, point2, point3, point5, point6, point7;
		Point point4;
		int startAngle, sweepAngle;

		// Each alignment mirrors the same shape. Left and Right swap the axes, so the ascent runs
		// along X, and right-to-left layouts start from the right edge with negative offsets.
		switch (alignment)
		{
			case TabStripTabAlignment.Left:
				point1 = new Point(bounds.Right, bounds.Top);
				point2 = new Point(bounds.Right - rampedTab.NormalAscent, bounds.Top + rampedTab.NormalExtent);
				point4 = new Point(bounds.Left, bounds.Top + rampedTab.TotalExtent);
				point5 = new Point(bounds.Left, bounds.Bottom - cornerRadius);
				// The control point sits one third of the dampened extent past the end of the
				// straight ramp, which eases the slope into the far edge.
				point3 = new Point(point4.X, point2.Y + (rampedTab.DampenedExtent / 3));
				arc.X = bounds.Left;
				arc.Y = bounds.Bottom - cornerSize;
				startAngle = 180;
				sweepAngle = -90;
				point6 = new Point(bounds.Left + cornerRadius, bounds.Bottom);
				point7 = new Point(bounds.Right, bounds.Bottom);
				break;
			case TabStripTabAlignment.Right:
				point1 = new Point(bounds.Left, bounds.Top);
				point2 = new Point(bounds.Left + rampedTab.NormalAscent, bounds.Top + rampedTab.NormalExtent);
				point4 = new Point(bounds.Right, bounds.Top + rampedTab.TotalExtent);
				point5 = new Point(bounds.Right, bounds.Bottom - cornerRadius);
				point3 = new Point(point4.X, point2.Y + (rampedTab.DampenedExtent / 3));
				arc.X = bounds.Right - cornerSize;
				arc.Y = bounds.Bottom - cornerSize;
				startAngle = 0;
				sweepAngle = 90;
				point6 = new Point(bounds.Right - cornerRadius, bounds.Bottom);
				point7 = new Point(bounds.Left, bounds.Bottom);
				break;
			// This guard must come before the plain Bottom case, or the right-to-left layout would
			// never be matched.
			case TabStripTabAlignment.Bottom when isRightToLeft:
				point1 = new Point(bounds.Right, bounds.Top);
				point2 = new Point(bounds.Right - rampedTab.NormalExtent, bounds.Top + rampedTab.NormalAscent);
				point4 = new Point(bounds.Right - rampedTab.TotalExtent, bounds.Bottom);
				point5 = new Point(bounds.Left + cornerRadius, bounds.Bottom);
				point3 = new Point(point2.X - (rampedTab.DampenedExtent / 3), point4.Y);
				arc.X = bounds.Left;
				arc.Y = bounds.Bottom - cornerSize;
				startAngle = 90;
				sweepAngle = 90;
				point6 = new Point(bounds.Left, bounds.Bottom - cornerRadius);
				point7 = new Point(bounds.Left, bounds.Top);
				break;
			case TabStripTabAlignment.Bottom:
				point1 = new Point(bounds.Left, bounds.Top);
				point2 = new Point(bounds.Left + rampedTab.NormalExtent, bounds.Top + rampedTab.NormalAscent);
				point4 = new Point(bounds.Left + rampedTab.TotalExtent, bounds.Bottom);
				point5 = new Point(bounds.Right - cornerRadius, bounds.Bottom);
				point3 = new Point(point2.X + (rampedTab.DampenedExtent / 3), point4.Y);
				arc.X = bounds.Right - cornerSize;
				arc.Y = bounds.Bottom - cornerSize;
				startAngle = 90;
				sweepAngle = -90;
				point6 = new Point(bounds.Right, bounds.Bottom - cornerRadius);
				point7 = new Point(bounds.Right, bounds.Top);
				break;
			case TabStripTabAlignment.Top:
			// Any alignment that is not handled above falls back to the Top layout.
			default:
				if (isRightToLeft)
				{
					point1 = new Point(bounds.Right, bounds.Bottom);
					point2 = new Point(bounds.Right - rampedTab.NormalExtent, bounds.Bottom - rampedTab.NormalAscent);
					point4 = new Point(bounds.Right - rampedTab.TotalExtent, bounds.Top);
					point5 = new Point(bounds.Left + cornerRadius, bounds.Top);
					point3 = new Point(point2.X - (rampedTab.DampenedExtent / 3), point4.Y);
					arc.X = bounds.Left;
					arc.Y = bounds.Top;
					startAngle = 270;
					sweepAngle = -90;
					point6 = new Point(bounds.Left, bounds.Top + cornerRadius);
					point7 = new Point(bounds.Left, bounds.Bottom);
				}
				else
				{
					point1 = new Point(bounds.Left, bounds.Bottom);
					point2 = new Point(bounds.Left + rampedTab.NormalExtent, bounds.Bottom - rampedTab.NormalAscent);
					point4 = new Point(bounds.Left + rampedTab.TotalExtent, bounds.Top);
					point5 = new Point(bounds.Right - cornerRadius, bounds.Top);
					point3 = new Point(point2.X + (rampedTab.DampenedExtent / 3), point4.Y);
					arc.X = bounds.Right - cornerSize;
					arc.Y = bounds.Top;
					startAngle = 270;
					sweepAngle = 90;
					point6 = new Point(bounds.Right, bounds.Top + cornerRadius);
					point7 = new Point(bounds.Right, bounds.Bottom);
				}
				break;
		}

		path.AddLine(point1, point2);
		// A control point at the origin means there is no curve, and a straight line is drawn to
		// point4 instead.
		if (point3.IsEmpty)
			path.AddLine(point2, point4);
		else
			path.AddBezier(point2, point2, point3, point4);
		path.AddLine(point4, point5);

		// GraphicsPath joins each segment to the last one with a line, so the arc connects point5
		// to point6 without an explicit segment.
		path.AddArc(arc, startAngle, sweepAngle);
		path.AddLine(point6, point7);

		return path;
	}

	/// <summary>
	/// Creates a new <see cref="GraphicsPath"/> that represents a tab, as well as a tabstrip page border.
	/// </summary>
	/// <param name="bounds">The <see cref="Rectangle"/> boundaries of the logical tab client area.</param>
	/// <param name="tabStripTab">The <see cref="TabStripTab"/> to create the path for.</param>
	/// <param name="tabAlignment">The <see cref="TabStripTabAlignment"/> to use when creating the path.</param>
	/// <param name="borderWidth">The width of the border.</param>
	/// <param name="pathBounds">The path bounds.</param>
	/// <param name="contentPadding">The content padding.</param>
	/// <returns>
	/// An instance of a <see cref="GraphicsPath"/> class.
	/// </returns>
	internal override GraphicsPath CreateTabStripTabPath(Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment, int borderWidth, out Rectangle pathBounds, out Padding contentPadding)
	{
		// The content padding below depends on the measurements from this same path, so the path
		// must be built first.
		pathBounds = GetTabStripTabBoundsForBorderPath(bounds, tabStripTab, borderWidth);
		var path = CreateNearRampedFarRoundedTabPath(pathBounds, tabStripTab.ScaleLogicalValue(CornerRadius), tabStripTab, out var rampedTab);

		var padding = new Padding(borderWidth);
		// Content is inset by the part of the ramp it must clear, minus the image margin the
		// layout already reserves, so text is not indented twice.
		var inset = rampedTab.ContentPaddingExtent - tabStripTab.ScaleLogicalValue(TabStripTabImageMargin);
		// In horizontal strips the inset goes on the near side, which is the right side for
		// right-to-left pages; vertical strips inset from the top.
		tabStripTab.TabStrip.PerformOrientedAction(() =>
		{
			// The null-forgiving operator assumes a tab being laid out always has a page.
			if (tabStripTab.TabStripPage!.RightToLeft == RightToLeft.Yes)
				padding.Right = inset;
			else
				padding.Left = inset;
		}, () => padding.Top = inset);
		contentPadding = padding;

		return path;
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="ITabStripRenderer" /> will color the TabStrip background surface/pages to match the parent form.
	/// </summary>
	/// <value>The default value is <c>false</c>.</value>
	internal override bool DefaultMatchBackgroundToParentForm => false;

	/// <summary>
	/// Returns the default tab indent.
	/// </summary>
	/// <value>The default value is <c>4</c>.</value>
	internal override int DefaultTabStripTabIndent => 4;

	/// <summary>
	/// Gets the default tab inner margin when laying out <see cref="TabStrip" /> tabs.
	/// </summary>
	/// <value>The default value is <c>0</c>.</value>
	internal override int DefaultTabStripTabInnerMargin => 0;

	/// <summary>
	/// Gets the default tab outer margin when laying out <see cref="TabStrip" /> tabs.
	/// </summary>
	/// <value>The default value is <c>2</c>.</value>
	internal override int DefaultTabStripTabOuterMargin => 2;

	/// <summary>
	/// Gets the default amount of overlap between <see cref="TabStrip" /> tabs.
	/// </summary>
	/// <value>The default value is 10.</value>
	internal override int DefaultTabStripTabOverlap => 10;

	/// <summary>
	/// Gets the default trimming mode for tab text that goes beyond the width of the screen.
	/// </summary>
	/// <value>The default value is <see cref="StringTrimming.EllipsisPath" />.</value>
	internal override StringTrimming DefaultTabStripTabTextStringTrimming => StringTrimming.EllipsisPath;

	/// <summary>
	/// Returns the default border color for an unselected tabstrip tab.
	/// </summary>
	internal override Color DefaultTabStripTabUnselectedBorderColor =>
		DrawingHelper.ResolveFirstNonEmptyColor(
			base.DefaultTabStripTabUnselectedBorderColor,
			ColorScheme.GetKnownColor(KnownColor.ControlDark));

	/// <summary>
	/// Draws the border around the tabstrip's content area.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> boundaries in which to draw.</param>
	/// <param name="tabStrip">The tabstrip being drawn.</param>
	/// <param name="tabAlignment">The tab alignment.</param>
	internal override void DrawTabStripPageContentBorderCore(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip, TabStripTabAlignment tabAlignment)
	{
		// The border is drawn only on the side that faces the tabs, in the selected tab's colour,
		// so the selected tab and the page look joined.
		SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Solid, TabStripTabSelectedBorderColor, tabAlignment.ToSide());
	}

	/// <summary>
	/// Gets the number of pixels of space between the topmost edge of a vertical tab and its label text.
	/// </summary>
	/// <value>Thedefault value is <c>0</c>.</value>
	internal override int TabAscentMargin => 0;

	/// <summary>
	/// Gets a flag indicating whether to use the colot set defined for the <see cref="DocumentWindow"/> objects.
	/// </summary>
	internal override bool UseDocumentWindowColorSetColors => true;

	/// <summary>
	/// Calculates the size of a single tab.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> object to use for calculations.</param>
	/// <param name="tabStripPage">The <see cref="TabStripPage"/> managing the tab to calculate.</param>
	/// <returns>
	/// A <see cref="Size" /> containing the calculated size.
	/// </returns>
	public override Size MeasureTabStripTab(Graphics g, TabStripPage tabStripPage)
	{
		var tabStripTab = tabStripPage.Tab;
		var scaleFactor = ResolveScaleFactor(tabStripTab);
		// The image margin is scaled with the same factor as the ramp measurements so the two
		// subtractions agree at any DPI.
		var imageMargin = DpiHelper.ScaleInt32(TabStripTabImageMargin, scaleFactor);
		var size = base.MeasureTabStripTab(g, tabStripPage);

		// The base size already includes one image margin, so only the ramp's content padding
		// beyond that margin is added. This matches the inset in CreateTabStripTabPath.
		var rampedTab = GetRampedTabMeasurements(size, tabStripTab);
		if (tabStripPage.TabStrip.Orientation == Orientation.Horizontal)
			size.Width += rampedTab.ContentPaddingExtent - imageMargin;
		else
			size.Height += rampedTab.ContentPaddingExtent - imageMargin;

		return size;
	}

	/// <summary>
	/// Represents normal and ramped tab measurements.
	/// </summary>
	internal struct RampedTabMeasurements
	{
		private int dampenedAscent;
		private int dampenedExtent;
		private int normalAscent;
		private int normalExtent;

		/// <summary>
		/// Gets the content padding extent (that portion of the total extent that is normal and half of the dampened extent).
		/// </summary>
		public int ContentPaddingExtent => this.NormalExtent + (int)(this.DampenedExtent * 0.65f);

		/// <summary>
		/// Gets or sets the ascent of the ramped (from the center to the bottom of the tab bounds) area of the tab.
		/// </summary>
		public int DampenedAscent {
			readonly get => dampenedAscent;
			set => dampenedAscent = value;
		}

		/// <summary>
		/// Gets or sets the extent of the ramped (from the center to the bottom of the tab bounds) area of the tab.
		/// </summary>
		public int DampenedExtent {
			readonly get => dampenedExtent;
			set => dampenedExtent = value;
		}

		/// <summary>
		/// Gets or sets the ascent of the normal (the main part of the tab) area of the tab.
		/// </summary>
		public int NormalAscent {
			readonly get => normalAscent;
			set => normalAscent = value;
		}

		/// <summary>
		/// Gets or sets the extent of the normal (the main part of the tab) area of the tab.
		/// </summary>
		public int NormalExtent {
			readonly get => normalExtent;
			set => normalExtent = value;
		}

		/// <summary>
		/// Gets the total ascent of the tab.
		/// </summary>
		public int TotalAscent => this.NormalAscent + this.DampenedAscent;

		/// <summary>
		/// Gets the total extent of the tab.
		/// </summary>
		public int TotalExtent => this.NormalExtent + this.DampenedExtent;
	}
}

/// <summary>
/// Represents a Visual Studio 2005 <see cref="TabStrip"/> renderer with a document flavor.
/// </summary>
[Obsolete("Use VisualStudioClassicDocumentWindowTabStripRenderer instead.  This class will be removed in a future release."), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
public class VisualStudio2005DocumentWindowTabStripRenderer : VisualStudioClassicDocumentWindowTabStripRenderer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="VisualStudio2005DocumentWindowTabStripRenderer"/> class.
	/// </summary>
	public VisualStudio2005DocumentWindowTabStripRenderer()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="VisualStudio2005DocumentWindowTabStripRenderer"/> class.
	/// </summary>
	/// <param name="colorScheme">An <see cref="IWindowsColorScheme"/> object identifying the color scheme.</param>
	protected VisualStudio2005DocumentWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme)
	{
	}
}
