using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides an abstract base class for dock renderers.
	/// </summary>
	[
		TypeConverter(typeof(GenericExpandableNullableObjectConverter)),
		ToolboxBitmap(typeof(DockRenderer))
	]
	public abstract class DockRenderer : UIRenderer, IDockRenderer {
		
		private int			autoHideTabGroupMargin;
		private int			autoHideTabImageMargin;
		private int			autoHideTabIndent;
		private int			autoHideTabOuterMargin;
		private int			autoHideTabOverlap;
		private Font		autoHideTabSelectedFont;
		private int			autoHideTabStripPanelMargin;
		private int			autoHideTabTextMargin;
		private Font		autoHideTabUnselectedFont;
		private Size		dockContainerTitleBarButtonSize;
		private Font		dockContainerTitleBarFont;
		private bool		resetAllPropertiesOnSystemColorChange;
		private int			splitterExtent;
		private int			tabbedMdiContainerPadding;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DockRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> that provides the color scheme.</param>
		protected DockRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
			// The flag is reset first so it holds its default before any other property is set; it
			// is not touched by ResetAll, so a later system colour change never clears it.
			this.ResetResetAllPropertiesOnSystemColorChange();
			// Passing true resets every property, which also fills the two tab fonts before any
			// ShouldSerialize method can call Equals on them; those methods would throw on a null
			// font.
			this.ResetAll(true);
		}
		
		/// <summary>
		/// Creates the default <see cref="Font"/> to use when drawing a selected AutoHideTabGroup tab.
		/// </summary>
		internal virtual Font CreateDefaultAutoHideTabSelectedFont() {
			return this.CreateDefaultFont(FontStyle.Regular);
		}

		/// <summary>
		/// Creates the default <see cref="Font"/> to use when drawing an unselected AutoHideTabGroup tab.
		/// </summary>
		internal virtual Font CreateDefaultAutoHideTabUnselectedFont() {
			return this.CreateDefaultFont(FontStyle.Regular);
		}
		
		/// <summary>
		/// Creates the default <see cref="Font"/> to use.
		/// </summary>
		internal virtual Font CreateDefaultFont(FontStyle style) {
			return new Font("Arial", 9, style);
		}

		/// <summary>
		/// Creates the default <see cref="Font"/> to use when drawing the DockContainer title bar.
		/// </summary>
		internal virtual Font CreateDefaultDockContainerTitleBarFont() {
			return SystemInformation.MenuFont;
		}
		
		/// <summary>
		/// Creates a border instance to use when no border is needed.
		/// </summary>
		/// <returns>A <see cref="Border"/> instance that draws no border.</returns>
		internal Border CreateNoBorder() {
			return new SimpleBorder(SimpleBorderStyle.None, Color.Empty);
		}
		
		/// <summary>
		/// Gets the default value for AutoHideTabGroupMargin property.
		/// </summary>
		internal virtual int DefaultAutoHideTabGroupMargin {
			get {
				return 3;
			}
		}
		
		/// <summary>
		/// Gets the default value for AutoHideTabImageMargin property.
		/// </summary>
		internal virtual int DefaultAutoHideTabImageMargin {
			get {
				return 3;
			}
		}
		
		/// <summary>
		/// Gets the default value for AutoHideTabIndent property.
		/// </summary>
		internal virtual int DefaultAutoHideTabIndent {
			get {
				return 2;
			}
		}
		
		/// <summary>
		/// Gets the default value for AutoHideTabOuterMargin property.
		/// </summary>
		internal virtual int DefaultAutoHideTabOuterMargin {
			get {
				return 2;
			}
		}
		
		/// <summary>
		/// Gets the default value for AutoHideTabOverlap property.
		/// </summary>
		internal virtual int DefaultAutoHideTabOverlap {
			get {
				return 1;
			}
		}
		
		/// <summary>
		/// Gets the default value for AutoHideTabStripPanelMargin property.
		/// </summary>
		internal virtual int DefaultAutoHideTabStripPanelMargin {
			get {
				return 0;
			}
		}
		
		/// <summary>
		/// Gets the default value for <see cref="AutoHideTabTextMargin"/> property.
		/// </summary>
		internal virtual int DefaultAutoHideTabTextMargin {
			get {
				return 5;
			}
		}
		
		/// <summary>
		/// Gets the default value for <see cref="DockContainerTitleBarButtonSize"/> property.
		/// </summary>
		internal virtual Size DefaultDockContainerTitleBarButtonSize {
			get {
				return new Size(14, 14);
			}
		}
		
		/// <summary>
		/// Gets the default value for <see cref="ResetAllPropertiesOnSystemColorChange"/> property.
		/// </summary>
		internal virtual bool DefaultResetAllPropertiesOnSystemColorChange {
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Gets the default value for <see cref="SplitterExtent"/> property.
		/// </summary>
		internal virtual int DefaultSplitterExtent {
			get {
				return 4;
			}
		}
		
		/// <summary>
		/// Gets the default value for <see cref="TabbedMdiContainerPadding"/> property.
		/// </summary>
		internal virtual int DefaultTabbedMdiContainerPadding {
			get {
				return 2;
			}
		}
		
		/// <summary>
		/// Resolves the <see cref="Font"/> to use when drawing <paramref name="autoHideTab"/>.
		/// </summary>
		internal virtual Font ResolveAutoHideTabFont(AutoHideTab autoHideTab) {
			// The font passed back is a new scaled instance owned by the caller, who must dispose
			// it, as MeasureAutoHideTabCore does; the stored font itself must stay undisposed.
			return DpiHelper.AutoScaleFont(autoHideTab.IsSelected ? this.AutoHideTabSelectedFont : this.AutoHideTabUnselectedFont, autoHideTab.DpiScaleFactor);
		}
		
		/// <summary>
		/// Resolves the text to draw for <paramref name="autoHideTab"/>.
		/// </summary>
		internal virtual string ResolveAutoHideTabText(AutoHideTab autoHideTab) {
			// Null, empty and whitespace-only titles all become null, so callers measure and draw
			// such a tab with no text rather than blank text.
			string text = autoHideTab?.ToolWindow?.Text;
			return (!String.IsNullOrWhiteSpace(text) ? text : null);
		}
		
		/// <summary>
		/// Resolves the <see cref="Sides"/> value indicating where the tab for <paramref name="autoHideTab"/> is docked.
		/// </summary>
		internal Sides ResolveTabSide(AutoHideTab autoHideTab) {
			// Throws if the tab is not yet in a group inside a strip panel; callers must only ask
			// for the side of attached tabs.
			return this.ResolveTabSide(autoHideTab.AutoHideTabGroup.AutoHideTabStripPanel);
		}

		/// <summary>
		/// Resolves the <see cref="Sides"/> value indicating where the tab for <paramref name="autoHideTabStripPanel"/> is docked.
		/// </summary>
		internal Sides ResolveTabSide(AutoHideTabStripPanel autoHideTabStripPanel) {
			return AutoHideTabStripPanel.GetSidesFromDockStyle(autoHideTabStripPanel.Dock);
		}
		
		/// <summary>
		/// Returns a value indicating whether a property of the specified type
		/// should be serialized by a visual designer.
		/// </summary>
		/// <typeparam name="T">The type of property to evaluate for serialization.</typeparam>
		/// <param name="currentValue">The current value of the property.</param>
		/// <param name="defaultValue">A delegate used to obtain the default value of the property.</param>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		internal bool ShouldSerializeProperty<T>(T currentValue, Func<T> defaultValue) where T : class {
			// A null current value counts as default only when the default is also null; a null
			// delegate is treated as a null default. Both the delegate and Equals run on every
			// call, so a factory delegate creates a fresh object each time.
			return ((currentValue == null) ? (defaultValue?.Invoke() != null) : !currentValue.Equals(defaultValue?.Invoke()));
		}

		/// <summary>
		/// Gets or sets the margin space that surrounds a tab group in a <see cref="AutoHideTabStripPanel"/> control.
		/// </summary>
		[
		Category("Appearance"), 
		Description("The margin space that surrounds a tab group in a AutoHideTabStripPanel control.")
		]
		public virtual int AutoHideTabGroupMargin {
			get {
				return this.autoHideTabGroupMargin;
			}
			set {
				if (this.autoHideTabGroupMargin != value) {
					this.autoHideTabGroupMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="AutoHideTabGroupMargin"/> property value to its default value.
		/// </summary>
		public virtual void ResetAutoHideTabGroupMargin() {
			this.AutoHideTabGroupMargin = this.DefaultAutoHideTabGroupMargin;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="AutoHideTabGroupMargin"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeAutoHideTabGroupMargin() {
			return (this.AutoHideTabGroupMargin != this.DefaultAutoHideTabGroupMargin);
		}
		
		/// <summary>
		/// Gets or sets the margin space that surrounds an image in a tab.
		/// </summary>
		[
		Category("Appearance"), 
		Description("The margin space that surrounds an image in a tab.")
		]
		public virtual int AutoHideTabImageMargin {
			get {
				return this.autoHideTabImageMargin;
			}
			set {
				if (this.autoHideTabImageMargin != value) {
					this.autoHideTabImageMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="AutoHideTabImageMargin"/> property value to its default value.
		/// </summary>
		public virtual void ResetAutoHideTabImageMargin() {
			this.AutoHideTabImageMargin = this.DefaultAutoHideTabImageMargin;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="AutoHideTabImageMargin"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeAutoHideTabImageMargin() {
			return (this.AutoHideTabImageMargin != this.DefaultAutoHideTabImageMargin);
		}
		
		/// <summary>
		/// Gets or sets the amount of space that a tab should be indented.
		/// </summary>
		[
		Category("Appearance"), 
		Description("The amount of space that a tab should be indented.")
		]
		public virtual int AutoHideTabIndent {
			get {
				return this.autoHideTabIndent;
			}
			set {
				if (this.autoHideTabIndent != value) {
					this.autoHideTabIndent = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="AutoHideTabIndent"/> property value to its default value.
		/// </summary>
		public virtual void ResetAutoHideTabIndent() {
			this.AutoHideTabIndent = this.DefaultAutoHideTabIndent;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="AutoHideTabIndent"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeAutoHideTabIndent() {
			return (this.AutoHideTabIndent != this.DefaultAutoHideTabIndent);
		}
		
		/// <summary>
		/// Gets or sets the margin space between a tab and the outer edge of the control.
		/// </summary>
		[
		Category("Appearance"), 
		Description("The margin space between a tab and the outer edge of the control.")
		]
		public virtual int AutoHideTabOuterMargin {
			get {
				return this.autoHideTabOuterMargin;
			}
			set {
				if (this.autoHideTabOuterMargin != value) {
					this.autoHideTabOuterMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="AutoHideTabOuterMargin"/> property value to its default value.
		/// </summary>
		public virtual void ResetAutoHideTabOuterMargin() {
			this.AutoHideTabOuterMargin = this.DefaultAutoHideTabOuterMargin;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="AutoHideTabOuterMargin"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeAutoHideTabOuterMargin() {
			return (this.AutoHideTabOuterMargin != this.DefaultAutoHideTabOuterMargin);
		}
		
		/// <summary>
		/// Gets or sets the amount of space that sequential <see cref="AutoHideTab"/> elements overlap each other.
		/// </summary>
		[
		Category("Appearance"), 
		Description("The amount of space that sequential AutoHideTab elements overlap each other.")
		]
		public virtual int AutoHideTabOverlap {
			get {
				return this.autoHideTabOverlap;
			}
			set {
				if (this.autoHideTabOverlap != value) {
					this.autoHideTabOverlap = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="AutoHideTabOverlap"/> property value to its default value.
		/// </summary>
		public virtual void ResetAutoHideTabOverlap() {
			this.AutoHideTabOverlap = this.DefaultAutoHideTabOverlap;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="AutoHideTabOverlap"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeAutoHideTabOverlap() {
			return (this.AutoHideTabOverlap != this.DefaultAutoHideTabOverlap);
		}
		
		/// <summary>
		/// Gets or sets the <see cref="Font"/> to use when drawing the selected tab of a <see cref="AutoHideTabGroup"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException">The assigned value is <see langword="null"/>.</exception>
		[
		Category("Appearance"), 
		Description("The Font to use when drawing the selected tab of a AutoHideTabGroup.")
		]
		public virtual Font AutoHideTabSelectedFont {
			get {
				return this.autoHideTabSelectedFont;
			}
			set {
				// Null is rejected because ResolveAutoHideTabFont and
				// ShouldSerializeAutoHideTabSelectedFont use the stored font without a null check.
				if (value == null) throw new ArgumentNullException();
				// Font.Equals compares family, size and style, so assigning an equal but distinct
				// Font keeps the old instance and raises no change.
				if ((this.autoHideTabSelectedFont == null) || !this.autoHideTabSelectedFont.Equals(value)) {
					this.autoHideTabSelectedFont = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="AutoHideTabSelectedFont"/> property value to its default value.
		/// </summary>
		public virtual void ResetAutoHideTabSelectedFont() {
			this.AutoHideTabSelectedFont = this.CreateDefaultAutoHideTabSelectedFont();
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="AutoHideTabSelectedFont"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeAutoHideTabSelectedFont() {
			// Each call creates a default font to compare against; with a non-null stored font the
			// result is false only while the font matches the one from
			// CreateDefaultAutoHideTabSelectedFont.
			return !this.AutoHideTabSelectedFont.Equals(this.CreateDefaultAutoHideTabSelectedFont());
		}
		
		/// <summary>
		/// Gets or sets the margin space that surrounds the outside of an <see cref="AutoHideTabStripPanel"/>.
		/// </summary>
		[
		Category("Appearance"), 
		Description("The margin space that surrounds the outside of an AutoHideTabStripPanel.")
		]
		public virtual int AutoHideTabStripPanelMargin {
			get {
				return this.autoHideTabStripPanelMargin;
			}
			set {
				if (this.autoHideTabStripPanelMargin != value) {
					this.autoHideTabStripPanelMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="AutoHideTabStripPanelMargin"/> property value to its default value.
		/// </summary>
		public virtual void ResetAutoHideTabStripPanelMargin() {
			this.AutoHideTabStripPanelMargin = this.DefaultAutoHideTabStripPanelMargin;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="AutoHideTabStripPanelMargin"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeAutoHideTabStripPanelMargin() {
			return (this.AutoHideTabStripPanelMargin != this.DefaultAutoHideTabStripPanelMargin);
		}
		
		/// <summary>
		/// Gets or sets the margin space that surrounds the text in a tab.
		/// </summary>
		[
		Category("Appearance"), 
		Description("The margin space that surrounds the text in a tab.")
		]
		public virtual int AutoHideTabTextMargin {
			get {
				return this.autoHideTabTextMargin;
			}
			set {
				if (this.autoHideTabTextMargin != value) {
					this.autoHideTabTextMargin = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="AutoHideTabTextMargin"/> property value to its default value.
		/// </summary>
		public virtual void ResetAutoHideTabTextMargin() {
			this.AutoHideTabTextMargin = this.DefaultAutoHideTabTextMargin;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="AutoHideTabTextMargin"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeAutoHideTabTextMargin() {
			return (this.AutoHideTabTextMargin != this.DefaultAutoHideTabTextMargin);
		}
		
		/// <summary>
		/// Gets or sets the <see cref="Font"/> to use when drawing the unselected tab of a <see cref="AutoHideTabGroup"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException">The assigned value is <see langword="null"/>.</exception>
		[
		Category("Appearance"), 
		Description("The Font to use when drawing the unselected tab of a AutoHideTabGroup.")
		]
		public virtual Font AutoHideTabUnselectedFont {
			get {
				return this.autoHideTabUnselectedFont;
			}
			set {
				// Null is rejected for the same reason as the selected font: resolving and
				// serializing read this value without a null check.
				if (value == null) throw new ArgumentNullException();
				if ((this.autoHideTabUnselectedFont == null) || !this.autoHideTabUnselectedFont.Equals(value)) {
					this.autoHideTabUnselectedFont = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="AutoHideTabUnselectedFont"/> property value to its default value.
		/// </summary>
		public virtual void ResetAutoHideTabUnselectedFont() {
			this.AutoHideTabUnselectedFont = this.CreateDefaultAutoHideTabUnselectedFont();
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="AutoHideTabUnselectedFont"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeAutoHideTabUnselectedFont() {
			// Each call creates a default font to compare against, as the selected font check
			// does.
			return !this.AutoHideTabUnselectedFont.Equals(this.CreateDefaultAutoHideTabUnselectedFont());
		}

		/// <summary>
		/// Gets or sets the size of a <see cref="DockContainerTitleBarButton"/>.
		/// </summary>
		/// <value>The size of a <see cref="DockContainerTitleBarButton"/>.</value>
		[
		Category("Appearance"), 
		Description("The size of a DockContainer title bar button.")
		]
		public virtual Size DockContainerTitleBarButtonSize {
			get {
				return this.dockContainerTitleBarButtonSize;
			}
			set {
				if (this.dockContainerTitleBarButtonSize != value) {
					this.dockContainerTitleBarButtonSize = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="DockContainerTitleBarButtonSize"/> property value to its default value.
		/// </summary>
		public virtual void ResetDockContainerTitleBarButtonSize() {
			this.DockContainerTitleBarButtonSize = this.DefaultDockContainerTitleBarButtonSize;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="DockContainerTitleBarButtonSize"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeDockContainerTitleBarButtonSize() {
			return !(this.DockContainerTitleBarButtonSize == this.DefaultDockContainerTitleBarButtonSize);
		}

		/// <summary>
		/// Gets or sets the <see cref="Font"/> to use when drawing a DockContainer title bar.
		/// </summary>
		[
		Category("Appearance"), 
		Description("The Font to use when drawing a DockContainer title bar.")
		]
		public virtual Font DockContainerTitleBarFont {
			get {
				return this.dockContainerTitleBarFont;
			}
			set {
				// Unlike the tab fonts, null is accepted here. Assigning null while a font is set
				// stores null, after which ShouldSerializeDockContainerTitleBarFont throws.
				if ((this.dockContainerTitleBarFont == null) || !this.dockContainerTitleBarFont.Equals(value)) {
					this.dockContainerTitleBarFont = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="DockContainerTitleBarFont"/> property value to its default value.
		/// </summary>
		public virtual void ResetDockContainerTitleBarFont() {
			// The default is SystemInformation.MenuFont, which reads the current system menu font,
			// so a reset follows the user's settings at the time of the call.
			this.DockContainerTitleBarFont = this.CreateDefaultDockContainerTitleBarFont();
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="DockContainerTitleBarFont"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeDockContainerTitleBarFont() {
			// Compares with a freshly read system menu font, so a value stored before the user
			// changed that font counts as non-default and gets serialized.
			return !this.DockContainerTitleBarFont.Equals(this.CreateDefaultDockContainerTitleBarFont());
		}

		/// <summary>
		/// Gets the space needed to display an <see cref="AutoHideTab"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> to measure in.</param>
		/// <param name="autoHideTab">The <see cref="AutoHideTab"/> to measure.</param>
		public virtual Size MeasureAutoHideTab(Graphics g, AutoHideTab autoHideTab) {
			// Public virtual entry point; subclasses may override it and still reach the base
			// measuring through MeasureAutoHideTabCore.
			return this.MeasureAutoHideTabCore(g, autoHideTab);
		}
		
		/// <summary>
		/// Gets the space needed to display an <see cref="AutoHideTab"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> to measure in.</param>
		/// <param name="autoHideTab">The <see cref="AutoHideTab"/> to measure.</param>
		protected Size MeasureAutoHideTabCore(Graphics g, AutoHideTab autoHideTab) {
			var autoHideTabStrip = autoHideTab.AutoHideTabGroup.AutoHideTabStripPanel;
			// The strip panel's scale factor is used for measuring, while the font is scaled by
			// the tab's own factor in ResolveAutoHideTabFont.
			var dpiScaleFactor = autoHideTabStrip.DpiScaleFactor;
			var resolvedFont = this.ResolveAutoHideTabFont(autoHideTab);
			// The try block makes sure the scaled font is disposed even if measuring throws; the
			// two -1 arguments are passed through unchanged.
			try {
				return TabStripRenderer.MeasureTabStripTabCore(g, autoHideTabStrip, dpiScaleFactor, this.ResolveAutoHideTabText(autoHideTab), resolvedFont, autoHideTab.ToolWindow.GetImage(), autoHideTab.ToolWindow.ContextImage, true, this.AutoHideTabImageMargin, this.AutoHideTabTextMargin, -1, -1);
			}
			finally {
				resolvedFont?.Dispose();
			}
		}

		/// <summary>
		/// Called when the system user color preference is changed.
		/// </summary>
		protected override void OnSystemUserPreferenceColorChanged() {
			base.OnSystemUserPreferenceColorChanged();
			
			// Runs after the base handler so the new colours are in place first. With the flag
			// false, which is the default, properties a user set keep their values across a colour
			// change.
			if (this.ResetAllPropertiesOnSystemColorChange)
				this.ResetAll(true);
		}

		/// <summary>
		/// Resets all properties.
		/// </summary>
		/// <param name="force">
		/// <see langword="true"/> to reset properties with non-default values; otherwise, <see langword="false"/>.
		/// </param>
		protected virtual void ResetAll(bool force) {
			// With force false only non-default properties are reset; the result is the same, but
			// fewer change notifications are raised.
			if ((force) || this.ShouldSerializeAutoHideTabGroupMargin()) this.ResetAutoHideTabGroupMargin();
			if ((force) || this.ShouldSerializeAutoHideTabImageMargin()) this.ResetAutoHideTabImageMargin();
			if ((force) || this.ShouldSerializeAutoHideTabIndent()) this.ResetAutoHideTabIndent();
			if ((force) || this.ShouldSerializeAutoHideTabOuterMargin()) this.ResetAutoHideTabOuterMargin();
			if ((force) || this.ShouldSerializeAutoHideTabOverlap()) this.ResetAutoHideTabOverlap();
			// Reset before any later step that could read the font; a subclass override that skips
			// this leaves the font null.
			if ((force) || this.ShouldSerializeAutoHideTabSelectedFont()) this.ResetAutoHideTabSelectedFont();
			if ((force) || this.ShouldSerializeAutoHideTabStripPanelMargin()) this.ResetAutoHideTabStripPanelMargin();
			if ((force) || this.ShouldSerializeAutoHideTabTextMargin()) this.ResetAutoHideTabTextMargin();
			if ((force) || this.ShouldSerializeAutoHideTabUnselectedFont()) this.ResetAutoHideTabUnselectedFont();
			if ((force) || this.ShouldSerializeDockContainerTitleBarButtonSize()) this.ResetDockContainerTitleBarButtonSize();
			if ((force) || this.ShouldSerializeDockContainerTitleBarFont()) this.ResetDockContainerTitleBarFont();
			if ((force) || this.ShouldSerializeSplitterExtent()) this.ResetSplitterExtent();
			if ((force) || this.ShouldSerializeTabbedMdiContainerPadding()) this.ResetTabbedMdiContainerPadding();
		}

		/// <summary>
		/// Gets or sets whether to reset all properties when a system color change event occurs.
		/// </summary>
		[
		Category("Behavior"), 
		Description("Whether to reset all properties when a system color change event occurs.")
		]
		public bool ResetAllPropertiesOnSystemColorChange {
			get {
				return this.resetAllPropertiesOnSystemColorChange;
			}
			set {
				// This setter raises no property change, because the flag only controls later
				// reset behaviour and does not affect drawing.
				this.resetAllPropertiesOnSystemColorChange = value;
			}
		}
		
		/// <summary>
		/// Resets the <see cref="ResetAllPropertiesOnSystemColorChange"/> property value to its default value.
		/// </summary>
		public virtual void ResetResetAllPropertiesOnSystemColorChange() {
			this.ResetAllPropertiesOnSystemColorChange = this.DefaultResetAllPropertiesOnSystemColorChange;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="ResetAllPropertiesOnSystemColorChange"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeResetAllPropertiesOnSystemColorChange() {
			return !(this.ResetAllPropertiesOnSystemColorChange == this.DefaultResetAllPropertiesOnSystemColorChange);
		}

		/// <summary>
		/// Gets or sets the extent of a splitter.
		/// </summary>
		[
		Category("Appearance"), 
		Description("The extent of a splitter.")
		]
		public virtual int SplitterExtent {
			get {
				return this.splitterExtent;
			}
			set {
				if (this.splitterExtent != value) {
					this.splitterExtent = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="SplitterExtent"/> property value to its default value.
		/// </summary>
		public virtual void ResetSplitterExtent() {
			this.SplitterExtent = this.DefaultSplitterExtent;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="SplitterExtent"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeSplitterExtent() {
			return (this.SplitterExtent != this.DefaultSplitterExtent);
		}

		/// <summary>
		/// Gets or sets the margin space that surrounds the content in a <see cref="TabbedMdiContainer"/>.
		/// </summary>
		[
		Category("Appearance"), 
		Description("The margin space that surrounds the content in a TabbedMdiContainer.")
		]
		public virtual int TabbedMdiContainerPadding {
			get {
				return this.tabbedMdiContainerPadding;
			}
			set {
				if (this.tabbedMdiContainerPadding != value) {
					this.tabbedMdiContainerPadding = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Resets the <see cref="TabbedMdiContainerPadding"/> property value to its default value.
		/// </summary>
		public virtual void ResetTabbedMdiContainerPadding() {
			this.TabbedMdiContainerPadding = this.DefaultTabbedMdiContainerPadding;
		}
		
		/// <summary>
		/// Returns a value indicating whether the <see cref="TabbedMdiContainerPadding"/> property value should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the value should be serialized; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeTabbedMdiContainerPadding() {
			return (this.TabbedMdiContainerPadding != this.DefaultTabbedMdiContainerPadding);
		}

		/// <summary>
		/// Draws the background for AutoHideTabStripPanel controls.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> that bounds the content to draw.</param>
		/// <param name="autoHideTabStripPanel">The <see cref="AutoHideTabStripPanel"/> being drawn.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="e"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="autoHideTabStripPanel"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract void DrawAutoHideTabStripPanelBackground(PaintEventArgs e, Rectangle bounds, AutoHideTabStripPanel autoHideTabStripPanel);

		/// <summary>
		/// Draws <see cref="AutoHideTab"/> content.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> that bounds the content to draw.</param>
		/// <param name="autoHideTab">The <see cref="AutoHideTab"/> to draw.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="e"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="autoHideTab"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract void DrawAutoHideTab(PaintEventArgs e, Rectangle bounds, AutoHideTab autoHideTab);

		/// <summary>
		/// Draws the background for DockContainer controls.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> that bounds the content to draw.</param>
		/// <param name="dockContainer">The <see cref="DockContainer"/> being drawn.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="e"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="dockContainer"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract void DrawDockContainerBackground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer);
	
		/// <summary>
		/// Draws the content of a DockContainer title bar background.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> that bounds the title bar content to draw.</param>
		/// <param name="dockContainer">The <see cref="DockContainer"/> being drawn.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="e"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="dockContainer"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract void DrawDockContainerTitleBarBackground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer);

		/// <summary>
		/// Draws the content of a DockContainer title bar foreground.  The text is drawn separately.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> that bounds the title bar text to draw.</param>
		/// <param name="dockContainer">The <see cref="DockContainer"/> being drawn.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="e"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="dockContainer"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract void DrawDockContainerTitleBarForeground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer);
		
		/// <summary>
		/// Draws the content of a DockContainer title bar button.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> that bounds the title bar button content to draw.</param>
		/// <param name="button">The <see cref="DockContainerTitleBarButton"/> being drawn.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="e"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="button"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract void DrawDockContainerTitleBarButton(PaintEventArgs e, Rectangle bounds, DockContainerTitleBarButton button);
		
		/// <summary>
		/// Draws a splitter.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> that bounds the content to draw.</param>
		/// <param name="dockObject">The <see cref="IDockObject"/> that the splitter is attached to.</param>
		/// <param name="orientation">The <see cref="Orientation"/> of the splitter.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="e"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="dockObject"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract void DrawDockObjectSplitter(PaintEventArgs e, Rectangle bounds, IDockObject dockObject, Orientation orientation);
		
		/// <summary>
		/// Draws the background for TabbedMdiContainer controls.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> that bounds the content to draw.</param>
		/// <param name="tabbedMdiContainer">The <see cref="TabbedMdiContainer"/> being drawn.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="e"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="tabbedMdiContainer"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract void DrawTabbedMdiContainerBackground(PaintEventArgs e, Rectangle bounds, TabbedMdiContainer tabbedMdiContainer);
	
		/// <summary>
		/// Draws the background for <see cref="TabbedMdiRootContainer"/> controls.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> that bounds the content to draw.</param>
		/// <param name="mdiRootContainer">The <see cref="TabbedMdiRootContainer"/> being drawn.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="e"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="mdiRootContainer"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract void DrawTabbedMdiRootContainerBackground(PaintEventArgs e, Rectangle bounds, TabbedMdiRootContainer mdiRootContainer);

		/// <summary>
		/// Draws the background for TabbedMdiWindow controls.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> that bounds the content to draw.</param>
		/// <param name="tabbedMdiWindow">The <see cref="TabbedMdiWindow"/> being drawn.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="e"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="tabbedMdiWindow"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract void DrawTabbedMdiWindowBackground(PaintEventArgs e, Rectangle bounds, TabbedMdiWindow tabbedMdiWindow);

		/// <summary>
		/// Specifies the space needed to draw a DockContainer title bar.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> that will provide the drawing surface.</param>
		/// <param name="availableSize">The available size to fill.</param>
		/// <param name="dockContainer">The <see cref="DockContainer"/> to measure.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>The <paramref name="g"/> parameter value is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para>The <paramref name="dockContainer"/> parameter value is <see langword="null"/>.</para>
		/// </exception>
		public abstract Size MeasureDockContainerTitleBar(Graphics g, Size availableSize, DockContainer dockContainer);
	}
}
