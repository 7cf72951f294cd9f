using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>Represents a label panel in a status bar.</summary>
	public class StatusBarLabelPanel : StatusBarPanel, IImageListProvider
	{
		/// <summary>
		/// True only while this panel is registered with ImageAnimator; AnimateImage is the single
		/// place that changes it, so registration and flag stay paired.
		/// </summary>
		private bool isAnimatingImage;

		private bool enabled;

		private Color foreColor;

		private HorizontalAlignment alignment;

		private Image image;

		private int imageIndex;

		private StatusBarPanelImageLayoutStyle imageLayoutStyle;

		private bool imageSizeToFit;

		private string text;

		private StringTrimming textTrimming;

		private bool isLink;

		private StatusBarLabelPanelLinkBehavior linkBehavior;

		private bool linkVisited;

		/// <summary>Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarLabelPanel" /> class.</summary>
		public StatusBarLabelPanel()
		{
			this.enabled = true;
			this.foreColor = Color.Empty;
			this.imageIndex = -1;
			this.imageSizeToFit = true;
			this.textTrimming = StringTrimming.Character;
		}

		/// <summary>Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarLabelPanel" /> class.</summary>
		/// <param name="key">The key of the panel.</param>
		/// <param name="width">The width of the panel.</param>
		/// <param name="text">The text of the panel.</param>
		public StatusBarLabelPanel(string key, int width, string text) : this()
		{
			base.Key = key;
			base.Width = width;
			this.text = text;
		}

		/// <summary>Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarLabelPanel" /> class.</summary>
		/// <param name="key">The key of the panel.</param>
		/// <param name="width">The width of the panel.</param>
		/// <param name="text">The text of the panel.</param>
		/// <param name="autoSize">The auto size style to apply to the panel.</param>
		public StatusBarLabelPanel(string key, int width, string text, StatusBarPanelAutoSize autoSize) : this(key, width, text)
		{
			base.AutoSize = autoSize;
		}

		/// <summary>Gets a value indicating whether the panel is enabled.</summary>
		/// <value><c>true</c> if the panel is enabled; otherwise, <c>false</c>.</value>
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Whether the panel is enabled.")]
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				if (this.enabled == value)
				{
					return;
				}
				this.enabled = value;
				StatusBar statusBar = base.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
			}
		}

		/// <summary>Gets or sets the <see cref="T:System.Drawing.Color" /> to use for drawing the text.</summary>
		/// <value>The <see cref="T:System.Drawing.Color" /> to use for drawing the text.</value>
		[Category("Appearance")]
		[Description("The Color to use for drawing the text.")]
		public Color ForeColor
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				if (this.foreColor == value)
				{
					return;
				}
				this.foreColor = value;
				StatusBar statusBar = base.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
			}
		}

		/// <summary>Gets the cursor that appears when the mouse moves over the element.</summary>
		/// <param name="point">The <see cref="T:System.Drawing.Point" /> to return the cursor for.</param>
		/// <returns>The cursor that is displayed when the mouse pointer is on the panel.</returns>
		public override Cursor GetCursor(Point point)
		{
			if (this.isLink)
			{
				if (this.enabled)
				{
					return Cursors.Hand;
				}
			}
			return null;
		}

		/// <summary>Gets or sets the <see cref="T:System.Drawing.ContentAlignment" /> of the text displayed in the panel.</summary>
		/// <value>The <see cref="T:System.Windows.Forms.HorizontalAlignment" /> of the text displayed in the panel.</value>
		[Category("Appearance")]
		[DefaultValue(HorizontalAlignment.Left)]
		[Description("The horizontal alignment of text in the panel.")]
		public HorizontalAlignment HorizontalAlignment
		{
			get
			{
				return this.alignment;
			}
			set
			{
				if (this.alignment == value)
				{
					return;
				}
				this.alignment = value;
				base.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
			}
		}

		/// <summary>Gets or sets the image for the panel.</summary>
		/// <value>An <see cref="T:System.Drawing.Image" /> that represents the image for the panel.</value>
		[Category("Appearance")]
		[DefaultValue((string)null)]
		[Description("The image for the panel.")]
		[Editor("QuaneniaSoftware.Products.Shared.Design.Editors.ImageEditor, QuaneniaSoftware.Shared.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
		public Image Image
		{
			get
			{
				return this.image;
			}
			set
			{
				if (this.image == value)
				{
					return;
				}
				// Stops animation of the old image before the field is replaced, because
				// AnimateImage unregisters whatever image the field holds; swapping first would
				// leave the old image registered and unregister nothing.
				this.AnimateImage(false);
				this.image = value;
				StatusBar statusBar = base.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.RepaintAndMeasure);
			}
		}

		/// <summary>Gets or sets the index of the image from the specified ImageList that is displayed on the panel.</summary>
		/// <value>The index of the image displayed on the panel.</value>
		[Category("Appearance")]
		[DefaultValue(-1)]
		[Description("The index of an image within an ImageList to be displayed.")]
		[Editor("QuaneniaSoftware.Products.Shared.Design.Editors.ImageIndexEditor, QuaneniaSoftware.Shared.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
		[ImageIndex]
		[TypeConverter(typeof(ImageIndexConverter))]
		public int ImageIndex
		{
			get
			{
				return this.imageIndex;
			}
			set
			{
				if (this.imageIndex == value)
				{
					return;
				}
				this.imageIndex = value;
				StatusBar statusBar = base.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.RepaintAndMeasure);
			}
		}

		/// <summary>Gets or sets the layout style of the panel's image.</summary>
		/// <value>One of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanelImageLayoutStyle" /> values. The default value is <see cref="F:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanelImageLayoutStyle.ImageBeforeText" />.</value>
		[Category("Appearance")]
		[DefaultValue(StatusBarPanelImageLayoutStyle.ImageBeforeText)]
		[Description("The layout style of the panel's image in relation to the text.")]
		public StatusBarPanelImageLayoutStyle ImageLayoutStyle
		{
			get
			{
				return this.imageLayoutStyle;
			}
			set
			{
				if (this.imageLayoutStyle == value)
				{
					return;
				}
				this.imageLayoutStyle = value;
				StatusBar statusBar = base.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.RepaintAndMeasure);
			}
		}

		/// <summary>Gets or sets whether the image is sized to fit in the panel.</summary>
		/// <value>
		///   <c>true</c> if the image is sized to fit in the panel; otherwise, <c>false</c>.</value>
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Whether the panel's image should be sized to fit in the panel.")]
		public bool ImageSizeToFit
		{
			get
			{
				return this.imageSizeToFit;
			}
			set
			{
				if (this.imageSizeToFit == value)
				{
					return;
				}
				this.imageSizeToFit = value;
				StatusBar statusBar = base.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.RepaintAndMeasure);
			}
		}

		/// <summary>Gets a value indicating whether the element is invalidated on mouse events.</summary>
		/// <value><c>true</c> if the element is invalidated on mouse events; otherwise, <c>false</c>.</value>
		protected override bool InvalidateOnMouseEvents
		{
			get
			{
				return this.isLink;
			}
		}

		/// <summary>Gets or sets whether the panel is a link.</summary>
		/// <value><c>true</c> if the panel is a link; otherwise, <c>false</c>.</value>
		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("Whether the panel is a link.")]
		public bool IsLink
		{
			get
			{
				return this.isLink;
			}
			set
			{
				if (this.isLink == value)
				{
					return;
				}
				this.isLink = value;
				StatusBar statusBar = base.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
			}
		}

		/// <summary>Gets or sets the link behavior.</summary>
		/// <value>The link behavior.</value>
		[Category("Appearance")]
		[DefaultValue(StatusBarLabelPanelLinkBehavior.AlwaysUnderline)]
		[Description("The link behavior.")]
		public StatusBarLabelPanelLinkBehavior LinkBehavior
		{
			get
			{
				return this.linkBehavior;
			}
			set
			{
				if (this.linkBehavior == value)
				{
					return;
				}
				this.linkBehavior = value;
				StatusBar statusBar = base.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
			}
		}

		/// <summary>Gets or sets whether the link has been visited.</summary>
		/// <value><c>true</c> if the link has been visited; otherwise, <c>false</c>.</value>
		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("Whether the link has been visited.")]
		public bool LinkVisited
		{
			get
			{
				return this.linkVisited;
			}
			set
			{
				if (this.linkVisited == value)
				{
					return;
				}
				this.linkVisited = value;
				StatusBar statusBar = base.StatusBar;
				if (statusBar == null)
				{
					return;
				}
				statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
			}
		}

		/// <summary>Measures the size of the panel.</summary>
		/// <param name="g">The <see cref="T:System.Drawing.Graphics" /> to use to draw with.</param>
		/// <param name="availableSize">The available size for the panel.</param>
		/// <returns>The size of the panel.</returns>
		protected override System.Drawing.Size MeasureOverride(Graphics g, System.Drawing.Size availableSize)
		{
			SizeF dpiScaleFactor = base.DpiScaleFactor;
			System.Drawing.Size empty = new System.Drawing.Size(0, 0);
			StatusBar statusBar = base.StatusBar;
			if (this.text != null && statusBar != null)
			{
				using (StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, this.textTrimming, false, false))
				{
					using (Font font = DpiHelper.AutoScaleFont(statusBar.RendererResolved.StatusBarPanelDefaultFont, dpiScaleFactor))
					{
						// Row height comes from measuring a fixed sample string, not the panel
						// text, so the height stays the same whatever text is shown.
						int height = DrawingHelper.MeasureString(g, ResourceStrings.GetString(15608), font, stringFormat).Height;
						empty.Height = DpiHelper.ScaleInt32(this.Padding.Vertical, dpiScaleFactor) + height;
						// One extra pixel is added to the measured text width, so the measured
						// width is never exactly the text width.
						int width = DrawingHelper.MeasureString(g, this.text, font, stringFormat).Width + 1;
						empty.Width += width;
					}
				}
			}
			Image image = this.GetImage();
			if (image != null)
			{
				System.Drawing.Size scaledImageSize = DpiHelper.GetScaledImageSize(image, dpiScaleFactor);
				if (this.imageSizeToFit && statusBar != null)
				{
					// With size-to-fit on, the renderer's default image size replaces the image's
					// own size, so a 48x48 image in a 16x16 slot measures as 16x16 scaled by DPI.
					scaledImageSize = DpiHelper.ScaleSize(statusBar.RendererResolved.StatusBarPanelImageDefaultSize, dpiScaleFactor);
				}
				empty.Width += scaledImageSize.Width;
				// The height is the larger of the text row and the image plus vertical padding, so
				// a tall image can grow the panel past the text height.
				empty.Height = Math.Max(empty.Height, DpiHelper.ScaleInt32(this.Padding.Vertical, dpiScaleFactor) + scaledImageSize.Height);
				// The image-text margin is only added when there is text, so an image-only panel
				// has no trailing gap.
				if (this.text != null && statusBar != null)
				{
					empty.Width += DpiHelper.ScaleInt32(statusBar.RendererResolved.StatusBarPanelImageTextMargin, dpiScaleFactor);
				}
			}
			// Without auto-size the measured content width is discarded and the stored width is
			// used, still floored at MinimumWidth.
			if (this.AutoSize == StatusBarPanelAutoSize.None)
			{
				empty.Width = Math.Max(this.MinimumWidth, this.Width);
			}
			else
			{
				// Auto-sized width is content plus scaled horizontal padding, floored at
				// MinimumWidth; for example content 80, padding 5+5 at 1.0 scale and minimum 10
				// gives 90.
				empty.Width = Math.Max(this.MinimumWidth, DpiHelper.ScaleInt32(this.Padding.Horizontal, dpiScaleFactor) + empty.Width);
			}
			return empty;
		}

		/// <summary>The event handler for the Image animating.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
		private void OnAnimateImage(object sender, EventArgs e)
		{
			// ImageAnimator raises this from its own thread, so the handler must not touch the
			// control directly.
			StatusBar statusBar = base.StatusBar;
			if (statusBar != null && statusBar.Visible)
			{
				// The call is marshalled onto the UI thread when a handle exists; BeginInvoke is
				// used so the animator thread never waits on the UI thread.
				if (statusBar.IsHandleCreated && statusBar.InvokeRequired)
				{
					object[] objArray = new object[] { sender, e };
					statusBar.BeginInvoke(new EventHandler(this.OnAnimateImage), objArray);
					return;
				}
				base.Invalidate();
				return;
			}
			// Reached when the panel has no bar or the bar is hidden; animation stops, and the
			// next render restarts it through UpdateImageAnimation.
			this.AnimateImage(false);
		}

		/// <summary>Called when the rendering of the element begins.</summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			if (this.image != null)
			{
				// Animation is switched on lazily during rendering, so an image that is never
				// painted is never registered.
				this.UpdateImageAnimation();
				if (this.isAnimatingImage)
				{
					// Advances the frame only while registered; UpdateFrames affects only images
					// passed to Animate.
					ImageAnimator.UpdateFrames(this.image);
				}
			}
			StatusBar statusBar = base.StatusBar;
			if (statusBar == null)
			{
				return;
			}
			statusBar.RendererResolved.DrawStatusBarLabelPanel(e, base.Bounds, this);
		}

		/// <summary>Starts or stops the image animation depending on the current state of the panel.</summary>
		private void UpdateImageAnimation()
		{
			StatusBar statusBar = base.StatusBar;
			// Animation runs only for a visible panel with an animatable image, inside a bar that
			// is live, not in design mode and not disposed; any false condition stops it.
			this.AnimateImage(this.Visible && this.image != null && ImageAnimator.CanAnimate(this.image) && statusBar != null && !statusBar.DesignModeInternal && !statusBar.IsDisposed);
		}

		/// <summary>Animates the image.</summary>
		/// <param name="animate"><c>true</c> to animate the image.</param>
		private void AnimateImage(bool animate)
		{
			// Skipping calls that would not change the state keeps each Animate matched by exactly
			// one StopAnimate.
			if (this.isAnimatingImage != animate)
			{
				if (this.image != null)
				{
					if (!animate)
					{
						// StopAnimate is given a new delegate to the same method; delegate
						// equality matches on target and method, so it removes the handler added
						// earlier.
						ImageAnimator.StopAnimate(this.image, new EventHandler(this.OnAnimateImage));
					}
					else
					{
						ImageAnimator.Animate(this.image, new EventHandler(this.OnAnimateImage));
					}
				}
				// The flag changes even with no image, so setting Image to null leaves the flag
				// false.
				this.isAnimatingImage = animate;
			}
		}

		/// <summary>Gets or sets the text of the panel.</summary>
		/// <value>A <see cref="T:System.String" /> containing the text that is currently assigned to the panel.</value>
		[Category("Appearance")]
		[DefaultValue((string)null)]
		[Description("The text to display in the panel.")]
		[Localizable(true)]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				if (this.text == value)
				{
					return;
				}
				this.text = value;
				StatusBar statusBar = base.StatusBar;
				if (statusBar != null)
				{
					// Only content-sized panels need a full re-measure of the bar when text
					// changes; other panels keep their width and are only repainted.
					if (this.AutoSize == StatusBarPanelAutoSize.Contents)
					{
						statusBar.Invalidate(InvalidationLevels.All, InvalidationTypes.RepaintAndMeasure);
					}
					else
					{
						base.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
					}
					// Refresh paints at once instead of waiting for the next paint message.
					statusBar.Refresh();
					return;
				}
				base.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
			}
		}

		/// <summary>Gets or sets the <see cref="T:System.Drawing.StringTrimming" /> to use for text in the panel.</summary>
		/// <value>The <see cref="T:System.Drawing.StringTrimming" /> to use for text in the panel.</value>
		[Category("Appearance")]
		[DefaultValue(StringTrimming.Character)]
		[Description("The StringTrimming to use for text in the panel.")]
		public StringTrimming TextTrimming
		{
			get
			{
				return this.textTrimming;
			}
			set
			{
				if (this.textTrimming == value)
				{
					return;
				}
				this.textTrimming = value;
				base.Invalidate(InvalidationLevels.All, InvalidationTypes.Repaint);
			}
		}

		/// <summary>Gets the image to display in the panel.</summary>
		/// <returns>The <see cref="T:System.Drawing.Image" /> to display, or <c>null</c> if there is none.</returns>
		internal Image GetImage()
		{
			// An explicit Image takes priority over ImageIndex.
			if (this.image != null)
			{
				return this.image;
			}
			ImageList imageList = ((IImageListProvider)this).GetImageList(this, null);
			// An out-of-range index, including the default -1, or a missing ImageList gives null
			// instead of throwing.
			if (imageList != null && this.imageIndex >= 0 && this.imageIndex < imageList.Images.Count)
			{
				return imageList.Images[this.imageIndex];
			}
			return null;
		}

		/// <summary>
		/// The image list always comes from the owning status bar, so a detached panel resolves no
		/// indexed image.
		/// </summary>
		ImageList IImageListProvider.GetImageList(object requestor, object context)
		{
			StatusBar statusBar = base.StatusBar;
			if (statusBar == null)
			{
				return null;
			}
			return statusBar.ImageList;
		}

		/// <summary>Releases the unmanaged resources used by the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarLabelPanel" /> and optionally releases the managed resources.</summary>
		/// <param name="disposing">
		///   <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unregisters from ImageAnimator so it holds no handler pointing back at a
				// disposed panel.
				this.AnimateImage(false);
			}
			base.Dispose(disposing);
		}

		/// <summary>Returns whether the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarLabelPanel.ForeColor" /> property should be persisted.</summary>
		/// <returns>
		///   <c>true</c> if the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarLabelPanel.ForeColor" /> property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeForeColor()
		{
			// Color.Empty means no override, so the renderer's color applies and nothing is
			// persisted.
			return this.ForeColor != Color.Empty;
		}

		/// <summary>Resets the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarLabelPanel.ForeColor" /> property to its default value.</summary>
		public virtual void ResetForeColor()
		{
			this.ForeColor = Color.Empty;
		}
	}
}
