using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// Classic-look status bar renderer. Each appearance setting has a backing field, a Reset
	/// method that applies the colour-scheme default, and a ShouldSerialize method that compares
	/// against that default. Fills and borders forward their own change notifications as a change
	/// of this renderer.
	/// </summary>
	public class WindowsClassicStatusBarRenderer : StatusBarRenderer {

		/// <summary>
		/// The fields start as null fills and Color.Empty. They hold scheme-based values only after
		/// the matching Reset method has run.
		/// </summary>
		private BackgroundFill createDefaultStatusBarBackgroundFill = default;
		private Color defaultStatusBarDecorationDarkColor = default;
		private Color defaultStatusBarDecorationLightColor = default;
		private BackgroundFill defaultStatusBarPanelDefaultBackgroundFill = default;
		private SimpleBorder defaultStatusBarPanelDefaultBorder = default;
		private Color defaultStatusBarPanelDefaultDisabledForeColor = default;
		private Color defaultStatusBarPanelDefaultForeColor = default;
		private BackgroundFill defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill = default;
		private Color defaultStatusBarProgressBarPanelDefaultFilledForeColor = default;
		private BackgroundFill defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill = default;
		private Color defaultStatusBarProgressBarPanelDefaultUnfilledForeColor = default;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="WindowsClassicStatusBarRenderer"/> class.
		/// </summary>
		public WindowsClassicStatusBarRenderer() : base(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.WindowsClassic)) {
		}
		
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Renderer"/> and optionally releases the
		/// managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/>
		/// to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing) {
			// Only the handlers this renderer attached are detached here. A fill or border still
			// referenced elsewhere would otherwise keep this renderer reachable through its event
			// and go on raising its change notification.
			base.Dispose(disposing);
			
			if (disposing) {
				if (createDefaultStatusBarBackgroundFill != null) {
					createDefaultStatusBarBackgroundFill.PropertyChanged -= rendererChildFillProperty_PropertyChanged;
					createDefaultStatusBarBackgroundFill = null;
				}
				
				if (defaultStatusBarPanelDefaultBackgroundFill != null) {
					defaultStatusBarPanelDefaultBackgroundFill.PropertyChanged -= rendererChildFillProperty_PropertyChanged;
					defaultStatusBarPanelDefaultBackgroundFill = null;
				}
				
				if (defaultStatusBarPanelDefaultBorder != null) {
					defaultStatusBarPanelDefaultBorder.PropertyChanged -= rendererChildFillProperty_PropertyChanged;
					defaultStatusBarPanelDefaultBorder = null;
				}
				
				if (defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill != null) {
					defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill.PropertyChanged -= rendererChildFillProperty_PropertyChanged;
					defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill = null;
				}
				
				if (defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill != null) {
					defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill.PropertyChanged -= rendererChildFillProperty_PropertyChanged;
					defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill = null;
				}
			}
		}

		/// <summary>
		/// Creates the default <see cref="BackgroundFill"/> for a statusbar.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/> for a statusbar.</returns>
		internal virtual BackgroundFill CreateDefaultStatusBarBackgroundFill() {
			// Default fills and borders are built fresh on each call from the current ColorScheme.
			// ShouldSerialize relies on this to compare against, so it never compares an object
			// with itself.
			return new SolidColorBackgroundFill(this.ColorScheme.StatusBarBack);
		}
		
		/// <summary>
		/// Creates the default <see cref="BackgroundFill"/> for a statusbar panel.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/> for a statusbar panel.</returns>
		internal virtual BackgroundFill CreateDefaultStatusBarPanelDefaultBackgroundFill() {
			// No default panel fill is provided, so panels show the status bar background unless a
			// fill is set.
			return null;
		}
		
		/// <summary>
		/// Creates the default <see cref="SimpleBorder"/> for a statusbar panel.
		/// </summary>
		/// <returns>The default <see cref="SimpleBorder"/> for a statusbar panel.</returns>
		internal virtual SimpleBorder CreateDefaultStatusBarPanelDefaultBorder() {
			return new SimpleBorder(SimpleBorderStyle.Shadow, this.ColorScheme.StatusBarPanelBorder);
		}

		/// <summary>
		/// Creates the default <see cref="BackgroundFill"/> for a progress bar panel's filled area.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/> for a progress bar panel's filled area.</returns>
		internal virtual BackgroundFill CreateDefaultStatusBarProgressBarPanelDefaultFilledBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.StatusBarProgressFilledBack);
		}

		/// <summary>
		/// Creates the default <see cref="BackgroundFill"/> for a progress bar panel's unfilled area.
		/// </summary>
		/// <returns>The default <see cref="BackgroundFill"/> for a progress bar panel's unfilled area.</returns>
		internal virtual BackgroundFill CreateDefaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill() {
			// No default unfilled fill is provided, so the unfilled part of a progress panel shows
			// whatever lies beneath it.
			return null;
		}
		

		/// <summary>
		/// Gets the default value for <see cref="StatusBarDecorationDarkColor"/>.
		/// </summary>
		internal virtual Color DefaultStatusBarDecorationDarkColor {
			get {
				return this.ColorScheme.StatusBarGripperDark;
			}
		}
		
		/// <summary>
		/// Gets the default value for <see cref="StatusBarDecorationLightColor"/>.
		/// </summary>
		internal virtual Color DefaultStatusBarDecorationLightColor {
			get {
				return this.ColorScheme.StatusBarGripperLight;
			}
		}
		
		/// <summary>
		/// Gets the default value for <see cref="StatusBarPanelDefaultDisabledForeColor"/>.
		/// </summary>
		internal virtual Color DefaultStatusBarPanelDefaultDisabledForeColor {
			get {
				return this.ColorScheme.StatusBarPanelDisabledText;
			}
		}
		
		/// <summary>
		/// Gets the default value for <see cref="StatusBarPanelDefaultForeColor"/>.
		/// </summary>
		internal virtual Color DefaultStatusBarPanelDefaultForeColor {
			get {
				return this.ColorScheme.StatusBarPanelText;
			}
		}
		
		/// <summary>
		/// Gets the default value for <see cref="StatusBarProgressBarPanelDefaultFilledForeColor"/>.
		/// </summary>
		internal virtual Color DefaultStatusBarProgressBarPanelDefaultFilledForeColor {
			get {
				return this.ColorScheme.StatusBarProgressFilledText;
			}
		}
		
		/// <summary>
		/// Gets the default value for <see cref="StatusBarProgressBarPanelDefaultUnfilledForeColor"/>.
		/// </summary>
		internal virtual Color DefaultStatusBarProgressBarPanelDefaultUnfilledForeColor {
			get {
				return this.ColorScheme.StatusBarProgressUnfilledText;
			}
		}
		
		/// <summary>
		/// Handles the <see cref="INotifyPropertyChanged.PropertyChanged"/> event of a visual object.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void rendererChildFillProperty_PropertyChanged(object sender, EventArgs e) {
			// Any change inside an attached fill or border is reported as a change of the renderer
			// itself, so owners repaint.
			this.OnPropertyChanged(e);
		}
		
		/// <summary>
		/// Draws the entire background of the <see cref="StatusBar"/> control using the specified bounds.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">The bounds in which to draw the background.</param>
		/// <param name="statusBar">The <see cref="StatusBar"/> whose background area is to be painted.</param>
		public override void DrawStatusBarBackground(PaintEventArgs e, Rectangle bounds, StatusBar statusBar) {
			// A null fill leaves the background unpainted rather than failing.
			var fill = this.StatusBarBackgroundFill;
			if (fill == null)
				return;
			
			fill.Draw(e.Graphics, bounds, bounds);
		}
		
		/// <summary>
		/// Draws the statusbar gripper.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">The bounds in which to draw the gripper.</param>
		/// <param name="statusBar">The <see cref="StatusBar"/> whose gripper is to be painted.</param>
		public override void DrawStatusBarGripper(PaintEventArgs e, Rectangle bounds, StatusBar statusBar) {
			// The gripper sizes are logical pixels scaled by the status bar. At scale 1 a dot is
			// 2x2 with a light copy offset by 1, so each cell is 3x3 and cells repeat every 4
			// pixels.
			Size dotSize = statusBar.ScaleLogicalValue(new Size(2, 2));
			int lightOffset = statusBar.ScaleLogicalValue(1);
			int margin = statusBar.ScaleLogicalValue(1);
			Size cellSize = new Size(dotSize.Width + lightOffset, dotSize.Height + lightOffset);
			int stepX = cellSize.Width + margin;
			int stepY = cellSize.Height + margin;
			// This is the top of the bottom row, one margin above the bottom edge. For example,
			// with Bottom 20 at scale 1 the row starts at 16.
			int bottomRowTop = bounds.Bottom - cellSize.Height - margin;

			// Rows of three, two and one dots, aligned to the gripper corner
			if (statusBar.IsRightToLeft) {
				// In right-to-left layout the triangle hugs the left corner and grows rightwards.
				int left = bounds.Left + margin;
				for (int row = 0; row < 3; row++) {
					for (int column = 0; column < 3 - row; column++)
						this.DrawGripperDot(e.Graphics, left + column * stepX, bottomRowTop - row * stepY, dotSize, lightOffset);
				}
			}
			else {
				// In left-to-right layout the triangle hugs the right corner. Row 0 has dots at
				// Right-4, Right-8 and Right-12 at scale 1, and each higher row drops one dot from
				// the far end.
				int right = bounds.Right - cellSize.Width - margin;
				for (int row = 0; row < 3; row++) {
					for (int column = 0; column < 3 - row; column++)
						this.DrawGripperDot(e.Graphics, right - column * stepX, bottomRowTop - row * stepY, dotSize, lightOffset);
				}
			}
		}

		/// <summary>
		/// Draws a single gripper dot, made of a light square offset below and right of a dark square.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> to draw on.</param>
		/// <param name="left">The left of the dark square.</param>
		/// <param name="top">The top of the dark square.</param>
		/// <param name="dotSize">The size of each square.</param>
		/// <param name="lightOffset">The offset of the light square.</param>
		private void DrawGripperDot(Graphics graphics, int left, int top, Size dotSize, int lightOffset) {
			// The light square is drawn first and the dark one over it, so only a one-pixel
			// highlight remains visible below and to the right. Swapping the order would cover the
			// dark square.
			SolidColorBackgroundFill.Draw(graphics, new Rectangle(left + lightOffset, top + lightOffset, dotSize.Width, dotSize.Height), this.StatusBarDecorationLightColor);
			SolidColorBackgroundFill.Draw(graphics, new Rectangle(left, top, dotSize.Width, dotSize.Height), this.StatusBarDecorationDarkColor);
		}
		
		/// <summary>
		/// Draws a label panel within a <see cref="StatusBar"/> control using the specified bounds.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">The bounds in which to draw the label panel.</param>
		/// <param name="panel">The <see cref="StatusBarLabelPanel"/> whose content is to be painted.</param>
		public override void DrawStatusBarLabelPanel(PaintEventArgs e, Rectangle bounds, StatusBarLabelPanel panel) {
			// Right-to-left is read once and used both to mirror the image side and to swap near
			// and far text alignment.
			bool rightToLeft = panel.IsRightToLeft;
			SizeF factor = panel.DpiScaleFactor;
			QuaneniaSoftware.UI.WinForms.Drawing.Padding panelPadding = DpiHelper.ScalePadding(panel.Padding, factor);
			// A panel's own fill wins over the renderer default. When both are null nothing is
			// painted here, so the status bar background shows through.
			var panelFill = panel.BackgroundFill ?? this.StatusBarPanelDefaultBackgroundFill;
			
			if (panelFill != null)
				panelFill.Draw(e.Graphics, bounds);
			
			// The text area is the panel bounds less the DPI-scaled padding. For example, bounds
			// 100 wide with padding 3 on each side give a 94-wide text area starting 3 in. Image
			// placement below shrinks this area further.
			Rectangle textBounds = new Rectangle(bounds.Left + panelPadding.Left, bounds.Top + panelPadding.Top, bounds.Width - panelPadding.Horizontal, bounds.Height - panelPadding.Vertical);
			Image image = panel.GetImage();
			if (image != null) {
				// With ImageSizeToFit every image is drawn at the scaled default size. Otherwise
				// its own size is scaled, so a large image can take most of the text area.
				Size imageSize = (panel.ImageSizeToFit ? DpiHelper.ScaleSize(StatusBarPanelImageDefaultSize, factor) : DpiHelper.GetScaledImageSize(image, factor));
				// This is the width the text gives up for the image: the image width plus the
				// scaled gap. For example, a 16-wide image with a gap of 4 takes 20 from the text
				// width.
				int textImageMargin = imageSize.Width + DpiHelper.ScaleInt32(StatusBarPanelImageTextMargin, factor);
				int x;
				// The image is centred vertically in the padded area. Integer division rounds any
				// odd leftover pixel towards the top.
				int y = textBounds.Top + (textBounds.Height - imageSize.Height) / 2;
				bool isBeforeText = (panel.ImageLayoutStyle == StatusBarPanelImageLayoutStyle.ImageBeforeText);
				// In right-to-left layout "before the text" means the right side, so the flag is
				// inverted instead of mirroring the coordinates.
				if (rightToLeft)
					isBeforeText = !isBeforeText;

				// Before: the image sits at the left edge and the text moves right by the image
				// width plus the gap.
				if (isBeforeText) {
					x = textBounds.Left;
					textBounds.X += textImageMargin;
					textBounds.Width -= textImageMargin;
				}
				else {
					x = (textBounds.Right - imageSize.Width);
					textBounds.Width -= textImageMargin;
				}

				DrawingHelper.DrawImage(e.Graphics, image, x, y, imageSize.Width, imageSize.Height);
			}
			
			if (panel.Text != null) {
				StringAlignment alignment;
				// Alignments are given in logical terms. Right and Left swap to Near and Far under
				// right-to-left, so Right means "towards the trailing edge". Any value other than
				// Center or Right is treated as Left.
				switch (panel.HorizontalAlignment) {
					case System.Windows.Forms.HorizontalAlignment.Center:
						alignment = StringAlignment.Center;
						break;
					case System.Windows.Forms.HorizontalAlignment.Right:
						alignment = rightToLeft ? StringAlignment.Near : StringAlignment.Far;
						break;
					default:
						alignment = rightToLeft ? StringAlignment.Far : StringAlignment.Near;
						break;
				}
				using (StringFormat stringFormat = DrawingHelper.GetStringFormat(alignment, StringAlignment.Center, panel.TextTrimming, false, false)) {

					// A panel fore colour is used only when it is not empty; otherwise the
					// renderer default applies. A disabled panel always uses the disabled colour
					// and ignores its own fore colour.
					Color textColor = (panel.Enabled ? DrawingHelper.ResolveFirstNonEmptyColor(panel.ForeColor, this.StatusBarPanelDefaultForeColor) : this.StatusBarPanelDefaultDisabledForeColor);
					bool isUnderlined = false;
					
					if (panel.IsLink) {
						
						// Link colours replace the text colour only while the panel is enabled. A
						// disabled link keeps the disabled colour but can still be underlined
						// below.
						if (panel.Enabled) {
							// Pressed takes priority over visited, and visited over the normal
							// link colour.
							if (panel.IsMouseCaptured)
								textColor = StatusBarPanelActiveLinkColor;
							else if (panel.LinkVisited)
								textColor = StatusBarPanelVisitedLinkColor;
							else
								textColor = StatusBarPanelLinkColor;
						}
						
						switch (panel.LinkBehavior) {
							case StatusBarLabelPanelLinkBehavior.AlwaysUnderline:
								isUnderlined = true;
								break;
							case StatusBarLabelPanelLinkBehavior.HoverUnderline:
								// Control.MousePosition is in screen coordinates, so the panel
								// bounds are converted to screen before the hit test. A captured
								// mouse keeps the underline even after the pointer leaves the
								// panel.
								Rectangle panelScreenBounds = panel.StatusBar.RectangleToScreen(bounds);
								if (panel.IsMouseCaptured || panelScreenBounds.Contains(Control.MousePosition))
									isUnderlined = true;
								break;
						}
						
					}
					
					// The font is rebuilt and disposed on every paint, at the panel's DPI factor,
					// so a style change never alters the shared default font.
					using (Font baseFont = DpiHelper.AutoScaleFont(StatusBarPanelDefaultFont, factor))
					using (Font font = new Font(baseFont, (isUnderlined ? (FontStyle.Underline) : FontStyle.Regular))) {
						DrawingHelper.DrawString(e.Graphics, panel.Text, font, textColor, textBounds, stringFormat);
					}
				}
			}
			
			// The border is drawn last so it sits on top of the fill, the image and the text.
			var panelBorder = panel.Border ?? this.StatusBarPanelDefaultBorder;
			if (panelBorder != null)
				panelBorder.Draw(e.Graphics, bounds);
		}
		
		/// <summary>
		/// Draws a progress bar panel within a <see cref="StatusBar"/> control using the specified bounds.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">The bounds in which to draw the progress bar panel.</param>
		/// <param name="panel">The <see cref="StatusBarProgressBarPanel"/> whose content is to be painted.</param>
		public override void DrawStatusBarProgressBarPanel(PaintEventArgs e, Rectangle bounds, StatusBarProgressBarPanel panel) {
			bool rightToLeft = panel.IsRightToLeft;
			SizeF factor = panel.DpiScaleFactor;
			QuaneniaSoftware.UI.WinForms.Drawing.Padding panelPadding = DpiHelper.ScalePadding(panel.Padding, factor);
			Rectangle panelBounds = new Rectangle(bounds.Left + panelPadding.Left, bounds.Top + panelPadding.Top, bounds.Width - panelPadding.Horizontal, bounds.Height - panelPadding.Vertical);
			// Nothing is drawn when the padded area has no width or the range is empty or
			// inverted. This also prevents a division by zero in the ratio. Returning here skips
			// the border as well.
			if ((panelBounds.Width <= 0) || (panel.Maximum - panel.Minimum) <= 0)
				return;

			// The ratio is the value's position within the range. For example, Minimum 0, Maximum
			// 200 and Value 50 give 0.25.
			float ratio = (float)(panel.Value - panel.Minimum) / (float)(panel.Maximum - panel.Minimum);
			// Both areas start as the whole padded panel. Each branch below narrows one or both of
			// them.
			Rectangle fillBounds = panelBounds, remainingBounds = panelBounds;

			// Calculate fillBounds
			if (panel.Style == StatusBarProgressBarPanelStyle.Marquee) {
				// Under right-to-left the marquee travels from the right edge, so the position is
				// mirrored.
				double progressX = (rightToLeft ? 1d - ratio : ratio);
				fillBounds = new Rectangle(panelBounds.Left + (int)(progressX * panelBounds.Width), panelBounds.Top, (int)(0.4f * panelBounds.Width), panelBounds.Height);
				fillBounds.X -= fillBounds.Width / 2;
				fillBounds = Rectangle.Intersect(fillBounds, panelBounds);
			}
			else {
				// For right-to-left the filled part grows from the right edge. For example, ratio
				// 0.25 on a width of 100 gives a fill from Right-25, and the remaining 75 stays at
				// the left.
				if (rightToLeft) {
					fillBounds.Width = (int)(ratio * panelBounds.Width);
					fillBounds.X = panelBounds.Right - fillBounds.Width;
					remainingBounds.Width = panelBounds.Width - fillBounds.Width;
				}
				else {
					// The width is truncated, so a partial step rounds down and a fill never
					// overflows the panel. For example, ratio 0.25 on 100 gives 25 filled and the
					// remaining area starting at X+25 with width 75.
					fillBounds.Width = (int)(ratio * panelBounds.Width);
					remainingBounds.X += fillBounds.Width;
					remainingBounds.Width = panelBounds.Width - fillBounds.Width;
				}
			}

			using (StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Center, panel.TextTrimming, false, false)) {
				// The caller's clip is saved so each area can be clipped within it and then
				// restored. Without the restore, later drawing such as the border would stay
				// limited to the fill area.
				RectangleF oldClipBounds = e.Graphics.ClipBounds;
				// The font is created only when there is text. A null resource in a using block is
				// allowed, and it is never dereferenced because each draw is guarded by the same
				// check.
				using (Font baseFont = (!string.IsNullOrEmpty(panel.Text) ? DpiHelper.AutoScaleFont(StatusBarPanelDefaultFont, factor) : null)) {

					// Remaining area
					if (remainingBounds.Width > 0) {
						// The fill and the text are drawn across the full panel but clipped to one
						// area. This keeps a gradient continuous across both areas and splits one
						// centred string into two colours at the fill edge.
						e.Graphics.SetClip(RectangleF.Intersect(oldClipBounds, remainingBounds));
						
						if (this.StatusBarProgressBarPanelDefaultUnfilledBackgroundFill != null)
							this.StatusBarProgressBarPanelDefaultUnfilledBackgroundFill.Draw(e.Graphics, panelBounds);
						
						if (!string.IsNullOrEmpty(panel.Text))
							DrawingHelper.DrawString(e.Graphics, panel.Text, baseFont, this.StatusBarProgressBarPanelDefaultUnfilledForeColor, panelBounds, stringFormat);
					}
		      		
		  			// Fill area
					if (fillBounds.Width > 0) {
						// The filled area is drawn after the remaining one, so in marquee style,
						// where the areas overlap, the fill ends up on top.
						e.Graphics.SetClip(RectangleF.Intersect(oldClipBounds, fillBounds));
						
						if (this.StatusBarProgressBarPanelDefaultFilledBackgroundFill != null)
							this.StatusBarProgressBarPanelDefaultFilledBackgroundFill.Draw(e.Graphics, panelBounds);
						
						if (!string.IsNullOrEmpty(panel.Text))
							DrawingHelper.DrawString(e.Graphics, panel.Text, baseFont, this.StatusBarProgressBarPanelDefaultFilledForeColor, panelBounds, stringFormat);
					}
					
					// Clean up
					e.Graphics.SetClip(oldClipBounds);
				}
			}

			var panelBorder = panel.Border ?? this.StatusBarPanelDefaultBorder;
			if (panelBorder != null)
				panelBorder.Draw(e.Graphics, bounds);
		}

		/// <summary>
		/// Resets all properties to their default values.
		/// </summary>
		/// <param name="force">If <c>true</c>, then properties having a custom serialization method are always reset.</param>
		protected override void ResetAll(bool force) {
			base.ResetAll(force);
			
			// Without force, only properties whose value equals the default are reset, so
			// customised values are kept. With force, every property returns to the value created
			// from the current colour scheme.
			if ((force) || (!this.ShouldSerializeStatusBarBackgroundFill()))
				this.ResetStatusBarBackgroundFill();
			
			if ((force) || (!this.ShouldSerializeStatusBarDecorationDarkColor()))
				this.ResetStatusBarDecorationDarkColor();
			
			if ((force) || (!this.ShouldSerializeStatusBarDecorationLightColor()))
				this.ResetStatusBarDecorationLightColor();
			
			if ((force) || (!this.ShouldSerializeStatusBarPanelDefaultBackgroundFill()))
				this.ResetStatusBarPanelDefaultBackgroundFill();
			
			if ((force) || (!this.ShouldSerializeStatusBarPanelDefaultBorder()))
				this.ResetStatusBarPanelDefaultBorder();
			
			if ((force) || (!this.ShouldSerializeStatusBarPanelDefaultDisabledForeColor()))
				this.ResetStatusBarPanelDefaultDisabledForeColor();
			
			if ((force) || (!this.ShouldSerializeStatusBarPanelDefaultForeColor()))
				this.ResetStatusBarPanelDefaultForeColor();
			
			if ((force) || (!this.ShouldSerializeStatusBarProgressBarPanelDefaultFilledBackgroundFill()))
				this.ResetStatusBarProgressBarPanelDefaultFilledBackgroundFill();
			
			if ((force) || (!this.ShouldSerializeStatusBarProgressBarPanelDefaultFilledForeColor()))
				this.ResetStatusBarProgressBarPanelDefaultFilledForeColor();
			
			if ((force) || (!this.ShouldSerializeStatusBarProgressBarPanelDefaultUnfilledBackgroundFill()))
				this.ResetStatusBarProgressBarPanelDefaultUnfilledBackgroundFill();
			
			if ((force) || (!this.ShouldSerializeStatusBarProgressBarPanelDefaultUnfilledForeColor()))
				this.ResetStatusBarProgressBarPanelDefaultUnfilledForeColor();
		}
		
		#region StatusBarBackgroundFill
		/// <summary>
		/// Gets or sets a default background fill for a <see cref="StatusBar"/> control.
		/// </summary>
		/// <value>A default background fill for a <see cref="StatusBar"/> control.</value>
		[Category("Appearance"), Description("The BackgroundFill for a statusbar.")]
		public BackgroundFill StatusBarBackgroundFill {
			get {
				return this.createDefaultStatusBarBackgroundFill;
			}
			set {
				// A null value is rejected, so once a fill has been set the bar background cannot
				// be cleared by assignment.
				if (value == null)
					throw new ArgumentNullException();
				// An unchanged value returns early. This avoids a redundant change notification
				// and attaching the handler twice to the same fill.
				if (this.createDefaultStatusBarBackgroundFill == value)
					return;
				
				// The old fill is detached before the new one is attached, so only the current
				// fill forwards its changes.
				if (this.createDefaultStatusBarBackgroundFill != null)
					this.createDefaultStatusBarBackgroundFill.PropertyChanged -= rendererChildFillProperty_PropertyChanged;
				
				this.createDefaultStatusBarBackgroundFill = value;
				
				if (this.createDefaultStatusBarBackgroundFill != null)
					this.createDefaultStatusBarBackgroundFill.PropertyChanged += rendererChildFillProperty_PropertyChanged;
				
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetStatusBarBackgroundFill() {
			this.StatusBarBackgroundFill = CreateDefaultStatusBarBackgroundFill();
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarBackgroundFill"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarBackgroundFill"/> property should be serialized;
		/// otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarBackgroundFill() {
			// A missing fill counts as differing from the default, so it is reported for
			// serialization.
			if (this.StatusBarBackgroundFill == null)
				return true;
			// This comparison uses Equals against a freshly created default, so a fill with equal
			// settings counts as default even though it is a different object.
			return (!this.StatusBarBackgroundFill.Equals(CreateDefaultStatusBarBackgroundFill()));
		}
		#endregion

		#region StatusBarDecorationDarkColor
		/// <summary>
		/// Gets or sets the dark <see cref="Color"/> of decorations within a <see cref="StatusBar"/> control.
		/// </summary>
		/// <value>The dark <see cref="Color"/> of decorations within a <see cref="StatusBar"/> control.</value>
		[Category("Appearance"), Description("The dark Color of decorations.")]
		public Color StatusBarDecorationDarkColor {
			get {
				return this.defaultStatusBarDecorationDarkColor;
			}
			set {
				// Color equality also compares named state, so a named colour and an identical
				// ARGB colour count as different. A different one raises a change and is reported
				// by ShouldSerialize.
				if (this.defaultStatusBarDecorationDarkColor == value)
					return;
				
				this.defaultStatusBarDecorationDarkColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarDecorationDarkColor"/> property to its default value.
		/// </summary>
		public virtual void ResetStatusBarDecorationDarkColor() {
			this.StatusBarDecorationDarkColor = this.DefaultStatusBarDecorationDarkColor;
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarDecorationDarkColor"/> property should be
		/// serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarDecorationDarkColor"/> property should be
		/// serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarDecorationDarkColor() {
			return (this.StatusBarDecorationDarkColor != this.DefaultStatusBarDecorationDarkColor);
		}
		#endregion
		
		#region StatusBarDecorationLightColor
		/// <summary>
		/// Gets or sets the light <see cref="Color"/> of decorations within a <see cref="StatusBar"/> control.
		/// </summary>
		/// <value>The light <see cref="Color"/> of decorations within a <see cref="StatusBar"/> control.</value>
		[Category("Appearance"), Description("The light Color of decorations.")]
		public Color StatusBarDecorationLightColor {
			get {
				return this.defaultStatusBarDecorationLightColor;
			}
			set {
				if (this.defaultStatusBarDecorationLightColor == value)
					return;
				
				this.defaultStatusBarDecorationLightColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarDecorationLightColor"/> property to its default value.
		/// </summary>
		public virtual void ResetStatusBarDecorationLightColor() {
			this.StatusBarDecorationLightColor = this.DefaultStatusBarDecorationLightColor;
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarDecorationLightColor"/> property should be
		/// serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarDecorationLightColor"/> property should be
		/// serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarDecorationLightColor() {
			return (this.StatusBarDecorationLightColor != this.DefaultStatusBarDecorationLightColor);
		}
		#endregion
		
		#region StatusBarPanelDefaultBackgroundFill
		/// <summary>
		/// Gets or sets a default background fill for a statusbar panel.
		/// </summary>
		/// <value>A default background fill for a statusbar panel.</value>
		[Category("Appearance"), Description("The default BackgroundFill for a statusbar panel.")]
		public BackgroundFill StatusBarPanelDefaultBackgroundFill {
			get {
				return this.defaultStatusBarPanelDefaultBackgroundFill;
			}
			set {
				// Null is accepted here and means panels fall back to no default fill.
				if (this.defaultStatusBarPanelDefaultBackgroundFill == value)
					return;

				if (this.defaultStatusBarPanelDefaultBackgroundFill != null)
					this.defaultStatusBarPanelDefaultBackgroundFill.PropertyChanged -= rendererChildFillProperty_PropertyChanged;
				
				this.defaultStatusBarPanelDefaultBackgroundFill = value;
				
				if (this.defaultStatusBarPanelDefaultBackgroundFill != null)
					this.defaultStatusBarPanelDefaultBackgroundFill.PropertyChanged += rendererChildFillProperty_PropertyChanged;
				
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelDefaultBackgroundFill"/> property to its default value.
		/// </summary>
		public virtual void ResetStatusBarPanelDefaultBackgroundFill() {
			this.StatusBarPanelDefaultBackgroundFill = CreateDefaultStatusBarPanelDefaultBackgroundFill();
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarPanelDefaultBackgroundFill"/> property should be
		/// serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarPanelDefaultBackgroundFill"/> property should be
		/// serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelDefaultBackgroundFill() {
			return (this.StatusBarPanelDefaultBackgroundFill != CreateDefaultStatusBarPanelDefaultBackgroundFill());
		}
		#endregion

		#region StatusBarPanelDefaultBorder
		/// <summary>
		/// Gets or sets a default border for a statusbar panel.
		/// </summary>
		/// <value>A default border for a statusbar panel.</value>
		[Category("Appearance"), Description("The default SimpleBorder for a statusbar panel.")]
		public SimpleBorder StatusBarPanelDefaultBorder {
			get {
				return this.defaultStatusBarPanelDefaultBorder;
			}
			set {
				// A null value is rejected because every panel without its own border falls back
				// to this one.
				if (value == null)
					throw new ArgumentNullException();
				if (this.defaultStatusBarPanelDefaultBorder == value)
					return;

				if (this.defaultStatusBarPanelDefaultBorder != null)
					this.defaultStatusBarPanelDefaultBorder.PropertyChanged -= rendererChildFillProperty_PropertyChanged;
				
				this.defaultStatusBarPanelDefaultBorder = value;
				
				if (this.defaultStatusBarPanelDefaultBorder != null)
					this.defaultStatusBarPanelDefaultBorder.PropertyChanged += rendererChildFillProperty_PropertyChanged;
				
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelDefaultBorder"/> property to its default value.
		/// </summary>
		public virtual void ResetStatusBarPanelDefaultBorder() {
			this.StatusBarPanelDefaultBorder = CreateDefaultStatusBarPanelDefaultBorder();
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarPanelDefaultBorder"/> property should be
		/// serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarPanelDefaultBorder"/> property should be
		/// serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelDefaultBorder() {
			// A missing border counts as differing from the default, so it is reported for
			// serialization.
			if (this.StatusBarPanelDefaultBorder == null)
				return true;
			return (!this.StatusBarPanelDefaultBorder.Equals(CreateDefaultStatusBarPanelDefaultBorder()));
		}
		#endregion

		#region StatusBarPanelDefaultDisabledForeColor
		/// <summary>
		/// Gets or sets the disabled foreground <see cref="Color"/> for all statusbar panel texts.
		/// </summary>
		/// <value>The disabled foreground <see cref="Color"/> for all statusbar panel texts.</value>
		[Category("Appearance"), Description("The default disabled foreground color of statusbar panel text.")]
		public Color StatusBarPanelDefaultDisabledForeColor {
			get {
				return this.defaultStatusBarPanelDefaultDisabledForeColor;
			}
			set {
				if (this.defaultStatusBarPanelDefaultDisabledForeColor == value)
					return;
				
				this.defaultStatusBarPanelDefaultDisabledForeColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelDefaultDisabledForeColor"/> property to its default value.
		/// </summary>
		public virtual void ResetStatusBarPanelDefaultDisabledForeColor() {
			this.StatusBarPanelDefaultDisabledForeColor = DefaultStatusBarPanelDefaultDisabledForeColor;
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarPanelDefaultDisabledForeColor"/> property
		/// should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarPanelDefaultDisabledForeColor"/> property should
		/// be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelDefaultDisabledForeColor() {
			return (this.StatusBarPanelDefaultDisabledForeColor != this.DefaultStatusBarPanelDefaultDisabledForeColor);
		}
		#endregion

		#region StatusBarPanelDefaultForeColor
		/// <summary>
		/// Gets or sets the default foreground <see cref="Color"/> for all statusbar panel texts.
		/// </summary>
		/// <value>The default foreground <see cref="Color"/> for all statusbar panel texts.</value>
		[Category("Appearance"), Description("The default foreground color of statusbar panel text.")]
		public Color StatusBarPanelDefaultForeColor {
			get {
				return this.defaultStatusBarPanelDefaultForeColor;
			}
			set {
				if (this.defaultStatusBarPanelDefaultForeColor == value)
					return;
				
				this.defaultStatusBarPanelDefaultForeColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelDefaultForeColor"/> property to its default value.
		/// </summary>
		public virtual void ResetStatusBarPanelDefaultForeColor() {
			this.StatusBarPanelDefaultForeColor = DefaultStatusBarPanelDefaultForeColor;
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarPanelDefaultForeColor"/> property should be
		/// serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarPanelDefaultForeColor"/> property should be
		/// serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelDefaultForeColor() {
			return (this.StatusBarPanelDefaultForeColor != this.DefaultStatusBarPanelDefaultForeColor);
		}
		#endregion
		
		#region StatusBarProgressBarPanelDefaultFilledBackgroundFill
		/// <summary>
		/// Gets or sets a default background fill for a statusbar progress bar panel filled area.
		/// </summary>
		/// <value>A default background fill for a statusbar progress bar panel filled area.</value>
		[Category("Appearance"), Description("The default BackgroundFill for a progress bar panel's filled area.")]
		public BackgroundFill StatusBarProgressBarPanelDefaultFilledBackgroundFill {
			get {
				return this.defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill;
			}
			set {
				// Null is accepted and leaves the filled area of progress panels unpainted apart
				// from its text.
				if (this.defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill == value)
					return;

				if (this.defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill != null)
					this.defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill.PropertyChanged -= rendererChildFillProperty_PropertyChanged;
				
				this.defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill = value;
				
				if (this.defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill != null)
					this.defaultStatusBarProgressBarPanelDefaultFilledBackgroundFill.PropertyChanged += rendererChildFillProperty_PropertyChanged;
				
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarProgressBarPanelDefaultFilledBackgroundFill"/> property to its
		/// default value.
		/// </summary>
		public virtual void ResetStatusBarProgressBarPanelDefaultFilledBackgroundFill() {
			this.StatusBarProgressBarPanelDefaultFilledBackgroundFill = CreateDefaultStatusBarProgressBarPanelDefaultFilledBackgroundFill();
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarProgressBarPanelDefaultFilledBackgroundFill"/>
		/// property should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarProgressBarPanelDefaultFilledBackgroundFill"/>
		/// property should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarProgressBarPanelDefaultFilledBackgroundFill() {
			if (this.StatusBarProgressBarPanelDefaultFilledBackgroundFill == null)
				return true;
			return (!this.StatusBarProgressBarPanelDefaultFilledBackgroundFill.Equals(CreateDefaultStatusBarProgressBarPanelDefaultFilledBackgroundFill()));
		}
		#endregion
		
		#region StatusBarProgressBarPanelDefaultFilledForeColor
		/// <summary>
		/// Gets or sets the default filled foreground <see cref="Color"/> for all statusbar progress bar panel
		/// texts.
		/// </summary>
		/// <value>
		/// The default filled foreground <see cref="Color"/> for all statusbar progress bar panel texts.
		/// </value>
		[Category("Appearance"), Description("The default foreground color for a progress bar panel's filled area.")]
		public Color StatusBarProgressBarPanelDefaultFilledForeColor {
			get {
				return this.defaultStatusBarProgressBarPanelDefaultFilledForeColor;
			}
			set {
				if (this.defaultStatusBarProgressBarPanelDefaultFilledForeColor == value)
					return;
				
				this.defaultStatusBarProgressBarPanelDefaultFilledForeColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarProgressBarPanelDefaultFilledForeColor"/> property to its default
		/// value.
		/// </summary>
		public virtual void ResetStatusBarProgressBarPanelDefaultFilledForeColor() {
			this.StatusBarProgressBarPanelDefaultFilledForeColor = this.DefaultStatusBarProgressBarPanelDefaultFilledForeColor;
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarProgressBarPanelDefaultFilledForeColor"/>
		/// property should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarProgressBarPanelDefaultFilledForeColor"/> property
		/// should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarProgressBarPanelDefaultFilledForeColor() {
			return (this.StatusBarProgressBarPanelDefaultFilledForeColor != this.DefaultStatusBarProgressBarPanelDefaultFilledForeColor);
		}
		#endregion

		#region StatusBarProgressBarPanelDefaultUnfilledBackgroundFill
		/// <summary>
		/// Gets or sets a default background fill for a statusbar progress bar panel unfilled area.
		/// </summary>
		/// <value>A default background fill for a statusbar progress bar panel unfilled area.</value>
		[Category("Appearance"), Description("The default BackgroundFill for a progress bar panel's unfilled area.")]
		public BackgroundFill StatusBarProgressBarPanelDefaultUnfilledBackgroundFill {
			get {
				return this.defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill;
			}
			set {
				// Null is accepted and matches the default, which leaves the unfilled area
				// unpainted apart from its text.
				if (this.defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill == value)
					return;

				if (this.defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill != null)
					this.defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill.PropertyChanged -= rendererChildFillProperty_PropertyChanged;
				
				this.defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill = value;
				
				if (this.defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill != null)
					this.defaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill.PropertyChanged += rendererChildFillProperty_PropertyChanged;
				
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarProgressBarPanelDefaultUnfilledBackgroundFill"/> property to its
		/// default value.
		/// </summary>
		public virtual void ResetStatusBarProgressBarPanelDefaultUnfilledBackgroundFill() {
			this.StatusBarProgressBarPanelDefaultUnfilledBackgroundFill = CreateDefaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill();
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarProgressBarPanelDefaultUnfilledBackgroundFill"/>
		/// property should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarProgressBarPanelDefaultUnfilledBackgroundFill"/>
		/// property should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarProgressBarPanelDefaultUnfilledBackgroundFill() {
			return (this.StatusBarProgressBarPanelDefaultUnfilledBackgroundFill != CreateDefaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill());
		}
		#endregion

		#region StatusBarProgressBarPanelDefaultUnfilledForeColor
		/// <summary>
		/// Gets or sets the default unfilled foreground <see cref="Color"/> for all statusbar progress bar panel
		/// texts.
		/// </summary>
		/// <value>
		/// The default unfilled foreground <see cref="Color"/> for all statusbar progress bar panel texts.
		/// </value>
		[Category("Appearance"), Description("The default foreground color for a progress bar panel's unfilled area.")]
		public Color StatusBarProgressBarPanelDefaultUnfilledForeColor {
			get {
				return this.defaultStatusBarProgressBarPanelDefaultUnfilledForeColor;
			}
			set {
				if (this.defaultStatusBarProgressBarPanelDefaultUnfilledForeColor == value)
					return;
				
				this.defaultStatusBarProgressBarPanelDefaultUnfilledForeColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarProgressBarPanelDefaultUnfilledForeColor"/> property to its default
		/// value.
		/// </summary>
		public virtual void ResetStatusBarProgressBarPanelDefaultUnfilledForeColor() {
			this.StatusBarProgressBarPanelDefaultUnfilledForeColor = this.DefaultStatusBarProgressBarPanelDefaultUnfilledForeColor;
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="StatusBarProgressBarPanelDefaultUnfilledForeColor"/>
		/// property should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="StatusBarProgressBarPanelDefaultUnfilledForeColor"/>
		/// property should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarProgressBarPanelDefaultUnfilledForeColor() {
			return (this.StatusBarProgressBarPanelDefaultUnfilledForeColor != this.DefaultStatusBarProgressBarPanelDefaultUnfilledForeColor);
		}
		#endregion
	}
}
