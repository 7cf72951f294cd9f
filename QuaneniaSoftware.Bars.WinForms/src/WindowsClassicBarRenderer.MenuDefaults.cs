using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	public partial class WindowsClassicBarRenderer : BarRenderer {

		/// <summary>
		/// Gets or sets the default <see cref="T:SimpleBorder" /> for a menu border.
		/// </summary>
		/// <value>The default <see cref="T:SimpleBorder" /> for a menu border.</value>
		[Category("Appearance")]
		[Description("The default SimpleBorder for a menu border.")]
		public SimpleBorder MenuDefaultBorder {
			// Returns the stored object itself, not a copy. Callers that edit it in place change
			// the renderer through the PropertyChanged subscription made in the setter.
			get {
				return this.defaultMenuDefaultBorder;
			}
			set {
				// Null is rejected before anything is unhooked, so a failed assignment leaves the
				// current border and its subscription untouched.
				if (value == null)
					throw new ArgumentNullException();
				// Only a different object under != triggers rewiring and a change notification.
				// Assigning the current instance again is a no-op.
				if (this.defaultMenuDefaultBorder != value) {
					// The old border is unsubscribed first. Otherwise edits to an object that is
					// no longer in use would still raise changes on this renderer, and the
					// renderer would stay referenced from that object's event.
					if (this.defaultMenuDefaultBorder != null)
						this.defaultMenuDefaultBorder.PropertyChanged -= base.OnRendererPropertyChanged;
					this.defaultMenuDefaultBorder = value;
					// The new border is subscribed so that later edits to its own properties reach
					// the renderer through OnRendererPropertyChanged without another assignment.
					if (this.defaultMenuDefaultBorder != null)
						this.defaultMenuDefaultBorder.PropertyChanged += base.OnRendererPropertyChanged;
					// Raised after the field and the subscriptions are updated, so handlers that
					// read MenuDefaultBorder see the new object.
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.MenuDefaultBorder" /> property to its default value.
		/// </summary>
		public virtual void ResetMenuDefaultBorder() {
			// Goes through the property setter, so the previous border is unhooked and a change is
			// raised. A new object is always created, so the setter treats it as different even
			// when the current border already matches the default.
			this.MenuDefaultBorder = this.CreateDefaultMenuDefaultBorder();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.MenuDefaultBorder" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.MenuDefaultBorder" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultBorder() {
			// Null is reported as a value to save. The setter never stores null, so this branch is
			// reached only if the field was never assigned.
			if (this.MenuDefaultBorder == null)
				return true;
			// Compares against a freshly created default. The border is saved only when Equals
			// finds it different, which keeps designer output free of default values.
			return !this.MenuDefaultBorder.Equals(this.CreateDefaultMenuDefaultBorder());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:BackgroundFill" /> for a menu command link in a checked state.
		/// </summary>
		/// <value>The default <see cref="T:BackgroundFill" /> for a menu command link in a checked state.</value>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a menu command link in a checked state.")]
		public BackgroundFill MenuDefaultCommandLinkCheckedBackgroundFill {
			get {
				return this.defaultMenuDefaultCommandLinkCheckedBackgroundFill;
			}
			set {
				// Null is refused up front. This keeps the getter from ever returning null once
				// the property has been set.
				if (value == null)
					throw new ArgumentNullException();
				// Rewiring and notification happen only when a different instance is assigned.
				if (this.defaultMenuDefaultCommandLinkCheckedBackgroundFill != value) {
					// The handler is detached from the outgoing fill before the field is
					// overwritten, because afterwards the reference needed for detaching is gone.
					if (this.defaultMenuDefaultCommandLinkCheckedBackgroundFill != null)
						this.defaultMenuDefaultCommandLinkCheckedBackgroundFill.PropertyChanged -= base.OnRendererPropertyChanged;
					this.defaultMenuDefaultCommandLinkCheckedBackgroundFill = value;
					if (this.defaultMenuDefaultCommandLinkCheckedBackgroundFill != null)
						this.defaultMenuDefaultCommandLinkCheckedBackgroundFill.PropertyChanged += base.OnRendererPropertyChanged;
					// One notification is raised per replacement, after the new fill is
					// subscribed.
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkCheckedBackgroundFill" /> property to its default value.
		/// </summary>
		public virtual void ResetMenuDefaultCommandLinkCheckedBackgroundFill() {
			// The replacement is a new default instance, so this always counts as a change and
			// always raises PropertyChanged.
			this.MenuDefaultCommandLinkCheckedBackgroundFill = this.CreateDefaultMenuDefaultCommandLinkCheckedBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkCheckedBackgroundFill" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkCheckedBackgroundFill" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultCommandLinkCheckedBackgroundFill() {
			if (this.MenuDefaultCommandLinkCheckedBackgroundFill == null)
				return true;
			// The fill is saved only when it differs by Equals from a newly built default.
			return !this.MenuDefaultCommandLinkCheckedBackgroundFill.Equals(this.CreateDefaultMenuDefaultCommandLinkCheckedBackgroundFill());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:SimpleBorder" /> for a menu command link in a checked state.
		/// </summary>
		/// <value>The default <see cref="T:SimpleBorder" /> for a menu command link in a checked state.</value>
		[Category("Appearance")]
		[Description("The default SimpleBorder for a menu command link in a checked state.")]
		public SimpleBorder MenuDefaultCommandLinkCheckedBorder {
			get {
				return this.defaultMenuDefaultCommandLinkCheckedBorder;
			}
			set {
				// Null assignments throw, and the previous border stays in place.
				if (value == null)
					throw new ArgumentNullException();
				// Rewiring and notification happen only when a different instance is assigned
				// under !=.
				if (this.defaultMenuDefaultCommandLinkCheckedBorder != value) {
					if (this.defaultMenuDefaultCommandLinkCheckedBorder != null)
						this.defaultMenuDefaultCommandLinkCheckedBorder.PropertyChanged -= base.OnRendererPropertyChanged;
					this.defaultMenuDefaultCommandLinkCheckedBorder = value;
					if (this.defaultMenuDefaultCommandLinkCheckedBorder != null)
						this.defaultMenuDefaultCommandLinkCheckedBorder.PropertyChanged += base.OnRendererPropertyChanged;
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkCheckedBorder" /> property to its default value.
		/// </summary>
		public virtual void ResetMenuDefaultCommandLinkCheckedBorder() {
			// Resetting routes through the setter, so event wiring and notification stay
			// consistent with a normal assignment.
			this.MenuDefaultCommandLinkCheckedBorder = this.CreateDefaultMenuDefaultCommandLinkCheckedBorder();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkCheckedBorder" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkCheckedBorder" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultCommandLinkCheckedBorder() {
			if (this.MenuDefaultCommandLinkCheckedBorder == null)
				return true;
			// The checked border is written out only when Equals shows it differs from the
			// default.
			return !this.MenuDefaultCommandLinkCheckedBorder.Equals(this.CreateDefaultMenuDefaultCommandLinkCheckedBorder());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:BackgroundFill" /> for a menu command link in a hot state.
		/// </summary>
		/// <value>The default <see cref="T:BackgroundFill" /> for a menu command link in a hot state.</value>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a menu command link in a hot state.")]
		public BackgroundFill MenuDefaultCommandLinkHotBackgroundFill {
			get {
				return this.defaultMenuDefaultCommandLinkHotBackgroundFill;
			}
			set {
				// A null fill throws before any state changes.
				if (value == null)
					throw new ArgumentNullException();
				if (this.defaultMenuDefaultCommandLinkHotBackgroundFill != value) {
					if (this.defaultMenuDefaultCommandLinkHotBackgroundFill != null)
						this.defaultMenuDefaultCommandLinkHotBackgroundFill.PropertyChanged -= base.OnRendererPropertyChanged;
					// The field is assigned between unsubscribe and subscribe, so at most one fill
					// is hooked up at any time.
					this.defaultMenuDefaultCommandLinkHotBackgroundFill = value;
					if (this.defaultMenuDefaultCommandLinkHotBackgroundFill != null)
						this.defaultMenuDefaultCommandLinkHotBackgroundFill.PropertyChanged += base.OnRendererPropertyChanged;
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotBackgroundFill" /> property to its default value.
		/// </summary>
		public virtual void ResetMenuDefaultCommandLinkHotBackgroundFill() {
			// Assigns a new default fill object, which always raises a change notification.
			this.MenuDefaultCommandLinkHotBackgroundFill = this.CreateDefaultMenuDefaultCommandLinkHotBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotBackgroundFill" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotBackgroundFill" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultCommandLinkHotBackgroundFill() {
			if (this.MenuDefaultCommandLinkHotBackgroundFill == null)
				return true;
			// The hot fill is persisted only when it differs by content from the default.
			return !this.MenuDefaultCommandLinkHotBackgroundFill.Equals(this.CreateDefaultMenuDefaultCommandLinkHotBackgroundFill());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:SimpleBorder" /> for a menu command link in a hot state.
		/// </summary>
		/// <value>The default <see cref="T:SimpleBorder" /> for a menu command link in a hot state.</value>
		[Category("Appearance")]
		[Description("The default SimpleBorder for a menu command link in a hot state.")]
		public SimpleBorder MenuDefaultCommandLinkHotBorder {
			get {
				return this.defaultMenuDefaultCommandLinkHotBorder;
			}
			set {
				// Null is rejected, so the hot border is never cleared through this setter.
				if (value == null)
					throw new ArgumentNullException();
				if (this.defaultMenuDefaultCommandLinkHotBorder != value) {
					if (this.defaultMenuDefaultCommandLinkHotBorder != null)
						this.defaultMenuDefaultCommandLinkHotBorder.PropertyChanged -= base.OnRendererPropertyChanged;
					// The field is swapped only after the old border has been unhooked.
					this.defaultMenuDefaultCommandLinkHotBorder = value;
					if (this.defaultMenuDefaultCommandLinkHotBorder != null)
						this.defaultMenuDefaultCommandLinkHotBorder.PropertyChanged += base.OnRendererPropertyChanged;
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotBorder" /> property to its default value.
		/// </summary>
		public virtual void ResetMenuDefaultCommandLinkHotBorder() {
			// A new default border replaces the current one through the setter.
			this.MenuDefaultCommandLinkHotBorder = this.CreateDefaultMenuDefaultCommandLinkHotBorder();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotBorder" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotBorder" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultCommandLinkHotBorder() {
			if (this.MenuDefaultCommandLinkHotBorder == null)
				return true;
			// The hot border is saved only when Equals finds it different from a fresh default.
			return !this.MenuDefaultCommandLinkHotBorder.Equals(this.CreateDefaultMenuDefaultCommandLinkHotBorder());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:BackgroundFill" /> for a menu command link in a hot/checked state.
		/// </summary>
		/// <value>The default <see cref="T:BackgroundFill" /> for a menu command link in a hot/checked state.</value>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a menu command link in a hot/checked state.")]
		public BackgroundFill MenuDefaultCommandLinkHotPressedBackgroundFill {
			get {
				return this.defaultMenuDefaultCommandLinkHotPressedBackgroundFill;
			}
			set {
				// Null is refused, and the current fill and its subscription remain.
				if (value == null)
					throw new ArgumentNullException();
				if (this.defaultMenuDefaultCommandLinkHotPressedBackgroundFill != value) {
					if (this.defaultMenuDefaultCommandLinkHotPressedBackgroundFill != null)
						this.defaultMenuDefaultCommandLinkHotPressedBackgroundFill.PropertyChanged -= base.OnRendererPropertyChanged;
					// The field is replaced between detaching from the old fill and attaching to
					// the new one.
					this.defaultMenuDefaultCommandLinkHotPressedBackgroundFill = value;
					if (this.defaultMenuDefaultCommandLinkHotPressedBackgroundFill != null)
						this.defaultMenuDefaultCommandLinkHotPressedBackgroundFill.PropertyChanged += base.OnRendererPropertyChanged;
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotPressedBackgroundFill" /> property to its default value.
		/// </summary>
		public virtual void ResetMenuDefaultCommandLinkHotPressedBackgroundFill() {
			// Restores the default by assigning a new instance through the setter.
			this.MenuDefaultCommandLinkHotPressedBackgroundFill = this.CreateDefaultMenuDefaultCommandLinkHotPressedBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotPressedBackgroundFill" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotPressedBackgroundFill" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultCommandLinkHotPressedBackgroundFill() {
			if (this.MenuDefaultCommandLinkHotPressedBackgroundFill == null)
				return true;
			// The fill is saved only when it is not equal to a newly created default.
			return !this.MenuDefaultCommandLinkHotPressedBackgroundFill.Equals(this.CreateDefaultMenuDefaultCommandLinkHotPressedBackgroundFill());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:SimpleBorder" /> for a menu command link in a hot/checked state.
		/// </summary>
		/// <value>The default <see cref="T:SimpleBorder" /> for a menu command link in a hot/checked state.</value>
		[Category("Appearance")]
		[Description("The default SimpleBorder for a menu command link in a hot/checked state.")]
		public SimpleBorder MenuDefaultCommandLinkHotPressedBorder {
			get {
				return this.defaultMenuDefaultCommandLinkHotPressedBorder;
			}
			set {
				// Throws on null without touching the stored border.
				if (value == null)
					throw new ArgumentNullException();
				if (this.defaultMenuDefaultCommandLinkHotPressedBorder != value) {
					if (this.defaultMenuDefaultCommandLinkHotPressedBorder != null)
						this.defaultMenuDefaultCommandLinkHotPressedBorder.PropertyChanged -= base.OnRendererPropertyChanged;
					// The swap happens after unsubscribing from the old border and before
					// subscribing to the new one.
					this.defaultMenuDefaultCommandLinkHotPressedBorder = value;
					if (this.defaultMenuDefaultCommandLinkHotPressedBorder != null)
						this.defaultMenuDefaultCommandLinkHotPressedBorder.PropertyChanged += base.OnRendererPropertyChanged;
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotPressedBorder" /> property to its default value.
		/// </summary>
		public virtual void ResetMenuDefaultCommandLinkHotPressedBorder() {
			// The new default border raises a change even if its content matches the current one.
			this.MenuDefaultCommandLinkHotPressedBorder = this.CreateDefaultMenuDefaultCommandLinkHotPressedBorder();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotPressedBorder" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.MenuDefaultCommandLinkHotPressedBorder" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultCommandLinkHotPressedBorder() {
			if (this.MenuDefaultCommandLinkHotPressedBorder == null)
				return true;
			// Designer output includes this border only when it differs from the default.
			return !this.MenuDefaultCommandLinkHotPressedBorder.Equals(this.CreateDefaultMenuDefaultCommandLinkHotPressedBorder());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:BackgroundFill" /> for a menu image column.
		/// </summary>
		/// <value>The default <see cref="T:BackgroundFill" /> for a menu image column.</value>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a menu image column.")]
		public BackgroundFill MenuDefaultImageColumnBackgroundFill {
			get {
				return this.defaultMenuDefaultImageColumnBackgroundFill;
			}
			set {
				// The image column fill cannot be set to null.
				if (value == null)
					throw new ArgumentNullException();
				if (this.defaultMenuDefaultImageColumnBackgroundFill != value) {
					if (this.defaultMenuDefaultImageColumnBackgroundFill != null)
						this.defaultMenuDefaultImageColumnBackgroundFill.PropertyChanged -= base.OnRendererPropertyChanged;
					// The field is updated after the old fill has been detached from OnRendererPropertyChanged.
					this.defaultMenuDefaultImageColumnBackgroundFill = value;
					if (this.defaultMenuDefaultImageColumnBackgroundFill != null)
						this.defaultMenuDefaultImageColumnBackgroundFill.PropertyChanged += base.OnRendererPropertyChanged;
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.MenuDefaultImageColumnBackgroundFill" /> property to its default value.
		/// </summary>
		public virtual void ResetMenuDefaultImageColumnBackgroundFill() {
			// Routes through the setter, so the old fill is unhooked.
			this.MenuDefaultImageColumnBackgroundFill = this.CreateDefaultMenuDefaultImageColumnBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.MenuDefaultImageColumnBackgroundFill" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.MenuDefaultImageColumnBackgroundFill" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultImageColumnBackgroundFill() {
			if (this.MenuDefaultImageColumnBackgroundFill == null)
				return true;
			// The image column fill is persisted only when it differs from its default.
			return !this.MenuDefaultImageColumnBackgroundFill.Equals(this.CreateDefaultMenuDefaultImageColumnBackgroundFill());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:BackgroundFill" /> for a menu label link.
		/// </summary>
		/// <value>The default <see cref="T:BackgroundFill" /> for a menu label link.</value>
		[Description("The default BackgroundFill for a menu label link.")]
		[Category("Appearance")]
		public BackgroundFill MenuDefaultLabelLinkBackgroundFill {
			get {
				return this.defaultMenuDefaultLabelLinkBackgroundFill;
			}
			// Unlike the other fill and border setters, this one does not reject null. A null
			// value is stored, the old object is unhooked, and a change is raised.
			// ShouldSerializeMenuDefaultLabelLinkBackgroundFill then reports true, so the null is
			// persisted until a reset restores the default.
			set {
				// A change is raised only when the new value is a different object under !=.
				// Reassigning the same instance does nothing.
				if (this.defaultMenuDefaultLabelLinkBackgroundFill != value) {
					if (this.defaultMenuDefaultLabelLinkBackgroundFill != null)
						this.defaultMenuDefaultLabelLinkBackgroundFill.PropertyChanged -= base.OnRendererPropertyChanged;
					this.defaultMenuDefaultLabelLinkBackgroundFill = value;
					if (this.defaultMenuDefaultLabelLinkBackgroundFill != null)
						this.defaultMenuDefaultLabelLinkBackgroundFill.PropertyChanged += base.OnRendererPropertyChanged;
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.MenuDefaultLabelLinkBackgroundFill" /> property to its default value.
		/// </summary>
		public virtual void ResetMenuDefaultLabelLinkBackgroundFill() {
			// After a reset this property holds a non-null default again, even if it had been set
			// to null.
			this.MenuDefaultLabelLinkBackgroundFill = this.CreateDefaultMenuDefaultLabelLinkBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.MenuDefaultLabelLinkBackgroundFill" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.MenuDefaultLabelLinkBackgroundFill" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultLabelLinkBackgroundFill() {
			// A null fill is treated as differing from the default, so it is saved rather than
			// skipped.
			if (this.MenuDefaultLabelLinkBackgroundFill == null)
				return true;
			// A new default object is built for each check. The result therefore depends on Equals
			// comparing content: a customized fill that happens to match the default is not saved.
			return !this.MenuDefaultLabelLinkBackgroundFill.Equals(this.CreateDefaultMenuDefaultLabelLinkBackgroundFill());
		}

		/// <summary>
		/// Resets properties to their default values.
		/// </summary>
		/// <param name="force">true if all properties should be set to their default values; otherwise, false.</param>
		/// <remarks>This method loops through every public settable property for the implementation and resets each property that should not be serialized, or every property when <paramref name="force"/> is true.</remarks>
		protected override void ResetAll(bool force) {
			// The base class resets its own properties first, so anything it restores is already
			// in place before the settings declared on this renderer are reset below.
			base.ResetAll(force);
			// Each step resets a property when force is true. Otherwise it resets only a property
			// whose ShouldSerialize method reports it equal to its default. Such a reset still
			// assigns a freshly built default object, so the setter runs and raises a change.
			if (force || !this.ShouldSerializeBarDefaultAlternateForeColor())
				this.ResetBarDefaultAlternateForeColor();
			if (force || !this.ShouldSerializeBarDefaultDisabledForeColor())
				this.ResetBarDefaultDisabledForeColor();
			if (force || !this.ShouldSerializeBarDefaultFont())
				this.ResetBarDefaultFont();
			if (force || !this.ShouldSerializeBarDefaultForeColor())
				this.ResetBarDefaultForeColor();
			if (force || !this.ShouldSerializeDecorationDarkColor())
				this.ResetDecorationDarkColor();
			if (force || !this.ShouldSerializeDecorationLightColor())
				this.ResetDecorationLightColor();
			if (force || !this.ShouldSerializeDockAreaBackgroundFill())
				this.ResetDockAreaBackgroundFill();
			if (force || !this.ShouldSerializeMenuDefaultAddRemoveButtonsColumnBackgroundFill())
				this.ResetMenuDefaultAddRemoveButtonsColumnBackgroundFill();
			if (force || !this.ShouldSerializeMenuDefaultBackgroundFill())
				this.ResetMenuDefaultBackgroundFill();
			if (force || !this.ShouldSerializeMenuDefaultBorder())
				this.ResetMenuDefaultBorder();
			if (force || !this.ShouldSerializeMenuDefaultCommandLinkCheckedBackgroundFill())
				this.ResetMenuDefaultCommandLinkCheckedBackgroundFill();
			if (force || !this.ShouldSerializeMenuDefaultCommandLinkCheckedBorder())
				this.ResetMenuDefaultCommandLinkCheckedBorder();
			if (force || !this.ShouldSerializeMenuDefaultCommandLinkHotBackgroundFill())
				this.ResetMenuDefaultCommandLinkHotBackgroundFill();
			if (force || !this.ShouldSerializeMenuDefaultCommandLinkHotBorder())
				this.ResetMenuDefaultCommandLinkHotBorder();
			if (force || !this.ShouldSerializeMenuDefaultCommandLinkHotPressedBackgroundFill())
				this.ResetMenuDefaultCommandLinkHotPressedBackgroundFill();
			if (force || !this.ShouldSerializeMenuDefaultCommandLinkHotPressedBorder())
				this.ResetMenuDefaultCommandLinkHotPressedBorder();
			if (force || !this.ShouldSerializeMenuDefaultImageColumnBackgroundFill())
				this.ResetMenuDefaultImageColumnBackgroundFill();
			// The label link fill is the one property here whose setter accepts null. A null value
			// counts as changed, so it is reset when force is true but kept otherwise.
			if (force || !this.ShouldSerializeMenuDefaultLabelLinkBackgroundFill())
				this.ResetMenuDefaultLabelLinkBackgroundFill();
			if (force || !this.ShouldSerializeToolBarDefaultBackgroundFill())
				this.ResetToolBarDefaultBackgroundFill();
			if (force || !this.ShouldSerializeToolBarDefaultCommandLinkCheckedBackgroundFill())
				this.ResetToolBarDefaultCommandLinkCheckedBackgroundFill();
			if (force || !this.ShouldSerializeToolBarDefaultCommandLinkCheckedBorder())
				this.ResetToolBarDefaultCommandLinkCheckedBorder();
			if (force || !this.ShouldSerializeToolBarDefaultCommandLinkHotBackgroundFill())
				this.ResetToolBarDefaultCommandLinkHotBackgroundFill();
			if (force || !this.ShouldSerializeToolBarDefaultCommandLinkHotBorder())
				this.ResetToolBarDefaultCommandLinkHotBorder();
			if (force || !this.ShouldSerializeToolBarDefaultCommandLinkHotPressedBackgroundFill())
				this.ResetToolBarDefaultCommandLinkHotPressedBackgroundFill();
			if (force || !this.ShouldSerializeToolBarDefaultCommandLinkHotPressedBorder())
				this.ResetToolBarDefaultCommandLinkHotPressedBorder();
			if (force || !this.ShouldSerializeToolBarDefaultCommandLinkSelectedBackgroundFill())
				this.ResetToolBarDefaultCommandLinkSelectedBackgroundFill();
			if (force || !this.ShouldSerializeToolBarDefaultCommandLinkSelectedBorder())
				this.ResetToolBarDefaultCommandLinkSelectedBorder();
			if (force || !this.ShouldSerializeToolBarDefaultFloatingBackColor())
				this.ResetToolBarDefaultFloatingBackColor();
			if (force || !this.ShouldSerializeToolBarDefaultFloatingBorder())
				this.ResetToolBarDefaultFloatingBorder();
			if (force || !this.ShouldSerializeToolBarDefaultFloatingForeColor())
				this.ResetToolBarDefaultFloatingForeColor();
			if (force || !this.ShouldSerializeToolBarDefaultFloatingTitleBarBackgroundFill())
				this.ResetToolBarDefaultFloatingTitleBarBackgroundFill();
			if (force || !this.ShouldSerializeToolBarDefaultFloatingTitleBarFont())
				this.ResetToolBarDefaultFloatingTitleBarFont();
			if (force || !this.ShouldSerializeToolBarDefaultOptionsButtonBackgroundFill())
				this.ResetToolBarDefaultOptionsButtonBackgroundFill();
			if (force || !this.ShouldSerializeToolBarDefaultOptionsButtonHotBackgroundFill())
				this.ResetToolBarDefaultOptionsButtonHotBackgroundFill();
			if (force || !this.ShouldSerializeToolBarDefaultOptionsButtonPressedBackgroundFill())
				this.ResetToolBarDefaultOptionsButtonPressedBackgroundFill();
			if (force || !this.ShouldSerializeToolBarImageMargin())
				this.ResetToolBarImageMargin();
			if (force || !this.ShouldSerializeToolBarSeparatorDarkColor())
				this.ResetToolBarSeparatorDarkColor();
			if (force || !this.ShouldSerializeToolBarSeparatorLightColor())
				this.ResetToolBarSeparatorLightColor();
			if (force || !this.ShouldSerializeToolBarShadowColor())
				this.ResetToolBarShadowColor();
			if (force || !this.ShouldSerializeToolBarTextMarginHorizontal())
				this.ResetToolBarTextMarginHorizontal();
			if (force || !this.ShouldSerializeToolBarTextMarginVertical())
				this.ResetToolBarTextMarginVertical();
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:BackgroundFill" /> for a toolbar.
		/// </summary>
		/// <value>The default <see cref="T:BackgroundFill" /> for a toolbar.</value>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a toolbar.")]
		public BackgroundFill ToolBarDefaultBackgroundFill {
			get {
				return this.defaultToolBarDefaultBackgroundFill;
			}
			set {
				// Null is rejected before the current toolbar fill is unhooked.
				if (value == null)
					throw new ArgumentNullException();
				// Only a different object under != is rewired and announced.
				if (this.defaultToolBarDefaultBackgroundFill != value) {
					if (this.defaultToolBarDefaultBackgroundFill != null)
						this.defaultToolBarDefaultBackgroundFill.PropertyChanged -= base.OnRendererPropertyChanged;
					this.defaultToolBarDefaultBackgroundFill = value;
					if (this.defaultToolBarDefaultBackgroundFill != null)
						this.defaultToolBarDefaultBackgroundFill.PropertyChanged += base.OnRendererPropertyChanged;
					// Listeners are notified once, after the new fill is subscribed.
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultBackgroundFill" /> property to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultBackgroundFill() {
			// Assigns a fresh default fill, which always raises a change.
			this.ToolBarDefaultBackgroundFill = this.CreateDefaultToolBarDefaultBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultBackgroundFill" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultBackgroundFill" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeToolBarDefaultBackgroundFill() {
			if (this.ToolBarDefaultBackgroundFill == null)
				return true;
			// The toolbar fill is saved only when it differs by Equals from the default.
			return !this.ToolBarDefaultBackgroundFill.Equals(this.CreateDefaultToolBarDefaultBackgroundFill());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:BackgroundFill" /> for a toolbar command link in a checked state.
		/// </summary>
		/// <value>The default <see cref="T:BackgroundFill" /> for a toolbar command link in a checked state.</value>
		[Description("The default BackgroundFill for a toolbar command link in a checked state.")]
		[Category("Appearance")]
		public BackgroundFill ToolBarDefaultCommandLinkCheckedBackgroundFill {
			get {
				return this.defaultToolBarDefaultCommandLinkCheckedBackgroundFill;
			}
			set {
				// Throws on null, leaving the checked fill and its subscription unchanged.
				if (value == null)
					throw new ArgumentNullException();
				if (this.defaultToolBarDefaultCommandLinkCheckedBackgroundFill != value) {
					if (this.defaultToolBarDefaultCommandLinkCheckedBackgroundFill != null)
						this.defaultToolBarDefaultCommandLinkCheckedBackgroundFill.PropertyChanged -= base.OnRendererPropertyChanged;
					// The field changes between detaching from the old fill and attaching to the
					// new one.
					this.defaultToolBarDefaultCommandLinkCheckedBackgroundFill = value;
					if (this.defaultToolBarDefaultCommandLinkCheckedBackgroundFill != null)
						this.defaultToolBarDefaultCommandLinkCheckedBackgroundFill.PropertyChanged += base.OnRendererPropertyChanged;
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultCommandLinkCheckedBackgroundFill" /> property to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultCommandLinkCheckedBackgroundFill() {
			// A new default fill is assigned through the setter.
			this.ToolBarDefaultCommandLinkCheckedBackgroundFill = this.CreateDefaultToolBarDefaultCommandLinkCheckedBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultCommandLinkCheckedBackgroundFill" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultCommandLinkCheckedBackgroundFill" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeToolBarDefaultCommandLinkCheckedBackgroundFill() {
			if (this.ToolBarDefaultCommandLinkCheckedBackgroundFill == null)
				return true;
			// Persisted only when the fill is not equal to a fresh default.
			return !this.ToolBarDefaultCommandLinkCheckedBackgroundFill.Equals(this.CreateDefaultToolBarDefaultCommandLinkCheckedBackgroundFill());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:SimpleBorder" /> for a toolbar command link in a checked state.
		/// </summary>
		/// <value>The default <see cref="T:SimpleBorder" /> for a toolbar command link in a checked state.</value>
		[Category("Appearance")]
		[Description("The default SimpleBorder for a toolbar command link in a checked state.")]
		public SimpleBorder ToolBarDefaultCommandLinkCheckedBorder {
			get {
				return this.defaultToolBarDefaultCommandLinkCheckedBorder;
			}
			set {
				// Null is rejected before any unsubscribe happens.
				if (value == null)
					throw new ArgumentNullException();
				if (this.defaultToolBarDefaultCommandLinkCheckedBorder != value) {
					if (this.defaultToolBarDefaultCommandLinkCheckedBorder != null)
						this.defaultToolBarDefaultCommandLinkCheckedBorder.PropertyChanged -= base.OnRendererPropertyChanged;
					// At most one border is subscribed at a time, because the old one is detached
					// before this assignment.
					this.defaultToolBarDefaultCommandLinkCheckedBorder = value;
					if (this.defaultToolBarDefaultCommandLinkCheckedBorder != null)
						this.defaultToolBarDefaultCommandLinkCheckedBorder.PropertyChanged += base.OnRendererPropertyChanged;
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultCommandLinkCheckedBorder" /> property to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultCommandLinkCheckedBorder() {
			// Restores the default border through the setter, raising a change.
			this.ToolBarDefaultCommandLinkCheckedBorder = this.CreateDefaultToolBarDefaultCommandLinkCheckedBorder();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultCommandLinkCheckedBorder" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultCommandLinkCheckedBorder" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeToolBarDefaultCommandLinkCheckedBorder() {
			if (this.ToolBarDefaultCommandLinkCheckedBorder == null)
				return true;
			// Saved only when the border differs from its default by Equals.
			return !this.ToolBarDefaultCommandLinkCheckedBorder.Equals(this.CreateDefaultToolBarDefaultCommandLinkCheckedBorder());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:BackgroundFill" /> for a toolbar command link in a hot state.
		/// </summary>
		/// <value>The default <see cref="T:BackgroundFill" /> for a toolbar command link in a hot state.</value>
		[Category("Appearance")]
		[Description("The default BackgroundFill for a toolbar command link in a hot state.")]
		public BackgroundFill ToolBarDefaultCommandLinkHotBackgroundFill {
			get {
				return this.defaultToolBarDefaultCommandLinkHotBackgroundFill;
			}
			set {
				// A null fill throws before state changes.
				if (value == null)
					throw new ArgumentNullException();
				if (this.defaultToolBarDefaultCommandLinkHotBackgroundFill != value) {
					if (this.defaultToolBarDefaultCommandLinkHotBackgroundFill != null)
						this.defaultToolBarDefaultCommandLinkHotBackgroundFill.PropertyChanged -= base.OnRendererPropertyChanged;
					// The swap follows the unsubscribe from the previous fill.
					this.defaultToolBarDefaultCommandLinkHotBackgroundFill = value;
					if (this.defaultToolBarDefaultCommandLinkHotBackgroundFill != null)
						this.defaultToolBarDefaultCommandLinkHotBackgroundFill.PropertyChanged += base.OnRendererPropertyChanged;
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultCommandLinkHotBackgroundFill" /> property to its default value.
		/// </summary>
		public virtual void ResetToolBarDefaultCommandLinkHotBackgroundFill() {
			// The new default instance always triggers a change notification.
			this.ToolBarDefaultCommandLinkHotBackgroundFill = this.CreateDefaultToolBarDefaultCommandLinkHotBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultCommandLinkHotBackgroundFill" /> property should be serialized.
		/// </summary>
		/// <returns>true if the <see cref="P:WindowsClassicBarRenderer.ToolBarDefaultCommandLinkHotBackgroundFill" /> property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeToolBarDefaultCommandLinkHotBackgroundFill() {
			if (this.ToolBarDefaultCommandLinkHotBackgroundFill == null)
				return true;
			// The hot fill is saved only when it differs from a fresh default.
			return !this.ToolBarDefaultCommandLinkHotBackgroundFill.Equals(this.CreateDefaultToolBarDefaultCommandLinkHotBackgroundFill());
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:SimpleBorder" /> for a toolbar command link in a hot state.
		/// </summary>
		/// <value>The default <see cref="T:SimpleBorder" /> for a toolbar command link in a hot state.</value>
		[Description("The default SimpleBorder for a toolbar command link in a hot state.")]
		[Category("Appearance")]
		public SimpleBorder ToolBarDefaultCommandLinkHotBorder {
			get {
				return this.defaultToolBarDefaultCommandLinkHotBorder;
			}
			set {
				// Null is refused, and the existing hot border stays hooked.
				if (value == null)
					throw new ArgumentNullException();
				// Rewiring and notification happen only when a different border object is
				// assigned.
				if (this.defaultToolBarDefaultCommandLinkHotBorder != value) {
					if (this.defaultToolBarDefaultCommandLinkHotBorder != null)
						this.defaultToolBarDefaultCommandLinkHotBorder.PropertyChanged -= base.OnRendererPropertyChanged;
					this.defaultToolBarDefaultCommandLinkHotBorder = value;
					if (this.defaultToolBarDefaultCommandLinkHotBorder != null)
						this.defaultToolBarDefaultCommandLinkHotBorder.PropertyChanged += base.OnRendererPropertyChanged;
					// Raised after the new border is subscribed, so nested edits and this
					// replacement are both reported.
					base.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
	}
}
