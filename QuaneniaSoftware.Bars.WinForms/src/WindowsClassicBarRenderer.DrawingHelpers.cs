using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// Provides an implementation of <see cref="BarRenderer"/> that draws bars in the style of the Microsoft Windows Classic.
	/// </summary>
	public partial class WindowsClassicBarRenderer : BarRenderer {

		/// <summary>
		/// Draws the border for the specified command link.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains event data.</param>
		/// <param name="bounds">The bounds of the command link.</param>
		/// <param name="link">The <see cref="BarCommandLink"/> to draw the border within.</param>
		/// <param name="drawState">The draw state of the element being drawn.</param>
		/// <param name="imageLeft">The left edge of the area that follows the content of the command link.</param>
		private void DrawCommandLinkBorder(PaintEventArgs e, Rectangle bounds, BarCommandLink link, UIElementDrawState drawState, int imageLeft) {
			//
			// Invisible buttons have no borders
			//
			if ((bounds.Width <= 0) || (bounds.Height <= 0)) return;

			IBarControl barControl = link.BarControl;
			bool isRightToLeft = barControl.IsRightToLeft;

			// Resolve the SplitButtonPopupExtent as DPI-aware value.
			int splitButtonPopupExtent = link.ScaleLogicalValue(this.ToolBarSplitButtonPopupExtent);

			//
			// Draw the border
			//
			bool isEnabled = (((drawState & UIElementDrawState.Disabled) != UIElementDrawState.Disabled));
			bool isExpanded = ((drawState & UIElementDrawState.Expanded) == UIElementDrawState.Expanded);
			bool isHot = ((drawState & UIElementDrawState.Hot) == UIElementDrawState.Hot);
			bool isPressed = ((drawState & UIElementDrawState.Pressed) == UIElementDrawState.Pressed);
			bool isChecked = ((drawState & UIElementDrawState.Checked) == UIElementDrawState.Checked);

			// The area after the content runs from imageLeft to the right edge of the link. In
			// right-to-left layouts it is mirrored, so its right edge lands the same distance from
			// bounds.Left as imageLeft is from it in left-to-right.
			Rectangle imageBounds = new Rectangle(imageLeft, bounds.Top, bounds.Right - imageLeft, bounds.Height);
			if (isRightToLeft) imageBounds.X = bounds.Right - (imageLeft - bounds.Left) - imageBounds.Width;

			if (barControl.InCustomizeMode) {
				if (barControl.DisplayStyle.IsPopupMenu()) {
					//
					// Selected bar popup box
					//
					if (link.HasActivePopup) MenuDefaultCommandLinkHotBorder.Draw(e.Graphics, bounds);
				}
				else {
					//
					// Selected toolbar button
					//
					if (link.HasActivePopup) ToolBarDefaultCommandLinkSelectedBorder.Draw(e.Graphics, bounds);
				}

			}
			//
			// When not in design mode...
			//
			else {
				if (barControl.DisplayStyle.IsPopupMenu()) {
					#region Menu

					//
					// Mouse hover or keyboard selection
					//
					if ((isExpanded || (isEnabled && isHot) || (link.HasActivePopup && (barControl.ScreenBounds.Contains(Control.MousePosition) == false)))) {
						MenuDefaultCommandLinkHotBorder.Draw(e.Graphics, bounds);

						//
						// Add a border for BarTextBoxLink
						//
						if (link is BarTextBoxLink) MenuDefaultCommandLinkHotBorder.Draw(e.Graphics, imageBounds, Sides.Left);

					}
					#endregion
				}
				else {
					#region Toolbar

					//
					// Pressed/checked toolbar button
					//
					if (link.HasActivePopup) {
						ToolBarDefaultCommandLinkSelectedBorder.Draw(e.Graphics, bounds);
					}
					else {
						//
						// Active buttons
						//
						if (
							(isEnabled)
							&&
							(
								((isHot && isPressed))
								||
								(isHot && isChecked)
								||
								(isPressed && isChecked))
						) {
							SimpleBorder workingHotPressedBorder = ToolBarDefaultCommandLinkHotPressedBorder;

							//
							// Special handling
							//
							if (isChecked) {
								// If the hot-pressed fill is a solid colour equal to the border
								// colour, a checked button would lose its outline, so the checked
								// border is used instead. Fills of other types never trigger the
								// swap.
								SolidColorBackgroundFill workingHotPressedFill = ToolBarDefaultCommandLinkHotPressedBackgroundFill as SolidColorBackgroundFill;
								if ((workingHotPressedFill != null) && ((workingHotPressedBorder.Color == workingHotPressedFill.Color))) {
									workingHotPressedBorder = ToolBarDefaultCommandLinkCheckedBorder;
								}
							}

							workingHotPressedBorder.Draw(e.Graphics, bounds);

							if (link is BarSplitButtonLink) {
								// For a split button, a one-pixel divider is drawn at the popup
								// part's edge, splitButtonPopupExtent plus one pixel in from the
								// right, or from the left in right-to-left layouts.
								ToolBarDefaultCommandLinkHotPressedBorder.Draw(e.Graphics, new Rectangle((isRightToLeft ? bounds.Left + splitButtonPopupExtent + 1 : bounds.Right - splitButtonPopupExtent - 1), bounds.Top, 1, bounds.Height), Sides.Left);
							}
						}
						else {
							//
							// Hot buttons
							//
							if ((isExpanded && (!link.HasActivePopup))
								||
								(isEnabled && (isHot || isPressed))
							) {
								SolidColorBackgroundFill workingHotFill;
								SimpleBorder workingHotBorder = ToolBarDefaultCommandLinkHotBorder;

								//
								// Special handling
								//
								if (isChecked) {
									// This is the same swap as for hot-pressed: a checked hot
									// button whose border colour matches its solid fill gets the
									// checked border so that it stays visible.
									workingHotFill = ToolBarDefaultCommandLinkHotBackgroundFill as SolidColorBackgroundFill;
									if ((workingHotFill != null) && ((workingHotBorder.Color == workingHotFill.Color))) {
										workingHotBorder = ToolBarDefaultCommandLinkCheckedBorder;
									}
								}

								workingHotBorder.Draw(e.Graphics, bounds);

								if (link is BarSplitButtonLink) {
									ToolBarDefaultCommandLinkHotBorder.Draw(e.Graphics, new Rectangle((isRightToLeft ? bounds.Left + splitButtonPopupExtent + 1 : bounds.Right - splitButtonPopupExtent - 1), bounds.Top, 1, bounds.Height), Sides.Left);
								}
							}
							else {
								//
								// Checked button (over which the mouse isn't passing)
								//
								if (isChecked) {
									ToolBarDefaultCommandLinkCheckedBorder.Draw(e.Graphics, bounds);

									if (link is BarSplitButtonLink) {
										ToolBarDefaultCommandLinkCheckedBorder.Draw(e.Graphics, new Rectangle((isRightToLeft ? bounds.Left + splitButtonPopupExtent + 1 : bounds.Right - splitButtonPopupExtent - 1), bounds.Top, 1, bounds.Height), Sides.Left);
									}
								}
							}
						}
					}
					#endregion
				}
			}
		}
		
		/// <summary>
		/// Draws the bitmap image and text for the specified command link.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains event data.</param>
		/// <param name="bounds">The bounds of the command link.</param>
		/// <param name="link">The <see cref="BarCommandLink"/> whose content to draw.</param>
		/// <param name="drawState">The draw state of the element being drawn.</param>
		/// <param name="image">The image to draw.</param>
		/// <param name="text">The text to draw.</param>
		/// <param name="draw">A value indicating whether to draw the content, or simply return the right edge of the content.</param>
		/// <returns>The right edge of the content, where a child control may start.</returns>
		/// <remarks>When <paramref name="draw"/> is false, rendering does not occur; only the position is returned.</remarks>
		private int DrawCommandLinkContent(PaintEventArgs e, Rectangle bounds, BarCommandLink link, UIElementDrawState drawState, Image image, string text, bool draw) {
			var barControl = link.BarControl;

			// Get the DPI scale factor.
			var dpiScaleFactor = link.DpiScaleFactor;

			// Resolve the sizes as DPI-aware values.
			var popupArrowSize = DpiHelper.ScaleSize(this.PopupArrowSize, dpiScaleFactor);
			int columnWidth = DpiHelper.ScaleInt32(this.MenuDefaultColumnWidth, dpiScaleFactor);
			int checkIconMargin = DpiHelper.ScaleInt32(4, dpiScaleFactor);
			int splitButtonPopupExtent = DpiHelper.ScaleInt32(this.MenuSplitButtonPopupExtent, dpiScaleFactor);
			int menuTextMarginHorizontal = DpiHelper.ScaleInt32(this.MenuTextMarginHorizontal, dpiScaleFactor);
			int separatorSpace = 1;
			int toolBarImageMargin = DpiHelper.ScaleInt32(this.ToolBarImageMargin, dpiScaleFactor);
			int toolBarSplitButtonPopupExtent = DpiHelper.ScaleInt32(this.ToolBarSplitButtonPopupExtent, dpiScaleFactor);
			int toolBarTextMarginHorizontal = DpiHelper.ScaleInt32(this.ToolBarTextMarginHorizontal, dpiScaleFactor);

			// Initialize values.
			bool isRightToLeft = barControl != null ? barControl.IsRightToLeft : false;
			bool inCustomizeMode = barControl != null ? barControl.InCustomizeMode : false;
			bool isEnabled = (((drawState & UIElementDrawState.Disabled) != UIElementDrawState.Disabled));
			bool isExpanded = ((drawState & UIElementDrawState.Expanded) == UIElementDrawState.Expanded);
			bool isHot = ((drawState & UIElementDrawState.Hot) == UIElementDrawState.Hot);
			bool isPressed = ((drawState & UIElementDrawState.Pressed) == UIElementDrawState.Pressed);
			bool isChecked = ((drawState & UIElementDrawState.Checked) == UIElementDrawState.Checked);
			Orientation displayOrientation = barControl != null ? (Orientation)barControl.DisplayOrientation : Orientation.Horizontal;
			BarControlDisplayStyle displayStyle = barControl != null ? barControl.DisplayStyle : link.BarControlDisplayStyleResolved;
			bool isMenuBar = barControl is MenuBar;
			bool isOverMouse = ((barControl != null) && (barControl.ScreenBounds.Contains(Control.MousePosition)));
			// Like the lines above, this guards barControl against null. The
			// flag decides whether the check column is drawn as a discrete glyph and whether the
			// content bounds are shifted by one column width.
			bool drawCheckOrMark = ((barControl != null) && barControl.DisplayStyle.IsPopupMenu() && this.DoesBarControlRenderDiscreteMenuCheckIcons(barControl));

			//
			// Draw image-related values (for menus)
			//
			if (draw) {
				DrawCommandLink(e, bounds, link, drawState);

				if (isChecked && displayStyle.IsPopupMenu()) {
					//
					// Get variables
					//
					Rectangle checkIconBounds = new Rectangle(bounds.Left + 1, bounds.Top + 1, columnWidth - 4, bounds.Height - 2);
					if (isRightToLeft) checkIconBounds.X = (bounds.Right - 1) - checkIconBounds.Width;
					// When there is no image, or discrete check icons are wanted, a glyph is drawn
					// instead of leaving the item's image to show the checked state.
					bool renderAsSafeImage = ((image == null) || (drawCheckOrMark));

					Color backColor = this.ColorScheme.MenuCheckIconBack;
					// An empty MenuCheckIconBack colour sends drawing to the etched-cell path
					// below, even when a glyph is wanted.
					if ((renderAsSafeImage) && (backColor.IsEmpty == false)) {
						Color foreColor = this.ColorScheme.MenuCheckIconGlyph;
						if (isEnabled == false) {
							backColor = this.ColorScheme.MenuCheckIconDisabledBack;
							foreColor = this.ColorScheme.MenuCheckIconDisabledGlyph;
						}
						else if (isHot) {
							backColor = this.ColorScheme.MenuCheckIconHotBack;
							foreColor = this.ColorScheme.MenuCheckIconHotGlyph;
						}

						var glyphSize = DpiHelper.ScaleSize(new Size(18, 18), dpiScaleFactor);
						// The glyph is 18 by 18 logical pixels, scaled for DPI, and centred in the
						// check cell. For example, at 1.5x the glyph is 27 pixels, and in a 20 by
						// 21 cell it starts at (-3,-3) relative to the cell, so it may spill past
						// the cell.
						Rectangle imageBounds = new Rectangle(checkIconBounds.Left + (checkIconBounds.Width - glyphSize.Width) / 2, checkIconBounds.Top + (checkIconBounds.Height - glyphSize.Height) / 2, glyphSize.Width, glyphSize.Height);

						if (backColor.IsEmpty == false) {
							SolidColorBackgroundFill.Draw(e.Graphics, imageBounds, backColor);
						}

						if (drawCheckOrMark) {
							SimpleBorder.Draw(e.Graphics, imageBounds, SimpleBorderStyle.Etched, foreColor);
						}

						if (foreColor.IsEmpty == false) {
							DrawCheckOrMarkIcon(e.Graphics, imageBounds, foreColor, dpiScaleFactor);
						}
					}
					else {
						//
						// Apply etching
						//
						if (isEnabled) {
							if (isHot) {
								MenuDefaultCommandLinkHotPressedBackgroundFill.Draw(e.Graphics, checkIconBounds);
							}
							else {
								MenuDefaultCommandLinkCheckedBackgroundFill.Draw(e.Graphics, checkIconBounds);
							}
						}

						MenuDefaultCommandLinkCheckedBorder.Draw(e.Graphics, checkIconBounds);

						if (renderAsSafeImage) {
							Color glyphColor = (isEnabled ?
								DrawingHelper.ResolveFirstNonEmptyColor((isHot ? this.ColorScheme.MenuCheckIconHotGlyph : this.ColorScheme.MenuCheckIconGlyph), BarDefaultForeColor) :
								DrawingHelper.ResolveFirstNonEmptyColor(this.ColorScheme.MenuCheckIconDisabledGlyph, BarDefaultDisabledForeColor));
							DrawCheckOrMarkIcon(e.Graphics, checkIconBounds, glyphColor, dpiScaleFactor);
						}
					}
				}
			}

			// Apply the icon bounds adjustment.
			if (drawCheckOrMark) {
				// The bounds are narrowed by one column so that the image, text and arrows are
				// laid out after the check column. In right-to-left layouts the column sits on the
				// right, so only the width shrinks and X stays put.
				if (isRightToLeft == false) bounds.X += columnWidth;
				bounds.Width -= columnWidth;
			}

			//
			// Draw the image
			//
			if (draw) {
				if (image != null) {
					// Get image metrics.
					// Include icon margins when initializing.
					Size imageSize = DpiHelper.GetScaledImageSize(image, dpiScaleFactor);
					Rectangle imageBounds;

					if (displayStyle.IsPopupMenu()) {
						// In menus the image is centred in the first column, two pixels narrower
						// than the column. On toolbars the image gets a margin on each side, and
						// in vertical bars popup links still lay out horizontally.
						imageBounds = new Rectangle(bounds.Left, bounds.Top, columnWidth - 2, bounds.Height);
					}
					else if ((displayOrientation == Orientation.Horizontal) || (link is IBarPopupCommandLink)) {
						imageBounds = new Rectangle(bounds.Left, bounds.Top, imageSize.Width + (2 * toolBarImageMargin), bounds.Height);
					}
					else {
						imageBounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width, imageSize.Height + (2 * toolBarImageMargin));
					}

					// Include right-to-left in image left.
					int imageLeft = bounds.Left + (imageBounds.Width - imageSize.Width) / 2;

					if (isRightToLeft) {
						// Mirror the image left coordinate within image bounds.
						imageLeft = (imageLeft - bounds.Left) + bounds.Right - imageBounds.Width;
					}

					// Resolve image top coordinate.
					var imageTop = bounds.Top;

					// Vertical toolbar text sits below the image, so the image is pinned to the
					// top margin and not centred vertically.
					if (((text != null) && (displayOrientation == Orientation.Vertical))) {
						// Add image top margin value.
						imageTop += toolBarImageMargin;
					}
					else {
						// Add image partial top margin value.
						imageTop += (imageBounds.Height - imageSize.Height) / 2;
					}

					//
					// Render non-disabled image
					//
					if (isEnabled) {
						DrawingHelper.DrawImage(e.Graphics, image, imageLeft, imageTop, imageSize.Width, imageSize.Height, 1, RotateFlipType.RotateNoneFlipNone);
					}

					//
					// Render disabled image
					//
					else {
						// Grayscale matrix for disabled images: each output channel takes 0.30 of
						// red, 0.59 of green and 0.11 of blue, so all three channels carry the
						// same luminance, and alpha is halved. For example, a pure red pixel
						// (255,0,0,255) becomes about (77,77,77,128).
						float[][] ptsArray ={
										new float[] {0.30f, 0.30f, 0.30f, 0, 0},
										new float[] {0.59f, 0.59f, 0.59f, 0, 0},
										new float[] {0.11f, 0.11f, 0.11f, 0, 0},
										new float[] {0, 0, 0, 0.50f, 0},
										new float[] {0, 0, 0, 0, 1},
									};

						ColorMatrix imageColorMatrix = new ColorMatrix(ptsArray);
						ImageAttributes imageAttributes = new ImageAttributes();
						imageAttributes.SetColorMatrix(imageColorMatrix);
						// This overload scales the full source rectangle into the DPI-scaled
						// destination, so the greyed image comes out the same size as the enabled
						// image drawn above.
						e.Graphics.DrawImage(image, new Rectangle(imageLeft, imageTop, imageSize.Width, imageSize.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
					}
				}
				else if ((link.Tag is BarCustomControlLink) && (displayStyle == BarControlDisplayStyle.AddRemoveButtonsPopupMenu)) {
					// The options outline is drawn only for these colour schemes. Other scheme
					// types draw nothing for customize entries that have no image.
					switch (this.ColorScheme.ColorSchemeType) {
						case WindowsColorSchemeType.Explorer:
						case WindowsColorSchemeType.StandardXP:
						case WindowsColorSchemeType.Olive15:
							Rectangle optionsInnerBounds = new Rectangle(bounds.Left + 4, bounds.Top + 4, columnWidth - 10, bounds.Height - 8);
							// The outline is mirrored to the right edge, keeping the same
							// four-pixel inset from that side.
							if (isRightToLeft) optionsInnerBounds.X = (optionsInnerBounds.X - bounds.Left) + bounds.Right - (columnWidth - 10);

							if (isHot) {
								// On hover, the pressed-colour frame is drawn one pixel down and
								// right, then the dark frame one pixel up and left of the original
								// position, which gives a raised two-tone edge.
								optionsInnerBounds.Offset(1, 1);
								SimpleBorder.Draw(e.Graphics, optionsInnerBounds, SimpleBorderStyle.Single, base.ColorScheme.BarButtonPressedBack);

								optionsInnerBounds.Offset(-2, -2);
								SimpleBorder.Draw(e.Graphics, optionsInnerBounds, SimpleBorderStyle.Single, base.ColorScheme.GetKnownColor(KnownColor.ControlDark));
							}
							else {
								SimpleBorder.Draw(e.Graphics, optionsInnerBounds, SimpleBorderStyle.Single, base.ColorScheme.GetKnownColor(KnownColor.ControlDark));
							}
							break;
					}
				}
			}
			#region Text

			//
			// Resolve text color
			//
			Color textColor = (!isEnabled ? BarDefaultDisabledForeColor :
				((!isMenuBar) || (isHot || isPressed || isExpanded || isChecked) || link.HasActivePopup) ?
				BarDefaultForeColor : BarDefaultAlternateForeColor);
			Color barDefaultForeColor = isEnabled ? BarDefaultForeColor : BarDefaultDisabledForeColor;

			Font barDefaultFont = DpiHelper.AutoScaleFont(BarDefaultFont, dpiScaleFactor);

			try {
				//
				// Calculate where the content ends
				//
				int imageRight = bounds.Left + (displayStyle.IsPopupMenu() ? (columnWidth + menuTextMarginHorizontal) : 0);

				if (text != null) {
					//
					// Get variables
					//
					StringAlignment stringAlign = (isRightToLeft ? StringAlignment.Far : StringAlignment.Near);
					Rectangle textBounds;
					if (displayStyle.IsPopupMenu()) {
						// Menu text starts after the column and text margin, or in right-to-left
						// layouts after the column minus the check margin. The width subtracts
						// both insets, so text cannot run into the check area or the shortcut
						// edge.
						textBounds = new Rectangle(bounds.Left + (isRightToLeft ? columnWidth - checkIconMargin : columnWidth + menuTextMarginHorizontal), bounds.Top, (bounds.Right - (columnWidth - checkIconMargin)) - (bounds.Left + columnWidth + menuTextMarginHorizontal), bounds.Height);
					}
					else if (image != null) {
						// Resolve the image size as DPI-aware value.
						var imageSizeScaled = DpiHelper.GetScaledImageSize(image, dpiScaleFactor);

						if (displayOrientation == Orientation.Horizontal) {
							// For horizontal toolbars the image box width is taken off the text
							// width. In right-to-left layouts the image is on the right, so the
							// text stays at the left edge.
							textBounds = new Rectangle(bounds.Left + (isRightToLeft ? 0 : imageSizeScaled.Width + (2 * toolBarImageMargin)), bounds.Top, bounds.Width - (imageSizeScaled.Width + (2 * toolBarImageMargin)), bounds.Height);
						}
						else {
							textBounds = new Rectangle(bounds.Left, bounds.Top + imageSizeScaled.Height + (2 * toolBarImageMargin), bounds.Width, bounds.Height - (imageSizeScaled.Height + (2 * toolBarImageMargin)));
						}


						//
						// For split buttons, shorten the available space
						//
						if ((displayStyle == BarControlDisplayStyle.ToolBar) && (link is BarSplitButtonLink)) {
							textBounds.Width -= toolBarSplitButtonPopupExtent;
						}
						else if ((displayStyle == BarControlDisplayStyle.ToolBar) && (this.ShouldDisplayDropDownArrow(link))) {
							textBounds.Width -= toolBarTextMarginHorizontal + popupArrowSize.Width;
						}
					}
					else {
						textBounds = bounds;
						// Text-only toolbar buttons centre their text in the bounds that remain
						// after the arrow or split-part area is removed.
						stringAlign = StringAlignment.Center;

						//
						// Menus use a different approach for splitbuttons because of its rendering incompatibility with toolbars
						//
						if ((displayStyle == BarControlDisplayStyle.ToolBar) && (link is BarSplitButtonLink)) {
							if (isRightToLeft) {
								// In right-to-left layouts the split part is on the left, so the
								// text area is also moved right by the same amount taken from its
								// width.
								textBounds.X += toolBarSplitButtonPopupExtent;
							}
							textBounds.Width -= toolBarSplitButtonPopupExtent;
						}
						else if ((displayStyle == BarControlDisplayStyle.ToolBar) && (this.ShouldDisplayDropDownArrow(link))) {
							if (isRightToLeft) {
								textBounds.X += toolBarTextMarginHorizontal + popupArrowSize.Width;
							}
							textBounds.Width -= toolBarTextMarginHorizontal + popupArrowSize.Width;
						}
					}

					//
					// Draw the text
					//
					// Menu texts such as file paths lose their middle, other texts their end.
					StringTrimming textTrimming = (displayStyle.IsPopupMenu() ? StringTrimming.EllipsisPath : StringTrimming.EllipsisCharacter);
					using (var stringFormat = DrawingHelper.GetStringFormat(stringAlign, StringAlignment.Center, textTrimming, false, (displayOrientation == Orientation.Vertical))) {
						// NoClip lets path-ellipsis menu text draw past its layout rectangle, not
						// be cut at the edge.
						if ((textTrimming == StringTrimming.EllipsisPath) && displayStyle.IsPopupMenu()) stringFormat.FormatFlags |= StringFormatFlags.NoClip;
						stringFormat.HotkeyPrefix = HotkeyPrefix.Show;

						int potentialImageRight = textBounds.Left + menuTextMarginHorizontal;

						var size = DrawingHelper.MeasureString(e.Graphics, text, barDefaultFont, stringFormat);
						// The content end is measured from textBounds.Left plus the menu margin,
						// even on toolbars, and the measured width is added without drawing. For
						// example, text at 40 with a margin of 8 and a width of 50 gives 40 + 8 +
						// 50 - 1 = 97.
						imageRight = potentialImageRight + size.Width - 1;

						if (draw) {
							DrawingHelper.DrawString(e.Graphics, text, barDefaultFont, textColor, textBounds, stringFormat);
						}
					}
				}
				#endregion

				//
				// Draw the submenu popup arrow
				//
				if (draw) {
					#region Submenu arrow values

					if (link is BarSplitButtonLink) {
						if (displayStyle.IsPopupMenu()) {
							// Get the popup border bounds.
							Rectangle popupBounds = new Rectangle((isRightToLeft ? bounds.Left : bounds.Right - splitButtonPopupExtent), bounds.Top, splitButtonPopupExtent, bounds.Height);

							// The popup part is highlighted only outside customize mode, when it
							// is enabled and hot, or when its popup is open and the mouse has left
							// the menu. Otherwise a one-pixel divider separates it from the main
							// part.
							if ((inCustomizeMode == false) && ((isEnabled && isHot) || (link.HasActivePopup && (isOverMouse == false)))) {
								MenuDefaultCommandLinkHotPressedBackgroundFill.Draw(e.Graphics, new Rectangle(popupBounds.Left + 2, popupBounds.Top, popupBounds.Width - 2, popupBounds.Height));
								MenuDefaultCommandLinkHotPressedBorder.Draw(e.Graphics, popupBounds, Sides.Left);
							}
							else {
								using (var dividerBrush = new SolidBrush(BarDefaultDisabledForeColor)) {
									var dividerBounds = new Rectangle(isRightToLeft ? bounds.Left + splitButtonPopupExtent : bounds.Right - splitButtonPopupExtent, bounds.Top, separatorSpace, bounds.Height - 1);
									e.Graphics.FillRectangle(dividerBrush, dividerBounds);
								}
							}
							DrawPopupMenuArrowIcon(e.Graphics,
								new Rectangle(popupBounds.Left + 2, popupBounds.Top, popupBounds.Width - 2, popupBounds.Height),
								barDefaultForeColor, isRightToLeft, dpiScaleFactor);
						}
						else {
							int left = (isRightToLeft ? bounds.Left + 2 : bounds.Right - toolBarSplitButtonPopupExtent);
							// The arrow is centred vertically and nudged down by one scaled pixel.
							int top = bounds.Top + (bounds.Height - popupArrowSize.Height) / 2 + DpiHelper.ScaleInt32(1, dpiScaleFactor);

							// Include the command links popup x-value.
							left += (toolBarSplitButtonPopupExtent - popupArrowSize.Width) / 2;
							this.DrawArrowIcon(e.Graphics, left, top, textColor, dpiScaleFactor);
						}
					}
					else if (this.ShouldDisplayDropDownArrow(link)) {
						if (displayStyle.IsPopupMenu()) {
							if (link is BarPopupButtonLink) {
								int left = (isRightToLeft ? bounds.Left + 2 : bounds.Right - splitButtonPopupExtent + 2);
								DrawPopupMenuArrowIcon(e.Graphics, new Rectangle(left, bounds.Top, splitButtonPopupExtent - 2, bounds.Height), barDefaultForeColor, isRightToLeft, dpiScaleFactor);
							}
						}
						else if (displayStyle == BarControlDisplayStyle.ToolBar) {
							// The toolbar drop-down arrow sits one text margin plus one pixel in
							// from the trailing edge.
							int left = (isRightToLeft ? bounds.Left + toolBarTextMarginHorizontal + 1 : bounds.Right - toolBarTextMarginHorizontal - popupArrowSize.Width - 1);
							int top = bounds.Top + (bounds.Height - popupArrowSize.Height) / 2 + DpiHelper.ScaleInt32(1, dpiScaleFactor);
							this.DrawArrowIcon(e.Graphics, left, top, barDefaultForeColor, dpiScaleFactor);
						}
					}
					#endregion

					#region Shortcut

					//
					// Draw the shortcut key value
					//
					if (displayStyle.IsPopupMenu()) {
						string shortcutKeyString = null;

						var barManager = barControl?.BarManager;
						if (barManager != null) {
							// Try to get the keyboard shortcut as docked item.
							shortcutKeyString = link.CommandCore.KeyboardShortcuts.GetApplicableKeyboardShortcutText(barManager);

							// Try to get the keyboard shortcut as floating item.
							if ((shortcutKeyString == null) && (displayStyle == BarControlDisplayStyle.AddRemoveButtonsPopupMenu) && (link.Tag is BarCommandLink customizeCommandLink)) {
								shortcutKeyString = customizeCommandLink.CommandCore.KeyboardShortcuts.GetApplicableKeyboardShortcutText(barManager);
							}
						}

						if (shortcutKeyString != null) {
							using (StringFormat stringFormatRight = DrawingHelper.GetStringFormat(isRightToLeft ? StringAlignment.Near : StringAlignment.Far, StringAlignment.Center, StringTrimming.None, false, false)) {
								// Shortcut text is aligned to the far edge (the near edge in
								// right-to-left layouts), and it stays out of the check column on
								// the mirrored side.
								Rectangle shortcutKeyBounds = new Rectangle(bounds.Left + (isRightToLeft ? columnWidth - checkIconMargin : 0), bounds.Top, bounds.Width - (columnWidth - checkIconMargin), bounds.Height);
								DrawingHelper.DrawString(e.Graphics, shortcutKeyString, barDefaultFont, barDefaultForeColor, shortcutKeyBounds, stringFormatRight);
							}
						}
					}
					#endregion
				}

				// Remove the icon bounds adjustment.
				if (drawCheckOrMark) {
					// This undoes the shift made before the image was drawn, so the border is
					// drawn, and imageRight is passed on, against the full link bounds. Keep this
					// step paired with the earlier adjustment.
					if (isRightToLeft == false) bounds.X -= columnWidth;
					bounds.Width += columnWidth;
				}

				//
				// Draw the border last
				//
				if (draw) {
					// The border is drawn after the background, glyphs and text so that it
					// overlays them. imageRight tells the border where the embedded control area
					// begins, which is used for text box links.
					DrawCommandLinkBorder(e, bounds, link, drawState, imageRight);
				}

				// The right edge of the content is returned even when draw is false. The Arrange
				// methods call with draw false only to learn where the embedded combo box or text
				// box should start.
				return imageRight;
			}
			finally {
				if (barDefaultFont != null) {
					barDefaultFont.Dispose();
				}
			}
		}

		/// <summary>
		/// Draws a small downward arrow icon.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="x">A <see cref="int"/> that specifies the x-coordinate of the icon.</param>
		/// <param name="y">A <see cref="int"/> that specifies the y-coordinate of the icon.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the icon.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the icon.</param>
		private void DrawArrowIcon(Graphics g, int x, int y, Color color, SizeF scaleFactor) {
			Glyphs.SmallDownArrow.Draw(g, new Point(x, y), color, scaleFactor);
		}
		
		/// <summary>
		/// Draws a check or marking icon.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that specifies the bonds of the icon.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the icon.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the icon.</param>
		private void DrawCheckOrMarkIcon(Graphics g, Rectangle bounds, Color color, SizeF scaleFactor) {
			Glyphs.Check.Draw(g, bounds, color, scaleFactor);
		}
		
		/// <summary>
		/// Draws a close icon.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that specifies the bonds of the icon.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the icon.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the icon.</param>
		private void DrawCloseIcon(Graphics g, Rectangle bounds, Color color, SizeF scaleFactor) {
			Glyphs.Close.Draw(g, bounds, color, scaleFactor);
		}
		
		/// <summary>
		/// Draws a extra-large arrow icon.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that specifies the bonds of the icon.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the icon.</param>
		/// <param name="rotate90">Indicates if the drawing context is in a right-to-left locale.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the icon.</param>
		private void DrawExtraLargeArrowIcon(Graphics g, Rectangle bounds, Color color, bool rotate90, SizeF scaleFactor) {
			if (rotate90)
				Glyphs.ExtraLargeLeftArrow.Draw(g, bounds, color, scaleFactor);
			else
				Glyphs.ExtraLargeRightArrow.Draw(g, bounds, color, scaleFactor);
		}


		/// <summary>
		/// Draws the arrow decoration of an options button.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="x">A <see cref="int"/> that specifies the x-coordinate of the arrow.</param>
		/// <param name="y">A <see cref="int"/> that specifies the y-coordinate of the arrow.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the bar control rendering area.</param>
		/// <param name="rotate90">A value indicating whether the decoration is rotated.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the arrow icon.</param>
		internal virtual void DrawOptionsButtonArrowDecoration(Graphics g, int x, int y, Color color, bool rotate90, SizeF scaleFactor) {
			if (rotate90)
				Glyphs.Office2003OptionsLeft.Draw(g, new Point(x, y), color, scaleFactor);
			else
				Glyphs.Office2003OptionsDown.Draw(g, new Point(x, y), color, scaleFactor);
		}


		/// <summary>
		/// Draws the options overflow image used to notify the user of additional options for a command link.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="x">A <see cref="int"/> that specifies the x-coordinate of the icon.</param>
		/// <param name="y">A <see cref="int"/> that specifies the y-coordinate of the icon.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the icon.</param>
		/// <param name="rotate90">A value indicating whether the decoration is rotated.</param>
		/// <param name="isRightToLeft">A value indicating if the drawing context is in a right-to-left locale.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the icon.</param>
		internal void DrawOptionsButtonOverflowDecoration(Graphics g, int x, int y, Color color, bool rotate90, bool isRightToLeft, SizeF scaleFactor) {
			if (rotate90)
				Glyphs.OptionsOverflowDown.Draw(g, new Point(x, y), color, scaleFactor);
			else if (isRightToLeft)
				Glyphs.OptionsOverflowLeft.Draw(g, new Point(x, y), color, scaleFactor);
			else
				Glyphs.OptionsOverflowRight.Draw(g, new Point(x, y), color, scaleFactor);
		}

		
		/// <summary>
		/// Draws a large downward arrow icon.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that specifies the bonds of the icon.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the icon.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the icon.</param>
		private void DrawLargeDownArrowIcon(Graphics g, Rectangle bounds, Color color, SizeF scaleFactor) {
			Glyphs.LargeDownArrow.Draw(g, bounds, color, scaleFactor);
		}
		
		/// <summary>
		/// Draws the minimize MDI form image.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that specifies the bonds of the icon.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the icon.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the icon.</param>
		private void DrawMdiFormMinimizeIcon(Graphics g, Rectangle bounds, Color color, SizeF scaleFactor) {
			Glyphs.MdiMinimize.Draw(g, bounds, color, scaleFactor);
		}


		/// <summary>
		/// Draws the restore MDI form image.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that specifies the bonds of the icon.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the icon.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the icon.</param>
		private void DrawMdiFormRestoreIcon(Graphics g, Rectangle bounds, Color color, SizeF scaleFactor) {
			Glyphs.MdiRestore.Draw(g, bounds, color, scaleFactor);
		}

		
		/// <summary>
		/// Draws a medium-size arrow icon.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that specifies the bonds of the icon.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the icon.</param>
		/// <param name="rotate90">Indicates if the drawing context is in a right-to-left locale.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the arrow icon.</param>
		private void DrawPopupMenuArrowIcon(Graphics g, Rectangle bounds, Color color, bool rotate90, SizeF scaleFactor) {
			if (rotate90)
				Glyphs.MediumLeftArrow.Draw(g, bounds, color, scaleFactor);
			else
				Glyphs.MediumRightArrow.Draw(g, bounds, color, scaleFactor);
		}


		/// <summary>
		/// Draws a medium-size arrow icon.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> that specifies the graphics surface to draw on.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that specifies the bonds of the icon.</param>
		/// <param name="color">A <see cref="Color"/> that specifies the foreground color of the icon.</param>
		/// <param name="rotate90">A value indicating whether the arrow points down instead of up.</param>
		/// <param name="scaleFactor">A <see cref="System.Drawing.SizeF" /> that specifies the DPI scale factor of the arrow icon.</param>
		private void DrawPopupToolArrowIcon(Graphics g, Rectangle bounds, Color color, bool rotate90, SizeF scaleFactor) {
			if (rotate90)
				Glyphs.MediumDownArrow.Draw(g, bounds, color, scaleFactor);
			else
				Glyphs.MediumUpArrow.Draw(g, bounds, color, scaleFactor);
		}

		/// <summary>
		/// A palette change is reported as a property change, so anything listening redraws with
		/// the new colours.
		/// </summary>
		private void WindowsClassicBarRenderer_PaletteChanged(object sender, EventArgs e) {
			OnPropertyChanged(e);
		}
		
		/// <summary>
		/// Arranges the contents of the <see cref="BarComboBoxLink"/> child control.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains event data.</param>
		/// <param name="bounds">The bounds of the command link.</param>
		/// <param name="link">The <see cref="BarComboBoxLink"/> whose child control to arrange.</param>
		public override void ArrangeComboBoxChildControl(PaintEventArgs e, Rectangle bounds, BarComboBoxLink link) {
			bool isRightToLeft = link.IsRightToLeft;
			string text = (((link.BarControlDisplayStyleResolved.IsPopupMenu()) || (link.Command.TextVisibleOnToolBars)) ? link.GetText() : null);

			// Only the measuring pass runs here, with no image, to find where the label ends. The
			// combo box fills the rest, less the drop-down button's width.
			int left = DrawCommandLinkContent(e, bounds, link, link.GetDrawState(), null, text, false);

			//
			// Adjust bounds
			//
			Rectangle buttonBounds = link.GetButtonBounds();
			Rectangle workingBounds = new Rectangle(left, bounds.Top, bounds.Right - left - buttonBounds.Width, bounds.Height);

			//
			// Right-to-left mirroring
			//

			if (isRightToLeft) {
				// The box is mirrored so that its right edge lies the label width in from the
				// right. The extra one-pixel shift is specific to the combo box.
				workingBounds.X = bounds.Right - (left - bounds.Left) - workingBounds.Width - 1;
			}

			//
			// Position the control
			//
			link.Control.Bounds = new Rectangle(workingBounds.Left + 2, workingBounds.Top + (workingBounds.Height - link.Control.Height) / 2, workingBounds.Width - 4, link.Control.Height);
		}

		/// <summary>
		/// Arranges the contents of the <see cref="BarTextBoxLink"/> child control.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains event data.</param>
		/// <param name="bounds">The bounds of the command link.</param>
		/// <param name="link">The <see cref="BarTextBoxLink"/> whose child control to arrange.</param>
		public override void ArrangeTextBoxChildControl(PaintEventArgs e, Rectangle bounds, BarTextBoxLink link) {
			bool isRightToLeft = link.IsRightToLeft;
			string text = (((link.BarControlDisplayStyleResolved.IsPopupMenu()) || (link.Command.TextVisibleOnToolBars)) ? link.GetText() : null);

			// This is the measuring pass, with no image drawn. The text box takes the whole width
			// after the label.
			int left = DrawCommandLinkContent(e, bounds, link, link.GetDrawState(), null, text, false);

			//
			// Correct the text box bounds
			//
			Rectangle workingBounds = new Rectangle(left, bounds.Top, bounds.Right - left, bounds.Height);

			//
			// Right-to-left mirroring
			//
			if (isRightToLeft) {
				workingBounds.X = bounds.Right - (left - bounds.Left) - workingBounds.Width;
			}

			// Reposition the control
			link.Control.Bounds = new Rectangle(workingBounds.Left + 2, workingBounds.Top + (workingBounds.Height - link.Control.Height) / 2, workingBounds.Width - 4, link.Control.Height);
		}

		/// <summary>
		/// Gets or sets the alternate foreground color of bar command links.
		/// </summary>
		/// <value>A <see cref="Color"/> that represents the alternate foreground color of bar command links.</value>
		[Category("Appearance"), Description("The alternate foreground color of bar command links.")]
		public Color BarDefaultAlternateForeColor {
			get {
				return this.defaultBarDefaultAlternateForeColor;
			}
			set {
				// The change event is raised only when the value actually differs, which avoids
				// needless repaints.
				if (this.defaultBarDefaultAlternateForeColor != value) {
					this.defaultBarDefaultAlternateForeColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}
		}


		/// <summary>
		/// Resets the <see cref="BarDefaultAlternateForeColor"/> property to its default value.
		/// </summary>
		public virtual void ResetBarDefaultAlternateForeColor() {
			this.BarDefaultAlternateForeColor = this.DefaultBarDefaultAlternateForeColor;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="BarDefaultAlternateForeColor"/> property should be persisted.
		/// </summary>
		/// <returns>A value indicating whether the <see cref="BarDefaultAlternateForeColor"/> property should be persisted.</returns>
		public virtual bool ShouldSerializeBarDefaultAlternateForeColor() {
			// The property is persisted only when it differs from the BarRenderer default,
			// matching what the Reset method restores.
			return (this.BarDefaultAlternateForeColor != this.DefaultBarDefaultAlternateForeColor);
		}
	}
}
