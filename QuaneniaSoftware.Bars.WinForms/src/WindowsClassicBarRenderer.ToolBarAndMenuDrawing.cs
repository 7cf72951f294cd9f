using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Represents a bar renderer that mimics the classic Windows Forms bars drawing similar to the style in the Visual Studio.NET 2003 IDE.
	/// </summary>
	/// <threadsafety static="true" instance="false" />
	public partial class WindowsClassicBarRenderer : BarRenderer
	{
		/// <summary>
		/// Draws the background of a dockable tool bar.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the tool bar.</param>
		/// <param name="toolBar">The tool bar to draw.</param>
        public override void DrawDockableToolBarBackground(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar)
        {
            BarControlDisplayStyle toolBarType = ((IBarControl)toolBar).DisplayStyle;
            switch (toolBarType)
            {
                case BarControlDisplayStyle.MenuBar:
                    {
                        // A docked menu bar draws no background of its own here, so the dock area
                        // shows through. Only a floating menu bar fills its bounds.
                        if (toolBar.Position != DockableToolBarPosition.Floating)
                            break;
                        DockAreaBackgroundFill.Draw(e.Graphics, bounds, Sides.Top);
                        break;
                    }
                case BarControlDisplayStyle.ToolBar:
                    {
                        if (toolBar.Position == DockableToolBarPosition.Floating)
                        {
                            // A floating tool bar fills its whole control bounds rather than the
                            // bounds passed in.
                            ToolBarDefaultBackgroundFill.Draw(e.Graphics, toolBar.Bounds, Sides.Top);
                        }
                        else
                        {
                            using (GraphicsPath path = new GraphicsPath())
                            {
                                // The outline cuts the corners so the docked tool bar shows
                                // rounded ends. The first point is nudged by 0.001 so the top edge
                                // starts just outside the pixel grid.
                                path.AddLines(new PointF[]
                                {
                                new PointF(bounds.Left + 1 - 0.001f, bounds.Top - 0.001f),
                                new PointF(bounds.Right - 2, bounds.Top),
                                new PointF(bounds.Right, bounds.Top + 2),
                                new PointF(bounds.Right, bounds.Bottom - 3),
                                new PointF(bounds.Right - 3, bounds.Bottom),
                                new PointF(bounds.Left + 2, bounds.Bottom),
                                new PointF(bounds.Left, bounds.Bottom - 3),
								new PointF(bounds.Left, bounds.Top + 2)
                                });
                                path.CloseFigure();

                                // The gradient runs from the top for horizontal bars and from the
                                // left for vertical bars, so it always goes across the bar's
                                // thickness.
                                using (Brush backgroundBrush = ToolBarDefaultBackgroundFill.GetBrush(bounds, toolBar.Orientation == Orientation.Horizontal ? Sides.Top : Sides.Left))
                                    e.Graphics.FillPath(backgroundBrush, path);
                                
                                using (Pen shadowPen = new Pen(ToolBarShadowColor))
                                {
                                    // The shadow line is inset by two logical pixels at each end
                                    // so it stays within the cut corners of the outline.
                                    int shadowMargin = toolBar.ScaleLogicalValue(2);
                                    if (toolBar.Orientation == Orientation.Horizontal)
                                        e.Graphics.DrawLine(shadowPen, bounds.Left + shadowMargin, bounds.Bottom - 1, bounds.Right - shadowMargin - 1, bounds.Bottom - 1);
                                    else
                                        e.Graphics.DrawLine(shadowPen, bounds.Right - 1, bounds.Top + shadowMargin, bounds.Right - 1, bounds.Bottom - shadowMargin - 1);
                                }
                            }
                        }
                        break;
                    }
            }
        }

		/// <summary>
		/// Draws the background of a floating dockable tool bar container.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the floating container.</param>
		/// <param name="toolBar">The floating tool bar for which to draw the floating container.</param>
        public override void DrawDockableToolBarFloatingContainerBackground(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar)
        {
            using (SolidBrush brush = new SolidBrush(ToolBarDefaultFloatingBackColor))
            {
                e.Graphics.FillRectangle(brush, bounds);

                Rectangle innerBounds = bounds;
                // The border is drawn inset by the floating border width less the border's own
                // width, so its outer edge sits inside the frame and the solid fill shows around
                // it.
                int inset = toolBar.ScaleLogicalValue(DockableToolBarFloatingBorderWidth) - ToolBarDefaultFloatingBorder.GetBorderWidth();
                innerBounds.Inflate(-inset, -inset);
                ToolBarDefaultFloatingBorder.Draw(e.Graphics, innerBounds);
            }
        }

		/// <summary>
		/// Draws the title bar of a floating dockable tool bar.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the title bar.</param>
		/// <param name="toolBar">The floating tool bar for which to draw the title bar.</param>
        public override void DrawDockableToolBarFloatingTitleBar(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar)
        {
            var padding = toolBar.ScaleLogicalValue(DockableToolBarFloatingTitleBarPadding);
            var isRightToLeft = toolBar.IsRightToLeft;

            // Draw the background
            ToolBarDefaultFloatingTitleBarBackgroundFill.Draw(e.Graphics, bounds, bounds, Sides.Top);

            // Calculate the reduction for the close and options buttons
            int lf = ((toolBar.CanCloseResolved ? 1 : 0) + (toolBar.HasOptionsButtonResolved ? 1 : 0)) * toolBar.ScaleLogicalValue(16);
            
            // Draw the text
            using (StringFormat sf = DrawingHelper.GetStringFormat(isRightToLeft ? StringAlignment.Far : StringAlignment.Near, StringAlignment.Center, StringTrimming.EllipsisCharacter, false, false))
            using (Font font = DpiHelper.AutoScaleFont(ToolBarDefaultFloatingTitleBarFont, toolBar.DpiScaleFactor))
                DrawingHelper.DrawString(e.Graphics, toolBar.TitleBarText, font, ToolBarDefaultFloatingForeColor, new Rectangle(bounds.Left + padding.Left + (isRightToLeft ? lf : 0), bounds.Top + padding.Top, bounds.Width - padding.Horizontal - lf, bounds.Height - padding.Vertical), sf);
        }

		/// <summary>
		/// Draws the gripper on a dockable tool bar.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the gripper.</param>
		/// <param name="toolBar">The tool bar that contains the gripper.</param>
        public override void DrawDockableToolBarGripper(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar)
        {
            SizeF dpiFactor = toolBar.DpiScaleFactor;
            int pixelLength = DpiHelper.ScaleInt32(3, dpiFactor);
            int pixelSize = DpiHelper.ScaleInt32(1, dpiFactor);
            int pixelMargin = DpiHelper.ScaleInt32(1, dpiFactor);

            // CreateSize lays the dot out along the bar's orientation, so the same code serves
            // horizontal and vertical tool bars.
            Size decorationSize = toolBar.CreateSize(pixelLength, pixelSize);
            // Number of gripper dots that fit along the bar, one per pixel size plus margin after
            // 9 scaled pixels are reserved. At 96 DPI with an ascent of 25, (25 - 9) / 2 gives 8
            // dots; a result of zero or less draws nothing.
            int decorationAscent = (toolBar.GetSizeAscent(bounds) - DpiHelper.ScaleInt32(9, dpiFactor)) / (pixelSize + pixelMargin);
            // Span covered by the dots with no trailing margin. At 96 DPI, 8 dots give 8 * 1 + 7 *
            // 1 = 15 pixels.
            int decorationDescent = (decorationAscent * pixelSize) + ((decorationAscent - 1) * pixelMargin);
            Size decorationTotalSize = toolBar.CreateSize(pixelLength, decorationDescent);

            int decorationLeft = bounds.Left + (bounds.Width - decorationTotalSize.Width) / 2;
            int decorationTop = bounds.Top + (bounds.Height - decorationTotalSize.Height) / 2;

            // Draw the lines
            using (SolidBrush brush = new SolidBrush(DecorationDarkColor))
            {
                for (int i = 0; i < decorationAscent; i++)
                {
                    e.Graphics.FillRectangle(brush, decorationLeft, decorationTop, decorationSize.Width, decorationSize.Height);

                    // A horizontal tool bar has a vertical gripper, so the dots step downward; a
                    // vertical tool bar steps them to the right.
                    if (toolBar.Orientation == Orientation.Horizontal)
                        decorationTop += (pixelSize + pixelMargin);
                    else
                        decorationLeft += (pixelSize + pixelMargin);
                }
            }
        }

		/// <summary>
		/// Draws the options button on a dockable tool bar.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the options button.</param>
		/// <param name="toolBar">The tool bar that contains the options button.</param>
		/// <param name="link">The command link associated with the options button.</param>
		public override void DrawDockableToolBarOptionsButton(PaintEventArgs e, Rectangle bounds, DockableToolBar toolBar, BarPopupButtonLink link)
		{
			SizeF dpiFactor = link.DpiScaleFactor;

			// Draw the background/border
			DrawCommandLink(e, bounds, link, link.GetDrawState());

			if (toolBar.Orientation == Orientation.Horizontal)
			{
				// Draw regular arrow
				Size arrowSize = DpiHelper.ScaleSize(new Size(5, 3), dpiFactor);
				int arrowLeft = bounds.Left + (bounds.Width - arrowSize.Width) / 2;
				// The arrow sits 7 scaled pixels above the bottom edge. The overflow glyph is then
				// centered in the space between the top edge and the arrow.
				int arrowTop = bounds.Bottom - arrowSize.Height - DpiHelper.ScaleInt32(7, dpiFactor);
				DrawOptionsButtonArrowDecoration(e.Graphics, arrowLeft, arrowTop, BarDefaultForeColor, false, dpiFactor);

				// Draw overflow arrow
				if (toolBar.HasOverflowedCommandLinks)
				{
					Size overflowSize = DpiHelper.ScaleSize(new Size(8, 5), dpiFactor);
					int overflowLeft = bounds.Left + (bounds.Width - overflowSize.Width) / 2 + DpiHelper.ScaleInt32(1, dpiFactor);
					int overflowTop = bounds.Top + (arrowTop - bounds.Top - overflowSize.Height) / 2;
					DrawOptionsButtonOverflowDecoration(e.Graphics, overflowLeft, overflowTop, BarDefaultForeColor, false, link.IsRightToLeft, dpiFactor);
				}
			}
			else
			{
				// Draw regular arrow
				Size arrowSize = DpiHelper.ScaleSize(new Size(3, 5), dpiFactor);
				// In vertical layout the arrow is placed one arrow width plus one pixel in from
				// the left edge. The overflow glyph is centered in the space to its right.
				int arrowLeft = bounds.Left + arrowSize.Width + DpiHelper.ScaleInt32(1, dpiFactor);
				int arrowTop = bounds.Top + (bounds.Height - arrowSize.Height) / 2;
				DrawOptionsButtonArrowDecoration(e.Graphics, arrowLeft, arrowTop, BarDefaultForeColor, true, dpiFactor);

				// Draw overflow arrow
				if (toolBar.HasOverflowedCommandLinks)
				{
					Size overflowSize = DpiHelper.ScaleSize(new Size(5, 8), dpiFactor);
					int overflowLeft = arrowLeft + DpiHelper.ScaleInt32(5, dpiFactor) + (bounds.Right - (arrowLeft + DpiHelper.ScaleInt32(5, dpiFactor)) - overflowSize.Width) / 2;
					int overflowTop = bounds.Top + (bounds.Height - overflowSize.Height) / 2 + DpiHelper.ScaleInt32(1, dpiFactor);
					DrawOptionsButtonOverflowDecoration(e.Graphics, overflowLeft, overflowTop, BarDefaultForeColor, true, false, dpiFactor);
				}
			}

			// The overlay is drawn last so it appears above both glyphs.
			DrawCommandLinkBorder(e, bounds, link, link.GetDrawState(), bounds.Left);
		}

		/// <summary>
		/// Draws the background of a dock area.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the dock area.</param>
		/// <param name="dockArea">The dock area to draw.</param>
		public override void DrawDockAreaBackground(PaintEventArgs e, Rectangle bounds, BarDockArea dockArea)
		{
			var screenBounds = bounds;
			var parentForm = ((Control)dockArea).FindForm();
			if (parentForm != null)
				screenBounds = ((Control)dockArea).RectangleToClient(parentForm.RectangleToScreen(parentForm.ClientRectangle));
			DockAreaBackgroundFill.Draw(e.Graphics, bounds, screenBounds);
		}

		/// <summary>
		/// Draws an expander button command link.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the link.</param>
		/// <param name="link">The expander button command link to draw.</param>
		public override void DrawExpanderButtonLink(PaintEventArgs e, Rectangle bounds, BarExpanderButtonLink link)
		{
			Image image = null;
			if (link.ShouldDisplayImage())
				image = link.GetImage();
			
			string linkText = null;
			if (link.ShouldDisplayText())
				linkText = link.GetText();
			
			DrawCommandLinkContent(e, bounds, link, link.GetDrawState(), image, linkText, true);
		}

		/// <summary>
		/// Draws a label command link.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the link.</param>
		/// <param name="link">The label command link to draw.</param>
        public override void DrawLabelLink(PaintEventArgs e, Rectangle bounds, BarLabelLink link)
        {
            IBarControl barControl = link.BarControl;

            SizeF dpiFactor = link.DpiScaleFactor;
            int menuColumnWidth = DpiHelper.ScaleInt32(MenuDefaultColumnWidth, dpiFactor);
            int menuTextMarginRightToLeft = DpiHelper.ScaleInt32(4, dpiFactor);
            int menuTextMargin = DpiHelper.ScaleInt32(MenuTextMarginHorizontal, dpiFactor);
            int imageMargin = DpiHelper.ScaleInt32(ToolBarImageMargin, dpiFactor);

            bool isRightToLeft = barControl.IsRightToLeft;
            Orientation orientation = barControl.DisplayOrientation;

            string text = link.GetText();
            Image image = link.GetImage();
            Size imageSize = image != null ? DpiHelper.GetScaledImageSize(image, dpiFactor) : new Size(0, 0);

            // Draw the image
            if (image != null)
            {
                Rectangle columnBounds;
                if (barControl.DisplayStyle.IsPopupMenu())
                    columnBounds = new Rectangle(bounds.Left, bounds.Top, menuColumnWidth - 2, bounds.Height);
                else if (orientation == Orientation.Horizontal)
                    columnBounds = new Rectangle(bounds.Left, bounds.Top, imageSize.Width + (imageMargin * 2), bounds.Height);
                else
                    columnBounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width, imageSize.Height + (imageMargin * 2));

                int x = bounds.Left + (columnBounds.Width - imageSize.Width) / 2;
                if (isRightToLeft)
                    x = x - bounds.Left + bounds.Right - columnBounds.Width;
                int y = bounds.Top + (columnBounds.Height - imageSize.Height) / 2;
                DrawingHelper.DrawImage(e.Graphics, image, x, y, imageSize.Width, imageSize.Height, 1f, RotateFlipType.RotateNoneFlipNone);
            }

            // Draw the background in the menu
            if (barControl.DisplayStyle.IsPopupMenu())
            {
                if (MenuDefaultLabelLinkBackgroundFill != null)
                {
                    // The label background leaves out the image column. In right-to-left layout
                    // the column sits on the right, so the fill starts at the left edge.
                    Rectangle backgroundBounds = new Rectangle(bounds.Left + (isRightToLeft ? 0 : menuColumnWidth), bounds.Top, bounds.Width - menuColumnWidth, bounds.Height);
                    MenuDefaultLabelLinkBackgroundFill.Draw(e.Graphics, backgroundBounds);
                }
            }

            // Draw the text
            if (!string.IsNullOrEmpty(text))
            {
                StringAlignment alignment = isRightToLeft ? StringAlignment.Far : StringAlignment.Near;
                Rectangle innerBounds;
                if (barControl.DisplayStyle.IsPopupMenu())
                    innerBounds = new Rectangle(bounds.Left + (isRightToLeft ? menuColumnWidth - menuTextMarginRightToLeft : menuColumnWidth + menuTextMargin), bounds.Top, bounds.Right - (menuColumnWidth - menuTextMarginRightToLeft) - (bounds.Left + menuColumnWidth + menuTextMargin), bounds.Height);
                else if (image == null)
                {
                    innerBounds = bounds;
                    // A label with no image centers its text across the whole bounds.
                    alignment = StringAlignment.Center;
                }
                else if (orientation != Orientation.Horizontal)
                    innerBounds = new Rectangle(bounds.Left, bounds.Top + imageSize.Height + (imageMargin * 2), bounds.Width, bounds.Height - (imageSize.Height + (imageMargin * 2)));
                else
                    innerBounds = new Rectangle(bounds.Left + (isRightToLeft ? 0 : imageSize.Width + (imageMargin * 2)), bounds.Top, bounds.Width - (imageSize.Width + (imageMargin * 2)), bounds.Height);

                using (StringFormat sf = DrawingHelper.GetStringFormat(alignment, StringAlignment.Center, StringTrimming.EllipsisCharacter, false, false))
                    using (Font font = DpiHelper.AutoScaleFont(BarDefaultFont, dpiFactor))
                        DrawingHelper.DrawString(e.Graphics, text, font, BarDefaultForeColor, innerBounds, sf);
            }
        }

		/// <summary>
		/// Draws the background of a menu.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the menu.</param>
		/// <param name="menu">The menu to draw.</param>
		public override void DrawMenuBackground(PaintEventArgs e, Rectangle bounds, IBarControl menu)
		{
			MenuDefaultBackgroundFill.Draw(e.Graphics, bounds);

			// Draw the column background(s)

			if (menu.DisplayStyle != BarControlDisplayStyle.ToolBar)
			{
				var dpiFactor = menu.DpiScaleFactor;
				int menuOverflowButtonMargin = DpiHelper.ScaleInt32(MenuDefaultColumnWidth, dpiFactor);
				int menuGripperHeight = DpiHelper.ScaleInt32(MenuGripperHeight, dpiFactor);

				// Draw the icon bar
				bool isRightToLeft = menu.IsRightToLeft;
				Rectangle iconBounds = new Rectangle(isRightToLeft ? bounds.Right - menuOverflowButtonMargin - 1 : bounds.Left + 1, bounds.Top + 2, menuOverflowButtonMargin, bounds.Height - 4);
				if (menu.HasGripper)
					iconBounds = new Rectangle(iconBounds.Left, iconBounds.Top + (menuGripperHeight + 1), iconBounds.Width, iconBounds.Height - (menuGripperHeight + 1));
				MenuDefaultImageColumnBackgroundFill.Draw(e.Graphics, iconBounds);

				// A second column for the discrete check icons sits right after the image column,
				// or before it in right-to-left layout.
				if (DoesBarControlRenderDiscreteMenuCheckIcons(menu))
                    MenuDefaultAddRemoveButtonsColumnBackgroundFill.Draw(e.Graphics, new Rectangle(isRightToLeft ? iconBounds.Left - menuOverflowButtonMargin : iconBounds.Right, iconBounds.Top, menuOverflowButtonMargin, iconBounds.Height));
			}

			// Draw the border

			MenuDefaultBorder.Draw(e.Graphics, bounds);

			// Draw the parent command link background if necessary

			if (menu.OwnerCommandLink == null)
				return;
			if ((menu.OwnerCommandLink != null) && (menu.OwnerCommandLink is BarSystemPopupButtonLink) && (menu.OwnerCommandLink.CommandCore.Category == BarManager.SystemCategoryMdiChildSystem))
				return;

			// Both rectangles are in screen coordinates so they can be compared directly; the
			// overlap is converted to client coordinates before it is drawn.
			Rectangle parentBounds = menu.OwnerCommandLink.ScreenBounds;
			Rectangle childBounds = menu.ScreenBounds;
			switch (menu.OwnerCommandLinkDisplaySide)
			{
				// The owner's rectangle is shrunk by one pixel at each end along the shared edge,
				// so the menu border corners stay visible.
				case Sides.Top:
				case Sides.Bottom:
					parentBounds.X += 1;
					parentBounds.Width -= 2;
					break;
				case Sides.Right:
                case Sides.Left:
					parentBounds.Y += 1;
					parentBounds.Height -= 2;
					break;
			}
			if (parentBounds.IntersectsWith(childBounds))
			{
				// Only draw the parent background when the parent isn't contained in a DockableToolBar
				if (((ILogicalTreeNode)menu.OwnerCommandLink).Parent is DockableToolBar)
					return;
				
				Rectangle intersection = Rectangle.Intersect(parentBounds, childBounds);
				// Rectangles that only touch at an edge intersect with zero size, so they are
				// skipped here.
				if ((intersection.Width > 0) && (intersection.Height > 0))
				{
					if (menu is Control parentControl)
					{
						intersection = parentControl.RectangleToClient(intersection);
						MenuDefaultBackgroundFill.Draw(e.Graphics, intersection);
					}
				}
			}
		}

		/// <summary>
		/// Draws the gripper on a menu.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the gripper.</param>
		/// <param name="gripper">The <see cref="T:QuaneniaSoftware.UI.WinForms.IUIElement" /> that draws the menu gripper.</param>
		public override void DrawMenuGripper(PaintEventArgs e, Rectangle bounds, IUIElement gripper)
		{
			var dpiFactor = gripper.DpiScaleFactor;
			UIElementDrawState drawState = gripper.GetDrawState();

			// Draw mouse over state
			if ((((int)drawState) & 0x1) == 0x1)
			{
				if (MenuDefaultCommandLinkHotBackgroundFill != null)
					MenuDefaultCommandLinkHotBackgroundFill.Draw(e.Graphics, bounds);
				if (MenuDefaultCommandLinkHotBorder != null)
					MenuDefaultCommandLinkHotBorder.Draw(e.Graphics, bounds);
			}
			else
			{
				if (MenuDefaultLabelLinkBackgroundFill != null)
					MenuDefaultLabelLinkBackgroundFill.Draw(e.Graphics, bounds);
			}

			Size decorationSize = DpiHelper.ScaleSize(new Size(3, 3), dpiFactor);

			// Dots fill at most half the gripper width, each taking its scaled width plus one
			// pixel of spacing. At 96 DPI with a 40 pixel gripper, 40 / 2 / 4 gives 5 dots.
			int decorationCount = bounds.Width / 2 / (decorationSize.Width + 1);
			// Total width leaves out the trailing gap. Five 3 pixel dots give 5 * 3 + 4 = 19
			// pixels, which is then centered in the bounds.
			int decorationWidth = (decorationCount * decorationSize.Width) + (decorationCount - 1);
			Size decorationTotalSize = new Size(decorationWidth, decorationSize.Height);
			int decorationLeft = bounds.Left + (bounds.Width - decorationTotalSize.Width) / 2;
			int decorationTop = bounds.Top + (bounds.Height - decorationTotalSize.Height) / 2;

			int decorationHighlight = DpiHelper.ScaleInt32(1, dpiFactor);
			for (int i = 0; i < decorationCount; i++)
			{
				// Draw highlight decoration rectangle
				SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(decorationLeft + decorationHighlight, decorationTop + decorationHighlight, decorationSize.Width - DpiHelper.ScaleInt32(1, dpiFactor), decorationSize.Height - DpiHelper.ScaleInt32(1, dpiFactor)), DecorationLightColor);

				// Draw dark decoration rectangle
				SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(decorationLeft, decorationTop, decorationSize.Width - DpiHelper.ScaleInt32(1, dpiFactor), decorationSize.Height - DpiHelper.ScaleInt32(1, dpiFactor)), DecorationDarkColor);
				
				decorationLeft += decorationSize.Width + DpiHelper.ScaleInt32(1, dpiFactor);
			}
		}

		/// <summary>
		/// Draws a menu overflow button.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		/// <param name="bounds">The bounds of the button.</param>
		/// <param name="button">The <see cref="T:QuaneniaSoftware.UI.WinForms.IUIElement" /> that draws the menu overflow button.</param>
		/// <param name="hasDownArrow">Whether the button has a menu down-arrow instead of overflow arrow.</param>
		public override void DrawMenuOverflowButton(PaintEventArgs e, Rectangle bounds, IUIElement button, bool hasDownArrow)
		{
			UIElementDrawState drawState = button.GetDrawState();
			// Bit 0x1 marks mouse over and bit 0x2 marks pressed; either one gives the hot look.
			bool isMouseOver = (((int)drawState) & 0x1) == 0x1;
			bool isPressed = (((int)drawState) & 0x2) == 0x2;
			if ((isMouseOver) || (isPressed))
			{
				if (MenuDefaultCommandLinkHotBackgroundFill != null)
					MenuDefaultCommandLinkHotBackgroundFill.Draw(e.Graphics, bounds);

				if (MenuDefaultCommandLinkHotBorder != null)
					MenuDefaultCommandLinkHotBorder.Draw(e.Graphics, bounds);
			}

			DrawOptionsButtonDecoration(e.Graphics, bounds, BarDefaultForeColor, hasDownArrow, ((IDpiAwareElement)button).DpiScaleFactor);
		}
	}
}
