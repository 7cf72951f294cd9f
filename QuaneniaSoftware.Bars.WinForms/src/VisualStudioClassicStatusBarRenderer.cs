namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using QuaneniaSoftware.UI.WinForms.Controls;
	using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
	using QuaneniaSoftware.UI.WinForms.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;



	/// <summary>
	/// Represents a status bar renderer that draws in the classic Visual Studio style.
	/// </summary>
	public class VisualStudioClassicStatusBarRenderer : StatusBarRenderer {

		// Fields
		private Color statusBarPanelDefaultDisabledForeColor;
		private Color statusBarPanelDefaultForeColor;

		private static VisualStudioClassicStatusBarRenderer defaultInstance;

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudioClassicStatusBarRenderer"/> class.
		/// </summary>
		public VisualStudioClassicStatusBarRenderer() : base(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.VisualStudioClassic)) {
		}
		

		#region Private

		/// <summary>
		/// See base member documentation.
		/// </summary>
		internal override bool DefaultResetAllPropertiesOnSystemColorChange {
			// The panel text defaults come from the colour scheme, so a system colour change
			// should reset them.
			get { return true; }
		}

		/// <summary>
		/// See base member documentation.
		/// </summary>
		internal override QuaneniaSoftware.UI.WinForms.Drawing.Padding DefaultStatusBarPadding {
			// Padding is 0 on the left, 3 at the top, 0 on the right and 1 at the bottom, in the
			// order of this Padding type's constructor.
			get { return new QuaneniaSoftware.UI.WinForms.Drawing.Padding(0, 3, 0, 1); }
		}

		/// <summary>
		/// Gets the default disabled foreground color of statusbar panel text.
		/// </summary>
		internal virtual Color DefaultStatusBarPanelDefaultDisabledForeColor {
			get { return this.ColorScheme.StatusBarPanelDisabledText; }
		}

		/// <summary>
		/// Gets the default foreground color of statusbar panel text.
		/// </summary>
		internal virtual Color DefaultStatusBarPanelDefaultForeColor {
			get { return this.ColorScheme.StatusBarPanelText; }
		}

		/// <summary>
		/// Handles the <see cref="ColorScheme.Changed"/> event.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains event data.</param>
		private void ColorScheme_Changed(Object sender, EventArgs e) => base.OnPropertyChanged(e);

		#endregion

		#region Protected

		/// <summary>
		/// See base member documentation.
		/// </summary>
		public override void DrawStatusBarBackground(PaintEventArgs e, Rectangle bounds, StatusBar statusBar) {
			// Fill the background
			SolidColorBackgroundFill.Draw(e.Graphics, bounds, this.ColorScheme.StatusBarBack);

			// Handle visual style enabled
			if (VisualStyleRenderer.IsSupported) {
				VisualStyleRenderer renderer = this.VisualStyleRenderer;
				renderer.SetParameters(VisualStyleElement.Status.Bar.Normal);
				renderer.DrawBackground(e.Graphics, bounds);
			}
		}

		/// <summary>
		/// See base member documentation.
		/// </summary>
		public override void DrawStatusBarGripper(PaintEventArgs e, Rectangle bounds, StatusBar statusBar) {
			bool isRightToLeft = statusBar.IsRightToLeft;
		
			// Determine grip bounds
			Size gripSize = ((IDpiAwareElement)statusBar).ScaleLogicalValue(new Size(2, 2));
			int offset = ((IDpiAwareElement)statusBar).ScaleLogicalValue(1);
			int padding = ((IDpiAwareElement)statusBar).ScaleLogicalValue(1);
			Size rectangleSize = new Size(gripSize.Width + offset, gripSize.Height + offset);

			// Iterate through grip columns
			int y = bounds.Bottom - rectangleSize.Height - padding;
			Color darkColor = this.ColorScheme.StatusBarGripperDark;
			Color lightColor = this.ColorScheme.StatusBarGripperLight;
			void DrawDecoration(int x, int y) {
				// The light square is drawn first so that the dark square overlaps it. Only the
				// light square's bottom-right edge stays visible.
				SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(x + offset, y + offset, gripSize.Width, gripSize.Height), lightColor);
				SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(x, y, gripSize.Width, gripSize.Height), darkColor);
			}
			// The right-to-left branch mirrors the layout into the bottom-left corner. It steps
			// rightwards where the other branch steps leftwards.
			if (isRightToLeft) {
				// Column 1
				int x = bounds.Left + padding;
				DrawDecoration(x, y);
	
				// Column 2
				x += rectangleSize.Width + padding;
				DrawDecoration(x, y);
	
				// Column 3
				x += rectangleSize.Width + padding;
				DrawDecoration(x, y);
	
				// Column 2
				x -= rectangleSize.Width + padding;
				y -= rectangleSize.Height + padding;
				DrawDecoration(x, y);
	
				// Column 1
				x -= rectangleSize.Width + padding;
				DrawDecoration(x, y);
				y -= rectangleSize.Height + padding;
				DrawDecoration(x, y);
				return;
			}
			
			// Column 1
			int x2 = bounds.Right - rectangleSize.Width - padding;
			DrawDecoration(x2, y);
	

			// Column 2
			x2 -= rectangleSize.Width + padding;
			DrawDecoration(x2, y);
	
			// Column 3
			x2 -= rectangleSize.Width + padding;
			DrawDecoration(x2, y);
	
			// Column 2
			x2 += rectangleSize.Width + padding;
			y -= rectangleSize.Height + padding;
			DrawDecoration(x2, y);
	
			// Column 1
			x2 += rectangleSize.Width + padding;
			DrawDecoration(x2, y);
			y -= rectangleSize.Height + padding;
			DrawDecoration(x2, y);
		}

		/// <summary>
		/// See base member documentation.
		/// </summary>
		public override void DrawStatusBarLabelPanel(PaintEventArgs e, Rectangle bounds, StatusBarLabelPanel panel) {
			bool isRightToLeft = panel.IsRightToLeft;
			var scaleFactor = panel.DpiScaleFactor;
			var padding = DpiHelper.ScalePadding(panel.Padding, scaleFactor);
	
			// Draw background
			if (panel.BackgroundFill != null)
				panel.BackgroundFill.Draw(e.Graphics, bounds);
	
			// Calculate the padded bounds
			Rectangle paddedBounds = new Rectangle(bounds.Left + padding.Left, bounds.Top + padding.Top, bounds.Width - padding.Horizontal, bounds.Height - padding.Vertical);
	
			// Draw image
			Image image = panel.GetImage();
			if (image != null) {
				Size size =  panel.ImageSizeToFit ? DpiHelper.ScaleSize(StatusBarPanelImageDefaultSize, scaleFactor) : DpiHelper.GetScaledImageSize(image, scaleFactor);
				int imageAndMarginWidth = size.Width + DpiHelper.ScaleInt32(StatusBarPanelImageTextMargin, scaleFactor);
				// The image is centred vertically in the padded area. With an image taller than
				// that area, y falls above the padded top.
				int y = paddedBounds.Top + (paddedBounds.Height - size.Height) / 2;

				bool drawImageBeforeText = panel.ImageLayoutStyle == StatusBarPanelImageLayoutStyle.ImageBeforeText;
				// In right-to-left layout the image placement is mirrored, so ImageBeforeText puts
				// the image on the right.
				if (isRightToLeft)
					drawImageBeforeText = !drawImageBeforeText;
				int x;
				if (drawImageBeforeText) {
					x = paddedBounds.Left;
					paddedBounds.X += imageAndMarginWidth;
					paddedBounds.Width -= imageAndMarginWidth;
				}
				else {
					x = paddedBounds.Right - size.Width;
					// The text area is only narrowed here; its left edge stays put while the image
					// takes the right end. The margin always sits on the text side.
					paddedBounds.Width -= imageAndMarginWidth;
				}

				DrawingHelper.DrawImage(e.Graphics, image, x, y, size.Width, size.Height);
			}
	
			// Draw text
			if (panel.Text != null) {
				// Left and Right alignments swap Near and Far in right-to-left layout, and
				// anything else centres. Vertical alignment is always centred.
				using (StringFormat stringFormat = DrawingHelper.GetStringFormat(panel.HorizontalAlignment == HorizontalAlignment.Left ? (isRightToLeft ? StringAlignment.Far : StringAlignment.Near) : (panel.HorizontalAlignment == HorizontalAlignment.Right ? (isRightToLeft ? StringAlignment.Near : StringAlignment.Far) : StringAlignment.Center), StringAlignment.Center, panel.TextTrimming, false, false)) {
					Color color;
					// A non-empty panel ForeColor overrides the renderer default only while the
					// panel is enabled. A disabled panel always uses the disabled default and
					// ignores its own colour.
					if (panel.Enabled)
						color = DrawingHelper.ResolveFirstNonEmptyColor(panel.ForeColor, this.StatusBarPanelDefaultForeColor);
					else
						color = this.StatusBarPanelDefaultDisabledForeColor; 

					bool underline = false;
					if (panel.IsLink) {
						// A disabled link keeps the disabled colour, but underlining below is
						// still decided by LinkBehavior.
						if (panel.Enabled) {
							// A captured mouse takes precedence over the visited state.
							if (panel.IsMouseCaptured)
								color = StatusBarPanelActiveLinkColor;
							else if (panel.LinkVisited)
								color = StatusBarPanelVisitedLinkColor;
							else
								color = StatusBarPanelLinkColor;
						}

						switch (panel.LinkBehavior) {
							case StatusBarLabelPanelLinkBehavior.AlwaysUnderline:
								underline = true;
								break;
							case StatusBarLabelPanelLinkBehavior.HoverUnderline:
								// A hover is detected by comparing screen coordinates. The panel
								// bounds are converted through the owning status bar and then
								// tested against the current cursor position.
								if (
									panel.IsMouseCaptured || 
									panel.StatusBar.RectangleToScreen(bounds).Contains(Control.MousePosition)
								)
									underline = true;
								break;
						}
					}

					using (var autoScaledFont = DpiHelper.AutoScaleFont(StatusBarPanelDefaultFont, scaleFactor))
					using (var regularFont = new Font(autoScaledFont, underline ? FontStyle.Underline : FontStyle.Regular))
						DrawingHelper.DrawString(e.Graphics, panel.Text, regularFont, color, paddedBounds, stringFormat);
				}
			}

			// Draw border
			panel.Border?.Draw(e.Graphics, bounds);
		}

		/// <summary>
		/// See base member documentation.
		/// </summary>
		public override void DrawStatusBarProgressBarPanel(PaintEventArgs e, Rectangle bounds, StatusBarProgressBarPanel panel) {
			bool isRightToLeft = panel.IsRightToLeft;
			var scaleFactor = panel.DpiScaleFactor;

			// Determine progress rectangle
			Rectangle rectangle = bounds;
			// The track is inset by two logical pixels on every side, scaled for DPI.
			rectangle.Inflate(DpiHelper.ScaleInt32(-2, scaleFactor), DpiHelper.ScaleInt32(-2, scaleFactor));
			// A zero or negative range returns before the division below, so percentComplete never
			// divides by zero. A track collapsed by the inset also paints nothing, background and
			// border included. Value is not clamped here, so a value outside Minimum..Maximum
			// gives a fraction outside 0..1.
			if ((rectangle.Width <= 0) || ((panel.Maximum - panel.Minimum) <= 0))
			return;

			// Calculate progress percent complete
			float percentComplete = (float)(panel.Value - panel.Minimum) / (float)(panel.Maximum - panel.Minimum);

			// Calculate complete and incomplete rectangles
			Rectangle completeRectangle = rectangle;
			Rectangle incompleteRectangle = rectangle;
			if (panel.Style == StatusBarProgressBarPanelStyle.Marquee) {
				// Marquee treats percentComplete as the centre of a chunk 40% of the track wide.
				// For example, on a 100-pixel track at 50% the chunk starts at 50, shifts left by
				// 20 to 30, and spans 30 to 70. In right-to-left layout the centre is mirrored, so
				// 50% still sits in the middle.
				completeRectangle = new Rectangle(rectangle.Left + (int)((isRightToLeft ? (1 - percentComplete) : (percentComplete)) * rectangle.Width), rectangle.Top, (int)(0.4f * rectangle.Width), rectangle.Height);
				completeRectangle.X -= completeRectangle.Width / 2;
				// Clipping to the track trims the half-chunk that overhangs either end near 0% or
				// 100%. Without it the chunk would paint over the border and padding. The
				// incomplete rectangle is left as the whole track in marquee mode.
				completeRectangle = Rectangle.Intersect(completeRectangle, rectangle);
			}
			else {
				if (isRightToLeft) {
					// The filled part is anchored to the right edge and the remainder fills the
					// left. For example, 30% of a 100-pixel track fills 70 to 100.
					completeRectangle.Width = (int)(percentComplete * rectangle.Width);
					completeRectangle.X = rectangle.Right - completeRectangle.Width;
					incompleteRectangle.Width = rectangle.Width - completeRectangle.Width;
				}
				else {
					completeRectangle.Width = (int)(percentComplete * rectangle.Width);
					incompleteRectangle.X += completeRectangle.Width;
					incompleteRectangle.Width = rectangle.Width - completeRectangle.Width;
				}
			}

			using (StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Center, panel.TextTrimming, false, false)) {
				// The clip is captured before any SetClip call so that every part can be
				// intersected with it and the clip can be restored at the end.
				RectangleF oldClipBounds = e.Graphics.ClipBounds;

				// Draw empty background
				using (var autoScaledFont = !String.IsNullOrEmpty(panel.Text) ? DpiHelper.AutoScaleFont(StatusBarPanelDefaultFont, scaleFactor) : null) {
					if (VisualStyleRenderer.IsSupported) {
						VisualStyleRenderer renderer = this.VisualStyleRenderer;
						renderer.SetParameters(VisualStyleElement.ProgressBar.Bar.Normal);
						renderer.DrawBackground(e.Graphics, bounds);
					}
					else {

						// Fill unfilled area with background color and optional percentage text
						SolidColorBackgroundFill.Draw(e.Graphics, bounds, this.ColorScheme.StatusBarProgressUnfilledBack);

						// Draw the remaining unfilled area
						if (incompleteRectangle.Width > 0) {
							// Both text passes draw the same string centred in the full track,
							// each clipped to its own part. A string that straddles the boundary
							// therefore changes colour at the fill edge. The intersection keeps
							// the clip inside the caller's original clip.
							e.Graphics.SetClip(RectangleF.Intersect(oldClipBounds, incompleteRectangle));
							if (!String.IsNullOrEmpty(panel.Text))
								DrawingHelper.DrawString(e.Graphics, panel.Text, autoScaledFont, this.ColorScheme.StatusBarProgressUnfilledText, rectangle, stringFormat);
						}
					}

					// Draw complete area
					if (completeRectangle.Width > 0) {
						// The solid fill below covers the whole bounds, but the clip limits it to
						// the completed part. Changing the order of the SetClip and the fill would
						// flood the entire panel.
						e.Graphics.SetClip(RectangleF.Intersect(oldClipBounds, completeRectangle));
						if (VisualStyleRenderer.IsSupported) {
							VisualStyleRenderer renderer = this.VisualStyleRenderer;
							renderer.SetParameters(VisualStyleElement.ProgressBar.Chunk.Normal);
							renderer.DrawBackground(e.Graphics, completeRectangle);
						}
						else {

							// Fill filled area with background color
							SolidColorBackgroundFill.Draw(e.Graphics, bounds, this.ColorScheme.StatusBarProgressFilledBack);

							// Draw the optional text over the filled area
							if (!String.IsNullOrEmpty(panel.Text))
								DrawingHelper.DrawString(e.Graphics, panel.Text, autoScaledFont, this.ColorScheme.StatusBarProgressFilledText, rectangle, stringFormat);
						}
					}

					// The caller's clip is restored before the border is drawn, so the border and
					// later painting are not limited to the last progress part.
					e.Graphics.SetClip(oldClipBounds);

					// Draw border
					panel.Border?.Draw(e.Graphics, bounds);
				}
			} // using (StringFormat stringFormat = ...)
		}

		/// <summary>
		/// Resets properties to their default values; unless force is true, only properties that do not need to be persisted are reset.
		/// </summary>
		/// <param name="force">If true, all properties in the container are reset, regardless of whether they need to be persisted.</param>
		protected override void ResetAll(bool force) {
			base.ResetAll(force);

			// An unforced reset only touches colours that still equal their theme defaults.
			// User-set colours survive a non-forced reset.
			if (force || !this.ShouldSerializeStatusBarPanelDefaultDisabledForeColor())
				this.ResetStatusBarPanelDefaultDisabledForeColor();
			if (force || !this.ShouldSerializeStatusBarPanelDefaultForeColor())
				this.ResetStatusBarPanelDefaultForeColor();
		}

		#endregion

		#region Public

		/// <summary>
		/// Gets or sets the default disabled foreground color of statusbar panel text.
		/// </summary>
		[Category("Appearance"), Description("The default disabled foreground color of statusbar panel text.")]
		public Color StatusBarPanelDefaultDisabledForeColor {
			get { return this.statusBarPanelDefaultDisabledForeColor; }
			// Assigning the current value raises no change notification.
			set {
				if (this.statusBarPanelDefaultDisabledForeColor == value)
					return;
				this.statusBarPanelDefaultDisabledForeColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelDefaultDisabledForeColor"/> property to its default value.
		/// </summary>
		public virtual void ResetStatusBarPanelDefaultDisabledForeColor() => this.StatusBarPanelDefaultDisabledForeColor = this.DefaultStatusBarPanelDefaultDisabledForeColor;

		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarPanelDefaultDisabledForeColor"/> property needs to be persisted.
		/// </summary>
		/// <returns><c>true</c> if the <see cref="StatusBarPanelDefaultDisabledForeColor"/> property needs to be persisted; otherwise, <c>false</c>.</returns>
		public virtual Boolean ShouldSerializeStatusBarPanelDefaultDisabledForeColor() => (this.StatusBarPanelDefaultDisabledForeColor != this.DefaultStatusBarPanelDefaultDisabledForeColor);

		/// <summary>
		/// Gets or sets the default foreground color of statusbar panel text.
		/// </summary>
		[Category("Appearance"), Description("The default foreground color of statusbar panel text.")]
		public Color StatusBarPanelDefaultForeColor {
			get { return this.statusBarPanelDefaultForeColor; }
			set {
				if (this.statusBarPanelDefaultForeColor == value)
					return;
				this.statusBarPanelDefaultForeColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelDefaultForeColor"/> property to its default value.
		/// </summary>
		public virtual void ResetStatusBarPanelDefaultForeColor() => this.StatusBarPanelDefaultForeColor = this.DefaultStatusBarPanelDefaultForeColor;

		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarPanelDefaultForeColor"/> property needs to be persisted.
		/// </summary>
		/// <returns><c>true</c> if the <see cref="StatusBarPanelDefaultForeColor"/> property needs to be persisted; otherwise, <c>false</c>.</returns>
		public virtual Boolean ShouldSerializeStatusBarPanelDefaultForeColor() => (this.StatusBarPanelDefaultForeColor != this.DefaultStatusBarPanelDefaultForeColor);

		/// <summary>
		/// Gets a <see cref="VisualStyleRenderer"/> for use in this class.
		/// </summary>
		protected VisualStyleRenderer VisualStyleRenderer { get => new VisualStyleRenderer(VisualStyleElement.Status.Bar.Normal); }

		#endregion

		#region Internal

		/// <summary>
		/// Returns whether the default instance has not been assigned.
		/// </summary>
		/// <returns><c>true</c> if the default instance is <c>null</c>; otherwise, <c>false</c>.</returns>
		internal static bool IsDefaultInstanceNull() => (object)defaultInstance == null;

		/// <summary>
		/// Returns the default instance.
		/// </summary>
		/// <returns>The default instance, or <c>null</c>.</returns>
		internal static VisualStudioClassicStatusBarRenderer GetDefaultInstance() => defaultInstance;

		#endregion
	}



	/// <summary>
	/// Obsolete counterpart of <see cref="VisualStudioClassicStatusBarRenderer"/>.
	/// </summary>
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[Obsolete("Use " + nameof(VisualStudioClassicStatusBarRenderer) + " instead.  This class will be removed in a future release.")]
	public class VisualStudio2005StatusBarRenderer : VisualStudioClassicStatusBarRenderer {

		internal static VisualStudio2005StatusBarRenderer defaultInstance;

		/// <summary>
		/// Returns whether the default instance has not been assigned.
		/// </summary>
		/// <returns><c>true</c> if the default instance is <c>null</c>; otherwise, <c>false</c>.</returns>
		internal static new bool IsDefaultInstanceNull() => (object)defaultInstance == null;

		/// <summary>
		/// Returns the default instance.
		/// </summary>
		/// <returns>The default instance, or <c>null</c>.</returns>
		internal static new VisualStudio2005StatusBarRenderer GetDefaultInstance() => defaultInstance;
	}
}
