namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	using QuaneniaSoftware.UI;
	using QuaneniaSoftware.UI.WinForms;
	using QuaneniaSoftware.UI.WinForms.Drawing;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Represents a UIRenderer for Bars that displays elements similar to Microsoft Metro UI.
	/// </summary>
	public class MetroBarRenderer : WindowsClassicBarRenderer {

		// Methods (Public)

		/// <summary>
		/// Initializes a new instance of the <see cref="MetroBarRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> that defines the colors for the renderer.</param>
		public MetroBarRenderer(IWindowsColorScheme colorScheme) 
			: base(colorScheme) {}

		internal override BackgroundFill CreateDefaultToolBarDefaultBackgroundFill() {
			return new SolidColorBackgroundFill(ColorScheme.FormBackGradientBegin);
		}

		internal override Font CreateDefaultToolBarDefaultFloatingTitleBarFont() {
			return SystemInformation.MenuFont;
		}

		// Properties (Internal)

		internal override int DefaultDockableToolBarGripperExtent => 13;

		internal override int DefaultToolBarSeparatorExtent => 8;

		internal override int DefaultToolBarSeparatorNearExtentPadding => 2;

		internal override int DefaultToolBarSeparatorFarExtentPadding => 2;
		
		internal override int DefaultToolBarTextMarginVertical => 2;

		/// <summary>
		/// Subclasses can override this to omit the dotted gripper drawn beside the floating title
		/// text.
		/// </summary>
		internal virtual bool DoesDockableToolBarFloatingTitleBarHaveGripper => true;

		// Properties (Public)

		/// <summary>
		/// Gets or sets the <see cref="WindowsColorSchemeType"/> to use as a base for the colors.
		/// </summary>
		[DefaultValue(WindowsColorSchemeType.MetroLight)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Appearance")]
		[Description("The WindowsColorSchemeType to use as a base for the colors.")]
		[RefreshProperties(RefreshProperties.All)]
		public virtual WindowsColorSchemeType BaseColorSchemeType {
			get => ColorScheme.BaseColorSchemeType;
			set {
				if (ColorScheme.BaseColorSchemeType != value) {
					ColorScheme = WindowsColorScheme.GetColorScheme(value);
					// The scheme is replaced and properties are reset only when the base type
					// actually changes, so assigning the same value keeps any customized
					// properties.
					ResetAll(ResetAllPropertiesOnSystemColorChange);
				}
			}
		}

		// Methods (Drawing)

		/// <summary>
		/// Draws the title bar for a floating <see cref="DockableToolBar"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains data used for the draw operation.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> being drawn into.</param>
		/// <param name="toolBar">The <see cref="DockableToolBar"/> being drawn.</param>
		public override void DrawDockableToolBarFloatingTitleBar(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar) {
			// Every pixel constant below is scaled by the toolbar's DPI factor, so layout keeps
			// its proportions at higher DPI.
			var scaleFactor = toolBar.DpiScaleFactor;
			var padding = DpiHelper.ScalePadding(DockableToolBarFloatingTitleBarPadding, scaleFactor);
			var squareSize = DpiHelper.ScaleInt32(16, scaleFactor);
			var rightToLeftInternal = toolBar.IsRightToLeft;

			// Draw the background
			ToolBarDefaultFloatingTitleBarBackgroundFill.Draw(e.Graphics, bounds, bounds, Sides.Bottom);

			// Determine the number of top buttons occupying space on the right
			var buttonCount = (toolBar.CanCloseResolved ? 1 : 0) + (toolBar.HasOptionsButtonResolved ? 1 : 0);
			// Close and options buttons each take one scaled 16-pixel square, so with both shown
			// at scale 1 this reserves 32 pixels.
			var topButtonsWidth = buttonCount * squareSize;

			// In right-to-left mode the text aligns far, and long titles are trimmed with an
			// ellipsis instead of overlapping the buttons.
			using (StringFormat stringFormat = DrawingHelper.GetStringFormat(rightToLeftInternal ? StringAlignment.Far : StringAlignment.Near, StringAlignment.Center, StringTrimming.EllipsisCharacter, false, false))
			using (var scaledFont = DpiHelper.AutoScaleFont(ToolBarDefaultFloatingTitleBarFont, scaleFactor)) {

				// Draw the text
				var titleBarTextSize = DrawingHelper.MeasureString(e.Graphics, toolBar.TitleBarText, scaledFont, stringFormat);
				// The buttons sit on the left in right-to-left mode, so the text rectangle is
				// shifted past them. In both directions its width excludes them.
				DrawingHelper.DrawString(e.Graphics, toolBar.TitleBarText, scaledFont, ToolBarDefaultFloatingForeColor, new Rectangle(
					bounds.Left + padding.Left + (rightToLeftInternal ? topButtonsWidth : 0),
					bounds.Top + padding.Top,
					bounds.Width - padding.Left - padding.Right - topButtonsWidth,
					bounds.Height - padding.Top - padding.Bottom
				), stringFormat);

				// Narrows bounds to the gap between the text and the buttons for the gripper. At
				// scale 1, a width of 200, text 80 wide and two buttons give 200 - 80 - 32 - 8 =
				// 80 pixels. Math.Max keeps the width at zero rather than negative when the text
				// fills the bar.
				bounds = new Rectangle(rightToLeftInternal ? bounds.Left + topButtonsWidth : bounds.Left + DpiHelper.ScaleInt32(4, scaleFactor) + titleBarTextSize.Width, bounds.Top, Math.Max(0, bounds.Width - titleBarTextSize.Width - topButtonsWidth - DpiHelper.ScaleInt32(8, scaleFactor)), bounds.Height);

				if (DoesDockableToolBarFloatingTitleBarHaveGripper) {
					// Draw the gripper
					var dotExtent = DpiHelper.ScaleInt32(1, scaleFactor);
					var stepExtent = DpiHelper.ScaleInt32(2, scaleFactor);
					var left = bounds.Left + DpiHelper.ScaleInt32(6, scaleFactor);
					// Centers a 5-pixel-tall dot pattern vertically, since the rows sit at 0, 2
					// and 4 at scale 1, then nudges it down one pixel.
					var top = bounds.Top + (int)((bounds.Height - DpiHelper.ScaleInt32(5, scaleFactor)) / 2d) + 1;
					var right = bounds.Right - DpiHelper.ScaleInt32(4, scaleFactor);
					using (var brush = new SolidBrush(DecorationDarkColor)) {
						// Draws a zigzag: dots in the top and bottom rows, then one in the middle
						// row a step later. Each pass advances two steps, so the pattern repeats
						// every 4 pixels at scale 1. The inner check keeps the middle dot from
						// passing the right edge.
						while (left < right) {
							e.Graphics.FillRectangle(brush, new Rectangle(left, top, dotExtent, dotExtent));
							e.Graphics.FillRectangle(brush, new Rectangle(left, top + 2 * stepExtent, dotExtent, dotExtent));
							left += stepExtent;
							if (left < right) {
								e.Graphics.FillRectangle(brush, new Rectangle(left, top + stepExtent, dotExtent, dotExtent));
							}
							left += stepExtent;
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws the gripper for a <see cref="DockableToolBar"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains data used for the draw operation.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> being drawn into.</param>
		/// <param name="toolBar">The <see cref="DockableToolBar"/> being drawn.</param>
		public override void DrawDockableToolBarGripper(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar) {
			var scaleFactor = toolBar.DpiScaleFactor;
			var dotExtent = DpiHelper.ScaleInt32(1, scaleFactor);
			var stepExtent = DpiHelper.ScaleInt32(2, scaleFactor);

			using (var pen = new Pen(DecorationDarkColor))
			using (var brush = new SolidBrush(DecorationDarkColor)) {

				if (toolBar.Orientation == Orientation.Horizontal) {
					// Counts how many 4-pixel zigzag repeats fit after reserving 9 pixels. For a
					// height of 25 at scale 1 this gives (25 - 9) / 4 = 4 repeats. Integer
					// division truncates, and for heights under 9 the count is zero or negative,
					// so only the closing pair below is drawn.
					var offset = (bounds.Height - DpiHelper.ScaleInt32(9, scaleFactor)) / DpiHelper.ScaleInt32(4, scaleFactor);
					var left = bounds.Left + (bounds.Width - DpiHelper.ScaleInt32(5, scaleFactor)) / DpiHelper.ScaleInt32(2, scaleFactor);
					// Centers the pattern's total height, which is repeats * 4 + 1. For 4 repeats
					// that is 17 pixels, giving a top offset of (25 - 17) / 2 = 4.
					var top = bounds.Top + (bounds.Height - (offset * DpiHelper.ScaleInt32(4, scaleFactor) + 1)) / 2;

					for (var index = 0; index < offset; index++) {
						e.Graphics.FillRectangle(brush, new Rectangle(left, top, dotExtent, dotExtent));
						e.Graphics.FillRectangle(brush, new Rectangle(left + 2 * stepExtent, top, dotExtent, dotExtent));
						top += stepExtent;
						e.Graphics.FillRectangle(brush, new Rectangle(left + stepExtent, top, dotExtent, dotExtent));
						top += stepExtent;
					}

					// The closing pair ends the zigzag with outer dots, so the pattern is
					// symmetric at both ends.
					e.Graphics.FillRectangle(brush, new Rectangle(left, top, dotExtent, dotExtent));
					e.Graphics.FillRectangle(brush, new Rectangle(left + 2 * stepExtent, top, dotExtent, dotExtent));
				}
				else {
					// The vertical toolbar case mirrors the horizontal one with width and height
					// exchanged, so the zigzag runs left to right.
					var offset = (bounds.Width - DpiHelper.ScaleInt32(9, scaleFactor)) / DpiHelper.ScaleInt32(4, scaleFactor);
					var left = bounds.Left + (bounds.Width - (offset * DpiHelper.ScaleInt32(4, scaleFactor) + 1)) / 2;
					var top = bounds.Top + (bounds.Height - DpiHelper.ScaleInt32(5, scaleFactor)) / 2;

					for (var index = 0; index < offset; index++) {
						e.Graphics.FillRectangle(brush, new Rectangle(left, top, dotExtent, dotExtent));
						e.Graphics.FillRectangle(brush, new Rectangle(left, top + 2 * stepExtent, dotExtent, dotExtent));
						left += stepExtent;
						e.Graphics.FillRectangle(brush, new Rectangle(left, top + stepExtent, dotExtent, dotExtent));
						left += stepExtent;
					}

					e.Graphics.FillRectangle(brush, new Rectangle(left, top, dotExtent, dotExtent));
					e.Graphics.FillRectangle(brush, new Rectangle(left, top + 2 * stepExtent, dotExtent, dotExtent));
				}
			}
		}

		/// <summary>
		/// Draws the options <see cref="BarPopupButtonLink"/> for a <see cref="DockableToolBar"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains data used for the draw operation.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> being drawn into.</param>
		/// <param name="toolBar">The <see cref="DockableToolBar"/> being drawn.</param>
		/// <param name="link">The <see cref="BarPopupButtonLink"/> being drawn.</param>
		public override void DrawDockableToolBarOptionsButton(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar, BarPopupButtonLink link) {
			var scaleFactor = link.DpiScaleFactor;
			var drawState = link.GetDrawState();
			var isHot = (drawState & UIElementDrawState.MouseOver) == UIElementDrawState.MouseOver;
			var isSelected = (drawState & UIElementDrawState.Selected) == UIElementDrawState.Selected;
			// An open popup or a pressed state takes precedence over hover or selection when
			// choosing the background fill below.
			var isPressed = (drawState & UIElementDrawState.Pressed) == UIElementDrawState.Pressed;
			
			(link.HasActivePopup || isPressed ? ToolBarDefaultOptionsButtonPressedBackgroundFill :
				isHot || isSelected ? ToolBarDefaultOptionsButtonHotBackgroundFill : ToolBarDefaultOptionsButtonBackgroundFill).Draw(e.Graphics, bounds);

			// Draw the main arrow
			if (toolBar.Orientation == Orientation.Horizontal) {
				var extent = DpiHelper.ScaleSize(new Size(5, 3), scaleFactor);
				var left = bounds.Left + (bounds.Width - extent.Width) / 2;
				// The main arrow is anchored 7 scaled pixels above the bottom edge, which leaves
				// space above it for the overflow arrow.
				var top = bounds.Bottom - extent.Height - DpiHelper.ScaleInt32(7, scaleFactor);
				base.DrawOptionsButtonArrowDecoration(e.Graphics, left, top, BarDefaultForeColor, false, scaleFactor);

				if (toolBar.HasOverflowedCommandLinks) {
					// Draw the overflow arrow
					extent = DpiHelper.ScaleSize(new Size(8, 5), scaleFactor);
					left = bounds.Left + (bounds.Width - extent.Width) / 2 + DpiHelper.ScaleInt32(1, scaleFactor);
					// Centers the overflow arrow vertically in the space between the top edge and
					// the main arrow, so it depends on top still holding the main arrow's
					// position.
					top = bounds.Top + (top - bounds.Top - extent.Height) / 2;
					base.DrawOptionsButtonOverflowDecoration(e.Graphics, left, top, BarDefaultForeColor, false, link.IsRightToLeft, scaleFactor);
				}
			}
			else {
				var extent = DpiHelper.ScaleSize(new Size(3, 5), scaleFactor);
				// In the vertical toolbar case the main arrow points sideways and sits near the
				// left edge.
				var x = bounds.Left + extent.Width + DpiHelper.ScaleInt32(1, scaleFactor);
				var y = bounds.Top + (bounds.Height - extent.Height) / 2;
				base.DrawOptionsButtonArrowDecoration(e.Graphics, x, y, BarDefaultForeColor, true, scaleFactor);

				if (toolBar.HasOverflowedCommandLinks) {
					// Draw the overflow arrow
					extent = DpiHelper.ScaleSize(new Size(5, 8), scaleFactor);
					// Centers the overflow arrow horizontally in the space to the right of the
					// 5-pixel slot taken by the main arrow.
					x = x + DpiHelper.ScaleInt32(5, scaleFactor) + (bounds.Right - (x + DpiHelper.ScaleInt32(5, scaleFactor)) - extent.Width) / 2;
					y = bounds.Top + (bounds.Height - extent.Height) / 2 + DpiHelper.ScaleInt32(1, scaleFactor);
					base.DrawOptionsButtonOverflowDecoration(e.Graphics, x, y, BarDefaultForeColor, true, false, scaleFactor);
				}
			}
		}
	}
}
