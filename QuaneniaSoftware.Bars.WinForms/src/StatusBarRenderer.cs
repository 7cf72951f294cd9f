using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// Provides logic to draw elements of a <see cref="StatusBar"/>.
	/// </summary>
	[TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
	public abstract class StatusBarRenderer : UIRenderer, IStatusBarRenderer {

		private bool resetAllPropertiesOnSystemColorChange;
		private int statusBarGripperWidth;
		private Padding statusBarPadding;
		private Size statusBarPanelImageDefaultSize;
		private int statusBarPanelImageTextMargin;
		private Color statusBarPanelLinkColor;
		private Font statusBarPanelDefaultFont;
		private int statusBarPanelMargin;
		private Color statusBarPanelActiveLinkColor;
		private Color statusBarPanelVisitedLinkColor;
		internal static StatusBarRenderer DefaultStatusBarRenderer;

		/// <summary>
		/// Draws the background for a <see cref="StatusBar"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that represents the total rendering bounds of the element owning this renderer.</param>
		/// <param name="statusBar">The <see cref="StatusBar"/> being painted.</param>
		public abstract void DrawStatusBarBackground(PaintEventArgs e, Rectangle bounds, StatusBar statusBar);

		/// <summary>
		/// Draws the gripper for a <see cref="StatusBar"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that represents the total rendering bounds of the element owning this renderer.</param>
		/// <param name="statusBar">The <see cref="StatusBar"/> being painted.</param>
		public abstract void DrawStatusBarGripper(PaintEventArgs e, Rectangle bounds, StatusBar statusBar);

		/// <summary>
		/// Draws the background for a <see cref="StatusBarLabelPanel"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that represents the total rendering bounds of the element owning this renderer.</param>
		/// <param name="panel">The <see cref="StatusBarLabelPanel"/> being painted.</param>
		public abstract void DrawStatusBarLabelPanel(PaintEventArgs e, Rectangle bounds, StatusBarLabelPanel panel);

		/// <summary>
		/// Draws the background for a <see cref="StatusBarProgressBarPanel"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that represents the total rendering bounds of the element owning this renderer.</param>
		/// <param name="panel">The <see cref="StatusBarProgressBarPanel"/> being painted.</param>
		public abstract void DrawStatusBarProgressBarPanel(PaintEventArgs e, Rectangle bounds, StatusBarProgressBarPanel panel);

		/// <summary>
		/// Creates and initializes a new instance of this class.
		/// </summary>
		/// <param name="colorScheme">An <see cref="IWindowsColorScheme"/> of system colors to base rendering colors on.</param>
		protected StatusBarRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
			// The flag is set before the forced reset so it holds its default from the start and
			// is left untouched by ResetAll, which never resets it.
			this.ResetResetAllPropertiesOnSystemColorChange();
			// Passing true resets every property; without it the ShouldSerialize checks would
			// compare fields that are still unset, and the font check would call Equals on a null
			// font and throw.
			this.ResetAll(true); // Force reset
		}

		/// <summary>
		/// Returns a <see cref="Font"/> to use as the default <see cref="StatusBarPanelDefaultFont"/> value.
		/// </summary>
		/// <returns>A <see cref="Font"/>.</returns>
		internal virtual Font CreateDefaultStatusBarPanelDefaultFont() {
			// The menu font comes from the system on every call, so a reset picks up any change in
			// system font settings.
			return SystemInformation.MenuFont;
		}

		/// <summary>
		/// Gets the default <see cref="ResetAllPropertiesOnSystemColorChange"/> value.
		/// </summary>
		internal virtual bool DefaultResetAllPropertiesOnSystemColorChange {
			get { return false; }
		}

		/// <summary>
		/// Gets the default <see cref="StatusBarGripperWidth"/> value.
		/// </summary>
		internal virtual int DefaultStatusBarGripperWidth {
			get { return 18; }
		}

		/// <summary>
		/// Gets the default <see cref="StatusBarPadding"/> value.
		/// </summary>
		internal virtual Padding DefaultStatusBarPadding {
			// One pixel of padding at the top only; left, right and bottom are zero.
			get { return new Padding(0, 1, 0, 0); }
		}

		/// <summary>
		/// Gets the default <see cref="StatusBarPanelActiveLinkColor"/> value.
		/// </summary>
		internal virtual Color DefaultStatusBarPanelActiveLinkColor {
			get { return this.ColorScheme.StatusBarPanelLinkActiveText; }
		}

		/// <summary>
		/// Gets the default <see cref="StatusBarPanelImageDefaultSize"/> value.
		/// </summary>
		internal virtual Size DefaultStatusBarPanelImageDefaultSize {
			get { return new Size(16, 16); }
		}

		/// <summary>
		/// Gets the default <see cref="StatusBarPanelImageTextMargin"/> value.
		/// </summary>
		internal virtual int DefaultStatusBarPanelImageTextMargin {
			get { return 3; }
		}

		/// <summary>
		/// Gets the default <see cref="StatusBarPanelLinkColor"/> value.
		/// </summary>
		internal virtual Color DefaultStatusBarPanelLinkColor {
			get { return this.ColorScheme.StatusBarPanelLinkText; }
		}

		/// <summary>
		/// Gets the default <see cref="StatusBarPanelMargin"/> value.
		/// </summary>
		internal virtual int DefaultStatusBarPanelMargin {
			get { return 1; }
		}

		/// <summary>
		/// Gets the default <see cref="StatusBarPanelVisitedLinkColor"/> value.
		/// </summary>
		internal virtual Color DefaultStatusBarPanelVisitedLinkColor {
			get { return this.ColorScheme.StatusBarPanelLinkVisitedText; }
		}

		/// <summary>
		/// Gets the default renderer to be used.
		/// </summary>
		/// <value>A <see cref="StatusBarRenderer"/>.</value>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This property creates a new renderer each time it is accessed and should not be used. The property will be removed in a future release.")]
		public static StatusBarRenderer DefaultRenderer {
			// A new classic renderer is built on each access, so two reads never return the same
			// instance.
			get { return new WindowsClassicStatusBarRenderer(); }
		}

		/// <summary>
		/// Raises the <see cref="SystemUserPreferenceColorChanged"/> event.
		/// </summary>
		protected override void OnSystemUserPreferenceColorChanged() {
			base.OnSystemUserPreferenceColorChanged();

			// Reset all
			if (this.resetAllPropertiesOnSystemColorChange)
				this.ResetAll(true);
		}

		/// <summary>
		/// Resets properties to their default values.
		/// </summary>
		/// <param name="force">Whether to force a reset of all properties.</param>
		protected virtual void ResetAll(bool force) {
			// When not forced, only properties still equal to their defaults are reset, so values
			// set by the user survive a system color change while defaults that follow the color
			// scheme are refreshed.
			if (force || !this.ShouldSerializeStatusBarPadding()) this.ResetStatusBarPadding();
			if (force || !this.ShouldSerializeStatusBarGripperWidth()) this.ResetStatusBarGripperWidth();
			// The three link colors take their defaults from the color scheme, so these are the
			// values that change when system colors change.
			if (force || !this.ShouldSerializeStatusBarPanelActiveLinkColor()) this.ResetStatusBarPanelActiveLinkColor();
			// The font default is created anew on each call and compared with Equals rather than
			// by reference, so a font equal to the menu font counts as a default.
			if (force || !this.ShouldSerializeStatusBarPanelDefaultFont()) this.ResetStatusBarPanelDefaultFont();
			if (force || !this.ShouldSerializeStatusBarPanelImageDefaultSize()) this.ResetStatusBarPanelImageDefaultSize();
			if (force || !this.ShouldSerializeStatusBarPanelImageTextMargin()) this.ResetStatusBarPanelImageTextMargin();
			if (force || !this.ShouldSerializeStatusBarPanelLinkColor()) this.ResetStatusBarPanelLinkColor();
			if (force || !this.ShouldSerializeStatusBarPanelMargin()) this.ResetStatusBarPanelMargin();
			if (force || !this.ShouldSerializeStatusBarPanelVisitedLinkColor()) this.ResetStatusBarPanelVisitedLinkColor();
		}

		/// <summary>
		/// Gets or sets whether to reset all properties when a system color change event occurs.
		/// </summary>
		[Description("Whether to reset all properties when a system color change event occurs.")]
		[Category("Behavior")]
		public bool ResetAllPropertiesOnSystemColorChange {
			get { return this.resetAllPropertiesOnSystemColorChange; }
			set { this.resetAllPropertiesOnSystemColorChange = value; }
		}

		/// <summary>
		/// Resets the <see cref="ResetAllPropertiesOnSystemColorChange"/> property.
		/// </summary>
		public virtual void ResetResetAllPropertiesOnSystemColorChange() {
			this.ResetAllPropertiesOnSystemColorChange = this.DefaultResetAllPropertiesOnSystemColorChange;
		}

		/// <summary>
		/// Whether the <see cref="ResetAllPropertiesOnSystemColorChange"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeResetAllPropertiesOnSystemColorChange() {
			return (this.ResetAllPropertiesOnSystemColorChange != this.DefaultResetAllPropertiesOnSystemColorChange);
		}

		/// <summary>
		/// Gets or sets the width of a statusbar gripper.
		/// </summary>
		[Description("The width of a statusbar gripper.")]
		[Category("Appearance")]
		public int StatusBarGripperWidth {
			get { return this.statusBarGripperWidth; }
			set {
				// Setters raise PropertyChanged only when the value really changes, so a reset to
				// an equal value causes no repaint.
				if (this.statusBarGripperWidth != value) {
					this.statusBarGripperWidth = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarGripperWidth"/> property.
		/// </summary>
		public virtual void ResetStatusBarGripperWidth() {
			this.StatusBarGripperWidth = this.DefaultStatusBarGripperWidth;
		}

		/// <summary>
		/// Whether the <see cref="StatusBarGripperWidth"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarGripperWidth() {
			return (this.StatusBarGripperWidth != this.DefaultStatusBarGripperWidth);
		}

		/// <summary>
		/// Gets or sets the padding inside of a statusbar.
		/// </summary>
		[Description("The padding inside of a statusbar.")]
		[Category("Appearance")]
		public Padding StatusBarPadding {
			get { return this.statusBarPadding; }
			set {
				if (this.statusBarPadding == value)
					return;

				this.statusBarPadding = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPadding"/> property.
		/// </summary>
		public virtual void ResetStatusBarPadding() {
			this.StatusBarPadding = this.DefaultStatusBarPadding;
		}

		/// <summary>
		/// Whether the <see cref="StatusBarPadding"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPadding() {
			return (this.StatusBarPadding != this.DefaultStatusBarPadding);
		}

		/// <summary>
		/// Gets or sets the color of active link text.
		/// </summary>
		/// <value>A <see cref="Color"/> that represents active link text.</value>
		[Description("The color of active link text.")]
		[Category("Appearance")]
		public Color StatusBarPanelActiveLinkColor {
			get { return this.statusBarPanelActiveLinkColor; }
			set {
				if (this.statusBarPanelActiveLinkColor != value) {
					this.statusBarPanelActiveLinkColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelActiveLinkColor"/> property.
		/// </summary>
		public virtual void ResetStatusBarPanelActiveLinkColor() {
			this.StatusBarPanelActiveLinkColor = this.DefaultStatusBarPanelActiveLinkColor;
		}

		/// <summary>
		/// Whether the <see cref="StatusBarPanelActiveLinkColor"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelActiveLinkColor() {
			return (this.StatusBarPanelActiveLinkColor != this.DefaultStatusBarPanelActiveLinkColor);
		}

		/// <summary>
		/// Gets or sets the default Font to use when drawing statusbar panel text.
		/// </summary>
		[Description("The default Font to use when drawing statusbar panel text.")]
		[Category("Appearance")]
		public virtual Font StatusBarPanelDefaultFont {
			get { return this.statusBarPanelDefaultFont; }
			set {
				// Null is rejected because ShouldSerializeStatusBarPanelDefaultFont calls Equals
				// on this value.
				if (value == null) throw new ArgumentNullException();

				// The null check covers the first assignment made from the constructor, when the
				// field is still empty.
				if (this.statusBarPanelDefaultFont == null || !this.statusBarPanelDefaultFont.Equals(value)) {
					this.statusBarPanelDefaultFont = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelDefaultFont"/> property.
		/// </summary>
		public virtual void ResetStatusBarPanelDefaultFont() {
			this.StatusBarPanelDefaultFont = this.CreateDefaultStatusBarPanelDefaultFont();
		}

		/// <summary>
		/// Whether the <see cref="StatusBarPanelDefaultFont"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelDefaultFont() {
			// Throws if called before the font has been set, since the field starts as null.
			return (!this.StatusBarPanelDefaultFont.Equals(this.CreateDefaultStatusBarPanelDefaultFont()));
		}

		/// <summary>
		/// Gets or sets the default size of a statusbar panel image, which is used when sizing to fit.
		/// </summary>
		[Description("The default size of a statusbar panel image, which is used when sizing to fit.")]
		[Category("Appearance")]
		public Size StatusBarPanelImageDefaultSize {
			get { return this.statusBarPanelImageDefaultSize; }
			set {
				if (this.statusBarPanelImageDefaultSize != value) {
					this.statusBarPanelImageDefaultSize = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelImageDefaultSize"/> property.
		/// </summary>
		public virtual void ResetStatusBarPanelImageDefaultSize() {
			this.StatusBarPanelImageDefaultSize = this.DefaultStatusBarPanelImageDefaultSize;
		}

		/// <summary>
		/// Whether the <see cref="StatusBarPanelImageDefaultSize"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelImageDefaultSize() {
			return (!this.StatusBarPanelImageDefaultSize.Equals(this.DefaultStatusBarPanelImageDefaultSize));
		}

		/// <summary>
		/// Gets or sets the margin between statusbar panel images and their text.
		/// </summary>
		[Description("The margin between statusbar panel images and their text.")]
		[Category("Appearance")]
		public int StatusBarPanelImageTextMargin {
			get { return this.statusBarPanelImageTextMargin; }
			set {
				if (this.statusBarPanelImageTextMargin == value) return;
				this.statusBarPanelImageTextMargin = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelImageTextMargin"/> property.
		/// </summary>
		public virtual void ResetStatusBarPanelImageTextMargin() {
			this.StatusBarPanelImageTextMargin = this.DefaultStatusBarPanelImageTextMargin;
		}

		/// <summary>
		/// Whether the <see cref="StatusBarPanelImageTextMargin"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelImageTextMargin() {
			return (this.StatusBarPanelImageTextMargin != this.DefaultStatusBarPanelImageTextMargin);
		}

		/// <summary>
		/// Gets or sets the color of link text.
		/// </summary>
		/// <value>A <see cref="Color"/> that represents link text.</value>
		[Description("The color of link text.")]
		[Category("Appearance")]
		public Color StatusBarPanelLinkColor {
			get { return this.statusBarPanelLinkColor; }
			set {
				if (this.statusBarPanelLinkColor == value) return;
				this.statusBarPanelLinkColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelLinkColor"/> property.
		/// </summary>
		public virtual void ResetStatusBarPanelLinkColor() {
			this.StatusBarPanelLinkColor = this.DefaultStatusBarPanelLinkColor;
		}

		/// <summary>
		/// Whether the <see cref="StatusBarPanelLinkColor"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelLinkColor() {
			return (this.StatusBarPanelLinkColor != this.DefaultStatusBarPanelLinkColor);
		}

		/// <summary>
		/// Gets or sets the margin between statusbar panels.
		/// </summary>
		[Description("The margin between statusbar panels.")]
		[Category("Appearance")]
		public int StatusBarPanelMargin {
			get { return this.statusBarPanelMargin; }
			set {
				if (this.statusBarPanelMargin == value) return;
				this.statusBarPanelMargin = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelMargin"/> property.
		/// </summary>
		public virtual void ResetStatusBarPanelMargin() {
			this.StatusBarPanelMargin = this.DefaultStatusBarPanelMargin;
		}

		/// <summary>
		/// Whether the <see cref="StatusBarPanelMargin"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelMargin() {
			return (this.StatusBarPanelMargin != this.DefaultStatusBarPanelMargin);
		}

		/// <summary>
		/// Gets or sets the color of visited link text.
		/// </summary>
		/// <value>A <see cref="Color"/> that represents visited link text.</value>
		[Description("The color of visited link text.")]
		[Category("Appearance")]
		public Color StatusBarPanelVisitedLinkColor {
			get { return this.statusBarPanelVisitedLinkColor; }
			set {
				if (this.statusBarPanelVisitedLinkColor == value) return;
				this.statusBarPanelVisitedLinkColor = value;
				this.OnPropertyChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resets the <see cref="StatusBarPanelVisitedLinkColor"/> property.
		/// </summary>
		public virtual void ResetStatusBarPanelVisitedLinkColor() {
			this.StatusBarPanelVisitedLinkColor = this.DefaultStatusBarPanelVisitedLinkColor;
		}

		/// <summary>
		/// Whether the <see cref="StatusBarPanelVisitedLinkColor"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeStatusBarPanelVisitedLinkColor() {
			return (this.StatusBarPanelVisitedLinkColor != this.DefaultStatusBarPanelVisitedLinkColor);
		}
	}

	internal class StatusBarRendererFactory : IUIRendererFactory {
		internal static StatusBarRendererFactory DefaultStatusBarRendererFactory;

		IUIRenderer IUIRendererFactory.CreateRenderer() {
			// Visual Studio 2017, 2019 and 2022 schemes get the Metro renderer, which is the only
			// one here that is given the color scheme.
			if (UIRendererManager.ColorScheme.ColorSchemeType == WindowsColorSchemeType.VisualStudio2017 || UIRendererManager.ColorScheme.ColorSchemeType == WindowsColorSchemeType.VisualStudio2019 || UIRendererManager.ColorScheme.ColorSchemeType == WindowsColorSchemeType.VisualStudio2022)
				return new MetroStatusBarRenderer(UIRendererManager.ColorScheme);
			// The classic renderer is also the fallback when visual styles are unavailable, so the
			// Professional2007 check after it applies only when visual styles are supported.
			if (UIRendererManager.ColorScheme.ColorSchemeType == WindowsColorSchemeType.Default || !VisualStyleRenderer.IsSupported)
				return new WindowsClassicStatusBarRenderer();
			if (UIRendererManager.ColorScheme.ColorSchemeType == WindowsColorSchemeType.Professional2007)
				return new VisualStudioClassicStatusBarRenderer();
			// Any remaining scheme type falls through to the Office classic renderer.
			return new OfficeClassicStatusBarRenderer();
		}
	}
}
