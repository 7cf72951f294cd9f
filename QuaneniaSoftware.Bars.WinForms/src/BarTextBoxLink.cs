using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.UI.WinForms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Represents a command link that displays a text box.
	/// </summary>
	[TypeConverter(typeof(BarTextBoxLinkConverter))]
	public class BarTextBoxLink : BarCustomControlLink
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BarTextBoxLink"/> class.
		/// </summary>
		/// <param name="command">The <see cref="BarTextBoxCommand"/> to which this link is linked.</param>
		public BarTextBoxLink(BarTextBoxCommand command) : base(command, new BarCustomControlLinkTextBox())
		{
			this.InternalTextBox.Text = command.ControlValue;
			command.ControlValueChanged += new EventHandler(Command_ControlValueChanged);
		}

		/// <summary>
		/// Occurs when the control value of the command changes.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void Command_ControlValueChanged(object sender, EventArgs e)
		{
			// Synchronize the text box with the command value
			if (this.InternalTextBox.Text != this.Command.ControlValue)
				this.InternalTextBox.Text = this.Command.ControlValue;
		}

		/// <summary>
		/// Gets the text box hosted by this link.
		/// </summary>
		/// <value>The text box hosted by this link.</value>
		private BarCustomControlLinkTextBox InternalTextBox
		{
			get
			{
				return (BarCustomControlLinkTextBox)this.Control;
			}
		}

		/// <summary>
		/// Returns the size that is required when the Dock or Anchor properties of the control are taken into account.
		/// </summary>
		/// <param name="finalSize">Final size.</param>
		/// <returns>The size that is the least amount of space that can contain the control and satisfy its layout requirements.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// Call the base
			base.ArrangeOverride(finalSize);

			// Layout of the child text box needs a Graphics and a position relative to the bar
			// control, so nothing is arranged until the link is hosted on a bar.
			IBarControl oBarControl = this.BarControl;
			if (oBarControl != null) 
			{
				// Get the position
				Graphics oGraphics = this.CreateGraphics();
				if (oGraphics != null) 
				{
					// The link's origin is mapped into the bar control's coordinates, so the
					// rectangle passed to the renderer is in bar space, not link space.
					Point oControlPosition = this.TransformToAncestor(oBarControl.Control as IUIElement).Transform(new Point(0, 0));
					// Create the rect
					Rectangle oRect = new Rectangle(oControlPosition, finalSize);

					// Create proxy PaintEventArgs
					PaintEventArgs e = new PaintEventArgs(oGraphics, oRect);
					
					this.RendererResolved?.ArrangeTextBoxChildControl(e, oRect, this);

					// The Graphics is created here, so it is disposed here. The proxy
					// PaintEventArgs built from it must not outlive this block.
					oGraphics.Dispose();
				}
			}

			return finalSize;
		}

		/// <summary>
		/// Gets the command associated with the toolbar button.
		/// </summary>
		/// <value>The command associated with the toolbar button.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "This is an Quanenia-only scenario.")]
		public new BarTextBoxCommand Command
		{
			get
			{
				return (BarTextBoxCommand)this.CommandCore;
			}
		}

		/// <summary>
		/// Releases the resources used by the BarTextBoxLink.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Only managed cleanup unhooks the command event. Without it, the command would keep
			// this link alive and keep calling into a disposed text box.
			if (disposing == true)
			{
				if (this.Command != null)
					this.Command.ControlValueChanged -= new EventHandler(this.Command_ControlValueChanged);
			}

			// Call the base
			base.Dispose(disposing);
		}

		/// <summary>
		/// Focuses the control.
		/// </summary>
		public override void Focus()
		{
			// Select all text
			this.InternalTextBox.SelectAll();

			// Focus
			base.Focus();
		}

		/// <summary>
		/// Returns the mouse cursor to display when the mouse is over this control.
		/// </summary>
		/// <param name="point">The point to examine.</param>
		/// <returns>The cursor to display, or <c>null</c> if no specific cursor applies.</returns>
		public override Cursor GetCursor(Point point)
		{
			// Disabled commands and customize mode show the default cursor. Otherwise the I-beam
			// appears only within a 2-pixel inset of the bounds, so the edge pixels keep the
			// default cursor.
			if (this.Command.Enabled == true)
			{
				IBarControl oBarControl = this.BarControl;
				if ((oBarControl != null) && (oBarControl.InCustomizeMode == true))
					return null;

				Rectangle oControlBounds = this.Bounds;
				oControlBounds.Inflate(-2, -2);

				if (oControlBounds.Contains(point) == true)
					return Cursors.IBeam;
			}

			return null;
		}

		/// <summary>
		/// Returns the current draw state of the control.
		/// </summary>
		/// <returns>The current draw state of the control.</returns>
		public UIElementDrawState GetDrawState()
		{
			UIElementDrawState oReturnValue = UIElementDrawState.Normal;

			IBarControl oBarControl = this.BarControl;
			bool bIsActive = ((oBarControl != null) && (oBarControl.SelectedCommandLink == this));

			// Hot tracking applies only when this bar is on a popup or is the top-level bar (or
			// none is top level), and no other link on it is selected.
			bool bDrawHot = ((oBarControl != null) &&
				((oBarControl.IsOnPopup == true) ||
				(BarPopupManager.Instance.GetTopLevelBarControl() == null) ||
				(BarPopupManager.Instance.GetTopLevelBarControl() == oBarControl)) &&
				((bIsActive == true) || (oBarControl.SelectedCommandLink == null)));

			// With no button held, a cursor over the hosted box counts as hovering, even when the
			// link's own mouse state does not report it.
			bool bSimulateMouseDirectlyOver = ((Control.MouseButtons == MouseButtons.None) &&
				(this.InternalTextBox.RectangleToScreen(this.InternalTextBox.ClientRectangle).Contains(Control.MousePosition)));

			if (this.GetEnabled() == false)
				oReturnValue |= UIElementDrawState.Disabled;

			// In customize mode the link is drawn with no Pressed or Hot state; only Disabled can
			// be set.
			if ((oBarControl == null) || (oBarControl.InCustomizeMode == false))
			{
				if (bIsActive == true)
					oReturnValue |= UIElementDrawState.Pressed;

				if (((bDrawHot == true) &&
					((this.InternalTextBox.Focused == true) || (((IInputElement)this).IsMouseDirectlyOver == true))) ||
					(bSimulateMouseDirectlyOver == true))
					oReturnValue |= UIElementDrawState.Hot;
			}

			return oReturnValue;
		}

		/// <summary>
		/// Gets whether this UI element should automatically invalidate when a Mouse event occurs.
		/// </summary>
		/// <value>
		/// <c>true</c> if the UI element should automatically invalidate when a Mouse event occurs; otherwise, <c>false</c>. The default value is <c>false</c>.
		/// </value>
		protected override bool InvalidateOnMouseEvents
		{
			get
			{
				// Returning true repaints the link on mouse events, because its hot state depends
				// on the mouse position.
				return true;
			}
		}

		/// <summary>
		/// Raises the LostFocus event.
		/// </summary>
		/// <param name="e">An EventArgs object that contains the event data.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			// Blur the link
			this.Blur(false);

			// Commits only when the text differs from the command value. Tabbing away or reverting
			// with Escape therefore raises no click.
			if (this.Command.ControlValue != this.InternalTextBox.Text)
			{
				// Assign
				this.Command.ControlValue = this.InternalTextBox.Text;

				// Process
				this.Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, this));
			}
		}

		/// <summary>
		/// Raises the MouseDown event.
		/// </summary>
		/// <param name="e">A MouseEventArgs that contains the event data.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Pass the event args along.")]
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Rectangle oBoundsInflated = this.Bounds;
			// Clicks in customize mode do not focus the box, so the link can be dragged or
			// selected instead of edited.
			if (oBoundsInflated.Contains(e.X, e.Y) == true)
			{
				// Ignore if we are in a customize mode
				IBarControl oBarControl = this.BarControl;
				if ((oBarControl != null) && (oBarControl.InCustomizeMode == false))
				{
					// Focus
					this.Focus();
				}
			}

			// Call the base
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Paints the control for default renderers.
		/// </summary>
		/// <param name="e">The arguments for the event.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Pass the event args along.")]
		protected override void OnRender(PaintEventArgs e)
		{
			// Get the renderer
			IBarRenderer renderer = this.RendererResolved;
			if (renderer != null) 
			{
				renderer.DrawTextBoxLink(e, this.Bounds, this);
				renderer.DrawCommandLinkSelectionBorder(e, this.Bounds, this);
			}
		}

		/// <summary>
		/// Called when when the control receives a key-down message.
		/// </summary>
		/// <param name="key">The character of the key that was pressed.</param>
		/// <returns>A DefaultableBoolean value that will be set to <see cref="DefaultableBoolean.False"/> if the key was not processed, <see cref="DefaultableBoolean.True"/> if the key was processed, or <see cref="DefaultableBoolean.Default"/> if the base class' default key processing should be invoked.</returns>
		[SuppressMessage("Microsoft.Design", "CA1025:ReplaceRepetitiveArgumentsWithParamsArray")]
		protected internal override DefaultableBoolean ProcessKeyDown(Keys key)
		{
			switch (key)
			{
				// Selecting the parent takes focus from the box first, so its lost-focus commit
				// runs before the bar moves to the next link.
				case Keys.Tab :
				{
					// Activate the parent (cancels editing/selecting)
					Control oParent = this.InternalTextBox.Parent;
					if (oParent != null) 
						oParent.Select();

					IBarControl oBarControl = this.BarControl;
					if (oBarControl != null) 
					{
						// Remove the active bar control
						BarPopupManager.Instance.SetActiveBarControl(null, oBarControl);

						// Move to the next link
						oBarControl.SelectNextCommandLink();
					}
					return DefaultableBoolean.True;
				}

				// Same as Tab, but moves to the previous link.
				case Keys.Shift | Keys.Tab :
				{
					// Activate the parent (cancels editing/selecting)
					Control oParent = this.InternalTextBox.Parent;
					if (oParent != null) 
						oParent.Select();

					IBarControl oBarControl = this.BarControl;
					if (oBarControl != null) 
					{
						// Remove the active bar control
						BarPopupManager.Instance.SetActiveBarControl(null, oBarControl);

						// Move to the previous link
						oBarControl.SelectPreviousCommandLink();
					}
					return DefaultableBoolean.True;
				}

				// Enter commits even when the text is unchanged, so the click event is raised on
				// every Enter. Returning False keeps the key from reaching the text box.
				case Keys.Return :
					// Commit the text
					this.Command.ControlValue = this.InternalTextBox.Text;

					// Process
					this.Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, this));
					return DefaultableBoolean.False;

				// The text is restored before Blur, so the lost-focus handler sees no difference
				// and neither commits nor raises a click.
				case Keys.Escape :
					// Revert the text
					this.InternalTextBox.Text = this.Command.ControlValue;
					this.Blur();
					return DefaultableBoolean.False;

				// Up and Down are swallowed so they neither move the caret nor reach the text box.
				case Keys.Up :
				case Keys.Down :
					return DefaultableBoolean.False;

				case Keys.Left :
				case Keys.Right :
					// When the box is not focused, Left and Right return False, leaving navigation
					// between links to the bar control.
					if (this.InternalTextBox.Focused == true)
					{
						int iSelectionStart;
						if (this.InternalTextBox.SelectionLength > 0)
							iSelectionStart = this.InternalTextBox.SelectionStart + (key == Keys.Left ? 0 : this.InternalTextBox.SelectionLength);
						else if (key == Keys.Left)
							iSelectionStart = Math.Max(0, this.InternalTextBox.SelectionStart - 1);
						else
							iSelectionStart = Math.Min(this.InternalTextBox.Text.Length, this.InternalTextBox.SelectionStart + 1);

						this.InternalTextBox.Select(iSelectionStart, 0);

						// True marks the key as handled, so the bar does not also treat Left or
						// Right as moving between links while the box has focus.
						return DefaultableBoolean.True;
					}
					else
						return DefaultableBoolean.False;
			}

			// Give us focus (allows pressing a letter to go into editing mode)
			if (this.InternalTextBox.Focused == false)
				this.Focus();

			// These editing combinations return Default so the text box applies its own handling
			// after the focus call above.
			switch (key)
			{
				// Key-combos that we let flow through to textbox
				case Keys.Control | Keys.Back :
				case Keys.Control | Keys.End :
				case Keys.Control | Keys.Home :
				case Keys.Control | Keys.Left :
				case Keys.Control | Keys.Up :
				case Keys.Control | Keys.Right :
				case Keys.Control | Keys.Down :
				case Keys.Control | Keys.Delete :
				case Keys.Control | Keys.A :
				case Keys.Control | Keys.C :
				case Keys.Control | Keys.V :
				case Keys.Control | Keys.X :
				case Keys.Control | Keys.Y :
				case Keys.Control | Keys.Z :
				case Keys.Control | Keys.Shift | Keys.End :
				case Keys.Control | Keys.Shift | Keys.Home :
				case Keys.Control | Keys.Shift | Keys.Left :
				case Keys.Control | Keys.Shift | Keys.Up :
				case Keys.Control | Keys.Shift | Keys.Right :
				case Keys.Control | Keys.Shift | Keys.Down :
					return DefaultableBoolean.Default;
			}

			// Alt combinations are dropped only while the Menu key is actually held.
			if (((key & Keys.Alt) == Keys.Alt) && ((Control.ModifierKeys & Keys.Menu) == Keys.Menu))
				return DefaultableBoolean.False;

			// Keys without Control, including plain letters, go to the text box. Alt combinations
			// without Control were already let through by this check.
			if ((key & Keys.Control) != Keys.Control)
				return DefaultableBoolean.Default;

			if ((key & Keys.Alt) == Keys.Alt)
				return DefaultableBoolean.Default;

			// Any control + keycombos that we don't explicitly process should be ignored
			return DefaultableBoolean.False;
		}
	}
}
