#nullable disable

namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Input;

	/// <summary>
	/// Handles control opacity using a recently visible control list.
	/// </summary>
	internal class RecentControlOpacityHandler
	{
		#region Fields

		/// <summary>
		/// Created lazily when the first control is added, so it can be null.
		/// </summary>
		private List<RecentControlOpacityHandler.RecentControl> controls;
		private hew checkTimer;
		private RecentControlOpacityHandler.OpacityStates opacityState;

		#endregion

		#region NestedTypes

		/// <summary>
		/// Represents a recent control.
		/// </summary>
		private class RecentControl
		{
			#region Fields

			/// <summary>
			/// A weak reference keeps a closed popup from being held alive by this list.
			/// </summary>
			private WeakReference controlReference;
			private double controlKeyDownOpacity;

			#endregion

			#region Prototype

			/// <summary>
			/// Initializes a new instance of the <c>RecentControl</c> class.
			/// </summary>
			/// <param name="control">A <see cref="Control"/> to treat as recently visible.</param>
			/// <param name="controlKeyDownOpacity">The opacity to use when control key is pressed.</param>
			public RecentControl(Control control, double controlKeyDownOpacity)
			{
				if (control == null) throw new ArgumentNullException(EncodedStrings.Get(217942));

				this.controlReference = new WeakReference(control);
				this.ControlKeyDownOpacity = controlKeyDownOpacity;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Returns the control or null.
			/// </summary>
			/// <returns>The control or null.</returns>
			public Control GetControl()
			{
				if ((this.controlReference != null) && (this.controlReference.IsAlive))
					return this.controlReference.Target as Control;

				// Dropping a dead reference makes later calls return null without checking it
				// again.
				this.controlReference = null;
				return null;
			}

			#endregion

			#region Properties

			/// <summary>
			/// Gets the opacity to use when control key is pressed.
			/// </summary>
			/// <value>The opacity to use when control key is pressed.</value>
			public double ControlKeyDownOpacity
			{
				get { return this.controlKeyDownOpacity; }
				private set { this.controlKeyDownOpacity = value; }
			}

			#endregion
		}

		/// <summary>
		/// Enumerates the possible control opacity states.
		/// </summary>
		private enum OpacityStates
		{
			/// <content>Fully opaque.</content>
			FullyOpaque = 0,
			/// <content>Using fade delay. Might be fully opaque or control key opaque.</content>
			UsingDelay  = 1,
			/// <content>Control key opaque.</content>
			ControlKeyDown = 2,
		}

		#endregion

		#region Prototype

		/// <summary>
		/// Initializes a new instance of the <c>RecentControlOpacityHandler</c> class.
		/// </summary>
		/// <param name="view">A <see cref="SyntaxEditor"/> associated with the handler.</param>
		public RecentControlOpacityHandler(SyntaxEditor view)
		{
			if (view == null)
				throw new ArgumentNullException(EncodedStrings.Get(27730));

			// The timer callback decides, after the delay, whether the Ctrl state still holds.
			this.checkTimer = view.HAL().I4K(EncodedStrings.Get(217886), new Action(this.OnCheckTimerCallback));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns whether a state should be using the control key down opacity.
		/// </summary>
		/// <returns><see langword="true"/> if the user is holding the control key; otherwise, <see langword="false"/>.</returns>
		private static bool ControlKeyStateIsDown()
		{
			ModifierKeys keyState = dez.dkT();
			bool isControlDown = (keyState & ModifierKeys.Control) == ModifierKeys.Control;
			bool isShiftDown = (keyState & ModifierKeys.Shift) == ModifierKeys.Shift;
			// Ctrl together with Shift does not count, so Ctrl+Shift shortcuts leave controls
			// opaque.
			return isControlDown && !isShiftDown;
		}

		/// <summary>
		/// Returns the index of the specified control in the list or -1, removing controls that are no longer alive.
		/// </summary>
		/// <param name="control">The control to search for.</param>
		/// <returns>The index of the specified control in the list or -1.</returns>
		private int FindRecentControl(Control control)
		{
			int result = -1;
			if (this.controls == null)
				return result;
			// Walking backwards lets dead entries be removed without skipping any; when a match
			// was already found at a higher index, removing a lower entry shifts it down by one,
			// so the result is decremented.
			for (int index = this.controls.Count - 1; index >= 0; --index)
			{
				Control recentControl = this.controls[index].GetControl();
				if (recentControl != null)
				{
					if (recentControl == control)
						result = index;
				}
				else
				{
					this.controls.RemoveAt(index);
					if (result != -1)
						result--;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns a value indicating whether the specified key event should not use a recent control delay.
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs"/> of the key event.</param>
		/// <returns><see langword="true"/> if the key event should not use a delay; otherwise, <see langword="false"/>.</returns>
		private static bool IsExemptKeyEvent(KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.RButton | Keys.ShiftKey | Keys.Alt:
				case Keys.LButton | Keys.ShiftKey | Keys.Control:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Stops tracking recent controls.
		/// </summary>
		public void StopTracking() => this.UpdateFullyOpaqueStates();

		/// <summary>
		/// Handles the key down event.
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs"/> regarding the event.</param>
		public void OnKeyDown(KeyEventArgs e)
		{
			// While fully opaque, only the exempt key combinations can start fading; other keys
			// are ignored.
			if (!RecentControlOpacityHandler.IsExemptKeyEvent(e) && this.opacityState == RecentControlOpacityHandler.OpacityStates.FullyOpaque)
				return;
			if (RecentControlOpacityHandler.ControlKeyStateIsDown())
				this.UpdateDelayedControlStates();
			else
				this.UpdateFullyOpaqueStates();
		}

		/// <summary>
		/// Registers a control to track.
		/// </summary>
		/// <param name="control">The recently visible control.</param>
		/// <param name="controlKeyDownOpacity">The opacity to use when control key is pressed.</param>
		public void AddRecentControl(Control control, double controlKeyDownOpacity)
		{
			// A control whose Ctrl opacity is 1.0 would never change, so it is not tracked.
			if ((control == null) || (controlKeyDownOpacity == 1.0))
				return;
			if (this.controls == null)
				this.controls = new List<RecentControlOpacityHandler.RecentControl>();
			// Duplicates are skipped so one control never gets two entries.
			if (this.FindRecentControl(control) == -1)
				this.controls.Add(new RecentControlOpacityHandler.RecentControl(control, controlKeyDownOpacity));
			// A newly shown control cancels a pending fade check.
			this.checkTimer.Stop();
		}

		/// <summary>
		/// Unregisters a control.
		/// </summary>
		/// <param name="control">The recently visible control.</param>
		public void RemoveRecentControl(Control control)
		{
			if (control == null)
				return;
			int index = this.FindRecentControl(control);
			if (index == -1)
				return;
			this.controls.RemoveAt(index);
		}

		/// <summary>
		/// Updates the delayed control states.
		/// </summary>
		private void UpdateDelayedControlStates()
		{
			// Only a fully opaque state starts the delay; a delay already running or an active
			// Ctrl state is left as is.
			if (this.opacityState != RecentControlOpacityHandler.OpacityStates.FullyOpaque)
				return;
			this.opacityState = RecentControlOpacityHandler.OpacityStates.UsingDelay;
			if (!this.checkTimer.IsEnabled)
				this.checkTimer.Start(500);
		}

		/// <summary>
		/// Makes the tracked controls fully opaque again.
		/// </summary>
		private void UpdateFullyOpaqueStates()
		{
			// Nothing to restore when already fully opaque.
			if (this.opacityState == RecentControlOpacityHandler.OpacityStates.FullyOpaque)
				return;
			if (this.controls != null)
			{
				// Iterates backwards so dead entries can be removed during the loop.
				for (int index = this.controls.Count - 1; index >= 0; --index)
				{
					Control control = this.controls[index].GetControl();
					if (control != null)
						RecentControlOpacityHandler.SmoothChangeOpacity(control, 1.0, 100);
					else
						this.controls.RemoveAt(index);
				}
			}
			this.opacityState = RecentControlOpacityHandler.OpacityStates.FullyOpaque;
		}

		/// <summary>
		/// Updates the control key states.
		/// </summary>
		private void UpdateControlKeyStates()
		{
			// Applying the Ctrl opacity only once keeps repeated calls from changing it again.
			if (this.opacityState != RecentControlOpacityHandler.OpacityStates.ControlKeyDown)
			{
				if (this.controls != null)
				{
					for (int index = this.controls.Count - 1; index >= 0; --index)
					{
						Control control = this.controls[index].GetControl();
						if (control != null)
							RecentControlOpacityHandler.SmoothChangeOpacity(control, this.controls[index].ControlKeyDownOpacity, 200);
						else
							this.controls.RemoveAt(index);
					}
				}
				this.opacityState = RecentControlOpacityHandler.OpacityStates.ControlKeyDown;
			}
		}

		/// <summary>
		/// Changes the opacity of a control, which here only ensures that the control is visible.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="opacity">The opacity value to change to.</param>
		/// <param name="animationPeriod">The number of milliseconds the animation should be performed.</param>
		private static void SmoothChangeOpacity(Control control, double opacity, int animationPeriod) => control.Visible = true;

		/// <summary>
		/// Called when the timer is activated.
		/// </summary>
		private void OnCheckTimerCallback()
		{
			// A stop or a change of state during the delay makes this callback a no-op.
			if (this.opacityState != RecentControlOpacityHandler.OpacityStates.UsingDelay)
				return;
			// Ctrl is read again here, so releasing it during the delay restores full opacity
			// instead of fading.
			if (RecentControlOpacityHandler.ControlKeyStateIsDown())
				this.UpdateControlKeyStates();
			else
				this.UpdateFullyOpaqueStates();
		}

		#endregion
	}
}
