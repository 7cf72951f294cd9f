using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Drawing;

using Orientation = System.Windows.Forms.Orientation;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;


namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
		/// <summary>
		/// Represents a bar renderer that uses a Windows Classic appearance.
		/// </summary>
		public partial class WindowsClassicBarRenderer : BarRenderer {

			/// <summary>
			/// Gets or sets the disabled foreground color of bar command links.
			/// </summary>
			/// <value>The disabled foreground color of bar command links.</value>
			[Category("Appearance")]
			[Description("The disabled foreground color of bar command links.")]
			public Color BarDefaultDisabledForeColor {
			    get {
					return this.defaultBarDefaultDisabledForeColor;
				}
			    set {
					// The notification is raised only when the value actually changes. The other
					// color setters follow the same rule.
					if (this.defaultBarDefaultDisabledForeColor != value) {
						this.defaultBarDefaultDisabledForeColor = value;
						this.OnPropertyChanged(EventArgs.Empty);
					}
				}
			}

			/// <summary>
			/// Resets a specific property to its default value.
			/// </summary>
			public virtual void ResetBarDefaultDisabledForeColor() {
				this.BarDefaultDisabledForeColor = this.DefaultBarDefaultDisabledForeColor;
			}

			/// <summary>
			/// Determines whether the <see cref="BarDefaultDisabledForeColor"/> property should be serialized.
			/// </summary>
			/// <returns>
			/// <b>true</b> if the <see cref="BarDefaultDisabledForeColor"/> property should be serialized; otherwise, <b>false</b>.
			/// </returns>
			public virtual bool ShouldSerializeBarDefaultDisabledForeColor() {
				return this.BarDefaultDisabledForeColor != this.DefaultBarDefaultDisabledForeColor;
			}

			/// <summary>
			/// Gets or sets the Font to use when drawing bar command links.
			/// </summary>
			/// <value>The <see cref="Font"/> to use when drawing bar command links.</value>
			[Category("Appearance")]
			[Description("The Font to use when drawing bar command links.")]
			public virtual Font BarDefaultFont {
			    get {
					return this.defaultBarDefaultFont;
				}
			    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
			    set {
					// Null is rejected, so the getter never returns null after a set.
					if (value == null) 
						throw new ArgumentNullException();

					// The comparison uses value equality, so assigning an equal but separate Font
					// raises no change notification.
					if (this.defaultBarDefaultFont == null || !this.defaultBarDefaultFont.Equals(value)) {
						this.defaultBarDefaultFont = value;
						this.OnPropertyChanged(EventArgs.Empty);
					}
				}
			}

			/// <summary>
			/// Resets a specific property to its default value.
			/// </summary>
			public virtual void ResetBarDefaultFont() {
				this.BarDefaultFont = this.CreateDefaultBarDefaultFont();
			}

			/// <summary>
			/// Determines whether the <see cref="BarDefaultFont"/> property should be serialized.
			/// </summary>
			/// <returns>
			/// <b>true</b> if the <see cref="BarDefaultFont"/> property should be serialized; otherwise, <b>false</b>.
			/// </returns>
			public virtual bool ShouldSerializeBarDefaultFont() {
				// A new default font is built on every call and compared by value.
				return !this.BarDefaultFont.Equals(this.CreateDefaultBarDefaultFont());
			}

			/// <summary>
			/// Gets or sets the foreground color of bar command links.
			/// </summary>
			/// <value>The foreground color of bar command links.</value>
			[Category("Appearance")]
			[Description("The foreground color of bar command links.")]
			public Color BarDefaultForeColor {
			    get {
					return this.defaultBarDefaultForeColor;
				}
			    set {
					if (this.defaultBarDefaultForeColor != value) {
						this.defaultBarDefaultForeColor = value;
						this.OnPropertyChanged(EventArgs.Empty);
					}
				}
			}

			/// <summary>
			/// Resets a specific property to its default value.
			/// </summary>
			public virtual void ResetBarDefaultForeColor() {
				this.BarDefaultForeColor = this.DefaultBarDefaultForeColor;
			}

			/// <summary>
			/// Determines whether the <see cref="BarDefaultForeColor"/> property should be serialized.
			/// </summary>
			/// <returns>
			/// <b>true</b> if the <see cref="BarDefaultForeColor"/> property should be serialized; otherwise, <b>false</b>.
			/// </returns>
			public virtual bool ShouldSerializeBarDefaultForeColor() {
				return this.BarDefaultForeColor != this.DefaultBarDefaultForeColor;
			}

			/// <summary>
			/// Gets or sets the dark <see cref="Color"/> of decorations.
			/// </summary>
			/// <value>The dark <see cref="Color"/> of decorations.</value>
			[Category("Appearance")]
			[Description("The dark Color of decorations.")]
			public Color DecorationDarkColor {
			    get {
					return this.defaultDecorationDarkColor;
				}
			    set {
					// Protect against doing unnecessary work (flickering, etc.)
					if (this.defaultDecorationDarkColor == value) 
						return;

					// Update the private member
					this.defaultDecorationDarkColor = value;
					
					// Raise an event indicating that this object has changed
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}

			/// <summary>
			/// Resets a specific property to its default value.
			/// </summary>
			public virtual void ResetDecorationDarkColor() {
				this.DecorationDarkColor = this.DefaultDecorationDarkColor;
			}

			/// <summary>
			/// Determines whether the <see cref="DecorationDarkColor"/> property should be serialized.
			/// </summary>
			/// <returns>
			/// <b>true</b> if the <see cref="DecorationDarkColor"/> property should be serialized; otherwise, <b>false</b>.
			/// </returns>
			public virtual bool ShouldSerializeDecorationDarkColor() {
				return this.DecorationDarkColor != this.DefaultDecorationDarkColor;
			}

			/// <summary>
			/// Gets or sets the light <see cref="Color"/> of decorations.
			/// </summary>
			/// <value>The light <see cref="Color"/> of decorations.</value>
			[Category("Appearance")]
			[Description("The light Color of decorations.")]
			public Color DecorationLightColor {
			    get {
					return this.defaultDecorationLightColor;
				}
			    set {
					if (this.defaultDecorationLightColor == value)
			            return;
			        this.defaultDecorationLightColor = value;
					this.OnPropertyChanged(EventArgs.Empty);
				}
			}

			/// <summary>
			/// Resets a specific property to its default value.
			/// </summary>
			public virtual void ResetDecorationLightColor() {
				this.DecorationLightColor = this.DefaultDecorationLightColor;
			}

			/// <summary>
			/// Determines whether the <see cref="DecorationLightColor"/> property should be serialized.
			/// </summary>
			/// <returns>
			/// <b>true</b> if the <see cref="DecorationLightColor"/> property should be serialized; otherwise, <b>false</b>.
			/// </returns>
			public virtual bool ShouldSerializeDecorationLightColor() {
				return this.DecorationLightColor != this.DefaultDecorationLightColor;
			}

			/// <summary>
			/// Gets or sets the <see cref="BackgroundFill"/> for a <see cref="BarDockArea"/> control.
			/// </summary>
			/// <value>The <see cref="BackgroundFill"/> for a <see cref="BarDockArea"/> control.</value>
			/// <exception cref="ArgumentNullException">The value is null.</exception>
			[Category("Appearance")]
			[Description("The BackgroundFill for a BarDockArea control.")]
		    public BackgroundFill DockAreaBackgroundFill {
			    get {
					return this.defaultDockAreaBackgroundFill;
				}
		        set {
					if (value == null)
						throw new ArgumentNullException();

					// The handler is moved from the old fill to the new one, so the renderer hears
					// changes only from the current fill. Reference inequality means a distinct
					// fill that is Equal still triggers a swap and a notification.
					if (this.defaultDockAreaBackgroundFill != value) {
						if (this.defaultDockAreaBackgroundFill != null) 
							this.defaultDockAreaBackgroundFill.PropertyChanged -= this.OnRendererPropertyChanged;

						this.defaultDockAreaBackgroundFill = value;
		                
						if (this.defaultDockAreaBackgroundFill != null) 
							this.defaultDockAreaBackgroundFill.PropertyChanged += this.OnRendererPropertyChanged;

						this.OnPropertyChanged(EventArgs.Empty);
					}
				}
			}

			/// <summary>
			/// Resets a specific property to its default value.
			/// </summary>
			public virtual void ResetDockAreaBackgroundFill() {
				this.DockAreaBackgroundFill = this.CreateDefaultDockAreaBackgroundFill();
			}

			/// <summary>
			/// Determines whether the <see cref="DockAreaBackgroundFill"/> property should be serialized.
			/// </summary>
			/// <returns>
			/// <b>true</b> if the <see cref="DockAreaBackgroundFill"/> property should be serialized; otherwise, <b>false</b>.
			/// </returns>
			public virtual bool ShouldSerializeDockAreaBackgroundFill() {
				// This compares against a newly built default fill, so it relies on the fill's
				// Equals.
				return this.DockAreaBackgroundFill == null || !this.DockAreaBackgroundFill.Equals(this.CreateDefaultDockAreaBackgroundFill());
			}

			/// <summary>
			/// Returns a value indicating if the <see cref="BarControl"/> should render popup menu style check icons for command links.
			/// </summary>
			/// <param name="barControl">The control on which the context menu is being opened.</param>
			/// <returns>
			/// True if the check icons should be rendered; otherwise, False.
			/// </returns>
			protected virtual bool DoesBarControlRenderDiscreteMenuCheckIcons(IBarControl barControl) {
				// A null control never gets discrete menu check icons.
				if (barControl == null)
					return false;
				// Only the add/remove-buttons popup style draws these icons.
				return (barControl.DisplayStyle == BarControlDisplayStyle.AddRemoveButtonsPopupMenu);
			}

			/// <summary>
			/// Draws the <see cref="BarButtonLink"/>.
			/// </summary>
			/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
			/// <param name="bounds">The <see cref="Rectangle"/> that bounds the link.</param>
			/// <param name="link">The <see cref="BarButtonLink"/> to draw.</param>
			public override void DrawButtonLink(PaintEventArgs e, Rectangle bounds, BarButtonLink link) {
				
				// An image or text that should not be shown is passed as null, and the shared
				// drawing routine leaves that part out.
				Image image = (link.ShouldDisplayImage()) ? link.GetImage() : null;
				string text = (link.ShouldDisplayText()) ? link.GetText() : null;
				this.DrawCommandLinkContent(e, bounds, link, link.GetDrawState(), image, text, true);
			}
		
			/// <summary>
			/// Draws the <see cref="BarComboBoxLink"/>.
			/// </summary>
			/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
			/// <param name="bounds">The <see cref="Rectangle"/> that bounds the link.</param>
			/// <param name="link">The <see cref="BarComboBoxLink"/> to draw.</param>
			public override void DrawComboBoxLink(PaintEventArgs e, Rectangle bounds, BarComboBoxLink link) {
				SizeF scaleFactor = link.DpiScaleFactor;
				bool isRightToLeft = link.IsRightToLeft;
				
				// Apply color scheme
				this.ApplyColorSchemeToBarCustomControlLink(link);

				// Draw the image and text
				var text = ((link.BarControlDisplayStyleResolved.IsPopupMenu()) || (link.Command.TextVisibleOnToolBars)) ? link.GetText() : null;
				
				int left = this.DrawCommandLinkContent(e, bounds, link, link.GetDrawState(), null, text, true);

				// Get the dropdown button bounds
				Rectangle buttonBounds = link.GetButtonBounds();

				// Calculate the client area
				Rectangle clientBounds = new Rectangle(left, bounds.Top, bounds.Right - left, bounds.Height);
				if (isRightToLeft)
					clientBounds.X = (bounds.Right - (left - bounds.Left)) - clientBounds.Width + buttonBounds.Width - 1;

				// Draw the background on the client area
				UIElementDrawState drawState = link.GetDrawState();
				// The inset of 1 on each side keeps the fill inside the border drawn later. The
				// width leaves out the drop-down button area, which each state draws itself.
				SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(clientBounds.Left + 1, clientBounds.Top + 1, clientBounds.Width - buttonBounds.Width - 1, clientBounds.Height - 2), link.Control.BackColor);

				// Draw the text
				if ((link.Command.Style == BarComboBoxCommandStyle.DropDownList) && (link.Command.ControlValue != null)) {

					// Draw the text value
					Rectangle clientBounds2 = clientBounds;
					clientBounds2.Inflate(-2, -2);
					// Eleven pixels are held back for the drop-down arrow so that trimmed text
					// does not run under it. The value is not DPI-scaled here.
					clientBounds2.Width -= 11;
					using (var nearCenterStringFormat = DrawingHelper.GetStringFormat(isRightToLeft ? StringAlignment.Far : StringAlignment.Near, StringAlignment.Center, StringTrimming.Character, false, false)) {
						Color color = link.Command.Enabled ? this.BarDefaultForeColor : this.BarDefaultDisabledForeColor;
						using (Font scaledFont = DpiHelper.AutoScaleFont(this.BarDefaultFont, link.DpiScaleFactor))
							DrawingHelper.DrawString(e.Graphics, link.Command.ControlValue, scaledFont, color, clientBounds2, nearCenterStringFormat);
					}
					
				}

				// Draw the border based on status
				bool isEnabled = !(((drawState & UIElementDrawState.Disabled) == UIElementDrawState.Disabled));
				bool isFocused = (drawState & UIElementDrawState.Focused) == UIElementDrawState.Focused;
				bool isMouseOver = (drawState & UIElementDrawState.MouseOver) == UIElementDrawState.MouseOver;
				bool isPressed = (drawState & UIElementDrawState.Pressed) == UIElementDrawState.Pressed;
				// State order matters. Disabled wins over pressed, and pressed wins over hover or
				// focus, so a pressed link with the mouse over it draws as pressed.
				if (!isEnabled)
					SimpleBorder.Draw(e.Graphics, clientBounds, SimpleBorderStyle.ThinLine, this.BarDefaultDisabledForeColor);
				else if (isPressed) {
					ToolBarDefaultCommandLinkHotPressedBorder.Draw(e.Graphics, clientBounds);
					ToolBarDefaultCommandLinkHotPressedBorder.Draw(e.Graphics, buttonBounds);
					// The button is shrunk after its border is drawn so the fill does not cover
					// the border. The arrow below centers on the shrunk bounds.
					buttonBounds.Inflate(-1, -1);
					this.ToolBarDefaultCommandLinkHotPressedBackgroundFill.Draw(e.Graphics, buttonBounds);
				} else if (isMouseOver || isFocused) {
					ToolBarDefaultCommandLinkHotBorder.Draw(e.Graphics, clientBounds);
					ToolBarDefaultCommandLinkHotBorder.Draw(e.Graphics, buttonBounds);
					buttonBounds.Inflate(-1, -1);
					this.ToolBarDefaultCommandLinkHotBackgroundFill.Draw(e.Graphics, buttonBounds);
				} else {
					Color innerColor = link.Control.BackColor;
					// In the normal state, a one-pixel column at the button's inner edge is
					// painted with the control back color. This hides the divider between the edit
					// area and the button. The column is on the right edge in right-to-left
					// layout.
					SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(isRightToLeft ? buttonBounds.Right - 1 : buttonBounds.Left, buttonBounds.Top + 1, 1, buttonBounds.Height - 2), innerColor);
					buttonBounds.Inflate(-1, -1);
					SimpleBorder.Draw(e.Graphics, buttonBounds, SimpleBorderStyle.ThinLine, innerColor);
				}

				// Draw the arrow
				Size scaledArrowSize = DpiHelper.ScaleSize(this.PopupArrowSize, scaleFactor);
				// The arrow is centered in the button and then pushed down one scaled pixel.
				this.DrawArrowIcon(e.Graphics, buttonBounds.Left + (buttonBounds.Width - scaledArrowSize.Width) / 2, buttonBounds.Top + (buttonBounds.Height - scaledArrowSize.Height) / 2 + DpiHelper.ScaleInt32(1, scaleFactor), this.BarDefaultForeColor, scaleFactor);
			}

			/// <summary>
			/// Draws the <see cref="BarCommand"/> within the Customize dialog list.
			/// </summary>
			/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
			/// <param name="bounds">The <see cref="Rectangle"/> that bounds the command list item.</param>
			/// <param name="barManager">The <see cref="BarManager"/> of the command.</param>
			/// <param name="command">The <see cref="BarCommand"/> to draw.</param>
			/// <param name="drawState">The <see cref="UIElementDrawState"/> to apply.</param>
			/// <param name="useCommandName">A value indicating whether to use the command name instead of the text.</param>
			/// <param name="scaleFactor">The DPI scale factor in which to render.</param>
			public override void DrawCommandInCustomizeList(PaintEventArgs e, Rectangle bounds, BarManager barManager, BarCommand command, UIElementDrawState drawState, bool useCommandName, SizeF scaleFactor) {

				int scaledMenuDefaultColumnWidth = DpiHelper.ScaleInt32(this.MenuDefaultColumnWidth, scaleFactor);
				int menuTextMarginHorizontal = DpiHelper.ScaleInt32(this.MenuTextMarginHorizontal, scaleFactor);
				int scaledOneUnit = DpiHelper.ScaleInt32(1, scaleFactor);

				bool isRightToLeft = barManager.IsRightToLeft;

				// Draw the background
				this.MenuDefaultBackgroundFill.Draw(e.Graphics, bounds);

				// Draw the image column background
				Rectangle imageBounds = new Rectangle(isRightToLeft ? bounds.Right - scaledMenuDefaultColumnWidth : bounds.Left, bounds.Top, scaledMenuDefaultColumnWidth, bounds.Height);
				this.MenuDefaultImageColumnBackgroundFill.Draw(e.Graphics, imageBounds);

				// Draw the hot background and border
				bool isEnabled = !(((drawState & UIElementDrawState.Disabled) == UIElementDrawState.Disabled));
				bool isMouseOver = (drawState & UIElementDrawState.MouseOver) == UIElementDrawState.MouseOver;
				if (isMouseOver) {
					this.MenuDefaultCommandLinkHotBackgroundFill.Draw(e.Graphics, bounds);
					MenuDefaultCommandLinkHotBorder.Draw(e.Graphics, bounds);
				}

				// Draw the image
				Image image = command.Image;
				// When the command has no direct image, the manager's ImageList is used. An index
				// that is negative or out of range gives no image and does not throw.
				if ((image == null) && (barManager != null) && (barManager.ImageList != null)) {
					int imageIndex = command.ImageIndex;
					if ((imageIndex >= 0) && (imageIndex < barManager.ImageList.Images.Count)) 
						image = barManager.ImageList.Images[imageIndex];
				}
				if (image != null) {
					Size imageSize = DpiHelper.GetScaledImageSize(image, scaleFactor);
					DrawingHelper.DrawImage(e.Graphics, image, imageBounds.Left + (imageBounds.Width - imageSize.Width) / 2, imageBounds.Top + (imageBounds.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height, 1f, RotateFlipType.RotateNoneFlipNone);
				}

				// Draw the text
				int markerWidth = (command is BarPopupButtonCommand) || (command is BarSplitButtonCommand) ? bounds.Height : 0;
				// The command name wins when requested. Otherwise CustomizeListText is used unless
				// it is null or empty, and then Text.
				string text = (useCommandName ? command.Name : (!string.IsNullOrEmpty(command.CustomizeListText) ? command.CustomizeListText : command.Text));
				int rightTextBounds = (isRightToLeft) ? bounds.Right - scaledMenuDefaultColumnWidth - menuTextMarginHorizontal : bounds.Left + scaledMenuDefaultColumnWidth + menuTextMarginHorizontal;
				if (!string.IsNullOrEmpty(text)) {
					using (var stringFormat = DrawingHelper.GetStringFormat(isRightToLeft ? StringAlignment.Far : StringAlignment.Near, StringAlignment.Center, StringTrimming.None, false, false)) {
						// Mnemonic ampersands are hidden instead of underlined, so the measured
						// width matches what is drawn.
						stringFormat.HotkeyPrefix = HotkeyPrefix.Hide;
						using (Font scaledFont = DpiHelper.AutoScaleFont(this.BarDefaultFont, scaleFactor)) {
							Color color = isEnabled ? this.BarDefaultForeColor : this.BarDefaultDisabledForeColor;
							int textWidth = DrawingHelper.MeasureString(e.Graphics, text, scaledFont, stringFormat).Width;
							// rightTextBounds starts at the text's near edge and moves past the
							// measured text plus one more margin, less one pixel. It marks where
							// the input area begins, so that box follows the label instead of a
							// fixed column. Example: column 24, margin 8, text width 40 gives 24 +
							// 8 + 40 + 8 - 1 = 79 in left-to-right layout.
							rightTextBounds += (isRightToLeft ? -1 : 1) * (textWidth + menuTextMarginHorizontal - 1);
							Rectangle textBounds = new Rectangle(isRightToLeft ? bounds.Left + markerWidth : bounds.Left + scaledMenuDefaultColumnWidth + menuTextMarginHorizontal, bounds.Top, bounds.Width - (scaledMenuDefaultColumnWidth + menuTextMarginHorizontal + markerWidth), bounds.Height);
							DrawingHelper.DrawString(e.Graphics, text, scaledFont, color, textBounds, stringFormat);
						}
					}
				}

				// Draw the marker
				if (markerWidth > 0)
					this.DrawPopupMenuArrowIcon(e.Graphics, new Rectangle(isRightToLeft ? bounds.Left : bounds.Right - markerWidth, bounds.Top, markerWidth, bounds.Height), this.BarDefaultForeColor, isRightToLeft, scaleFactor);

				// Draw the splitter
				if (command is BarSplitButtonCommand) {
					using (var brush = new SolidBrush(isEnabled ? this.BarDefaultForeColor : this.BarDefaultDisabledForeColor)) {
						// The splitter is a one-unit line at the inner edge of the marker. It
						// stops one pixel short of the bottom. In right-to-left layout it sits at
						// the marker's right side.
						Rectangle rectangle = (isRightToLeft) ? new Rectangle(bounds.Left + markerWidth, bounds.Top, scaledOneUnit, bounds.Height - 1) :
							new Rectangle(bounds.Right - markerWidth, bounds.Top, scaledOneUnit, bounds.Height - 1);
						e.Graphics.FillRectangle(brush, rectangle);
					}
				}

				// Draw the input area
				Rectangle textInputBounds = (isRightToLeft) ? new Rectangle(bounds.Left, bounds.Top, rightTextBounds - bounds.Left, bounds.Height) :
					new Rectangle(rightTextBounds, bounds.Top, bounds.Right - rightTextBounds, bounds.Height);
				// Only text box and combo box commands get an input area. textInputBounds is
				// computed for every command, but it is used only here.
				if (command is BarTextBoxCommand || command is BarComboBoxCommand) {

					// Draw a window background
					SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(textInputBounds.Left + 1, textInputBounds.Top + 1, textInputBounds.Width - 2, textInputBounds.Height - 2), this.ColorScheme.GetKnownColor(KnownColor.Window));
					if (isMouseOver)
						MenuDefaultCommandLinkHotBorder.Draw(e.Graphics, textInputBounds, Sides.Bottom);
					else
						SimpleBorder.Draw(e.Graphics, textInputBounds, SimpleBorderStyle.ThinLine, this.ColorScheme.FormBackGradientBegin);

					if (command is BarComboBoxCommand) {
						int arrowButtonWidth = DpiHelper.ScaleInt32(11, scaleFactor);
						// The arrow button is inset 2 pixels inside the input box, on the left in
						// right-to-left layout. Its width of 11 is DPI-scaled.
						Rectangle arrowButtonBounds = new Rectangle(isRightToLeft ? textInputBounds.Left + 2 : textInputBounds.Right - arrowButtonWidth - 2, textInputBounds.Top + 2, arrowButtonWidth, textInputBounds.Height - 4);
						SolidColorBackgroundFill.Draw(e.Graphics, arrowButtonBounds, this.ColorScheme.FormBackGradientBegin);
						Size scaledArrowSize = DpiHelper.ScaleSize(this.PopupArrowSize, scaleFactor);
						this.DrawArrowIcon(e.Graphics, arrowButtonBounds.Left + (arrowButtonBounds.Width - scaledArrowSize.Width) / 2, arrowButtonBounds.Top + (arrowButtonBounds.Height - scaledArrowSize.Height) / 2 + DpiHelper.ScaleInt32(1, scaleFactor), this.BarDefaultForeColor, scaleFactor); 
					}
				}
			}

			/// <summary>
			/// Draws the <see cref="BarCommandLink"/> in the Customize dialog list.
			/// </summary>
			/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
			/// <param name="bounds">The <see cref="Rectangle"/> that bounds the link.</param>
			/// <param name="barManager">The <see cref="BarManager"/> of the link.</param>
			/// <param name="commandLink">The <see cref="BarCommandLink"/> to draw.</param>
			/// <param name="drawState">The <see cref="UIElementDrawState"/> to apply.</param>
			/// <param name="showShortcut">Whether to show the keyboard shortcut key for the command.</param>
			public override void DrawCommandLinkInCustomizeList(PaintEventArgs e, Rectangle bounds, BarManager barManager, BarCommandLink commandLink, UIElementDrawState drawState, bool showShortcut) {
				// Scale factor is fixed at 1:1, so every scaled value here equals its unscaled
				// input and the list draws at 96-DPI sizes whatever the actual DPI.
				SizeF scaleFactor = new SizeF(1, 1);
				int scaledMenuDefaultColumnWidth = DpiHelper.ScaleInt32(this.MenuDefaultColumnWidth, scaleFactor);
				int selectorMargin = DpiHelper.ScaleInt32(4, scaleFactor);
				int scaledMenuSeparatorHeight = DpiHelper.ScaleInt32(this.MenuSeparatorHeight, scaleFactor);
				int scaledOneUnit = DpiHelper.ScaleInt32(1, scaleFactor);
				int menuTextMarginHorizontal = DpiHelper.ScaleInt32(this.MenuTextMarginHorizontal, scaleFactor);

				bool isRightToLeft = barManager.IsRightToLeft;

				// Draw the background
				this.MenuDefaultBackgroundFill.Draw(e.Graphics, bounds);

				// Draw the image column background
				Rectangle imageBounds = new Rectangle(isRightToLeft ? bounds.Right - scaledMenuDefaultColumnWidth : bounds.Left, bounds.Top, scaledMenuDefaultColumnWidth, bounds.Height);
				this.MenuDefaultImageColumnBackgroundFill.Draw(e.Graphics, imageBounds);

				// Draw the cleft
				if (commandLink.BeginAGroup) {
					int separatorOffset = scaledMenuDefaultColumnWidth + menuTextMarginHorizontal;
					int left = bounds.Left + ((isRightToLeft) ? 0 : separatorOffset);
					int top = bounds.Top;
					this.DrawMenuSeparator(e, new Rectangle(left, top, bounds.Width - separatorOffset, scaledMenuSeparatorHeight), commandLink, Orientation.Horizontal);
				}

				// Shift all remaining draws down past the separator
				bounds.Offset(0, scaledMenuSeparatorHeight);
				// Height shrinks by the same amount as the offset so the bottom edge stays where
				// it was. Example: a row at Top 0, Height 24 with a separator height of 5 becomes
				// Top 5, Height 19.
				bounds.Height -= scaledMenuSeparatorHeight;

				// Draw the hot background and border
				bool isEnabled = !(((drawState & UIElementDrawState.Disabled) == UIElementDrawState.Disabled));
				bool isMouseOver = (drawState & UIElementDrawState.MouseOver) == UIElementDrawState.MouseOver;
				if (isMouseOver) {
					this.MenuDefaultCommandLinkHotBackgroundFill.Draw(e.Graphics, bounds);
					MenuDefaultCommandLinkHotBorder.Draw(e.Graphics, bounds);
				}

				// Draw the image
				bool showImage, showText;
				// Unknown display styles fall back to showing both image and text.
				switch (commandLink.DisplayStyle) {
					case BarCommandLinkDisplayStyle.DefaultForCommand:
						showImage = commandLink.ShouldDisplayImage();
						showText = commandLink.ShouldDisplayText();
						break;
					case BarCommandLinkDisplayStyle.ImageAndText:
						showImage = true;
						showText = true;
						break;
					case BarCommandLinkDisplayStyle.TextOnly:
					case BarCommandLinkDisplayStyle.TextOnlyInMenus:
						showImage = false;
						showText = true;
						break;
				    default:
				        showImage = true;
				        showText = true;
				        break;
				}
				if (showImage) {
					Image image = commandLink.GetImage();
					if (image != null) {
						Size imageSize = DpiHelper.GetScaledImageSize(image, scaleFactor);
						DrawingHelper.DrawImage(
							e.Graphics,
							image,
							imageBounds.Left + (imageBounds.Width - imageSize.Width) / 2,
							imageBounds.Top + (imageBounds.Height - imageSize.Height) / 2,
							imageSize.Width,
							imageSize.Height,
							1f,
							RotateFlipType.RotateNoneFlipNone
						);
					}
				}

				// Draw the text
				int markerWidth = (commandLink is BarPopupButtonLink) || (commandLink is BarSplitButtonLink) ? bounds.Height : 0;
				using (Font scaledFont = DpiHelper.AutoScaleFont(this.BarDefaultFont, scaleFactor)) {
					Color color = isEnabled ? this.BarDefaultForeColor : this.BarDefaultDisabledForeColor;
					int rightTextBounds = (isRightToLeft) ? bounds.Right - scaledMenuDefaultColumnWidth - menuTextMarginHorizontal : bounds.Left + scaledMenuDefaultColumnWidth + menuTextMarginHorizontal;
					if (showText) {
						string text = commandLink.GetText();
						if (!string.IsNullOrEmpty(text)) {
							using (var stringFormat = DrawingHelper.GetStringFormat(isRightToLeft ? StringAlignment.Far : StringAlignment.Near, StringAlignment.Center, StringTrimming.None, false, false)) {
								stringFormat.HotkeyPrefix = HotkeyPrefix.Hide;
								Size size = DrawingHelper.MeasureString(e.Graphics, text, scaledFont, stringFormat);
								int textWidth = size.Width;
								// Same advance as in the command list: past the measured text plus
								// one margin, less one pixel. In right-to-left layout it moves
								// leftward and the input box ends at this point. If text is hidden
								// or empty, the box starts right after the image column and
								// margin.
								rightTextBounds += (isRightToLeft ? -1 : 1) * (textWidth + menuTextMarginHorizontal - 1);
								DrawingHelper.DrawString(e.Graphics, text, scaledFont, color, new Rectangle(isRightToLeft ? bounds.Left + markerWidth : bounds.Left + scaledMenuDefaultColumnWidth + menuTextMarginHorizontal, bounds.Top, bounds.Width - (scaledMenuDefaultColumnWidth + menuTextMarginHorizontal + markerWidth), bounds.Height), stringFormat);
							}
						}
					}

					// Draw the marker
					if (markerWidth > 0)
						this.DrawPopupMenuArrowIcon(e.Graphics, new Rectangle(isRightToLeft ? bounds.Left : bounds.Right - markerWidth, bounds.Top, markerWidth, bounds.Height), this.BarDefaultForeColor, isRightToLeft, scaleFactor);

					// Draw the splitter
					if (commandLink is BarSplitButtonLink) {
						using (var brush = new SolidBrush(color)) {
							Rectangle rectangle = (isRightToLeft) ? new Rectangle(bounds.Left + markerWidth, bounds.Top, scaledOneUnit, bounds.Height - DpiHelper.ScaleInt32(1, scaleFactor)) :
								new Rectangle(bounds.Right - markerWidth, bounds.Top, scaledOneUnit, bounds.Height - DpiHelper.ScaleInt32(1, scaleFactor));
							e.Graphics.FillRectangle(brush, rectangle);
						}
					}

					// Draw the input area
					bool isInputCommandLink = (commandLink is BarTextBoxLink) || (commandLink is BarComboBoxLink);
					if (isInputCommandLink) {
						Rectangle textInputBounds = (isRightToLeft) ? new Rectangle(bounds.Left, bounds.Top, rightTextBounds - bounds.Left, bounds.Height) : new Rectangle(rightTextBounds, bounds.Top, bounds.Right - rightTextBounds, bounds.Height);

						// Draw a window background
						SolidColorBackgroundFill.Draw(e.Graphics, new Rectangle(textInputBounds.Left + 1, textInputBounds.Top + 1, textInputBounds.Width - 2, textInputBounds.Height - 2), this.ColorScheme.GetKnownColor(KnownColor.Window));
						if (isMouseOver)
							MenuDefaultCommandLinkHotBorder.Draw(e.Graphics, textInputBounds, Sides.Bottom);
						else
							SimpleBorder.Draw(e.Graphics, textInputBounds, SimpleBorderStyle.ThinLine, this.ColorScheme.FormBackGradientBegin);

						// Add the drop down button for combo boxes
						if (commandLink is BarComboBoxLink) {
							int arrowButtonWidth = DpiHelper.ScaleInt32(11, scaleFactor);
							Rectangle arrowButtonBounds = new Rectangle(isRightToLeft ? textInputBounds.Left + 2 : textInputBounds.Right - arrowButtonWidth - 2, textInputBounds.Top + 2, arrowButtonWidth, textInputBounds.Height - 4);
							SolidColorBackgroundFill.Draw(e.Graphics, arrowButtonBounds, this.ColorScheme.FormBackGradientBegin);
							Size scaledArrowSize = DpiHelper.ScaleSize(this.PopupArrowSize, scaleFactor);
							this.DrawArrowIcon(e.Graphics, arrowButtonBounds.Left + (arrowButtonBounds.Width - scaledArrowSize.Width) / 2, arrowButtonBounds.Top + (arrowButtonBounds.Height - scaledArrowSize.Height) / 2 + DpiHelper.ScaleInt32(1, scaleFactor), this.BarDefaultForeColor, scaleFactor);
						}
					}

					// Draw the shortcut
					if (showShortcut && !isInputCommandLink && (commandLink.CommandCore != null)) {
						string shortcutText = commandLink.CommandCore.KeyboardShortcuts.GetApplicableKeyboardShortcutText(barManager);
						// Shortcut text that is null, empty or whitespace is skipped.
						if (!string.IsNullOrWhiteSpace(shortcutText)) {
							using (var stringFormat = DrawingHelper.GetStringFormat(isRightToLeft ? StringAlignment.Near : StringAlignment.Far, StringAlignment.Center, StringTrimming.None, false, false)) {
								int rightPadding = DpiHelper.ScaleInt32(4, scaleFactor);
								// The shortcut is aligned to the far edge with a right padding of
								// 4. In right-to-left layout the rectangle starts past the image
								// column, less the selector margin.
								DrawingHelper.DrawString(e.Graphics, shortcutText, scaledFont, color, new Rectangle(bounds.Left + (isRightToLeft ? scaledMenuDefaultColumnWidth - selectorMargin : 0), bounds.Top, bounds.Width - (scaledMenuDefaultColumnWidth - selectorMargin) - rightPadding, bounds.Height), stringFormat);
							}
						}
					}
				}
			}

		}
}
