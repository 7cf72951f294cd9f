using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>Provides a renderer for System Classic controls.</summary>
	public partial class WindowsClassicBarRenderer : BarRenderer
	{
		/// <summary>Draws the <see cref="BarSeparatorLink"/> within a menu.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing paint data for the control.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> available for drawing.</param>
		/// <param name="link">The <see cref="BarCommandLink"/> to be drawn.</param>
		/// <param name="orientation">The <see cref="Orientation"/> of the menu.</param>
		public override void DrawMenuSeparator(PaintEventArgs e, Rectangle bounds, BarCommandLink link, Orientation orientation)
		{
			// DPI-aware
			SizeF dpScaleFactor = link.DpiScaleFactor;

			int menuDefaultColumnWidth = DpiHelper.ScaleInt32(MenuDefaultColumnWidth, dpScaleFactor);
			int menuSeparatorHeight = DpiHelper.ScaleInt32(MenuSeparatorHeight, dpScaleFactor);
			// The separator is one unit thick at 100% and grows with DPI.
			int separatorSize = DpiHelper.ScaleInt32(1, dpScaleFactor);
			int menuTextMarginHorizontal = DpiHelper.ScaleInt32(MenuTextMarginHorizontal, dpScaleFactor);
			int checkColumnSpan = 1;

			// Set offsetLeftPosition
			int offsetLeftPosition = menuDefaultColumnWidth + menuTextMarginHorizontal;
			// Discrete check icons occupy an extra column, so the separator starts one more column
			// width further in.
			if (DoesBarControlRenderDiscreteMenuCheckIcons(link.BarControl)) offsetLeftPosition += menuDefaultColumnWidth * checkColumnSpan;

			using (var brush = new SolidBrush(MenuDefaultBorder.Color))
			{
				if (orientation == Orientation.Vertical)
				{
					// For a vertical menu the roles of the axes swap. The line runs down from the
					// check column offset, and its x is half the separator height in from the
					// left.
					int linePositionX = bounds.Left + (int)(menuSeparatorHeight / 2f);
					int linePositionY = bounds.Top + offsetLeftPosition;
					e.Graphics.FillRectangle(brush, new Rectangle(linePositionX, linePositionY, separatorSize, bounds.Height - checkColumnSpan - offsetLeftPosition));
				}
				else
				{
					// In right-to-left layout the line starts at the left edge. Its width already
					// excludes the column offset, so it stops short of the column on the right.
					int linePositionX = bounds.Left + (link.IsRightToLeft ? 0 : offsetLeftPosition);
					int linePositionY = bounds.Top + (int)(menuSeparatorHeight / 2f);
					e.Graphics.FillRectangle(brush, new Rectangle(linePositionX, linePositionY, bounds.Width - checkColumnSpan - offsetLeftPosition, separatorSize));
				}
			}
		}

		/// <summary>Draws a <see cref="BarPopupButtonLink"/> in a menu.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing paint data for the control.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> available for drawing.</param>
		/// <param name="link">The <see cref="BarPopupButtonLink"/> to be drawn.</param>
		public override void DrawPopupButtonLink(PaintEventArgs e, Rectangle bounds, BarPopupButtonLink link)
		{
			// A null image or text tells the menu-button render to skip that part.
			Image image = (link.ShouldDisplayImage() ? link.GetImage() : null);
			string text = (link.ShouldDisplayText() ? link.GetText() : null);

			this.DrawCommandLinkContent(e, bounds, link, link.GetDrawState(), image, text, true);
		}

		/// <summary>Draws a <see cref="BarSplitButtonLink"/>.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing paint data for the control.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> to be drawn.</param>
		/// <param name="link">The <see cref="BarSplitButtonLink"/> to be drawn.</param>
		public override void DrawSplitButtonLink(PaintEventArgs e, Rectangle bounds, BarSplitButtonLink link)
		{
			Image image = (link.ShouldDisplayImage() ? link.GetImage() : null);
			string text = (link.ShouldDisplayText() ? link.GetText() : null);

			this.DrawCommandLinkContent(e, bounds, link, link.GetButtonDrawState(), image, text, true);
		}

		/// <summary>Draws a <see cref="BarButtonLink"/> for one of the system buttons (close, minimize, etc.).</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing paint data for the control.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> to be drawn.</param>
		/// <param name="link">The <see cref="BarButtonLink"/> to be drawn.</param>
		public override void DrawSystemButtonLink(PaintEventArgs e, Rectangle bounds, BarButtonLink link)
		{
			// DPI-aware
			SizeF dpiScaleFactor = link.DpiScaleFactor;

			this.DrawCommandLinkContent(e, bounds, link, link.GetDrawState(), null, null, true);
			// The draw state is read again after the button background has been painted. Pressed
			// or hovered items use the regular fore color for the glyph.
			UIElementDrawState drawState = link.GetDrawState();
			bool isDepressed = ((drawState & UIElementDrawState.Down) == UIElementDrawState.Down);
			bool isMouseOver = ((drawState & UIElementDrawState.MouseOver) == UIElementDrawState.MouseOver);

			switch (link.CommandCore.Category)
			{
				case (BarManager.SystemCategoryMdiChildSystem):
					{
						// This category is only used for system (close/minimized) buttons for an MDI parent menu bar
						Color backColor = ((isDepressed || isMouseOver) ? this.BarDefaultForeColor : this.BarDefaultAlternateForeColor);
						// Names other than these three get only the button background, with no
						// glyph.
						switch (link.CommandCore.Name)
						{
							case (BarManager.SystemNameMdiChildSystemClose):
								this.DrawCloseIcon(e.Graphics, bounds, backColor, dpiScaleFactor);
								break;
							case (BarManager.SystemNameMdiChildSystemMinimize):
								this.DrawMdiFormMinimizeIcon(e.Graphics, bounds, backColor, dpiScaleFactor);
								break;
							case (BarManager.SystemNameMdiChildSystemRestore):
								this.DrawMdiFormRestoreIcon(e.Graphics, bounds, backColor, dpiScaleFactor);
								break;
						}
						break;
					}
				case (BarManager.SystemCategoryToolBarSystem):
					{
						// This category is only used for system (close/minimized) buttons for an MDI parent tool bar
						Color backColor = ((isDepressed || isMouseOver) ? this.BarDefaultForeColor : this.ToolBarDefaultFloatingForeColor);
						// On tool bars only the close button gets a glyph.
						if (link.CommandCore.Name == BarManager.SystemNameToolBarClose)
							this.DrawCloseIcon(e.Graphics, bounds, backColor, dpiScaleFactor);
						break;
					}
			}
		}

		/// <summary>Draws a system <see cref="BarPopupButtonLink"/> in a tool bar or menu.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing paint data for the control.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> to be drawn.</param>
		/// <param name="link">The <see cref="BarPopupButtonLink"/> to be drawn.</param>
		public override void DrawSystemPopupButtonLink(PaintEventArgs e, Rectangle bounds, BarPopupButtonLink link)
		{
			// Render MDI document window switcher
			if ((link.CommandCore.Category == BarManager.SystemCategoryMdiChildSystem) && (link is BarSystemPopupButtonLink))
			{
				// Render MDI bitmap
				IBarObject barObject = link.BarControl as IBarObject;
				BarManager barManager = (barObject != null ? barObject.BarManager : null);
				if (barManager != null)
					BarRenderer.DrawMenuBarMdiIcon(e, bounds, barManager);
				return;
			}

			// Draw ourselves as a normal popup link
			this.DrawCommandLinkContent(e, bounds, link, link.GetDrawState(), null, null, true);

			UIElementDrawState drawState = link.GetDrawState();
			bool isDepressed = ((drawState & UIElementDrawState.Down) == UIElementDrawState.Down);
			bool isMouseOver = ((drawState & UIElementDrawState.MouseOver) == UIElementDrawState.MouseOver);

			// Only tool bar system items get a glyph on top of the background.
			if (link.CommandCore.Category != BarManager.SystemCategoryToolBarSystem)
				return;

			// An open popup keeps the highlighted color just as hover or press does.
			Color foreColor = (isDepressed || isMouseOver || link.HasActivePopup ? this.BarDefaultForeColor : this.ToolBarDefaultFloatingForeColor);

			// Render app menu switcher
			if (link.CommandCore.Name == BarManager.SystemNameToolBarOptions)
				this.RenderBarPopupButtonLinkAppMenuSwitcher(e.Graphics, bounds, foreColor, link.DpiScaleFactor);
		}

		/// <summary>Draws a button on a tool bar.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing paint data for the control.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> to be drawn.</param>
		/// <param name="link">The <see cref="BarTextBoxLink"/> to be drawn.</param>
		public override void DrawTextBoxLink(PaintEventArgs e, Rectangle bounds, BarTextBoxLink link)
		{
			bool isRightToLeft = link.IsRightToLeft;

			// The color scheme is applied to the hosted control before painting, because the fill
			// below reads link.Control.BackColor.
			this.ApplyColorSchemeToBarCustomControlLink(link);

			// Menus always show the text. Bars show it only when the command allows text on tool
			// bars.
			string text = ((link.BarControlDisplayStyleResolved.IsPopupMenu()) ? link.GetText() : (link.Command.TextVisibleOnToolBars ? link.GetText() : null));
			int textRight = this.DrawCommandLinkContent(e, bounds, link, link.GetDrawState(), null, text, true);

			// The text box takes whatever width is left after the label. The value returned by the
			// menu-button render is the x where the text ends.
			Rectangle textBoxBounds = new Rectangle(textRight, bounds.Top, bounds.Right - textRight, bounds.Height);
			if (isRightToLeft)
			{
				// In right-to-left layout the text box is mirrored across the bounds. For example,
				// with bounds 0..200 and textRight 80, the width is 120 and X becomes 200 - 80 -
				// 120 = 0, so the box sits at the left and the text at the right.
				textBoxBounds.X = bounds.Right - (textRight - bounds.Left) - textBoxBounds.Width;
			}

			// The fill is inset by one pixel on every side, so the outer one-pixel ring stays free
			// for the disabled outline drawn next.
			SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(textBoxBounds.Left + 1, textBoxBounds.Top + 1, textBoxBounds.Width - 2, textBoxBounds.Height - 2), link.Control.BackColor);
			if (!link.GetEnabled())
				DrawingHelper.DrawRectangle(e.Graphics, textBoxBounds, this.BarDefaultDisabledForeColor, DashStyle.Solid);
		}

		/// <summary>Draws the background of a <see cref="ToolBar"/>.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing paint data for the control.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> to be drawn.</param>
		/// <param name="toolBar">The <see cref="ToolBar"/> whose background will be drawn.</param>
		public override void DrawToolBarBackground(PaintEventArgs e, Rectangle bounds, ToolBar toolBar)
		{
			BarControlDisplayStyle displayStyle = ((IBarControl)toolBar).DisplayStyle;

			// Display styles other than MenuBar and ToolBar get no background fill here, only the
			// shadow line below.
			if (displayStyle == BarControlDisplayStyle.MenuBar)
			{
				// When tool bars are nested within forms, we do need to consider the outer bounds of the tool bar graphically
				Rectangle fillBounds = bounds;
				// When the bar is not on a form, the fill is laid out against the bar's own
				// bounds.
				Form form = toolBar.FindForm();
				if (form != null)
				{
					Control toolBarControl = toolBar as Control;
					// The form's client area is converted into tool bar coordinates. This lets the
					// dock fill be laid out against the whole form rather than this bar alone, so
					// adjacent bars share one continuous look.
					fillBounds = toolBarControl.RectangleToClient(form.RectangleToScreen(form.ClientRectangle));
				}

				// Draw dock area
				DockAreaBackgroundFill.Draw(e.Graphics, bounds, fillBounds);
			}
			else if (displayStyle == BarControlDisplayStyle.ToolBar)
			{
				ToolBarDefaultBackgroundFill.Draw(
					e.Graphics,
					bounds,
					bounds,
					(toolBar.Orientation == Orientation.Horizontal ? Sides.Top : Sides.Right));
			}

			// The shadow is a one-pixel line along the bottom edge for horizontal bars and along
			// the right edge for vertical ones.
			using (Pen shadowPen = new Pen(this.ToolBarShadowColor))
			{
				if (toolBar.Orientation == Orientation.Horizontal)
					e.Graphics.DrawLine(shadowPen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
				else
					e.Graphics.DrawLine(shadowPen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
			}
		}

		/// <summary>Draws a <see cref="BarSeparatorLink"/> between tool bar items.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> containing paint data for the control.</param>
		/// <param name="bounds">The <see cref="Rectangle"/> to be drawn.</param>
		/// <param name="link">The <see cref="BarCommandLink"/> to be drawn.</param>
		/// <param name="orientation">The <see cref="Orientation"/> of the link.</param>
		public override void DrawToolBarSeparator(PaintEventArgs e, Rectangle bounds, BarCommandLink link, Orientation orientation)
		{
			Color darkColor = this.ToolBarSeparatorDarkColor;
			Color lightColor = this.ToolBarSeparatorLightColor;

			// An empty or fully transparent color does not count toward the lines being centered.
			// When neither color is visible, nothing is drawn.
			bool hasDarkColor = (!darkColor.IsEmpty && darkColor.A > 0);
			bool hasLightColor = (!lightColor.IsEmpty && lightColor.A > 0);

			// drawCount is the number of one-unit lines to center. For example, a height of 8 with
			// two 1-pixel lines gives a starting offset of (8 - 2) / 2 = 3.
			int drawCount = (hasDarkColor ? 1 : 0) + (hasLightColor ? 1 : 0);
			if (drawCount == 0) return;

			// DPI-aware
			SizeF dpiScaleFactor = link.DpiScaleFactor;

			// Scale offset
			int scaledLineOffset = DpiHelper.ScaleInt32(this.DefaultToolBarSeparatorLineOffset, dpiScaleFactor);

			// Scale dimensions
			int scaledSeparatorSize = DpiHelper.ScaleInt32(1, dpiScaleFactor);
			int scaledNearPadding = DpiHelper.ScaleInt32(this.DefaultToolBarSeparatorNearExtentPadding, dpiScaleFactor);
			int scaledFarPadding = DpiHelper.ScaleInt32(this.DefaultToolBarSeparatorFarExtentPadding, dpiScaleFactor);

			using (Brush darkBrush = new SolidBrush(this.ToolBarSeparatorDarkColor))
			using (Brush lightBrush = new SolidBrush(this.ToolBarSeparatorLightColor))

				if (orientation == Orientation.Horizontal)
				{
					// Horizontal orientation (horizontal lines)

					int lineOffset = (bounds.Height - (drawCount * scaledSeparatorSize)) / 2;
					// The length is reduced by the line offset so the shifted light line does not
					// run past the far padding.
					int width = bounds.Width - scaledNearPadding - scaledFarPadding - scaledLineOffset;

					Rectangle darkBounds = new Rectangle(bounds.Left + scaledNearPadding,
																							 bounds.Top + lineOffset,
																							 width,
																							 scaledSeparatorSize);

					e.Graphics.FillRectangle(darkBrush, darkBounds);

					Rectangle lightBounds = darkBounds;
					// The light line sits one separator size below the dark one and is shifted
					// along by the line offset. Both lines end at the same far point, because the
					// width already excludes that offset.
					lightBounds.Offset(scaledLineOffset, scaledSeparatorSize);

					e.Graphics.FillRectangle(lightBrush, lightBounds);
				}
				else
				{
					// Vertical orientation (vertical lines)

					int lineOffset = (bounds.Width - (drawCount * scaledSeparatorSize)) / 2;
					int height = bounds.Height - scaledNearPadding - scaledFarPadding - scaledLineOffset;

					Rectangle darkBounds = new Rectangle(bounds.Left + lineOffset,
																							 bounds.Top + scaledNearPadding,
																							 scaledSeparatorSize,
																							 height);

					e.Graphics.FillRectangle(darkBrush, darkBounds);

					Rectangle lightBounds = darkBounds;
					// This is the vertical counterpart: the light line sits one separator size to
					// the right and is shifted down by the line offset.
					lightBounds.Offset(scaledSeparatorSize, scaledLineOffset);

					e.Graphics.FillRectangle(lightBrush, lightBounds);
				}
		}

		/// <summary>Returns  the size of the <see cref="BarCommandLink"/>.</summary>
		/// <param name="g">The <see cref="Graphics"/> surface on which to draw.</param>
		/// <param name="link">The <see cref="BarCommandLink"/> to be measured.</param>
		/// <returns>The suggested <see cref="Size"/> of the <see cref="BarCommandLink"/>.</returns>
		public override Size MeasureCommandLink(Graphics g, BarCommandLink link)
		{
			// DPI-aware
			SizeF dpScaleFactor = link.DpiScaleFactor;

			int menuDefaultMaximumWidth = DpiHelper.ScaleInt32(400, dpScaleFactor);
			int menuDefaultColumnSeparatorGap = DpiHelper.ScaleInt32(4, dpScaleFactor);
			int menuDefaultColumnWidth = DpiHelper.ScaleInt32(MenuDefaultColumnWidth, dpScaleFactor);
			int menuTextMarginHorizontal = DpiHelper.ScaleInt32(MenuTextMarginHorizontal, dpScaleFactor);
			int menuTextMarginVertical = DpiHelper.ScaleInt32(MenuTextMarginVertical, dpScaleFactor);
			int toolBarImageMargin = DpiHelper.ScaleInt32(ToolBarImageMargin, dpScaleFactor);
			int toolBarTextMarginHorizontal = DpiHelper.ScaleInt32(ToolBarTextMarginHorizontal, dpScaleFactor);
			int toolBarTextMarginVertical = DpiHelper.ScaleInt32(ToolBarTextMarginVertical, dpScaleFactor);

			Size size = new Size(0, 0);

			// Measure profile
			IBarControl barControl = link.BarControl;
			// A link that is not attached to a bar control falls back to its resolved display
			// style. The non-menu branches below still dereference barControl, so they expect it
			// to be set.
			BarControlDisplayStyle barControlDisplayStyle = ((barControl != null) ? barControl.DisplayStyle : link.BarControlDisplayStyleResolved);

			// DPI-aware
			using (Font barDefaultFont = DpiHelper.AutoScaleFont(this.BarDefaultFont, dpScaleFactor))
			{
				if ((link is BarButtonLink) || (link is BarExpanderButtonLink) || (link is BarPopupButtonLink) || (link is BarSplitButtonLink))
				{
					using (StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.None, false, false))
					{
						// Show makes an ampersand mnemonic measure as an underline rather than as
						// a visible character.
						stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

						if (barControlDisplayStyle.IsPopupMenu())
						{
							// We don't measure the image size because every image is resized to define the column with

							Size measuredSize = DrawingHelper.MeasureString(g, link.GetText(), barDefaultFont, stringFormat);

							Size shortcutKeysMeasuredSize = new Size(0, 0);

							string shortcutKeyText = null;
							if ((barControl != null) && (barControl.BarManager != null))
							{
								shortcutKeyText = link.CommandCore.KeyboardShortcuts.GetApplicableKeyboardShortcutText(barControl.BarManager);

								// An Add/Remove Buttons menu item borrows the shortcut of the link
								// stored in its Tag when it has none of its own.
								if ((shortcutKeyText == null) && (barControlDisplayStyle == BarControlDisplayStyle.AddRemoveButtonsPopupMenu))
								{
									// Look at the customize link and get any keyboard shortcuts defined in that one
									if (link.Tag is BarCommandLink customizeLink)
									{
										shortcutKeyText = customizeLink.CommandCore.KeyboardShortcuts.GetApplicableKeyboardShortcutText(barControl.BarManager);
									}
								}
							}

							if (shortcutKeyText != null)
							{
								// We use the text plus spacing between columns even if it will be rendered within a single column because the
								//   real question here is how wide an entire menu column is rendered
								shortcutKeysMeasuredSize = DrawingHelper.MeasureString(g, shortcutKeyText, barDefaultFont, stringFormat);
							}

							// The height computed is guaranteed to accomdate images that are default size or smaller
							size = new Size(
																menuDefaultColumnWidth +
																menuTextMarginHorizontal +
																measuredSize.Width +
																(shortcutKeysMeasuredSize.Width > 0 ? 3 * menuTextMarginHorizontal + shortcutKeysMeasuredSize.Width : menuTextMarginHorizontal) +
																(menuDefaultColumnWidth - menuDefaultColumnSeparatorGap),
																menuTextMarginVertical + measuredSize.Height + menuTextMarginVertical);
							// The extra check column is added before the cap, so the maximum still
							// holds.
							if (DoesBarControlRenderDiscreteMenuCheckIcons(barControl)) size.Width += menuDefaultColumnWidth;
							// The cap scales with DPI. For example, 400 at 100% becomes 600 at
							// 150%.
							size.Width = Math.Min(menuDefaultMaximumWidth, size.Width);
						}
						else
						{
							// Draw normally. Notice that we need to *always* use the ToolBar margin around the image even when
							//   it isn't drawn.  This is done because the system would not always represent the same horizontal
							//   distance between tool bar buttons with differently sized command images.

							string text = (link.ShouldDisplayText() ? link.GetText() : null);
							// Image size is scaled to DPI the same way as the margins, so both
							// stay in proportion.
							Size imageSize = DpiHelper.ScaleSize(link.ShouldDisplayImage() ? link.GetImageSize() : new Size(0, 0), dpScaleFactor);
							Size textSize = ((String.IsNullOrEmpty(text) == true) ? new Size(0, 0) : DrawingHelper.MeasureString(g, text, barDefaultFont, stringFormat));

							if (barControl.DisplayOrientation == Orientation.Horizontal)
							{
								// Horizontal orientation (image left of text)
								if ((imageSize.Width > 0) && (imageSize.Height > 0))
								{
									// Image beside text: the margins sum along the bar, and the
									// height is whichever of the image or the text is taller.
									if (textSize.IsEmpty == false)
										size = new Size(imageSize.Width + 2 * toolBarImageMargin + textSize.Width + toolBarTextMarginHorizontal, Math.Max(imageSize.Height + 2 * toolBarImageMargin, textSize.Height + 2 * toolBarTextMarginVertical));
									else
										size = new Size(imageSize.Width + 2 * toolBarImageMargin, imageSize.Height + 2 * toolBarImageMargin);
								}
								else if (textSize.IsEmpty == false)
									size = new Size(textSize.Width + 2 * toolBarTextMarginHorizontal, textSize.Height + 2 * toolBarTextMarginVertical);
								else
									size = DpiHelper.ScaleSize(new Size(20, 20), dpScaleFactor);
							}
							else
							{
								// Vertical orientation (image over text)
								if ((imageSize.Width > 0) && (imageSize.Height > 0))
								{
									if (textSize.IsEmpty == false)
										size = new Size(Math.Max(imageSize.Width + 2 * toolBarImageMargin, textSize.Height + 2 * toolBarTextMarginVertical), imageSize.Width + 2 * toolBarImageMargin + textSize.Width + toolBarTextMarginHorizontal);
									else
										size = new Size(imageSize.Width + 2 * toolBarImageMargin, imageSize.Height + 2 * toolBarImageMargin);
								}
								else if (textSize.IsEmpty == false)
									size = new Size(textSize.Height + 2 * toolBarTextMarginVertical, textSize.Width + 2 * toolBarTextMarginHorizontal);
								else
									size = DpiHelper.ScaleSize(new Size(20, 20), dpScaleFactor);
							}

							// A split button always reserves room for its popup part, whatever its
							// display style.
							if (link is BarSplitButtonLink)
							{
								// Add padding for split button popup button
								size.Width += DpiHelper.ScaleInt32(ToolBarSplitButtonPopupExtent, dpScaleFactor);
							}
							else if ((link is BarPopupButtonLink) || (link is BarExpanderButtonLink))
							{
								if (barControlDisplayStyle == BarControlDisplayStyle.ToolBar)
								{
									// Add padding for arrow on popup button
									if (this.ShouldDisplayDropDownArrow(link))
										size.Width += toolBarTextMarginHorizontal + DpiHelper.ScaleInt32(PopupArrowSize.Width, dpScaleFactor);
								}
								else
								{
									// On non-tool-bar styles the dropdown grows along the bar's
									// own direction.
									if (barControl.DisplayOrientation == Orientation.Horizontal)
										size.Width += 2 * toolBarTextMarginHorizontal; // Dropdown button renders larger
									else
										size.Height += 2 * toolBarTextMarginHorizontal; // Dropdown button renders larger
								}
							}
						}
					}
				}
				else
				{
					BarLabelLink labelLink = link as BarLabelLink;
					if (labelLink != null)
					{
						using (StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.None, false, false))
						{
							if (barControlDisplayStyle.IsPopupMenu())
							{
								// We don't measure the image size because every image is resized to define the column with

								Size measuredSize = DrawingHelper.MeasureString(g, labelLink.GetText(), barDefaultFont, stringFormat);

								// The height computed is guaranteed to accomdate images that are default size or smaller
								size = new Size(menuDefaultColumnWidth + menuTextMarginHorizontal + measuredSize.Width + (menuDefaultColumnWidth - menuDefaultColumnSeparatorGap),
																menuTextMarginVertical + measuredSize.Height + menuTextMarginVertical);
								// Labels in menus have no shortcut column but share the same
								// maximum width.
								size.Width = Math.Min(menuDefaultMaximumWidth, size.Width);
							}
							else
							{
								string text = labelLink.GetText();
								// Labels always ask for their image size, unlike buttons, which
								// check ShouldDisplayImage.
								Size imageSize = DpiHelper.ScaleSize(labelLink.GetImageSize(), dpScaleFactor);
								Size textSize = ((String.IsNullOrEmpty(text) == true) ? new Size(0, 0) : DrawingHelper.MeasureString(g, text, barDefaultFont, stringFormat));

								if (barControl.DisplayOrientation == Orientation.Horizontal)
								{
									// Horizontal orientation (image left of text)
									if ((imageSize.Width > 0) && (imageSize.Height > 0))
									{
										if (textSize.IsEmpty == false)
											size = new Size(imageSize.Width + 2 * toolBarImageMargin + textSize.Width + toolBarTextMarginHorizontal, Math.Max(imageSize.Height + 2 * toolBarImageMargin, textSize.Height + 2 * toolBarTextMarginVertical));
										else
											size = new Size(imageSize.Width + 2 * toolBarImageMargin, imageSize.Height + 2 * toolBarImageMargin);
									}
									else if (textSize.IsEmpty == false)
										size = new Size(textSize.Width + 2 * toolBarTextMarginHorizontal, textSize.Height + 2 * toolBarTextMarginVertical);
									else
										size = DpiHelper.ScaleSize(new Size(20, 20), dpScaleFactor);
								}
								else
								{
									// Vertical orientation (image over text)
									if ((imageSize.Width > 0) && (imageSize.Height > 0))
									{
										if (textSize.IsEmpty == false)
											size = new Size(Math.Max(imageSize.Width + 2 * toolBarImageMargin, textSize.Height + 2 * toolBarTextMarginVertical), imageSize.Width + 2 * toolBarImageMargin + textSize.Width + toolBarTextMarginHorizontal);
										else
											size = new Size(imageSize.Width + 2 * toolBarImageMargin, imageSize.Height + 2 * toolBarImageMargin);
									}
									else if (textSize.IsEmpty == false)
										size = new Size(textSize.Height + 2 * toolBarTextMarginVertical, textSize.Width + 2 * toolBarTextMarginHorizontal);
									else
										size = DpiHelper.ScaleSize(new Size(20, 20), dpScaleFactor);
								}
							}
						}
					}
					else
					{
						BarCustomControlLink customControlLink = link as BarCustomControlLink;
						if (customControlLink != null)
						{
							using (StringFormat stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.None, false, false))
							{
								string linkText = link.GetText();
								Size textSize = ((String.IsNullOrEmpty(linkText) == true) ? new Size(0, 0) : DrawingHelper.MeasureString(g, linkText, barDefaultFont, stringFormat));
								if (barControlDisplayStyle.IsPopupMenu())
								{
									int width = menuDefaultColumnWidth +
										menuTextMarginHorizontal +
										Math.Max(textSize.Width + menuTextMarginHorizontal + DpiHelper.ScaleInt32(50, dpScaleFactor),
										((BarCustomControlCommand)customControlLink.CommandCore).Width) +
										(menuDefaultColumnWidth - menuDefaultColumnSeparatorGap);
									width = Math.Min(menuDefaultMaximumWidth, width);

									// The row is never shorter than the hosted control itself.
									size = new Size(width, Math.Max(menuTextMarginVertical + textSize.Height + menuTextMarginVertical, customControlLink.Control.Height));
								}
								else
								{
									// On bars the command width is scaled to DPI, and the height
									// again covers at least the control's height.
									size = new Size(DpiHelper.ScaleInt32(((BarCustomControlCommand)customControlLink.CommandCore).Width, dpScaleFactor), Math.Max(toolBarTextMarginVertical + textSize.Height + toolBarTextMarginVertical, customControlLink.Control.Height));
								}
							}
						}
					}
				}

			}

			return size;
		}

		/// <summary>Gets the height of the title bar for a <see cref="DockableToolBar"/>.</summary>
		/// <param name="g">The <see cref="Graphics"/> surface on which to draw.</param>
		/// <param name="toolBar">The <see cref="DockableToolBar"/> for which to draw the title bar.</param>
		/// <returns>The height of the title bar.</returns>
		public override int MeasureDockableToolBarFloatingTitleBarHeight(Graphics g, DockableToolBar toolBar)
		{
			// DPI-aware
			SizeF dpiScaleFactor = toolBar.DpiScaleFactor;
			QuaneniaSoftware.UI.WinForms.Drawing.Padding dockableToolBarFloatingTitleBarPadding = DpiHelper.ScalePadding(this.DockableToolBarFloatingTitleBarPadding, dpiScaleFactor);

			using (Font barDefaultFont = DpiHelper.AutoScaleFont(this.BarDefaultFont, dpiScaleFactor))
				return dockableToolBarFloatingTitleBarPadding.Vertical + barDefaultFont.Height;
		}

		/// <summary>Gets and sets the default <see cref="BackgroundFill"/> for a menu Add/Remove Buttons column.</summary>
		/// <value>The default <see cref="BackgroundFill"/> for the Add/Remove Buttons column.</value>
		[Description("The default BackgroundFill for a menu Add/Remove Buttons column.")]
		[Category("Appearance")]
		public BackgroundFill MenuDefaultAddRemoveButtonsColumnBackgroundFill
		{
			get => this.defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill;
			set
			{
				// Null is rejected, so after construction the fill is never null through this
				// setter.
				if (value == null) throw new ArgumentNullException();
				// This is a reference comparison. Assigning the same instance neither rewires
				// handlers nor raises the change event.
				if (this.defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill != value)
				{
					// The old fill is unhooked first so its later edits no longer notify this
					// renderer. Only the current fill stays subscribed.
					if (this.defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill != null) this.defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill.PropertyChanged -= this.OnRendererPropertyChanged;
					this.defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill = value;
					if (this.defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill != null) this.defaultMenuDefaultAddRemoveButtonsColumnBackgroundFill.PropertyChanged += this.OnRendererPropertyChanged;

					// Edits inside the fill, and replacing it, both end up raising a property
					// change on the renderer.
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Reset the <see cref="MenuDefaultAddRemoveButtonsColumnBackgroundFill"/> property to its default value.</summary>
		public virtual void ResetMenuDefaultAddRemoveButtonsColumnBackgroundFill() => this.MenuDefaultAddRemoveButtonsColumnBackgroundFill = this.CreateDefaultMenuDefaultAddRemoveButtonsColumnBackgroundFill();

		/// <summary>Gets a value indicating if the <see cref="MenuDefaultAddRemoveButtonsColumnBackgroundFill"/> property should be serialized.</summary>
		/// <returns>true if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultAddRemoveButtonsColumnBackgroundFill() => (this.MenuDefaultAddRemoveButtonsColumnBackgroundFill == null) || (!this.MenuDefaultAddRemoveButtonsColumnBackgroundFill.Equals(this.CreateDefaultMenuDefaultAddRemoveButtonsColumnBackgroundFill()));

		/// <summary>Gets and sets the default <see cref="BackgroundFill"/> for a menu.</summary>
		/// <value>The <see cref="BackgroundFill"/> for a menu.</value>
		[Description("The default BackgroundFill for a menu.")]
		[Category("Appearance")]
		public BackgroundFill MenuDefaultBackgroundFill
		{
			get => this.defaultMenuDefaultBackgroundFill;
			set
			{
				if (value == null) throw new ArgumentNullException();
				if (this.defaultMenuDefaultBackgroundFill != value)
				{
					// Same ownership rule as the Add/Remove column fill: only the current fill is
					// subscribed.
					if (this.defaultMenuDefaultBackgroundFill != null) this.defaultMenuDefaultBackgroundFill.PropertyChanged -= this.OnRendererPropertyChanged;
					this.defaultMenuDefaultBackgroundFill = value;
					if (this.defaultMenuDefaultBackgroundFill != null) this.defaultMenuDefaultBackgroundFill.PropertyChanged += this.OnRendererPropertyChanged;

					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>Reset the <see cref="MenuDefaultBackgroundFill"/> property to its default value.</summary>
		public virtual void ResetMenuDefaultBackgroundFill() => this.MenuDefaultBackgroundFill = this.CreateDefaultMenuDefaultBackgroundFill();

		/// <summary>Gets a value indicating if the <see cref="MenuDefaultBackgroundFill"/> property should be serialized.</summary>
		/// <returns>true if the property should be serialized; otherwise, false.</returns>
		public virtual bool ShouldSerializeMenuDefaultBackgroundFill() => (this.MenuDefaultBackgroundFill == null) || (!this.MenuDefaultBackgroundFill.Equals(this.CreateDefaultMenuDefaultBackgroundFill()));
	}
}
