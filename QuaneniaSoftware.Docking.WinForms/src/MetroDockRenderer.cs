namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>Renderer designed to emulate the docking mechanics and aesthetics of the Metro style.</summary>
public partial class MetroDockRenderer : VisualStudioClassicDockRenderer {
	private Color	dockContainerTitleBarActiveGripperColor;
	private Color	dockContainerTitleBarInactiveGripperColor;

	/// <summary>
	/// Initializes a new instance of the <see cref="MetroDockRenderer"/> class with the Metro Light color scheme.
	/// </summary>
	public MetroDockRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroLight)) {
	}

	/// <summary>
	/// Initializes a new instance of the <c>MetroDockRenderer</c> class.
	/// </summary>
	/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> to use as a base for the colors.</param>
	public MetroDockRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) { }

	/// <summary>Gets the auto-hide tab underline thickness.</summary>
	internal int AutoHideTabUnderlineThickness => 6;

	/// <summary>Creates the default <see cref="BackgroundFill"/> of an auto-hide tab when in the selected state.</summary>
	/// <returns>The default background fill.</returns>
	internal override BackgroundFill CreateDefaultAutoHideTabSelectedBackgroundFill()
		=> new SolidColorBackgroundFill(this.ColorScheme.DockingAutoHideTabSelectedBack);

	/// <summary>Creates the default <see cref="BackgroundFill"/> of an auto-hide tab strip when in the selected state.</summary>
	/// <returns>The default background fill.</returns>
	internal override BackgroundFill CreateDefaultAutoHideTabStripPanelBackgroundFill()
		=> new SolidColorBackgroundFill(this.ColorScheme.DockingAutoHideTabStripBack);

	/// <summary>Creates the default <see cref="BackgroundFill"/> of an auto-hide tab when in the unselected state.</summary>
	/// <returns>The default background fill.</returns>
	internal override BackgroundFill CreateDefaultAutoHideTabUnselectedBackgroundFill()
		=> new SolidColorBackgroundFill(this.ColorScheme.DockingAutoHideTabBack);

	/// <summary>Creates the default <see cref="BackgroundFill"/> when painting a dock container.</summary>
	/// <returns>The default background fill.</returns>
	internal override BackgroundFill CreateDefaultDockContainerBackgroundFill()
		=> new SolidColorBackgroundFill(CalculatedDockContainerBackColor(this.ColorScheme));

	/// <summary>Creates the default active state <see cref="BackgroundFill"/> used by a dock container's title bar.</summary>
	/// <returns>The default background fill.</returns>
	internal override BackgroundFill CreateDefaultDockContainerTitleBarActiveBackgroundFill()
		=> new SolidColorBackgroundFill(this.ColorScheme.DockContainerTitleBarActiveBack);

	/// <summary>Creates the hot state <see cref="BackgroundFill"/> used by a dock container's title bar buttons.</summary>
	/// <returns>The default background fill.</returns>
	internal override BackgroundFill CreateDefaultDockContainerTitleBarButtonHotBackgroundFill()
		=> new SolidColorBackgroundFill(this.ColorScheme.DockContainerTitleBarButtonHotBack);

	/// <summary>Creates the hot state pressed <see cref="BackgroundFill"/> used by a dock container's title bar buttons.</summary>
	/// <returns>The default background fill.</returns>
	internal override BackgroundFill CreateDefaultDockContainerTitleBarButtonHotPressedBackgroundFill()
		=> new SolidColorBackgroundFill(this.ColorScheme.DockContainerTitleBarButtonPressedBack);

	/// <summary>Creates the inactive state <see cref="BackgroundFill"/> used by a dock container's title bar.</summary>
	/// <returns>The default background fill.</returns>
	internal override BackgroundFill CreateDefaultDockContainerTitleBarInactiveBackgroundFill()
		=> new SolidColorBackgroundFill(this.ColorScheme.DockContainerTitleBarBack);

	/// <summary>Creates the default <see cref="BackgroundFill"/> used by a dock object's splitter.</summary>
	/// <returns>The default background fill.</returns>
	internal override BackgroundFill CreateDefaultDockObjectSplitterBackgroundFill() {
		var	dockContainerBackColor = CalculatedDockContainerBackColor(this.ColorScheme);
		// Both gradient stops use the same container back colour, so the splitter paints as a flat
		// fill through the gradient type.
		return new TwoColorLinearGradient(dockContainerBackColor, dockContainerBackColor, 0, TwoColorLinearGradientStyle.Vertical, BackgroundFillRotationType.BiDirectional);
	}

	/// <summary>Gets the default measurement usd for the margin around the group of auto-hide tabs within the tab strip panel.</summary>
	internal override int DefaultAutoHideTabGroupMargin => 12;

	/// <summary>Gets the default measurement used for the distance an auto-hide tab indents left into the tab strip panel.</summary>
	internal override int DefaultAutoHideTabIndent => 0;

	/// <summary>Gets the default measurement used for the margin outside of the tab strip panel's boundary.</summary>
	internal override int DefaultAutoHideTabOuterMargin => 0;

	/// <summary>Gets the default measurement used for the overlap of an auto-hide tab with another within the tab strip panel.</summary>
	internal override int DefaultAutoHideTabOverlap => -12;

	/// <summary>Gets the default <see cref="Color"/> used for the border of an auto-hide tab in the selected state.</summary>
	internal override Color DefaultAutoHideTabSelectedBorderColor => this.ColorScheme.DockingAutoHideTabSelectedBorder;

	/// <summary>Gets the default <see cref="Color"/> used for the foreground of an auto-hide tab's text in the selected state.</summary>
	internal override Color DefaultAutoHideTabSelectedForeColor => this.ColorScheme.DockingAutoHideTabSelectedText;

	/// <summary>Gets the default margin between <see cref="AutoHideTabStripPanel"/> and the <see cref="DockContainer"/> it manages.</summary>
	internal override int DefaultAutoHideTabStripPanelMargin => 6;

	/// <summary>Gets the default measurement used for the margin around the text of an auto-hide tab that contains a context image.</summary>
	internal override int DefaultAutoHideTabTextMargin => 0;

	/// <summary>Gets the default <see cref="Color"/> used for the border of an auto-hide tab in the unselected state.</summary>
	internal override Color DefaultAutoHideTabUnselectedBorderColor => this.ColorScheme.DockingAutoHideTabBorder;

	/// <summary>Gets the default <see cref="Color"/> used for the foreground of an auto-hide tab's text in the unselected state.</summary>
	internal override Color DefaultAutoHideTabUnselectedForeColor => this.ColorScheme.DockingAutoHideTabText;

	/// <summary>Gets the default <see cref="Color"/> used for the hot state button glyph when the <see cref="DockContainer"/> title bar is active.</summary>
	internal override Color DefaultDockContainerTitleBarActiveButtonHotGlyphColor
		=> DrawingHelper.ResolveFirstNonEmptyColor(
			this.ColorScheme.DockContainerTitleBarButtonActiveHotGlyph,
			this.DefaultDockContainerTitleBarActiveForeColor
		);

	/// <summary>Gets the default <see cref="Color"/> used for the hot state button glyph when the <see cref="DockContainer"/> title bar is active.</summary>
	internal override Color DefaultDockContainerTitleBarActiveButtonHotPressedGlyphColor
		=> DrawingHelper.ResolveFirstNonEmptyColor(
			this.ColorScheme.DockContainerTitleBarButtonPressedGlyph,
			this.DefaultDockContainerTitleBarActiveForeColor
		);

	/// <summary>Gets the default <see cref="Color"/> used for the gripper of the <see cref="DockContainer"/> title bar when active.</summary>
	internal virtual Color DefaultDockContainerTitleBarActiveGripperColor => this.ColorScheme.DockContainerTitleBarGripperActiveDark;

	/// <summary>Gets the default <see cref="Color"/> used for the gripper of the <see cref="DockContainer"/> title bar when inactive.</summary>
	internal virtual Color DefaultDockContainerTitleBarInactiveGripperColor => this.ColorScheme.DockContainerTitleBarGripperDark;

	/// <summary>Gets the default measurement used for the padding around the boundaries of a <see cref="DockContainer"/>'s title bar.</summary>
	internal override int DefaultDockContainerTitleBarPadding => 1;

	/// <summary>Gets the default extent of a splitter.</summary>
	internal override int DefaultSplitterExtent => 6;

	/// <summary>Gets the default measurement used for the padding within the <see cref="TabbedMdiContainer"/>.</summary>
	internal override int DefaultTabbedMdiContainerPadding => 0;

	/// <summary>Gets the default <see cref="Color"/> used for the background of the area between the client area of a <see cref="TabbedMdiContainer"/> and the inner border edge of a root-level <see cref="DockContainer"/>.</summary>
	internal override Color DefaultTabbedMdiRootContainerInnerBorderColor => CalculatedDockContainerBackColor(this.ColorScheme);

	/// <summary>Gets the default <see cref="Color"/> used for the background of the area between the outer border edge of a root-level <see cref="DockContainer"/> and the <see cref="TabbedMdiContainer"/>.</summary>
	internal override Color DefaultTabbedMdiRootContainerOuterBorderColor => CalculatedDockContainerBackColor(this.ColorScheme);

	/// <summary>Resolves the <see cref="BackgroundFill"/> used to paint the tab background of an auto-hide tab strip.</summary>
	/// <param name="autoHideTab">The <see cref="AutoHideTab"/> to get the value for.</param>
	/// <returns>The <see cref="BackgroundFill"/> to use.</returns>
	internal override BackgroundFill? ResolveAutoHideTabBackgroundFill(AutoHideTab autoHideTab) {
		// Only the Selected flag of the draw state matters here. Hot and pressed states fall back
		// to the unselected fill.
		if (autoHideTab.GetDrawState().HasFlag(UIElementDrawState.Selected))
			return this.AutoHideTabSelectedBackgroundFill;

		return this.AutoHideTabUnselectedBackgroundFill;
	}

	/// <summary>Resolves the <see cref="Color"/> used for the border of an auto-hide tab.</summary>
	/// <param name="autoHideTab">The <see cref="AutoHideTab"/> to get the value for.</param>
	/// <returns>The <see cref="Color"/> to use.</returns>
	internal override Color ResolveAutoHideTabBorderColor(AutoHideTab autoHideTab) {
		// Any draw state without the Selected flag uses the unselected border.
		if (!autoHideTab.GetDrawState().HasFlag(UIElementDrawState.Selected))
			return this.AutoHideTabUnselectedBorderColor;

		return this.AutoHideTabSelectedBorderColor;
	}

	/// <summary>Resolves the <see cref="Font"/> used for the text of an auto-hide tab.</summary>
	/// <param name="autoHideTab">The <see cref="AutoHideTab"/> to get the value for.</param>
	/// <returns>The <see cref="Font"/> to use.</returns>
	internal override Font? ResolveAutoHideTabFont(AutoHideTab autoHideTab) {
		// The chosen font is scaled to the tab's DPI. Both MeasureAutoHideTab and DrawAutoHideTab
		// dispose the returned font.
		var	font = (autoHideTab.GetDrawState().HasFlag(UIElementDrawState.Selected) ? this.AutoHideTabSelectedFont : this.AutoHideTabUnselectedFont);

		return DpiHelper.AutoScaleFont(font, autoHideTab.DpiScaleFactor);
	}

	/// <summary>Resolves the <see cref="Color"/> used for the foreground of an auto-hide tab's text.</summary>
	/// <param name="autoHideTab">The <see cref="AutoHideTab"/> to get the value for.</param>
	/// <returns>The <see cref="Color"/> to use.</returns>
	internal override Color ResolveAutoHideTabForeColor(AutoHideTab autoHideTab) {
		if (!autoHideTab.GetDrawState().HasFlag(UIElementDrawState.Selected))
			return this.AutoHideTabUnselectedForeColor;

		return this.AutoHideTabSelectedForeColor;
	}

	/// <summary>Gets the <see cref="WindowsColorSchemeType"/> used a base for the colors.</summary>
	[Description("The WindowsColorSchemeType to use as a base for the colors.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(WindowsColorSchemeType.Default)]
	[Category("Appearance")]
	[RefreshProperties(RefreshProperties.All)]
	public virtual WindowsColorSchemeType BaseColorSchemeType {
		// The type is read from the current scheme rather than stored separately, so it always
		// matches the scheme in use.
		get => this.ColorScheme.BaseColorSchemeType;
		set {
			// The scheme is replaced before the reset, so that the reset reads its defaults from
			// the new scheme. Doing it in the other order would keep the old colours. Setting the
			// same type again does nothing.
			if (this.ColorScheme.BaseColorSchemeType != value) {
				// Update the color scheme
				this.ColorScheme = WindowsColorScheme.GetColorScheme(value);

				// Reset all of the values so that defaults are picked up from the new color scheme
				this.ResetAll(this.ResetAllPropertiesOnSystemColorChange);
			}
		}
	}

	/// <summary>Resets all properties that have default values.</summary>
	/// <param name="force">A value indicating if values that don't support reset because they're serialized should be reset based on the value of <see cref="P:VisualStudioClassicDockRenderer.ResetAllPropertiesOnSystemColorChange" />.</param>
	protected override void ResetAll(bool force) {
		// Base properties are reset first, and then the two gripper colours that this class adds.
		base.ResetAll(force);

		// A gripper colour that differs from its default counts as customised and is kept, unless
		// force is set.
		if (!this.ShouldSerializeDockContainerTitleBarActiveGripperColor() || force)
			this.ResetDockContainerTitleBarActiveGripperColor();

		if (!this.ShouldSerializeDockContainerTitleBarInactiveGripperColor() || force)
			this.ResetDockContainerTitleBarInactiveGripperColor();
	}

	/// <summary>
	/// Gets or sets the gripper color of an active <see cref="DockContainer"/> title bar.
	/// </summary>
	/// <value>The gripper color of an active <see cref="DockContainer"/> title bar.</value>
	[Description("The gripper color of an active DockContainer title bar.")]
	[Category("Appearance")]
	public Color DockContainerTitleBarActiveGripperColor {
		get => this.dockContainerTitleBarActiveGripperColor;
		set {
			// PropertyChanged is raised only on an actual change, so assigning the same colour
			// does not trigger a repaint.
			if (this.dockContainerTitleBarActiveGripperColor != value) {
				this.dockContainerTitleBarActiveGripperColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Resets the <c>DockContainerTitleBarActiveGripperColor</c> property to its default value.
	/// </summary>
	public virtual void ResetDockContainerTitleBarActiveGripperColor()
		=> this.DockContainerTitleBarActiveGripperColor = this.DefaultDockContainerTitleBarActiveGripperColor;

	/// <summary>
	/// Returns a value indicating if the <c>DockContainerTitleBarActiveGripperColor</c> property should be persisted.
	/// </summary>
	/// <returns><see langword="true"/> if the property should be persisted; otherwise, <see langword="false"/>.</returns>
	public virtual bool ShouldSerializeDockContainerTitleBarActiveGripperColor()
		=> this.DockContainerTitleBarActiveGripperColor != this.DefaultDockContainerTitleBarActiveGripperColor;

	/// <summary>
	/// Gets or sets the gripper color of an inactive <see cref="DockContainer"/> title bar.
	/// </summary>
	/// <value>The gripper color of an inactive <see cref="DockContainer"/> title bar.</value>
	[Description("The gripper color of an inactive DockContainer title bar.")]
	[Category("Appearance")]
	public Color DockContainerTitleBarInactiveGripperColor {
		get => this.dockContainerTitleBarInactiveGripperColor;
		set {
			if (this.dockContainerTitleBarInactiveGripperColor != value) {
				this.dockContainerTitleBarInactiveGripperColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Resets the <c>DockContainerTitleBarInactiveGripperColor</c> property to its default value.
	/// </summary>
	public virtual void ResetDockContainerTitleBarInactiveGripperColor()
		=> this.DockContainerTitleBarInactiveGripperColor = this.DefaultDockContainerTitleBarInactiveGripperColor;

	/// <summary>
	/// Returns a value indicating if the <c>DockContainerTitleBarInactiveGripperColor</c> property should be persisted.
	/// </summary>
	/// <returns><see langword="true"/> if the property should be persisted; otherwise, <see langword="false"/>.</returns>
	public virtual bool ShouldSerializeDockContainerTitleBarInactiveGripperColor()
		=> this.DockContainerTitleBarInactiveGripperColor != this.DefaultDockContainerTitleBarInactiveGripperColor;

	/// <summary>Draws an <see cref="AutoHideTab"/>.</summary>
	/// <param name="e">The <see cref="PaintEventArgs"/> to paint with.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> defining the boundaries in which to paint.</param>
	/// <param name="autoHideTab">The <see cref="AutoHideTab"/> to paint.</param>
	public override void DrawAutoHideTab(PaintEventArgs e, Rectangle bounds, AutoHideTab autoHideTab) {
		// The tab's right-to-left flag, side and DPI scale factor are read once and reused for
		// every paint step below.
		var	isRightToLeft = autoHideTab.IsRightToLeft;

		// Determine the side
		var	side = this.ResolveTabSide(autoHideTab);

		var	scaleFactor = autoHideTab.DpiScaleFactor;

		// Calculate the underline region thickness
		var	underlineThickness = DpiHelper.ScaleInt32(this.AutoHideTabUnderlineThickness, scaleFactor);

		// Paint the background
		var	backgroundFill = this.ResolveAutoHideTabBackgroundFill(autoHideTab);
		// A null fill leaves the tab background unpainted, and the border and content are still
		// drawn.
		if (backgroundFill != null) {
			// Paint the actual background
			backgroundFill.Draw(e.Graphics, bounds, side.OppositeSide());
		}

		// Paint the border
		var	borderColor = this.ResolveAutoHideTabBorderColor(autoHideTab);
		// An empty border colour skips the underline fill. The bounds are still deflated below, so
		// the text position does not shift.
		if (!borderColor.IsEmpty) {
			// The underline is the strip of the tab along the resolved side, underlineThickness
			// pixels deep.
			var	underlineBounds = bounds.GetSideBounds(side, underlineThickness);
			using var	underlineBrush = new SolidBrush(borderColor);
			e.Graphics.FillRectangle(underlineBrush, underlineBounds);
		}

		// Deflate the bounds
		bounds = bounds.DeflateSides(side, underlineThickness);

		// Paint the foreground
		using (var	font = this.ResolveAutoHideTabFont(autoHideTab)) {

			// Paint the content
			VisualStudioTabStripRendererBase.DrawTabContentCore(
				e,
				bounds,
				autoHideTab.AutoHideTabGroup.AutoHideTabStripPanel,
				scaleFactor,
				isRightToLeft,
				this.ResolveAutoHideTabText(autoHideTab),
				font,
				this.ResolveAutoHideTabForeColor(autoHideTab),
				StringTrimming.None,
				null,
				autoHideTab.ToolWindow.ContextImage,
				true,
				this.AutoHideTabImageMargin,
				this.AutoHideTabTextMargin,
				(side == Sides.Right || side == Sides.Top) ?  StringAlignment.Far : StringAlignment.Near
			);
		}
	}

	/// <summary>Draws the given <see cref="DockContainer"/>'s title bar foreground.</summary>
	/// <param name="e">The <see cref="PaintEventArgs"/> to paint with.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> defining the boundaries in which to paint.</param>
	/// <param name="dockContainer">The <see cref="DockContainer"/> to paint.</param>
	public override void DrawDockContainerTitleBarForeground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer) {
		var	scaleFactor = dockContainer.DpiScaleFactor;

		// Ensure drawable
		if (bounds.Width <= DpiHelper.ScaleInt32(2 * this.AutoHideTabTextMargin, scaleFactor))
			return;

		// Paint dock container title bar text (deferred to base drawer)
		var	textBounds = this.DrawDockContainerTitleBarForegroundTextCore(e, bounds, dockContainer);

		// Get the gripper color
		var	gripperColor = dockContainer.ContainsFocus
			? this.DockContainerTitleBarActiveGripperColor
			: this.DockContainerTitleBarInactiveGripperColor;

		if (!gripperColor.IsEmpty) {
			// The gripper is separated from the text by leftMargin and from the bar edge by
			// rightMargin. At a scale of 1 these are 6 and 4 pixels.
			var	leftMargin = DpiHelper.ScaleInt32(6, scaleFactor);
			var	rightMargin = DpiHelper.ScaleInt32(4, scaleFactor);

			// Get the available space
			Rectangle	gripperBounds;
			// With no text, the bar is deflated by rightMargin on both the left and right sides.
			if (textBounds.IsEmpty)
				// Text was not painted, so the available space is greater
				gripperBounds = bounds.DeflateSides(Sides.Left | Sides.Right, rightMargin);
			else if (dockContainer.RightToLeft == RightToLeft.Yes)
				// Right-to-left, so gripper is on the left
				gripperBounds = new Rectangle(bounds.Left + rightMargin, bounds.Top, textBounds.Left - bounds.Left - rightMargin - leftMargin, bounds.Height);
			else
				// Left-to-right, so gripper is on the right
				gripperBounds = new Rectangle(textBounds.Right + leftMargin, bounds.Top, bounds.Right - textBounds.Right - rightMargin - leftMargin, bounds.Height);

			// Ensure painting the gripper will look right
			var	boxSize = DpiHelper.ScaleInt32(1, scaleFactor);
			// At a scale of 1, boxSize is 1, boxOffset is 2 and gripperBoxWidth is 1 + 2 * 2 = 5,
			// which is the height of one dot pattern.
			var	boxOffset = DpiHelper.ScaleInt32(2, scaleFactor);
			var	gripperBoxWidth = boxSize + 2 * boxOffset;
			var	x = gripperBounds.Left;
			// This centres the 5-pixel pattern vertically and rounds up. For a 20-pixel-high bar,
			// y = Top + ceil(15 / 2) = Top + 8.
			var	y = gripperBounds.Top + (int)Math.Ceiling((double)(gripperBounds.Height - gripperBoxWidth) / 2);

			// Paint the gripper
			using var	gripperBoxBrush = new SolidBrush(gripperColor);
			// Each pass draws a zigzag of dots. At x there are dots at y and y + 2 * boxOffset,
			// and at x + boxOffset there is one dot at y + boxOffset. At a scale of 1 the dots sit
			// at rows 0 and 4, then row 2, and the pattern repeats every 4 pixels.
			while (x < gripperBounds.Right) {
				e.Graphics.FillRectangle(gripperBoxBrush, new Rectangle(x, y, boxSize, boxSize));
				e.Graphics.FillRectangle(gripperBoxBrush, new Rectangle(x, y + 2 * boxOffset, boxSize, boxSize));

				x += boxOffset;
				// The middle dot is skipped when it would fall at or past the right edge, so the
				// pattern never spills out of gripperBounds.
				if (x < gripperBounds.Right)
					e.Graphics.FillRectangle(gripperBoxBrush, new Rectangle(x, y + 1 * boxOffset, boxSize, boxSize));
				x += boxOffset;
			}
		}
	}

	/// <summary>Draws an <see cref="IDockObject" /> splitter.</summary>
	/// <param name="e">The <see cref="PaintEventArgs" /> to paint with.</param>
	/// <param name="bounds">The <see cref="Rectangle" /> defining the boundaries in which to paint.</param>
	/// <param name="dockObject">The <see cref="IDockObject" /> to paint.</param>
	/// <param name="orientation">The <see cref="Orientation" /> of the splitter.</param>
	public override void DrawDockObjectSplitter(PaintEventArgs e, Rectangle bounds, IDockObject dockObject, Orientation orientation) {
		// Paint the background
		this.DockObjectSplitterBackgroundFill.Draw(e.Graphics, bounds);
	}

	/// <summary>Measures the given <see cref="AutoHideTab" />.</summary>
	/// <param name="g">The <see cref="Graphics" /> to use.</param>
	/// <param name="autoHideTab">The <see cref="AutoHideTab" /> to measure.</param>
	/// <returns>The size of the given <see cref="AutoHideTab" />.</returns>
	public override Size MeasureAutoHideTab(Graphics g, AutoHideTab autoHideTab) {
		// Always measure as horizontal
		var	isVertical = (autoHideTab.AutoHideTabGroup.AutoHideTabStripPanel.Orientation == Orientation.Vertical);

		var	scaleFactor = autoHideTab.DpiScaleFactor;

		// Measure the text
		SizeF	textMetrics = new();
		var		text = this.ResolveAutoHideTabText(autoHideTab);
		if (text != null) {
			using var font = this.ResolveAutoHideTabFont(autoHideTab);
			// When isVertical is true, the string format is created for vertical text, so the text
			// measures along its rotated axis.
			using var stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Near, StringTrimming.None, false, isVertical);

			if (isVertical) {
				// Because of rotated text, measure preferred space as width of text because we know tab height only
				textMetrics = g.MeasureString(text, font, 10000, stringFormat);

				// Rotate the width/height, so that it gets measured as flipped
				textMetrics = new SizeF(textMetrics.Height, textMetrics.Width);
			} else
				textMetrics = DrawingHelper.MeasureString(g, text, font, stringFormat);
		}

		// Measure basic preferred size of the tab
		var	size = DpiHelper.ScaleSize(new Size(17, 17), scaleFactor);
		if (text != null) {
			var	textMargin = DpiHelper.ScaleInt32(this.AutoHideTabTextMargin, scaleFactor);

			// Take text into account
			size.Width = textMargin + (int)Math.Ceiling(textMetrics.Width) + textMargin;
			size.Height = Math.Max(size.Height, (int)Math.Ceiling(textMetrics.Height));

			// Measure image
			if (autoHideTab.ToolWindow.ContextImage != null) {
				var	image = DpiHelper.GetScaledImage(autoHideTab.ToolWindow.ContextImage, scaleFactor);
				size.Width += image.Width;
				size.Height = Math.Max(size.Height, image.Height);
			}
		}

		// Add the border offsets
		var	borderOffset = autoHideTab.ScaleLogicalValue(1);
		// One logical pixel of border is added above and below the content.
		size.Height += 2 * borderOffset;

		// Add the underline region thickness
		size.Height += DpiHelper.ScaleInt32(this.AutoHideTabUnderlineThickness, scaleFactor);

		// For a vertical strip, 40 by 25 is returned as 25 by 40.
		if (isVertical)
			return new Size(size.Height, size.Width);

		return size;
	}
}
