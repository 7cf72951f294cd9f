/*
 * Paints and configures command bars in a light Metro-like style by overriding drawing and
 * default-value members of the Visual Studio 2002 renderer. The floating title bar and the toolbar
 * gripper both use the same small dot patterns in DecorationDarkColor. Each Reset method pairs
 * with a ShouldSerialize method: ShouldSerialize returns true only when the current value differs
 * from what Reset would assign, so a designer writes out only values that are not the defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// Provides methods for drawing command bars in a light Metro-like style.
	/// </summary>
	[Serializable]
	public class MetroLightBarRenderer : VisualStudio2002BarRenderer {

		// Fields
		private static MetroLightBarRenderer singleton;

		/// <inheritdoc />
		public override void DrawDockableToolBarFloatingTitleBar(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar) {
			// In right-to-left layout the buttons sit on the left, so the title and the dots are
			// shifted right by the button width.
			bool isRightToLeft = toolBar.IsRightToLeft;

			// Fill background
			ToolBarDefaultFloatingTitleBarBackgroundFill.Draw(e.Graphics, bounds, bounds, Sides.Left);

			// Calculate the close button rectangle
			int buttonCount = (toolBar.CanCloseResolved ? 1 : 0) + (toolBar.HasOptionsButtonResolved ? 1 : 0);
			// Each title bar button is 16 pixels wide, so with both the close and options buttons
			// shown, closeX is 32.
			int buttonSize = 16;
			int closeX = buttonCount * buttonSize;

			// Draw title
			StringFormat stringFormat = DrawingHelper.GetStringFormat((isRightToLeft ? StringAlignment.Far : StringAlignment.Near), StringAlignment.Center, StringTrimming.EllipsisCharacter, false, false);
			// The measured text width is used below to start the dot pattern just after the title.
			Size textSize = DrawingHelper.MeasureString(e.Graphics, toolBar.TitleBarText, ToolBarDefaultFloatingTitleBarFont, stringFormat);
			DrawingHelper.DrawString(e.Graphics, toolBar.TitleBarText, ToolBarDefaultFloatingTitleBarFont, ToolBarDefaultFloatingForeColor, new Rectangle(bounds.Left + DockableToolBarFloatingTitleBarPadding.Left + (isRightToLeft ? closeX : 0), bounds.Top + DockableToolBarFloatingTitleBarPadding.Top, bounds.Width - DockableToolBarFloatingTitleBarPadding.Left - DockableToolBarFloatingTitleBarPadding.Right - closeX, bounds.Height - DockableToolBarFloatingTitleBarPadding.Top - DockableToolBarFloatingTitleBarPadding.Bottom), stringFormat);
			stringFormat.Dispose();

			// Draw adorned lines like the gripper if there is room
			bounds = new Rectangle((isRightToLeft ? bounds.Left + closeX : bounds.Left + 4 + textSize.Width), bounds.Top, Math.Max(0, bounds.Width - textSize.Width - closeX - 8), bounds.Height);
			int left = bounds.Left + 6;
			int right = bounds.Right - 4;
			// Vertically centres the 5-pixel-tall dot pattern: with a height of 20, (20 - 5) / 2 =
			// 7.5 truncates to 7, plus 1 gives an offset of 8.
			int height = bounds.Top + (int)((bounds.Height - 5) / 2d) + 1;
			SolidBrush color = new SolidBrush(DecorationDarkColor);
			// Each 4-pixel step draws dots in the top and bottom rows, then one in the middle row
			// 2 pixels later, giving a zigzag.
			while (left < right) {
				e.Graphics.FillRectangle(color, new Rectangle(left, height, 1, 1));
				e.Graphics.FillRectangle(color, new Rectangle(left, height + 4, 1, 1));
				left += 2;
				if (left < right) e.Graphics.FillRectangle(color, new Rectangle(left, height + 2, 1, 1));
				left += 2;
			}
			color.Dispose();
		}

		/// <inheritdoc />
		public override void DrawDockableToolBarGripper(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar) {
			Pen pen = new Pen(DecorationDarkColor);
			SolidBrush brush = new SolidBrush(DecorationDarkColor);

			if (toolBar.Orientation == Orientation.Horizontal) {
				// Counts the repeats of the 4-pixel pattern: with a height of 25, n = (25 - 9) / 4
				// = 4, so the dots span 4 * 4 + 1 = 17 rows and start (25 - 17) / 2 = 4 pixels
				// down.
				int n = (bounds.Height - 9) / 4;
				int x = bounds.Left + (bounds.Width - 5) / 2;
				int y = bounds.Top + (bounds.Height - (n * 4 + 1)) / 2;
				for (int i = 0; i < n; i++) {
					e.Graphics.FillRectangle(brush, new Rectangle(x, y, 1, 1));
					e.Graphics.FillRectangle(brush, new Rectangle(x + 4, y, 1, 1));
					e.Graphics.FillRectangle(brush, new Rectangle(x + 2, y + 2, 1, 1));
					y = y + 4;
				}
				// Closes the zigzag with a final pair of dots, so the pattern starts and ends with
				// a pair.
				e.Graphics.FillRectangle(brush, new Rectangle(x, y, 1, 1));
				e.Graphics.FillRectangle(brush, new Rectangle(x + 4, y, 1, 1));

			} else {
				// Vertical toolbars use the same pattern turned on its side, repeating along the
				// width instead of the height.
				int n = (bounds.Width - 9) / 4;
				int x = bounds.Left + (bounds.Width - (n * 4 + 1)) / 2;
				int y = bounds.Top + (bounds.Height - 5) / 2;
				for (int i = 0; i < n; i++) {
					e.Graphics.FillRectangle(brush, new Rectangle(x, y, 1, 1));
					e.Graphics.FillRectangle(brush, new Rectangle(x, y + 4, 1, 1));
					e.Graphics.FillRectangle(brush, new Rectangle(x + 2, y + 2, 1, 1));
					x = x + 4;
				}
				e.Graphics.FillRectangle(brush, new Rectangle(x, y, 1, 1));
				e.Graphics.FillRectangle(brush, new Rectangle(x, y + 4, 1, 1));
			}

			brush.Dispose();
			pen.Dispose();
		}

		/// <inheritdoc />
		public override void ResetDockableToolBarGripperExtent() {
			this.DockableToolBarGripperExtent = 13;
		}

		/// <inheritdoc />
		public override bool ShouldSerializeDockableToolBarGripperExtent() {
			return (this.DockableToolBarGripperExtent != 13);
		}

		/// <inheritdoc />
		public override void ResetToolBarDefaultBackgroundFill() {
			this.ToolBarDefaultBackgroundFill = new SolidColorBackgroundFill(ColorScheme.FormBackGradientBegin);
		}

		/// <inheritdoc />
		public override bool ShouldSerializeToolBarDefaultBackgroundFill() {
			// A null fill counts as non-default, so it is still serialized.
			return (this.ToolBarDefaultBackgroundFill == null || !this.ToolBarDefaultBackgroundFill.Equals(new SolidColorBackgroundFill(ColorScheme.FormBackGradientBegin)));
		}

		/// <inheritdoc />
		public override void ResetToolBarDefaultFloatingTitleBarBackgroundFill() {
			this.ToolBarDefaultFloatingTitleBarBackgroundFill = new SolidColorBackgroundFill(SystemColors.Control);
		}

		/// <inheritdoc />
		public override bool ShouldSerializeToolBarDefaultFloatingTitleBarBackgroundFill() {
			return (this.ToolBarDefaultFloatingTitleBarBackgroundFill == null || !this.ToolBarDefaultFloatingTitleBarBackgroundFill.Equals(new SolidColorBackgroundFill(SystemColors.Control)));
		}

		/// <inheritdoc />
		public override void ResetToolBarDefaultFloatingTitleBarFont() {
			this.ToolBarDefaultFloatingTitleBarFont = SystemInformation.MenuFont;
		}

		/// <inheritdoc />
		public override bool ShouldSerializeToolBarDefaultFloatingTitleBarFont() {
			return !this.ToolBarDefaultFloatingTitleBarFont.Equals(SystemInformation.MenuFont);
		}

		/// <inheritdoc />
		public override void ResetToolBarTextMarginVertical() {
			this.ToolBarTextMarginVertical = 2;
		}

		/// <inheritdoc />
		public override bool ShouldSerializeToolBarTextMarginVertical() {
			return (ToolBarTextMarginVertical != 2);
		}
	}
}
