using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides a dock renderer for controls.
	/// </summary>
	[TypeConverter(typeof(OfficeClassicDockRendererConverter))]
	public class OfficeClassicDockRenderer : VisualStudioClassicDockRenderer {

		// Private fields
		private BackgroundFill dockContainerTitleBarDecorationBackBackgroundFill = null;
		private BackgroundFill dockContainerTitleBarDecorationForeBackgroundFill = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeClassicDockRenderer"/> class with the Office 2003 color scheme.
		/// </summary>
		public OfficeClassicDockRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.Office2003)) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeClassicDockRenderer"/> class with the color scheme of a type.
		/// </summary>
		/// <param name="colorSchemeType">The type of the color scheme to use.</param>
		public OfficeClassicDockRenderer(WindowsColorSchemeType colorSchemeType) : this(WindowsColorScheme.GetColorScheme(colorSchemeType)) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeClassicDockRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme.</param>
		public OfficeClassicDockRenderer(IWindowsColorScheme colorScheme) : 
			base(colorScheme) {
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="ControlRendererBase"/> and optionally release the managed resources.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			// The base renderer is disposed first. The two decoration fills are then unhooked so
			// they no longer call back into this renderer, and the fields are cleared.
			base.Dispose(disposing);
			if (disposing) {
				if (dockContainerTitleBarDecorationForeBackgroundFill != null) {
					dockContainerTitleBarDecorationForeBackgroundFill.PropertyChanged -= new EventHandler(OnShouldSerializeChanged);
					dockContainerTitleBarDecorationForeBackgroundFill = null;
				}
				if (dockContainerTitleBarDecorationBackBackgroundFill != null) {
					dockContainerTitleBarDecorationBackBackgroundFill.PropertyChanged -= new EventHandler(OnShouldSerializeChanged);
					dockContainerTitleBarDecorationBackBackgroundFill = null;
				}
			}
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.AutoHideTabStripPanelBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultAutoHideTabStripPanelBackgroundFill() {
			// Uses the same gradient as the splitter fill, so auto-hide panels and splitters blend
			// into the form background.
			return new TwoColorLinearGradient(this.ColorScheme.FormBackGradientBegin, this.ColorScheme.FormBackGradientEnd, 0, TwoColorLinearGradientStyle.TopLeftToBottomRight, BackgroundFillRotationType.Rotate90);
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.AutoHideTabSelectedBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultAutoHideTabSelectedBackgroundFill() {
			// Both auto-hide tab states share one gradient, so selected and unselected tabs look
			// the same unless a caller sets one of them.
			return new TwoColorLinearGradient(
				this.ColorScheme.GetKnownColor(KnownColor.ControlLight),
				this.ColorScheme.GetKnownColor(KnownColor.Window),
				270,
				TwoColorLinearGradientStyle.TopLeftToBottomRight,
				BackgroundFillRotationType.Rotate270
			);
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.AutoHideTabUnselectedBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultAutoHideTabUnselectedBackgroundFill() {
			return new TwoColorLinearGradient(
				this.ColorScheme.GetKnownColor(KnownColor.ControlLight),
				this.ColorScheme.GetKnownColor(KnownColor.Window),
				270,
				TwoColorLinearGradientStyle.TopLeftToBottomRight,
				BackgroundFillRotationType.Rotate270
			);
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.DockContainerBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultDockContainerBackgroundFill() {
			return new SolidColorBackgroundFill(
				this.ColorScheme.FormBackGradientEnd
			);
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.DockContainerTitleBarActiveBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultDockContainerTitleBarActiveBackgroundFill() {
			// The gradient runs End, Middle, Begin. That is the reverse of the hot-pressed button
			// fill, so an active title bar looks like a pressed button.
			return new MultiColorLinearGradient(this.ColorScheme.BarButtonPressedBackGradientEnd, this.ColorScheme.BarButtonPressedBackGradientMiddle, this.ColorScheme.BarButtonPressedBackGradientBegin, 90);
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.DockContainerTitleBarActiveBorder"/> property.
		/// </summary>
		/// <returns>A <see cref="Border"/> representing the border.</returns>
		internal override Border CreateDefaultDockContainerTitleBarActiveBorder() {
			return this.CreateNoBorder();
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.DockContainerTitleBarButtonHotBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultDockContainerTitleBarButtonHotBackgroundFill() {
			return new MultiColorLinearGradient(this.ColorScheme.BarButtonHotBackGradientBegin, this.ColorScheme.BarButtonHotBackGradientMiddle, this.ColorScheme.BarButtonHotBackGradientEnd, 90, BackgroundFillRotationType.None);
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.DockContainerTitleBarButtonHotPressedBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultDockContainerTitleBarButtonHotPressedBackgroundFill() {
			return new MultiColorLinearGradient(this.ColorScheme.BarButtonPressedBackGradientBegin, this.ColorScheme.BarButtonPressedBackGradientMiddle, this.ColorScheme.BarButtonPressedBackGradientEnd, 90, BackgroundFillRotationType.None);
		}

		/// <summary>
		/// Creates the default value for the <see cref="DockContainerTitleBarDecorationBackBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal virtual BackgroundFill CreateDefaultDockContainerTitleBarDecorationBackBackgroundFill() {
			// The light gripper color is the offset "shadow" square drawn behind each dark dot.
			return new SolidColorBackgroundFill(this.ColorScheme.ToolBarGripperLight);
		}

		/// <summary>
		/// Creates the default value for the <see cref="DockContainerTitleBarDecorationForeBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal virtual BackgroundFill CreateDefaultDockContainerTitleBarDecorationForeBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.ToolBarGripperDark);
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.DockContainerTitleBarInactiveBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultDockContainerTitleBarInactiveBackgroundFill() {
			return new MultiColorLinearGradient(this.ColorScheme.ToolBarBackGradientBegin, this.ColorScheme.ToolBarBackGradientMiddle, this.ColorScheme.ToolBarBackGradientEnd, 90);
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.DockContainerTitleBarFont"/> property.
		/// </summary>
		/// <returns>A <see cref="Font"/> representing the default font.</returns>
		internal override Font CreateDefaultDockContainerTitleBarFont() {
			// Each call creates a new bold Font from the system menu font. That font follows the
			// user's system settings, so its size is not fixed.
			return new Font(SystemInformation.MenuFont, FontStyle.Bold);
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.DockObjectSplitterBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> instance.</returns>
		internal override BackgroundFill CreateDefaultDockObjectSplitterBackgroundFill() {
			return new TwoColorLinearGradient(this.ColorScheme.FormBackGradientBegin, this.ColorScheme.FormBackGradientEnd, 0, TwoColorLinearGradientStyle.TopLeftToBottomRight, BackgroundFillRotationType.Rotate90);
		}

		/// <summary>
		/// Creates the default value for the <see cref="VisualStudioClassicDockRenderer.TabbedMdiWindowBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultTabbedMdiWindowBackgroundFill() {
			return new SolidColorBackgroundFill(
				this.ColorScheme.FormBackGradientEnd
			);
		}

		/// <summary>
		/// Gets the default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarActiveButtonHotGlyphColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarActiveButtonHotGlyphColor"/> property.</value>
		internal override Color DefaultDockContainerTitleBarActiveButtonHotGlyphColor {
			get {
				return this.ColorScheme.BarButtonText;
			}
		}

		/// <summary>
		/// Gets the default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarActiveButtonHotPressedGlyphColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarActiveButtonHotPressedGlyphColor"/> property.</value>
		internal override Color DefaultDockContainerTitleBarActiveButtonHotPressedGlyphColor {
			get {
				return this.ColorScheme.BarButtonText;
			}
		}

		/// <summary>
		/// Gets the default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarActiveButtonNormalGlyphColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarActiveButtonNormalGlyphColor"/> property.</value>
		internal override Color DefaultDockContainerTitleBarActiveButtonNormalGlyphColor {
			get {
				return this.ColorScheme.BarButtonText;
			}
		}

		/// <summary>
		/// Gets the default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarActiveForeColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarActiveForeColor"/> property.</value>
		internal override Color DefaultDockContainerTitleBarActiveForeColor {
			get {
				return this.ColorScheme.BarButtonText;
			}
		}

		/// <summary>
		/// Gets the default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarInactiveButtonHotGlyphColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarInactiveButtonHotGlyphColor"/> property.</value>
		internal override Color DefaultDockContainerTitleBarInactiveButtonHotGlyphColor {
			get {
				return this.ColorScheme.BarButtonText;
			}
		}

		/// <summary>
		/// Gets the default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarInactiveButtonHotPressedGlyphColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarInactiveButtonHotPressedGlyphColor"/> property.</value>
		internal override Color DefaultDockContainerTitleBarInactiveButtonHotPressedGlyphColor {
			get {
				return this.ColorScheme.BarButtonText;
			}
		}

		/// <summary>
		/// Gets the default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarInactiveButtonNormalGlyphColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarInactiveButtonNormalGlyphColor"/> property.</value>
		internal override Color DefaultDockContainerTitleBarInactiveButtonNormalGlyphColor {
			get {
				return this.ColorScheme.BarButtonText;
			}
		}

		/// <summary>
		/// Gets the default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarInactiveForeColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarInactiveForeColor"/> property.</value>
		internal override Color DefaultDockContainerTitleBarInactiveForeColor {
			get {
				return this.ColorScheme.BarButtonText;
			}
		}

		/// <summary>
		/// Gets the default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarInnerMargin"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarInnerMargin"/> property.</value>
		internal override int DefaultDockContainerTitleBarInnerMargin {
			get {
				// These values are in pixels and are not DPI-scaled here.
				return 1;
			}
		}

		/// <summary>
		/// Gets the default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarPadding"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="OfficeClassicDockRenderer.DockContainerTitleBarPadding"/> property.</value>
		internal override int DefaultDockContainerTitleBarPadding {
			get {
				return 3;
			}
		}

		/// <summary>
		/// Gets the default value for the <see cref="VisualStudioClassicDockRenderer.TabbedMdiRootContainerOuterBorderColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="VisualStudioClassicDockRenderer.TabbedMdiRootContainerOuterBorderColor"/> property.</value>
		internal override Color DefaultTabbedMdiRootContainerOuterBorderColor {
			get {
				return this.ColorScheme.MenuBorder;
			}
		}

		/// <summary>
		/// Draws the dock container title bar background border to the specified <see cref="Graphics"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing the event data.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> representing the bounds in which to draw.</param>
		/// <param name="dockContainer">The dock container.</param>
		internal override void DrawDockContainerTitleBarBackgroundBorderCore(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer) {
			// The resolved border may be null, and in that case nothing is drawn. The active
			// default from CreateNoBorder may draw nothing at all.
			Border border = this.ResolveDockContainerTitleBarBorder(dockContainer);
			if (border != null)
				border.Draw(e.Graphics, bounds);			
		}

		/// <summary>
		/// Draws a dock container title bar decoration.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing the event data.</param>
		/// <param name="bounds">The bounds within which to draw.</param>
		/// <param name="dockContainer">The dock container.</param>
		/// <param name="foreBackgroundFill">The foreground background fill.</param>
		/// <param name="backBackgroundFill">The background background fill.</param>
		/// <returns>The remaining inner bounds.</returns>
		internal static Rectangle DrawDockContainerTitleBarDecoration(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer, BackgroundFill foreBackgroundFill, BackgroundFill backBackgroundFill) {

			// Calculate the inner bounds
			SizeF scaleFactor = dockContainer.DpiScaleFactor;
			// Draws a vertical gripper of four dot pairs at the leading edge of the title bar.
			// Each pair is a back square offset by half a dot, with a fore square on top. At scale
			// 1 each dot is 2x2, the offset is 1,1 and each block is 3x3. With a 1 px gap between
			// blocks, the column is 3*4 + 1*3 = 15 px tall.
			bool isRightToLeft = (dockContainer.RightToLeft == RightToLeft.Yes);
			int leftMargin = DpiHelper.ScaleInt32(3, scaleFactor);
			int dotLines = 4;
			Size dotSize = DpiHelper.ScaleSize(new Size(2, 2), scaleFactor);
			Point backOffset = new Point(dotSize.Width / 2, dotSize.Height / 2);
			Size blockSize = new Size(dotSize.Width + backOffset.X, dotSize.Height + backOffset.Y);
			int blockMargin = DpiHelper.ScaleInt32(1, scaleFactor);
			int totalHeight = blockSize.Height * dotLines + blockMargin * (dotLines - 1);

			// Calculate the draw offset
			int offsetX = (isRightToLeft ? bounds.Right - (leftMargin + dotSize.Width + backOffset.Y) : bounds.Left + leftMargin);
			// Centres the column vertically. For example, with a 21 px bar the top offset is
			// (21-15)/2 = 3. If the bar is shorter than the column, the result is negative and the
			// dots overflow above and below.
			int offsetY = bounds.Top + (bounds.Height - totalHeight) / 2;
			
			// Draw the dots
			for (int i = 0; i < dotLines; i++) {

				// Calculate bounds
				Point drawingDotLocation = new Point(offsetX, offsetY);
				// The back square is drawn first so the fore dot overlaps it and the back shows
				// only as a lower-right shadow. Swapping the two draws would hide the dark dot.
				Point drawingBackLocation = new Point(offsetX + backOffset.X, offsetY + backOffset.Y);

				// Draw the back
				if (backBackgroundFill != null)
					backBackgroundFill.Draw(e.Graphics, new Rectangle(drawingBackLocation, dotSize));

				// Draw the foreground
				if (foreBackgroundFill != null)
					foreBackgroundFill.Draw(e.Graphics, new Rectangle(drawingDotLocation, dotSize));
				
				// Steps down by one block plus the gap, which is 4 px per line at scale 1.
				offsetY += blockSize.Height + blockMargin;
			}

			// Create the result
			return bounds.DeflateSides(isRightToLeft ? Sides.Right : Sides.Left, leftMargin + blockSize.Width);
		}

		/// <summary>
		/// Handles the <see cref="ControlRendererBase.PropertyChanged"/> event for a property.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">A <see cref="EventArgs"/> object containing the event data.</param>
		private void OnShouldSerializeChanged(object sender, EventArgs e) {
			// Forwards a change inside a hooked fill as a change of this renderer, so listeners
			// repaint and the designer re-checks serialization.
			this.OnPropertyChanged(e);
		}

		/// <summary>
		/// Resolves the glyph color for a <see cref="DockContainerTitleBarButton"/>.
		/// </summary>
		/// <param name="button">A <see cref="DockContainerTitleBarButton"/>.</param>
		/// <param name="state">One of the <see cref="UIElementDrawState"/> enumeration values, indicating the state of the element being drawn.</param>
		/// <param name="isActive">A value indicating if the dock container is active.</param>
		/// <returns>The <see cref="Color"/> to use.</returns>
		internal override Color ResolveDockContainerTitleBarButtonGlyphColor(DockContainerTitleBarButton button, UIElementDrawState state, bool isActive) {
			// The button and state are ignored. Every glyph takes the title bar fore color for the
			// active or inactive case.
			if (isActive)
				return this.DockContainerTitleBarActiveForeColor;
			else
				return this.DockContainerTitleBarInactiveForeColor;
		}

		// Public properties

		/// <summary>
		/// Gets or sets the <see cref="WindowsColorSchemeType"/> to use as a base.
		/// </summary>
		/// <value>One of the <see cref="WindowsColorSchemeType"/> enumeration values.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All), Description("The WindowsColorSchemeType to use as a base for the colors."), Category("Appearance"), DefaultValue(WindowsColorSchemeType.VisualStudioClassic)]
		public WindowsColorSchemeType BaseColorSchemeType {
			get {
				return base.ColorScheme.BaseColorSchemeType;
			}
			set {
				// Nothing happens unless the value changes. Otherwise the scheme is swapped for a
				// new one of that type, and the defaults are rebuilt from it. Whether properties
				// already set by the user are also overwritten depends on
				// ResetAllPropertiesOnSystemColorChange, which is passed as the force flag. The
				// property is hidden from code serialization because the type converter emits it
				// as a constructor argument.
				if (base.ColorScheme.BaseColorSchemeType != value) {
					base.ColorScheme = WindowsColorScheme.GetColorScheme(value);
					base.ResetAll(this.ResetAllPropertiesOnSystemColorChange);
				}
			}
		}

		/// <summary>
		/// Gets or sets the background fill for a foreground <see cref="DockContainer"/> title bar decoration.
		/// </summary>
		/// <value>The <see cref="BackgroundFill"/> for a foreground <see cref="DockContainer"/> title bar decoration.</value>
		/// <exception cref="ArgumentNullException">The specified value is <see langword="null"/>.</exception>
		[Category("Appearance"), Description("The BackgroundFill for a foreground DockContainer title bar decoration.")]
		public BackgroundFill DockContainerTitleBarDecorationForeBackgroundFill {
			// This can return null until a value has been assigned, because the field starts as
			// null and only the setter or a reset fills it.
			get { return this.dockContainerTitleBarDecorationForeBackgroundFill; }
			set {
				// Null is rejected, so once a fill is set the field stays non-null until Dispose.
				if (value == null)
					throw new ArgumentNullException();
				// The handler is moved from the old fill to the new one. This keeps exactly one
				// subscription per current fill, so edits to a replaced fill no longer raise
				// PropertyChanged here.
				if (dockContainerTitleBarDecorationForeBackgroundFill != value) {

					// Update hook
					if (dockContainerTitleBarDecorationForeBackgroundFill != null)
						dockContainerTitleBarDecorationForeBackgroundFill.PropertyChanged -= new EventHandler(OnShouldSerializeChanged);
					this.dockContainerTitleBarDecorationForeBackgroundFill = value;
					if (dockContainerTitleBarDecorationForeBackgroundFill != null)
						dockContainerTitleBarDecorationForeBackgroundFill.PropertyChanged += new EventHandler(OnShouldSerializeChanged);

					// Raise event
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="DockContainerTitleBarDecorationForeBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetDockContainerTitleBarDecorationForeBackgroundFill() {
			this.DockContainerTitleBarDecorationForeBackgroundFill = this.CreateDefaultDockContainerTitleBarDecorationForeBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating if the <see cref="DockContainerTitleBarDecorationForeBackgroundFill"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="DockContainerTitleBarDecorationForeBackgroundFill"/> should be serialized; otherwise <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeDockContainerTitleBarDecorationForeBackgroundFill() {
			// The current fill is compared with a freshly created default, so only values that
			// differ from the scheme's default are written to code.
			return this.ShouldSerializeProperty<BackgroundFill>(this.DockContainerTitleBarDecorationForeBackgroundFill, CreateDefaultDockContainerTitleBarDecorationForeBackgroundFill);
		}

		/// <summary>
		/// Gets or sets the background fill for a background <see cref="DockContainer"/> title bar decoration.
		/// </summary>
		/// <value>The <see cref="BackgroundFill"/> for a background <see cref="DockContainer"/> title bar decoration.</value>
		/// <exception cref="ArgumentNullException">The specified value is <see langword="null"/>.</exception>
		[Category("Appearance"), Description("The BackgroundFill for a background DockContainer title bar decoration.")]
		public BackgroundFill DockContainerTitleBarDecorationBackBackgroundFill {
			// This can return null until a value has been assigned, as with the fore fill.
			get { return this.dockContainerTitleBarDecorationBackBackgroundFill; }
			set {
				if (value == null)
					throw new ArgumentNullException();
				// Same hook swap as the fore fill: unhook the old fill, assign, hook the new one,
				// then raise the event.
				if (dockContainerTitleBarDecorationBackBackgroundFill != value) {

					// Update hook
					if (dockContainerTitleBarDecorationBackBackgroundFill != null)
						dockContainerTitleBarDecorationBackBackgroundFill.PropertyChanged -= new EventHandler(OnShouldSerializeChanged);
					this.dockContainerTitleBarDecorationBackBackgroundFill = value;
					if (dockContainerTitleBarDecorationBackBackgroundFill != null)
						dockContainerTitleBarDecorationBackBackgroundFill.PropertyChanged += new EventHandler(OnShouldSerializeChanged);

					// Raise event
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="DockContainerTitleBarDecorationBackBackgroundFill"/> to its default value.
		/// </summary>
		public virtual void ResetDockContainerTitleBarDecorationBackBackgroundFill() {
			this.DockContainerTitleBarDecorationBackBackgroundFill = this.CreateDefaultDockContainerTitleBarDecorationBackBackgroundFill();
		}

		/// <summary>
		/// Returns a value indicating if the <see cref="DockContainerTitleBarDecorationBackBackgroundFill"/> should be serialized.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the <see cref="DockContainerTitleBarDecorationBackBackgroundFill"/> should be serialized; otherwise <see langword="false"/>.
		/// </returns>
		public virtual bool ShouldSerializeDockContainerTitleBarDecorationBackBackgroundFill() {
			// The comparison is against a new default built from the current color scheme.
			return this.ShouldSerializeProperty<BackgroundFill>(this.DockContainerTitleBarDecorationBackBackgroundFill, CreateDefaultDockContainerTitleBarDecorationBackBackgroundFill);
		}

		/// <summary>
		/// Draws the foreground for a dock container title bar to the specified <see cref="Graphics"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing the event data.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> representing the bounds in which to draw.</param>
		/// <param name="dockContainer">The dock container.</param>
		public override void DrawDockContainerTitleBarForeground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer) {
			// Draw the dots
			Rectangle remainingBounds = DrawDockContainerTitleBarDecoration(e, bounds, dockContainer, this.dockContainerTitleBarDecorationForeBackgroundFill, this.dockContainerTitleBarDecorationBackBackgroundFill);

			// Draw the text
			DrawDockContainerTitleBarForegroundTextCore(e, remainingBounds, dockContainer);
		}
		
		/// <summary>
		/// Resets the defaults.
		/// </summary>
		/// <param name="force"><see langword="true"/> to force the reset.</param>
		protected override void ResetAll(bool force) {
			// The base properties are reset first. After that, each decoration fill is replaced
			// only when forced or when it differs from its default, so custom values survive a
			// non-forced reset.
			base.ResetAll(force);

			// Reset
			if (force || ShouldSerializeDockContainerTitleBarDecorationBackBackgroundFill())
				this.ResetDockContainerTitleBarDecorationBackBackgroundFill();
			if (force || ShouldSerializeDockContainerTitleBarDecorationForeBackgroundFill())
				this.ResetDockContainerTitleBarDecorationForeBackgroundFill();
		}

	}

	/// <summary>
	/// Provides a type converter to convert object values to and from string values.
	/// </summary>
	internal class OfficeClassicDockRendererConverter : TypeConverter {
		/// <summary>
		/// Returns a value indicating if this converter can convert an object in the given source type to the native type of the converter.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns><see langword="true"/> if this converter can perform the conversion; otherwise, <see langword="false"/>.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// Only InstanceDescriptor is added. This lets the designer serialize a renderer as a
			// constructor call.
			if (destType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The <see cref="Object"/> to convert.</param>
		/// <param name="destType">The <see cref="Type"/> to convert the value parameter to.</param>
		/// <returns>An <see cref="Object"/> that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
			if (destType == typeof(InstanceDescriptor) && value is OfficeClassicDockRenderer) {
				OfficeClassicDockRenderer renderer = (OfficeClassicDockRenderer)value;
				// The constructor is looked up on the runtime type, so any subclass used here
				// needs a public constructor taking WindowsColorSchemeType.
				ConstructorInfo constructor = value.GetType().GetConstructor(new Type[] { typeof(WindowsColorSchemeType) });
				// Passing false marks the descriptor as incomplete. The designer then also writes
				// each property whose ShouldSerialize method returns true, after the constructor
				// call.
				return new InstanceDescriptor(constructor, new object[] { renderer.BaseColorSchemeType }, false);
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}

}
