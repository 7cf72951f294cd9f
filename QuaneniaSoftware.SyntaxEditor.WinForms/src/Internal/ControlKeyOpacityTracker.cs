/*
 * Dims the forms hosting registered controls while Ctrl is held without Alt, and restores them to
 * full opacity otherwise. OnKeyDown moves the tracker from Inactive to WaitingForControlKeyDown
 * and starts the timer, or deactivates it when the modifiers no longer match. Each timer tick in
 * the waiting state checks the modifiers again and either applies every entry's stored opacity
 * (Activate) or restores 1 (Deactivate). Controls are held weakly, and entries whose controls have
 * been collected are pruned by IndexOf, Activate and Deactivate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Tracks keys which when held down should have their parent forms' opacity adjusted by a specific amount.
	/// </summary>
	internal class ControlKeyOpacityTracker
	{
#pragma warning disable 1591
		/// <summary>
		/// Created on the first Register call and null until then, so every method that walks it
		/// checks for null first.
		/// </summary>
		private List<TrackedControl> trackedControls;
		private aAq timer;
		/// <summary>
		/// Starts as Inactive, the enum default.
		/// </summary>
		private TrackingState state;

		public ControlKeyOpacityTracker(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor aEditor)
		{
            if (aEditor == null)
            {
                throw new ArgumentNullException(EncodedStrings.Get(29668));
            }
            // The timer object calls OnTimerTick when it fires.
            this.timer = aEditor.uOo().ETi(EncodedStrings.Get(219800), new Action(this.OnTimerTick));
		}

		private static bool IsControlOnlyPressed()
		{
			QuaneniaSoftware.UI.WinForms.Input.ModifierKeys modifierKeys = MAR.bPv();
			bool isControlPressed = (modifierKeys & QuaneniaSoftware.UI.WinForms.Input.ModifierKeys.Control) == QuaneniaSoftware.UI.WinForms.Input.ModifierKeys.Control;
			bool isAltPressed = (modifierKeys & QuaneniaSoftware.UI.WinForms.Input.ModifierKeys.Alt) == QuaneniaSoftware.UI.WinForms.Input.ModifierKeys.Alt;

			// Only Alt is excluded, so Ctrl+Shift also counts as Ctrl-only.
			return isControlPressed && !isAltPressed;
		}

		private int IndexOf(Control aControl)
		{
			int id1 = -1;

			if (trackedControls != null)
			{
				// Walks backwards so RemoveAt does not skip entries. When a dead entry below an
				// earlier match is removed, the match shifts down. For example, with [A, dead, B]
				// and aControl B, the match is 2, then becomes 1 once the dead entry goes, which
				// is B's index in [A, B].
				for (int id2 = trackedControls.Count - 1; id2 >= 0; id2--)
				{
					Control id3 = trackedControls[id2].GetControl();

					if (id3 == null)
					{
						trackedControls.RemoveAt(id2);

						if (id1 != -1)
						{
							id1--;
						}
					}
					else if (id3 == aControl)
					{
						id1 = id2;
					}
				}
			}

			return id1;
		}

		private static bool IsTrackedKey(KeyEventArgs aArgs)
		{
			switch (aArgs.KeyCode)
			{
				// Keys.Menu is the Alt key.
				case System.Windows.Forms.Keys.ControlKey:
				case System.Windows.Forms.Keys.Menu:
					return true;
			}

			return false;
		}

		private void OnTimerTick()
		{
			// Ticks in any other state do nothing, so an applied opacity stays until OnKeyDown or
			// Reset deactivates it.
			if (this.state == TrackingState.WaitingForControlKeyDown)
			{
				if (IsControlOnlyPressed())
				{
					this.Activate();
				}
				else
				{
					this.Deactivate();
				}
			}
		}

		private void Deactivate()
		{
			if (this.state != TrackingState.Inactive)
			{
				if (trackedControls != null)
				{
					for (int id1 = trackedControls.Count - 1; id1 >= 0; id1--)
					{
						Control id2 = trackedControls[id1].GetControl();
						if (id2 != null)
						{
							// An opacity of 1 restores the form to fully opaque.
							ControlKeyOpacityTracker.SetOpacity(id2, 1, 100);
						}
						else
						{
							trackedControls.RemoveAt(id1);
						}
					}
				}

				this.state = TrackingState.Inactive;
			}
		}

		private void Activate()
		{
			if (this.state != TrackingState.ControlKeyDown)
			{
				if (trackedControls != null)
				{
					for (int id1 = trackedControls.Count - 1; id1 >= 0; id1--)
					{
						Control id2 = trackedControls[id1].GetControl();
						if (id2 != null)
						{
							ControlKeyOpacityTracker.SetOpacity(id2, trackedControls[id1].ControlKeyDownOpacity, 200);
						}
						else
						{
							trackedControls.RemoveAt(id1);
						}
					}
				}

				this.state = TrackingState.ControlKeyDown;
			}
		}

		private static void SetOpacity(Control aControl, double aOpacity, int aAnimationDuration)
		{
			Form id1 = aControl.FindForm();
			// The opacity is changed only when the form's sole child is this control and the value
			// differs. In every other case the control is made visible instead.
			if ((id1 != null) && (id1.Opacity != aOpacity) && (id1.Controls.Count == 1) && (id1.Controls[0] == aControl))
			{
				id1.Opacity = aOpacity;
				return;
			}

			aControl.Visible = true;
		}

		private void BeginWaiting()
		{
			// Only a transition out of Inactive starts waiting, so auto-repeated Ctrl key-downs do
			// not restart anything.
			if (this.state == TrackingState.Inactive)
			{
				this.state = TrackingState.WaitingForControlKeyDown;
				if (!this.timer.IsEnabled)
				{
					this.timer.Start(500);
				}
			}
		}

		/// <summary>
		/// Stops tracking and restores the full opacity of the registered controls' forms.
		/// </summary>
		public void Reset()
		{
			this.Deactivate();
		}

		/// <summary>
		/// Handles the parent control's <see cref="Control.KeyDown"/> event.
		/// </summary>
        /// <param name="aArgs"></param>
        public void OnKeyDown(KeyEventArgs aArgs)
		{
            // Once tracking has begun, any key counts. Pressing Alt while Ctrl is held deactivates
            // the tracker, while other keys with Ctrl alone leave the state unchanged, because
            // BeginWaiting acts only from Inactive.
            if (IsTrackedKey(aArgs) || (this.state != TrackingState.Inactive))
            {
                if (IsControlOnlyPressed())
                {
                    this.BeginWaiting();
                    return;
                }
                else
                {
                    this.Deactivate();
                    return;
                }
            }
		}

		/// <summary>
		/// Registers a control to have its form's opacity adjusted when a key is down.
		/// </summary>
		/// <param name="aOpacity">A value between 0 and 1 for the form's opacity to be set when the key is down.</param>
		/// <remarks>Specified controls are weakly referenced.</remarks>
		public void Register(Control aControl, double aOpacity)
		{
			// An opacity of 1 would change nothing, so such registrations are ignored.
			if ((aControl != null) && (aOpacity != 1))
			{
				// Create list on demand
				if (trackedControls == null)
				{
					trackedControls = new List<TrackedControl>();
				}

				// If not in the list, add it
				if (this.IndexOf(aControl) == -1)
				{
					trackedControls.Add(new TrackedControl(aControl, aOpacity));
				}

				// Make sure the timer is not running
				this.timer.Stop();
			}
		}

		/// <summary>
		/// Unregisters a control.
		/// </summary>
        /// <param name="aControl"></param>
        public void Unregister(Control aControl)
		{
            if (aControl != null)
            {
                // IndexOf may prune dead entries first, so the index it returns is valid for the
                // pruned list.
                int id1 = this.IndexOf(aControl);
                if (id1 != -1)
                {
                    trackedControls.RemoveAt(id1);
                }
            }
		}
#pragma warning restore 1591

		private enum TrackingState
		{
			Inactive,
			WaitingForControlKeyDown,
			ControlKeyDown
		}

		/// <summary>
		/// Pairs a weakly referenced control with the opacity to apply while Ctrl is down.
		/// </summary>
		private class TrackedControl
		{
			#pragma warning disable 1591
			private WeakReference controlReference;
			private double controlKeyDownOpacity;
			#pragma warning restore 1591

			/// <param name="aControl">Specified controls are weakly referenced.</param>
			public TrackedControl(Control aControl, double aOpacity)
			{
				if (aControl == null)
				{
					throw new ArgumentNullException(EncodedStrings.Get(219856));
				}

				// A weak reference keeps the tracker from holding the control alive.
				this.controlReference = new WeakReference(aControl);
				this.ControlKeyDownOpacity = aOpacity;
			}

			#pragma warning disable 1591
			public double ControlKeyDownOpacity
			{
				get { return this.controlKeyDownOpacity; }
				private set { controlKeyDownOpacity = value; }
			}
			#pragma warning restore 1591

			public Control GetControl()
			{
				Control id1 = null;

				if (controlReference != null)
				{
					if (controlReference.IsAlive)
					{
						id1 = controlReference.Target as Control;
					}
					else
					{
						// The reference is dropped once the control is collected, so this call and
						// every later one return null.
						controlReference = null;
					}
				}

				return id1;
			}
		}
	}
}
