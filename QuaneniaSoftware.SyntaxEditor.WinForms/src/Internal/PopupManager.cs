namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Input;
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	/// <summary>
	/// Manages popups that are dependent on the state of keyboard modifier keys.
	/// </summary>
	internal class PopupManager
	{
		/// <summary>
		/// Stores data about a popup.
		/// </summary>
		private class PopupData
		{
			/// <summary>
			/// Held weakly so a registration does not keep a disposed popup alive. Dead entries are
			/// pruned whenever the list is walked.
			/// </summary>
			private WeakReference weakAssociatedControl;

			/// <summary>
			/// Gets the opacity of the popup when the Ctrl key is down.
			/// </summary>
			/// <value>
			/// The opacity of the popup when the Ctrl key is down.
			/// </value>
			public double ControlKeyDownOpacity { get; private set; }

			/// <summary>
			/// Initializes a new instance of the <see cref="PopupData"/> class.
			/// </summary>
			/// <param name="control">The associated control.</param>
			/// <param name="controlKeyDownOpacity">The opacity of the popup when the Ctrl key is down.</param>
			public PopupData(Control control, double controlKeyDownOpacity)
			{
				if (control == null)
					throw new ArgumentNullException();

				weakAssociatedControl = new WeakReference(control);

				ControlKeyDownOpacity = controlKeyDownOpacity;
			}

			/// <summary>
			/// Returns the associated control or <see langword="null"/>.
			/// </summary>
			/// <returns>
			/// The associated control; or <see langword="null"/> if it is no longer alive.
			/// </returns>
			public Control GetAssociatedControl()
			{
				if (weakAssociatedControl == null)
					return null;

				if (weakAssociatedControl.IsAlive)
					return weakAssociatedControl.Target as Control;

				// Drops the dead reference so later calls return null at once.
				this.weakAssociatedControl = null;
				return null;
			}
		}

		/// <summary>
		/// The state of the popup manager.
		/// </summary>
		private enum PopupManagerState
		{
			/// <summary>
			/// Popups are normal.
			/// </summary>
			Normal,

			/// <summary>
			/// The Ctrl key is pressed down and the timer is enabled to update popup opacities.
			/// </summary>
			TimerActive,

			/// <summary>
			/// All popup opacities have been updated.
			/// </summary>
			UpdateComplete
		}

		private List<PopupData> dataList;
		private ExecutionTimer timer;
		/// <summary>
		/// The cycle is Normal, then TimerActive on a Ctrl press, then UpdateComplete once the
		/// timer sees Ctrl still down, then back to Normal on release.
		/// </summary>
		private PopupManagerState state;

		/// <summary>
		/// Initializes a new instance of the <see cref="PopupManager"/> class.
		/// </summary>
		/// <param name="editor">The editor to use to spawn the timer.</param>
		public PopupManager(SyntaxEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException();

			this.timer = editor.ExecutionScheduler.AddTimer("PopupManager", new Action(this.OnTimer));
		}

		/// <summary>
		/// Returns whether the Ctrl key is pressed.
		/// </summary>
		/// <returns>
		/// Whether the Ctrl key is pressed.
		/// </returns>
		private static bool isControlKeyDown()
		{
			var modifierKeys = Keyboard.Default.ModifierKeys;

			var isCtrlPressed = (modifierKeys & ModifierKeys.Control) == ModifierKeys.Control;
			var isAltPressed = (modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt;

			// Ctrl combined with Alt, as in AltGr chords, does not count as Ctrl.
			return isCtrlPressed && !isAltPressed;
		}

		/// <summary>
		/// Returns the index of the <see cref="PopupData"/> that contains the specified control.
		/// </summary>
		/// <param name="control">The target control.</param>
		/// <returns>
		/// The index of the <see cref="PopupData"/> that contains the specified control; or -1 if it was not found.
		/// </returns>
		private int indexOf(Control control)
		{
			int result = -1;

			if (this.dataList != null)
			{
				// Walks backwards so removals do not disturb unvisited indices. A match found
				// earlier sits at a higher index and shifts down when a lower dead entry is
				// removed, hence the decrement.
				for (int i = this.dataList.Count - 1; i >= 0; i--)
				{
					var item = this.dataList[i];

					var itemControl = item.GetAssociatedControl();
					if (itemControl == null)
					{
						// Dangling reference, remove it
						this.dataList.RemoveAt(i);
						if (result != -1)
							result--;
					}
					else if (itemControl == control)
					{
						result = i;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns whether the key event is for pressing the Ctrl or Alt key itself.
		/// </summary>
		/// <param name="eventArgs">The event arguments.</param>
		/// <returns>
		/// Whether the key event is for pressing the Ctrl or Alt key itself.
		/// </returns>
		private static bool isModifierKeyEvent(System.Windows.Forms.KeyEventArgs eventArgs)
		{
			switch (eventArgs.KeyData)
			{
				// KeyData for pressing Ctrl alone includes the Control modifier flag together with
				// ControlKey, and likewise Alt with Menu.
				case Keys.Control | Keys.ControlKey:
				case Keys.Alt | Keys.Menu:
					return true;
				default: 
					return false;
			}
		}

		/// <summary>
		/// Called when the state timer elapses.
		/// </summary>
		private void OnTimer()
		{
			// Ticks that arrive after a reset or completed update are ignored.
			if (this.state != PopupManagerState.TimerActive)
				return;

			if (isControlKeyDown())
				this.updatePopupOpacities();
			else
				this.resetPopupOpacities();
		}

		/// <summary>
		/// Resets all popups to normal opacity.
		/// </summary>
		private void resetPopupOpacities()
		{
			if (this.state == PopupManagerState.Normal)
				return;

			if (this.dataList != null)
			{
				for (int i = this.dataList.Count - 1; i >= 0; i--)
				{
					var control = this.dataList[i].GetAssociatedControl();
					if (control == null)
						this.dataList.RemoveAt(i);
					else
						setPopupOpacity(control, 1, 100);
				}
			}

			this.state = PopupManagerState.Normal;
		}

		/// <summary>
		/// Updates all popups to the opacity they use while the Ctrl key is down.
		/// </summary>
		private void updatePopupOpacities()
		{
			if (this.state == PopupManagerState.UpdateComplete)
				return;

			if (this.dataList != null)
			{
				for (int i = this.dataList.Count - 1; i >= 0; i--)
				{
					var control = this.dataList[i].GetAssociatedControl();
					if (control != null)
						setPopupOpacity(control, this.dataList[i].ControlKeyDownOpacity, 200);
					else
						this.dataList.RemoveAt(i);
				}
			}

			this.state = PopupManagerState.UpdateComplete;
		}

		/// <summary>
		/// Changes the opacity of popups to the specified opacity.
		/// </summary>
		/// <param name="control">The target control.</param>
		/// <param name="opacity">The target opacity.</param>
		/// <param name="duration">The duration of the change.</param>
		private static void setPopupOpacity(Control control, double opacity, int duration) {

			control.Visible = true;
		}

		/// <summary>
		/// Initiates an update of the colors and opacities of all popup helpers that are affected by the modifier keys.
		/// </summary>
		private void pressedControlKey()
		{
			if (this.state != PopupManagerState.Normal)
				return;

			this.state = PopupManagerState.TimerActive;

			// Waits 500 ms before changing popups, so a brief Ctrl tap has no effect.
			if (!this.timer.IsEnabled)
				this.timer.Start(500);
		}

		/// <summary>
		/// Resets the opacities of all popup helpers.
		/// </summary>
		public void Update()
		{
			this.resetPopupOpacities();
		}

		/// <summary>
		/// Processes the key down event for a client.
		/// </summary>
		/// <param name="eventArgs">The event args.</param>
		public void OnKeyDown(System.Windows.Forms.KeyEventArgs eventArgs)
		{
			// An ordinary key is ignored only while popups are normal. Once active, any key
			// re-checks Ctrl, so releasing it resets them.
			if (!isModifierKeyEvent(eventArgs) && (this.state == PopupManagerState.Normal))
				return;

			if (!isControlKeyDown())
			{
				this.resetPopupOpacities();
				return;
			}

			this.pressedControlKey();
		}

		/// <summary>
		/// Registers a control as a dependent of the modifier keys.
		/// </summary>
		/// <param name="control">The target control.</param>
		/// <param name="controlKeyDownOpacity">The opacity to set the control when the Ctrl key is down.</param>
		public void RegisterControl(Control control, double controlKeyDownOpacity)
		{
			if (control == null)
				return;

			// An opacity of exactly 1 would cause no change, so the control is not tracked.
			if (controlKeyDownOpacity == 1)
				return;

			if (this.dataList == null)
				this.dataList = new List<PopupData>();

			if (this.indexOf(control) == -1)
				this.dataList.Add(new PopupData(control, controlKeyDownOpacity));

			// Stops any pending timer tick.
			this.timer.Stop();
		}

		/// <summary>
		/// Deregisters a control that is no longer dependent on the modifier keys.
		/// </summary>
		/// <param name="control">The control.</param>
		public void UnregisterControl(Control control)
		{
			if (control == null)
				return;

			var index = this.indexOf(control);
			// indexOf has already pruned dead entries, so the returned index is valid for this
			// removal.
			if (index == -1)
				return;

			this.dataList.RemoveAt(index);
		}
	}
}
