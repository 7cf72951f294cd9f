using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	/// <summary>
	/// Represents a Bars visual theme that approximates the Windows Classic user interface style.
	/// </summary>
	public partial class WindowsClassicBarRenderer : QuaneniaSoftware.UI.WinForms.Controls.Bars.BarRenderer {

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultCommandLinkHotBorder"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultCommandLinkHotBorder() {
			this.ToolBarDefaultCommandLinkHotBorder = this.CreateDefaultToolBarDefaultCommandLinkHotBorder();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultCommandLinkHotBorder"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultCommandLinkHotBorder() {
			// A null border counts as non-default. Otherwise the value is compared with a newly
			// created default by Equals, not by reference.
			if (this.ToolBarDefaultCommandLinkHotBorder == null)
				return true;
			else
				return (!this.ToolBarDefaultCommandLinkHotBorder.Equals(this.CreateDefaultToolBarDefaultCommandLinkHotBorder()));
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> to use when drawing a toolbar command link displayed in a hot/pressed state.
		/// </summary>
		/// <value>The <see cref="BackgroundFill"/> to use when drawing a toolbar command link displayed in a hot/pressed state.</value>
		/// <exception cref="ArgumentNullException"><see paramref="value"/> is <see langword="null"/>.</exception>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a toolbar command link in a hot/pressed state.")]
		public QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill ToolBarDefaultCommandLinkHotPressedBackgroundFill {
			// The fill is stored by reference, not copied, so later edits to the same object show
			// up through this renderer.
			get {
				return this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill;
			}
			set {
                // Null is rejected before any handler is touched, so a failed set leaves the old
                // fill and its subscription in place.
                if (value == null) throw new ArgumentNullException();

                // This is reference comparison. A distinct but equal fill still goes through the
                // rewiring and raises a change.
                if (this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill != value) {

					// Unhook the old fill before replacing it. Otherwise edits to a fill that is
					// no longer used would keep raising change notifications here.
					if (this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill != null)
						this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);

					this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill = value;

					// Subscribing to the new fill makes edits to its own properties report as a
					// renderer change, not only whole-object replacement.
					if (this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill != null)
						this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill.PropertyChanged += new EventHandler(this.OnRendererPropertyChanged);

					// Raised only after the field and handlers are consistent, so listeners that
					// read the property see the new fill.
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultCommandLinkHotPressedBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultCommandLinkHotPressedBackgroundFill() {
			// Goes through the setter so handlers are rewired and a change is raised. If the
			// factory returns a fresh instance each call, the reference check always passes.
			this.ToolBarDefaultCommandLinkHotPressedBackgroundFill = this.CreateDefaultToolBarDefaultCommandLinkHotPressedBackgroundFill();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultCommandLinkHotPressedBackgroundFill"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultCommandLinkHotPressedBackgroundFill() {
			// An unset fill counts as non-default and is serialized.
			if (this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill == null) return true;
			// Value equality against a freshly built default, so a fill that was edited back to
			// default values is not saved.
			return (!this.defaultToolBarDefaultCommandLinkHotPressedBackgroundFill.Equals(this.CreateDefaultToolBarDefaultCommandLinkHotPressedBackgroundFill()));
		}

		/// <summary>
		/// Gets or sets a <see cref="SimpleBorder"/> to use when drawing a toolbar command link displayed in a hot/pressed state.
		/// </summary>
		[Category("Appearance")]
		[Description("The default SimpleBorder for a toolbar command link in a hot/pressed state.")]
		public QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder ToolBarDefaultCommandLinkHotPressedBorder {
			get {
				return this.defaultToolBarDefaultCommandLinkHotPressedBorder;
			}
			set {
				if (value == null) throw new ArgumentNullException();

				// Reference check: the same border assigned again does nothing, but an equal copy
				// replaces and rewires.
				if (this.defaultToolBarDefaultCommandLinkHotPressedBorder != value) {

					// Detach from the outgoing border so it no longer drives change events on this
					// renderer.
					if (this.defaultToolBarDefaultCommandLinkHotPressedBorder != null)
						this.defaultToolBarDefaultCommandLinkHotPressedBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);

					this.defaultToolBarDefaultCommandLinkHotPressedBorder = value;

					// The incoming border's own property edits now bubble up as renderer changes.
					if (this.defaultToolBarDefaultCommandLinkHotPressedBorder != null)
						this.defaultToolBarDefaultCommandLinkHotPressedBorder.PropertyChanged += new EventHandler(this.OnRendererPropertyChanged);

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultCommandLinkHotPressedBorder"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultCommandLinkHotPressedBorder() {
			this.ToolBarDefaultCommandLinkHotPressedBorder = this.CreateDefaultToolBarDefaultCommandLinkHotPressedBorder();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultCommandLinkHotPressedBorder"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultCommandLinkHotPressedBorder() {
			if (this.defaultToolBarDefaultCommandLinkHotPressedBorder == null)
				return true;
			else
				return (!this.defaultToolBarDefaultCommandLinkHotPressedBorder.Equals(this.CreateDefaultToolBarDefaultCommandLinkHotPressedBorder()));
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> to use when drawing a toolbar command link displayed in a selected state.
		/// </summary>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a toolbar command link in a selected state.")]
		public QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill ToolBarDefaultCommandLinkSelectedBackgroundFill {
			get {
				return this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill;
			}
            set {
                if (value == null) throw new ArgumentNullException();
                // Same swap order as the other fills: unhook old, store, hook new, then notify.
                if (this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill != value)  {

					if (this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill != null)
						this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);

					this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill = value;

					if (this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill != null)
						this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill.PropertyChanged += new EventHandler(this.OnRendererPropertyChanged);

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultCommandLinkSelectedBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultCommandLinkSelectedBackgroundFill() {
			this.ToolBarDefaultCommandLinkSelectedBackgroundFill = this.CreateDefaultToolBarDefaultCommandLinkSelectedBackgroundFill();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultCommandLinkSelectedBackgroundFill"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultCommandLinkSelectedBackgroundFill() {
			if (this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill == null) return true;
			return (!this.defaultToolBarDefaultCommandLinkSelectedBackgroundFill.Equals(this.CreateDefaultToolBarDefaultCommandLinkSelectedBackgroundFill()));
		}

		/// <summary>
		/// Gets or sets a <see cref="SimpleBorder"/> to use when drawing a toolbar command link displayed in a selected state.
		/// </summary>
		[Category("Appearance")]
		[Description("The default SimpleBorder for a toolbar command link in a selected state.")]
		public QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder ToolBarDefaultCommandLinkSelectedBorder {
			get {
				return this.defaultToolBarDefaultCommandLinkSelectedBorder;
			}
			set {
				if (value == null) throw new ArgumentNullException();

				// Same swap order as the other borders: unhook old, store, hook new, then notify.
				if (this.defaultToolBarDefaultCommandLinkSelectedBorder != value) {

					if (this.defaultToolBarDefaultCommandLinkSelectedBorder != null)
						this.defaultToolBarDefaultCommandLinkSelectedBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);

					this.defaultToolBarDefaultCommandLinkSelectedBorder = value;

					if (this.defaultToolBarDefaultCommandLinkSelectedBorder != null)
						this.defaultToolBarDefaultCommandLinkSelectedBorder.PropertyChanged += new EventHandler(this.OnRendererPropertyChanged);

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultCommandLinkSelectedBorder"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultCommandLinkSelectedBorder() {
			this.ToolBarDefaultCommandLinkSelectedBorder = this.CreateDefaultToolBarDefaultCommandLinkSelectedBorder();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultCommandLinkSelectedBorder"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultCommandLinkSelectedBorder() {
			if (this.defaultToolBarDefaultCommandLinkSelectedBorder == null)
				return true;
			else
				return (!this.defaultToolBarDefaultCommandLinkSelectedBorder.Equals(this.CreateDefaultToolBarDefaultCommandLinkSelectedBorder()));
		}

		/// <summary>
		/// Gets or sets the <see cref="Color"/> to use for the background color of a floating toolbar.
		/// </summary>
		[Category("Appearance")]
		[Description("The background color of a floating toolbar.")]
		public Color ToolBarDefaultFloatingBackColor {
			get {
				return this.defaultToolBarDefaultFloatingBackColor;
			}
			set {
				// Color equality also compares name and known-color state, so a named color and
				// the same ARGB built by value count as different and raise a change.
				if (this.defaultToolBarDefaultFloatingBackColor != value) {
					this.defaultToolBarDefaultFloatingBackColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultFloatingBackColor"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultFloatingBackColor() {
			// Assigns through the setter, which raises a change only if the current color differs
			// from the default.
			this.ToolBarDefaultFloatingBackColor = this.DefaultToolBarDefaultFloatingBackColor;
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultFloatingBackColor"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultFloatingBackColor() {
			// Uses Color equality, so an ARGB-identical but differently created color is still
			// serialized.
			return (this.ToolBarDefaultFloatingBackColor != this.DefaultToolBarDefaultFloatingBackColor);
		}

		/// <summary>
		/// Gets or sets a <see cref="SimpleBorder"/> to use around a floating toolbar.
		/// </summary>
		[Category("Appearance")]
		[Description("The default SimpleBorder for a floating toolbar.")]
		public QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder ToolBarDefaultFloatingBorder {
			get {
				return this.defaultToolBarDefaultFloatingBorder;
			}
			// Unlike the fill properties, this setter has no null guard. Null is stored, the old
			// border is unhooked and nothing new is hooked.
			set {
				if (this.defaultToolBarDefaultFloatingBorder != value)  {

					// Unhook first so a replaced or cleared border stops notifying this renderer.
					if (this.defaultToolBarDefaultFloatingBorder != null)
						this.defaultToolBarDefaultFloatingBorder.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);

					this.defaultToolBarDefaultFloatingBorder = value;

					if (this.defaultToolBarDefaultFloatingBorder != null)
						this.defaultToolBarDefaultFloatingBorder.PropertyChanged += new EventHandler(this.OnRendererPropertyChanged);

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultFloatingBorder"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultFloatingBorder() {
			this.ToolBarDefaultFloatingBorder = this.CreateDefaultToolBarDefaultFloatingBorder();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultFloatingBorder"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultFloatingBorder() {
			// When the border has been set to null this returns true, so null is reported as a
			// non-default value.
			if (this.defaultToolBarDefaultFloatingBorder == null)
				return true;
			else
				return (!this.defaultToolBarDefaultFloatingBorder.Equals(this.CreateDefaultToolBarDefaultFloatingBorder()));
		}

		/// <summary>
		/// Gets or sets the <see cref="Color"/> to use for the foreground color of a floating toolbar.
		/// </summary>
		[Category("Appearance")]
		[Description("The foreground color of a floating toolbar.")]
		public Color ToolBarDefaultFloatingForeColor {
			get {
				return this.defaultToolBarDefaultFloatingForeColor;
			}
			set {
				if (this.defaultToolBarDefaultFloatingForeColor != value) {
					this.defaultToolBarDefaultFloatingForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultFloatingForeColor"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultFloatingForeColor() {
			this.ToolBarDefaultFloatingForeColor = this.DefaultToolBarDefaultFloatingForeColor;
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultFloatingForeColor"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultFloatingForeColor() {
			return (this.ToolBarDefaultFloatingForeColor != this.DefaultToolBarDefaultFloatingForeColor);
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> to use to draw the backgrounds of toolbar titlebars.
		/// </summary>
		/// <value>The <see cref="BackgroundFill"/> to use to draw the backgrounds of toolbar titlebars.</value>
		/// <exception cref="ArgumentNullException"><see paramref="value"/> is <see langword="null"/>.</exception>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a floating toolbar titlebar.")]
		public QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill ToolBarDefaultFloatingTitleBarBackgroundFill {
			get {
				return this.defaultToolBarDefaultFloatingTitleBarBackgroundFill;
			}
			set {
                if (value == null) throw new ArgumentNullException();

                if (this.defaultToolBarDefaultFloatingTitleBarBackgroundFill != value) {

					if (this.defaultToolBarDefaultFloatingTitleBarBackgroundFill != null)
						this.defaultToolBarDefaultFloatingTitleBarBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);

					this.defaultToolBarDefaultFloatingTitleBarBackgroundFill = value;

					if (this.defaultToolBarDefaultFloatingTitleBarBackgroundFill != null)
						this.defaultToolBarDefaultFloatingTitleBarBackgroundFill.PropertyChanged += new EventHandler(this.OnRendererPropertyChanged);

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultFloatingTitleBarBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultFloatingTitleBarBackgroundFill() {
			this.ToolBarDefaultFloatingTitleBarBackgroundFill = this.CreateDefaultToolBarDefaultFloatingTitleBarBackgroundFill();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultFloatingTitleBarBackgroundFill"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultFloatingTitleBarBackgroundFill() {
			if (this.defaultToolBarDefaultFloatingTitleBarBackgroundFill == null) return true;
			return (!this.defaultToolBarDefaultFloatingTitleBarBackgroundFill.Equals(this.CreateDefaultToolBarDefaultFloatingTitleBarBackgroundFill()));
		}

		/// <summary>
		/// Gets or sets the <see cref="Font"/> to use when drawing toolbar titlebars.
		/// </summary>
		/// <exception cref="ArgumentNullException"><see paramref="value"/> is <see langword="null"/>.</exception>
		[Category("Appearance")]
		[Description("The Font to use when drawing toolbar titlebars.")]
		public virtual Font ToolBarDefaultFloatingTitleBarFont {
			get {
				return this.defaultToolBarDefaultFloatingTitleBarFont;
			}
			// Fonts are not subscribed to, since only replacement of the font raises a change.
			set {
				if (value == null) throw new ArgumentNullException();

				// Unlike the fill and border setters, fonts are compared by value, so assigning an
				// equal font raises nothing. The null test covers the first assignment.
				if ((this.defaultToolBarDefaultFloatingTitleBarFont == null) || (!this.defaultToolBarDefaultFloatingTitleBarFont.Equals(value))) {
					this.defaultToolBarDefaultFloatingTitleBarFont = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultFloatingTitleBarFont"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultFloatingTitleBarFont() {
			// Resetting to an equal font is a no-op because the setter compares by value.
			this.ToolBarDefaultFloatingTitleBarFont = this.CreateDefaultToolBarDefaultFloatingTitleBarFont();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultFloatingTitleBarFont"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultFloatingTitleBarFont() {
			// Value comparison with a newly created default font decides whether the font is
			// saved.
			return (!this.ToolBarDefaultFloatingTitleBarFont.Equals(this.CreateDefaultToolBarDefaultFloatingTitleBarFont()));
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> to use when drawing a toolbar options button displayed.
		/// </summary>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a toolbar options button.")]
		public QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill ToolBarDefaultOptionsButtonBackgroundFill {
			get {
				return this.defaultToolBarDefaultOptionsButtonBackgroundFill;
			}
            set {
                if (value == null) throw new ArgumentNullException();

                // Reference comparison, as with the other fills.
                if (this.defaultToolBarDefaultOptionsButtonBackgroundFill != value) {

					if (this.defaultToolBarDefaultOptionsButtonBackgroundFill != null)
						this.defaultToolBarDefaultOptionsButtonBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);

					this.defaultToolBarDefaultOptionsButtonBackgroundFill = value;

					if (this.defaultToolBarDefaultOptionsButtonBackgroundFill != null)
						this.defaultToolBarDefaultOptionsButtonBackgroundFill.PropertyChanged += new EventHandler(this.OnRendererPropertyChanged);

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultOptionsButtonBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultOptionsButtonBackgroundFill() {
			this.ToolBarDefaultOptionsButtonBackgroundFill = this.CreateDefaultToolBarDefaultOptionsButtonBackgroundFill();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultOptionsButtonBackgroundFill"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultOptionsButtonBackgroundFill() {
			if (this.defaultToolBarDefaultOptionsButtonBackgroundFill == null) return true;
			return (!this.defaultToolBarDefaultOptionsButtonBackgroundFill.Equals(this.CreateDefaultToolBarDefaultOptionsButtonBackgroundFill()));
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> to use when drawing a toolbar options button in a hot state.
		/// </summary>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a toolbar options button in a hot state.")]
		public QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill ToolBarDefaultOptionsButtonHotBackgroundFill {
			get {
				return this.defaultToolBarDefaultOptionsButtonHotBackgroundFill;
			}
			set {
				if (value == null) throw new ArgumentNullException();

				// Reference comparison, as with the other fills.
				if (this.defaultToolBarDefaultOptionsButtonHotBackgroundFill != value) {

					if (this.defaultToolBarDefaultOptionsButtonHotBackgroundFill != null)
						this.defaultToolBarDefaultOptionsButtonHotBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);

					this.defaultToolBarDefaultOptionsButtonHotBackgroundFill = value;

					if (this.defaultToolBarDefaultOptionsButtonHotBackgroundFill != null)
						this.defaultToolBarDefaultOptionsButtonHotBackgroundFill.PropertyChanged += new EventHandler(this.OnRendererPropertyChanged);

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultOptionsButtonHotBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultOptionsButtonHotBackgroundFill() {
			this.ToolBarDefaultOptionsButtonHotBackgroundFill = this.CreateDefaultToolBarDefaultOptionsButtonHotBackgroundFill();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultOptionsButtonHotBackgroundFill"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultOptionsButtonHotBackgroundFill() {
			if (this.defaultToolBarDefaultOptionsButtonHotBackgroundFill == null) return true;
			return (!this.defaultToolBarDefaultOptionsButtonHotBackgroundFill.Equals(this.CreateDefaultToolBarDefaultOptionsButtonHotBackgroundFill()));
		}

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> to use when drawing a toolbar options button in a pressed state.
		/// </summary>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a toolbar options button in a pressed state.")]
		public QuaneniaSoftware.UI.WinForms.Drawing.BackgroundFill ToolBarDefaultOptionsButtonPressedBackgroundFill {
			get {
				return this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill;
			}
			set {
                if (value == null) throw new ArgumentNullException();

                // Reference comparison, as with the other fills.
                if (this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill != value) {

					if (this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill != null)
						this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill.PropertyChanged -= new EventHandler(this.OnRendererPropertyChanged);

					this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill = value;

					if (this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill != null)
						this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill.PropertyChanged += new EventHandler(this.OnRendererPropertyChanged);

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarDefaultOptionsButtonPressedBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultOptionsButtonPressedBackgroundFill() {
			this.ToolBarDefaultOptionsButtonPressedBackgroundFill = this.CreateDefaultToolBarDefaultOptionsButtonPressedBackgroundFill();
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarDefaultOptionsButtonPressedBackgroundFill"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarDefaultOptionsButtonPressedBackgroundFill() {
			if (this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill == null) return true;
			return (!this.defaultToolBarDefaultOptionsButtonPressedBackgroundFill.Equals(this.CreateDefaultToolBarDefaultOptionsButtonPressedBackgroundFill()));
		}

		/// <summary>
		/// Gets or sets the margin around a toolbar command image.
		/// </summary>
		[Category("Appearance")]
		[Description("The margin around a toolbar image.")]
		public int ToolBarImageMargin {
			get {
				return this.defaultToolBarImageMargin;
			}
			// No range is enforced. Any int, including zero or negative, is stored and raises a
			// change when it differs.
			set {
				if (this.defaultToolBarImageMargin != value) {
					this.defaultToolBarImageMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarImageMargin"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarImageMargin() {
			// Raises a change only when the current margin is not already the default.
			this.ToolBarImageMargin = this.DefaultToolBarImageMargin;
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarImageMargin"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarImageMargin() {
			// Only a margin that differs from the default is written out. For example, with a
			// default of 2, a value of 2 is skipped and 3 is saved.
			return (this.ToolBarImageMargin != this.DefaultToolBarImageMargin);
		}

		/// <summary>
		/// Gets or sets the dark <see cref="Color"/> of a toolbar separator.
		/// </summary>
		[Category("Appearance")]
		[Description("The dark Color of toolbar separators.")]
		public Color ToolBarSeparatorDarkColor {
			get {
				return this.defaultToolBarSeparatorDarkColor;
			}
			set {
				if (this.defaultToolBarSeparatorDarkColor != value) {
					this.defaultToolBarSeparatorDarkColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarSeparatorDarkColor"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarSeparatorDarkColor() {
			this.ToolBarSeparatorDarkColor = this.DefaultToolBarSeparatorDarkColor;
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarSeparatorDarkColor"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarSeparatorDarkColor() {
			return (this.ToolBarSeparatorDarkColor != this.DefaultToolBarSeparatorDarkColor);
		}

		/// <summary>
		/// Gets or sets the light <see cref="Color"/> of a toolbar separator.
		/// </summary>
		[Category("Appearance")]
		[Description("The light Color of toolbar separators.")]
		public Color ToolBarSeparatorLightColor {
			get {
				return this.defaultToolBarSeparatorLightColor;
			}
			set {
				if (this.defaultToolBarSeparatorLightColor != value) {
					this.defaultToolBarSeparatorLightColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarSeparatorLightColor"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarSeparatorLightColor() {
			this.ToolBarSeparatorLightColor = this.DefaultToolBarSeparatorLightColor;
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarSeparatorLightColor"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarSeparatorLightColor() {
			return (this.ToolBarSeparatorLightColor != this.DefaultToolBarSeparatorLightColor);
		}

		/// <summary>
		/// Gets or sets the shadow <see cref="Color"/> of a toolbar.
		/// </summary>
		[Category("Appearance")]
		[Description("The shadow color of a toolbar.")]
		public Color ToolBarShadowColor {
			get {
				return this.defaultToolBarShadowColor;
			}
			set {
				if (this.defaultToolBarShadowColor != value) {
					this.defaultToolBarShadowColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarShadowColor"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarShadowColor() {
			this.ToolBarShadowColor = this.DefaultToolBarShadowColor;
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarShadowColor"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarShadowColor() {
			return (this.ToolBarShadowColor != this.DefaultToolBarShadowColor);
		}

		/// <summary>
		/// Gets or sets the horizontal padding around toolbar text.
		/// </summary>
		[Category("Appearance")]
		[Description("The horizontal padding around toolbar text.")]
		public int ToolBarTextMarginHorizontal {
			get {
				return this.defaultToolBarTextMarginHorizontal;
			}
			// No range is enforced on this padding.
			set {
				if (this.defaultToolBarTextMarginHorizontal != value) {
					this.defaultToolBarTextMarginHorizontal = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarTextMarginHorizontal"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarTextMarginHorizontal() {
			this.ToolBarTextMarginHorizontal = this.DefaultToolBarTextMarginHorizontal;
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarTextMarginHorizontal"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarTextMarginHorizontal() {
			return (this.ToolBarTextMarginHorizontal != this.DefaultToolBarTextMarginHorizontal);
		}

		/// <summary>
		/// Gets or sets the vertical padding around toolbar text.
		/// </summary>
		[Category("Appearance")]
		[Description("The vertical padding around toolbar text.")]
		public int ToolBarTextMarginVertical {
			get {
				return this.defaultToolBarTextMarginVertical;
			}
			// No range is enforced on this padding.
			set {
				if (this.defaultToolBarTextMarginVertical != value) {
					this.defaultToolBarTextMarginVertical = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ToolBarTextMarginVertical"/> to its default value.
		/// </summary>
		public virtual void ResetToolBarTextMarginVertical() {
			this.ToolBarTextMarginVertical = this.DefaultToolBarTextMarginVertical;
		}

		/// <summary>
		/// Determines whether the <see cref="ToolBarTextMarginVertical"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be serialized; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool ShouldSerializeToolBarTextMarginVertical() {
			return (this.ToolBarTextMarginVertical != this.DefaultToolBarTextMarginVertical);
		}
	}
}
