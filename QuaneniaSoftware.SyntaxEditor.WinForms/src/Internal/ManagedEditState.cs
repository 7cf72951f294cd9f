using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Manages <see cref="Control"/> states used while in edit mode.
	/// </summary>
	internal partial class ManagedEditState
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ManagedEditState"/> class.
		/// </summary>
		/// <param name="syntaxEditor">The hosting <see cref="UI.WinForms.Controls.SyntaxEditor.SyntaxEditor"/>.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="syntaxEditor"/> is <see langword="null"/>.</para>
		/// </exception>
		public ManagedEditState(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor)
		{
			// Validate arguments
			if (syntaxEditor == null) throw new ArgumentNullException("syntaxEditor");

			// The deferred call runs OnRestoreTimerTick only when started by SetWaitForReset.
			restoreTimer = syntaxEditor.Invoker.CreateDeferredCallInvoker("ResetControlState", new Action(this.OnRestoreTimerTick));
		}

		/// <summary>
		/// Occurs when the deferred restore timer is invoked.
		/// </summary>
		private void OnRestoreTimerTick()
		{
			// The timer only acts if no reset or restore happened during the delay. If the key is
			// still held when it fires, the key-down display is applied; otherwise the controls
			// are restored.
			if (this.state == ControlState.WaitingForReset)
			{
				if (IsCompositeControlKeyPressed())
					this.ResetControlState();
				else
					this.RestoreControlState();
			}
		}

		/// <summary>
		/// Returns a boolean value indicating if the current composite control keys are pressed.
		/// </summary>
		/// <returns><see langword="true"/> if the current composite control keys are pressed; otherwise, <see langword="false"/>.</returns>
		private static bool IsCompositeControlKeyPressed()
		{
			ModifierKeys modifierKeys = KeyUtility.ModifierKeys;
			bool isAltPressed = (modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt;
			bool isShiftPressed = (modifierKeys & ModifierKeys.Shift) == ModifierKeys.Shift;
			// Alt must be down with Shift up. Alt+Shift does not count.
			return isAltPressed && !isShiftPressed;
		}

		/// <summary>
		/// Returns the index to the first <see cref="ControlInfo"/> for the specified <paramref name="control"/>.
		/// </summary>
		/// <param name="control">The <see cref="Control"/> to find.</param>
		/// <returns>The index to the first <see cref="ControlInfo"/> for the specified <paramref name="control"/>.
		/// or -1 if not found.</returns>
		private int IndexOfControlInfoForControl(Control control)
		{
			int result = -1;
			if (this.controlInfoList != null)
			{
				int index = this.controlInfoList.Count - 1;
				while (index >= 0)
				{
					Control testControl = this.controlInfoList[index].Control;
					if (testControl == null)
					{
						// The control referenced was garbage collected
						this.controlInfoList.RemoveAt(index);
						// The scan runs backward, so a removal at a lower index shifts an already
						// found match down one slot. The match ends up as the lowest-indexed entry
						// for the control.
						if (result != -1)
							result--;
					}
					else if (testControl == control)
						result = index;

					index--;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns a boolean value indicating if the <paramref name="e"/> represents a key combination that would enable modifying the
		/// disabled composite control's current state.
		/// </summary>
		/// <param name="e"><see cref="KeyEventArgs"/> for the current event.</param>
		/// <returns><see langword="true"/> if <paramref name="e"/> represents a key modification; otherwise, <see langword="false"/>.</returns>
		private static bool IsCompositeControlKeyModification(KeyEventArgs e)
		{
			Keys modifiers = e.KeyData;
			// Pressing Ctrl or Alt by itself reports the modifier flag together with its own key
			// code. Only those lone presses start the display change.
			return (modifiers == (Keys.Control | Keys.ControlKey)) || (modifiers == (Keys.Alt | Keys.Menu));
		}

		/// <summary>
		/// Resets the control state.
		/// </summary>
		private void ResetControlState()
		{
			// The key-down display is already applied, so it is not repeated while the key stays
			// held.
			if (this.state == ControlState.WaitingForRestore)
				return;

			if (this.controlInfoList != null)
			{
				// Save control states when key down state
				for (int index = this.controlInfoList.Count - 1; index >= 0; index--)
				{
					Control control = this.controlInfoList[index].Control;
					if (control == null)
						this.controlInfoList.RemoveAt(index);
					else
						UpdateControlDisplay(control, this.controlInfoList[index].ControlKeyDownOpacity, 200);
				}
			}

			this.state = ControlState.WaitingForRestore;
		}

		/// <summary>
		/// Restores the control state.
		/// </summary>
		private void RestoreControlState()
		{
			// Also runs from WaitingForReset, which cancels a pending reset before it takes
			// effect.
			if (this.state != ControlState.None)
			{
				if (this.controlInfoList != null)
				{
					// Restore control states when key down state
					for (int index = this.controlInfoList.Count - 1; index >= 0; index--)
					{
						Control control = this.controlInfoList[index].Control;
						if (control == null)
							this.controlInfoList.RemoveAt(index);
						else
							UpdateControlDisplay(control, 1.0, 100);
					}
				}

				this.state = ControlState.None;
			}
		}

		/// <summary>
		/// Updates the display of the specified control for an opacity state.
		/// </summary>
		/// <param name="control">The <see cref="Control"/> to update.</param>
		/// <param name="opacity">The target opacity.</param>
		/// <param name="duration">The duration in milliseconds.</param>
		private static void UpdateControlDisplay(Control control, double opacity, int duration)
		{
			control.Visible = true;
		}

		/// <summary>
		/// Sets the state to wait for a reset.
		/// </summary>
		private void SetWaitForReset()
		{
			if (this.state == ControlState.None)
			{
				this.state = ControlState.WaitingForReset;
				// A running timer is left alone, so it fires 500 ms after the first qualifying key
				// press rather than after the last one.
				if (!this.restoreTimer.IsEnabled)
					this.restoreTimer.Start(500);
			}
		}

		/// <summary>
		/// Resets the control state.
		/// </summary>
		public void ResetState()
		{
			this.RestoreControlState();
		}

		/// <summary>
		/// Handles key down events to use custom key down handling logic.
		/// </summary>
		/// <param name="e"><see cref="KeyEventArgs"/> for the current event.</param>
		public void HandleKeyDown(KeyEventArgs e)
		{
			// Once the state has left None, every key press re-checks the modifiers. Releasing Alt
			// or adding Shift then restores the controls.
			if (IsCompositeControlKeyModification(e) || (this.state != ControlState.None))
			{
				if (IsCompositeControlKeyPressed())
					this.SetWaitForReset();
				else
					this.RestoreControlState();
			}
		}

		/// <summary>
		/// Sets the opacity state for a specified control.
		/// </summary>
		/// <param name="control">The <see cref="Control"/> to set the opacity for.</param>
		/// <param name="keyDownOpacity">The opacity to use when the Control key is pressed.</param>
		public void SetOpacityState(Control control, double keyDownOpacity)
		{
			// An opacity of exactly 1 would not change anything, so the control is not tracked.
			if ((control == null) || (keyDownOpacity == 1))
				return;

			if (this.controlInfoList == null)
				this.controlInfoList = new List<ControlInfo>();

			// A duplicate call keeps the first opacity given for that control.
			if (this.IndexOfControlInfoForControl(control) == -1)
				this.controlInfoList.Add(new ControlInfo(control, keyDownOpacity));

			// A newly shown control must not be changed by a timer started before it appeared.
			this.restoreTimer.Stop();
		}

		/// <summary>
		/// Clears the opacity state for a specified control.
		/// </summary>
		/// <param name="control">The <see cref="Control"/> to clear the opacity for.</param>
		public void ClearOpacityState(Control control)
		{
			if (control == null)
				return;

			// Remove control info
			int index = this.IndexOfControlInfoForControl(control);
			// Only the lowest-indexed entry for the control is removed.
			if (index != -1)
				this.controlInfoList.RemoveAt(index);
		}

		/// <summary>
		/// The list of tracked control information.
		/// </summary>
		private List<ControlInfo> controlInfoList;

		/// <summary>
		/// The deferred call invoker used to reset or restore control states.
		/// </summary>
		private DeferredCallInvoker restoreTimer;

		/// <summary>
		/// The current control state.
		/// </summary>
		private ControlState state;

		/// <summary>
		/// Contains information about a <see cref="Control"/>.
		/// </summary>
		private class ControlInfo
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="ControlInfo"/> class.
			/// </summary>
			/// <param name="control">The <see cref="Control"/> for which the info is stored.</param>
			/// <param name="controlKeyDownOpacity">Contains the opacity value to use when the Control key is down.</param>
			/// <exception cref="ArgumentNullException"><paramref name="control"/> is <see langword="null"/>.</exception>
			public ControlInfo(Control control, double controlKeyDownOpacity)
			{
				// Validate arguments
				if (control == null) throw new ArgumentNullException("control");

				// A weak reference lets closed popups be collected while still listed. Their
				// entries are then removed during later scans.
				this.controlReference = new WeakReference(control);
				this.ControlKeyDownOpacity = controlKeyDownOpacity;
			}

			/// <summary>
			/// Gets or sets the opacity value to use when the Control key is down.
			/// </summary>
			/// <value>The opacity value to use when the Control key is down.</value>
			public double ControlKeyDownOpacity { get; private set; }

			/// <summary>
			/// Gets the referenced control.
			/// </summary>
			/// <value>The referenced contorl.</value>
			public Control Control
			{
				get
				{
					if (this.controlReference == null)
						return null;

					if (this.controlReference.IsAlive)
						return this.controlReference.Target as Control;
					else
					{
						// Once the target is gone, the reference is dropped so later reads return
						// null right away.
						this.controlReference = null;
						return null;
					}
				}
			}

			/// <summary>
			/// The weak reference to the control.
			/// </summary>
			private WeakReference controlReference;
		}
	}
}
