using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using QuaneniaSoftware.UI.WinForms.Controls.Docking.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Serves as a base class for a Visual Studio <see cref="TabStrip"/> renderer.
	/// </summary>
	public abstract class VisualStudioTabStripRendererBase : TabStripRenderer, IToolWindowTabStripRenderer {

		private bool								_matchBackgroundToParentForm;
		private BackgroundFill						_tabStripBackgroundFill;
		private Color								_tabStripButtonGlyphColor;
		private BackgroundFill						_tabStripButtonHotBackgroundFill;
		private Border								_tabStripButtonHotBorder;
		private BackgroundFill						_tabStripButtonHotPressedBackgroundFill;
		private Border								_tabStripButtonHotPressedBorder;
		private int									_tabStripButtonHotPressedOffset;
		private BackgroundFill						_tabStripButtonNormalBackgroundFill;
		private Border								_tabStripButtonNormalBorder;
		private BackgroundFill						_tabStripHighContrastBackgroundFill;
		private BackgroundFill						_tabStripPageDefaultBackgroundFill;
		private BackgroundFill						_tabStripTabContainerBackgroundFill;
		private bool								_tabStripTabContainerBorderVisible;
		private Color								_tabStripTabDisabledForeColor;
		private BackgroundFill						_tabStripTabSelectedBackgroundFill;
		private Color								_tabStripTabSelectedForeColor;
		private StringTrimming						_tabStripTabTextStringTrimming;
		private BackgroundFill						_tabStripTabUnselectedBackgroundFill;
		private Color								_tabStripTabUnselectedForeColor;

		/// <summary>
		/// Creates the default <see cref="TabStripBackgroundFill"/>.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/>.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripBackgroundFill();

		/// <summary>
		/// Creates the default <see cref="TabStripPageDefaultBackgroundFill"/>.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/>.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripPageDefaultBackgroundFill();

		/// <summary>
		/// Creates the default <see cref="TabStripTabContainerBackgroundFill"/>.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/>.</returns>
		internal abstract BackgroundFill CreateDefaultTabStripTabContainerBackgroundFill();

		/// <summary>
		/// Gets the default <see cref="TabStripButtonHotPressedOffset"/>.
		/// </summary>
		internal abstract int DefaultTabStripButtonHotPressedOffset { get; }

		/// <summary>
		/// Gets the default <see cref="TabStripTabTextStringTrimming"/>.
		/// </summary>
		internal abstract StringTrimming DefaultTabStripTabTextStringTrimming { get; }

		/// <summary>
		/// Draws the border for a <see cref="TabStripPage"/> content area.
		/// </summary>
		/// <param name="tabStrip">The affected <see cref="TabStrip"/>.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		internal abstract void DrawTabStripPageContentBorderCore(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip, TabStripTabAlignment tabAlignment);

		/// <summary>
		/// Resolves the separator <see cref="Color"/>.
		/// </summary>
		/// <returns>The resolved <see cref="Color"/> to use when drawing a tab separator.</returns>
		protected abstract Color ResolveSeparatorColor();

		/// <summary>
		/// Initializes a new <see cref="VisualStudioTabStripRendererBase"/> instance.
		/// </summary>
		/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> that provides the KnownColor values.</param>
		protected VisualStudioTabStripRendererBase(IWindowsColorScheme colorScheme) : base(colorScheme) {}

		/// <summary>
		/// Releases the unmanaged resources used by a component and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">Indicates whether the managed or unmanaged resources should be disposed.</param>
		protected override void Dispose(bool disposing) {
			// The base class is disposed first, then this class unhooks its own handlers. Any fill
			// or border shared with other renderers then stops raising this renderer's
			// PropertyChanged.
			base.Dispose(disposing);

			if (disposing) {
				if (_tabStripBackgroundFill != null)
					_tabStripBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripButtonHotBackgroundFill != null)
					_tabStripButtonHotBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripButtonHotBorder != null)
					_tabStripButtonHotBorder.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripButtonHotPressedBackgroundFill != null)
					_tabStripButtonHotPressedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripButtonHotPressedBorder != null)
					_tabStripButtonHotPressedBorder.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripButtonNormalBackgroundFill != null)
					_tabStripButtonNormalBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripButtonNormalBorder != null)
					_tabStripButtonNormalBorder.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripHighContrastBackgroundFill != null)
					_tabStripHighContrastBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripPageDefaultBackgroundFill != null)
					_tabStripPageDefaultBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripTabContainerBackgroundFill != null)
					_tabStripTabContainerBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripTabSelectedBackgroundFill != null)
					_tabStripTabSelectedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
				if (_tabStripTabUnselectedBackgroundFill != null)
					_tabStripTabUnselectedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;

				// Fields are cleared after unhooking so that later setter or Dispose calls do not
				// unhook the same handler twice.
				_tabStripBackgroundFill = null;
				_tabStripButtonHotBackgroundFill = null;
				_tabStripButtonHotBorder = null;
				_tabStripButtonHotPressedBackgroundFill = null;
				_tabStripButtonHotPressedBorder = null;
				_tabStripButtonNormalBackgroundFill = null;
				_tabStripButtonNormalBorder = null;
				_tabStripHighContrastBackgroundFill = null;
				_tabStripPageDefaultBackgroundFill = null;
				_tabStripTabContainerBackgroundFill = null;
				_tabStripTabSelectedBackgroundFill = null;
				_tabStripTabUnselectedBackgroundFill = null;
			}
		}

		/// <summary>
		/// Gets whether inner borders are visible for a selected tab.
		/// </summary>
		internal virtual bool AreSelectedTabInnerBordersVisible { get { return false; } }

		/// <summary>
		/// Gets whether inner borders are visible for an unselected tab.
		/// </summary>
		internal virtual bool AreUnselectedTabInnerBordersVisible { get { return true; } }

		/// <summary>
		/// Gets whether unselected tab separators are visible.
		/// </summary>
		internal virtual bool AreUnselectedTabSeparatorsVisible { get { return false; } }

		/// <summary>
		/// Gets the calculated unselected tab foreground color.
		/// </summary>
		internal virtual Color CalculatedTabUnselectedForeColor {
			get {
				// Unselected tab text is derived from the system control background color rather
				// than from the scheme's tab text entries.
				var backColor = base.ColorScheme.GetKnownColor(KnownColor.Control);

				// Handle TFS Light theme
				if ((backColor.R == 236) &&
					(backColor.G == 233) &&
					(backColor.B == 216))
					return Color.FromArgb(129, 126, 115);
				
				// Handle low saturation
				var backColorHsl = UIColor.FromColor(backColor);
				// Backgrounds with an HLS saturation below 0.15 are treated as grey and use a
				// fixed light mix color. Otherwise the mix color follows the background hue.
				var mixColor = (backColorHsl.HlsSaturation < 0.15f ? Color.FromArgb(248, 249, 242) : GetMixColorForHLS(backColorHsl.HlsHue));
				// The result is 35 percent of the way from the control text color toward the mix
				// color, as weighted by UIColor.FromMix.
				return UIColor.FromMix(base.ColorScheme.GetKnownColor(KnownColor.ControlText), mixColor, 0.35f).ToColor();
			}
		}

		/// <summary>
		/// Creates the default <see cref="TabStripButtonHotBackgroundFill"/>.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/>.</returns>
		internal virtual BackgroundFill CreateDefaultTabStripButtonHotBackgroundFill() {
			// Every button and tab default chooses between the document window and tool window
			// color sets on the same flag. A derived class switches all of them together by
			// overriding UseDocumentWindowColorSetColors.
			var color = (this.UseDocumentWindowColorSetColors ? 
				base.ColorScheme.DocumentWindowTabStripButtonHotBack :
				base.ColorScheme.ToolWindowTabStripButtonHotBack);
			// An empty scheme color gives a null fill, and null fills are skipped when drawing.
			// This setter accepts null, so a reset to an empty scheme color does not throw.
			if (!color.IsEmpty) 
				return new SolidColorBackgroundFill(color);
			return null;
		}

		/// <summary>
		/// Creates the default <see cref="TabStripButtonHotBorder"/>.
		/// </summary>
		/// <returns>The default <see cref="Border"/>.</returns>
		internal virtual Border CreateDefaultTabStripButtonHotBorder() {
			var color = (this.UseDocumentWindowColorSetColors ? 
				base.ColorScheme.DocumentWindowTabStripButtonHotBorder :
				base.ColorScheme.ToolWindowTabStripButtonHotBorder);
			// Borders never default to null. An empty scheme color gives a SimpleBorderStyle.None
			// border instead, so a reset does not throw in setters that reject null.
			if (!color.IsEmpty) 
				return new SimpleBorder(SimpleBorderStyle.Thin, color);
			return VisualStudioTabStripRendererBase.CreateNoBorder();
		}

		/// <summary>
		/// Creates the default <see cref="TabStripButtonHotPressedBackgroundFill"/>.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/>.</returns>
		internal virtual BackgroundFill CreateDefaultTabStripButtonHotPressedBackgroundFill() {
			var color = (this.UseDocumentWindowColorSetColors ? 
				base.ColorScheme.DocumentWindowTabStripButtonPressedBack :
				base.ColorScheme.ToolWindowTabStripButtonPressedBack);
			if (!color.IsEmpty) 
				return new SolidColorBackgroundFill(color);
			return null;
		}

		/// <summary>
		/// Creates the default <see cref="TabStripButtonHotPressedBorder"/>.
		/// </summary>
		/// <returns>The default <see cref="Border"/>.</returns>
		internal virtual Border CreateDefaultTabStripButtonHotPressedBorder() {
			var color = (this.UseDocumentWindowColorSetColors ? 
				base.ColorScheme.DocumentWindowTabStripButtonPressedBorder :
				base.ColorScheme.ToolWindowTabStripButtonPressedBorder);
			if (!color.IsEmpty) 
				return new SimpleBorder(SimpleBorderStyle.Thin, color);
			return VisualStudioTabStripRendererBase.CreateNoBorder();
		}

		/// <summary>
		/// Creates the default <see cref="TabStripButtonNormalBackgroundFill"/>.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/>.</returns>
		internal virtual BackgroundFill CreateDefaultTabStripButtonNormalBackgroundFill() {
			var color = (this.UseDocumentWindowColorSetColors ? 
				base.ColorScheme.DocumentWindowTabStripButtonBack :
				base.ColorScheme.ToolWindowTabStripButtonBack);
			if (!color.IsEmpty) 
				return new SolidColorBackgroundFill(color);
			return null;
		}

		/// <summary>
		/// Creates the default <see cref="TabStripButtonNormalBorder"/>.
		/// </summary>
		/// <returns>The default <see cref="Border"/>.</returns>
		internal virtual Border CreateDefaultTabStripButtonNormalBorder() {
			var color = (this.UseDocumentWindowColorSetColors ? 
				base.ColorScheme.DocumentWindowTabStripButtonBorder :
				base.ColorScheme.ToolWindowTabStripButtonBorder);
			if (!color.IsEmpty) 
				return new SimpleBorder(SimpleBorderStyle.Thin, color);
			return VisualStudioTabStripRendererBase.CreateNoBorder();
		}

		/// <summary>
		/// Creates the default <see cref="TabStripHighContrastBackgroundFill"/>.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/>.</returns>
		internal virtual BackgroundFill CreateDefaultTabStripHighContrastBackgroundFill() {
			return new SolidColorBackgroundFill(base.ColorScheme.GetKnownColor(KnownColor.Control));
		}

		/// <summary>
		/// Creates the default <see cref="TabStripTabSelectedBackgroundFill"/>.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/>.</returns>
		internal virtual BackgroundFill CreateDefaultTabStripTabSelectedBackgroundFill() {
			// This can return null, but the TabStripTabSelectedBackgroundFill setter throws on
			// null. A reset then clears the field directly when the scheme's selected tab
			// color is empty.
			var color = (this.UseDocumentWindowColorSetColors ? 
				base.ColorScheme.DocumentWindowTabStripTabSelectedBack :
				base.ColorScheme.ToolWindowTabStripTabSelectedBack);
			if (!color.IsEmpty) 
				return new SolidColorBackgroundFill(color);
			return null;
		}

		/// <summary>
		/// Creates the default <see cref="TabStripTabUnselectedBackgroundFill"/>.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/>.</returns>
		internal virtual BackgroundFill CreateDefaultTabStripTabUnselectedBackgroundFill() {
			var color = (this.UseDocumentWindowColorSetColors ? 
				base.ColorScheme.DocumentWindowTabStripTabBack :
				base.ColorScheme.ToolWindowTabStripTabBack);
			if (!color.IsEmpty) 
				return new SolidColorBackgroundFill(color);
			return null;
		}

		/// <summary>
		/// Creates an empty <see cref="Border"/>.
		/// </summary>
		/// <returns>An empty <see cref="Border"/>.</returns>
		internal static Border CreateNoBorder() {
			// A None-style border with an empty color gives the border setters a non-null value
			// that draws nothing.
			return new SimpleBorder(SimpleBorderStyle.None, Color.Empty);
		}

		/// <summary>
		/// Gets the default <see cref="MatchBackgroundToParentForm"/> value.
		/// </summary>
		internal virtual bool DefaultMatchBackgroundToParentForm { get { return false; } }

		/// <summary>
		/// Gets the default <see cref="TabStripButtonGlyphColor"/>.
		/// </summary>
		internal virtual Color DefaultTabStripButtonGlyphColor { 
			get { 
				if (this.UseDocumentWindowColorSetColors)
					return base.ColorScheme.DocumentWindowTabStripButtonGlyph;
				return base.ColorScheme.ToolWindowTabStripButtonGlyph; 
			} 
		}

		/// <summary>
		/// Gets the default glyph color for a <see cref="TabStripButton"/> in a hot state.
		/// </summary>
		internal virtual Color DefaultTabStripButtonHotGlyphColor { 
			get { 
				if (this.UseDocumentWindowColorSetColors)
					return base.ColorScheme.DocumentWindowTabStripButtonHotGlyph;
				return base.ColorScheme.ToolWindowTabStripButtonHotGlyph; 
			} 
		}

		/// <summary>
		/// Gets the default glyph color for a <see cref="TabStripButton"/> in a hot/pressed state.
		/// </summary>
		internal virtual Color DefaultTabStripButtonHotPressedGlyphColor { 
			get { 
				if (this.UseDocumentWindowColorSetColors)
					return base.ColorScheme.DocumentWindowTabStripButtonPressedGlyph;
				return base.ColorScheme.ToolWindowTabStripButtonPressedGlyph; 
			} 
		}

		/// <summary>
		/// Gets the default <see cref="TabStripTabContainerBorderVisible"/> value.
		/// </summary>
		internal virtual bool DefaultTabStripTabContainerBorderVisible { get { return true; } }
		
		/// <summary>
		/// Gets the default <see cref="TabStripTabDisabledForeColor"/> value.
		/// </summary>
		internal virtual Color DefaultTabStripTabDisabledForeColor { 
			get { 
				if (this.UseDocumentWindowColorSetColors)
					return base.ColorScheme.DocumentWindowTabStripTabDisabledText;
				return base.ColorScheme.ToolWindowTabStripTabDisabledText; 
			} 
		}
		
		/// <summary>
		/// Gets the default <see cref="TabStripTabSelectedForeColor"/>.
		/// </summary>
		internal virtual Color DefaultTabStripTabSelectedForeColor {
			get {
				if (this.UseDocumentWindowColorSetColors)
					return base.ColorScheme.DocumentWindowTabStripTabSelectedText;
				return base.ColorScheme.ToolWindowTabStripTabSelectedText;
			}
		}
		
		/// <summary>
		/// Gets the default <see cref="TabStripTabUnselectedForeColor"/>.
		/// </summary>
		internal virtual Color DefaultTabStripTabUnselectedForeColor {
			get {
				if (this.UseDocumentWindowColorSetColors)
					return base.ColorScheme.DocumentWindowTabStripTabText;
				return base.ColorScheme.ToolWindowTabStripTabText;
			}
		}

		/// <summary>
		/// Draws an image in the given <see cref="Rectangle"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> to draw with.</param>
		/// <param name="image">The <see cref="Image"/> to draw.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> to draw within.</param>
		/// <param name="isEnabled">Whether the image is enabled.</param>
		/// <param name="isVertical">Whether the image is being drawn in a vertical orientation.</param>
		internal static void DrawImage(Graphics g, Image image, Rectangle bounds, bool isEnabled, bool isVertical) {
			// tempImage may be either the caller's image or a bitmap created here. ownsTempImage
			// records which, so the finally block disposes only what this method created and never
			// the caller's image.
			Image tempImage = null;
			bool ownsTempImage = false;

			try {
				// Apply appropriate disabled effect
				if (!isEnabled) {
					// The disabled effect is drawn into a new bitmap of the same size, so the
					// source image is left untouched.
					tempImage = new Bitmap(image.Width, image.Height);
					ownsTempImage = true;
					using (var tempGraphics = Graphics.FromImage(tempImage))
						ControlPaint.DrawImageDisabled(tempGraphics, image, 0, 0, Color.White);
				}
				else {
					tempImage = image;
				}

				// Rotate vertical image if needed, working on a copy
				if (isVertical) {
					// RotateFlip changes the image in place. The caller's image is cloned first so
					// that drawing a vertical tab does not rotate the shared page image. A bitmap
					// already created for the disabled effect is rotated directly.
					if (!ownsTempImage) {
						tempImage = (Image)tempImage.Clone();
						ownsTempImage = true;
					}
					tempImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
				}
	
				// Handle intepolation needs
				if (bounds.Width > image.Width) {
					// The scaled copy is disposed right after drawing because it is created for
					// this call only.
					using (var tempImage2 = DpiHelper.GetScaledImage(tempImage, bounds.Size)) 
						g.DrawImageUnscaled(tempImage2, bounds);
				}
				else {
					g.DrawImageUnscaled(tempImage, bounds);
				}
			}
			finally {
				// Dispose the temp image
				if ((ownsTempImage) && (tempImage != null)) tempImage.Dispose();
			}

		}

		/// <summary>
		/// Draws content within the given content bounds for a tab at the specified state.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="contentBounds">The bounds within which to render.</param>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		internal virtual void DrawTabContent(PaintEventArgs e, Rectangle contentBounds, TabStripTab tabStripTab) {
			this.DrawTabContent(e, contentBounds, tabStripTab, this.AreImagesVisible);
		}

		/// <summary>
		/// Draws the background for a <see cref="TabStrip"/>'s tab container (excluding the bounds of the individual tab items,
		/// but including the bounds of the <see cref="TabStripContainer"/>).
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="tabStrip">The affected <see cref="TabStrip"/>.</param>
		internal virtual void DrawTabStripBackgroundCore(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip, TabStripTabAlignment tabAlignment) {
			// In high contrast, the strip background uses its own fill, and the container
			// background is skipped entirely in DrawTabStripContainerBackgroundCore.
			var fill = (TabStripRenderer.IsHighContrast ? this.TabStripHighContrastBackgroundFill : this.TabStripBackgroundFill);
			if (fill != null) 
				fill.Draw(e.Graphics, bounds, tabAlignment.ToSide());
		}

		/// <summary>
		/// Draws the background for the given bounds of a <see cref="TabStrip"/>'s tab container.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="tabStrip">The affected <see cref="TabStrip"/>.</param>
		internal virtual void DrawTabStripContainerBackgroundCore(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip, TabStripTabAlignment tabAlignment) {
			if (TabStripRenderer.IsHighContrast)
				return;

			// When matching the parent form, the form's client area is converted into tab strip
			// coordinates and passed as the fill's reference bounds. A gradient then lines up with
			// the whole form instead of restarting in each strip.
			var parentBounds = Rectangle.Empty;
			if (this.MatchBackgroundToParentForm) {
				var parentForm = tabStrip.FindForm();
				if (parentForm != null)
					parentBounds = tabStrip.RectangleToClient(parentForm.RectangleToScreen(parentForm.ClientRectangle));
			}

			var fill = this.TabStripTabContainerBackgroundFill;
			if (fill != null) 
				fill.Draw(e.Graphics, bounds, (parentBounds.IsEmpty ? bounds : parentBounds), tabAlignment.ToSide());
		}
		
		/// <summary>
		/// Draws content within the given content bounds.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="contentBounds">The bounds within which to render.</param>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		/// <param name="allowPageImages">Whether to draw images from the <see cref="TabStripPage"/>.</param>
		internal void DrawTabContent(PaintEventArgs e, Rectangle contentBounds, TabStripTab tabStripTab, bool allowPageImages) {
			// The null-conditional operators only guard these two lines. A null tab, page or strip
			// still fails below, so callers pass a tab whose page and strip are set, as
			// DrawTabStripTab checks.
			TabStripPage tabStripPage = tabStripTab?.TabStripPage;
			TabStrip tabStrip = tabStripPage?.TabStrip;

			var scaleFactor = this.ResolveScaleFactor(tabStrip);
			var primaryImage = (allowPageImages ? tabStripPage.GetImage() : null);

			bool isRightToLeft = (tabStrip.RightToLeft == RightToLeft.Yes);
			// ResolveFont returns a font that this method owns and disposes after drawing.
			using (var font = this.ResolveFont(tabStripPage)) 
				VisualStudioTabStripRendererBase.DrawTabContentCore(e, contentBounds, tabStrip, scaleFactor, isRightToLeft, tabStripPage.Text, font, this.ResolveForeColor(tabStripPage), this.TabStripTabTextStringTrimming, primaryImage, tabStripPage.ContextImage, this.CanAutoScaleImages, this.TabStripTabImageMargin, this.TabStripTabTextMargin);
		}
		
		/// <summary>
		/// Draws content within the given content bounds.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="contentBounds">The bounds within which to render.</param>
		/// <param name="orientedElement">The <see cref="IOrientedElement"/> that defines the element's orientation as well as its relationship to its container.</param>
		/// <param name="scaleFactor">The DPI scale factor to apply when drawing.</param>
		/// <param name="isRightToLeft">Whether the element is within a right-to-left container.</param>
		/// <param name="text">The string to be drawn.</param>
		/// <param name="font">The compatible font.</param>
		/// <param name="foreColor">The text color.</param>
		/// <param name="stringTrimming">A <see cref="StringTrimming"/> that defines how to trim text.</param>
		/// <param name="primaryImage">The primary image.</param>
		/// <param name="contextImage">The context image.</param>
		/// <param name="canAutoScaleImages">Whether an image can be automatically scaled to match a scale factor.</param>
		/// <param name="logicalImageMargin">The logical image margin.</param>
		/// <param name="logicalTextMargin">The logical text margin.</param>
		/// <param name="ascentStringAlignment">A <see cref="StringAlignment"/> that defines the vertical alignment of the text.</param>
		internal static void DrawTabContentCore(PaintEventArgs e, Rectangle contentBounds, IOrientedElement orientedElement, SizeF scaleFactor, bool isRightToLeft, string text, Font font, Color foreColor, StringTrimming stringTrimming, Image primaryImage, Image contextImage, bool canAutoScaleImages, int logicalImageMargin, int logicalTextMargin, StringAlignment ascentStringAlignment = StringAlignment.Center) {
			bool isVertical = (orientedElement.Orientation == Orientation.Vertical);

			var primaryImageSize = DpiHelper.GetScaledImageSize(primaryImage, scaleFactor, canAutoScaleImages);
			var contextImageSize = TabStripRenderer.ResolveScaledContextImageSize(contextImage, scaleFactor, canAutoScaleImages);

			// This value is right-to-left only for horizontal elements. Vertical content is always
			// laid out as left-to-right along its extent.
			bool logicalIsRightToLeft = orientedElement.GetOrientedValue(isRightToLeft, false);
			var imageMargin = DpiHelper.ScaleInt32(logicalImageMargin, scaleFactor);
			var textMargin = DpiHelper.ScaleInt32(logicalTextMargin, scaleFactor);
			
			// A zero-sized scaled image is treated like a missing one, so it takes no space in the
			// measurement and is never drawn.
			bool drawPrimaryImage = ((primaryImage != null) && (primaryImageSize.Width > 0) && (primaryImageSize.Height > 0));
			bool drawText = !String.IsNullOrWhiteSpace(text);
			// A context image is drawn only alongside text. With empty or whitespace text it is
			// suppressed even when it would fit.
			bool drawContextImage = (drawText && (contextImage != null) && (contextImageSize.Width > 0) && (contextImageSize.Height > 0));

			// Check for overflow, decreasing as we learn items we need to remove
			int measurement = orientedElement.GetSizeExtent(contentBounds);
			// Items are dropped in a fixed order, context image first, then text, then primary
			// image, and the width is recomputed after each drop. For example, with a 16-wide
			// primary image, an image margin of 4, a text margin of 6 and a 16-wide context image,
			// the full width is 16 + 4 + 12 + 16 + 4 = 52; in a 40-wide extent, dropping the
			// context image leaves 32, which fits.
			if (ComputeMeasurement() > measurement) {
				drawContextImage = false;
				if (ComputeMeasurement() > measurement) {
					drawText = false;
					if (ComputeMeasurement() > measurement)
						drawPrimaryImage = false;
				}
			}

			// Draw primary image
			if (drawPrimaryImage) {
				double ascentOffset;

				int x;
				// With text present, the primary image goes at the leading edge and its width plus
				// margin is removed from contentBounds. The context image and the text below then
				// lay out in the space that remains.
				if (drawText) {
					// In right-to-left layout the leading edge is the right side. Only the size
					// shrinks here, because the remaining space is already anchored at the left.
					if (logicalIsRightToLeft) {
						x = orientedElement.GetOrientedValue(contentBounds.Right, contentBounds.Bottom) - (imageMargin + primaryImageSize.Width);

						// Reserve the space used by the image
						int imageAdvanceMargin = imageMargin + primaryImageSize.Width;
						orientedElement.PerformOrientedAction(
							() => contentBounds.Width -= imageAdvanceMargin,
							() => contentBounds.Height -= imageAdvanceMargin);
					}
					else {
						x = orientedElement.GetOrientedValue(contentBounds.Left, contentBounds.Top) + imageMargin;

						// Reserve the space used by the image
						int imageAdvanceMargin = imageMargin + primaryImageSize.Width;
						orientedElement.PerformOrientedAction(
							() => {
								contentBounds.Width -= imageAdvanceMargin;
								contentBounds.Offset(imageAdvanceMargin, 0);
							},
							() => {
								contentBounds.Height -= imageAdvanceMargin;
								contentBounds.Offset(0, imageAdvanceMargin);
							});
					}
				}
				else {
					// With no text, the image is centered along the extent. Integer division
					// rounds an odd leftover toward the start.
					x = orientedElement.GetOrientedValue(contentBounds.Left, contentBounds.Top) + ((orientedElement.GetSizeExtent(contentBounds) - primaryImageSize.Width) / 2);
				}

				int initialY = orientedElement.GetOrientedValue(contentBounds.Top, contentBounds.Left);

				// Horizontal layout floors the half-pixel offset and vertical layout ceils it.
				// After the 90-degree rotation, both round toward the same visual side.
				ascentOffset = (orientedElement.GetSizeAscent(contentBounds) - primaryImageSize.Height) / 2.0;
				orientedElement.PerformOrientedAction(
					() => ascentOffset = Math.Floor(ascentOffset),
					() => ascentOffset = Math.Ceiling(ascentOffset));

				int y = initialY + (int)ascentOffset;
				Rectangle imageBounds = orientedElement.CreateRect(x, y, primaryImageSize.Width, primaryImageSize.Height);
				// Primary and context images are always drawn as enabled, even for a disabled
				// page. Only the text color reflects the disabled state.
				VisualStudioTabStripRendererBase.DrawImage(e.Graphics, primaryImage, imageBounds, true, isVertical);
			}

			// Draw context image
			if (drawText && drawContextImage) {
				double ascentOffset;

				int x;
				// The context image sits at the trailing edge, opposite the primary image. In
				// right-to-left layout that is the left side, so the bounds must also be offset
				// past it.
				if (logicalIsRightToLeft) {
					x = orientedElement.GetOrientedValue(contentBounds.Left, contentBounds.Top) + imageMargin;

					// Reserve the space used by the image
					int imageAdvanceMargin = imageMargin + contextImageSize.Width;
					orientedElement.PerformOrientedAction(
						() => {
							contentBounds.Width -= imageAdvanceMargin;
							contentBounds.Offset(imageAdvanceMargin, 0);
						},
						() => {
							contentBounds.Height -= imageAdvanceMargin;
							contentBounds.Offset(0, imageAdvanceMargin);
						});
				}
				else {
					// In left-to-right layout the trailing edge is the right side, so only the
					// size shrinks.
					x = orientedElement.GetOrientedValue(contentBounds.Right, contentBounds.Bottom) - imageMargin - contextImageSize.Width;

					// Reserve the space used by the image
					int imageAdvanceMargin = imageMargin + contextImageSize.Width;
					orientedElement.PerformOrientedAction(
						() => contentBounds.Width -= imageAdvanceMargin,
						() => contentBounds.Height -= imageAdvanceMargin);
				}

				int initialY = orientedElement.GetOrientedValue(contentBounds.Top, contentBounds.Left);

				ascentOffset = (orientedElement.GetSizeAscent(contentBounds) - contextImageSize.Height) / 2.0;
				orientedElement.PerformOrientedAction(
					() => ascentOffset = Math.Floor(ascentOffset),
					() => ascentOffset = Math.Ceiling(ascentOffset));
				int y = initialY + (int)ascentOffset;
				Rectangle imageBounds = orientedElement.CreateRect(x, y, contextImageSize.Width, contextImageSize.Height);
				VisualStudioTabStripRendererBase.DrawImage(e.Graphics, contextImage, imageBounds, true, isVertical);
			}

			// Draw text
			if (drawText) {

				// The text margin is removed from both ends of the remaining extent, which matches
				// the 2 * textMargin counted in ComputeMeasurement.
				orientedElement.PerformOrientedAction(
					() => {
						contentBounds.Width -= (2 * textMargin);
						contentBounds.Offset(textMargin, 0);
					},
					() => {
						contentBounds.Height -= (2 * textMargin);
						contentBounds.Offset(0, textMargin);
					});

				// The first format uses no trimming, so text that fits is never given an ellipsis
				// or other trimming by rounding in the measurement.
				using (var sf = DrawingHelper.GetStringFormat(StringAlignment.Near, ascentStringAlignment, StringTrimming.None, false, isVertical)) {
					if (stringTrimming == StringTrimming.None) {
						DrawingHelper.DrawString(e.Graphics, text, font, foreColor, contentBounds, sf);
					} else {
						var size = DrawingHelper.MeasureString(e.Graphics, text, font, sf);
						// Trimming is applied only when the measured text is longer than the
						// available extent. Otherwise the untrimmed format is reused.
						if (orientedElement.GetSizeExtent(contentBounds) >= orientedElement.GetSizeExtent(size)) {
							DrawingHelper.DrawString(e.Graphics, text, font, foreColor, contentBounds, sf);
						} else {
							using (var concreteSF = DrawingHelper.GetStringFormat(StringAlignment.Near, ascentStringAlignment, stringTrimming, false, isVertical))
								DrawingHelper.DrawString(e.Graphics, text, font, foreColor, contentBounds, concreteSF);
						}
					}
				}
			}

			// Local function that computes the measurement of the content
			int ComputeMeasurement() {
				// The local function reads the current draw flags, so each call reflects the items
				// removed so far. The image margin after the primary image counts only when text
				// follows it. The context image counts only with text, matching how
				// drawContextImage is derived.
				int result = 0;

				if (drawPrimaryImage) {
					result += primaryImageSize.Width;
					if (drawText)
						result += imageMargin;
				}

				if (drawText) {
					result += 2 * textMargin;

					if (drawContextImage)
						result += contextImageSize.Width + imageMargin;
				}

				return result;
			}
		}

		/// <summary>
		/// Draws the separator for a tab.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment"/> to consider.</param>
		internal virtual void DrawTabStripTabSeparator(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			var separatorColor = this.ResolveSeparatorColor();
			if (separatorColor.IsEmpty)
				return;

			TabStrip tabStrip = tabStripTab.TabStrip;
			TabStripTabAlignment alignment = tabStrip.ResolvedTabAlignment;
			bool isRightToLeft = (tabStrip.RightToLeft == RightToLeft.Yes);
			bool isVertical = (tabStrip.Orientation == Orientation.Vertical);

			var scaleFactor = this.ResolveScaleFactor(tabStripTab);

			// Right and Bottom are exclusive, so one is subtracted to keep the separator line
			// inside the bounds.
			int right = bounds.Right - 1;
			int bottom = bounds.Bottom - 1;
			int outerMargin = DpiHelper.ScaleInt32(this.TabStripTabSeparatorOuterAscentMargin, scaleFactor);
			int innerMargin = DpiHelper.ScaleInt32(this.TabStripTabSeparatorInnerAscentMargin, scaleFactor);
			
			// The separator is shortened by the border thickness on the side opposite the tabs,
			// which is where the tab meets the content area.
			var orientation = tabAlignment.ToSide().OppositeSide();

			int offset = this.ResolveTabBorderThickness(tabStripTab, tabAlignment).ForSide(orientation);

			using (var pen = new Pen(separatorColor)) {
				// In vertical strips the separator is a horizontal line along the bottom of the
				// tab. In horizontal strips it is a vertical line on the trailing side, which is
				// the left edge in right-to-left layout.
				if (isVertical) {
					int y = bottom;
					// The inner margin is applied on the side toward the content, after the border
					// offset. The outer margin is applied on the far side. Which end is which
					// flips with Right or Bottom alignment.
					if (alignment == TabStripTabAlignment.Right)
						e.Graphics.DrawLine(pen, bounds.Left + offset + innerMargin, y, right - outerMargin, y);
					else
						e.Graphics.DrawLine(pen, bounds.Left + outerMargin, y, right - offset - innerMargin, y);
				}
				else {
					int x = (isRightToLeft ? bounds.Left : right);
					if (alignment == TabStripTabAlignment.Bottom)
						e.Graphics.DrawLine(pen, x, bounds.Top + offset + innerMargin, x, bottom - outerMargin);
					else
						e.Graphics.DrawLine(pen, x, bounds.Top + outerMargin, x, bottom - offset - innerMargin);
				}
			}
		}

		/// <summary>
		/// Draws a background for a given bounds of a tab in a tab strip.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		internal virtual void DrawTabStripTabBackgroundCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			var fill = this.ResolveBackgroundFill(tabStripTab);
			if (fill != null) 
				fill.Draw(e.Graphics, bounds, tabAlignment.ToSide());
		}
		
		/// <summary>
		/// Draws the extra border for a tab in a tab strip.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment"/> to consider.</param>
		/// <returns>The padding required by the border.</returns>
		internal virtual Padding DrawTabStripTabBorderCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			return Padding.Empty;
		}

		/// <summary>
		/// Draws a stroke within a given bounds on the inner edge of a tab in a tag strip.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment"/> to consider.</param>
		internal virtual void DrawTabStripTabInnerBorderCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			var color = this.ResolveTabStripTabInnerBorderColor(tabStripTab, tabAlignment);
			if (!color.IsEmpty) { 
				var orientation = tabAlignment.ToSide().OppositeSide();
				SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Thin, color, orientation);
			}
		}
		
		/// <summary>
		/// Gets the <see cref="Rectangle"/> of the tab's internal bounds suitable for border drawing.
		/// </summary>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		/// <param name="borderWidth">The width of the border.</param>
		/// <returns>The adjusted bounds.</returns>
		internal Rectangle GetTabStripTabBoundsForBorderPath(Rectangle bounds, TabStripTab tabStripTab, int borderWidth) {
			// The border width is removed from the trailing extent. For Right and Bottom alignment
			// the rectangle also moves back by the same amount, toward the content side.
			var alignment = tabStripTab.TabStrip.ResolvedTabAlignment;
			var pathBounds = bounds;
			if (tabStripTab.TabStrip.Orientation == Orientation.Vertical) {
				pathBounds.Height -= borderWidth;
				if (alignment == TabStripTabAlignment.Right)
					pathBounds.X -= borderWidth;
			}
			else {
				pathBounds.Width -= borderWidth;
				if (alignment == TabStripTabAlignment.Bottom)
					pathBounds.Y -= borderWidth;
			}
			return pathBounds;
		}

		/// <summary>
		/// Gets a mix color by specified HLS hue.
		/// </summary>
		/// <param name="h">The HLS hue for which to retrieve a mix color.</param>
		/// <returns>The mix <see cref="Color"/> that corresponds to the specified hue.</returns>
		internal static Color GetMixColorForHLS(double h) {
			Color mixColor;

			// Hue is in degrees. The ranges are half-open (low, high], and red wraps around zero,
			// so 330 to 360 and 0 to 30 both map to Salmon. The final branch catches values
			// outside these ranges, such as a negative or NaN hue.
			if ((h > 245) && (h <= 295))
				mixColor = Color.MediumPurple;
			else if ((h > 330) || (h <= 30))
				mixColor = Color.Salmon;
			else if ((h > 150) && (h <= 210))
				mixColor = Color.PaleTurquoise;
			else if ((h > 80) && (h <= 150))
				mixColor = Color.PaleGreen;
			else if ((h > 210) && (h <= 245))
				mixColor = Color.LightSkyBlue;
			else if ((h > 295) && (h <= 330))
				mixColor = Color.LightPink;
			else if ((h > 30) && (h <= 80))
				mixColor = Color.Khaki;
			else
				mixColor = Color.OldLace;

			return mixColor;
		}

		/// <summary>
		/// Notifies that the property has changed.
		/// </summary>
		/// <param name="sender">The target object.</param>
		/// <param name="e">The <see cref="EventArgs"/>.</param>
		internal void NotifyPropertyChanged(object sender, EventArgs e) {
			this.OnPropertyChanged(e);
		}

		/// <summary>
		/// Sets the field of a fill as its property setter does, but also to <see langword="null"/>, which a fill whose
		/// default is <see langword="null"/> is reset to and its setter refuses: the old fill is unhooked, the new one
		/// hooked, and the change notified. The same fill again changes nothing.
		/// </summary>
		/// <param name="fill">The field that holds the fill.</param>
		/// <param name="value">The new fill, or <see langword="null"/>.</param>
		internal void SetFill(ref BackgroundFill fill, BackgroundFill value) {
			if (fill == value)
				return;
			if (fill != null)
				fill.PropertyChanged -= new EventHandler(this.NotifyPropertyChanged);
			fill = value;
			if (fill != null)
				fill.PropertyChanged += new EventHandler(this.NotifyPropertyChanged);
			this.OnPropertyChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Resolves the inner border <see cref="Color"/> for a given <see cref="TabStripTab"/> and <see cref="TabStripTabAlignment"/>.
		/// </summary>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The <see cref="TabStripTabAlignment"/> to consider.</param>
		/// <returns>The resolved <see cref="Color"/>.</returns>
		internal virtual Color ResolveTabStripTabInnerBorderColor(TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			return Color.Empty;
		}

		/// <summary>
		/// Resolves whether the inner stroke border should be drawn for a specified <see cref="TabStripTab"/>.
		/// </summary>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		/// <returns>True if the inner stroke border should be drawn; otherwise, false.</returns>
		internal bool ResolveTabStripTabIsInnerBorderVisible(TabStripTab tabStripTab) {
			if (tabStripTab.TabStripPage.IsSelected)
				return this.AreSelectedTabInnerBordersVisible;
			else
				return this.AreUnselectedTabInnerBordersVisible;
		}

		/// <summary>
		/// Gets whether to serialize the value of a given property.
		/// </summary>
		/// <typeparam name="T">The type of property.</typeparam>
		/// <param name="currentValue">The property's value.</param>
		/// <param name="defaultValue">A <see cref="Func{T}"/> that produces the default value.</param>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		internal bool ShouldSerializeProperty<T>(T currentValue, Func<T> defaultValue) where T : class {
			// A null current value needs serializing only when the default is non-null. Otherwise
			// the value is compared with a newly created default, so it relies on the fill or
			// border type's Equals being value-based. With reference equality, a non-null value
			// would always serialize.
			if (currentValue == null)
				return (defaultValue?.Invoke() != null);
			// The default factory runs on every call and may allocate a new fill or border each
			// time.
			return !currentValue.Equals(defaultValue?.Invoke());
		}

		/// <summary>
		/// Gets the vertical margin to apply before the starting point of the separator close to the tab label.
		/// </summary>
		internal virtual int TabStripTabSeparatorInnerAscentMargin { get { return 0; } }

		/// <summary>
		/// Gets the vertical margin to apply before the starting point of the separator far from the tab label.
		/// </summary>
		internal virtual int TabStripTabSeparatorOuterAscentMargin { get { return 0; } }

		/// <summary>
		/// Performs a clip adjustment to remove content from the region area that was intended for clipping but will
		/// overflow onto the previous page.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="tabStripTabBounds">The <see cref="Rectangle"/> area that was considered for the clip.</param>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		internal virtual void UpdateTabStripTabOverlapClipping(PaintEventArgs e, Rectangle tabStripTabBounds, TabStripTab tabStripTab) {
			// Tabs overlap the tab before them by TabStripTabOverlap logical units. The first page
			// and the selected page keep their full bounds, so they are drawn over their
			// neighbour.
			if (this.TabStripTabOverlap > 0) {
				int overlap = tabStripTab.ScaleLogicalValue(this.TabStripTabOverlap);
				if ((tabStripTab.TabStrip.Pages.IndexOf(tabStripTab.TabStripPage) != 0) && (!tabStripTab.TabStripPage.IsSelected)) {
					tabStripTab.TabStrip.PerformOrientedAction(
						() => {
							var isRightToLeft = (tabStripTab.TabStrip.RightToLeft == RightToLeft.Yes);
							// The clip removes the overlapping strip from the leading edge: the
							// left edge, or only a width cut in right-to-left layout, or the top
							// edge in vertical strips. It is intersected with the existing clip so
							// that the clip is only narrowed. The clip is not restored here.
							e.Graphics.SetClip(Rectangle.Intersect(Rectangle.Truncate(e.Graphics.ClipBounds),
								new Rectangle(tabStripTabBounds.Left + (isRightToLeft ? 0 : overlap), tabStripTabBounds.Top, tabStripTabBounds.Width - overlap, tabStripTabBounds.Height)));
						},
						() => e.Graphics.SetClip(Rectangle.Intersect(Rectangle.Truncate(e.Graphics.ClipBounds),
							new Rectangle(tabStripTabBounds.Left, tabStripTabBounds.Top + overlap, tabStripTabBounds.Width, tabStripTabBounds.Height - overlap))));
				}
			}
		}

		/// <summary>
		/// Gets whether to the renderer should use a document window color set's colors instead of tool window colors.
		/// </summary>
		internal virtual bool UseDocumentWindowColorSetColors { get { return false; } }

		#region TabStripRenderer Overrides

		/// <summary>
		/// Draws the background of the tab container within the <see cref="TabStrip"/> (excluding the bounds of the individual tab items).
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="tabStrip">The affected <see cref="TabStrip"/>.</param>
		public override void DrawTabStripBackground(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip) {
			TabStripTabAlignment alignment = tabStrip.ResolvedTabAlignment;
			var alignmentSides = alignment.ToSide();

			// Draw tab strip background
			this.DrawTabStripBackgroundCore(e, bounds, tabStrip, alignment);

			// Draw tab strip container background
			int containerAscentOffset = (tabStrip.Orientation == Orientation.Vertical ? 
				tabStrip.ScaleLogicalValue(this.TabStripTabOuterMargin) + tabStrip.TabAscent :
				tabStrip.ScaleLogicalValue(this.TabStripTabOuterMargin) + tabStrip.TabAscent);
			var containerBounds = bounds.GetSideBounds(alignmentSides, containerAscentOffset);
			this.DrawTabStripContainerBackgroundCore(e, containerBounds, tabStrip, alignment);

			// Draw tab strip content border
			var clientBounds = bounds.DeflateSides(alignmentSides, containerAscentOffset);
			int contentAscentWidth = this.ResolveContentBorderThickness(tabStrip, alignment).ForSide(alignmentSides);
			var pageBounds = clientBounds.InflateSides(alignmentSides, contentAscentWidth);
			this.DrawTabStripPageContentBorderCore(e, pageBounds, tabStrip, alignment);
		}

		/// <summary>
		/// Draws a <see cref="TabStripButton"/>.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="button">The affected <see cref="TabStripButton"/>.</param>
		public override void DrawTabStripButton(PaintEventArgs e, Rectangle bounds, TabStripButton button) {
			var drawState = button.GetDrawState();
			var command = button.CommandLink.Command;
			bool isRightToLeft = (button.TabStrip.RightToLeft == RightToLeft.Yes);
			var tabStripAlignment = button.TabStrip.ResolvedTabAlignment;

			// Horizontal right-to-left strips are mirrored, so the scroll commands swap. The
			// backward button then shows the right arrow, which points the same way the content
			// moves.
			if (isRightToLeft) {
				if (button.TabStrip.Orientation == Orientation.Horizontal) {
					if (command == TabStrip.ScrollBackwardCommand)
						command = TabStrip.ScrollForwardCommand;
					else if (command == TabStrip.ScrollForwardCommand)
						command = TabStrip.ScrollBackwardCommand;
				}
			}
			bool isHot = ((drawState & UIElementDrawState.IsMouseOver) == UIElementDrawState.IsMouseOver);
			// A pressed state counts only while the mouse is over the button. Pressing and
			// dragging off it shows the normal look.
			bool isPressed = isHot && ((drawState & UIElementDrawState.IsPressed) == UIElementDrawState.IsPressed);

			Color glyphColor;
			BackgroundFill backgroundFill;
			Border border;
			int hotPressOffset = 0;
			if (isHot) {
				if (isPressed) {
					// Each state falls back to the next less specific glyph color when its own
					// scheme color is empty: pressed, then hot, then the configured glyph color.
					glyphColor = DrawingHelper.ResolveFirstNonEmptyColor(this.DefaultTabStripButtonHotPressedGlyphColor, this.DefaultTabStripButtonHotGlyphColor, this.TabStripButtonGlyphColor);
					backgroundFill = this.TabStripButtonHotPressedBackgroundFill;
					border = this.TabStripButtonHotPressedBorder;
					// The press offset is in logical units and is scaled to the button's DPI. It
					// shifts the glyph only, not the background or border.
					hotPressOffset = button.ScaleLogicalValue(this.TabStripButtonHotPressedOffset);
				}
				else {
					glyphColor = DrawingHelper.ResolveFirstNonEmptyColor(this.DefaultTabStripButtonHotGlyphColor, this.TabStripButtonGlyphColor);
					backgroundFill = this.TabStripButtonHotBackgroundFill;
					border = this.TabStripButtonHotBorder;
				}
			}
			else {
				glyphColor = this.TabStripButtonGlyphColor;
				backgroundFill = this.TabStripButtonNormalBackgroundFill;
				border = this.TabStripButtonNormalBorder;
			}

			if (backgroundFill != null)
				backgroundFill.Draw(e.Graphics, bounds, TabStrip.GetSidesFromTabStripTabAlignment(tabStripAlignment));
			if (border != null)
				border.Draw(e.Graphics, bounds);

			var glyphBounds = new Rectangle(bounds.Location, bounds.Size);
			if (hotPressOffset != 0)
				glyphBounds.Offset(hotPressOffset, hotPressOffset);

			Glyph glyph = null;
			if (command == TabStrip.CloseCommand)
				glyph = Glyphs.Close;
			else if (command == TabStrip.OptionsCommand)
				glyph = (button.TabStrip.TabStripTabContainer.MinOffset == 0 ? Glyphs.TabStripOptions : Glyphs.TabStripOptionsWithOverflow);
			else if (command == TabStrip.ScrollBackwardCommand) {
				if (button.CommandLink.Enabled)
					glyph = (button.TabStrip.Orientation == Orientation.Horizontal ? Glyphs.ScrollLeftArrowEnabled : Glyphs.ScrollUpArrowEnabled);
				else
					glyph = (button.TabStrip.Orientation == Orientation.Horizontal ? Glyphs.ScrollLeftArrowDisabled : Glyphs.ScrollUpArrowDisabled);
			}
			else if (command == TabStrip.ScrollForwardCommand) {
				if (button.CommandLink.Enabled)
					glyph = (button.TabStrip.Orientation == Orientation.Horizontal ? Glyphs.ScrollRightArrowEnabled : Glyphs.ScrollDownArrowEnabled);
				else
					glyph = (button.TabStrip.Orientation == Orientation.Horizontal ? Glyphs.ScrollRightArrowDisabled : Glyphs.ScrollDownArrowDisabled);
			}

			if (glyph != null)
				glyph.Draw(e.Graphics, glyphBounds, glyphColor, button.DpiScaleFactor);
		}

		/// <summary>
		/// Draws a <see cref="TabStripPage"/>'s background.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="tabStripPage">The affected <see cref="TabStripPage"/>.</param>
		public override void DrawTabStripPageBackground(PaintEventArgs e, Rectangle bounds, TabStripPage tabStripPage) {
			var tabAlignment = tabStripPage.TabStrip.ResolvedTabAlignment;

			// A page's own fill takes precedence over the renderer default. With neither, nothing
			// is drawn.
			var fill = tabStripPage.BackgroundFill ?? this.TabStripPageDefaultBackgroundFill;
			if (fill == null)
				return;

			fill.Draw(e.Graphics, bounds, TabStrip.GetSidesFromTabStripTabAlignment(tabAlignment));
		}

		/// <summary>
		/// Draws a <see cref="TabStripTab"/>.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing event data.</param>
		/// <param name="bounds">The bounds within which to render.</param>
		/// <param name="tabStripTab">The affected <see cref="TabStripTab"/>.</param>
		public override void DrawTabStripTab(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab) {
			if (tabStripTab == null)
				return;
			var tabStripPage = tabStripTab.TabStripPage;
			if (tabStripPage == null)
				return;
			var tabStrip = tabStripPage.TabStrip;
			if ((tabStrip == null) || (tabStrip.Pages == null))
				return;

			var tabAlignment = tabStrip.ResolvedTabAlignment;

			// Apply tab overlap clipping
			this.UpdateTabStripTabOverlapClipping(e, bounds, tabStripTab);

			// Draw tab
			this.DrawTabStripTabBackgroundCore(e, bounds, tabStripTab, tabAlignment);

			// Draw tab border
			var tabBorderPadding = this.DrawTabStripTabBorderCore(e, bounds, tabStripTab, tabAlignment);

			// Draw separator, except for the tab that precedes the selected tab
			if ((!tabStripPage.IsSelected) && (this.AreUnselectedTabSeparatorsVisible)) {
				// No separator is drawn on the tab just before the selected one, so that tab's
				// edge runs straight into the selected tab.
				int selectedTabIndex = tabStrip.SelectedIndex;
				var previousPage = tabStrip.FindPreviousActivePage(selectedTabIndex - 1);
				if (previousPage?.Tab != tabStripTab)
					this.DrawTabStripTabSeparator(e, bounds, tabStripTab, tabAlignment);
			}

			// Draw tab inner border
			if (this.ResolveTabStripTabIsInnerBorderVisible(tabStripTab))
				this.DrawTabStripTabInnerBorderCore(e, bounds, tabStripTab, tabAlignment);

			// Draw tab content
			if (tabBorderPadding.IsEmpty)
				tabBorderPadding = this.ResolveTabBorderThickness(tabStripTab, tabAlignment);
			var contentBounds = bounds.InnerBounds(tabBorderPadding);
			this.DrawTabContent(e, contentBounds, tabStripTab);
		}

		#endregion TabStripRenderer Overrides

		#region Public Properties

		/// <summary>
		/// Gets or sets whether to match certain backgrounds to the parent form's client rectangle.
		/// </summary>
		[Category("Appearance"), Description("Whether to match certain backgrounds to the parent form's client rectangle.")]
		public virtual bool MatchBackgroundToParentForm {
			get { return _matchBackgroundToParentForm; }
			set {
				if (_matchBackgroundToParentForm == value)
					return;
				_matchBackgroundToParentForm = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="MatchBackgroundToParentForm"/> property to its default value.
		/// </summary>
		public virtual void ResetMatchBackgroundToParentForm() {
			this.MatchBackgroundToParentForm = this.DefaultMatchBackgroundToParentForm;
		}

		/// <summary>
		/// Gets whether the <see cref="MatchBackgroundToParentForm"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMatchBackgroundToParentForm() {
			return (this.MatchBackgroundToParentForm != this.DefaultMatchBackgroundToParentForm);
		}

		#endregion Public Properties

		#region Rendering Resource Properties

		/// <summary>
		/// Resets all properties to their default values.
		/// </summary>
		/// <param name="force">Whether serialization filtering should be ignored when resetting the property values.</param>
		protected override void ResetAll(bool force) {
			// The base properties are reset first. Each property here is then reset only when it
			// differs from its default, unless force is set.
			base.ResetAll(force);

			if ((force) || (this.ShouldSerializeMatchBackgroundToParentForm()))
				this.ResetMatchBackgroundToParentForm();
			if ((force) || (this.ShouldSerializeTabStripBackgroundFill()))
				this.ResetTabStripBackgroundFill();
			if ((force) || (this.ShouldSerializeTabStripButtonGlyphColor()))
				this.ResetTabStripButtonGlyphColor();
			if ((force) || (this.ShouldSerializeTabStripButtonHotBackgroundFill()))
				this.ResetTabStripButtonHotBackgroundFill();
			if ((force) || (this.ShouldSerializeTabStripButtonHotBorder()))
				this.ResetTabStripButtonHotBorder();
			if ((force) || (this.ShouldSerializeTabStripButtonHotPressedBackgroundFill()))
				this.ResetTabStripButtonHotPressedBackgroundFill();
			if ((force) || (this.ShouldSerializeTabStripButtonHotPressedBorder()))
				this.ResetTabStripButtonHotPressedBorder();
			if ((force) || (this.ShouldSerializeTabStripButtonHotPressedOffset()))
				this.ResetTabStripButtonHotPressedOffset();
			if ((force) || (this.ShouldSerializeTabStripButtonNormalBackgroundFill()))
				this.ResetTabStripButtonNormalBackgroundFill();
			if ((force) || (this.ShouldSerializeTabStripButtonNormalBorder()))
				this.ResetTabStripButtonNormalBorder();
			if ((force) || (this.ShouldSerializeTabStripHighContrastBackgroundFill()))
				this.ResetTabStripHighContrastBackgroundFill();
			if ((force) || (this.ShouldSerializeTabStripPageDefaultBackgroundFill()))
				this.ResetTabStripPageDefaultBackgroundFill();
			if ((force) || (this.ShouldSerializeTabStripTabContainerBackgroundFill()))
				this.ResetTabStripTabContainerBackgroundFill();
			if ((force) || (this.ShouldSerializeTabStripTabContainerBorderVisible()))
				this.ResetTabStripTabContainerBorderVisible();
			if ((force) || (this.ShouldSerializeTabStripTabDisabledForeColor()))
				this.ResetTabStripTabDisabledForeColor();
			if ((force) || (this.ShouldSerializeTabStripTabSelectedBackgroundFill()))
				this.ResetTabStripTabSelectedBackgroundFill();
			if ((force) || (this.ShouldSerializeTabStripTabSelectedForeColor()))
				this.ResetTabStripTabSelectedForeColor();
			if ((force) || (this.ShouldSerializeTabStripTabTextStringTrimming()))
				this.ResetTabStripTabTextStringTrimming();
			if ((force) || (this.ShouldSerializeTabStripTabUnselectedBackgroundFill()))
				this.ResetTabStripTabUnselectedBackgroundFill();
			if ((force) || (this.ShouldSerializeTabStripTabUnselectedForeColor()))
				this.ResetTabStripTabUnselectedForeColor();
		}

		#endregion Rendering Resource Properties

		/// <summary>
		/// Resolves a <see cref="BackgroundFill"/> for a <see cref="TabStripTab"/>.
		/// </summary>
		/// <param name="tabStripTab">The <see cref="TabStripTab"/> to consider.</param>
		/// <returns>A <see cref="BackgroundFill"/> for a <see cref="TabStripTab"/>.</returns>
		protected virtual BackgroundFill ResolveBackgroundFill(TabStripTab tabStripTab) {
			BackgroundFill fill;
			// Selected tabs always get a fill, even in high contrast. Unselected tabs get none in
			// high contrast, so the strip background shows through. A page's own fill takes
			// precedence over the renderer fill.
			if (tabStripTab.TabStripPage.IsSelected) {
				fill = tabStripTab.TabStripPage.TabSelectedBackgroundFill;
				if (fill == null) 
					fill = this.TabStripTabSelectedBackgroundFill;
			}
			else if (!TabStripRenderer.IsHighContrast) {
				fill = tabStripTab.TabStripPage.TabUnselectedBackgroundFill;
				if (fill == null) 
					fill = this.TabStripTabUnselectedBackgroundFill;
			}
			else  
				return null;
			return fill;
		}

		/// <summary>
		/// Resolves <see cref="Color"/> for a <see cref="TabStripPage"/>.
		/// </summary>
		/// <param name="tabStripPage">The <see cref="TabStripPage"/> to consider.</param>
		/// <returns>A <see cref="Color"/> for a <see cref="TabStripPage"/>.</returns>
		protected virtual Color ResolveForeColor(TabStripPage tabStripPage) {
			if (tabStripPage.Enabled) {
				if (tabStripPage.IsSelected)
					return DrawingHelper.ResolveFirstNonEmptyColor(tabStripPage.TabSelectedForeColor, this.TabStripTabSelectedForeColor);
				else {
					// For an enabled unselected tab, the scheme's hot text color is used while the
					// mouse is over it, even above the page's own color. The page color and the
					// renderer color follow when it is empty.
					bool isHot = (tabStripPage.Tab.GetDrawState() & UIElementDrawState.IsMouseOver) == UIElementDrawState.IsMouseOver;
					return DrawingHelper.ResolveFirstNonEmptyColor((isHot ? (this.UseDocumentWindowColorSetColors ?
						base.ColorScheme.DocumentWindowTabStripTabHotText :
						base.ColorScheme.ToolWindowTabStripTabHotText) : Color.Empty), tabStripPage.TabUnselectedForeColor, this.TabStripTabUnselectedForeColor);
				}
			}
			else
				return DrawingHelper.ResolveFirstNonEmptyColor(tabStripPage.TabDisabledForeColor, this.TabStripTabDisabledForeColor);
		}

		#region Rendering Resource Properties

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for the <see cref="TabStrip"/>.
		/// </summary>
		[Category("Appearance"), Description("The BackgroundFill for a TabStrip.")]
		public BackgroundFill TabStripBackgroundFill {
			get { return _tabStripBackgroundFill; }
			set {
				// This property rejects null. Its reset relies on
				// CreateDefaultTabStripBackgroundFill returning a non-null fill.
				if (value == null)
					throw new ArgumentNullException("value");
				if (_tabStripBackgroundFill == value)
					return;

				// The handler is moved from the old fill to the new one so that edits made inside
				// a fill raise this renderer's PropertyChanged. Replacing a fill without unhooking
				// would keep forwarding changes from the old one.
				if (_tabStripBackgroundFill != null)
					_tabStripBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
				_tabStripBackgroundFill = value;
				if (_tabStripBackgroundFill != null)
					_tabStripBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
				
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripBackgroundFill() {
			this.TabStripBackgroundFill = this.CreateDefaultTabStripBackgroundFill();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripBackgroundFill"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripBackgroundFill, this.CreateDefaultTabStripBackgroundFill);
		}

		/// <summary>
		/// Gets or sets the glyph <see cref="Color"/> for a <see cref="TabStripButton"/>.
		/// </summary>
		[Category("Appearance"), Description("The glyph color of a TabStripButton.")]
		public Color TabStripButtonGlyphColor {
			get { return _tabStripButtonGlyphColor; }
			set {
				if (_tabStripButtonGlyphColor == value)
					return;
				_tabStripButtonGlyphColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripButtonGlyphColor"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripButtonGlyphColor() {
			this.TabStripButtonGlyphColor = this.DefaultTabStripButtonGlyphColor;
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripButtonGlyphColor"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripButtonGlyphColor() {
			return (this.TabStripButtonGlyphColor != this.DefaultTabStripButtonGlyphColor);
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStripButton"/> in a hot state.
		/// </summary>
		[Category("Appearance"), Description("The BackgroundFill for a TabStripButton in a hot state.")]
		public BackgroundFill TabStripButtonHotBackgroundFill {
			get { return _tabStripButtonHotBackgroundFill; }
			set {
				// This property accepts null, which makes the hot button draw no background.
				if (_tabStripButtonHotBackgroundFill != value) {
					if (_tabStripButtonHotBackgroundFill != null)
						_tabStripButtonHotBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripButtonHotBackgroundFill = value;
					if (_tabStripButtonHotBackgroundFill != null)
						_tabStripButtonHotBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripButtonHotBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripButtonHotBackgroundFill() {
			this.TabStripButtonHotBackgroundFill = this.CreateDefaultTabStripButtonHotBackgroundFill();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripButtonHotBackgroundFill"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripButtonHotBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripButtonHotBackgroundFill, this.CreateDefaultTabStripButtonHotBackgroundFill);
		}

		/// <summary>
		/// Gets or sets the <see cref="Border"/> for a <see cref="TabStripButton"/> in a hot state.
		/// </summary>
		[Category("Appearance"), Description("The border for a TabStripButton in a hot state.")]
		public Border TabStripButtonHotBorder {
			get { return _tabStripButtonHotBorder; }
			set {
				if (_tabStripButtonHotBorder != value) {
					if (_tabStripButtonHotBorder != null)
						_tabStripButtonHotBorder.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripButtonHotBorder = value;
					if (_tabStripButtonHotBorder != null)
						_tabStripButtonHotBorder.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripButtonHotBorder"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripButtonHotBorder() {
			this.TabStripButtonHotBorder = this.CreateDefaultTabStripButtonHotBorder();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripButtonHotBorder"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripButtonHotBorder() {
			return this.ShouldSerializeProperty(this.TabStripButtonHotBorder, this.CreateDefaultTabStripButtonHotBorder);
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStripButton"/> in a hot/pressed state.
		/// </summary>
		[Category("Appearance"), Description("The BackgroundFill for a TabStripButton in a hot/pressed state.")]
		public BackgroundFill TabStripButtonHotPressedBackgroundFill {
			get { return _tabStripButtonHotPressedBackgroundFill; }
			set {
				if (_tabStripButtonHotPressedBackgroundFill != value) {
					if (_tabStripButtonHotPressedBackgroundFill != null)
						_tabStripButtonHotPressedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripButtonHotPressedBackgroundFill = value;
					if (_tabStripButtonHotPressedBackgroundFill != null)
						_tabStripButtonHotPressedBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripButtonHotPressedBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripButtonHotPressedBackgroundFill() {
			this.TabStripButtonHotPressedBackgroundFill = this.CreateDefaultTabStripButtonHotPressedBackgroundFill();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripButtonHotPressedBackgroundFill"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripButtonHotPressedBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripButtonHotPressedBackgroundFill, this.CreateDefaultTabStripButtonHotPressedBackgroundFill);
		}

		/// <summary>
		/// Gets or sets the <see cref="Border"/> for a <see cref="TabStripButton"/> in a hot/pressed state.
		/// </summary>
		[Category("Appearance"), Description("The border for a TabStripButton in a hot/pressed state.")]
		public Border TabStripButtonHotPressedBorder {
			get { return _tabStripButtonHotPressedBorder; }
			set {
				if (_tabStripButtonHotPressedBorder != value) {
					if (_tabStripButtonHotPressedBorder != null)
						_tabStripButtonHotPressedBorder.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripButtonHotPressedBorder = value;
					if (_tabStripButtonHotPressedBorder != null)
						_tabStripButtonHotPressedBorder.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripButtonHotPressedBorder"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripButtonHotPressedBorder() {
			this.TabStripButtonHotPressedBorder = this.CreateDefaultTabStripButtonHotPressedBorder();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripButtonHotPressedBorder"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripButtonHotPressedBorder() {
			return this.ShouldSerializeProperty(this.TabStripButtonHotPressedBorder, this.CreateDefaultTabStripButtonHotPressedBorder);
		}

		/// <summary>
		/// Gets or sets the offset to apply to a <see cref="TabStripButton"/> in a hot/pressed state.
		/// </summary>
		[Category("Appearance"), Description("The offset to apply to a TabStripButton in a hot/pressed state.")]
		public virtual int TabStripButtonHotPressedOffset {
			get { return _tabStripButtonHotPressedOffset; }
			set {
				if (_tabStripButtonHotPressedOffset != value)
				{
					_tabStripButtonHotPressedOffset = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripButtonHotPressedOffset"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripButtonHotPressedOffset() {
			this.TabStripButtonHotPressedOffset = this.DefaultTabStripButtonHotPressedOffset;
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripButtonHotPressedOffset"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripButtonHotPressedOffset() {
			return (this.TabStripButtonHotPressedOffset != this.DefaultTabStripButtonHotPressedOffset);
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStripButton"/> in a normal state.
		/// </summary>
		[Category("Appearance"), Description("The BackgroundFill for a TabStripButton in a normal state.")]
		public BackgroundFill TabStripButtonNormalBackgroundFill {
			get { return _tabStripButtonNormalBackgroundFill; }
			set {
				if (_tabStripButtonNormalBackgroundFill != value) {
					if (_tabStripButtonNormalBackgroundFill != null)
						_tabStripButtonNormalBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripButtonNormalBackgroundFill = value;
					if (_tabStripButtonNormalBackgroundFill != null)
						_tabStripButtonNormalBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="TabStripButtonNormalBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripButtonNormalBackgroundFill() {
			this.TabStripButtonNormalBackgroundFill = this.CreateDefaultTabStripButtonNormalBackgroundFill();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripButtonNormalBackgroundFill"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripButtonNormalBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripButtonNormalBackgroundFill, this.CreateDefaultTabStripButtonNormalBackgroundFill);
		}

		/// <summary>
		/// Gets or sets the <see cref="Border"/> for a <see cref="TabStripButton"/> in a normal state.
		/// </summary>
		[Category("Appearance"), Description("The border for a TabStripButton in a normal state.")]
		public Border TabStripButtonNormalBorder {
			get { return _tabStripButtonNormalBorder; }
			set {
				// Null is rejected here. CreateDefaultTabStripButtonNormalBorder always returns a
				// border, either thin or none, so a reset never passes null.
				if (value == null)
					throw new ArgumentNullException("value");
				if (_tabStripButtonNormalBorder != value) {
					if (_tabStripButtonNormalBorder != null)
						_tabStripButtonNormalBorder.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripButtonNormalBorder = value;
					if (_tabStripButtonNormalBorder != null)
						_tabStripButtonNormalBorder.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		
		/// <summary>
		/// Resets the <see cref="TabStripButtonNormalBorder"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripButtonNormalBorder() {
			this.TabStripButtonNormalBorder = this.CreateDefaultTabStripButtonNormalBorder();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripButtonNormalBorder"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripButtonNormalBorder() {
			return this.ShouldSerializeProperty(this.TabStripButtonNormalBorder, this.CreateDefaultTabStripButtonNormalBorder);
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStrip"/> in high contrast themes.
		/// </summary>
		[Category("Appearance"), Description("The BackgroundFill for a TabStrip in high contrast themes.")]
		public BackgroundFill TabStripHighContrastBackgroundFill {
			get { return _tabStripHighContrastBackgroundFill; }
			set {
				// The default is always a solid fill of the system control color, so a reset never
				// passes null.
				if (value == null)
					throw new ArgumentNullException("value");
				if (_tabStripHighContrastBackgroundFill != value) {
					if (_tabStripHighContrastBackgroundFill != null)
						_tabStripHighContrastBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripHighContrastBackgroundFill = value;
					if (_tabStripHighContrastBackgroundFill != null)
						_tabStripHighContrastBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripHighContrastBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripHighContrastBackgroundFill() {
			this.TabStripHighContrastBackgroundFill = this.CreateDefaultTabStripHighContrastBackgroundFill();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripHighContrastBackgroundFill"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripHighContrastBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripHighContrastBackgroundFill, this.CreateDefaultTabStripHighContrastBackgroundFill);
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a <see cref="TabStripPage"/> when one is not defined.
		/// </summary>
		[Category("Appearance"), Description("The BackgroundFill for a TabStripPage.")]
		public BackgroundFill TabStripPageDefaultBackgroundFill {
			get { return _tabStripPageDefaultBackgroundFill; }
			set {
				if (value == null)
					throw new ArgumentNullException("value");
				if (_tabStripPageDefaultBackgroundFill != value) {
					if (_tabStripPageDefaultBackgroundFill != null)
						_tabStripPageDefaultBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripPageDefaultBackgroundFill = value;
					if (_tabStripPageDefaultBackgroundFill != null)
						_tabStripPageDefaultBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripPageDefaultBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripPageDefaultBackgroundFill() {
			this.TabStripPageDefaultBackgroundFill = this.CreateDefaultTabStripPageDefaultBackgroundFill();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripPageDefaultBackgroundFill"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripPageDefaultBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripPageDefaultBackgroundFill, this.CreateDefaultTabStripPageDefaultBackgroundFill);
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for the <see cref="TabStrip"/> tab container.
		/// </summary>
		[Category("Appearance"), Description("The BackgroundFill for a TabStrip tab container.")]
		public BackgroundFill TabStripTabContainerBackgroundFill {
			get { return _tabStripTabContainerBackgroundFill; }
			set {
				if (value == null)
					throw new ArgumentNullException("value");
				if (_tabStripTabContainerBackgroundFill != value) {
					if (_tabStripTabContainerBackgroundFill != null)
						_tabStripTabContainerBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripTabContainerBackgroundFill = value;
					if (_tabStripTabContainerBackgroundFill != null)
						_tabStripTabContainerBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripTabContainerBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripTabContainerBackgroundFill() {
			this.TabStripTabContainerBackgroundFill = this.CreateDefaultTabStripTabContainerBackgroundFill();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripTabContainerBackgroundFill"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripTabContainerBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripTabContainerBackgroundFill, this.CreateDefaultTabStripTabContainerBackgroundFill);
		}

		/// <summary>
		/// Gets or sets whether to draw the tab container border.
		/// </summary>
		[Category("Appearance"), Description("Whether to draw the tab container border.")]
		public virtual bool TabStripTabContainerBorderVisible {
			get { return _tabStripTabContainerBorderVisible; }
			set {
				if (_tabStripTabContainerBorderVisible == value)
					return;
				_tabStripTabContainerBorderVisible = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Resets the <see cref="TabStripTabContainerBorderVisible"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripTabContainerBorderVisible() {
			this.TabStripTabContainerBorderVisible = this.DefaultTabStripTabContainerBorderVisible;
		}
		
		/// <summary>
		/// Gets whether the <see cref="TabStripTabContainerBorderVisible"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripTabContainerBorderVisible() {
			return (this.TabStripTabContainerBorderVisible != this.DefaultTabStripTabContainerBorderVisible);
		}

		/// <summary>
		/// Gets or sets the foreground <see cref="Color"/> of a disabled <see cref="TabStripTab"/>.
		/// </summary>
		[Category("Appearance"), Description("The foreground color of a disabled TabStripTab.")]
		public Color TabStripTabDisabledForeColor {
			get { return _tabStripTabDisabledForeColor; }
			set {
				if (_tabStripTabDisabledForeColor == value)
					return;
				_tabStripTabDisabledForeColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripTabDisabledForeColor"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripTabDisabledForeColor() {
			this.TabStripTabDisabledForeColor = this.DefaultTabStripTabDisabledForeColor;
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripTabDisabledForeColor"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripTabDisabledForeColor() {
			return (this.TabStripTabDisabledForeColor != this.DefaultTabStripTabDisabledForeColor);
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a selected <see cref="TabStripTab"/>.
		/// </summary>
		[Category("Appearance"), Description("The BackgroundFill for a selected TabStripTab.")]
		public BackgroundFill TabStripTabSelectedBackgroundFill {
			get { return _tabStripTabSelectedBackgroundFill; }
			set {
				if (value == null)
					throw new ArgumentNullException("value");
				if (_tabStripTabSelectedBackgroundFill != value) {
					if (_tabStripTabSelectedBackgroundFill != null)
						_tabStripTabSelectedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripTabSelectedBackgroundFill = value;
					if (_tabStripTabSelectedBackgroundFill != null)
						_tabStripTabSelectedBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripTabSelectedBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripTabSelectedBackgroundFill() {
			this.SetFill(ref _tabStripTabSelectedBackgroundFill, this.CreateDefaultTabStripTabSelectedBackgroundFill());
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripTabSelectedBackgroundFill"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripTabSelectedBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripTabSelectedBackgroundFill, this.CreateDefaultTabStripTabSelectedBackgroundFill);
		}

		/// <summary>
		/// Gets or sets the foreground <see cref="Color"/> of a selected <see cref="TabStripTab"/>.
		/// </summary>
		[Category("Appearance"), Description("The foreground color of a selected TabStripTab.")]
		public Color TabStripTabSelectedForeColor {
			get { return _tabStripTabSelectedForeColor; }
			set {
				if (_tabStripTabSelectedForeColor != value) {
					_tabStripTabSelectedForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripTabSelectedForeColor"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripTabSelectedForeColor() {
			this.TabStripTabSelectedForeColor = this.DefaultTabStripTabSelectedForeColor;
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripTabSelectedForeColor"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripTabSelectedForeColor() {
			return (this.TabStripTabSelectedForeColor != this.DefaultTabStripTabSelectedForeColor);
		}

		/// <summary>
		/// Gets or sets the <see cref="StringTrimming"/> to use when drawing text.
		/// </summary>
		[Category("Appearance"), Description("The StringTrimming to use when drawing text.")]
		public virtual StringTrimming TabStripTabTextStringTrimming {
			get { return _tabStripTabTextStringTrimming; }
			set {
				if (_tabStripTabTextStringTrimming == value)
					return;
				_tabStripTabTextStringTrimming = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Resets the <see cref="TabStripTabTextStringTrimming"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripTabTextStringTrimming() {
			this.TabStripTabTextStringTrimming = this.DefaultTabStripTabTextStringTrimming;
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripTabTextStringTrimming"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripTabTextStringTrimming() {
			return (this.TabStripTabTextStringTrimming != this.DefaultTabStripTabTextStringTrimming);
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a unselected <see cref="TabStripTab"/>.
		/// </summary>
		[Category("Appearance"), Description("The BackgroundFill for a unselected TabStripTab.")]
		public BackgroundFill TabStripTabUnselectedBackgroundFill {
			get { return _tabStripTabUnselectedBackgroundFill; }
			set {
				// This property accepts null. Unselected tabs then draw no fill unless the page
				// supplies one.
				if (_tabStripTabUnselectedBackgroundFill != value) {
					if (_tabStripTabUnselectedBackgroundFill != null)
						_tabStripTabUnselectedBackgroundFill.PropertyChanged -= this.NotifyPropertyChanged;
					_tabStripTabUnselectedBackgroundFill = value;
					if (_tabStripTabUnselectedBackgroundFill != null)
						_tabStripTabUnselectedBackgroundFill.PropertyChanged += this.NotifyPropertyChanged;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="TabStripTabUnselectedBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripTabUnselectedBackgroundFill() {
			this.TabStripTabUnselectedBackgroundFill = this.CreateDefaultTabStripTabUnselectedBackgroundFill();
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripTabUnselectedBackgroundFill"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripTabUnselectedBackgroundFill() {
			return this.ShouldSerializeProperty(this.TabStripTabUnselectedBackgroundFill, this.CreateDefaultTabStripTabUnselectedBackgroundFill);
		}

		/// <summary>
		/// Gets or sets the foreground <see cref="Color"/> of a unselected <see cref="TabStripTab"/>.
		/// </summary>
		[Category("Appearance"), Description("The foreground color of a unselected TabStripTab.")]
		public Color TabStripTabUnselectedForeColor {
			get { return _tabStripTabUnselectedForeColor; }
			set {
				if (_tabStripTabUnselectedForeColor != value) { 
					_tabStripTabUnselectedForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="TabStripTabUnselectedForeColor"/> property to its default value.
		/// </summary>
		public virtual void ResetTabStripTabUnselectedForeColor() {
			this.TabStripTabUnselectedForeColor = this.DefaultTabStripTabUnselectedForeColor;
		}

		/// <summary>
		/// Gets whether the <see cref="TabStripTabUnselectedForeColor"/> should be serialize.
		/// </summary>
		/// <returns>True if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeTabStripTabUnselectedForeColor() {
			return (this.TabStripTabUnselectedForeColor != this.DefaultTabStripTabUnselectedForeColor);
		}

		#endregion Rendering Resource Properties
	}
}
