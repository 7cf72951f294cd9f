using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard {
	/// <summary>Provides behavior for rendering the Windows Classic theme for a Wizard control.</summary>
	public class WindowsClassicWizardRenderer : WizardRenderer {
		/// <summary>The BackgroundFill for a WizardButtonContainer.</summary>
		private BackgroundFill wizardButtonContainerDefaultBackgroundFill = null;

		/// <summary>The default BackgroundFill for an exterior page in a Wizard.</summary>
		private BackgroundFill wizardExteriorPageDefaultBackgroundFill = null;

		/// <summary>The default BackgroundFill for an interior page in a Wizard.</summary>
		private BackgroundFill wizardInteriorPageDefaultBackgroundFill = null;

		/// <summary>The default BackgroundFill for a WizardInteriorPageHeader.</summary>
		private BackgroundFill wizardInteriorPageHeaderDefaultBackgroundFill = null;

		/// <summary>The default Image for a WizardInteriorPageHeader.</summary>
		private System.Drawing.Image wizardInteriorPageHeaderDefaultImage = null;

		/// <summary>The Size in which each WizardInteriorPageHeader Image should be drawn.</summary>
		private Size wizardInteriorPageHeaderImageSize;

		/// <summary>Whether to automatically resize each WizardInteriorPageHeader Image to the size specified in the WizardInteriorPageHeaderImageSize property.</summary>
		private bool wizardInteriorPageHeaderImageSizeToFit;

		/// <summary>The Font to use when drawing wizard page captions in an interior page header.</summary>
		private Font wizardPageCaptionFont;

		/// <summary>The foreground color of a wizard page caption in an interior page header.</summary>
		private Color wizardPageCaptionForeColor;

		/// <summary>The offset of a wizard page caption in an interior page header.</summary>
		private int wizardPageCaptionOffset;

		/// <summary>The Font to use when drawing wizard page descriptions in an interior page header.</summary>
		private Font wizardPageDescriptionFont;

		/// <summary>The foreground color of a wizard page description in an interior page header.</summary>
		private Color wizardPageDescriptionForeColor;

		/// <summary>The offset of a wizard page description in an interior page header.</summary>
		private int wizardPageDescriptionOffset;

		/// <summary>The default BackgroundFill for the watermark area of a welcome page in a Wizard.</summary>
		private BackgroundFill wizardWelcomePageWatermarkDefaultBackgroundFill;

		/// <summary>
		/// Initializes a new instance of the <see cref="WindowsClassicWizardRenderer"/> class with the color scheme of the
		/// <see cref="UIRendererManager"/>.
		/// </summary>
		public WindowsClassicWizardRenderer()
			: this(UIRendererManager.ColorScheme) {
		}

		/// <summary>Initializes a new instance of the <see cref="WindowsClassicWizardRenderer" /> class.</summary>
		/// <param name="colorScheme">An <see cref="IWindowsColorScheme" /> that will be associated with the renderer.</param>
		protected WindowsClassicWizardRenderer(IWindowsColorScheme colorScheme)
			: base(colorScheme) {
		}

		/// <summary>Occurs when a property of one of the background fills changes.</summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		private void OnBackgroundFillPropertyChanged(object sender, EventArgs e) {
			// A fill edited in place raises the same renderer change as replacing the fill does,
			// so both lead to the same repaint.
			this.OnPropertyChanged(e);
		}

		/// <summary>The BackgroundFill for a WizardButtonContainer.</summary>
		[Category("Appearance")]
		[Description("The BackgroundFill for a WizardButtonContainer.")]
		[RefreshProperties(RefreshProperties.All)]
		public BackgroundFill WizardButtonContainerDefaultBackgroundFill {
			get {



				return this.wizardButtonContainerDefaultBackgroundFill;
			}
			set {





				// Null is rejected. The drawing code still checks for null, because the field
				// starts out null until a reset assigns it.
				if (value == null) {

					throw new ArgumentNullException();
				}

				// Assigning the same instance again is a no-op, so no change event is raised.
				if (this.wizardButtonContainerDefaultBackgroundFill == value) {
					return;
				}

				// The old fill is unhooked before the new one is hooked. Otherwise, edits to a
				// fill that is no longer used would still raise change events here.
				if (this.wizardButtonContainerDefaultBackgroundFill != null) {

					this.wizardButtonContainerDefaultBackgroundFill.PropertyChanged -= this.OnBackgroundFillPropertyChanged;
				}

				this.wizardButtonContainerDefaultBackgroundFill = value;

				if (this.wizardButtonContainerDefaultBackgroundFill != null) {

					this.wizardButtonContainerDefaultBackgroundFill.PropertyChanged += this.OnBackgroundFillPropertyChanged;
				}

				// Exactly one change is raised for each real replacement.
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>The default BackgroundFill for an exterior page in a Wizard.</summary>
		[Category("Appearance")]
		[Description("The default BackgroundFill for an exterior page in a Wizard.")]
		[RefreshProperties(RefreshProperties.All)]
		public BackgroundFill WizardExteriorPageDefaultBackgroundFill {
			get {



				return this.wizardExteriorPageDefaultBackgroundFill;
			}
			set {





				// Null is rejected. The same instance is ignored, and hooks move from the old fill
				// to the new one, as for the button container fill.
				if (value == null) {

					throw new ArgumentNullException();
				}

				if (this.wizardExteriorPageDefaultBackgroundFill == value) {
					return;
				}

				if (this.wizardExteriorPageDefaultBackgroundFill != null) {

					this.wizardExteriorPageDefaultBackgroundFill.PropertyChanged -= this.OnBackgroundFillPropertyChanged;
				}

				this.wizardExteriorPageDefaultBackgroundFill = value;

				if (this.wizardExteriorPageDefaultBackgroundFill != null) {

					this.wizardExteriorPageDefaultBackgroundFill.PropertyChanged += this.OnBackgroundFillPropertyChanged;
				}

				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>The default BackgroundFill for an interior page in a Wizard.</summary>
		[Category("Appearance")]
		[Description("The default BackgroundFill for an interior page in a Wizard.")]
		[RefreshProperties(RefreshProperties.All)]
		public BackgroundFill WizardInteriorPageDefaultBackgroundFill {
			get {



				return this.wizardInteriorPageDefaultBackgroundFill;
			}
			set {





				// Null is rejected. The same instance is ignored, and hooks move from the old fill
				// to the new one, as for the button container fill.
				if (value == null) {

					throw new ArgumentNullException();
				}

				if (this.wizardInteriorPageDefaultBackgroundFill == value) {
					return;
				}

				if (this.wizardInteriorPageDefaultBackgroundFill != null) {

					this.wizardInteriorPageDefaultBackgroundFill.PropertyChanged -= this.OnBackgroundFillPropertyChanged;
				}

				this.wizardInteriorPageDefaultBackgroundFill = value;

				if (this.wizardInteriorPageDefaultBackgroundFill != null) {

					this.wizardInteriorPageDefaultBackgroundFill.PropertyChanged += this.OnBackgroundFillPropertyChanged;
				}

				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>The default BackgroundFill for a WizardInteriorPageHeader.</summary>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a WizardInteriorPageHeader.")]
		[RefreshProperties(RefreshProperties.All)]
		public BackgroundFill WizardInteriorPageHeaderDefaultBackgroundFill {
			get {



				return this.wizardInteriorPageHeaderDefaultBackgroundFill;
			}
			set {





				// Null is rejected. The same instance is ignored, and hooks move from the old fill
				// to the new one, as for the button container fill.
				if (value == null) {

					throw new ArgumentNullException();
				}

				if (this.wizardInteriorPageHeaderDefaultBackgroundFill == value) {
					return;
				}

				if (this.wizardInteriorPageHeaderDefaultBackgroundFill != null) {

					this.wizardInteriorPageHeaderDefaultBackgroundFill.PropertyChanged -= this.OnBackgroundFillPropertyChanged;
				}

				this.wizardInteriorPageHeaderDefaultBackgroundFill = value;

				if (this.wizardInteriorPageHeaderDefaultBackgroundFill != null) {

					this.wizardInteriorPageHeaderDefaultBackgroundFill.PropertyChanged += this.OnBackgroundFillPropertyChanged;
				}

				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>The default Image for a WizardInteriorPageHeader.</summary>
		[Category("Appearance")]
		[Description("The default Image for a WizardInteriorPageHeader.")]
		[RefreshProperties(RefreshProperties.All)]
		public System.Drawing.Image WizardInteriorPageHeaderDefaultImage {
			get {



				return this.wizardInteriorPageHeaderDefaultImage;
			}
			set {






				// Null is accepted here and means there is no default header image. The comparison
				// is by reference.
				if (this.wizardInteriorPageHeaderDefaultImage != value) {

					this.wizardInteriorPageHeaderDefaultImage = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>The Size in which each WizardInteriorPageHeader Image should be drawn.</summary>
		[Category("Appearance")]
		[Description("The Size in which each WizardInteriorPageHeader Image should be drawn.")]
		[RefreshProperties(RefreshProperties.All)]
		public Size WizardInteriorPageHeaderImageSize {
			get {



				return this.wizardInteriorPageHeaderImageSize;
			}
			set {






				// Size is a value type, so an equal width and height raises no change.
				if (this.wizardInteriorPageHeaderImageSize != value) {

					this.wizardInteriorPageHeaderImageSize = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Whether to automatically resize each WizardInteriorPageHeader Image to the size specified in the WizardInteriorPageHeaderImageSize property.</summary>
		[Category("Appearance")]
		[Description("Whether to automatically resize each WizardInteriorPageHeader Image to the size specified in the WizardInteriorPageHeaderImageSize property.")]
		[RefreshProperties(RefreshProperties.All)]
		public bool WizardInteriorPageHeaderImageSizeToFit {
			get {



				return this.wizardInteriorPageHeaderImageSizeToFit;
			}
			set {





				if (this.wizardInteriorPageHeaderImageSizeToFit != value) {

					this.wizardInteriorPageHeaderImageSizeToFit = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>The Font to use when drawing wizard page captions in an interior page header.</summary>
		[Category("Appearance")]
		[Description("The Font to use when drawing wizard page captions in an interior page header.")]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.All)]
		public virtual Font WizardPageCaptionFont {
			get {



				return this.wizardPageCaptionFont;
			}
			set {





				// Null is rejected. The drawing code scales this font without checking it for
				// null.
				if (value == null) {

					throw new ArgumentNullException();
				}

				// The first assignment finds the field null and always stores the value.
				if (this.wizardPageCaptionFont != null) {

					// Font.Equals compares values. An equal font from a different instance is
					// therefore ignored, and the existing instance is kept.
					if (this.wizardPageCaptionFont.Equals(value)) {
						return;
					}
				}

				this.wizardPageCaptionFont = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>The foreground color of a wizard page caption in an interior page header.</summary>
		[Category("Appearance")]
		[Description("The foreground color of a wizard page caption in an interior page header.")]
		[RefreshProperties(RefreshProperties.All)]
		public Color WizardPageCaptionForeColor {
			get {



				return this.wizardPageCaptionForeColor;
			}
			set {





				if (this.wizardPageCaptionForeColor != value) {

					this.wizardPageCaptionForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>The offset of a wizard page caption in an interior page header.</summary>
		[Category("Appearance")]
		[Description("The offset of a wizard page caption in an interior page header.")]
		[RefreshProperties(RefreshProperties.All)]
		public virtual int WizardPageCaptionOffset {
			get {



				return this.wizardPageCaptionOffset;
			}
			set {






				// Any integer is accepted, including negative values. The value is in logical
				// units and is scaled at draw time.
				if (this.wizardPageCaptionOffset != value) {

					this.wizardPageCaptionOffset = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>The Font to use when drawing wizard page descriptions in an interior page header.</summary>
		[Category("Appearance")]
		[Description("The Font to use when drawing wizard page descriptions in an interior page header.")]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.All)]
		public virtual Font WizardPageDescriptionFont {
			get {



				return this.wizardPageDescriptionFont;
			}
			set {





				// Null is rejected. The same value equality rule applies as for the caption font.
				if (value == null) {

					throw new ArgumentNullException();
				}

				if (this.wizardPageDescriptionFont != null) {

					if (this.wizardPageDescriptionFont.Equals(value)) {
						return;
					}
				}

				this.wizardPageDescriptionFont = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>The foreground color of a wizard page description in an interior page header.</summary>
		[Category("Appearance")]
		[Description("The foreground color of a wizard page description in an interior page header.")]
		[RefreshProperties(RefreshProperties.All)]
		public Color WizardPageDescriptionForeColor {
			get {



				return this.wizardPageDescriptionForeColor;
			}
			set {





				if (this.wizardPageDescriptionForeColor != value) {

					this.wizardPageDescriptionForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>The offset of a wizard page description in an interior page header.</summary>
		[Category("Appearance")]
		[Description("The offset of a wizard page description in an interior page header.")]
		[RefreshProperties(RefreshProperties.All)]
		public virtual int WizardPageDescriptionOffset {
			get {



				return this.wizardPageDescriptionOffset;
			}
			set {






				// Any integer is accepted. The value is in logical units and is scaled at draw
				// time.
				if (this.wizardPageDescriptionOffset != value) {

					this.wizardPageDescriptionOffset = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>The default BackgroundFill for the watermark area of a welcome page in a Wizard.</summary>
		[Category("Appearance")]
		[Description("The default BackgroundFill for the watermark area of a welcome page in a Wizard.")]
		[RefreshProperties(RefreshProperties.All)]
		public BackgroundFill WizardWelcomePageWatermarkDefaultBackgroundFill {
			get {



				return this.wizardWelcomePageWatermarkDefaultBackgroundFill;
			}
			set {





				// Null is rejected. The same instance is ignored, and hooks move from the old fill
				// to the new one, as for the button container fill.
				if (value == null) {

					throw new ArgumentNullException();
				}

				if (this.wizardWelcomePageWatermarkDefaultBackgroundFill == value) {
					return;
				}

				if (this.wizardWelcomePageWatermarkDefaultBackgroundFill != null) {

					this.wizardWelcomePageWatermarkDefaultBackgroundFill.PropertyChanged -= this.OnBackgroundFillPropertyChanged;
				}

				this.wizardWelcomePageWatermarkDefaultBackgroundFill = value;

				if (this.wizardWelcomePageWatermarkDefaultBackgroundFill != null) {

					this.wizardWelcomePageWatermarkDefaultBackgroundFill.PropertyChanged += this.OnBackgroundFillPropertyChanged;
				}

				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>Disposes of the internal resources used by this instance.</summary>
		/// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {



			// Each fill is unhooked so that a fill still used elsewhere stops calling into this
			// renderer and no longer keeps it reachable. The fields are then cleared.
			base.Dispose(disposing);

			if (disposing) {

				if (this.wizardButtonContainerDefaultBackgroundFill != null) {

					this.wizardButtonContainerDefaultBackgroundFill.PropertyChanged -= this.OnBackgroundFillPropertyChanged;
					this.wizardButtonContainerDefaultBackgroundFill = null;
				}

				if (this.wizardExteriorPageDefaultBackgroundFill != null) {

					this.wizardExteriorPageDefaultBackgroundFill.PropertyChanged -= this.OnBackgroundFillPropertyChanged;
					this.wizardExteriorPageDefaultBackgroundFill = null;
				}

				if (this.wizardInteriorPageDefaultBackgroundFill != null) {

					this.wizardInteriorPageDefaultBackgroundFill.PropertyChanged -= this.OnBackgroundFillPropertyChanged;
					this.wizardInteriorPageDefaultBackgroundFill = null;
				}

				if (this.wizardInteriorPageHeaderDefaultBackgroundFill != null) {

					this.wizardInteriorPageHeaderDefaultBackgroundFill.PropertyChanged -= this.OnBackgroundFillPropertyChanged;
					this.wizardInteriorPageHeaderDefaultBackgroundFill = null;
				}

				if (this.wizardWelcomePageWatermarkDefaultBackgroundFill != null) {

					this.wizardWelcomePageWatermarkDefaultBackgroundFill.PropertyChanged -= this.OnBackgroundFillPropertyChanged;
					this.wizardWelcomePageWatermarkDefaultBackgroundFill = null;
				}
			}
		}

		/// <summary>Draws the rendering for the wizard background.</summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the background rendering.</param>
		/// <param name="wizard">The <see cref="Wizard" /> being rendered.</param>
		public override void DrawWizardBackground(PaintEventArgs e, Rectangle bounds, Wizard wizard) {

			// The wizard's own background follows the selected page's fill. If there is no
			// selected page, or the page has no fill, it falls back to the interior page default,
			// not the exterior one.
			BackgroundFill backgroundFill = null;
			WizardPage selectedPage = wizard.SelectedPage;
			if (selectedPage != null) {
				backgroundFill = selectedPage.BackgroundFill;
			}

			if (backgroundFill == null) {
				backgroundFill = this.WizardInteriorPageDefaultBackgroundFill;
			}

			if (backgroundFill != null) {
				backgroundFill.DrawScaled(e.Graphics, bounds, wizard.DpiScaleFactor);
			}
		}

		/// <summary>Draws the rendering for the wizard button container background.</summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the background rendering.</param>
		/// <param name="buttonContainer">The <see cref="WizardButtonContainer" /> being rendered.</param>
		public override void DrawWizardButtonContainerBackground(PaintEventArgs e, Rectangle bounds, WizardButtonContainer buttonContainer) {

			// The button area follows the selected page's button container fill, with the renderer
			// default as the fallback. A null result draws nothing.
			BackgroundFill backgroundFill = null;
			WizardPage selectedPage = buttonContainer.Wizard.SelectedPage;
			if (selectedPage != null) {
				backgroundFill = selectedPage.ButtonContainerBackgroundFill;
			}

			if (backgroundFill == null) {
				backgroundFill = this.WizardButtonContainerDefaultBackgroundFill;
			}

			if (backgroundFill != null) {
				backgroundFill.DrawScaled(e.Graphics, bounds, buttonContainer.DpiScaleFactor);
			}
		}

		/// <summary>Draws the rendering for the wizard exterior page background.</summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the background rendering.</param>
		/// <param name="page">The <see cref="WizardPage" /> being rendered.</param>
		public override void DrawWizardExteriorPageBackground(PaintEventArgs e, Rectangle bounds, WizardPage page) {

			// A page's own fill takes priority. The renderer default is used only when the page
			// has none.
			BackgroundFill backgroundFill = page.BackgroundFill ?? this.WizardExteriorPageDefaultBackgroundFill;

			if (backgroundFill != null) {
				backgroundFill.DrawScaled(e.Graphics, bounds, page.DpiScaleFactor);
			}
		}

		/// <summary>Draws the rendering for the wizard interior page background.</summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the background rendering.</param>
		/// <param name="page">The <see cref="WizardPage" /> being rendered.</param>
		public override void DrawWizardInteriorPageBackground(PaintEventArgs e, Rectangle bounds, WizardPage page) {

			// The bounds are grown outward on every side by the scaled interior page margin, so
			// the fill also covers the margin around the page content. For example, a margin of 10
			// at a scale of 1.5 becomes 15, so a 400×300 rectangle grows to 430×330.
			int scaledInteriorPageMargin = ((IDpiAwareElement)page).ScaleLogicalValue(WizardInteriorPageMargin);
			bounds.Inflate(scaledInteriorPageMargin, scaledInteriorPageMargin);

			BackgroundFill backgroundFill = page.BackgroundFill;
			if (backgroundFill == null) {
				backgroundFill = this.WizardInteriorPageDefaultBackgroundFill;
			}

			if (backgroundFill != null) {
				backgroundFill.DrawScaled(e.Graphics, bounds, page.DpiScaleFactor);
			}
		}

		/// <summary>Draws the rendering for the wizard interior page header background.</summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the background rendering.</param>
		/// <param name="header">The <see cref="WizardInteriorPageHeader" /> being rendered.</param>
		public override void DrawWizardInteriorPageHeaderBackground(PaintEventArgs e, Rectangle bounds, WizardInteriorPageHeader header) {

			// A header that is not attached to a wizard, or a wizard with no selected page, falls
			// back to the renderer's default fill.
			BackgroundFill backgroundFill = header.Wizard?.SelectedPage?.InteriorPageHeaderBackgroundFill
				?? this.WizardInteriorPageHeaderDefaultBackgroundFill;

			if (backgroundFill != null) {
				backgroundFill.DrawScaled(e.Graphics, bounds, header.DpiScaleFactor);
			}
		}

		/// <summary>Draws the rendering for the wizard interior page header foreground.</summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the background rendering.</param>
		/// <param name="header">The <see cref="WizardInteriorPageHeader" /> being rendered.</param>
		public override void DrawWizardInteriorPageHeaderForeground(PaintEventArgs e, Rectangle bounds, WizardInteriorPageHeader header) {

			SizeF dpiScaleFactor = header.DpiScaleFactor;

			WizardPage wizardPage = header.Wizard?.SelectedPage;
			// A page's own header image takes priority over the renderer's default image. Both may
			// be null, in which case no image is drawn.
			System.Drawing.Image headerImage = ((wizardPage != null) ? wizardPage.InteriorPageHeaderImage : null) ?? this.WizardInteriorPageHeaderDefaultImage;

			// The image's own size is used only when size-to-fit is off and an image exists. In
			// every other case the configured WizardInteriorPageHeaderImageSize is used, so the
			// image rectangle is still laid out when there is no image, and the designer outline
			// can be drawn there.
			Size headerImageSize = Size.Empty;
			if ((!WizardInteriorPageHeaderImageSizeToFit) && (headerImage != null)) {
				headerImageSize = headerImage.Size;
			}

			// This also catches an image whose own size is empty. That image then falls back to
			// the configured size instead of taking up no room at all.
			if (headerImageSize.IsEmpty) {
				headerImageSize = WizardInteriorPageHeaderImageSize;
			}

			Size scaledHeaderImageSize = DpiHelper.ScaleSize(headerImageSize, dpiScaleFactor);
			// The image is right-aligned with a 5 logical pixel gap from the right edge and
			// centered vertically. For example, with 500×60 bounds, a 48×48 image and a scale of
			// 1, X = 500 - 48 - 5 = 447 and Y = (60 - 48) / 2 = 6. Both the caption and the
			// description widths are measured back from this left edge, so it must be computed
			// before either text rectangle.
			Rectangle imageBounds = new Rectangle(bounds.Right - scaledHeaderImageSize.Width - DpiHelper.ScaleInt32(5, dpiScaleFactor), bounds.Top + ((bounds.Height - scaledHeaderImageSize.Height) / 2), scaledHeaderImageSize.Width, scaledHeaderImageSize.Height);

			// The caption rectangle starts at a fixed scaled (16, 9), and its height is 1.2 times
			// the scaled font height. Its width runs up to the image less the caption offset and
			// the 5 pixel gap. For example, with the image left at 447, an offset of 16 and a
			// scale of 1, the width is 447 - 16 - 5 = 426. A 15 pixel font height gives (int)(15 +
			// 3) = 18. The offset only narrows the caption; it does not move its left edge.
			using (Font pageCaptionFont = DpiHelper.AutoScaleFont(this.WizardPageCaptionFont, dpiScaleFactor)) {

				// Draw the page caption
				Rectangle pageCaptionBounds = new Rectangle(DpiHelper.ScaleInt32(16, dpiScaleFactor), DpiHelper.ScaleInt32(9, dpiScaleFactor), imageBounds.Left - DpiHelper.ScaleInt32(this.WizardPageCaptionOffset, dpiScaleFactor) - DpiHelper.ScaleInt32(5, dpiScaleFactor), (int)(pageCaptionFont.GetHeight() + (0.2f * pageCaptionFont.GetHeight())));
				// The caption rectangle is computed even with no selected page, because the
				// description layout below depends on its bottom edge.
				if (wizardPage != null) {

					using (StringFormat captionStringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Near, StringTrimming.None, true, false)) {

						DrawingHelper.DrawString(e.Graphics, wizardPage.PageCaption, pageCaptionFont, this.WizardPageCaptionForeColor, pageCaptionBounds, captionStringFormat);
					}
				}

				// Draw the page description
				int scaledDescriptionOffset = DpiHelper.ScaleInt32(this.WizardPageDescriptionOffset, dpiScaleFactor);
				// The description starts 2 scaled pixels above the caption's bottom, so the two
				// rectangles overlap slightly. It is indented by the description offset and
				// extends down to the header's bottom. With a caption bottom of 27, an offset of
				// 32 and a scale of 1, it starts at (32, 25) and is 447 - 32 - 5 = 410 wide.
				Rectangle pageDescriptionBounds = new Rectangle(scaledDescriptionOffset, pageCaptionBounds.Bottom - DpiHelper.ScaleInt32(2, dpiScaleFactor), imageBounds.Left - scaledDescriptionOffset - DpiHelper.ScaleInt32(5, dpiScaleFactor), header.Bounds.Bottom - pageCaptionBounds.Bottom);
				if (wizardPage != null) {

					using (Font pageDescriptionFont = DpiHelper.AutoScaleFont(this.WizardPageDescriptionFont, dpiScaleFactor)) {

						using (StringFormat descriptionStringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Near, StringTrimming.None, true, false)) {

							DrawingHelper.DrawString(e.Graphics, wizardPage.PageDescription, pageDescriptionFont, this.WizardPageDescriptionForeColor, pageDescriptionBounds, descriptionStringFormat);
						}
					}
				}

				if (headerImage != null) {

					// Draw the image
					DrawingHelper.DrawImage(e.Graphics, headerImage, imageBounds.X, imageBounds.Y, imageBounds.Width, imageBounds.Height, 1f, RotateFlipType.RotateNoneFlipNone);
					// Once a real image is drawn, the method ends here, so the dashed placeholder
					// is never drawn on top of it.
					return;
				}
				
				// The dashed outline appears only when there is no header image and IsInDesignModeInternal is
				// true for the wizard.
				if ((header.Wizard != null) && header.Wizard.IsInDesignModeInternal) {

					// Draw the image placeholder in designer
					using (Pen dummyImagePen = new Pen(this.ColorScheme.GetKnownColor(KnownColor.ControlDark))) {

						dummyImagePen.DashStyle = DashStyle.Dash;
						// A one-pixel pen draws a rectangle one pixel wider and taller than the
						// given size. Subtracting 1 keeps the outline inside imageBounds.
						e.Graphics.DrawRectangle(dummyImagePen, imageBounds.Left, imageBounds.Top, imageBounds.Width - 1, imageBounds.Height - 1);
					}
				}
			}
		}

		/// <summary>Draws the rendering for the wizard separator background.</summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the background rendering.</param>
		/// <param name="wizard">The <see cref="Wizard" /> being rendered.</param>
		public override void DrawWizardSeparator(PaintEventArgs e, Rectangle bounds, Wizard wizard) {

			// The whole separator is first filled with ControlDark, and then the lower part is
			// overpainted with ControlLightLight. This gives a two-tone etched line. With a height
			// of 2, the top pixel row stays dark and the bottom row is light.
			SolidColorBackgroundFill.Draw(e.Graphics, bounds, this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.ControlDark));

			// The bounds lose half their height from the top, using integer division. With a
			// height of 1 the amount is 0, so the light fill covers the whole line.
			Rectangle innerBounds = bounds.DeflateSides(Sides.Top, bounds.Height / 2);

			SolidColorBackgroundFill.Draw(e.Graphics, innerBounds, this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.ControlLightLight));
		}

		/// <summary>Draws the rendering for the wizard welcome page background.</summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the background rendering.</param>
		/// <param name="page">The <see cref="WizardWelcomePage" /> being rendered.</param>
		public override void DrawWizardWelcomePageBackground(PaintEventArgs e,  Rectangle bounds,  WizardWelcomePage page) {

			SizeF dpiScaleFactor = page.DpiScaleFactor;

			// The watermark area is filled before the page background. Where the two areas meet,
			// the later fill wins. A page's own fill overrides the renderer default for each area
			// separately.
			BackgroundFill backgroundFill = page.WatermarkBackgroundFill ?? this.WizardWelcomePageWatermarkDefaultBackgroundFill;
			if (backgroundFill != null) {
				backgroundFill.DrawScaled(e.Graphics, page.GetWatermarkBounds(), dpiScaleFactor);
			}
			
			// The rest of the welcome page uses the exterior page fill, not the interior one.
			backgroundFill = page.BackgroundFill ?? this.WizardExteriorPageDefaultBackgroundFill;
			if (backgroundFill != null) {
				backgroundFill.DrawScaled(e.Graphics, page.GetPageBounds(), dpiScaleFactor);
			}

			if (page.WatermarkImage != null) {

				// The image location and size are in logical units and are scaled here. At a scale
				// of 1.5, a 164×314 watermark at (0, 0) is drawn at 246×471.
				Point scaledWatermarkImageLocation = DpiHelper.ScalePoint(page.WatermarkImageLocation, dpiScaleFactor);
				Size scaledWatermarkImageSize = DpiHelper.ScaleSize(page.WatermarkImageSize, dpiScaleFactor);

				// Draw the Watermark Image
				DrawingHelper.DrawImage(e.Graphics, page.WatermarkImage, scaledWatermarkImageLocation.X, scaledWatermarkImageLocation.Y, scaledWatermarkImageSize.Width, scaledWatermarkImageSize.Height, 1f, RotateFlipType.RotateNoneFlipNone);
			}
			else if (page.Wizard.IsInDesignModeInternal) {

				// Draw the watermark image placeholder in designer
				using (Pen placeholderPen = new Pen(this.ColorScheme.GetKnownColor(KnownColor.ControlDark))) {

					placeholderPen.DashStyle = DashStyle.Dash;

					// The placeholder is drawn from the location and size as stored on the page.
					// The -1 keeps the one-pixel outline inside that size.
					e.Graphics.DrawRectangle(placeholderPen, page.WatermarkImageLocation.X, page.WatermarkImageLocation.Y, page.WatermarkImageSize.Width - 1, page.WatermarkImageSize.Height - 1);
				}
			}
		}

		/// <summary>Determines whether two <see cref="WindowsClassicWizardRenderer" /> instances are considered equal.</summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns><c>true</c> if the specified object is considered to be equal to the current instance; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj) {

			WindowsClassicWizardRenderer other = obj as WindowsClassicWizardRenderer;
			if (other == null) {
				return false;
			}

			// Base state is compared first. Then every field is compared: fills and fonts by their
			// Equals, where null matches only null, and sizes, colors, offsets and flags by value.
			if (base.Equals(obj)) {

				if ((this.wizardButtonContainerDefaultBackgroundFill == null) ? (other.wizardButtonContainerDefaultBackgroundFill == null) : this.wizardButtonContainerDefaultBackgroundFill.Equals(other.wizardButtonContainerDefaultBackgroundFill)) {

					if ((this.wizardExteriorPageDefaultBackgroundFill == null) ? (other.wizardExteriorPageDefaultBackgroundFill == null) : this.wizardExteriorPageDefaultBackgroundFill.Equals(other.wizardExteriorPageDefaultBackgroundFill)) {

						if ((this.wizardInteriorPageDefaultBackgroundFill == null) ? (other.wizardInteriorPageDefaultBackgroundFill == null) : this.wizardInteriorPageDefaultBackgroundFill.Equals(other.wizardInteriorPageDefaultBackgroundFill)) {

							if ((this.wizardInteriorPageHeaderDefaultBackgroundFill == null) ? (other.wizardInteriorPageHeaderDefaultBackgroundFill == null) : this.wizardInteriorPageHeaderDefaultBackgroundFill.Equals(other.wizardInteriorPageHeaderDefaultBackgroundFill)) {

								if (((this.wizardInteriorPageHeaderDefaultImage == null) ? (other.wizardInteriorPageHeaderDefaultImage == null) : this.wizardInteriorPageHeaderDefaultImage.Equals(other.wizardInteriorPageHeaderDefaultImage)) && (this.wizardInteriorPageHeaderImageSize == other.wizardInteriorPageHeaderImageSize) && (this.wizardInteriorPageHeaderImageSizeToFit == other.wizardInteriorPageHeaderImageSizeToFit)) {

									if (((this.wizardPageCaptionFont == null) ? (other.wizardPageCaptionFont == null) : this.wizardPageCaptionFont.Equals(other.wizardPageCaptionFont)) && (this.wizardPageCaptionForeColor == other.wizardPageCaptionForeColor) && (this.wizardPageCaptionOffset == other.wizardPageCaptionOffset)) {

										// The description font is compared on its own. A mismatch
										// here rejects the match before the color and offset are
										// compared.
										if (!((this.wizardPageDescriptionFont == null) ? (other.wizardPageDescriptionFont == null) : this.wizardPageDescriptionFont.Equals(other.wizardPageDescriptionFont))) {
											return false;
										}

										if ((this.wizardPageDescriptionForeColor == other.wizardPageDescriptionForeColor) && (this.wizardPageDescriptionOffset == other.wizardPageDescriptionOffset)) {
											return (this.wizardWelcomePageWatermarkDefaultBackgroundFill == null) ? (other.wizardWelcomePageWatermarkDefaultBackgroundFill == null) : this.wizardWelcomePageWatermarkDefaultBackgroundFill.Equals(other.wizardWelcomePageWatermarkDefaultBackgroundFill);
										}
									}
								}
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>Serves as a hash function for a particular type.</summary>
		/// <returns>A hash code for the current Object.</returns>
		public override int GetHashCode() {
			// Only base state contributes to the hash. None of the fields compared in Equals are
			// used.
			return base.GetHashCode();
		}

		/// <summary>Resets all persisted properties to their default values.</summary>
		/// <param name="force"><c>true</c> to force the reset; <c>false</c> to reset only the properties whose <c>ShouldSerialize</c> method returns <c>false</c>.</param>
		protected override void ResetAll(bool force) {

			// Base properties are reset first. Then each property here is reset either when forced
			// or when it is already at its default. This reapplies defaults built from the current
			// ColorScheme while leaving customized values alone.
			base.ResetAll(force);

			if (force || !this.ShouldSerializeWizardButtonContainerDefaultBackgroundFill()) {
				this.ResetWizardButtonContainerDefaultBackgroundFill();
			}

			if (force || !this.ShouldSerializeWizardExteriorPageDefaultBackgroundFill()) {
				this.ResetWizardExteriorPageDefaultBackgroundFill();
			}

			if (force || !this.ShouldSerializeWizardInteriorPageDefaultBackgroundFill()) {
				this.ResetWizardInteriorPageDefaultBackgroundFill();
			}

			if (force || !this.ShouldSerializeWizardInteriorPageHeaderDefaultBackgroundFill()) {
				this.ResetWizardInteriorPageHeaderDefaultBackgroundFill();
			}

			if (force || !this.ShouldSerializeWizardInteriorPageHeaderDefaultImage()) {
				this.ResetWizardInteriorPageHeaderDefaultImage();
			}

			if (force || !this.ShouldSerializeWizardInteriorPageHeaderImageSize()) {
				this.ResetWizardInteriorPageHeaderImageSize();
			}

			if (force || !this.ShouldSerializeWizardInteriorPageHeaderImageSizeToFit()) {
				this.ResetWizardInteriorPageHeaderImageSizeToFit();
			}

			if (force || !this.ShouldSerializeWizardPageCaptionFont()) {
				this.ResetWizardPageCaptionFont();
			}

			if (force || !this.ShouldSerializeWizardPageCaptionForeColor()) {
				this.ResetWizardPageCaptionForeColor();
			}

			if (force || !this.ShouldSerializeWizardPageCaptionOffset()) {
				this.ResetWizardPageCaptionOffset();
			}

			if (force || !this.ShouldSerializeWizardPageDescriptionFont()) {
				this.ResetWizardPageDescriptionFont();
			}

			if (force || !this.ShouldSerializeWizardPageDescriptionForeColor()) {
				this.ResetWizardPageDescriptionForeColor();
			}

			if (force || !this.ShouldSerializeWizardPageDescriptionOffset()) {
				this.ResetWizardPageDescriptionOffset();
			}

			if (force || !this.ShouldSerializeWizardWelcomePageWatermarkDefaultBackgroundFill()) {
				this.ResetWizardWelcomePageWatermarkDefaultBackgroundFill();
			}
		}

		/// <summary>Resets the <c>WizardButtonContainerDefaultBackgroundFill</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardButtonContainerDefaultBackgroundFill() {
			this.WizardButtonContainerDefaultBackgroundFill = new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Control));
		}

		/// <summary>Returns a value indicating whether the <c>WizardButtonContainerDefaultBackgroundFill</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardButtonContainerDefaultBackgroundFill() {

			// A null fill counts as non-default, so it is serialized. The comparison builds a
			// fresh default fill each time and relies on value equality of fills.
			if (this.WizardButtonContainerDefaultBackgroundFill != null) {
				return !this.WizardButtonContainerDefaultBackgroundFill.Equals(new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Control)));
			}

			return true;
		}

		/// <summary>Resets the <c>WizardExteriorPageDefaultBackgroundFill</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardExteriorPageDefaultBackgroundFill() {
			this.WizardExteriorPageDefaultBackgroundFill = new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Window));
		}

		/// <summary>Returns a value indicating whether the <c>WizardExteriorPageDefaultBackgroundFill</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardExteriorPageDefaultBackgroundFill() {

			// A null fill counts as non-default. The default is a solid Window color fill taken
			// from the current color scheme.
			if (this.WizardExteriorPageDefaultBackgroundFill != null) {
				return !this.WizardExteriorPageDefaultBackgroundFill.Equals(new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Window)));
			}

			return true;
		}

		/// <summary>Resets the <c>WizardInteriorPageDefaultBackgroundFill</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardInteriorPageDefaultBackgroundFill() {
			this.WizardInteriorPageDefaultBackgroundFill = new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Control));
		}

		/// <summary>Returns a value indicating whether the <c>WizardInteriorPageDefaultBackgroundFill</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardInteriorPageDefaultBackgroundFill() {

			// A null fill counts as non-default. The default is a solid Control color fill, the
			// same default the wizard background falls back to.
			if (this.WizardInteriorPageDefaultBackgroundFill != null) {
				return !this.WizardInteriorPageDefaultBackgroundFill.Equals(new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Control)));
			}

			return true;
		}

		/// <summary>Resets the <c>WizardInteriorPageHeaderDefaultBackgroundFill</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardInteriorPageHeaderDefaultBackgroundFill() {
			this.WizardInteriorPageHeaderDefaultBackgroundFill = new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Window));
		}

		/// <summary>Returns a value indicating whether the <c>WizardInteriorPageHeaderDefaultBackgroundFill</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardInteriorPageHeaderDefaultBackgroundFill() {

			// A null fill counts as non-default. The default is a solid Window color fill.
			if (this.WizardInteriorPageHeaderDefaultBackgroundFill != null) {
				return !this.WizardInteriorPageHeaderDefaultBackgroundFill.Equals(new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Window)));
			}

			return true;
		}

		/// <summary>Resets the <c>WizardInteriorPageHeaderDefaultImage</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardInteriorPageHeaderDefaultImage() {
			this.WizardInteriorPageHeaderDefaultImage = null;
		}

		/// <summary>Returns a value indicating whether the <c>WizardInteriorPageHeaderDefaultImage</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardInteriorPageHeaderDefaultImage() {
			// Null is the default, so only an assigned image is serialized.
			return this.WizardInteriorPageHeaderDefaultImage != null;
		}

		/// <summary>Resets the <c>WizardInteriorPageHeaderImageSize</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardInteriorPageHeaderImageSize() {
			// The default drawing size is 48×48 logical pixels, scaled at draw time.
			this.WizardInteriorPageHeaderImageSize = new Size(48, 48);
		}

		/// <summary>Returns a value indicating whether the <c>WizardInteriorPageHeaderImageSize</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardInteriorPageHeaderImageSize() {
			return this.WizardInteriorPageHeaderImageSize != new Size(48, 48);
		}

		/// <summary>Resets the <c>WizardInteriorPageHeaderImageSizeToFit</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardInteriorPageHeaderImageSizeToFit() {
			// Size-to-fit is on by default, so only false is serialized.
			this.WizardInteriorPageHeaderImageSizeToFit = true;
		}

		/// <summary>Returns a value indicating whether the <c>WizardInteriorPageHeaderImageSizeToFit</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardInteriorPageHeaderImageSizeToFit() {
			return !this.WizardInteriorPageHeaderImageSizeToFit;
		}

		/// <summary>Resets the <c>WizardPageCaptionFont</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardPageCaptionFont() {
			// The caption default is 9 point bold, in the same family as the description font.
			this.WizardPageCaptionFont = new Font(QuaneniaSoftware.Internal.ResourceStrings.GetString(22840), 9f, FontStyle.Bold);
		}

		/// <summary>Returns a value indicating whether the <c>WizardPageCaptionFont</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardPageCaptionFont() {
			// This assumes the font has been assigned. Its Equals is a value comparison against a
			// freshly built default.
			return !this.WizardPageCaptionFont.Equals(new Font(QuaneniaSoftware.Internal.ResourceStrings.GetString(22840), 9f, FontStyle.Bold));
		}

		/// <summary>Resets the <c>WizardPageCaptionForeColor</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardPageCaptionForeColor() {
			this.WizardPageCaptionForeColor = this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.ControlText);
		}

		/// <summary>Returns a value indicating whether the <c>WizardPageCaptionForeColor</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardPageCaptionForeColor() {
			// This compares against ControlText from the current color scheme. After a scheme
			// change, a color taken from the old scheme counts as customized.
			return this.WizardPageCaptionForeColor != this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.ControlText);
		}

		/// <summary>Resets the <c>WizardPageCaptionOffset</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardPageCaptionOffset() {
			// The default is 16 logical pixels. It is removed from the caption width before the 5
			// pixel image gap.
			this.WizardPageCaptionOffset = 16;
		}

		/// <summary>Returns a value indicating whether the <c>WizardPageCaptionOffset</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardPageCaptionOffset() {
			return WizardPageCaptionOffset != 16;
		}

		/// <summary>Resets the <c>WizardPageDescriptionFont</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardPageDescriptionFont() {
			// The description default is 9 point regular, in the same family as the caption font.
			this.WizardPageDescriptionFont = new Font(QuaneniaSoftware.Internal.ResourceStrings.GetString(22840), 9f);
		}

		/// <summary>Returns a value indicating whether the <c>WizardPageDescriptionFont</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardPageDescriptionFont() {
			// This assumes the font has been assigned, as with the caption font check.
			return !this.WizardPageDescriptionFont.Equals(new Font(QuaneniaSoftware.Internal.ResourceStrings.GetString(22840), 9f));
		}

		/// <summary>Resets the <c>WizardPageDescriptionForeColor</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardPageDescriptionForeColor() {
			this.WizardPageDescriptionForeColor = this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.ControlText);
		}

		/// <summary>Returns a value indicating whether the <c>WizardPageDescriptionForeColor</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardPageDescriptionForeColor() {
			return this.WizardPageDescriptionForeColor != this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.ControlText);
		}

		/// <summary>Resets the <c>WizardPageDescriptionOffset</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardPageDescriptionOffset() {
			// The default is 32 logical pixels. It is used both as the description's left edge and
			// as the amount removed from its width.
			this.WizardPageDescriptionOffset = 32;
		}

		/// <summary>Returns a value indicating whether the <c>WizardPageDescriptionOffset</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardPageDescriptionOffset() {
			return this.WizardPageDescriptionOffset != 32;
		}

		/// <summary>Resets the <c>WizardWelcomePageWatermarkDefaultBackgroundFill</c> to its default value.</summary>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual void ResetWizardWelcomePageWatermarkDefaultBackgroundFill() {
			this.WizardWelcomePageWatermarkDefaultBackgroundFill = new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Highlight));
		}

		/// <summary>Returns a value indicating whether the <c>WizardWelcomePageWatermarkDefaultBackgroundFill</c> should be serialized.</summary>
		/// <returns><c>true</c> if the property value should be serialized, <c>false</c> otherwise.</returns>
		/// <remarks>This method may be necessary for object initializers to correctly serialize property values. See http://msdn.microsoft.com/en-us/library/aa302339.aspx for additional information. Note that Visual Studio 2005 does not fully support this feature.</remarks>
		public virtual bool ShouldSerializeWizardWelcomePageWatermarkDefaultBackgroundFill() {
			
			// A null fill counts as non-default. The default is a solid Highlight color fill.
			if (this.WizardWelcomePageWatermarkDefaultBackgroundFill != null) {
				return !this.WizardWelcomePageWatermarkDefaultBackgroundFill.Equals(new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(System.Drawing.KnownColor.Highlight)));
			}

			return true;
		}
	}
}
