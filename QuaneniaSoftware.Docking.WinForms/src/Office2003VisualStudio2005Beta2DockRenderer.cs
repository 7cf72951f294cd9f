namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using QuaneniaSoftware.UI.WinForms.Drawing;
	using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
	using QuaneniaSoftware.UI.WinForms;

	/// <summary>
	/// Represents the style for a Microsoft Visual Studio 2005 Beta 2-inspired <see cref="DockManager"/>.
	/// </summary>
	[
	TypeConverter(typeof(Office2003VisualStudio2005Beta2DockRendererConverter))
	]
	[Obsolete("The Visual Studio 2005 Beta 2 renders have been deprecated and will be removed in a future release. Migrate to one of the other renders to avoid a future breaking change.")]
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class Office2003VisualStudio2005Beta2DockRenderer : VisualStudio2005Beta2DockRenderer {

		/// <summary>
		/// These two fills are null until assigned through their properties or ResetAll; Dispose
		/// and the setters both allow for null.
		/// </summary>
		private BackgroundFill dockContainerTitleBarDecorationBackBackgroundFill; // = null
		private BackgroundFill dockContainerTitleBarDecorationForeBackgroundFill; // = null

		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003VisualStudio2005Beta2DockRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme to use with the visual elements."/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="colorScheme"/> is a null reference (<b>Nothing</b> in Visual Basic).</exception>
		public Office2003VisualStudio2005Beta2DockRenderer(IWindowsColorScheme colorScheme)
			: base(colorScheme) {
		}

		/// <summary>
		/// Releases all resources used by the <see cref="Office2003VisualStudio2005Beta2DockRenderer"/>.
		/// </summary>
		/// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {

			// Always call the base class
			base.Dispose(disposing);

			// Handlers are only unhooked on explicit disposal; the fills may outlive this
			// renderer, and a hooked handler would keep it reachable.
			if (disposing) {

				if (this.dockContainerTitleBarDecorationBackBackgroundFill != null) {
					// A new delegate for the same target and method compares equal, so this
					// removes the handler added in the setter.
					this.dockContainerTitleBarDecorationBackBackgroundFill.PropertyChanged -= new EventHandler(this.BackgroundFill_PropertyChanged);
					this.dockContainerTitleBarDecorationBackBackgroundFill = null;
				}

				if (this.dockContainerTitleBarDecorationForeBackgroundFill != null) {
					this.dockContainerTitleBarDecorationForeBackgroundFill.PropertyChanged -= new EventHandler(this.BackgroundFill_PropertyChanged);
					this.dockContainerTitleBarDecorationForeBackgroundFill = null;
				}
			}
		}

		#region Create
		#region CreateDefaultAutoHideTabStripPanelBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the AutoHideTabStripPanelBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultAutoHideTabStripPanelBackgroundFill() {
			// Same gradient as the splitter and tab container fills, so the auto-hide strip blends
			// with the panels beside it.
			return new TwoColorLinearGradient(this.ColorScheme.FormBackGradientBegin, this.ColorScheme.FormBackGradientEnd, 0f, TwoColorLinearGradientStyle.Solid, BackgroundFillRotationType.ReverseAndFlip);
		}
		
		#endregion

		#region CreateDefaultAutoHideTabSelectedBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the AutoHideTabSelectedBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultAutoHideTabSelectedBackgroundFill() {
			// Selected and unselected auto-hide tabs use the same fill here; the tab state does
			// not change the background.
			return new TwoColorLinearGradient(this.ColorScheme.GetKnownColor(KnownColor.ControlLight), this.ColorScheme.GetKnownColor(KnownColor.Window), 270f, TwoColorLinearGradientStyle.Solid, BackgroundFillRotationType.Flip);
		}

		#endregion

		#region CreateDefaultAutoHideTabUnselectedBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the AutoHideTabUnselectedBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultAutoHideTabUnselectedBackgroundFill() {
			return new TwoColorLinearGradient(this.ColorScheme.GetKnownColor(KnownColor.ControlLight), this.ColorScheme.GetKnownColor(KnownColor.Window), 270f, TwoColorLinearGradientStyle.Solid, BackgroundFillRotationType.Flip);
		}

		#endregion

		#region CreateDefaultDockContainerBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the DockContainerBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultDockContainerBackgroundFill() {
			// Uses the gradient end color as a solid fill, matching the tabbed MDI window
			// background.
			return new SolidColorBackgroundFill(this.ColorScheme.FormBackGradientEnd);
		}

		#endregion

		#region CreateDefaultDockContainerTitleBarActiveBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the DockContainerTitleBarActiveBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultDockContainerTitleBarActiveBackgroundFill() {
			// The colors are passed end, middle, begin, the reverse of the pressed button fill, so
			// the active title bar shades the other way.
			return new MultiColorLinearGradient(this.ColorScheme.BarButtonPressedBackGradientEnd, this.ColorScheme.BarButtonPressedBackGradientMiddle, this.ColorScheme.BarButtonPressedBackGradientBegin, 90f);
		}
		
		#endregion

		#region CreateDefaultDockContainerTitleBarActiveBorder

		/// <summary>
		/// Creates a new default <see cref="Border"/> value for the DockContainerTitleBarActiveBorder property.
		/// </summary>
		/// <returns>A <see cref="Border"/> object.</returns>
		internal override Border CreateDefaultDockContainerTitleBarActiveBorder() {
			// Active title bars draw no border; DrawDockContainerTitleBarBackgroundBorderCore
			// skips null and draws whatever border this returns.
			return this.CreateNoBorder();
		}

		#endregion

		#region CreateDefaultDockContainerTitleBarButtonHotBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the DockContainerTitleBarButtonHotBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultDockContainerTitleBarButtonHotBackgroundFill() {
			return new MultiColorLinearGradient(this.ColorScheme.BarButtonHotBackGradientBegin, this.ColorScheme.BarButtonHotBackGradientMiddle, this.ColorScheme.BarButtonHotBackGradientEnd, 90f, BackgroundFillRotationType.Normal);
		}

		#endregion

		#region CreateDefaultDockContainerTitleBarButtonHotPressedBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the DockContainerTitleBarButtonHotPressedBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultDockContainerTitleBarButtonHotPressedBackgroundFill() {
			return new MultiColorLinearGradient(this.ColorScheme.BarButtonPressedBackGradientBegin, this.ColorScheme.BarButtonPressedBackGradientMiddle, this.ColorScheme.BarButtonPressedBackGradientEnd, 90f, BackgroundFillRotationType.Normal);
		}

		#endregion

		#region CreateDefaultDockContainerTitleBarDecorationBackBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the DockContainerTitleBarDecorationBackBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal virtual BackgroundFill CreateDefaultDockContainerTitleBarDecorationBackBackgroundFill() {
			// Virtual rather than override: these defaults are new in this class and are what the
			// Reset and ShouldSerialize methods compare against.
			return new SolidColorBackgroundFill(this.ColorScheme.ToolBarGripperLight);
		}

		#endregion

		#region CreateDefaultDockContainerTitleBarDecorationForeBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the DockContainerTitleBarDecorationForeBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal virtual BackgroundFill CreateDefaultDockContainerTitleBarDecorationForeBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.ToolBarGripperDark);
		}

		#endregion

		#region CreateDefaultDockContainerTitleBarInactiveBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the DockContainerTitleBarInactiveBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultDockContainerTitleBarInactiveBackgroundFill() {
			return new MultiColorLinearGradient(this.ColorScheme.ToolBarBackGradientBegin, this.ColorScheme.ToolBarBackGradientMiddle, this.ColorScheme.ToolBarBackGradientEnd, 90f);
		}
		
		#endregion

		#region CreateDefaultDockContainerTitleBarFont

		/// <summary>
		/// Creates a new default <see cref="Font"/> value for the DockContainerTitleBarFont property.
		/// </summary>
		/// <returns>A <see cref="Font"/> object.</returns>
		internal override Font CreateDefaultDockContainerTitleBarFont() {
			// A new Font is made from the menu font on each call, so each default returned is a
			// separate object.
			return new Font(SystemInformation.MenuFont, FontStyle.Bold);
		}

		#endregion

		#region CreateDefaultDockObjectSplitterBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the DockObjectSplitterBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultDockObjectSplitterBackgroundFill() {
			return new TwoColorLinearGradient(this.ColorScheme.FormBackGradientBegin, this.ColorScheme.FormBackGradientEnd, 0f, TwoColorLinearGradientStyle.Solid, BackgroundFillRotationType.ReverseAndFlip);
		}

		#endregion

		#region CreateDefaultTabbedMdiWindowBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the TabbedMdiWindowBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultTabbedMdiWindowBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.FormBackGradientEnd);
		}
		
		#endregion
		#endregion
		#region Default

		#region DefaultDockContainerTitleBarActiveButtonHotGlyphColor

		/// <summary>
		/// Gets the default <see cref="Color"/> value for the DockContainerTitleBarActiveButtonHotGlyphColor property.
		/// </summary>
		/// <value>A <see cref="Color"/> object.</value>
		internal override Color DefaultDockContainerTitleBarActiveButtonHotGlyphColor {
			get { return this.ColorScheme.BarButtonText; }
		}

		#endregion

		#region DefaultDockContainerTitleBarActiveButtonHotPressedGlyphColor

		/// <summary>
		/// Gets the default <see cref="Color"/> value for the DockContainerTitleBarActiveButtonHotPressedGlyphColor property.
		/// </summary>
		/// <value>A <see cref="Color"/> object.</value>
		internal override Color DefaultDockContainerTitleBarActiveButtonHotPressedGlyphColor {
			get { return this.ColorScheme.BarButtonText; }
		}

		#endregion

		#region DefaultDockContainerTitleBarActiveButtonNormalGlyphColor

		/// <summary>
		/// Gets the default <see cref="Color"/> value for the DockContainerTitleBarActiveButtonNormalGlyphColor property.
		/// </summary>
		/// <value>A <see cref="Color"/> object.</value>
		internal override Color DefaultDockContainerTitleBarActiveButtonNormalGlyphColor {
			get { return this.ColorScheme.BarButtonText; }
		}

		#endregion

		#region DefaultDockContainerTitleBarActiveForeColor

		/// <summary>
		/// Gets the default <see cref="Color"/> value for the DockContainerTitleBarActiveForeColor property.
		/// </summary>
		/// <value>A <see cref="Color"/> object.</value>
		internal override Color DefaultDockContainerTitleBarActiveForeColor {
			get { return this.ColorScheme.BarButtonText; }
		}

		#endregion

		#region DefaultDockContainerTitleBarInactiveButtonHotGlyphColor

		/// <summary>
		/// Gets the default <see cref="Color"/> value for the DockContainerTitleBarInactiveButtonHotGlyphColor property.
		/// </summary>
		/// <value>A <see cref="Color"/> object.</value>
		internal override Color DefaultDockContainerTitleBarInactiveButtonHotGlyphColor {
			get { return this.ColorScheme.BarButtonText; }
		}

		#endregion

		#region DefaultDockContainerTitleBarInactiveButtonHotPressedGlyphColor

		/// <summary>
		/// Gets the default <see cref="Color"/> value for the DockContainerTitleBarInactiveButtonHotPressedGlyphColor property.
		/// </summary>
		/// <value>A <see cref="Color"/> object.</value>
		internal override Color DefaultDockContainerTitleBarInactiveButtonHotPressedGlyphColor {
			get { return this.ColorScheme.BarButtonText; }
		}

		#endregion

		#region DefaultDockContainerTitleBarInactiveButtonNormalGlyphColor

		/// <summary>
		/// Gets the default <see cref="Color"/> value for the DockContainerTitleBarInactiveButtonNormalGlyphColor property.
		/// </summary>
		/// <value>A <see cref="Color"/> object.</value>
		internal override Color DefaultDockContainerTitleBarInactiveButtonNormalGlyphColor {
			get { return this.ColorScheme.BarButtonText; }
		}

		#endregion

		#region DefaultDockContainerTitleBarInactiveForeColor

		/// <summary>
		/// Gets the default <see cref="Color"/> value for the DockContainerTitleBarInactiveForeColor property.
		/// </summary>
		/// <value>A <see cref="Color"/> object.</value>
		internal override Color DefaultDockContainerTitleBarInactiveForeColor {
			get { return this.ColorScheme.BarButtonText; }
		}

		#endregion

		#region DefaultDockContainerTitleBarInnerMargin

		/// <summary>
		/// Gets the default <see cref="int"/> value for the DockContainerTitleBarInnerMargin property.
		/// </summary>
		/// <value>A <see cref="int"/> value.</value>
		internal override int DefaultDockContainerTitleBarInnerMargin {
			// Fixed pixel values that do not follow the color scheme, so BaseColorSchemeType
			// changes do not affect them.
			get { return 1; }
		}

		#endregion

		#region DefaultDockContainerTitleBarPadding

		/// <summary>
		/// Gets the default <see cref="int"/> value for the DockContainerTitleBarPadding property.
		/// </summary>
		/// <value>A <see cref="int"/> value.</value>
		internal override int DefaultDockContainerTitleBarPadding {
			get { return 3; }
		}

		#endregion

		#region DefaultTabbedMdiRootContainerOuterBorderColor

		internal override Color DefaultTabbedMdiRootContainerOuterBorderColor {
			get { return this.ColorScheme.MenuBorder; }
		}
		#endregion
		#endregion

		#region Draw

		#region DrawDockContainerTitleBarBackgroundBorderCore

		/// <summary>
		/// Draws the background border for a title bar on a <see cref="DockContainer"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">The bounds of the background.</param>
		/// <param name="dockContainer">The <see cref="DockContainer"/> whose elements are being drawn.</param>
		/// <exception cref="ArgumentNullException"><paramref name="e"/> is a null reference (<b>Nothing</b> in Visual Basic).</exception>
		internal override void DrawDockContainerTitleBarBackgroundBorderCore(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer) {
			// The resolved border can be null, and then nothing is drawn.
			Border border = this.ResolveDockContainerTitleBarBorder(dockContainer);
			if (border != null)
				border.Draw(e.Graphics, bounds);
		}

		#endregion

		#endregion

		#region Property Event Handlers
		#region BackgroundFill_PropertyChanged

		/// <summary>
		/// Handles an occurrence of a PropertyChanged event on an underlying BackgroundFill.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void BackgroundFill_PropertyChanged(object sender, EventArgs e) {
			// Forwards changes made inside a held fill as a change of this renderer, so listeners
			// repaint without the fill being replaced.
			this.OnPropertyChanged(e);
		}

		#endregion
		#endregion

		/// <summary>
		/// Gets the glyph color to use for a <see cref="DockContainerTitleBarButton"/>.
		/// </summary>
		/// <param name="button">The <see cref="DockContainerTitleBarButton"/> that needs to be drawn.</param>
		/// <param name="state">The <see cref="UIElementDrawState"/> of the <see cref="DockContainerTitleBarButton"/>.</param>
		/// <param name="isActive">Whether the underlying <see cref="DockContainer"/> is active.</param>
		/// <returns>A <see cref="Color"/> object.</returns>
		internal override Color ResolveDockContainerTitleBarButtonGlyphColor(DockContainerTitleBarButton button, UIElementDrawState state, bool isActive) {
			// Button state is ignored: glyphs take the title bar text color for the active or
			// inactive state only, so hot and pressed glyph colors are not used here.
			if (isActive)
				return this.DockContainerTitleBarActiveForeColor;
			else
				return this.DockContainerTitleBarInactiveForeColor;
		}

		#region Public Properties
		#region BaseColorSchemeType

		/// <summary>
		/// Gets or sets the type of the base color scheme.
		/// </summary>
		/// <value>One of the <see cref="WindowsColorSchemeType"/> values.</value>
		[
		Category("Appearance"),
		DefaultValue(WindowsColorSchemeType.OfficeSilver),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("The WindowsColorSchemeType to use as a base for the colors."),
		RefreshProperties(RefreshProperties.All)
		]
		public WindowsColorSchemeType BaseColorSchemeType {
			// The scheme type is read from the current ColorScheme and has no field of its own; it
			// is hidden from designer serialization because the converter passes it to the
			// constructor.
			get { return this.ColorScheme.BaseColorSchemeType; }
			set {
				// Setting the same type does nothing, so the scheme is not replaced and properties
				// are not reset without need.
				if (this.ColorScheme.BaseColorSchemeType != value) {
					this.ColorScheme = WindowsColorScheme.GetColorScheme(value);
					// The argument decides whether all properties are reset or only those due for
					// reset on a system color change.
					this.ResetAll(this.ResetAllPropertiesOnSystemColorChange);
				}
			}
		}

		#endregion

		#region DockContainerTitleBarDecorationBackBackgroundFill

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a background DockContainer title bar decoration.
		/// </summary>
		/// <value>A <see cref="BackgroundFill"/> object.</value>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is a null reference (<b>Nothing</b> in Visual Basic) on a set call.</exception>
		[
		Category("Appearance"),
		Description("The BackgroundFill for a background DockContainer title bar decoration.")
		]
		public BackgroundFill DockContainerTitleBarDecorationBackBackgroundFill {
			get { return this.dockContainerTitleBarDecorationBackBackgroundFill; }
			set {
				// Null is refused, so after the first assignment the property is never null again.
				if (value == null)
					throw new ArgumentNullException();
		 
				// Assigning the current instance skips unhooking, rehooking and the change event.
				if (this.dockContainerTitleBarDecorationBackBackgroundFill != value) {
					// The old fill is unhooked first so a fill replaced here no longer raises
					// changes on this renderer.
					if (this.dockContainerTitleBarDecorationBackBackgroundFill != null)
						this.dockContainerTitleBarDecorationBackBackgroundFill.PropertyChanged -= new EventHandler(this.BackgroundFill_PropertyChanged);

					this.dockContainerTitleBarDecorationBackBackgroundFill = value;

					// Always true after the null check; the handler is hooked on the new fill.
					if (this.dockContainerTitleBarDecorationBackBackgroundFill != null)
						this.dockContainerTitleBarDecorationBackBackgroundFill.PropertyChanged += new EventHandler(this.BackgroundFill_PropertyChanged);

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the DockContainerTitleBarDecorationBackBackgroundFill property to its default value.
		/// </summary>
		public virtual void ResetDockContainerTitleBarDecorationBackBackgroundFill() {
			// Goes through the setter, so the handler is hooked and PropertyChanged is raised.
			this.DockContainerTitleBarDecorationBackBackgroundFill = this.CreateDefaultDockContainerTitleBarDecorationBackBackgroundFill();
		}

		/// <summary>
		/// Gets a value indicating whether the DockContainerTitleBarDecorationBackBackgroundFill property value should be serialized.
		/// </summary>
		/// <returns>true if the property value should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeDockContainerTitleBarDecorationBackBackgroundFill() {
			// The factory method is passed, not its result, so the default is only built when the
			// comparison needs it.
			return this.ShouldSerializeProperty<BackgroundFill>(this.DockContainerTitleBarDecorationBackBackgroundFill, CreateDefaultDockContainerTitleBarDecorationBackBackgroundFill);
		}

		#endregion

		#region DockContainerTitleBarDecorationForeBackgroundFill

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for a foreground DockContainer title bar decoration.
		/// </summary>
		/// <value>A <see cref="BackgroundFill"/> object.</value>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is a null reference (<b>Nothing</b> in Visual Basic) on a set call.</exception>
		[
		Category("Appearance"),
		Description("The BackgroundFill for a foreground DockContainer title bar decoration.")
		]
		public BackgroundFill DockContainerTitleBarDecorationForeBackgroundFill {
			get { return this.dockContainerTitleBarDecorationForeBackgroundFill; }
			set {
				if (value == null)
					throw new ArgumentNullException();
		 
				if (this.dockContainerTitleBarDecorationForeBackgroundFill != value) {
					if (this.dockContainerTitleBarDecorationForeBackgroundFill != null)
						this.dockContainerTitleBarDecorationForeBackgroundFill.PropertyChanged -= new EventHandler(this.BackgroundFill_PropertyChanged);

					this.dockContainerTitleBarDecorationForeBackgroundFill = value;

					if (this.dockContainerTitleBarDecorationForeBackgroundFill != null)
						this.dockContainerTitleBarDecorationForeBackgroundFill.PropertyChanged += new EventHandler(this.BackgroundFill_PropertyChanged);

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the DockContainerTitleBarDecorationForeBackgroundFill property to its default value.
		/// </summary>
		public virtual void ResetDockContainerTitleBarDecorationForeBackgroundFill() {
			this.DockContainerTitleBarDecorationForeBackgroundFill = this.CreateDefaultDockContainerTitleBarDecorationForeBackgroundFill();
		}

		/// <summary>
		/// Gets a value indicating whether the DockContainerTitleBarDecorationForeBackgroundFill property value should be serialized.
		/// </summary>
		/// <returns>true if the property value should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeDockContainerTitleBarDecorationForeBackgroundFill() {
			return this.ShouldSerializeProperty<BackgroundFill>(this.DockContainerTitleBarDecorationForeBackgroundFill, CreateDefaultDockContainerTitleBarDecorationForeBackgroundFill);
		}

		#endregion
		#endregion

		/// <summary>
		/// Draws the foreground of a title bar on a <see cref="DockContainer"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">The bounds of the revealed background.</param>
		/// <param name="dockContainer">The <see cref="DockContainer"/> whose elements are being drawn.</param>
		/// <exception cref="ArgumentNullException"><paramref name="e"/> is a null reference (<b>Nothing</b> in Visual Basic).</exception>
		public override void DrawDockContainerTitleBarForeground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer) {
			// Draws the decoration with the fore and back fills and gets back the bounds still
			// free; the text is then drawn only in that rest.
			Rectangle remainingBounds = OfficeClassicDockRenderer.DrawDockContainerTitleBarDecoration(e, bounds, dockContainer, this.DockContainerTitleBarDecorationForeBackgroundFill, this.DockContainerTitleBarDecorationBackBackgroundFill);
			this.DrawDockContainerTitleBarForegroundTextCore(e, remainingBounds, dockContainer);
		}

		/// <summary>
		/// Resets all properties to their default values.
		/// </summary>
		/// <param name="force"><b>true</b> to force all properties to be reset; otherwise, <b>false</b> to only reset properties which are set to reset when the current system colors change.</param>
		protected override void ResetAll(bool force) {
			base.ResetAll(force);
			// Without force, a fill is reset only when it reports that it should be serialized.
			if ((force) || (this.ShouldSerializeDockContainerTitleBarDecorationBackBackgroundFill()))
				this.ResetDockContainerTitleBarDecorationBackBackgroundFill();
			if ((force) || (this.ShouldSerializeDockContainerTitleBarDecorationForeBackgroundFill()))
				this.ResetDockContainerTitleBarDecorationForeBackgroundFill();
		}
	}
}
