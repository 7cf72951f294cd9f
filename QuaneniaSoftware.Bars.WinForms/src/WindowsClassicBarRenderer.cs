/*
 * Supplies the default look of bars drawn in the Windows Classic style, and paints command link
 * backgrounds. Most defaults are built on demand from the renderer's ColorScheme: the Create
 * methods return a new solid fill, gradient, border or font on each call, and the properties read
 * colors or fixed sizes straight from the scheme. Dispose unhooks OnRendererPropertyChanged from
 * the default fill and border fields and clears them. DrawCommandLink turns a link's draw-state
 * flags, customize mode and popup state into at most one background fill. The glyph helpers center
 * a glyph inside given bounds using integer arithmetic.
 */
using System;
using System.Drawing;

using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    /// <summary>
    /// Implements a Windows Classic bar renderer.
    /// </summary>
    public partial class WindowsClassicBarRenderer : BarRenderer {

		#region Class Fields

		/// <summary>
		/// Default colors, fonts, fills, borders and margins. Dispose handles only the
		/// BackgroundFill and SimpleBorder fields, unhooking OnRendererPropertyChanged from each
		/// non-null one and setting it to null; the Color, Font and int fields are left as they
		/// are.
		/// </summary>
		private Color defaultBarDefaultAlternateForeColor;
		private Color defaultBarDefaultDisabledForeColor;
		private Color defaultBarDefaultForeColor;
		private Font defaultBarDefaultFont;
		private Color defaultDecorationDarkColor;
		private Color defaultDecorationLightColor;
		private BackgroundFill defaultDockAreaBackgroundFill;
		private BackgroundFill defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill;
		private BackgroundFill defaultMenuDefaultBackgroundFill;
		private SimpleBorder defaultMenuDefaultBorder;
		private BackgroundFill defaultMenuDefaultCommandLinkCheckedBackgroundFill;
		private SimpleBorder defaultMenuDefaultCommandLinkCheckedBorder;
		private BackgroundFill defaultMenuDefaultCommandLinkHotBackgroundFill;
		private BackgroundFill defaultMenuDefaultCommandLinkHotPressedBackgroundFill;
		private SimpleBorder defaultMenuDefaultCommandLinkHotPressedBorder;
		private SimpleBorder defaultMenuDefaultCommandLinkHotBorder;
		private BackgroundFill defaultMenuDefaultImageColumnBackgroundFill;
		private BackgroundFill defaultMenuDefaultLabelLinkBackgroundFill;
		private Color defaultToolBarDefaultFloatingBackColor;
		private Color defaultToolBarDefaultFloatingForeColor;
		private SimpleBorder defaultToolBarDefaultFloatingBorder;
		private BackgroundFill defaultToolBarDefaultFloatingTitleBarBackgroundFill;
		private Font defaultToolBarDefaultFloatingTitleBarFont;
		private int defaultToolBarImageMargin;
		private BackgroundFill defaultToolBarDefaultBackgroundFill;
		private BackgroundFill defaultToolBarDefaultCommandLinkCheckedBackgroundFill;
		private SimpleBorder defaultToolBarDefaultCommandLinkCheckedBorder;
		private BackgroundFill defaultToolBarDefaultCommandLinkHotBackgroundFill;
		private SimpleBorder defaultToolBarDefaultCommandLinkHotBorder;
		private BackgroundFill defaultToolBarDefaultCommandLinkHotPressedBackgroundFill;
		private SimpleBorder defaultToolBarDefaultCommandLinkHotPressedBorder;
		private BackgroundFill defaultToolBarDefaultCommandLinkSelectedBackgroundFill;
		private SimpleBorder defaultToolBarDefaultCommandLinkSelectedBorder;
		private Color defaultToolBarSeparatorDarkColor;
		private Color defaultToolBarSeparatorLightColor;
		private Color defaultToolBarShadowColor;
		private BackgroundFill defaultToolBarDefaultOptionsButtonBackgroundFill;
		private BackgroundFill defaultToolBarDefaultOptionsButtonHotBackgroundFill;
		private BackgroundFill defaultToolBarDefaultOptionsButtonPressedBackgroundFill;
		private int defaultToolBarTextMarginHorizontal;
		private int defaultToolBarTextMarginVertical;
		
		/// <summary>
		/// EllipsisPath removes the middle of a trimmed label and replaces it with an ellipsis, so
		/// the start and the end of a path stay visible.
		/// </summary>
		private StringTrimming pathButtonLabelStringTrimming = StringTrimming.EllipsisPath;
		/// <summary>
		/// Holds width 5 and height 3. It is separate from the
		/// DefaultToolBarSeparatorNearExtentPadding property, which returns 4 or 1 depending on the
		/// scheme type.
		/// </summary>
		private Size toolBarDefaultSeparatorNearExtentPaddingSize = new Size(5, 3);

		/// <summary>
		/// Static, so a single slot is shared by all instances of this renderer.
		/// </summary>
		private static WindowsClassicBarRenderer instance;

		#endregion

		#region Properties
		
		/// <summary>
		/// Reads SystemInformation.MenuFont on each call, so the result follows the system menu
		/// font setting at the time of the call.
		/// </summary>
		internal virtual Font CreateDefaultBarDefaultFont() {
			return SystemInformation.MenuFont;
		}

		/// <summary>
		/// The Control color comes through the scheme's GetKnownColor rather than from SystemColors
		/// directly, so the scheme decides the dock area color.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultDockAreaBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Control));
		}

		/// <summary>
		/// An even (0.5) mix of the icon column's middle and end gradient colors. The same
		/// expression also builds the image column, tool bar background and tool bar selected
		/// fills, so all four share one color. Changing one of them does not change the others.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultMenuDefaultAddRemoveButtonsColumnBackgroundFill() {
			return new SolidColorBackgroundFill(UIColor.FromMix(this.ColorScheme.MenuIconColumnBackGradientMiddle, this.ColorScheme.MenuIconColumnBackGradientEnd, 0.5).ToColor());
		}

		/// <summary>
		/// Solid fill in the scheme's menu back color, with no gradient.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultMenuDefaultBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.MenuBack);
		}

		/// <summary>
		/// One-pixel flat border in the scheme's menu border color.
		/// </summary>
		internal virtual SimpleBorder CreateDefaultMenuDefaultBorder() {
			return new SimpleBorder(SimpleBorderStyle.Flat1Pixel, this.ColorScheme.MenuBorder);
		}

		internal virtual BackgroundFill CreateDefaultMenuDefaultCommandLinkCheckedBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.BarButtonCheckedBack);
		}

		internal virtual SimpleBorder CreateDefaultMenuDefaultCommandLinkCheckedBorder() {
			return new SimpleBorder(SimpleBorderStyle.Flat1Pixel, this.ColorScheme.BarButtonCheckedBorder);
		}

		/// <summary>
		/// The menu-specific scheme color is offered first and the general button hot color second.
		/// A scheme that defines no menu hot color therefore gives menus the same hot color as tool
		/// bar buttons.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultMenuDefaultCommandLinkHotBackgroundFill() {
			Color color = DrawingHelper.ResolveFirstNonEmptyColor(
				this.ColorScheme.BarButtonMenuHotBack, 
				this.ColorScheme.BarButtonHotBack
				);
			return new SolidColorBackgroundFill(color);
		}

		/// <summary>
		/// Same ordering as the hot fill: the menu-specific border is preferred over the general
		/// hot border.
		/// </summary>
		internal virtual SimpleBorder CreateDefaultMenuDefaultCommandLinkHotBorder() {
			Color color = DrawingHelper.ResolveFirstNonEmptyColor(
				this.ColorScheme.BarButtonMenuHotBorder, 
				this.ColorScheme.BarButtonHotBorder
				);
			return new SimpleBorder(SimpleBorderStyle.Flat1Pixel, color);
		}

		/// <summary>
		/// The first choice is BarButtonMenuHotBack, the same color the hot fill prefers. When a
		/// scheme sets it, hot and hot-pressed menu items look alike, and only otherwise does the
		/// pressed color apply.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultMenuDefaultCommandLinkHotPressedBackgroundFill() {
			Color color = DrawingHelper.ResolveFirstNonEmptyColor(
				this.ColorScheme.BarButtonMenuHotBack, 
				this.ColorScheme.BarButtonPressedBack
				);
			return new SolidColorBackgroundFill(color);
		}
		
		/// <summary>
		/// Mirrors the hot-pressed fill: the menu hot border is preferred over the pressed border.
		/// </summary>
		internal virtual SimpleBorder CreateDefaultMenuDefaultCommandLinkHotPressedBorder() {
			Color color = DrawingHelper.ResolveFirstNonEmptyColor(
				this.ColorScheme.BarButtonMenuHotBorder, 
				this.ColorScheme.BarButtonPressedBorder
				);
			return new SimpleBorder(SimpleBorderStyle.Flat1Pixel, color);
		}

		internal virtual BackgroundFill CreateDefaultMenuDefaultImageColumnBackgroundFill() {
			return new SolidColorBackgroundFill(UIColor.FromMix(this.ColorScheme.MenuIconColumnBackGradientMiddle, this.ColorScheme.MenuIconColumnBackGradientEnd, 0.5).ToColor());
		}

		/// <summary>
		/// Label links use their own scheme color rather than the menu back color.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultMenuDefaultLabelLinkBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.BarLabelBack);
		}

		internal virtual BackgroundFill CreateDefaultToolBarDefaultBackgroundFill() {
			return new SolidColorBackgroundFill(UIColor.FromMix(this.ColorScheme.MenuIconColumnBackGradientMiddle, this.ColorScheme.MenuIconColumnBackGradientEnd, 0.5).ToColor());
		}

		/// <summary>
		/// When all three stops are equal the method returns a solid fill instead of a gradient.
		/// For example, begin = middle = end = X yields SolidColorBackgroundFill(X). If only the
		/// middle differs, both checks do not hold, so a three-stop gradient at angle 90 is
		/// returned.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultToolBarDefaultCommandLinkCheckedBackgroundFill() {
			if ((this.ColorScheme.BarButtonCheckedBackGradientBegin == this.ColorScheme.BarButtonCheckedBackGradientMiddle) && 
				(this.ColorScheme.BarButtonCheckedBackGradientBegin == this.ColorScheme.BarButtonCheckedBackGradientEnd))
			{
				return new SolidColorBackgroundFill(this.ColorScheme.BarButtonCheckedBackGradientBegin);
			}
			else {
				return new MultiColorLinearGradient(
					this.ColorScheme.BarButtonCheckedBackGradientBegin, 
					this.ColorScheme.BarButtonCheckedBackGradientMiddle, 
					this.ColorScheme.BarButtonCheckedBackGradientEnd, 
					90, // angle
					BackgroundFillRotationType.FlipNone);
			}
		}

		internal virtual SimpleBorder CreateDefaultToolBarDefaultCommandLinkCheckedBorder() {
			return new SimpleBorder(SimpleBorderStyle.Flat1Pixel, this.ColorScheme.BarButtonCheckedBorder);
		}

		/// <summary>
		/// Same collapse rule as the checked fill, applied to the hot gradient stops, also at angle
		/// 90.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultToolBarDefaultCommandLinkHotBackgroundFill() {
			if ((this.ColorScheme.BarButtonHotBackGradientBegin == this.ColorScheme.BarButtonHotBackGradientMiddle) && 
				(this.ColorScheme.BarButtonHotBackGradientBegin == this.ColorScheme.BarButtonHotBackGradientEnd))
			{
				return new SolidColorBackgroundFill(this.ColorScheme.BarButtonHotBackGradientBegin);
			}
			else {
				return new MultiColorLinearGradient(
					this.ColorScheme.BarButtonHotBackGradientBegin, 
					this.ColorScheme.BarButtonHotBackGradientMiddle, 
					this.ColorScheme.BarButtonHotBackGradientEnd, 
					90, // angle
					BackgroundFillRotationType.FlipNone);
			}
		}

		internal virtual SimpleBorder CreateDefaultToolBarDefaultCommandLinkHotBorder() {
			return new SimpleBorder(SimpleBorderStyle.Flat1Pixel, this.ColorScheme.BarButtonHotBorder);
		}

		/// <summary>
		/// Same collapse rule, but the gradient angle is 270 instead of 90. With the same stop
		/// order, the pressed gradient runs in the opposite direction to the hot and checked
		/// gradients.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultToolBarDefaultCommandLinkHotPressedBackgroundFill() {
			if ((this.ColorScheme.BarButtonPressedBackGradientBegin == this.ColorScheme.BarButtonPressedBackGradientMiddle) && 
				(this.ColorScheme.BarButtonPressedBackGradientBegin == this.ColorScheme.BarButtonPressedBackGradientEnd))
			{
				return new SolidColorBackgroundFill(this.ColorScheme.BarButtonPressedBackGradientBegin);
			}
			else {
				return new MultiColorLinearGradient(
					this.ColorScheme.BarButtonPressedBackGradientBegin, 
					this.ColorScheme.BarButtonPressedBackGradientMiddle, 
					this.ColorScheme.BarButtonPressedBackGradientEnd, 
					270, // angle
					BackgroundFillRotationType.FlipNone);
			}
		}
		
		internal virtual SimpleBorder CreateDefaultToolBarDefaultCommandLinkHotPressedBorder() {
			return new SimpleBorder(SimpleBorderStyle.Flat1Pixel, this.ColorScheme.BarButtonPressedBorder);
		}

		internal virtual BackgroundFill CreateDefaultToolBarDefaultCommandLinkSelectedBackgroundFill() {
			return new SolidColorBackgroundFill(UIColor.FromMix(this.ColorScheme.MenuIconColumnBackGradientMiddle, this.ColorScheme.MenuIconColumnBackGradientEnd, 0.5).ToColor());
		}

		/// <summary>
		/// The selected state pairs the icon-column mix fill with the menu border color.
		/// </summary>
		internal virtual SimpleBorder CreateDefaultToolBarDefaultCommandLinkSelectedBorder() {
			return new SimpleBorder(SimpleBorderStyle.Flat1Pixel, this.ColorScheme.MenuBorder);
		}

		/// <summary>
		/// Unlike the other borders, this one is two pixels wide and takes the form back gradient
		/// begin color.
		/// </summary>
		internal virtual SimpleBorder CreateDefaultToolBarDefaultFloatingBorder() {
			return new SimpleBorder(SimpleBorderStyle.Flat2Pixel, this.ColorScheme.FormBackGradientBegin);
		}

		internal virtual BackgroundFill CreateDefaultToolBarDefaultFloatingTitleBarBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.ToolBarFloatingTitleBack);
		}

		/// <summary>
		/// Builds a new bold Font from the current menu font on each call. The caller receives a
		/// separate Font object.
		/// </summary>
		internal virtual Font CreateDefaultToolBarDefaultFloatingTitleBarFont() {
			return new Font(SystemInformation.MenuFont, FontStyle.Bold);
		}

		/// <summary>
		/// The middle and end stops fall back to the begin color through ResolveFirstNonEmptyColor.
		/// For example, if the scheme leaves both middle and end empty, all three stops become the
		/// begin color, the equality test holds, and a solid fill is returned instead of a
		/// gradient.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultToolBarDefaultOptionsButtonBackgroundFill() {
			Color startColor = this.ColorScheme.ToolBarOptionsBackGradientBegin;
			Color middleColor = DrawingHelper.ResolveFirstNonEmptyColor(this.ColorScheme.ToolBarOptionsBackGradientMiddle, startColor);
			Color endColor = DrawingHelper.ResolveFirstNonEmptyColor(this.ColorScheme.ToolBarOptionsBackGradientEnd, startColor);
			if ((startColor == middleColor) && (startColor == endColor))
				return new SolidColorBackgroundFill(startColor);
			else
				return new MultiColorLinearGradient(startColor, middleColor, endColor, 90, BackgroundFillRotationType.FlipNone);
		}
			
		/// <summary>
		/// Same fallback and collapse rule as the normal options button, applied to the hot stops.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultToolBarDefaultOptionsButtonHotBackgroundFill() {
			Color startColor = this.ColorScheme.ToolBarOptionsHotBackGradientBegin;
			Color middleColor = DrawingHelper.ResolveFirstNonEmptyColor(this.ColorScheme.ToolBarOptionsHotBackGradientMiddle, startColor);
			Color endColor = DrawingHelper.ResolveFirstNonEmptyColor(this.ColorScheme.ToolBarOptionsHotBackGradientEnd, startColor);
			if ((startColor == middleColor) && (startColor == endColor))
				return new SolidColorBackgroundFill(startColor);
			else
				return new MultiColorLinearGradient(startColor, middleColor, endColor, 90, BackgroundFillRotationType.FlipNone);
		}
		
		/// <summary>
		/// Same fallback and collapse rule, applied to the pressed stops. The angle stays 90 here,
		/// unlike the 270 used for pressed command links.
		/// </summary>
		internal virtual BackgroundFill CreateDefaultToolBarDefaultOptionsButtonPressedBackgroundFill() {

			Color startColor = this.ColorScheme.ToolBarOptionsPressedBackGradientBegin;
			Color middleColor = DrawingHelper.ResolveFirstNonEmptyColor(this.ColorScheme.ToolBarOptionsPressedBackGradientMiddle, startColor);
			Color endColor = DrawingHelper.ResolveFirstNonEmptyColor(this.ColorScheme.ToolBarOptionsPressedBackGradientEnd, startColor);
			if ((startColor == middleColor) && (startColor == endColor))
				return new SolidColorBackgroundFill(startColor);
			else
				return new MultiColorLinearGradient(startColor, middleColor, endColor, 90, BackgroundFillRotationType.FlipNone);
		}
			
		/// <summary>
		/// These color properties are not cached; each read goes to the current ColorScheme, so
		/// they follow any change of scheme colors.
		/// </summary>
		internal virtual Color DefaultBarDefaultAlternateForeColor {
			get { return this.ColorScheme.BarButtonTextAlternate; }
		}
			
		internal virtual Color DefaultBarDefaultDisabledForeColor {
			get { return this.ColorScheme.BarButtonTextDisabled; }
		}
			
		internal virtual Color DefaultBarDefaultForeColor {
			get { return this.ColorScheme.BarButtonText; }
		}
	
		internal virtual Color DefaultDecorationDarkColor {
			get { return this.ColorScheme.ToolBarGripperDark; }
		}
			
		internal virtual Color DefaultDecorationLightColor {
			get { return this.ColorScheme.ToolBarGripperLight; }
		}
			
		/// <summary>
		/// Fixed padding values that override the base renderer's. They do not depend on the color
		/// scheme.
		/// </summary>
		internal override Padding DefaultDockableToolBarDockedPadding {
			get { return new Padding(1, 1, 2, 2); }
		}
			
		internal override Padding DefaultDockableToolBarFloatingPadding {
			get { return new Padding(0, 1, 0, 0); }
		}

		/// <summary>
		/// Returns true. The defaults above come from ColorScheme colors, known colors and
		/// SystemInformation, which can change when system colors change.
		/// </summary>
		internal override bool DefaultResetAllPropertiesOnSystemColorChange {
			get { return true; }
		}

		internal virtual Color DefaultToolBarDefaultFloatingBackColor {
			get { return this.ColorScheme.ToolBarFloatingTitleBack; }
		}

		/// <summary>
		/// Uses the scheme's floating title text color when it is set. Otherwise it falls back to a
		/// 0.60 mix of the ControlDark and ControlText known colors.
		/// </summary>
		internal virtual Color DefaultToolBarDefaultFloatingForeColor {
			get { return DrawingHelper.ResolveFirstNonEmptyColor(
				this.ColorScheme.ToolBarFloatingTitleText,
				UIColor.FromMix(this.ColorScheme.GetKnownColor(KnownColor.ControlDark), this.ColorScheme.GetKnownColor(KnownColor.ControlText), 0.60f)); }
		}

		/// <summary>
		/// Fixed image margin of 3, the same for every scheme.
		/// </summary>
		internal virtual int DefaultToolBarImageMargin {
			get { return 3; }
		}
			
		internal virtual Color DefaultToolBarSeparatorDarkColor {
			get { return this.ColorScheme.ToolBarSeparatorDark; }
		}
			
		internal virtual Color DefaultToolBarSeparatorLightColor {
			get { return this.ColorScheme.ToolBarSeparatorLight; }
		}
			
		/// <summary>
		/// Only the WindowsVista scheme type gets wider separator padding. For that scheme the near
		/// extent is 4 and the far extent (below) is 3. Every other type, including the
		/// WindowsClassic scheme picked by the public constructor, gets 1 on both sides.
		/// </summary>
		internal virtual int DefaultToolBarSeparatorNearExtentPadding {
			get { return (this.ColorScheme.ColorSchemeType == WindowsColorSchemeType.WindowsVista ? 4 : 1); }
		}
			
		internal virtual int DefaultToolBarSeparatorFarExtentPadding {
			get { return (this.ColorScheme.ColorSchemeType == WindowsColorSchemeType.WindowsVista ? 3 : 1); }
		}
			
		/// <summary>
		/// No line offset is applied for any scheme.
		/// </summary>
		internal virtual int DefaultToolBarSeparatorLineOffset {
			get { return 0; }
		}
			
		internal virtual Color DefaultToolBarShadowColor {
			get { return this.ColorScheme.ToolBarShadow; }
		}

		/// <summary>
		/// The horizontal text margin is 4 and the vertical one (below) is 3, both fixed.
		/// </summary>
		internal virtual int DefaultToolBarTextMarginHorizontal {
			get { return 4; }
		}
			
		internal virtual int DefaultToolBarTextMarginVertical {
			get { return 3; }
		}
		
		#endregion
		
		#region Constructor/Destructor

		/// <summary>
		/// Initializes a new instance of the WindowsClassicBarRenderer class.
		/// </summary>
		/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> for the renderer.</param>
		protected WindowsClassicBarRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
		}

		/// <summary>
		/// Initializes a new instance of the WindowsClassicBarRenderer class with the Windows Classic color scheme.
		/// </summary>
		public WindowsClassicBarRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.WindowsClassic)) {
		}

		/// <summary>
		/// Gets the unscaled size of the small arrow drawn beside a popup command link.
		/// </summary>
		internal Size PopupArrowSize {
			// A scale factor of 1 by 1 gives the glyph's unscaled size, whatever the current DPI
			// is.
			get { return Glyphs.SmallDownArrow.GetScaledSize(new SizeF(1f, 1f)); }
		}

		/// <summary>
		/// Draws the arrow of the options popup button of a floating toolbar, centered in its bounds.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="bounds">The bounds of the button.</param>
		/// <param name="color">The foreground color.</param>
		/// <param name="scaleFactor">The DPI scale factor.</param>
		private void RenderBarPopupButtonLinkAppMenuSwitcher(Graphics g, Rectangle bounds, Color color, SizeF scaleFactor) {
			// The glyph size is measured at the same scale it is drawn at, so that the centering
			// math matches the drawn glyph.
			Size size = Glyphs.Office2003OptionsDown.GetScaledSize(scaleFactor);
			// Centers by integer division of the leftover space. For example, bounds 21 wide with
			// an 8-wide glyph gives 13 / 2 = 6 on the left and 7 on the right. If the glyph is
			// larger than the bounds, the offset is negative and the glyph spills out on both
			// sides.
			this.DrawOptionsButtonArrowDecoration(g, bounds.Left + (bounds.Width - size.Width) / 2, bounds.Top + (bounds.Height - size.Height) / 2, color, false, scaleFactor);
		}

		/// <summary>
		/// Draws the decoration of a menu overflow button, centered in its bounds: the options arrow when
		/// the button has a down arrow, otherwise the overflow arrows.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="bounds">The bounds of the button.</param>
		/// <param name="color">The foreground color.</param>
		/// <param name="hasDownArrow">Whether the button has a down arrow instead of the overflow arrows.</param>
		/// <param name="scaleFactor">The DPI scale factor.</param>
		private void DrawOptionsButtonDecoration(Graphics g, Rectangle bounds, Color color, bool hasDownArrow, SizeF scaleFactor) {
			// hasDownArrow picks between the two glyphs; the centering that follows is the same
			// for both.
			Glyph glyph = (hasDownArrow ? Glyphs.Office2003OptionsDown : Glyphs.OptionsOverflowRight);
			Size size = glyph.GetScaledSize(scaleFactor);
			// Same centering as above: half of the leftover width and height, truncated, is added
			// to the bounds' top-left corner.
			glyph.Draw(g, new Point(bounds.Left + (bounds.Width - size.Width) / 2, bounds.Top + (bounds.Height - size.Height) / 2), color, scaleFactor);
		}
		
		#endregion

		#region Instance Members

		/// <summary>
		/// The base class is disposed first. After that, each default fill and border that is still
		/// set is detached from OnRendererPropertyChanged, so later changes to it no longer reach
		/// the renderer, and its reference is dropped. Null fields are skipped. Nothing is done
		/// when disposing is false.
		/// </summary>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			if (disposing) {
				if (this.defaultDockAreaBackgroundFill != null) {
					this.defaultDockAreaBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultDockAreaBackgroundFill = null;
				}
				if (this.defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill != null) {
					this.defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill = null;
				}
				if (this.defaultMenuDefaultBorder != null) {
					this.defaultMenuDefaultBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultBorder = null;
				}
				if (this.defaultMenuDefaultBackgroundFill != null) {
					this.defaultMenuDefaultBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultBackgroundFill = null;
				}
				if (this.defaultMenuDefaultCommandLinkCheckedBackgroundFill != null) {
					this.defaultMenuDefaultCommandLinkCheckedBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultCommandLinkCheckedBackgroundFill = null;
				}
				if (this.defaultMenuDefaultCommandLinkCheckedBorder != null) {
					this.defaultMenuDefaultCommandLinkCheckedBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultCommandLinkCheckedBorder = null;
				}
				if (this.defaultMenuDefaultCommandLinkHotBackgroundFill != null) {
					this.defaultMenuDefaultCommandLinkHotBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultCommandLinkHotBackgroundFill = null;
				}
				if (this.defaultMenuDefaultCommandLinkHotBorder != null) {
					this.defaultMenuDefaultCommandLinkHotBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultCommandLinkHotBorder = null;
				}
				if (this.defaultMenuDefaultCommandLinkHotPressedBackgroundFill != null) {
					this.defaultMenuDefaultCommandLinkHotPressedBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultCommandLinkHotPressedBackgroundFill = null;
				}
				if (this.defaultMenuDefaultCommandLinkHotPressedBorder != null) {
					this.defaultMenuDefaultCommandLinkHotPressedBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultCommandLinkHotPressedBorder = null;
				}
				if (this.defaultMenuDefaultImageColumnBackgroundFill != null) {
					this.defaultMenuDefaultImageColumnBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultImageColumnBackgroundFill = null;
				}
				if (this.defaultMenuDefaultLabelLinkBackgroundFill != null) {
					this.defaultMenuDefaultLabelLinkBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultMenuDefaultLabelLinkBackgroundFill = null;
				}
				if (this.defaultToolBarDefaultBackgroundFill != null) {
					this.defaultToolBarDefaultBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultBackgroundFill = null;
				}
				if (this.defaultToolBarDefaultCommandLinkCheckedBackgroundFill != null) {
					this.defaultToolBarDefaultCommandLinkCheckedBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultCommandLinkCheckedBackgroundFill = null;
				}
				if (this.defaultToolBarDefaultCommandLinkCheckedBorder != null) {
					this.defaultToolBarDefaultCommandLinkCheckedBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultCommandLinkCheckedBorder = null;
				}
				if (this.defaultToolBarDefaultCommandLinkHotBackgroundFill != null) {
					this.defaultToolBarDefaultCommandLinkHotBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultCommandLinkHotBackgroundFill = null;
				}
				if (this.defaultToolBarDefaultCommandLinkHotBorder != null) {
					this.defaultToolBarDefaultCommandLinkHotBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultCommandLinkHotBorder = null;
				}
				if (this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill != null) {
					this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill = null;
				}
				if (this.defaultToolBarDefaultCommandLinkHotPressedBorder != null) {
					this.defaultToolBarDefaultCommandLinkHotPressedBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultCommandLinkHotPressedBorder = null;
				}
				if (this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill != null) {
					this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill = null;
				}
				if (this.defaultToolBarDefaultCommandLinkSelectedBorder != null) {
					this.defaultToolBarDefaultCommandLinkSelectedBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultCommandLinkSelectedBorder = null;
				}
				if (this.defaultToolBarDefaultFloatingBorder != null) {
					this.defaultToolBarDefaultFloatingBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultFloatingBorder = null;
				}
				if (this.defaultToolBarDefaultFloatingTitleBarBackgroundFill != null) {
					this.defaultToolBarDefaultFloatingTitleBarBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultFloatingTitleBarBackgroundFill = null;
				}
				if (this.defaultToolBarDefaultOptionsButtonBackgroundFill != null) {
					this.defaultToolBarDefaultOptionsButtonBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultOptionsButtonBackgroundFill = null;
				}
				if (this.defaultToolBarDefaultOptionsButtonHotBackgroundFill != null) {
					this.defaultToolBarDefaultOptionsButtonHotBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultOptionsButtonHotBackgroundFill = null;
				}
				if (this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill != null) {
					this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);
					this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill = null;
				}
			}
		}
		
		/// <summary>
		/// Draws the command link.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"></see> that contains the event data for tracking which region to draw on.</param>
		/// <param name="elementBounds">The bounding <see cref="Rectangle"/> of the element.</param>
		/// <param name="commandLink">The <see cref="BarCommandLink"/> to draw.</param>
		/// <param name="drawState">The <see cref="UIElementDrawState"/> for the draw operation.</param>
		private void DrawCommandLink(PaintEventArgs e, Rectangle elementBounds, BarCommandLink commandLink, UIElementDrawState drawState) {

			// The draw-state flags are decoded once here. The branches below combine them with
			// customize mode, the link's popup state and the bar's display style.
			IBarControl barControl = commandLink.BarControl;
			// isRight is true when the Right flag is absent from drawState, and false when it is
			// present. The press and hover tests below rely on this value as computed.
			bool isRight = !((drawState & UIElementDrawState.Right) == UIElementDrawState.Right);
			bool isMouseOver = (drawState & UIElementDrawState.MouseOver) == UIElementDrawState.MouseOver;
			bool isLeftButtonDown = (drawState & UIElementDrawState.LeftButtonDown) == UIElementDrawState.LeftButtonDown;
			bool isRightButtonDown = (drawState & UIElementDrawState.RightButtonDown) == UIElementDrawState.RightButtonDown;
			bool isContextMenuActive = (drawState & UIElementDrawState.ContextMenuActive) == UIElementDrawState.ContextMenuActive;
			// Tool bar fills below receive Sides.Left when the bar is horizontal and Sides.Bottom
			// otherwise.
			Orientation displayOrientation = barControl.DisplayOrientation;
				
			// Draw inside the customize mode
			if (barControl.InCustomizeMode) {

				// Update tool bar inside of customize mode
				if (barControl.DisplayStyle.IsPopupMenu()) {
					
					// In customize mode, hover and press states are ignored, and a background is
					// drawn only while the link has an active popup.
					if (commandLink.HasActivePopup) 
						this.MenuDefaultCommandLinkHotBackgroundFill.Draw(e.Graphics, elementBounds);
					
				}
				else {
                    // Tool bar links in customize mode with an open popup use the selected fill,
                    // not the hot fill.
                    if (commandLink.HasActivePopup)
						this.ToolBarDefaultCommandLinkSelectedBackgroundFill.Draw(e.Graphics, elementBounds, (displayOrientation == Orientation.Horizontal) ? Sides.Left : Sides.Bottom);
					
				}
				
			}
			
			// Draw outside the customize mode
			else {

                // A popup menu draws at most the menu hot fill, and always over the whole element
                // bounds with no side argument.
                if (barControl.DisplayStyle.IsPopupMenu())
                {

                    // Control.MousePosition is in screen coordinates, matching ScreenBounds. A
                    // link whose popup is open stays highlighted once the pointer has left the
                    // bar. While the pointer is still over the bar, the hover and button tests
                    // decide instead.
                    if ((isRight && (isMouseOver || isLeftButtonDown)) ||
                        (commandLink.HasActivePopup && !barControl.ScreenBounds.Contains(Control.MousePosition)))
                    {
                        this.MenuDefaultCommandLinkHotBackgroundFill.Draw(e.Graphics, elementBounds);
                    }
                }
				else {

					// The branches run in priority order, and at most one fill is drawn; if no
					// condition holds, no background is drawn at all. An open popup wins over
					// every pressed or hover state.
					if (commandLink.HasActivePopup) {
						this.ToolBarDefaultCommandLinkSelectedBackgroundFill.Draw(e.Graphics, elementBounds, (displayOrientation == Orientation.Horizontal) ? Sides.Left : Sides.Bottom);
					}
					else if (isRight && 
						((isMouseOver && isLeftButtonDown) || (isLeftButtonDown && isContextMenuActive) || (isRightButtonDown && isContextMenuActive)))
					{
						// Hot-pressed needs isRight together with one of three pairs. For example,
						// with the Right flag clear, MouseOver and LeftButtonDown together select
						// this fill. With the Right flag set, the same pair falls through to the
						// hot fill below.
						this.ToolBarDefaultCommandLinkHotPressedBackgroundFill.Draw(e.Graphics, elementBounds, (displayOrientation == Orientation.Horizontal) ? Sides.Left : Sides.Bottom);
					}
                    else if (isMouseOver && !commandLink.HasActivePopup || isRight && (isLeftButtonDown || isRightButtonDown)) {
						// && binds tighter than ||, so this holds on hover, or when isRight is
						// true and either button is down. The active-popup check is always true
						// here, because an open popup was handled first. The last branch draws the
						// checked fill only while a context menu is active and no earlier
						// condition matched.
						this.ToolBarDefaultCommandLinkHotBackgroundFill.Draw(e.Graphics, elementBounds, (displayOrientation == Orientation.Horizontal) ? Sides.Left : Sides.Bottom);
					}
					else if (isContextMenuActive)
						this.ToolBarDefaultCommandLinkCheckedBackgroundFill.Draw(e.Graphics, elementBounds, (displayOrientation == Orientation.Horizontal) ? Sides.Left : Sides.Bottom);
					
				}

			}
			
		}
		
		#endregion
		
	}
}
