using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	/// <summary>
	/// Provides a means to customize the rendering of <see cref="StatusBar"/> controls.
	/// </summary>
	public class MetroStatusBarRenderer : StatusBarRenderer {
		private BackgroundFill statusBarBackgroundFill;
		private Color statusBarGripperDarkColor;
		private Color statusBarGripperLightColor;
		private BackgroundFill statusBarPanelDefaultBackgroundFill;
		private Color statusBarPanelDefaultDisabledForeColor;
		private Color statusBarPanelDefaultForeColor;
		private BackgroundFill statusBarProgressBarPanelDefaultFilledBackgroundFill;
		private BackgroundFill statusBarProgressBarPanelDefaultUnfilledBackgroundFill;

		/// <summary>
		/// Initializes a new instance of the <see cref="MetroStatusBarRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> to use to initialize the default renderer values.</param>
		public MetroStatusBarRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
		}

		/// <summary>
		/// Releases the unmanaged resources used by the product and releases optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			// The base class is disposed first; then each fill is detached so it no longer keeps
			// this renderer alive through its PropertyChanged handler.
			base.Dispose(disposing);

			if (disposing) {
				if (statusBarBackgroundFill != null)
					statusBarBackgroundFill.PropertyChanged -= new EventHandler(this.OnChildPropertyChanged);
				statusBarBackgroundFill = null;
				if (statusBarPanelDefaultBackgroundFill != null)
					statusBarPanelDefaultBackgroundFill.PropertyChanged -= new EventHandler(this.OnChildPropertyChanged);
				statusBarPanelDefaultBackgroundFill = null;
				if (statusBarProgressBarPanelDefaultFilledBackgroundFill != null)
					statusBarProgressBarPanelDefaultFilledBackgroundFill.PropertyChanged -= new EventHandler(this.OnChildPropertyChanged);
				statusBarProgressBarPanelDefaultFilledBackgroundFill = null;
				if (statusBarProgressBarPanelDefaultUnfilledBackgroundFill != null)
					statusBarProgressBarPanelDefaultUnfilledBackgroundFill.PropertyChanged -= new EventHandler(this.OnChildPropertyChanged);
				statusBarProgressBarPanelDefaultUnfilledBackgroundFill = null;
			}
		}

		// Creates the default statusbar background fill that is created when the renderer is instantiated or the StatusBarBackgroundFill property is reset.
		/// <include file='Bars.xml' path='Bars/StatusBarRenderer[@name="CreateDefaultStatusBarBackgroundFill"]/*'/>
		internal virtual BackgroundFill CreateDefaultStatusBarBackgroundFill() {
			// Each call returns a new fill. Callers compare it by value for serialization and take
			// ownership of it when it is assigned.
			return new SolidColorBackgroundFill(this.ColorScheme.StatusBarBack);
		}

		// Creates the default statusbar panel default background fill that is created when the renderer is instantiated or the StatusBarPanelDefaultBackgroundFill property is reset.
		/// <include file='Bars.xml' path='Bars/StatusBarRenderer[@name="CreateDefaultStatusBarPanelDefaultBackgroundFill"]/*'/>
		internal virtual BackgroundFill CreateDefaultStatusBarPanelDefaultBackgroundFill() {
			return null;
		}

		// Creates the default statusbar progress bar panel default filled background fill that is created when the renderer is instantiated or the StatusBarProgressBarPanelDefaultFilledBackgroundFill property is reset.
		/// <include file='Bars.xml' path='Bars/StatusBarRenderer[@name="CreateDefaultStatusBarProgressBarPanelDefaultFilledBackgroundFill"]/*'/>
		internal virtual BackgroundFill CreateDefaultStatusBarProgressBarPanelDefaultFilledBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.StatusBarProgressFilledBack);
		}

		// Creates the default statusbar progress bar panel default unfilled background fill that is created when the renderer is instantiated or the StatusBarProgressBarPanelDefaultUnfilledBackgroundFill property is reset.
		/// <include file='Bars.xml' path='Bars/StatusBarRenderer[@name="CreateDefaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill"]/*'/>
		internal virtual BackgroundFill CreateDefaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.StatusBarProgressUnfilledBack);
		}

		/// <summary>
		/// Gets a value indicating whether all properties should be reset on a system color change notification by default.
		/// </summary>
		/// <value>
		/// <c>true</c> if all properties should be reset on a system color change notification by default; otherwise, <c>false</c>.
		/// </value>
		internal override bool DefaultResetAllPropertiesOnSystemColorChange {
			get {
				// The Metro look takes all of its colours from the scheme, so a system colour
				// change resets every property by default.
				return true;
			}
		}

		/// <summary>
		/// Gets the default <see cref="Color"/> used to draw the dark part of the gripper.
		/// </summary>
		/// <value>The default<see cref="Color"/> used to draw the dark part of the gripper.</value>
		internal virtual Color DefaultStatusBarGripperDarkColor {
			get {
				return this.ColorScheme.StatusBarGripperDark;
			}
		}

		/// <summary>
		/// Gets the default <see cref="Color"/> used to draw the light part of the gripper.
		/// </summary>
		/// <value>The default<see cref="Color"/> used to draw the light part of the gripper.</value>
		internal virtual Color DefaultStatusBarGripperLightColor {
			get {
				return this.ColorScheme.StatusBarGripperLight;
			}
		}

		/// <summary>
		/// Gets the default disabled foreground <see cref="Color"/> of statusbar panel text.
		/// </summary>
		/// <value>
		/// The default disabled foreground <see cref="Color"/> of statusbar panel text.
		/// </value>
		internal virtual Color DefaultStatusBarPanelDefaultDisabledForeColor {
			get {
				return this.ColorScheme.StatusBarPanelDisabledText;
			}
		}

		/// <summary>
		/// Gets the default foreground <see cref="Color"/> of statusbar panel text.
		/// </summary>
		/// <value>
		/// The default foreground <see cref="Color"/> of statusbar panel text.
		/// </value>
		internal virtual Color DefaultStatusBarPanelDefaultForeColor {
			get {
				return this.ColorScheme.StatusBarPanelText;
			}
		}

		// Forwards the property changed notification from a child object.
		private void OnChildPropertyChanged(object sender, EventArgs e) {
			// A change inside a fill is raised as a change of this renderer, so an edit to a
			// nested fill repaints the bar the same way replacing the fill does.
			this.OnPropertyChanged(e);
		}

		/// <summary>
		/// Gets or sets the Base color scheme to use when displaying the controls when visual styles aren't enabled.
		/// </summary>
		/// <value>The Base color scheme to use when displaying the controls when visual styles aren't enabled.</value>
		[DefaultValue(WindowsColorSchemeType.Metro)]
		[Description("The WindowsColorSchemeType to use as a base for the colors.")]
		[Category("Appearance")]
		[RefreshProperties(RefreshProperties.All)]
		// Using the RefreshProperties attribute for this specific property ensures that all properties are reset in the designer when this property changes
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WindowsColorSchemeType BaseColorSchemeType {
			get {
				return this.ColorScheme.BaseColorSchemeType;
			}
			set {
				// A scheme change replaces the colours and then resets properties. Because the
				// default for this renderer is true, every value is overwritten, including ones
				// set in the designer.
				if (this.ColorScheme.BaseColorSchemeType != value) {
					this.ColorScheme = WindowsColorScheme.GetColorScheme(value);
					this.ResetAll(this.ResetAllPropertiesOnSystemColorChange);
				}
			}
		}

		/// <summary>
		/// Draws the statusbar background.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information for event.</param>
		/// <param name="bounds">The bounds in which to render.</param>
		/// <param name="statusBar">The <see cref="StatusBar"/> that is being drawn.</param>
		public override void DrawStatusBarBackground(PaintEventArgs e, Rectangle bounds, StatusBar statusBar) {
			BackgroundFill backgroundFill = this.StatusBarBackgroundFill;
			if (backgroundFill == null)
				return;

			backgroundFill.Draw(e.Graphics, bounds, bounds);
		}

		/// <summary>
		/// Draws the statusbar gripper if the gripper is present.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information for event.</param>
		/// <param name="bounds">The bounds in which to render.</param>
		/// <param name="statusBar">The <see cref="StatusBar"/> that is being drawn.</param>
		public override void DrawStatusBarGripper(PaintEventArgs e, Rectangle bounds, StatusBar statusBar) {
			Color backColor = this.StatusBarGripperDarkColor;
			// The light colour falls back to the dark colour when it is empty, so a scheme with a
			// single gripper colour still paints both squares.
			Color color = DrawingHelper.ResolveFirstNonEmptyColor(new Color[] { this.StatusBarGripperLightColor, this.StatusBarGripperDarkColor });
			// When neither colour would be visible, nothing is painted.
			if (((backColor.IsEmpty) || (backColor.A == 0)) && ((color.IsEmpty) || (color.A == 0)))
				return;

			bool isRightToLeft = statusBar.IsRightToLeft;

			// The unit gap and offset scale with DPI. At 150% a logical 1 and 4 might become 1 or
			// 2 and 6, so the nine-dot triangle keeps its proportions.
			int squareSize = DpiAwareElementExtensions.ScaleLogicalValue(statusBar, 1);

			// Calculate standard decoration size
			Size decorationSize = DpiAwareElementExtensions.ScaleLogicalValue(statusBar, new Size(1, 1));
			int decorationOffset = DpiAwareElementExtensions.ScaleLogicalValue(statusBar, 4);

			// Calculate the top
			int top = bounds.Bottom - decorationOffset - decorationSize.Height;

			// Define decoration drawer function
			void DrawDecoration(int decorationX, int decorationY) {
				// Each dot is a light square with a dark square one step up and toward the inner
				// side, which gives an embossed look; in right-to-left the shadow offset is
				// mirrored to the right.
				SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(decorationX, decorationY, decorationSize.Width, decorationSize.Height), color);
				if (isRightToLeft)
					SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(decorationX + squareSize, decorationY - squareSize, decorationSize.Width, decorationSize.Height), backColor);
				else
					SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(decorationX - squareSize, decorationY - squareSize, decorationSize.Width, decorationSize.Height), backColor);
			}

			int x;

			// Draw from the left when right-to-left
			if (isRightToLeft) {

				// Bottom row
				x = bounds.Left;
				DrawDecoration(x, top);
				x += decorationSize.Width + squareSize;
				DrawDecoration(x, top);
				x += decorationSize.Width + squareSize;
				DrawDecoration(x, top);
				x += decorationSize.Width + squareSize;
				DrawDecoration(x, top);

				// Middle rows
				x = x - (decorationSize.Width + squareSize);
				top -= decorationSize.Height + squareSize;
				DrawDecoration(x, top);
				x -= decorationSize.Width + squareSize;
				DrawDecoration(x, top);
				x -= decorationSize.Width + squareSize;
				DrawDecoration(x, top);
				top -= decorationSize.Height + squareSize;
				DrawDecoration(x, top);

				// Upper rows
				x += decorationSize.Width + squareSize;
				DrawDecoration(x, top);
				top -= decorationSize.Height + squareSize;
				DrawDecoration(x - (decorationSize.Width + squareSize), top);

			} else {

				// Bottom row
				x = bounds.Right - decorationOffset - decorationSize.Width;
				DrawDecoration(x, top);
				x -= decorationSize.Width + squareSize;
				DrawDecoration(x, top);
				x -= decorationSize.Width + squareSize;
				DrawDecoration(x, top);
				x -= decorationSize.Width + squareSize;
				DrawDecoration(x, top);

				// Middle rows
				x = x + (decorationSize.Width + squareSize);
				top -= decorationSize.Height + squareSize;
				DrawDecoration(x, top);
				x += decorationSize.Width + squareSize;
				DrawDecoration(x, top);
				x += decorationSize.Width + squareSize;
				DrawDecoration(x, top);
				top -= decorationSize.Height + squareSize;
				DrawDecoration(x, top);

				// Upper rows
				x -= decorationSize.Width + squareSize;
				DrawDecoration(x, top);
				top -= decorationSize.Height + squareSize;
				DrawDecoration(x + (decorationSize.Width + squareSize), top);

			}
		}

		/// <summary>
		/// Draws a <see cref="StatusBarLabelPanel"/> instance.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information for event.</param>
		/// <param name="bounds">The bounds in which to render.</param>
		/// <param name="panel">The <see cref="StatusBarLabelPanel"/> to draw.</param>
		public override void DrawStatusBarLabelPanel(PaintEventArgs e, Rectangle bounds, StatusBarLabelPanel panel) {
			bool isRightToLeft = panel.IsRightToLeft;

			// Scale values
			SizeF dpiScaleFactor = panel.DpiScaleFactor;

			// Calculate content rectangle
			Padding contentMargin = DpiHelper.ScalePadding(panel.Padding, dpiScaleFactor);
			Rectangle contentBounds = new Rectangle(
				bounds.Left + contentMargin.Left,
				bounds.Top + contentMargin.Top,
				bounds.Width - contentMargin.Horizontal,
				bounds.Height - contentMargin.Vertical
			);

			// Draw the background
			BackgroundFill backgroundFill = panel.BackgroundFill ?? this.statusBarPanelDefaultBackgroundFill;
			if (backgroundFill != null)
				backgroundFill.Draw(e.Graphics, bounds);

			// Draw the image, providing the contentBounds rectangle is changed to account for the image
			Image image = panel.GetImage();
			if (image != null) {

				// Calculate the image size
				Size imageSize = (panel.ImageSizeToFit) ? DpiHelper.ScaleSize(StatusBarPanelImageDefaultSize, dpiScaleFactor) : DpiHelper.GetScaledImageSize(image, dpiScaleFactor);

				// Adjust the content bounds and calculate the image's X and Y coordinates
				int imageSpacedSize = imageSize.Width + DpiHelper.ScaleInt32(StatusBarPanelImageTextMargin, dpiScaleFactor);
				int imageY = contentBounds.Top + (contentBounds.Height - imageSize.Height) / 2;
				// Right-to-left mirrors the image position, so ImageBeforeText places the image on
				// the right.
				bool isBefore = (panel.ImageLayoutStyle == StatusBarPanelImageLayoutStyle.ImageBeforeText);
				if (isRightToLeft)
					isBefore = !isBefore;
				int imageX;
				if (isBefore) {
					imageX = contentBounds.Left;
					// The text area loses the image width plus the scaled image-text margin on
					// whichever side holds the image, so the text never overlaps it.
					contentBounds.X += imageSpacedSize;
					contentBounds.Width -= imageSpacedSize;
				}
				else {
					imageX = contentBounds.Right - imageSize.Width;
					contentBounds.Width -= imageSpacedSize;
				}

				DrawingHelper.DrawImage(e.Graphics, image, imageX, imageY, imageSize.Width, imageSize.Height, 1, RotateFlipType.RotateNoneFlipNone);
			}

			// Draw the text
			if (panel.Text != null) {
				StringFormat stringFormat = DrawingHelper.GetStringFormat(
					((panel.HorizontalAlignment == HorizontalAlignment.Left) ? (isRightToLeft ? StringAlignment.Far : StringAlignment.Near) : ((panel.HorizontalAlignment == HorizontalAlignment.Right) ? (isRightToLeft ? StringAlignment.Near : StringAlignment.Far) : StringAlignment.Center)),
					StringAlignment.Center,
					panel.TextTrimming,
					false,
					false
				);
				try {
					// A disabled panel always uses the renderer's disabled colour and ignores the
					// panel's own ForeColor. An enabled panel falls back to the renderer default
					// when its ForeColor is empty.
					Color foreColor = (panel.Enabled) ? DrawingHelper.ResolveFirstNonEmptyColor(new Color[] { panel.ForeColor, this.StatusBarPanelDefaultForeColor }) : this.StatusBarPanelDefaultDisabledForeColor;
					bool isUnderlined = false;
					if (panel.IsLink) {

						// Handle hyperlink colors
						if (panel.Enabled) {
							if (panel.IsMouseCaptured)
								foreColor = StatusBarPanelActiveLinkColor;
							else if (panel.LinkVisited)
								foreColor = StatusBarPanelVisitedLinkColor;
							else
								foreColor = StatusBarPanelLinkColor;
						}

						// Handle hyperlink underlining
						switch (panel.LinkBehavior) {
							case StatusBarLabelPanelLinkBehavior.AlwaysUnderline:
								isUnderlined = true;
								break;
							case StatusBarLabelPanelLinkBehavior.HoverUnderline:
								// With hover underlining, a captured mouse counts as hovering even
								// when the pointer has left the panel. Otherwise the panel bounds
								// are converted to screen coordinates so they can be compared with
								// Control.MousePosition.
								if (!panel.IsMouseCaptured) {
									Rectangle screenBounds = panel.StatusBar.RectangleToScreen(bounds);
									if (!screenBounds.Contains(Control.MousePosition))
										break;
								}
								isUnderlined = true;
								break;
						}
					}

					Font scaledFont = DpiHelper.AutoScaleFont(StatusBarPanelDefaultFont, dpiScaleFactor);
					try {
						// A derived font is created for the underline style and disposed right
						// after drawing; the scaled font it was built from is disposed in the
						// finally block.
						using (Font font = new Font(scaledFont, (isUnderlined ? FontStyle.Underline : FontStyle.Regular)))
							DrawingHelper.DrawString(e.Graphics, panel.Text, font, foreColor, contentBounds, stringFormat);
					}
					finally {
						if (scaledFont != null) ((IDisposable)scaledFont).Dispose();
					}
				}
				finally {
					if (stringFormat != null) ((IDisposable)stringFormat).Dispose();
				}
			}

			// Draw the border
			if (panel.Border != null)
				panel.Border.Draw(e.Graphics, bounds);
		}

		/// <summary>
		/// Draws a <see cref="StatusBarProgressBarPanel"/> instance.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information for event.</param>
		/// <param name="bounds">The bounds in which to render.</param>
		/// <param name="panel">The <see cref="StatusBarProgressBarPanel"/> to draw.</param>
		public override void DrawStatusBarProgressBarPanel(PaintEventArgs e, Rectangle bounds, StatusBarProgressBarPanel panel) {
			bool isRightToLeft = panel.IsRightToLeft;

			// Scale values
			SizeF dpiScaleFactor = panel.DpiScaleFactor;

			// Calculate content rectangle
			Padding contentMargin = DpiHelper.ScalePadding(panel.Padding, dpiScaleFactor);
			Rectangle contentBounds = new Rectangle(
				bounds.Left + contentMargin.Left,
				bounds.Top + contentMargin.Top,
				bounds.Width - contentMargin.Horizontal,
				bounds.Height - contentMargin.Vertical
			);

			// Cannot proceed if there is no room
			if ((contentBounds.Width <= 0) || (panel.Maximum - panel.Minimum <= 0))
				return;

			// Calculate the progress as a percentage
			float percentage = (float)(panel.Value - panel.Minimum) / (float)(panel.Maximum - panel.Minimum);

			// Initialize the filled and unfilled rectangles
			Rectangle filledBounds = contentBounds;
			Rectangle unfilledBounds = contentBounds;

			// Resize the clipped bounds
			if (panel.Style == StatusBarProgressBarPanelStyle.Marquee) {
				// A marquee segment is 40% of the content width, centred on the position the
				// progress fraction gives (mirrored right-to-left). With a content width of 200
				// and a fraction of 0.5, it starts at Left + 100, is 80 wide, and shifts left by
				// 40 to span 60..140 relative to Left.
				filledBounds = new Rectangle(
					contentBounds.Left + ((int)((((isRightToLeft) ? 1.0 - percentage : percentage) * contentBounds.Width))),
					contentBounds.Top,
					(int)(0.4f * contentBounds.Width),
					contentBounds.Height
				);
				filledBounds.X -= filledBounds.Width / 2;
				// Clipping to the content bounds trims the segment where it runs off either end,
				// so near 0 or 1 only part of it is visible; the unfilled rectangle keeps the
				// whole content width and is painted first underneath.
				filledBounds = Rectangle.Intersect(filledBounds, contentBounds);
			}
			else {
				if (isRightToLeft) {
					// The cast truncates, so a width of 199 at 0.5 fills 99 and leaves 100
					// unfilled; the two widths always add up to the content width.
					filledBounds.Width = (int)(percentage * contentBounds.Width);
					filledBounds.X = contentBounds.Right - filledBounds.Width;
					unfilledBounds.Width = contentBounds.Width - filledBounds.Width;
				}
				else {
					filledBounds.Width = (int)(percentage * contentBounds.Width);
					unfilledBounds.X += filledBounds.Width;
					unfilledBounds.Width = contentBounds.Width - filledBounds.Width;
				}
			}

			// Draw the text
			StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Center, panel.TextTrimming, false, false);
			try {

				// Store the old graphics clip
				RectangleF oldClip = e.Graphics.ClipBounds;

				// Calculate the scaled font
				Font scaledFont = (!String.IsNullOrEmpty(panel.Text)) ? DpiHelper.AutoScaleFont(StatusBarPanelDefaultFont, dpiScaleFactor) : null;
				try {

					// Draw the unfilled part
					if (unfilledBounds.Width > 0) {
						// Each fill is drawn across the whole content rectangle and cut down by
						// the clip, so a gradient keeps the same geometry no matter how much is
						// filled. The clip is intersected with the existing clip so nothing paints
						// outside the region already requested.
						e.Graphics.SetClip(RectangleF.Intersect(oldClip, unfilledBounds));
						if (this.statusBarProgressBarPanelDefaultUnfilledBackgroundFill != null)
							this.statusBarProgressBarPanelDefaultUnfilledBackgroundFill.Draw(e.Graphics, contentBounds);
					}

					// Draw the filled part
					if (filledBounds.Width > 0) {
						e.Graphics.SetClip(RectangleF.Intersect(oldClip, filledBounds));
						if (this.statusBarProgressBarPanelDefaultFilledBackgroundFill != null)
							this.statusBarProgressBarPanelDefaultFilledBackgroundFill.Draw(e.Graphics, contentBounds);
					}

					// Re-set the clip and draw the text and border
					e.Graphics.SetClip(oldClip);
					if (scaledFont != null)
						DrawingHelper.DrawString(e.Graphics, panel.Text, scaledFont, this.StatusBarPanelDefaultForeColor, contentBounds, stringFormat);
					if (panel.Border != null)
						panel.Border.Draw(e.Graphics, bounds);
				}
				finally {
					if (scaledFont != null) ((IDisposable)scaledFont).Dispose();
				}
			}
			finally {
				if (stringFormat != null) ((IDisposable)stringFormat).Dispose();
			}
		}

		/// <summary>
		/// Resets all properties to their default values.
		/// </summary>
		/// <param name="force">Indicates whether to force a reset, even if serialization checks indicated that a value needs to be serialized.</param>
		protected override void ResetAll(bool force) {
			base.ResetAll(force);

			// Without force, only properties that already match their defaults are rebuilt, which
			// picks up new scheme colours while keeping values the user changed.
			if (force || !this.ShouldSerializeStatusBarBackgroundFill())
				this.ResetStatusBarBackgroundFill();
			if (force || !this.ShouldSerializeStatusBarGripperDarkColor())
				this.ResetStatusBarGripperDarkColor();
			if (force || !this.ShouldSerializeStatusBarGripperLightColor())
				this.ResetStatusBarGripperLightColor();
			if (force || !this.ShouldSerializeStatusBarPanelDefaultBackgroundFill())
				this.ResetStatusBarPanelDefaultBackgroundFill();
			if (force || !this.ShouldSerializeStatusBarPanelDefaultDisabledForeColor())
				this.ResetStatusBarPanelDefaultDisabledForeColor();
			if (force || !this.ShouldSerializeStatusBarPanelDefaultForeColor())
				this.ResetStatusBarPanelDefaultForeColor();
			if (force || !this.ShouldSerializeStatusBarProgressBarPanelDefaultFilledBackgroundFill())
				this.ResetStatusBarProgressBarPanelDefaultFilledBackgroundFill();
			if (force || !this.ShouldSerializeStatusBarProgressBarPanelDefaultUnfilledBackgroundFill())
				this.ResetStatusBarProgressBarPanelDefaultUnfilledBackgroundFill();
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a statusbar.
		/// </summary>
		/// <value>The default <see cref="BackgroundFill"/> for a statusbar.</value>
		[Description("The BackgroundFill for a statusbar.")]
		[Category("Appearance")]
		public BackgroundFill StatusBarBackgroundFill {
			get {
				return this.statusBarBackgroundFill;
			}
			set {
				// This property rejects null, unlike the other fill properties. Because of that,
				// the null check below never fails, and DrawStatusBarBackground skips drawing only
				// before a fill is first assigned.
				if (value == null)
					throw new ArgumentNullException();

				if (this.statusBarBackgroundFill != value) {
					if (this.statusBarBackgroundFill != null)
						this.statusBarBackgroundFill.PropertyChanged -= new EventHandler(this.OnChildPropertyChanged);
					this.statusBarBackgroundFill = value;
					if (this.statusBarBackgroundFill != null)
						this.statusBarBackgroundFill.PropertyChanged += new EventHandler(this.OnChildPropertyChanged);
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetStatusBarBackgroundFill() {
			this.StatusBarBackgroundFill = this.CreateDefaultStatusBarBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="StatusBarBackgroundFill"/> property should be serialized.
		/// </summary>
		/// <returns>true if the property should be serialized; otherwise false.</returns>
		public virtual bool ShouldSerializeStatusBarBackgroundFill() {
			// A missing fill counts as non-default and is serialized. Equals compares by value
			// against a freshly created default, since the reset fill is always a new instance.
			if (this.StatusBarBackgroundFill != null)
				return !this.StatusBarBackgroundFill.Equals(this.CreateDefaultStatusBarBackgroundFill());
			return true;
		}

		/// <summary>
		/// Gets or sets the <see cref="Color"/> used to draw the dark part of the gripper.
		/// </summary>
		/// <value>The default<see cref="Color"/> used to draw the dark part of the gripper.</value>
		[Obsolete("Use StatusBarGripperLightColor and StatusBarGripperDarkColor instead.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Color StatusBarGripperForeColor {
			get {
				return this.StatusBarGripperDarkColor;
			}
			set {
				// This obsolete name only forwards to the dark colour and is hidden from the
				// designer and serialization, so only the new property is persisted.
				this.StatusBarGripperDarkColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="Color"/> used to draw the dark part of the gripper.
		/// </summary>
		/// <value>The default<see cref="Color"/> used to draw the dark part of the gripper.</value>
		[Description("The dark color of the gripper.")]
		[Category("Appearance")]
		public Color StatusBarGripperDarkColor {
			get {
				return this.statusBarGripperDarkColor;
			}
			set {
				if (this.statusBarGripperDarkColor != value) {
					this.statusBarGripperDarkColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarGripperDarkColor"/> to its default value.
		/// </summary>
		public virtual void ResetStatusBarGripperDarkColor() {
			this.StatusBarGripperDarkColor = this.DefaultStatusBarGripperDarkColor;
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="StatusBarGripperDarkColor"/> property should be serialized.
		/// </summary>
		/// <returns>true if the property should be serialized; otherwise false.</returns>
		public virtual bool ShouldSerializeStatusBarGripperDarkColor() {
			return (this.StatusBarGripperDarkColor != this.DefaultStatusBarGripperDarkColor);
		}

		/// <summary>
		/// Gets or sets the <see cref="Color"/> used to draw the light part of the gripper.
		/// </summary>
		/// <value>The default<see cref="Color"/> used to draw the light part of the gripper.</value>
		[Category("Appearance")]
		[Description("The light color of the gripper.")]
		public Color StatusBarGripperLightColor {
			get {
				return this.statusBarGripperLightColor;
			}
			set {
				if (this.statusBarGripperLightColor != value) {
					this.statusBarGripperLightColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarGripperLightColor"/> to its default value.
		/// </summary>
		public virtual void ResetStatusBarGripperLightColor() {
			this.StatusBarGripperLightColor = this.DefaultStatusBarGripperLightColor;
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="StatusBarGripperLightColor"/> property should be serialized.
		/// </summary>
		/// <returns>true if the property should be serialized; otherwise false.</returns>
		public virtual bool ShouldSerializeStatusBarGripperLightColor() {
			return (this.StatusBarGripperLightColor != this.DefaultStatusBarGripperLightColor);
		}

		/// <summary>
		/// Gets or sets the default <see cref="BackgroundFill"/> for a statusbar panel.
		/// </summary>
		/// <value>The default <see cref="BackgroundFill"/> for a statusbar panel.</value>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a statusbar panel.")]
		public BackgroundFill StatusBarPanelDefaultBackgroundFill {
			get {
				return this.statusBarPanelDefaultBackgroundFill;
			}
			set {
				if (this.statusBarPanelDefaultBackgroundFill != value) {
					if (this.statusBarPanelDefaultBackgroundFill != null)
						this.statusBarPanelDefaultBackgroundFill.PropertyChanged -= new EventHandler(this.OnChildPropertyChanged);
					this.statusBarPanelDefaultBackgroundFill = value;
					if (this.statusBarPanelDefaultBackgroundFill != null)
						this.statusBarPanelDefaultBackgroundFill.PropertyChanged += new EventHandler(this.OnChildPropertyChanged);
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelDefaultBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetStatusBarPanelDefaultBackgroundFill() {
			this.StatusBarPanelDefaultBackgroundFill = this.CreateDefaultStatusBarPanelDefaultBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="StatusBarPanelDefaultBackgroundFill"/> property should be serialized.
		/// </summary>
		/// <returns>true if the property should be serialized; otherwise false.</returns>
		public virtual bool ShouldSerializeStatusBarPanelDefaultBackgroundFill() {
			// Reference equality works here only because the default is null: only a null fill
			// counts as default, and any fill that is set gets serialized.
			return !Object.ReferenceEquals(this.StatusBarPanelDefaultBackgroundFill, this.CreateDefaultStatusBarPanelDefaultBackgroundFill());
		}

		/// <summary>
		/// Gets or sets the default disabled foreground <see cref="Color"/> of statusbar panel text.
		/// </summary>
		/// <value>The default disabled foreground <see cref="Color"/> of statusbar panel text.</value>
		[Description("The default disabled foreground color of statusbar panel text.")]
		[Category("Appearance")]
		public Color StatusBarPanelDefaultDisabledForeColor {
			get {
				return this.statusBarPanelDefaultDisabledForeColor;
			}
			set {
				if (this.statusBarPanelDefaultDisabledForeColor != value) {
					this.statusBarPanelDefaultDisabledForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelDefaultDisabledForeColor"/> to its default value.
		/// </summary>
		public virtual void ResetStatusBarPanelDefaultDisabledForeColor() {
			this.StatusBarPanelDefaultDisabledForeColor = this.DefaultStatusBarPanelDefaultDisabledForeColor;
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="StatusBarPanelDefaultDisabledForeColor"/> property should be serialized.
		/// </summary>
		/// <returns>true if the property should be serialized; otherwise false.</returns>
		public virtual bool ShouldSerializeStatusBarPanelDefaultDisabledForeColor() {
			return (this.StatusBarPanelDefaultDisabledForeColor != this.DefaultStatusBarPanelDefaultDisabledForeColor);
		}

		/// <summary>
		/// Gets or sets the default foreground <see cref="Color"/> of statusbar panel text.
		/// </summary>
		/// <value>The default foreground <see cref="Color"/> of statusbar panel text.</value>
		[Description("The default foreground color of statusbar panel text.")]
		[Category("Appearance")]
		public Color StatusBarPanelDefaultForeColor {
			get {
				return this.statusBarPanelDefaultForeColor;
			}
			set {
				if (this.statusBarPanelDefaultForeColor != value) {
					this.statusBarPanelDefaultForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelDefaultForeColor"/> to its default value.
		/// </summary>
		public virtual void ResetStatusBarPanelDefaultForeColor() {
			this.StatusBarPanelDefaultForeColor = this.DefaultStatusBarPanelDefaultForeColor;
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="StatusBarPanelDefaultForeColor"/> property should be serialized.
		/// </summary>
		/// <returns>true if the property should be serialized; otherwise false.</returns>
		public virtual bool ShouldSerializeStatusBarPanelDefaultForeColor() {
			return (this.StatusBarPanelDefaultForeColor != this.DefaultStatusBarPanelDefaultForeColor);
		}

		/// <summary>
		/// Gets or sets the default <see cref="BackgroundFill"/> for a progress bar panel's filled area.
		/// </summary>
		/// <value>The default <see cref="BackgroundFill"/> for a progress bar panel's filled area.</value>
		[Description("The default BackgroundFill for a progress bar panel's filled area.")]
		[Category("Appearance")]
		public BackgroundFill StatusBarProgressBarPanelDefaultFilledBackgroundFill {
			get {
				return this.statusBarProgressBarPanelDefaultFilledBackgroundFill;
			}
			set {
				if (this.statusBarProgressBarPanelDefaultFilledBackgroundFill != value) {
					if (this.statusBarProgressBarPanelDefaultFilledBackgroundFill != null)
						this.statusBarProgressBarPanelDefaultFilledBackgroundFill.PropertyChanged -= new EventHandler(this.OnChildPropertyChanged);
					this.statusBarProgressBarPanelDefaultFilledBackgroundFill = value;
					if (this.statusBarProgressBarPanelDefaultFilledBackgroundFill != null)
						this.statusBarProgressBarPanelDefaultFilledBackgroundFill.PropertyChanged += new EventHandler(this.OnChildPropertyChanged);
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarProgressBarPanelDefaultFilledBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetStatusBarProgressBarPanelDefaultFilledBackgroundFill() {
			this.StatusBarProgressBarPanelDefaultFilledBackgroundFill = this.CreateDefaultStatusBarProgressBarPanelDefaultFilledBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="StatusBarProgressBarPanelDefaultFilledBackgroundFill"/> property should be serialized.
		/// </summary>
		/// <returns>true if the property should be serialized; otherwise false.</returns>
		public virtual bool ShouldSerializeStatusBarProgressBarPanelDefaultFilledBackgroundFill() {
			return (this.StatusBarProgressBarPanelDefaultFilledBackgroundFill == null || !this.StatusBarProgressBarPanelDefaultFilledBackgroundFill.Equals(this.CreateDefaultStatusBarProgressBarPanelDefaultFilledBackgroundFill()));
		}

		/// <summary>
		/// Gets or sets the default <see cref="BackgroundFill"/> for a progress bar panel's unfilled area.
		/// </summary>
		/// <value>The default <see cref="BackgroundFill"/> for a progress bar panel's unfilled area.</value>
		[Description("The default BackgroundFill for a progress bar panel's unfilled area.")]
		[Category("Appearance")]
		public BackgroundFill StatusBarProgressBarPanelDefaultUnfilledBackgroundFill {
			get {
				return this.statusBarProgressBarPanelDefaultUnfilledBackgroundFill;
			}
			set {
				if (this.statusBarProgressBarPanelDefaultUnfilledBackgroundFill != value) {
					if (this.statusBarProgressBarPanelDefaultUnfilledBackgroundFill != null)
						this.statusBarProgressBarPanelDefaultUnfilledBackgroundFill.PropertyChanged -= new EventHandler(this.OnChildPropertyChanged);
					this.statusBarProgressBarPanelDefaultUnfilledBackgroundFill = value;
					if (this.statusBarProgressBarPanelDefaultUnfilledBackgroundFill != null)
						this.statusBarProgressBarPanelDefaultUnfilledBackgroundFill.PropertyChanged += new EventHandler(this.OnChildPropertyChanged);
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarProgressBarPanelDefaultUnfilledBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetStatusBarProgressBarPanelDefaultUnfilledBackgroundFill() {
			this.StatusBarProgressBarPanelDefaultUnfilledBackgroundFill = this.CreateDefaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="StatusBarProgressBarPanelDefaultUnfilledBackgroundFill"/> property should be serialized.
		/// </summary>
		/// <returns>true if the property should be serialized; otherwise false.</returns>
		public virtual bool ShouldSerializeStatusBarProgressBarPanelDefaultUnfilledBackgroundFill() {
			return (this.StatusBarProgressBarPanelDefaultUnfilledBackgroundFill == null || !this.StatusBarProgressBarPanelDefaultUnfilledBackgroundFill.Equals(this.CreateDefaultStatusBarProgressBarPanelDefaultUnfilledBackgroundFill()));
		}
	}
}
