using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Changes the opacity of registered controls while the Ctrl key is held.
	/// </summary>
	internal class uDk
	{
		/// <summary>
		/// Represents the state of the tip preview.
		/// </summary>
		private enum TipState
		{
			/// <summary>
			/// The tip preview isn't showing.
			/// </summary>
			Hidden,

			/// <summary>
			/// The tip preview shows once the timer elapses while the keys are still pressed.
			/// </summary>
			Showing,

			/// <summary>
			/// The tip preview is showing.
			/// </summary>
			Shown,
		}

		private List<ControlRecord> controlRecords;
		private GDZ timer;
		private TipState state;

		/// <summary>
		/// Initializes a new instance of the <see cref="uDk"/> class.
		/// </summary>
		/// <param name="editor">
		/// The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor"/> associated with this instance.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="editor"/> is <c>null</c>.
		/// </exception>
		public uDk(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException("editor");

			// The timer calls ExecuteTime when it elapses; StartShowingTip sets the 500 ms delay.
			this.timer = editor.Ray().QB9("KeyboardReactiveToolBarManager.Timer", new Action(this.ExecuteTime));
		}

		private static bool IsShowTipKeysPressed()
		{
			ModifierKeys modifierKeys = IDy.uc5();
			// Ctrl with Alt is left out, since that combination is also AltGr.
			bool flag = (modifierKeys & ModifierKeys.Control) == ModifierKeys.Control;
			bool flag2 = (modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt;
			return (flag && !flag2);
		}

		private int FindFormRecord(Control control)
		{
			int num = -1;

			if (this.controlRecords != null)
			{
				for (int index = this.controlRecords.Count - 1; index >= 0; index--)
				{
					Control formControl = this.controlRecords[index].GetControl();

					// A dead weak reference means the control was collected, so its record is
					// pruned during the search.
					if (formControl == null)
					{
						// Drop records of collected controls
						this.controlRecords.RemoveAt(index);
						// The scan runs backward, so a removal at a lower index shifts the found
						// index down by one.
						if (num != -1)
							num--;
					}
					else if (formControl == control)
						num = index;
				}
			}

			return num;
		}

		private static bool IsModifierKey(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.ControlKey:
				// Menu is the Alt key; releasing Alt while Ctrl is held must also re-check the
				// state.
				case Keys.Menu:
					return true;

				default:
					return false;
			}
		}

		private void ExecuteTime()
		{
			// Ignores a stale tick after the state has already left Showing.
			if (this.state != TipState.Showing)
				return;

			// The keys are checked again, since they may have been released during the delay.
			if (!uDk.IsShowTipKeysPressed())
				this.HideTip();
			else
				this.ShowTip();
		}

		private void HideTip()
		{
			if (this.state == TipState.Hidden)
				return;

			if (this.controlRecords != null)
			{
				for (int index = this.controlRecords.Count - 1; index >= 0; index--)
				{
					System.Windows.Forms.Control control = this.controlRecords[index].GetControl();

					if (control != null)
						uDk.AnimateOpacity(control, 1.0d, 100);
					else
						this.controlRecords.RemoveAt(index);
				}
			}

			this.state = TipState.Hidden;
		}

		private void ShowTip()
		{
			if (this.state == TipState.Shown)
				return;

			if (this.controlRecords != null)
			{
				for (int index = this.controlRecords.Count - 1; index >= 0; index--)
				{
					System.Windows.Forms.Control control = this.controlRecords[index].GetControl();

					if (control != null)
						uDk.AnimateOpacity(control, this.controlRecords[index].ControlKeyDownOpacity, 200);
					else
						this.controlRecords.RemoveAt(index);
				}
			}

			this.state = TipState.Shown;
		}

		private static void AnimateOpacity(Control control, double opacity, int duration)
		{
			Form form = control.FindForm();

			// Only a form that hosts just this control is faded through its opacity; otherwise the
			// control is only kept visible.
			if ((form != null) && (form.Opacity != opacity) && (form.Controls.Count == 1) && (form.Controls[0] == control))
				form.Opacity = opacity;
			else
				control.Visible = true;
		}

		/// <summary>
		/// Attempts to start showing the tip preview.
		/// </summary>
		private void StartShowingTip()
		{
			if (this.state != TipState.Hidden)
				return;

			this.state = TipState.Showing;

			// A running timer is left alone, so repeated key events don't restart the delay.
			if (!this.timer.IsEnabled)
				this.timer.Start(500);
		}

		/// <summary>
		/// Immediately hides the tip preview.
		/// </summary>
		public void xMS()
		{
			this.HideTip();
		}

		/// <summary>
		/// Processes a key event.
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs"/> that contains the event data.</param>
		public void WMh(KeyEventArgs e)
		{
			// Non-modifier keys are ignored while hidden, but once the tip is pending or shown any
			// key re-checks the modifiers.
			if (uDk.IsModifierKey(e) || (this.state != TipState.Hidden))
			{
				if (uDk.IsShowTipKeysPressed())
					this.StartShowingTip();
				else
					this.HideTip();
			}
		}

		/// <summary>
		/// Registers the specified <see cref="Control"/> to keep track of its visibility.
		/// </summary>
		/// <param name="control">The <see cref="Control"/> to register.</param>
		/// <param name="controlKeyDownOpacity">
		/// The opacity of the <paramref name="control"/> when the associated key is down.  If <c>1.0</c>, this method does nothing.
		/// </param>
		public void MMp(Control control, double controlKeyDownOpacity)
		{
			// An opacity of 1.0 would cause no visible change, so the control is not registered.
			if ((control != null) && (controlKeyDownOpacity != 1.0d))
			{
				if (this.controlRecords == null)
					this.controlRecords = new List<ControlRecord>();

				// Each control is registered only once; the first opacity wins.
				if (this.FindFormRecord(control) == -1)
					this.controlRecords.Add(new ControlRecord(control, controlKeyDownOpacity));

				// Stops a pending show tick after the record list changes.
				this.timer.Stop();
			}
		}

		/// <summary>
		/// Removes a <see cref="Control"/> that has been previously registered using <see cref="MMp"/>.
		/// </summary>
		/// <param name="control">
		/// The <see cref="Control"/> to remove.  If <c>null</c>, this method does nothing.
		/// </param>
		public void SM9(Control control)
		{
			if (control != null)
			{
				int index = this.FindFormRecord(control);
				if (index != -1)
					this.controlRecords.RemoveAt(index);
			}
		}

		/// <summary>
		/// Represents a reference to a control and its desired preview opacity when the control key is down.
		/// </summary>
		private class ControlRecord
		{
			private WeakReference controlReference;
			private double controlKeyDownOpacity;

			/// <summary>
			/// Initializes a new instance of the <see cref="ControlRecord"/> class.
			/// </summary>
			/// <param name="control">
			/// The <see cref="Control"/> to which this instance holds a weak reference.
			/// </param>
			/// <param name="controlKeyDownOpacity">The opacity of the <paramref name="control"/> when the associated key is down.</param>
			/// <exception cref="ArgumentNullException">
			/// <paramref name="control"/> is <c>null</c>.
			/// </exception>
			public ControlRecord(Control control, double controlKeyDownOpacity)
			{
				if (control == null)
					throw new ArgumentNullException("control");

				this.controlReference = new WeakReference(control);
				this.ControlKeyDownOpacity = controlKeyDownOpacity;
			}

			/// <summary>
			/// Gets the opacity of the control when the associated key is down.
			/// </summary>
			/// <value>The opacity of the control when the associated key is down.</value>
			public double ControlKeyDownOpacity
			{
				get
				{
					return this.controlKeyDownOpacity;
				}
				private set
				{
					this.controlKeyDownOpacity = value;
				}
			}

			/// <summary>
			/// Returns the <see cref="Control"/> to which the weak reference points.
			/// </summary>
			/// <returns>The <see cref="Control"/> to which the weak reference points.</returns>
			public Control GetControl()
			{
				if (this.controlReference == null)
					return null;

				// Clears the dead reference so later calls return null without querying the weak
				// reference.
				if (!this.controlReference.IsAlive)
				{
					this.controlReference = null;
					return null;
				}

				return this.controlReference.Target as Control;
			}
		}
	}
}
