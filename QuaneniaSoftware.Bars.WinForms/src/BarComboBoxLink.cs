using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Represents a combobox-style command link.
	/// </summary>
	[TypeConverter(typeof(BarComboBoxLinkConverter))]
	public class BarComboBoxLink : BarCustomControlLink
	{
		private DropDownPopup dropDownPopup;

		/// <summary>
		/// Initializes a new instance of the <see cref="BarComboBoxLink"/> class.
		/// </summary>
		/// <param name="command">The <see cref="BarComboBoxCommand"/> to which this link is linked.</param>
		public BarComboBoxLink(BarComboBoxCommand command) : base(command, new BarCustomControlLinkTextBox())
		{
			TextBoxControl.Text = command.ControlValue;
			Control.Visible = ControlVisible;
			command.ControlValueChanged += OnCommandControlValueChanged;
			command.SelectedIndexChanged += OnCommandSelectedIndexChanged;
			command.StyleChanged += OnCommandStyleChanged;
		}

		/// <summary>
		/// Occurs when the control value of the command is changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">An <see cref="T:System.EventArgs" /> instance that contains event data.</param>
		private void OnCommandControlValueChanged(object sender, EventArgs e)
		{
			// Compares first so assigning the same text does not reset the caret or selection in
			// the text box.
			if (TextBoxControl.Text != Command.ControlValue)
			{
				TextBoxControl.Text = Command.ControlValue;
			}
			Invalidate(InvalidationLevels.All, InvalidationTypes.ControlValue);
		}

		/// <summary>
		/// Occurs when the selected index of the command is changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">An <see cref="T:System.EventArgs" /> instance that contains event data.</param>
		private void OnCommandSelectedIndexChanged(object sender, EventArgs e)
		{
			// Selecting all text after an index change lets the next keystroke replace the whole
			// value.
			TextBoxControl.SelectAll();
		}

		/// <summary>
		/// Occurs when the style of the command is changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">An <see cref="T:System.EventArgs" /> instance that contains event data.</param>
		private void OnCommandStyleChanged(object sender, EventArgs e)
		{
			Control.Visible = ControlVisible;
		}

		/// <summary>
		/// Occurs when the popup is hidden.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">An <see cref="T:System.EventArgs" /> instance that contains event data.</param>
		private void OnDropDownPopupHidden(object sender, EventArgs e)
		{
			if (dropDownPopup != null)
			{
				// Only an accepted close with a selected item applies a value; any other close
				// keeps the command unchanged.
				if (dropDownPopup.DialogResult == DialogResult.OK && dropDownPopup.ItemList.SelectedItem != null) {
					// Captures the value before the index change so the click event fires only
					// when picking an entry actually changes the value, not when the same entry is
					// chosen again.
					string controlValue = Command.ControlValue;
					Command.SelectedIndex = dropDownPopup.ItemList.SelectedIndex;
					if (Command.ControlValue != controlValue)
					{
						Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, this));
					}
				}
				// The popup is dropped after every close, so the next show builds a fresh list
				// from the command's current items.
				dropDownPopup = null;
				Invalidate();
			}
		}

		/// <summary>
		/// Shows the drop-down list.
		/// </summary>
		private void ShowDropDown()
		{
			// Creates the popup only when none exists, so the Hidden handler is attached once per
			// popup instance.
			if (dropDownPopup == null)
			{
				dropDownPopup = new DropDownPopup(this);
				dropDownPopup.Hidden += OnDropDownPopupHidden;
			}
			// Resets to Cancel before each show so only a mouse-up inside the list, which sets OK,
			// commits a choice; dismissing the popup any other way discards it.
			dropDownPopup.DialogResult = DialogResult.Cancel;
			dropDownPopup.UpdateLocation();
			dropDownPopup.ShowPopup(Control.Parent, false);
		}

		/// <summary>
		/// Gets the text box hosted by the link.
		/// </summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCustomControlLinkTextBox" /> hosted by the link.</value>
		private BarCustomControlLinkTextBox TextBoxControl
		{
			get { return (BarCustomControlLinkTextBox)Control; }
		}

		/// <summary>
		/// Arranges the content of a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCustomControlLink" /> object.
		/// </summary>
		/// <param name="finalSize">The <see cref="T:System.Drawing.Size" /> that this object should use to arrange its own content and any child elements.</param>
		/// <returns>The <see cref="T:System.Drawing.Size" /> that represents the arranged size of this <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCustomControlLink" />.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// The base arrange runs first; the renderer then places the hosted text box inside the
			// final bounds.
			base.ArrangeOverride(finalSize);
			if (BarControl is IBarControl barControl)
			{
				var graphics = CreateGraphics();
				if (graphics != null)
				{
					// Bounds are expressed relative to the owning bar control so the child control
					// is placed in that control's coordinates.
					var bounds = new Rectangle(TransformToAncestor(barControl.Control as IUIElement).Transform(Point.Empty), finalSize);
					RendererResolved?.ArrangeComboBoxChildControl(new PaintEventArgs(graphics, bounds), bounds, this);
					// The graphics object is only needed for the arrange call and is released
					// right after it.
					graphics.Dispose();
				}
			}
			return finalSize;
		}

		/// <summary>
		/// Gets the command associated with the link.
		/// </summary>
		/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarComboBoxCommand" /> associated with the link.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public BarComboBoxCommand Command
		{
			get { return (BarComboBoxCommand)CommandCore; }
		}

		/// <summary>
		/// Gets a value indicating whether the control associated with the link should be visible.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the control associated with the link should be visible; otherwise, <see langword="false" />.
		/// </value>
		protected override bool ControlVisible
		{
			get
			{
				// In drop-down-list style the hosted text box stays hidden, so the value cannot be
				// typed and the whole link acts as the drop-down button.
				if (Command.Style == BarComboBoxCommandStyle.DropDownList)
				{
					return false;
				}
				return base.ControlVisible;
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCustomControlLink" />, and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches the handler before hiding the popup, so hiding here does not run the
				// commit logic in the Hidden handler.
				if (dropDownPopup != null)
				{
					dropDownPopup.Hidden -= OnDropDownPopupHidden;
					if (dropDownPopup.Visible)
					{
						dropDownPopup.HidePopup();
					}
					dropDownPopup.Dispose();
					dropDownPopup = null;
				}
				// Detaches from the command events so the command does not keep this link alive or
				// call back into a disposed link.
				if (Command != null)
				{
					Command.ControlValueChanged -= OnCommandControlValueChanged;
					Command.SelectedIndexChanged -= OnCommandSelectedIndexChanged;
					Command.StyleChanged -= OnCommandStyleChanged;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets a value indicating whether the drop-down control is displayed.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the drop-down control is displayed; otherwise, <see langword="false" />.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DropDownDisplayed
		{
			get
			{
				if (dropDownPopup != null)
				{
					return dropDownPopup.Visible;
				}
				return false;
			}
		}

		/// <summary>
		/// Sets input focus to a specified element.
		/// </summary>
		public override void Focus()
		{
			TextBoxControl.SelectAll();
			base.Focus();
		}

		/// <summary>
		/// Gets the cursor that should be used when the mouse is over the element.
		/// </summary>
		/// <param name="point">The point in client coordinates at which to evaluate the cursor position.</param>
		/// <returns>
		/// One of the <see cref="T:System.Windows.Forms.Cursors" /> static instances.
		/// </returns>
		public override Cursor GetCursor(Point point)
		{
			if ((Command.Style == BarComboBoxCommandStyle.Normal) && (Command.Enabled))
			{
				var controlInternal = BarControl;
				if ((controlInternal == null) || (!controlInternal.InCustomizeMode))
				{
					var bounds = Bounds;
					var buttonWidth = GetButtonBounds().Width;
					// In right-to-left layout the button sits on the left, so the text area starts
					// after it.
					if (IsRightToLeft)
						bounds.X += buttonWidth;
					bounds.Width -= buttonWidth;
					// Shrinks by 2 pixels on each side so the I-beam appears only well inside the
					// text area, not on the border.
					bounds.Inflate(-2, -2);
					if (bounds.Contains(point))
						return Cursors.IBeam;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the draw state.
		/// </summary>
		/// <returns>An <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.UIElementDrawState" /> representing the draw state.</returns>
		public UIElementDrawState GetDrawState()
		{
			UIElementDrawState drawState = UIElementDrawState.Normal;

			var controlInternal = BarControl;
			var isSelected = controlInternal?.SelectedCommandLink == this;

			// A link shows as hot only when its bar is on a popup, no top-level bar is active, or
			// its bar is the active one, and only when it is selected or nothing on the bar is
			// selected.
			var showAsHot =
				((controlInternal != null) && ((controlInternal.IsOnPopup) || 
					(BarPopupManager.Instance.GetTopLevelBarControl() == null) || 
					(BarPopupManager.Instance.GetTopLevelBarControl() == controlInternal)) &&
					((isSelected) || (controlInternal.SelectedCommandLink == null)));

			if (!GetEnabled())
				drawState |= UIElementDrawState.Disabled;

			// In customize mode only the disabled flag is reported; selection, pressed and hot
			// states are skipped.
			if ((controlInternal != null) && (controlInternal.InCustomizeMode))
				return drawState;

			if (isSelected)
				drawState |= UIElementDrawState.Selected;

			if (DropDownDisplayed)
				drawState |= UIElementDrawState.Pressed;

			// The second branch also marks the link hot while the pointer hovers over the text box
			// with no button pressed, even if the other hot conditions fail.
			if ((showAsHot) && (TextBoxControl.Focused || ((IInputElement)this).IsMouseDirectlyOver) || 
				((Control.MouseButtons == MouseButtons.None) && TextBoxControl.RectangleToScreen(TextBoxControl.ClientRectangle).Contains(Control.MousePosition)))
			{
				drawState |= UIElementDrawState.Hot;
			}

			return drawState;
		}

		/// <summary>
		/// Gets the button bounds.
		/// </summary>
		/// <returns>A rectangle representing the button region.</returns>
		public Rectangle GetButtonBounds()
		{
			// The button is 15 logical pixels wide; at a 1.5 scale factor this gives about 22
			// device pixels.
			var buttonWidth = this.ScaleLogicalValue(15);
			if (this.IsRightToLeft)
				return new Rectangle(this.Bounds.Left, this.Bounds.Top, buttonWidth, this.Bounds.Height);
			else
				return new Rectangle(this.Bounds.Right - buttonWidth, this.Bounds.Top, buttonWidth, this.Bounds.Height);
		}

		/// <summary>
		/// Gets a value indicating whether any mouse event by the user (on the link or the control) should invalidate the link visual state.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if any mouse event by the user should invalidate the link visual state; otherwise, <see langword="false" />.
		/// </value>
		protected override bool InvalidateOnMouseEvents
		{
			get { return true; }
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.GotFocus" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
		}

		/// <summary>
		/// Raises the <see cref="M:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink.OnIsSelectedChanged(System.EventArgs)" /> method.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected internal override void OnIsSelectedChanged(EventArgs e)
		{
			// Hides the open list when selection moves away, unless the popup itself is the active
			// form, which happens while the user is working inside the list.
			if ((dropDownPopup != null) && (dropDownPopup.Visible) && (Form.ActiveForm != dropDownPopup))
			{
				dropDownPopup.HidePopup();
			}
			base.OnIsSelectedChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.LostFocus" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			// Same guard as on selection change: focus moving into the popup must not close it.
			if (dropDownPopup != null && (Form.ActiveForm != dropDownPopup) && dropDownPopup.Visible)
			{
				dropDownPopup.HidePopup();
			}
			// Commits typed text on focus loss and raises the click only when the text differs, so
			// tabbing through without editing raises nothing.
			if (Command.ControlValue != TextBoxControl.Text)
			{
				Command.ControlValue = TextBoxControl.Text;
				Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, this));
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown" /> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Rectangle bounds = base.Bounds;
			if (bounds.Contains(e.X, e.Y) && Command.Enabled)
			{
				IBarControl controlInternal = BarControl;
				if ((controlInternal != null) && (!controlInternal.InCustomizeMode))
				{
					Focus();
					if (e.Button == MouseButtons.Left)
					{
						// Outside drop-down-list style, only the button area on the trailing edge
						// toggles the list; clicks on the text area just focus it.
						if (Command.Style != BarComboBoxCommandStyle.DropDownList)
						{
							bounds = GetButtonBounds();
						}
						// A second click on the button while the list is open closes it instead of
						// reopening it.
						if (bounds.Contains(e.X, e.Y))
						{
							if (dropDownPopup != null && dropDownPopup.Visible)
							{
								dropDownPopup.HidePopup();
							}
							else
							{
								ShowDropDown();
							}
						}
					}
				}
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Paint" /> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			if (RendererResolved != null)
			{
				RendererResolved.DrawComboBoxLink(e, base.Bounds, this);
				RendererResolved.DrawCommandLinkSelectionBorder(e, base.Bounds, this);
			}
		}

		/// <summary>
		/// Processes key-down logic.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>
		/// A <see cref="T:QuaneniaSoftware.UI.WinForms.DefaultableBoolean" /> indicating the handled state of the event (defaulted, handled, or not handled).
		/// </returns>
		protected internal override DefaultableBoolean ProcessKeyDown(Keys key)
		{
			switch (key)
			{
				// Tab and Shift+Tab move focus out of the text box to its parent first, then pass
				// selection to the next or previous link on the bar.
				case Keys.Tab:
					{
						var parent = TextBoxControl.Parent;
						if (parent != null)
						{
							parent.Select();
						}
						var controlInternal = BarControl;
						if (controlInternal != null)
						{
							BarPopupManager.Instance.SetActiveBarControl(null, controlInternal);
							controlInternal.SelectNextCommandLink();
						}
						return DefaultableBoolean.True;
					}
				case Keys.Shift | Keys.Tab:
					{
						var parent = TextBoxControl.Parent;
						if (parent != null)
						{
							parent.Select();
						}
						var controlInternal = BarControl;
						if (controlInternal != null)
						{
							BarPopupManager.Instance.SetActiveBarControl(null, controlInternal);
							controlInternal.SelectPreviousCommandLink();
						}
						return DefaultableBoolean.True;
					}
				// Return commits the typed text and raises the click even when the value is
				// unchanged.
				case Keys.Return:
					Command.ControlValue = TextBoxControl.Text;
					Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, this));
					return DefaultableBoolean.False;
				// Escape discards edits by restoring the text from the command's value, then moves
				// focus back to the parent.
				case Keys.Escape:
					{
						if ((dropDownPopup != null) && (dropDownPopup.Visible))
						{
							dropDownPopup.HidePopup();
						}
						TextBoxControl.Text = Command.ControlValue;
						var parent = TextBoxControl.Parent;
						if (parent != null)
						{
							parent.Focus();
						}
						return DefaultableBoolean.False;
					}
				case Keys.Left:
				case Keys.Right:
					{
						// Arrow keys are left to the bar for link navigation unless the text box
						// has focus.
						if (!TextBoxControl.Focused)
						{
							return DefaultableBoolean.False;
						}
						int selectionStart;
						// With a selection, Left collapses the caret to its start and Right to its
						// end; otherwise the caret moves one character, clamped to the range 0
						// through the text length.
						if (TextBoxControl.SelectionLength > 0)
						{
							selectionStart = TextBoxControl.SelectionStart + ((key == Keys.Left) ? 0 : TextBoxControl.SelectionLength);
						}
						else if (key == Keys.Left)
						{
							selectionStart = Math.Max(0, TextBoxControl.SelectionStart - 1);
						}
						else
						{
							selectionStart = Math.Min(TextBoxControl.Text.Length, TextBoxControl.SelectionStart + 1);
						}
						TextBoxControl.Select(selectionStart, 0);
						return DefaultableBoolean.True;
					}
				case Keys.Up:
				case Keys.Down:
					// While the list is open, Up and Down move within the list and copy the item
					// text into the box, but the command is updated only when the popup closes
					// with OK.
					if ((dropDownPopup != null) && (dropDownPopup.Visible))
					{
						if (key == Keys.Up)
						{
							dropDownPopup.ItemList.SelectPreviousItem();
						}
						else
						{
							dropDownPopup.ItemList.SelectNextItem();
						}
						int selectedIndex = dropDownPopup.ItemList.SelectedIndex;
						// Guards against a list index outside the command's item collection before
						// reading the item.
						if ((selectedIndex != -1) && (selectedIndex < Command.Items.Count))
						{
							TextBoxControl.Text = Command.Items[selectedIndex].ToString();
						}
					}
					else if (key == Keys.Up)
					{
						// With the list closed, Up steps the command index down and stops at 0.
						Command.SelectedIndex = Math.Max(0, Command.SelectedIndex - 1);
					}
					else
					{
						Command.SelectedIndex++;
					}
					return DefaultableBoolean.True;
			}

			// Any other key first ensures the text box has focus so the keystroke reaches it.
			if (!TextBoxControl.Focused)
			{
				Focus();
			}

			switch (key)
			{
				// These editing, clipboard, undo and word-navigation shortcuts, plus Alt+Up and
				// Alt+Down, are left to default handling so the text box processes them.
				case Keys.Control | Keys.Back:
				case Keys.Control | Keys.End:
				case Keys.Control | Keys.Home:
				case Keys.Control | Keys.Left:
				case Keys.Control | Keys.Up:
				case Keys.Control | Keys.Right:
				case Keys.Control | Keys.Down:
				case Keys.Control | Keys.Delete:
				case Keys.Control | Keys.A:
				case Keys.Control | Keys.C:
				case Keys.Control | Keys.V:
				case Keys.Control | Keys.X:
				case Keys.Control | Keys.Y:
				case Keys.Control | Keys.Z:
				case Keys.Control | Keys.Shift | Keys.End:
				case Keys.Control | Keys.Shift | Keys.Home:
				case Keys.Control | Keys.Shift | Keys.Left:
				case Keys.Control | Keys.Shift | Keys.Up:
				case Keys.Control | Keys.Shift | Keys.Right:
				case Keys.Control | Keys.Shift | Keys.Down:
				case Keys.Alt | Keys.Up:
				case Keys.Alt | Keys.Down:
					return DefaultableBoolean.Default;
			}

			// Alt combinations typed while the Menu key is held are reported as not handled so
			// menu access keys still reach the bars.
			if (((key & Keys.Alt) == Keys.Alt) && ((Control.ModifierKeys & Keys.Menu) == Keys.Menu))
			{
				return DefaultableBoolean.False;
			}
			// Plain keys without Control go to the text box by default; remaining Control
			// shortcuts not listed above are reported as not handled.
			if ((key & Keys.Control) != Keys.Control)
			{
				return DefaultableBoolean.Default;
			}
			if ((key & Keys.Alt) == Keys.Alt)
			{
				return DefaultableBoolean.Default;
			}
			return DefaultableBoolean.False;
		}

		#region DropDownListBox Class

		private class DropDownListBox
			: ListBox, IBarControl, IBarObject, IOrientedElement, IDpiAwareElement
		{
			private string guid;
			private BarComboBoxLink ownerLink;
			private readonly SizeF dpiScaleFactor;

			/// <summary>
			/// Initializes a new instance of the <see cref="DropDownListBox" /> class.
			/// </summary>
			/// <param name="ownerLink">The owner link.</param>
			public DropDownListBox(BarComboBoxLink ownerLink)
			{
				// Each list box gets its own GUID string so it can be told apart from other bar
				// controls through the popup manager.
				guid = Guid.NewGuid().ToString();
				this.ownerLink = ownerLink;
				DrawMode = DrawMode.OwnerDrawFixed;
				// The scale factor is copied once from the owner; the list is rebuilt for each
				// popup, so scale changes are ignored.
				dpiScaleFactor = ownerLink.DpiScaleFactor;
				// The menu font is scaled for the current DPI and the item height follows it, so
				// each row fits one line of text.
				this.Font = this.AutoScaleFont(SystemInformation.MenuFont);
				this.ItemHeight = this.Font.Height;
			}

			#region IBarControl Interface Implementation

			/// <summary>
			/// Closes the popup.
			/// </summary>
			/// <param name="reason">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarPopupCloseReason" /> describing the close reason.</param>
			void IBarControl.Close(BarPopupCloseReason reason)
			{
				// Closing goes through the popup manager so the shared popup tracking stays
				// consistent.
				BarPopupManager.Instance.CloseChildPopup(this, reason, true, false);
			}

			/// <summary>
			/// Closes all open popups.
			/// </summary>
			/// <param name="reason">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarPopupCloseReason" /> describing the close reason.</param>
			void IBarControl.CloseAllPopups(BarPopupCloseReason reason)
			{
				BarPopupManager.Instance.CloseAllPopups(reason, false);
			}

			/// <summary>
			/// Closes the child popup of the popup.
			/// </summary>
			/// <param name="reason">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarPopupCloseReason" /> describing the close reason.</param>
			void IBarControl.CloseChildPopup(BarPopupCloseReason reason)
			{
				BarPopupManager.Instance.CloseChildPopup(this, reason, false, false);
			}

			/// <summary>
			/// Gets the bar control's command links.
			/// </summary>
			/// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLinkCollection" /> representing the bar control's command links.</value>
			BarCommandLinkCollection IBarControl.CommandLinks
			{
				get { return null; }
			}

			/// <summary>
			/// Gets the bar control.
			/// </summary>
			/// <value>The bar control.</value>
			Control IBarControl.Control
			{
				get { return this; }
			}

			/// <summary>
			/// Gets the orientation used to display injected bar command links.
			/// </summary>
			/// <value>The <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.IBarControl.DisplayOrientation" /> property value.</value>
			Orientation IBarControl.DisplayOrientation
			{
				get { return Orientation.Horizontal; }
			}

			/// <summary>
			/// Gets the display style of the bar control.
			/// </summary>
			/// <value>One of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarControlDisplayStyle" /> values.</value>
			BarControlDisplayStyle IBarControl.DisplayStyle
			{
				get
				{
					return BarControlDisplayStyle.PopupMenu;
				}
			}

			/// <summary>
			/// Gets the unique string assigned to the bar control.
			/// </summary>
			/// <value>The <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.IBarControl.Guid" /> property value.</value>
			string IBarControl.Guid
			{
				get { return guid; }
			}

			/// <summary>
			/// Gets a value indicating whether the bar control allows its contents to be resized.
			/// </summary>
			/// <value><c>true</c> if the bar control allows its contents to be resized; otherwise, <c>false</c>.</value>
			bool IBarControl.HasGripper
			{
				get
				{
					return false;
				}
			}

			/// <summary>
			/// Gets the command link at the specified point.
			/// </summary>
			/// <param name="point">The point.</param>
			/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink" />.</returns>
			BarCommandLink IBarControl.HitTest(Point point)
			{
				return null;
			}

			/// <summary>
			/// Tests for a toolbox customize drop target at the specified client point.
			/// </summary>
			/// <param name="inDragCommandLink">The command that is being dragged.</param>
			/// <param name="point">The point in client coordinates at which to hit test.</param>
			/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCustomizeDropTarget" /> object representing the hit test results.</returns>
			BarCustomizeDropTarget IBarControl.HitTestForCustomizeDropTarget(BarCommandLink inDragCommandLink, Point point)
			{
				return null;
			}

			/// <summary>
			/// Gets a value indicating whether the bar control is in customize mode.
			/// </summary>
			/// <value><c>true</c> if in customize mode; otherwise, <c>false</c>.</value>
			bool IBarControl.InCustomizeMode
			{
				get { return false; }
			}

			/// <summary>
			/// Gets a value indicating whether the bar control is in design mode.
			/// </summary>
			/// <value><c>true</c> if in design mode; otherwise, <c>false</c>.</value>
			bool IBarControl.InDesignMode
			{
				get { return this.DesignMode; }
			}

			/// <summary>
			/// Sets the Invalidated property to true and invalidates the owner control.
			/// </summary>
			/// <param name="invalidationLevel">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.InvalidationLevels" /> action that should be performed.</param>
			/// <param name="invalidationType">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.InvalidationTypes" /> reason for the Invalidate action.</param>
			void IBarControl.Invalidate(InvalidationLevels invalidationLevel, InvalidationTypes invalidationType)
			{
				// Do nothing
			}

			/// <summary>
			/// Gets a value indicating whether the control is being displayed within a popup.
			/// </summary>
			/// <value><c>true</c> if the control is displayed within a popup; otherwise, <c>false</c>.</value>
			bool IBarControl.IsOnPopup
			{
				get { return true; }
			}

			/// <summary>
			/// Gets a value indicating the layout state that the control is currently in.
			/// </summary>
			/// <value>The <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.Bars.IBarControl.LayoutOrientation" /> property value.</value>
			Orientation IBarControl.LayoutOrientation
			{
				get
				{
					return Orientation.Vertical;
				}
			}

			/// <summary>
			/// Gets how command links will be laid out on the bar control.
			/// </summary>
			/// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarControlLayoutStyle" /> value.</value>
			BarControlLayoutStyle IBarControl.LayoutStyle
			{
				get { return BarControlLayoutStyle.StackWithOverflow; }
			}

			/// <summary>
			/// Gets the owning command link.
			/// </summary>
			/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink" /> that owns the popup.</value>
			BarCommandLink IBarControl.OwnerCommandLink
			{
				get { return this.ownerLink; }
			}

			/// <summary>
			/// Gets or sets the side of the owner command link on which to display this control (ignored if this is not an injected link).
			/// </summary>
			/// <value>
			/// One of the <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Sides" /> enumeration values indicating the command link display side (ignored if this is not an injected link).
			/// </value>
			Sides IBarControl.OwnerCommandLinkDisplaySide
			{
				get { return Sides.Right; }
				set { }
			}

			/// <summary>
			/// Processes a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarProcessFlag" />.
			/// </summary>
			/// <param name="e">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarProcessEventArgs" /> that contains the event data.</param>
			void IBarControl.Process(BarProcessEventArgs e)
			{
				// Do nothing
			}

			/// <summary>
			/// Returns the renderer to use, accounting if the manager hierarchy is set to Windows.
			/// </summary>
			/// <returns>An <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.IBarRenderer" /> representing the renderer in use.</returns>
			IBarRenderer IBarControl.RendererResolved
			{
				get { return null; }
			}

			/// <summary>
			/// Gets the screen bounds.
			/// </summary>
			/// <value>The <see cref="T:System.Drawing.Rectangle" /> item that defines the bounds.</value>
			Rectangle IBarControl.ScreenBounds
			{
				get { return this.RectangleToScreen(ClientRectangle); }
			}

			/// <summary>
			/// Gets or sets the command link that is selected.
			/// </summary>
			/// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink" /> representing the selected command link.</value>
			BarCommandLink IBarControl.SelectedCommandLink
			{
				get { return null; }
				set { }
			}

			/// <summary>
			/// Selects the next unresticted command link.
			/// </summary>
			/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink" /> representing the selected command link.</returns>
			BarCommandLink IBarControl.SelectNextCommandLink()
			{
				return null;
			}

			/// <summary>
			/// Selects the previous unresticted command link.
			/// </summary>
			/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandLink" /> representing the selected command link.</returns>
			BarCommandLink IBarControl.SelectPreviousCommandLink()
			{
				return null;
			}

			/// <summary>
			/// Forces the control to redraw its invalidated regions.
			/// </summary>
			void IBarControl.Update()
			{
				this.Update();
			}

			#endregion IBarControl Interface Implementation

			#region IBarObject Interface Implementation

			/// <summary>
			/// Gets the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarManager" /> that owns this object.
			/// </summary>
			/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarManager" /> that owns the object.</value>
			BarManager IBarObject.BarManager
			{
				get { return ((IBarControl)this).OwnerCommandLink?.BarControl?.BarManager; }
			}

			#endregion

			#region IDpiAwareElement Implementation

			/// <summary>
			/// Occurs when the DPI scale of the <see cref="IDpiAwareElement" /> is changed.
			/// </summary>
			/// <param name="oldDpiScaleFactor">The previous value of the <see cref="IDpiAwareElement.DpiScaleFactor" /> property.</param>
			void IDpiAwareElement.DpiScaleChanged(SizeF oldDpiScaleFactor)
			{
				// This is a temporary element, don't do anything
			}

			#endregion

			#region IOrientedElement Implementation

			/// <summary>
			/// Provides a way to set the orientation.
			/// </summary>
			/// <value>The <see cref="T:System.Windows.Forms.Orientation" /> value.</value>
			/// <remarks>The property value is never going to be HorizontalAndVertical.</remarks>
			Orientation IOrientedElement.Orientation
			{
				get { return ((IBarControl)this).DisplayOrientation; }
			}

			#endregion

			/// <summary>
			/// Sizes the control to bound the largest item.
			/// </summary>
			internal void UpdateSize()
			{
				int width;
				// A non-negative drop-down width is used as set, with a minimum of 10 logical
				// pixels; otherwise the list is 30 logical pixels wider than the command.
				if (ownerLink.Command.DropDownWidth > -1)
				{
					width = this.ScaleLogicalValue(Math.Max(10, ownerLink.Command.DropDownWidth));
				}
				else
				{
					width = this.ScaleLogicalValue(ownerLink.Command.Width + 30);
				}
				int listPadding = this.ScaleLogicalValue(2);
				var maxVisibleItems = 12;
				// Height shows between 1 and 12 rows plus padding on both sides; with 20 items, a
				// row height of 16 and padding of 2 this gives 2 + 12 × 16 + 2 = 196.
				var height = listPadding + (Math.Max(1, Math.Min(maxVisibleItems, Items.Count)) * ItemHeight) + listPadding;
				Size = new Size(width, height);
			}

			/// <summary>
			/// Pages down.
			/// </summary>
			internal void PageDown()
			{
				// Scrolls by three rows and never past the last item.
				TopIndex = Math.Min(Items.Count - 1, TopIndex + 3);
			}

			/// <summary>
			/// Pages up.
			/// </summary>
			internal void PageUp()
			{
				TopIndex = Math.Max(0, TopIndex - 3);
			}

			/// <summary>
			/// Selects the next item.
			/// </summary>
			internal void SelectNextItem()
			{
				// Steps forward and stops at the last item; an empty list gets -1 so nothing is
				// selected.
				SelectedIndex = ((Items.Count > 0) ? (Math.Min(Items.Count - 1, SelectedIndex + 1)) : (-1));
			}

			/// <summary>
			/// Selects the previous item.
			/// </summary>
			internal void SelectPreviousItem()
			{
				// Steps back and stops at the first item; an empty list gets -1.
				SelectedIndex = ((Items.Count > 0) ? (Math.Max(0, SelectedIndex - 1)) : (-1));
			}

			/// <summary>
			/// Gets the DPI scale factor for the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.BarComboBoxLink" />.
			/// </summary>
			/// <value>A <see cref="T:System.Drawing.SizeF" /> that represents the DPI scale; Half-size sets the scale factor to 0.5. Double- size sets the scale factor to 2.</value>
			[Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public SizeF DpiScaleFactor
			{
				get
				{
					return dpiScaleFactor;
				}
			}

			/// <summary>
			/// Gets a value indicating whether the active layout orientation is right to left.
			/// </summary>
			/// <value>
			/// <c>true</c> if the active layout orientation is right to left; otherwise, <c>false</c>.
			/// </value>
			public bool IsRightToLeft
			{
				get
				{
					return this.RightToLeft == RightToLeft.Yes;
				}
			}

			/// <summary>
			/// Raises the <see cref="M:System.Windows.Forms.Control.OnKeyDown(System.Windows.Forms.KeyEventArgs)" /> method.
			/// </summary>
			/// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs" /> containing the data for the event.</param>
			protected override void OnKeyDown(KeyEventArgs e)
			{
				// Keys pressed in the list are routed to the owner link so navigation and commit
				// behave the same as in the text box, and the list's own key handling is
				// suppressed.
				if (ownerLink != null)
					ownerLink.ProcessKeyDown(e.KeyCode);
				e.Handled = true;
			}

			/// <summary>
			/// Raises the <see cref="M:System.Windows.Forms.Control.OnMouseMove(System.Windows.Forms.MouseEventArgs)" /> method.
			/// </summary>
			/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> containing the data for the event.</param>
			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);
				// Hover tracks selection so the row under the pointer is the one committed on
				// mouse-up; -1 means the pointer is over no item.
				int num = IndexFromPoint(e.X, e.Y);
				if (num != -1)
				{
					SelectedIndex = num;
				}
			}

			/// <summary>
			/// Raises the <see cref="M:System.Windows.Forms.Control.OnMouseUp(System.Windows.Forms.MouseEventArgs)" /> method.
			/// </summary>
			/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> containing the data for the event.</param>
			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);
				(base.Parent as BarComboBoxLink.DropDownPopup).DialogResult = DialogResult.OK;
				(base.Parent as BarComboBoxLink.DropDownPopup).HidePopup();
			}

			/// <summary>
			/// Processes Windows messages received by the <see cref="T:System.Windows.Forms.ListControl" />.
			/// </summary>
			/// <param name="msg">The Windows Message to process.</param>
			protected override void WndProc(ref Message msg)
			{
				switch (msg.Msg)
				{
					// This message is answered with 0 and not passed to the base list box.
					case QuaneniaSoftware.Win32.NativeMethods.WM_DPICHANGED_BEFOREPARENT:
						msg.Result = new IntPtr(0);
						return;
					// This message is answered with 1 and the list is then repainted.
					case QuaneniaSoftware.Win32.NativeMethods.WM_PRINT:
						msg.Result = new IntPtr(1);
						break;
					default:
						base.WndProc(ref msg);
						return;
				}
				Invalidate();
			}

			#region Event Handlers

			/// <summary>
			/// Raises the <see cref="E:System.Windows.Forms.ListControl.DrawItem" /> event.
			/// </summary>
			/// <param name="e">A <see cref="T:System.Windows.Forms.DrawItemEventArgs" /> that contains the event data.</param>
			protected override void OnDrawItem(DrawItemEventArgs e)
			{
				Graphics graphics = e.Graphics;
				// An index of -1 occurs when the list has no items; only the window background is
				// filled.
				if (e.Index == -1)
				{
					var colorScheme = this.ownerLink?.RendererResolved.ResolvedColorScheme();
					SolidColorBackgroundFill.Draw(graphics, e.Bounds, colorScheme.GetKnownColor(KnownColor.Window));
					return;
				}
				if (ownerLink == null)
				{
					return;
				}
				ownerLink.RendererResolved?.DrawComboBoxLinkItem(e, ownerLink, Items[e.Index]);
			}

			/// <summary>
			/// Sends the message to be configured for dark theme.
			/// </summary>
			protected override void OnHandleCreated(EventArgs e)
			{
				base.OnHandleCreated(e);
				// A dark native theme is applied only when the owner's resolved color scheme is
				// dark.
				var colorScheme = this.ownerLink?.RendererResolved.ResolvedColorScheme();
				if (colorScheme != null)
				{
					if (colorScheme.Intent.IsDarkColorScheme())
					{
						QuaneniaSoftware.Win32.NativeMethods.SetDarkTheme(this, true, true);
					}
				}
			}

			#endregion Event Handlers
		}
		#endregion DropDownListBox Class

		#region DropDownPopup Class

		private class DropDownPopup
			: PopupControl
		{
			private BarComboBoxLink ownerLink;

			/// <summary>
			/// Initializes a new instance of the <see cref="DropDownPopup" /> class.
			/// </summary>
			/// <param name="owner">The owner link.</param>
			public DropDownPopup(BarComboBoxLink owner)
			{
				ownerLink = owner;
				DropDownListBox listBox = new DropDownListBox(owner);
				listBox.Items.AddRange(owner.Command.Items.ToArray());
				listBox.UpdateSize();
				// Clamps the command's index to the last list entry so a stale index past the end
				// of the list is not applied; on an empty list this yields -1, which leaves
				// nothing selected.
				listBox.SelectedIndex = Math.Min(owner.Command.SelectedIndex, listBox.Items.Count - 1);
				// Drop shadows are turned off for this popup.
				this.DropShadowEnabled = false;
				base.Controls.Add(listBox);
				// The popup takes the list's size so the list fills it exactly.
				base.Size = listBox.Size;
			}

			/// <summary>
			/// Shows the control near the button.
			/// </summary>
			internal void UpdateLocation()
			{
				Size size = base.Size;
				Rectangle ownerBounds = ownerLink.ScreenBounds;
				Screen screen = Screen.FromRectangle(ownerBounds);
				Point point;
				// Opens above the link when opening below would pass the bottom of the working
				// area.
				if (ownerBounds.Bottom + size.Height > screen.WorkingArea.Bottom)
				{
					point = new Point(ownerBounds.Left, ownerBounds.Top - size.Height);
				}
				else
				{
					point = new Point(ownerBounds.Left, ownerBounds.Bottom);
				}
				Rectangle rectangle = new Rectangle(point, size);
				// The screen is looked up again for the final rectangle because opening above can
				// move it onto another monitor.
				screen = Screen.FromRectangle(rectangle);
				if (screen == null)
				{
					screen = Screen.PrimaryScreen;
				}
				// Shifts horizontally and then vertically to keep the list inside the working
				// area; a list larger than the area stays aligned to its left or top edge.
				if (rectangle.Left < screen.WorkingArea.Left)
				{
					Rectangle workingArea = screen.WorkingArea;
					rectangle.Offset(workingArea.Left - rectangle.Left, 0);
				}
				else if (rectangle.Right > screen.WorkingArea.Right)
				{
					Rectangle workingArea = screen.WorkingArea;
					rectangle.Offset(workingArea.Right - rectangle.Right, 0);
				}
				if (rectangle.Top < screen.WorkingArea.Top)
				{
					Rectangle workingArea = screen.WorkingArea;
					rectangle.Offset(0, workingArea.Top - rectangle.Top);
				}
				else if (rectangle.Bottom > screen.WorkingArea.Bottom)
				{
					Rectangle workingArea = screen.WorkingArea;
					rectangle.Offset(0, workingArea.Bottom - rectangle.Bottom);
				}
				base.Location = rectangle.Location;
			}

			/// <summary>
			/// Gets the list box.
			/// </summary>
			/// <value>The list box.</value>
			internal DropDownListBox ItemList
			{
				// The popup constructor adds the list box as its only child, so index 0 is always
				// that list box.
				get { return (DropDownListBox)base.Controls[0]; }
			}
		}

		#endregion DropDownPopup Class
	}
}
