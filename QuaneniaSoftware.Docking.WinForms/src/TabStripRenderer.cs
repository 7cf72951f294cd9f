using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Renders a <see cref="TabStrip"/>.
	/// </summary>
	[ToolboxBitmapAttribute(typeof(TabStripRenderer))]
	[TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
	public abstract class TabStripRenderer : UIRenderer, ITabStripRenderer
	{
		#region Constants

		private const bool
			DEF_AREIMAGESVISIBLE = true;

		/// <summary>
		/// Derived renderers override these Default members to change their defaults; the Reset and
		/// ShouldSerialize methods compare against them, so a changed default also changes what the
		/// designer writes out.
		/// </summary>
		internal virtual bool DefaultAreImagesVisible
		{
			get { return TabStripRenderer.DEF_AREIMAGESVISIBLE; }
		}

		private bool _areImagesVisible;

		private const bool
			DEF_CANAUTOSCALEIMAGES = true;

		internal virtual bool DefaultCanAutoScaleImages
		{
			get { return TabStripRenderer.DEF_CANAUTOSCALEIMAGES; }
		}

		private bool _canAutoScaleImages;

		private const bool
			DEF_RESETALLPROPERTIESONSYSTEMCOLORCHANGE = false;

		internal virtual bool DefaultResetAllPropertiesOnSystemColorChange
		{
			get { return TabStripRenderer.DEF_RESETALLPROPERTIESONSYSTEMCOLORCHANGE; }
		}

		private bool _resetAllPropertiesOnSystemColorChange;

		/// <summary>
		/// A new Size is built on every read, so callers can never alter the default through the
		/// returned value.
		/// </summary>
		internal virtual Size DefaultTabStripButtonSize
		{
			get { return new Size(14, 14); }
		}

		private Size _tabStripButtonSize;

		private const int
			DEF_TABSTRIPPAGEMARGIN = 1;

		internal virtual int DefaultTabStripPageMargin
		{
			get { return TabStripRenderer.DEF_TABSTRIPPAGEMARGIN; }
		}

		private int _tabStripPageMargin;

		private const int
			DEF_TABSTRIPTABIMAGEMARGIN = 3,
			DEF_TABSTRIPTABINDENT = 4,
			DEF_TABSTRIPTABINNERMARGIN = 2,
			DEF_TABSTRIPTABOUTERMARGIN = 1,
			DEF_TABSTRIPTABOVERLAP = 0,
			DEF_TABSTRIPTABTEXTMARGIN = 5;

		internal virtual int DefaultTabStripTabImageMargin
		{
			get { return TabStripRenderer.DEF_TABSTRIPTABIMAGEMARGIN; }
		}

		internal virtual int DefaultTabStripTabIndent
		{
			get { return TabStripRenderer.DEF_TABSTRIPTABINDENT; }
		}

		internal virtual int DefaultTabStripTabInnerMargin
		{
			get { return TabStripRenderer.DEF_TABSTRIPTABINNERMARGIN; }
		}

		internal virtual int DefaultTabStripTabOuterMargin
		{
			get { return TabStripRenderer.DEF_TABSTRIPTABOUTERMARGIN; }
		}

		internal virtual int DefaultTabStripTabOverlap
		{
			get { return TabStripRenderer.DEF_TABSTRIPTABOVERLAP; }
		}

		internal virtual int DefaultTabStripTabTextMargin
		{
			get { return TabStripRenderer.DEF_TABSTRIPTABTEXTMARGIN; }
		}

		private int
			_tabStripTabImageMargin,
			_tabStripTabIndent,
			_tabStripTabInnerMargin,
			_tabStripTabOuterMargin,
			_tabStripTabOverlap,
			_tabStripTabTextMargin;

		/// <summary>
		/// Each call creates a new Font that the caller owns. The ShouldSerialize font checks
		/// create one per call just to compare and never dispose it.
		/// </summary>
		internal virtual Font CreateDefaultFont(FontStyle style) {
			return new Font("Tahoma", 9, style);
		}

		internal virtual Font CreateDefaultTabStripTabSelectedFont() {
			return this.CreateDefaultFont(FontStyle.Regular);
		}

		internal virtual Font CreateDefaultTabStripTabUnselectedFont() {
			return this.CreateDefaultFont(FontStyle.Regular);
		}
		#endregion
		#region Fields
		
		/// <summary>
		/// The <see cref="Logger"/> that is used to log messages.
		/// </summary>
		protected readonly QuaneniaSoftware.Products.Logging.Logger logger;
		#endregion
		#region Properties

		internal static bool IsHighContrast {
			get { return SystemInformation.HighContrast; }
		}
		#endregion
		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TabStripRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> that determines the color scheme.</param>
		protected TabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
			// These two are reset here because ResetAll does not touch
			// ResetAllPropertiesOnSystemColorChange, and it only resets CanAutoScaleImages again.
			// ResetAll(true) then fills every other field, including both fonts, which start as
			// null.
			this.ResetCanAutoScaleImages();
			this.ResetResetAllPropertiesOnSystemColorChange();
			// With force set, each property is reset whatever its current value, so no
			// ShouldSerialize check runs on a null font.
			this.ResetAll(true);
		}
		#endregion
		#region Methods

		/// <summary>
		/// <para>Draws the TabStrip background.</para>
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the control to paint.</param>
		/// <param name="bounds">The bounding <see cref="Rectangle"/> of the entire TabStrip.</param>
		/// <param name="tabStrip">The <see cref="TabStrip"/> being drawn.</param>
		public abstract void DrawTabStripBackground(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip);

		/// <summary>
		/// <para>Draws a TabStrip button.</para>
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the button to draw.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> of the button to draw.</param>
		/// <param name="button">A <see cref="TabStripButton"/> that represents the button to draw.</param>
		/// <remarks>The eventual foreground color of the tab will be determined in calling logic and reflected in the <paramref name="button"/> instance.</remarks>
		public abstract void DrawTabStripButton(PaintEventArgs e, Rectangle bounds, TabStripButton button);

		/// <summary>
		/// Draws a TabStripPage's background.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the tab to paint.</param>
		/// <param name="bounds">The bounding <see cref="Rectangle"/> of the TabStripPage.</param>
		/// <param name="tabStripPage">The <see cref="TabStripPage"/> representing the tab to paint.</param>
		public abstract void DrawTabStripPageBackground(PaintEventArgs e, Rectangle bounds, TabStripPage tabStripPage);

		/// <summary>
		/// <para>Draws a tab.</para>
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the tab to paint.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> of the tab to draw.</param>
		/// <param name="tabStripTab">A <see cref="TabStripTab"/> that represents the tab to draw.</param>
		/// <remarks>The eventual foreground color of the tab will be determined in calling logic and reflected in the <paramref name="tabStripTab"/> instance.</remarks>
		public abstract void DrawTabStripTab(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab);

		/// <summary>
		/// Base renderers give a uniform one-pixel border on every side, whatever the alignment;
		/// derived renderers override this for alignment-specific borders.
		/// </summary>
		internal virtual QuaneniaSoftware.UI.WinForms.Drawing.Padding ResolveContentBorderThickness(TabStrip tabStrip, TabStripTabAlignment tabAlignment) {
			return new QuaneniaSoftware.UI.WinForms.Drawing.Padding(1);
		}

		internal virtual QuaneniaSoftware.UI.WinForms.Drawing.Padding ResolveTabBorderThickness(TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			return new QuaneniaSoftware.UI.WinForms.Drawing.Padding(1);
		}

		/// <summary>
		/// A null element gives the unscaled factor. A page has no factor of its own and uses its
		/// tab strip's. Any other element must implement IDpiAwareElement, otherwise the cast
		/// throws InvalidCastException.
		/// </summary>
		internal System.Drawing.SizeF ResolveScaleFactor(IUIElement element) {
			if (element == null)
				return DrawingHelper.UnscaledFactor;

			if (element is TabStripPage tabStripPage)
				return this.ResolveScaleFactor(tabStripPage.TabStrip);
			
			return ((IDpiAwareElement)element).DpiScaleFactor;
		}

		/// <summary>
		/// Resolves the DPI-scaled <see cref="Font"/> to use for the tab of a TabStripPage.
		/// </summary>
		/// <param name="tabStripPage">The <see cref="TabStripPage"/> whose tab font is resolved.</param>
		/// <returns>The <see cref="Font"/> to use for the tab.</returns>
		protected virtual Font ResolveFont(TabStripPage tabStripPage) {
			Font font;
			// A selected page uses the unselected font when its tab strip forces it, so selected
			// and unselected tabs keep the same size. In every branch the page's own font comes
			// first and the renderer font is the fallback when the page's is null.
			if (tabStripPage.IsSelected) {
				if (tabStripPage.TabStrip.ForceUnselectedFont) {
					font = tabStripPage.TabUnselectedFont;
					if (font == null)
						font = this.TabStripTabUnselectedFont;
				}
				else {
					font = tabStripPage.TabSelectedFont;
					if (font == null)
						font = this.TabStripTabSelectedFont;
				}
			}
			else {
				font = tabStripPage.TabUnselectedFont;
				if (font == null)
					font = this.TabStripTabUnselectedFont;
			}

			// The font is scaled after it is chosen, so page and renderer fonts both follow the
			// tab strip's DPI. The caller disposes the result, as MeasureTabStripTabCore does with
			// its using block.
			var scaleFactor = this.ResolveScaleFactor(tabStripPage);
			return DpiHelper.AutoScaleFont(font, scaleFactor);
		}
		#endregion
		#region Helper Methods

		/// <summary>
		/// <para>Returns the appropriate <see cref="Size"/> that is required to render a tab.</para>
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> to use when measuring.</param>
		/// <param name="orientedElement">The element that determines the orientation of the tab.</param>
		/// <param name="scaleFactor">The DPI scale factor.</param>
		/// <param name="text">The text to render.</param>
		/// <param name="font">The tab font.</param>
		/// <param name="primaryImage">Normally the image to use in rendering the instance property <see cref="TabStripTab.PrimaryImage"/>.  <b>null</b> when there is no image (<see cref="TabStripTab.PrimaryImageIndex"/> is -1).</param>
		/// <param name="contextImage">The supplemental image to use in rendering the instance property <see cref="TabStripTab.ContextImage"/>.  <b>null</b> when there is no image (<see cref="TabStripTab.ContextImageIndex"/> is -1).</param>
		/// <param name="canAutoScaleImages">Whether images can auto-scale based on DPI.</param>
		/// <param name="logicalImageMargin">A logical image margin, meaning it's not yet scaled by DPI.</param>
		/// <param name="logicalTextMargin">A logical text margin, meaning it's not yet scaled by DPI.</param>
		/// <param name="minimumLogicalTabExtent">The minimum tab extent.  Use a value of -1 to indicate an unspecified minimum.</param>
		/// <param name="maximumLogicalTabExtent">The maximum tab extent.  Use a value of -1 to indicate an unspecified maximum.</param>
		/// <returns>The size that is required to render the tab</returns>
		internal static Size MeasureTabStripTabCore(
			Graphics g,
			IOrientedElement orientedElement,
			SizeF scaleFactor,
			string text,
			Font font,
			Image primaryImage,
			Image contextImage,
			bool canAutoScaleImages,
			int logicalImageMargin,
			int logicalTextMargin,
			int minimumLogicalTabExtent,
			int maximumLogicalTabExtent) {
			// Margins are logical units and are scaled before use; at a 1.5 factor the default
			// image margin of 3 becomes about 4 or 5 pixels, depending on the rounding in
			// ScaleInt32.
			int imageMargin = DpiHelper.ScaleInt32(logicalImageMargin, scaleFactor);
			int textMargin = DpiHelper.ScaleInt32(logicalTextMargin, scaleFactor);
			// A fixed one-pixel padding on each side, added after the content size and never
			// DPI-scaled.
			int vMargin = 1;
			
		    Size primaryImageSize = DpiHelper.GetScaledImageSize(primaryImage, scaleFactor, canAutoScaleImages);

			// Get the text size
			Size stringSize = new Size(0, 0);
			// Null text measures as nothing and selects the image-only or icon-only layouts below.
			// An empty string is not null and is still measured.
			if (text != null) {
				bool vertical = (orientedElement.Orientation == Orientation.Vertical);
				using (StringFormat sf = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Near, StringTrimming.None, false, vertical))
					stringSize = DrawingHelper.MeasureString(g, text, font, sf);
			}

			// Build tab size
			int 
				width, 
				height;
			
			// An image counts only if its scaled width is above zero, so a zero-width image is
			// laid out as if there were none.
			if ((primaryImage != null) && (primaryImageSize.Width > 0)) {
				// Include the image
				if (text != null) {
					// Layout is image margin, image, text margin, text, text margin. With an image
					// margin of 3, a 16-pixel image, a text margin of 5 and 40-pixel text, the
					// width is 3+16+5+40+5 = 69 before padding.
					width = imageMargin + primaryImageSize.Width + textMargin + orientedElement.GetSizeExtent(stringSize) + textMargin;
					// The extra pixel below the image is kept here and in the image-only case so
					// both give the same height for the same image.
					height = Math.Max(primaryImageSize.Height + 1, orientedElement.GetSizeAscent(stringSize));
				}
				else {
					width = (2 * imageMargin) + primaryImageSize.Width;
					height = primaryImageSize.Height + 1;
				}
			}
			else {
				// Exclude the image
				if (text != null) {
					width = (2 * textMargin) + orientedElement.GetSizeExtent(stringSize);
					height = orientedElement.GetSizeAscent(stringSize);
				}
				else {
					// With no text and no image the tab keeps a 16-pixel icon-sized area, scaled
					// by DPI, so it never collapses to zero.
					int iconSize = DpiHelper.ScaleInt32(16, scaleFactor);
					width = iconSize + 1;
					height = iconSize + 1;
				}
			}

			// Add in the context image when there is text
			if (text != null) {
				// The context image is only added when there is text, so an image-only or empty
				// tab ignores it.
				if (contextImage != null) {
					Size contextImageSize = ResolveScaledContextImageSize(contextImage, scaleFactor, canAutoScaleImages);
					if (contextImageSize.Width > 0) {
						width += contextImageSize.Width + imageMargin;
						height = Math.Max(height, contextImageSize.Height);
					}
				}
			}

			// Build tab padding
			width += 2 * vMargin;
			// Padding is added before the min and max clamps, so those limits apply to the full
			// padded width.
			height += 2 * vMargin;
			
			// Adjust for minimum and maximum widths
			if (minimumLogicalTabExtent != -1)
				width = Math.Max(DpiHelper.ScaleInt32(minimumLogicalTabExtent, scaleFactor), width);
			// The maximum is applied after the minimum, so when the minimum is larger than the
			// maximum the maximum wins. Only the extent along the strip is clamped; the height is
			// never limited.
			if (maximumLogicalTabExtent != -1)
				width = Math.Min(DpiHelper.ScaleInt32(maximumLogicalTabExtent, scaleFactor), width);

			// Width and height are the extent along the strip and the height across it; CreateSize
			// maps them to a real Size for the element's orientation.
			return orientedElement.CreateSize(width, height);
		}

		/// <summary>
		/// Context images wider or taller than 16 pixels are used at their own size without DPI
		/// scaling. Null or smaller images go to the normal scaling helper.
		/// </summary>
		internal static Size ResolveScaledContextImageSize(Image contextImage, SizeF scaleFactor, bool canAutoScaleImages) {
			if ((contextImage != null) && ((contextImage.Width > 16) || (contextImage.Height > 16)))
				return contextImage.Size;

			return DpiHelper.GetScaledImageSize(contextImage, scaleFactor, canAutoScaleImages);
		}
		#endregion

		#region Appearance and Behavior
		#region CanAutoScaleImages

		/// <summary>
		/// Gets or sets whether drawn images can auto-scale based on DPI.
		/// </summary>
		/// <value><b>true</b> if drawn images can auto-scale based on DPI; otherwise, <b>false</b>.</value>
		[Category("Appearance")]
		[Description("Whether drawn images can auto-scale based on DPI.")]
		public bool CanAutoScaleImages {
			get { return _canAutoScaleImages; }
			set {
				if (_canAutoScaleImages != value) {
					_canAutoScaleImages=value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="CanAutoScaleImages"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetCanAutoScaleImages() {
			this.CanAutoScaleImages = this.DefaultCanAutoScaleImages;
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="CanAutoScaleImages"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeCanAutoScaleImages() {
			return (this.CanAutoScaleImages != this.DefaultCanAutoScaleImages);
		}
		#endregion
		#region AreImagesVisible

		/// <summary>
		/// <para>Gets or sets whether images are drawn.</para>
		/// </summary>
		/// <value><b>true</b> if images are drawn; otherwise, <b>false</b>.</value>
		[Category("Appearance")]
		[Description("Whether images are drawn.")]
		public bool AreImagesVisible {
			get { return _areImagesVisible; }
			set {
				if (_areImagesVisible != value) {
					_areImagesVisible = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="AreImagesVisible"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetAreImagesVisible() {
			this.AreImagesVisible = this.DefaultAreImagesVisible;
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="AreImagesVisible"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeAreImagesVisible() {
			return (this.AreImagesVisible != this.DefaultAreImagesVisible);
		}
		#endregion
		#region MeasureTabStripTab

		/// <summary>
		/// <para>Returns the appropriate <see cref="Size"/> that is required to render a TabStrip tab.</para>
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> to use when measuring.</param>
		/// <param name="tabStripPage">The <see cref="TabStripPage"/> that uses the tab.</param>
		/// <returns>The size that is required to render the tab.</returns>
		public virtual Size MeasureTabStripTab(Graphics g, TabStripPage tabStripPage) {
			return this.MeasureTabStripTabCore(g, tabStripPage, this.AreImagesVisible);
		}

		/// <summary>
		/// <para>Returns the appropriate <see cref="Size"/> that is required to render a TabStrip tab.</para>
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> to use when measuring.</param>
		/// <param name="tabStripPage">The <see cref="TabStripPage"/> that uses the tab.</param>
		/// <param name="allowImage"><b>true</b> if an image can be used; otherwise, <b>false</b>.</param>
		/// <returns>The size that is required to render the tab.</returns>
		protected virtual Size MeasureTabStripTabCore(Graphics g, TabStripPage tabStripPage, bool allowImage) {
			// The null-conditional operator only guards this line. The later calls dereference
			// tabStripPage and its TabStrip directly, so a page needs a tab strip by this point.
			var tabStrip = tabStripPage?.TabStrip;
			var scaleFactor = this.ResolveScaleFactor(tabStripPage);
			// When images are not allowed only the primary image is dropped; the context image is
			// still measured.
			var image = (allowImage ? tabStripPage.GetImage() : null);

			// ResolveFont returns a new scaled font, so it is disposed here after measuring.
			using (Font font = this.ResolveFont(tabStripPage))
				return TabStripRenderer.MeasureTabStripTabCore(g, tabStrip, scaleFactor, tabStripPage.Text, font, image, tabStripPage.ContextImage, this.CanAutoScaleImages, this.TabStripTabImageMargin, this.TabStripTabTextMargin, tabStripPage.TabStrip.MinimumTabExtent, tabStripPage.TabStrip.MaximumTabExtent);
		}
		#endregion
		#region ResetResetAllPropertiesOnSystemColorChange

		/// <summary>
		/// Gets or sets whether to reset all properties when a system color change event occurs.
		/// </summary>
		/// <value>
		/// <b>true</b> to reset all properties; otherwise, <b>false</b>.
		/// </value>
		[Category("Behavior")]
		[Description("Whether to reset all properties when a system color change event occurs.")]
		public bool ResetAllPropertiesOnSystemColorChange {
			get { return _resetAllPropertiesOnSystemColorChange; }
			// Unlike the other properties, no change notification is raised here, because this
			// flag only affects later colour changes, not how anything is drawn.
			set { _resetAllPropertiesOnSystemColorChange = value; }
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="ResetAllPropertiesOnSystemColorChange"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetResetAllPropertiesOnSystemColorChange() {
			this.ResetAllPropertiesOnSystemColorChange = this.DefaultResetAllPropertiesOnSystemColorChange;
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="ResetAllPropertiesOnSystemColorChange"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeResetAllPropertiesOnSystemColorChange() {
			return (this.ResetAllPropertiesOnSystemColorChange != this.DefaultResetAllPropertiesOnSystemColorChange);
		}
		#endregion
		#region TabStripButtonSize

		/// <summary>
		/// <para>Gets or sets the size of a button.</para>
		/// </summary>
		/// <value>The size of a button.</value>
		/// <remarks>The default value may be obtained from the corresponding <b>DefaultTabStripButtonSize</b> property.</remarks>
		[Category("Appearance")]
		[Description("The size of a button.")]
		public virtual Size TabStripButtonSize {
			get { return _tabStripButtonSize; }
			set {
				if ((_tabStripButtonSize != value)) {
					_tabStripButtonSize = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="TabStripButtonSize"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetTabStripButtonSize() {
			// Copies the default into a new Size so the stored value is independent of the
			// default's source.
			this.TabStripButtonSize = new Size(this.DefaultTabStripButtonSize.Width, this.DefaultTabStripButtonSize.Height);
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="TabStripButtonSize"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeTabStripButtonSize() {
			return (this.TabStripButtonSize != this.DefaultTabStripButtonSize);
		}
		#endregion
		#region TabStripPageMargin

		/// <summary>
		/// <para>Gets or sets the margin space that surrounds a page.</para>
		/// </summary>
		/// <value>The margin space that surrounds a page.</value>
		[Category("Appearance")]
		[Description("The margin space that surrounds a page.")]
		public virtual int TabStripPageMargin {
			get { return _tabStripPageMargin; }
			set {
				if ((_tabStripPageMargin != value)) {
					_tabStripPageMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="TabStripPageMargin"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetTabStripPageMargin() {
			this.TabStripPageMargin = this.DefaultTabStripPageMargin;
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="TabStripPageMargin"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeTabStripPageMargin() {
			return (this.TabStripPageMargin != this.DefaultTabStripPageMargin);
		}
		#endregion
		#region TabStripTabImageMargin

		/// <summary>
		/// <para>Gets or sets the margin space that surrounds an image in a tab.</para>
		/// </summary>
		/// <value>The margin space that surrounds an image in a tab.</value>
		[Category("Appearance")]
		[Description("The margin space that surrounds an image in a tab.")]
		public virtual int TabStripTabImageMargin {
			get { return _tabStripTabImageMargin; }
			set {
				if ((_tabStripTabImageMargin != value)) {
					_tabStripTabImageMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="TabStripTabImageMargin"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetTabStripTabImageMargin() {
			this.TabStripTabImageMargin = this.DefaultTabStripTabImageMargin;
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="TabStripTabImageMargin"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeTabStripTabImageMargin() {
			return (this.TabStripTabImageMargin != this.DefaultTabStripTabImageMargin);
		}
		#endregion
		#region TabStripTabIndent

		/// <summary>
		/// <para>Gets or sets the amount of space that a tab should be indented.</para>
		/// </summary>
		/// <value>The amount of space that a tab should be indented.</value>
		[Category("Appearance")]
		[Description("The amount of space that a tab should be indented.")]
		public virtual int TabStripTabIndent {
			get { return _tabStripTabIndent; }
			set {
				if ((_tabStripTabIndent != value)) {
					_tabStripTabIndent = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="TabStripTabIndent"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetTabStripTabIndent() {
			this.TabStripTabIndent = this.DefaultTabStripTabIndent;
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="TabStripTabIndent"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeTabStripTabIndent() {
			return (this.TabStripTabIndent != this.DefaultTabStripTabIndent);
		}
		#endregion
		#region TabStripTabInnerMargin

		/// <summary>
		/// <para>Gets or sets the margin space between a tab and the inner client area edge of the control.</para>
		/// </summary>
		/// <value>The margin space between a tab and the inner client area edge of the control.</value>
		[Category("Appearance")]
		[Description("The margin space between a tab and the inner client area edge of the control.")]
		public virtual int TabStripTabInnerMargin {
			get { return _tabStripTabInnerMargin; }
			set {
				if ((_tabStripTabInnerMargin != value)) {
					_tabStripTabInnerMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="TabStripTabInnerMargin"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetTabStripTabInnerMargin() {
			this.TabStripTabInnerMargin = this.DefaultTabStripTabInnerMargin;
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="TabStripTabInnerMargin"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeTabStripTabInnerMargin() {
			return (this.TabStripTabInnerMargin != this.DefaultTabStripTabInnerMargin);
		}
		#endregion
		#region TabStripTabOuterMargin

		/// <summary>
		/// <para>Gets or sets the margin space between a tab and the outer edge of the control.</para>
		/// </summary>
		/// <value>The margin space between a tab and the outer edge of the control.</value>
		[Category("Appearance")]
		[Description("The margin space between a tab and the outer edge of the control.")]
		public virtual int TabStripTabOuterMargin {
			get { return _tabStripTabOuterMargin; }
			set {
				if ((_tabStripTabOuterMargin != value)) {
					_tabStripTabOuterMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="TabStripTabOuterMargin"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetTabStripTabOuterMargin() {
			this.TabStripTabOuterMargin = this.DefaultTabStripTabOuterMargin;
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="TabStripTabOuterMargin"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeTabStripTabOuterMargin() {
			return (this.TabStripTabOuterMargin != this.DefaultTabStripTabOuterMargin);
		}
		#endregion
		#region TabStripTabOverlap

		/// <summary>
		/// <para>Gets or sets the amount of space that sequential TabStripPage tabs overlap each other.</para>
		/// </summary>
		/// <value>The amount of space that sequential TabStripPage tabs overlap each other.</value>
		[Category("Appearance")]
		[Description("The amount of space that sequential TabStripPage tabs overlap each other.")]
		public virtual int TabStripTabOverlap {
			get { return _tabStripTabOverlap; }
			set {
				if ((_tabStripTabOverlap != value)) {
					_tabStripTabOverlap = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="TabStripTabOverlap"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetTabStripTabOverlap() {
			this.TabStripTabOverlap = this.DefaultTabStripTabOverlap;
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="TabStripTabOverlap"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeTabStripTabOverlap() {
			return (this.TabStripTabOverlap != this.DefaultTabStripTabOverlap);
		}
		#endregion
		#region TabStripTabSelectedFont

		/// <summary>
		/// <para>Gets or sets the <see cref="Font"/> to use when drawing the selected tab of a TabStrip.</para>
		/// </summary>
		/// <value>The <see cref="Font"/> to use when drawing the selected tab of a TabStrip.</value>
		[Category("Appearance")]
		[Description("The Font to use when drawing the selected tab of a TabStrip.")]
		public virtual Font TabStripTabSelectedFont {
			get { return _tabStripTabSelectedFont; }
			set {
				// Null is refused, so after construction both fonts are always set, the font
				// fallback in ResolveFont always finds a value, and the ShouldSerialize checks can
				// call Equals safely.
				if ((value == null))
					throw new ArgumentNullException();
				// The stored field is null only until the first reset in the constructor, so the
				// null test lets that first assignment through.
				if ((_tabStripTabSelectedFont == null) || (!_tabStripTabSelectedFont.Equals(value))) {
					_tabStripTabSelectedFont = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Initialised to null on purpose; the constructor's ResetAll fills it before any read.
		/// </summary>
		private Font _tabStripTabSelectedFont = null;

		/// <summary>
		/// <para>Resets the instance property <see cref="TabStripTabSelectedFont"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetTabStripTabSelectedFont() {
			this.TabStripTabSelectedFont = this.CreateDefaultTabStripTabSelectedFont();
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="TabStripTabSelectedFont"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeTabStripTabSelectedFont() {
			// Fonts are compared with Equals, not by reference, because every call to the factory
			// returns a new Font.
			return !(this.TabStripTabSelectedFont.Equals(this.CreateDefaultTabStripTabSelectedFont()));
		}
		#endregion
		#region TabStripTabTextMargin

		/// <summary>
		/// <para>Gets or sets the margin space that surrounds the text in a tab.</para>
		/// </summary>
		/// <value>The margin space that surrounds the text in a tab.</value>
		[Category("Appearance")]
		[Description("The margin space that surrounds the text in a tab.")]
		public virtual int TabStripTabTextMargin {
			get { return _tabStripTabTextMargin; }
			set {
				if ((_tabStripTabTextMargin != value)) {
					_tabStripTabTextMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para>Resets the instance property <see cref="TabStripTabTextMargin"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetTabStripTabTextMargin() {
			this.TabStripTabTextMargin = this.DefaultTabStripTabTextMargin;
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="TabStripTabTextMargin"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeTabStripTabTextMargin() {
			return (this.TabStripTabTextMargin != this.DefaultTabStripTabTextMargin);
		}
		#endregion
		#region TabStripTabUnselectedFont

		/// <summary>
		/// <para>Gets or sets the <see cref="Font"/> to use when drawing the unselected tab of a TabStrip.</para>
		/// </summary>
		/// <value>The <see cref="Font"/> to use when drawing the unselected tab of a TabStrip.</value>
		[Category("Appearance")]
		[Description("The Font to use when drawing the unselected tab of a TabStrip.")]
		public virtual Font TabStripTabUnselectedFont {
			get { return _tabStripTabUnselectedFont; }
			set {
				if ((value == null))
					throw new ArgumentNullException();
				if ((_tabStripTabUnselectedFont == null) || (!_tabStripTabUnselectedFont.Equals(value))) {
					_tabStripTabUnselectedFont = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		private Font _tabStripTabUnselectedFont = null;

		/// <summary>
		/// <para>Resets the instance property <see cref="TabStripTabUnselectedFont"/>.</para>
		/// </summary>
		/// <remarks>This method will reset the instance property by setting the value to the default value, which is contained in the corresponding static property.</remarks>
		public virtual void ResetTabStripTabUnselectedFont() {
			this.TabStripTabUnselectedFont = this.CreateDefaultTabStripTabUnselectedFont();
		}

		/// <summary>
		/// <para>Gets a value indicated whether the instance property <see cref="TabStripTabUnselectedFont"/> should be serialized.</para>
		/// </summary>
		/// <returns><b>true</b> if the instance property should be serialized; otherwise, <b>false</b>.</returns>
		/// <remarks>
		///   <para>This method will indicate the property value should be serialized if it doesn't equal the default value, which is contained in the corresponding static property.</para>
		/// </remarks>
		public virtual bool ShouldSerializeTabStripTabUnselectedFont() {
			return !(this.TabStripTabUnselectedFont.Equals(this.CreateDefaultTabStripTabUnselectedFont()));
		}
		#endregion
		#region OnSystemUserPreferenceColorChanged

		/// <summary>
		/// Called when the operating system colors are changed.
		/// </summary>
		protected override void OnSystemUserPreferenceColorChanged() {
			base.OnSystemUserPreferenceColorChanged();

			// Only reset when enabled, and then with force, so any values set in code or the
			// designer are replaced by the defaults.
			if (this.ResetAllPropertiesOnSystemColorChange)
				this.ResetAll(true);
		}

		/// <summary>
		/// Resets the properties.
		/// </summary>
		/// <param name="force"><b>true</b> to force; otherwise <b>false</b>.</param>
		protected virtual void ResetAll(bool force) {
			// Without force, only properties that differ from their defaults are reset, so
			// unchanged properties raise no change notification. Any property added later needs a
			// line here too.
			if (force || this.ShouldSerializeAreImagesVisible())
				this.ResetAreImagesVisible();
			if ((force || this.ShouldSerializeCanAutoScaleImages()))
				this.ResetCanAutoScaleImages();
			if ((force || this.ShouldSerializeTabStripButtonSize()))
				this.ResetTabStripButtonSize();
			if ((force || this.ShouldSerializeTabStripPageMargin()))
				this.ResetTabStripPageMargin();
			if ((force || this.ShouldSerializeTabStripTabImageMargin()))
				this.ResetTabStripTabImageMargin();
			if ((force || this.ShouldSerializeTabStripTabIndent()))
				this.ResetTabStripTabIndent();
			if ((force || this.ShouldSerializeTabStripTabInnerMargin()))
				this.ResetTabStripTabInnerMargin();
			if ((force || this.ShouldSerializeTabStripTabOuterMargin()))
				this.ResetTabStripTabOuterMargin();
			if ((force || this.ShouldSerializeTabStripTabOverlap()))
				this.ResetTabStripTabOverlap();
			if ((force || this.ShouldSerializeTabStripTabSelectedFont()))
				this.ResetTabStripTabSelectedFont();
			if ((force || this.ShouldSerializeTabStripTabTextMargin()))
				this.ResetTabStripTabTextMargin();
			if ((force || this.ShouldSerializeTabStripTabUnselectedFont()))
				this.ResetTabStripTabUnselectedFont();
		}
		#endregion
		#endregion
	}
}
