using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

/// <summary>
/// Represents a Visual Studio 2005 dock renderer.
/// </summary>
public class VisualStudioClassicDockRenderer : WindowsClassicDockRenderer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="VisualStudioClassicDockRenderer"/> class with the Visual Studio Classic color scheme.
	/// </summary>
	public VisualStudioClassicDockRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.VisualStudioClassic))
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="VisualStudioClassicDockRenderer"/> class.
	/// </summary>
	/// <param name="colorScheme">An <see cref="IWindowsColorScheme"/> object identifying the color scheme.</param>
	protected VisualStudioClassicDockRenderer(IWindowsColorScheme colorScheme) : base(colorScheme)
	{
	}

	/// <summary>
	/// Creates the default background fill object for the tab.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultAutoHideTabSelectedBackgroundFill() => null;

	/// <summary>
	/// Creates the default background fill object for the tabstrip panel.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultAutoHideTabStripPanelBackgroundFill() => new TwoColorLinearGradient(ColorScheme.FormBackGradientBegin, ColorScheme.FormBackGradientEnd, 0, TwoColorLinearGradientStyle.Linear, BackgroundFillRotationType.KeepRelative);

	/// <summary>
	/// Creates the default background fill object for the tab.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultAutoHideTabUnselectedBackgroundFill() => null;

	/// <summary>
	/// Creates the default background fill object for the dock container.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultDockContainerBackgroundFill() => new SolidColorBackgroundFill(ColorScheme.GetKnownColor(KnownColor.ControlLight));

	/// <summary>
	/// Creates the default background fill object for the dock container title bar active border.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultDockContainerTitleBarActiveBackgroundFill() => new TwoColorLinearGradient(ColorScheme.GetKnownColor(KnownColor.ActiveCaption), UIColor.FromMix(ColorScheme.GetKnownColor(KnownColor.ActiveCaption), ColorScheme.GetKnownColor(KnownColor.Window), 0.35f).ToColor(), 270, TwoColorLinearGradientStyle.Linear);

	/// <summary>
	/// Creates the default border for the dock container title bar active border.
	/// </summary>
	/// <returns>
	/// A <see cref="Border"/> containing the style information.
	/// </returns>
	internal override Border? CreateDefaultDockContainerTitleBarActiveBorder()
	{
		// An empty scheme colour means the scheme defines no active border, so a no-border object
		// is returned instead of a solid border in an empty colour.
		var activeBorderColor = ColorScheme.DockContainerTitleBarActiveBorder;
		return activeBorderColor.IsEmpty ? CreateNoBorder() : new SimpleBorder(SimpleBorderStyle.Solid, activeBorderColor);
	}

	/// <summary>
	/// Creates the default background fill object for the dock container title bar button hot state.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultDockContainerTitleBarButtonHotBackgroundFill() =>
			new MultiColorLinearGradient(
		ColorScheme.BarButtonHotBackGradientBegin,
		ColorScheme.BarButtonHotBackGradientMiddle,
		ColorScheme.BarButtonHotBackGradientEnd,
		90,
		BackgroundFillRotationType.Normal);

	/// <summary>
	/// Creates the default border for the dock container title bar button hot state border.
	/// </summary>
	/// <returns>
	/// A <see cref="Border"/> containing the style information.
	/// </returns>
	internal override Border? CreateDefaultDockContainerTitleBarButtonHotBorder()
	{
		// When the scheme leaves the hot button border empty, the button is drawn with no border
		// rather than an invisible solid one.
		var buttonBorderColor = ColorScheme.DockContainerTitleBarButtonHotBorder;
		return buttonBorderColor.IsEmpty ? CreateNoBorder() : new SimpleBorder(SimpleBorderStyle.Solid, buttonBorderColor);
	}

	/// <summary>
	/// Creates the default background fill object for the dock container title bar button pressed state.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultDockContainerTitleBarButtonHotPressedBackgroundFill() =>
			new MultiColorLinearGradient(
		ColorScheme.BarButtonPressedBackGradientBegin,
		ColorScheme.BarButtonPressedBackGradientMiddle,
		ColorScheme.BarButtonPressedBackGradientEnd,
		90,
		BackgroundFillRotationType.Normal);

	/// <summary>
	/// Creates the default border for the dock container title bar button pressed state border.
	/// </summary>
	/// <returns>
	/// A <see cref="Border"/> containing the style information.
	/// </returns>
	internal override Border? CreateDefaultDockContainerTitleBarButtonHotPressedBorder()
	{
		// The pressed border follows the same rule as the hot border: an empty scheme colour gives
		// no border.
		var buttonBorderColor = ColorScheme.DockContainerTitleBarButtonPressedBorder;
		return buttonBorderColor.IsEmpty ? CreateNoBorder() : new SimpleBorder(SimpleBorderStyle.Solid, buttonBorderColor);
	}

	/// <summary>
	/// Creates the default background fill object for the dock container title bar inactive border.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultDockContainerTitleBarInactiveBackgroundFill() => new SolidColorBackgroundFill(UIColor.FromMix(ColorScheme.GetKnownColor(KnownColor.Control), ColorScheme.GetKnownColor(KnownColor.ControlDark), 0.5f).ToColor());

	/// <summary>
	/// Creates the default border for the dock container title bar inactive border.
	/// </summary>
	/// <returns>
	/// A <see cref="Border"/> containing the style information.
	/// </returns>
	internal override Border? CreateDefaultDockContainerTitleBarInactiveBorder() => new SimpleBorder(SimpleBorderStyle.Solid, ColorScheme.DockContainerTitleBarBorder);

	/// <summary>
	/// Creates the default background fill object for the dock object splitter.
	/// </summary>
	/// <returns>
	/// A new <see cref="BackgroundFill"/>.
	/// </returns>
	internal override BackgroundFill? CreateDefaultDockObjectSplitterBackgroundFill() => new TwoColorLinearGradient(ColorScheme.FormBackGradientBegin, ColorScheme.FormBackGradientEnd, 0, TwoColorLinearGradientStyle.Linear, BackgroundFillRotationType.KeepRelative);

	/// <summary>
	/// Gets the default margin to provide in a set of auto hide tabs.
	/// </summary>
	/// <value>The default margin to provide in a set of auto hide tabs.</value>
	internal override int DefaultAutoHideTabGroupMargin => 3;

	/// <summary>
	/// Gets the default amount of overlap between auto hide tabs.
	/// </summary>
	/// <value>The default amount of overlap between auto hide tabs.</value>
	internal override int DefaultAutoHideTabOverlap => 1;

	/// <summary>
	/// Gets the default glyph color for the active dock container title bar buttons in the hot state.
	/// </summary>
	internal override Color DefaultDockContainerTitleBarActiveButtonHotGlyphColor => ColorScheme.GetKnownColor(KnownColor.ControlText);

	/// <summary>
	/// Gets the default glyph color for the active dock container title bar buttons in the hot pressed state.
	/// </summary>
	internal override Color DefaultDockContainerTitleBarActiveButtonHotPressedGlyphColor => ColorScheme.GetKnownColor(KnownColor.ControlText);

	/// <summary>
	/// Gets the default offset of the dock container title bar buttons when in the hot pressed state.
	/// </summary>
	internal override int DefaultDockContainerTitleBarButtonHotPressedOffset => 0;

	/// <summary>
	/// Gets the default inner margin within the dock container title bar.
	/// </summary>
	internal override int DefaultDockContainerTitleBarInnerMargin => 0;

	/// <summary>
	/// Gets the default outer margin within the dock container title bar.
	/// </summary>
	internal override int DefaultDockContainerTitleBarOuterMargin => 0;

	/// <summary>
	/// Draws the <see cref="AutoHideTab"/> border.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> boundaries in which to draw.</param>
	/// <param name="autoHideTab">The <see cref="AutoHideTab"/> to draw.</param>
	/// <param name="tabSide">The side of the tab which contains the tab's content.</param>
	internal override void DrawAutoHideTabBorderCore(PaintEventArgs e, Rectangle bounds, AutoHideTab autoHideTab, Sides tabSide)
	{
		// An empty resolved colour means nothing is drawn, so no path or pen is created for that
		// tab.
		var borderColor = ResolveAutoHideTabBorderColor(autoHideTab);
		if (borderColor.IsEmpty) return;

		// Deflating only the right and bottom sides by one pixel keeps the outline inside the
		// bounds, since a one-pixel pen drawn on the far edges would otherwise land just outside
		// the rectangle.
		var inflateOffset = 1;
		var clientBounds = bounds.DeflateSides(Sides.Right | Sides.Bottom, inflateOffset);
		// The radius is given in logical units and scaled for the tab's DPI, so at a 2.0 scale
		// factor the corners use 6 pixels.
		var cornerRadius = autoHideTab.ScaleLogicalValue(3);
		using var path = VisualStudioClassicToolWindowTabStripRenderer.CreateRoundedTabPath(clientBounds, cornerRadius, tabSide);

		using var pen = new Pen(borderColor);
		e.Graphics.DrawPath(pen, path);
	}

	/// <summary>
	/// Draws the <see cref="DockContainer"/> title bar background and border.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> boundaries in which to draw.</param>
	/// <param name="dockContainer">The <see cref="DockContainer"/> to draw.</param>
	internal override void DrawDockContainerTitleBarBackgroundBorderCore(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer)
	{
		// The bottom side is left out so the title bar border joins the content below without a
		// line between them.
		var border = ResolveDockContainerTitleBarBorder(dockContainer);
		if (border is not null)
			border.Draw(e.Graphics, bounds, Sides.Right | Sides.Left | Sides.Top);
	}

	/// <summary>
	/// Raises a property change when the color scheme changes.
	/// </summary>
	private void ColorScheme_PropertyChanged(object? sender, EventArgs e) => OnPropertyChanged(e);

	/// <summary>
	/// Draws the <see cref="DockContainer"/> background.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> boundaries in which to draw.</param>
	/// <param name="dockContainer">The <see cref="DockContainer"/> to draw.</param>
	public override void DrawDockContainerBackground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer)
	{
		// The fill is drawn first so the inactive border is painted over it and is not covered.
		DockContainerBackgroundFill.Draw(e.Graphics, bounds);

		// A null border only skips the outline; the background fill has already been painted.
		if (DockContainerTitleBarInactiveBorder is null) return;
		DockContainerTitleBarInactiveBorder.Draw(e.Graphics, bounds);
	}

	/// <summary>
	/// Calculates the size of a single tab within an <see cref="AutoHideTab"/> container.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> object to use for calculations.</param>
	/// <param name="autoHideTab">The <see cref="AutoHideTab"/> to calculate.</param>
	/// <returns>
	/// A <see cref="Size" /> containing the calculated size.
	/// </returns>
	public override Size MeasureAutoHideTab(Graphics g, AutoHideTab autoHideTab)
	{
		var size = MeasureAutoHideTabCore(g, autoHideTab);

		// One logical pixel of padding goes on each side across the strip, so at a 1.5 scale
		// factor a tab gains 2 × 2 = 4 pixels; vertical strips widen the tab, horizontal strips
		// make it taller.
		var padding = autoHideTab.ScaleLogicalValue(1);
		if (autoHideTab.AutoHideTabGroup.AutoHideTabStripPanel.Orientation != Orientation.Horizontal)
			size.Width += 2 * padding;
		else
			size.Height += 2 * padding;

		return size;
	}
}

/// <summary>
/// Represents a Visual Studio 2005 dock renderer.
/// </summary>
[Obsolete("Use VisualStudioClassicDockRenderer instead.  This class will be removed in a future release."), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
public class VisualStudio2005DockRenderer : VisualStudioClassicDockRenderer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="VisualStudio2005DockRenderer"/> class.
	/// </summary>
	public VisualStudio2005DockRenderer()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="VisualStudio2005DockRenderer"/> class.
	/// </summary>
	/// <param name="colorScheme">An <see cref="IWindowsColorScheme"/> object identifying the color scheme.</param>
	protected VisualStudio2005DockRenderer(IWindowsColorScheme colorScheme) : base(colorScheme)
	{
	}
}
