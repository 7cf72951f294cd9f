/*
 * Dims registered controls while only the Control key is held and restores them when that ends,
 * keeping every control behind a weak reference so the list never keeps one alive. ProcessKeyEvent
 * drives a three-step state: from Idle, a Control-only press moves to ControlKeyDownItemFound and
 * starts the timer. When the timer fires and Control is still the only modifier, each live control
 * is passed its own target opacity; any other modifier state sends them all back to 1.0 and
 * returns to Idle. Dead entries are pruned whenever the list is walked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal
{
	internal partial class ControlKeyDownOpacityManager
	{
		public ControlKeyDownOpacityManager(SyntaxEditor syntaxEditor)
		{
			if (syntaxEditor == null)
			{
				throw new ArgumentNullException("syntaxEditor");
			}
			// The timer calls OnTimerElapsed, which acts only if the press is still pending at
			// that point.
			this.timer = syntaxEditor.nSV().BZE("EditorViewControlKeyDownOpacityAnimation", new Action(this.OnTimerElapsed));
		}

		private static bool IsControlKeyOnlyDown()
		{
			// Control combined with Alt is treated as not Control-only, so AltGr-style chords
			// never trigger the dimming.
			ModifierKeys modifierKeys = jJz.uIP();
			bool isControlDown = (modifierKeys & ModifierKeys.Control) == ModifierKeys.Control;
			bool isAltDown = (modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt;
			return isControlDown && !isAltDown;
		}

		/// <summary>
		/// Walks backward so dead entries can be removed in place. A hit is shifted down once for
		/// each dead entry removed below it; for example, [dead, A, dead] searched for A gives 1 at
		/// index 1, then 0 after index 0 is dropped. With duplicates, the lowest index wins.
		/// </summary>
		private int IndexOf(Control control)
		{
			int result = -1;
			if (this.entries == null)
			{
				return result;
			}
			for (int num = this.entries.Count - 1; num >= 0; num--)
			{
				Control control2 = this.entries[num].TargetControl;
				if (control2 != null)
				{
					if (object.ReferenceEquals(control2, control))
					{
						result = num;
					}
				}
				else
				{
					this.entries.RemoveAt(num);
					if (result != -1)
					{
						result--;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// True only when the key being reported is the bare Control or Alt key itself, not a chord
		/// such as Ctrl+C.
		/// </summary>
		private static bool IsModifierKeyEvent(KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.ControlKey | Keys.Control:
				case Keys.Menu | Keys.Alt:
					return true;
			}
			return false;
		}

		private void OnTimerElapsed()
		{
			// The state can change between starting the timer and its firing, so modifiers are
			// checked again here.
			if (this.state == Mdy.ControlKeyDownItemFound)
			{
				if (ControlKeyDownOpacityManager.IsControlKeyOnlyDown())
				{
					this.ApplyControlKeyDownOpacity();
				}
				else
				{
					this.RestoreOpacity();
				}
			}
		}

		private void RestoreOpacity()
		{
			// From Idle there is nothing to undo, so no call is made.
			if (this.state == Mdy.Idle)
			{
				return;
			}
			if (this.entries != null)
			{
				for (int num = this.entries.Count - 1; num >= 0; num--)
				{
					Control control = this.entries[num].TargetControl;
					if (control == null)
					{
						this.entries.RemoveAt(num);
					}
					else
					{
						// Each live control goes back to full opacity (1.0) with a duration
						// argument of 100.
						ControlKeyDownOpacityManager.AnimateOpacity(control, 1.0, 100);
					}
				}
			}
			this.state = Mdy.Idle;
		}

		private void ApplyControlKeyDownOpacity()
		{
			// This skips a repeat pass while the dimmed state is already active.
			if (this.state == Mdy.ControlKeyDownOpacityAnimating)
			{
				return;
			}
			if (this.entries != null)
			{
				for (int num = this.entries.Count - 1; num >= 0; num--)
				{
					Control control = this.entries[num].TargetControl;
					if (control == null)
					{
						this.entries.RemoveAt(num);
					}
					else
					{
						ControlKeyDownOpacityManager.AnimateOpacity(control, this.entries[num].ControlKeyDownOpacity, 200);
					}
				}
			}
			this.state = Mdy.ControlKeyDownOpacityAnimating;
		}

		private static void AnimateOpacity(Control control, double endOpacity, int duration)
		{
			control.Visible = true;
		}

		private void OnControlKeyDown()
		{
			// Only the first Control press from Idle arms the timer; later repeats while the press
			// is pending or already applied change nothing.
			if (this.state == Mdy.Idle)
			{
				this.state = Mdy.ControlKeyDownItemFound;
				if (!this.timer.IsEnabled)
				{
					this.timer.Start(500);
				}
			}
		}

		public void Reset()
		{
			this.RestoreOpacity();
		}

		public void ProcessKeyEvent(KeyEventArgs e)
		{
			// Once the state leaves Idle, every key event is checked, so releasing Control or
			// adding Alt restores opacity. A Control chord such as Ctrl+C keeps Control-only true
			// and leaves the state as it is.
			if (ControlKeyDownOpacityManager.IsModifierKeyEvent(e) || this.state != Mdy.Idle)
			{
				if (ControlKeyDownOpacityManager.IsControlKeyOnlyDown())
				{
					this.OnControlKeyDown();
				}
				else
				{
					this.RestoreOpacity();
				}
			}
		}

		public void Register(Control control, double controlKeyDownOpacity)
		{
			// An opacity of exactly 1.0 would never change the control, so it is not stored. A
			// control already in the list keeps its first opacity.
			if (control != null && controlKeyDownOpacity != 1.0)
			{
				if (this.entries == null)
				{
					this.entries = new List<ControlKeyDownOpacityManager.ControlEntry>();
				}
				if (this.IndexOf(control) == -1)
				{
					this.entries.Add(new ControlKeyDownOpacityManager.ControlEntry(control, controlKeyDownOpacity));
				}
				// The timer is stopped even when no entry was added.
				this.timer.Stop();
			}
		}

		public void Unregister(Control control)
		{
			if (control != null)
			{
				int num = this.IndexOf(control);
				if (num != -1)
				{
					this.entries.RemoveAt(num);
				}
			}
		}

		private List<ControlKeyDownOpacityManager.ControlEntry> entries;

		private CJS timer;

		private Mdy state;

		/// <summary>
		/// Pairs a weakly held control with the opacity to use while Control is held.
		/// </summary>
		private class ControlEntry
		{
			public ControlEntry(Control control, double controlKeyDownOpacity)
			{
				if (control == null)
				{
					throw new ArgumentNullException("control");
				}
				this.controlReference = new WeakReference(control);
				this.ControlKeyDownOpacity = controlKeyDownOpacity;
			}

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

			public Control TargetControl
			{
				get
				{
					if (this.controlReference == null)
					{
						return null;
					}
					if (this.controlReference.IsAlive)
					{
						return this.controlReference.Target as Control;
					}
					// The reference is dropped once the control is collected, so later reads
					// return null at once.
					this.controlReference = null;
					return null;
				}
			}

			private WeakReference controlReference;

			private double controlKeyDownOpacity;
		}
	}
}
