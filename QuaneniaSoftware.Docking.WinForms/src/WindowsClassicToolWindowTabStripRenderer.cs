/*
 * Supplies the classic raised-border look for tool window tab strips, and serves as the base that
 * document window renderers extend. Most defaults are read from the color scheme's known colors,
 * and the background of the tab container area is blended from the scheme's Control color. The
 * dark and light tab border colors are stored in fields, each with a reset and serialize pair. The
 * drawing overrides use them as a bevel: light on the top and left edges, dark on the right and
 * bottom. The obsolete subclass adds only constructors and a static field.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a Microsoft Visual Basic .NET 2002-inspired tool window tab strip renderer.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
[Browsable(false), Obsolete("Use WindowsClassicToolWindowTabStripRenderer instead.  This class will be removed in a future release.")]
public class VisualStudio2002ToolWindowTabStripRenderer : WindowsClassicToolWindowTabStripRenderer {
	internal static VisualStudio2002ToolWindowTabStripRenderer _instance;

	/// <summary>
	/// Initializes a new instance of the VisualStudio2002ToolWindowTabStripRenderer class.
	/// </summary>
	public VisualStudio2002ToolWindowTabStripRenderer() : base() {
	}

	/// <summary>
	/// Initializes a new instance of the VisualStudio2002ToolWindowTabStripRenderer class.
	/// </summary>
	protected VisualStudio2002ToolWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
	}

}

/// <summary>
/// Represents a Microsoft Visual Basic .NET 2002-inspired tool window tab strip renderer.
/// </summary>
public class WindowsClassicToolWindowTabStripRenderer : VisualStudioTabStripRendererBase {

	/// <summary>
	/// Backing field for the shade used on right and bottom edges, and for the inner border when
	/// tabs sit at the bottom or right.
	/// </summary>
	private Color _tabStripTabDarkBorderColor;
	/// <summary>
	/// Backing field for the shade used on top and left edges, and for the inner border when tabs
	/// sit at the top or left.
	/// </summary>
	private Color _tabStripTabLightBorderColor;

	internal static WindowsClassicToolWindowTabStripRenderer _instance;

	/// <summary>
	/// Initializes a new instance of the <see cref="WindowsClassicToolWindowTabStripRenderer"/> class with the WindowsClassic color scheme.
	/// </summary>
	public WindowsClassicToolWindowTabStripRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.WindowsClassic)) {
	}

	/// <summary>
	/// Initializes a new instance of the WindowsClassicToolWindowTabStripRenderer class.
	/// </summary>
	protected WindowsClassicToolWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
	}

	/// <summary>
	/// Separators are drawn between unselected tabs; their color comes from ResolveSeparatorColor
	/// and their margins from the two ascent margin properties below.
	/// </summary>
	internal override bool AreUnselectedTabSeparatorsVisible {
		get {
			return true;
		}
	}

	/// <summary>
	/// Builds a lighter tint of the scheme's Control color. Two exact RGB matches (alpha is
	/// ignored) return fixed colors and skip all blending. Any other color with an HLS saturation
	/// below 0.15 is mixed at weight .75 with a lightened near-white. A more saturated color is
	/// mixed at weight .25 with a color GetMixColorForHLS picks from its hue, and the result is
	/// lightened by .75.
	/// </summary>
	private static Color GetTabStripTabContainerBackColor(IWindowsColorScheme colorScheme) {
		Color colorA = colorScheme.GetKnownColor(KnownColor.Control);
		if (colorA.R == 212 && colorA.G == 208 && colorA.B == 200) return Color.FromArgb(247, 243, 233);
		if (colorA.R == 192 && colorA.G == 192 && colorA.B == 192) return Color.FromArgb(227, 227, 227);

		Color colorB;
		UIColor uiColor = UIColor.FromColor(colorA);
		if (uiColor.HlsSaturation < 0.15f) {
			colorB = Color.FromArgb(248, 249, 242);
			return UIColor.FromMix(colorA, System.Windows.Forms.ControlPaint.Light(colorB, .5f), .75).ToColor();
		}
		colorB = GetMixColorForHLS(uiColor.HlsHue);

		return System.Windows.Forms.ControlPaint.Light(UIColor.FromMix(colorA, colorB, .25).ToColor(), .75f);
	}
	internal override BackgroundFill CreateDefaultTabStripBackgroundFill() {
		return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Control));
	}
	internal override Border CreateDefaultTabStripButtonHotBorder() {
		// UseDocumentWindowColorSetColors picks which scheme slot is tried first; Silver is the
		// fallback. Only if both are empty is no border drawn.
		Color color = DrawingHelper.ResolveFirstNonEmptyColor(this.UseDocumentWindowColorSetColors == true ? this.ColorScheme.DocumentWindowTabStripButtonHotBorder : this.ColorScheme.ToolWindowTabStripButtonHotBorder, this.ColorScheme.GetKnownColor(KnownColor.Silver));
		if (!color.IsEmpty) return new SimpleBorder(SimpleBorderStyle.RaisedInner, color);
		return CreateNoBorder();
	}
	internal override Border CreateDefaultTabStripButtonHotPressedBorder() {
		// A sunken border, together with the one-pixel pressed offset below, makes a pressed
		// button look pushed in, as opposed to the raised hot border.
		Color color = DrawingHelper.ResolveFirstNonEmptyColor(this.UseDocumentWindowColorSetColors == true ? this.ColorScheme.DocumentWindowTabStripButtonPressedBorder : this.ColorScheme.ToolWindowTabStripButtonPressedBorder, this.ColorScheme.GetKnownColor(KnownColor.Silver));
		if (!color.IsEmpty) return new SimpleBorder(SimpleBorderStyle.SunkenInner, color);
		return CreateNoBorder();
	}
	internal override BackgroundFill CreateDefaultTabStripPageDefaultBackgroundFill() {
		return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Control));
	}
	internal override BackgroundFill CreateDefaultTabStripTabContainerBackgroundFill() {
		return new SolidColorBackgroundFill(GetTabStripTabContainerBackColor(this.ColorScheme));
	}
	/// <summary>
	/// Every default here comes from the color scheme, so all properties are reset when the system
	/// colors change and the renderer keeps up with them.
	/// </summary>
	internal override bool DefaultResetAllPropertiesOnSystemColorChange {
		get {
			return true;
		}
	}
	internal override Color DefaultTabStripButtonGlyphColor {
		get {
			// Falls back to ControlDarkDark only when the base default glyph color is empty.
			return DrawingHelper.ResolveFirstNonEmptyColor(base.DefaultTabStripButtonGlyphColor, this.ColorScheme.GetKnownColor(KnownColor.ControlDarkDark));
		}
	}
	/// <summary>
	/// Pixels by which a button's content shifts while it is hot and pressed.
	/// </summary>
	internal override int DefaultTabStripButtonHotPressedOffset {
		get {
			return 1;
		}
	}

	/// <summary>
	/// Returns the default tab strip tab dark border color.
	/// </summary>
	internal virtual Color DefaultTabStripTabDarkBorderColor {
		get {
			return this.ColorScheme.GetKnownColor(KnownColor.ControlDarkDark);
		}
	}
	
	/// <summary>
	/// Returns the default tab strip tab light border color.
	/// </summary>
	internal virtual Color DefaultTabStripTabLightBorderColor {
		get {
			return this.ColorScheme.GetKnownColor(KnownColor.ControlLightLight);
		}
	}
	internal override StringTrimming DefaultTabStripTabTextStringTrimming {
		get {
			return StringTrimming.EllipsisCharacter;
		}
	}

	/// <summary>
	/// Draws nothing unless TabStripTabContainerBorderVisible is true; the else belongs to the
	/// inner if. With tabs at the bottom, the top edge gets no light line, because the tabs join
	/// the page there. Every other alignment gets a full four-sided raised frame.
	/// </summary>
	internal override void DrawTabStripPageContentBorderCore(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip, TabStripTabAlignment tabAlignment) {

		// Check tab strip page locations
		if (this.TabStripTabContainerBorderVisible)
			if (tabAlignment == TabStripTabAlignment.Bottom) {
				SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabLightBorderColor, Sides.Left);
				SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabDarkBorderColor, Sides.Right | Sides.Bottom);
			}
			else {
				// Both branches draw the same top and left light edges, so Left, Right and Top
				// alignments come out the same.
				switch(tabAlignment) {
					case TabStripTabAlignment.Right:
					case TabStripTabAlignment.Left:
						SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabLightBorderColor, Sides.Top | Sides.Left);
						break;
					default:
						SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabLightBorderColor, Sides.Top | Sides.Left);
						break;
				}
				SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabDarkBorderColor, Sides.Right | Sides.Bottom);
			}

	}
	
	/// <summary>
	/// Only the selected tab gets a border, and it leaves open the edge that faces the page. For
	/// example, Bottom draws left light and right plus bottom dark, with no top edge; Left draws no
	/// right edge; Top draws no bottom edge. Padding.Empty is always returned, so the border
	/// reserves no space inside the tab.
	/// </summary>
	internal override QuaneniaSoftware.UI.WinForms.Drawing.Padding DrawTabStripTabBorderCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {

		if (tabStripTab.TabStripPage.IsSelected)
			switch(tabAlignment) {
				case TabStripTabAlignment.Bottom:
					SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabLightBorderColor, Sides.Left);
					SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabDarkBorderColor, Sides.Right | Sides.Bottom);
					break;
				case TabStripTabAlignment.Right:
					SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabLightBorderColor, Sides.Top);
					SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabDarkBorderColor, Sides.Right | Sides.Bottom);
					break;
				case TabStripTabAlignment.Left:
					SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabLightBorderColor, Sides.Top | Sides.Left);
					SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabDarkBorderColor, Sides.Bottom);
					break;
				default:
					SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabLightBorderColor, Sides.Top | Sides.Left);
					SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Raised, this.TabStripTabDarkBorderColor, Sides.Right);
					break;
			}

		return QuaneniaSoftware.UI.WinForms.Drawing.Padding.Empty;
	}
	internal override Color ResolveTabStripTabInnerBorderColor(TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
		// Keeps the bevel consistent: the edge toward the page is dark for Bottom and Right
		// alignments and light for Top and Left.
		if (tabAlignment == TabStripTabAlignment.Bottom || tabAlignment == TabStripTabAlignment.Right) return this.TabStripTabDarkBorderColor;
		return this.TabStripTabLightBorderColor;
	}
	/// <summary>
	/// Inner and outer separator margins are both 2 pixels.
	/// </summary>
	internal override int TabStripTabSeparatorInnerAscentMargin {
		get {
			return 2;
		}
	}
	internal override int TabStripTabSeparatorOuterAscentMargin {
		get {
			return 2;
		}
	}

	/// <summary>
	/// Resets all the properties to their default values.
	/// </summary>
	protected override void ResetAll(bool force) {
		
		// Chain
		base.ResetAll(force);

		// TabStripTabDarkBorderColor
		if (force || this.ShouldSerializeTabStripTabDarkBorderColor()) this.ResetTabStripTabDarkBorderColor();

		// TabStripTabLightBorderColor
		if (force || this.ShouldSerializeTabStripTabLightBorderColor()) this.ResetTabStripTabLightBorderColor();
	
	}

	/// <summary>
	/// Resolves the separator color.
	/// </summary>
	protected override Color ResolveSeparatorColor() {
		// Separators share the text color of unselected tabs, so they follow that property
		// whenever it changes.
		return this.TabStripTabUnselectedForeColor;
	}

	/// <summary>
	/// Gets or sets the dark border color of a TabStripTab.
	/// </summary>
	[Category("Appearance"), Description("The dark border color of a TabStripTab.")]
	public Color TabStripTabDarkBorderColor {
		get {
			return _tabStripTabDarkBorderColor;
		}
		set {
			// The change notification fires only for a different value. Color equality also
			// compares known-color identity and name, so an equal ARGB value from a different
			// source still counts as a change.
			if (_tabStripTabDarkBorderColor != value) {
				_tabStripTabDarkBorderColor = value;
				OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Resets the TabStripTabDarkBorderColor property to its default value.
	/// </summary>
	public virtual void ResetTabStripTabDarkBorderColor() {
		// Assigning through the property, rather than the field, raises the change notification
		// when the default differs from the current value.
		this.TabStripTabDarkBorderColor = this.DefaultTabStripTabDarkBorderColor;
	}
	
	/// <summary>
	/// Returns a value indicating if the TabStripTabDarkBorderColor should be serialized.
	/// </summary>
	public virtual bool ShouldSerializeTabStripTabDarkBorderColor() {
		// True whenever the value differs from the scheme-derived default; ResetAll uses this to
		// decide whether a non-forced reset is needed.
		return (this.TabStripTabDarkBorderColor != this.DefaultTabStripTabDarkBorderColor);
	}
	
	/// <summary>
	/// Gets or sets the light border color of a TabStripTab.
	/// </summary>
	[Category("Appearance"), Description("The light border color of a TabStripTab.")]
	public Color TabStripTabLightBorderColor {
		get {
			return _tabStripTabLightBorderColor;
		}
		set {
			if (_tabStripTabLightBorderColor != value) {
				_tabStripTabLightBorderColor = value;
				OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Resets the TabStripTabLightBorderColor property to its default value.
	/// </summary>
	public virtual void ResetTabStripTabLightBorderColor() {
		// Goes through the setter, so listeners are notified only if the color actually changes.
		this.TabStripTabLightBorderColor = this.DefaultTabStripTabLightBorderColor;
	}
	
	/// <summary>
	/// Returns a value indicating if the TabStripTabLightBorderColor should be serialized.
	/// </summary>
	public virtual bool ShouldSerializeTabStripTabLightBorderColor() {
		// Same comparison as for the dark color, against ControlLightLight from the current
		// scheme, or whatever an override of the default returns.
		return (this.TabStripTabLightBorderColor != this.DefaultTabStripTabLightBorderColor);
	}
}

}
