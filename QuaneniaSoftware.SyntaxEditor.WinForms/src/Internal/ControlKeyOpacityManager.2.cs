/*
 * Tracks a set of registered controls, each with its own key-down opacity, and hands them either
 * that opacity or 1.0 through SetOpacity according to whether a particular modifier combination is
 * held in the editor. A shared state moves from None to KeyDown when OnKeyDown sees the
 * combination, which also starts the editor timer with Start(500). Each tick then applies the
 * key-down values and moves to Hidden, or restores and returns to None. Controls are held through
 * weak references, and every pass over the list drops entries whose control has been collected.
 * Reset forces the restore path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal
{
	internal partial class ControlKeyOpacityManager
	{
		/// <summary>
		/// Pairs a control with its key-down opacity; the control is held weakly, so registering it
		/// does not keep it alive.
		/// </summary>
		private class ControlEntry
		{
			private WeakReference controlReference;

			private double controlKeyDownOpacity;

			public double ControlKeyDownOpacity
			{
				get
				{
					return controlKeyDownOpacity;
				}
				private set
				{
					controlKeyDownOpacity = value;
				}
			}

			public ControlEntry(Control control, double opacity)
			{
				RuntimeInitializer.Initialize();
				if (control == null)
				{
					throw new ArgumentNullException(EncodedStrings.Get(219766));
				}
				controlReference = new WeakReference(control);
				ControlKeyDownOpacity = opacity;
			}

			/// <summary>
			/// Returns null once the target has been collected and clears the reference then, so
			/// later calls skip the check; callers treat null as a signal to remove the entry.
			/// </summary>
			public Control GetControl()
			{
				if (controlReference != null)
				{
					if (controlReference.IsAlive)
					{
						return controlReference.Target as Control;
					}
					controlReference = null;
				}
				return null;
			}
		}

		private List<ControlEntry> entries;

		private beI timer;

		/// <summary>
		/// One of None, KeyDown (timer started, waiting for a tick) or Hidden (key-down values
		/// applied); BeginKeyDown, ApplyKeyDownOpacity and RestoreOpacity make every change to it.
		/// </summary>
		private WNu state;

		public ControlKeyOpacityManager(SyntaxEditor syntaxEditor)
		{
			RuntimeInitializer.Initialize();
			if (syntaxEditor == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(29572));
			}
			timer = syntaxEditor.HmI().EdY(EncodedStrings.Get(219710), new Action(OnTimerTick));
		}

		private void OnTimerTick()
		{
			// Acts only on a pending key-down; if the combination was let go before the tick, the
			// controls are restored instead.
			if (state == WNu.KeyDown)
			{
				if (IsOpacityModifierDown())
				{
					ApplyKeyDownOpacity();
				}
				else
				{
					RestoreOpacity();
				}
			}
		}

		/// <summary>
		/// True only when flag 1 is set and flag 4 is clear in the current modifier state; with
		/// both set the result is false.
		/// </summary>
		private static bool IsOpacityModifierDown()
		{
			ModifierKeys modifierKeys = Nei.kKb();
			bool primaryDown = (modifierKeys & (ModifierKeys)1) == (ModifierKeys)1;
			bool excludedDown = (modifierKeys & (ModifierKeys)4) == (ModifierKeys)4;
			if (primaryDown)
			{
				return !excludedDown;
			}
			return false;
		}

		private int IndexOf(Control control)
		{
			int index = -1;
			if (entries == null)
			{
				return index;
			}
			// Walks backwards and prunes collected entries; a removal below an already-found match
			// shifts it down by one. Example: [dead, B, C] searching C finds 2, then removing
			// index 0 leaves C at 1.
			for (int i = entries.Count - 1; i >= 0; i--)
			{
				Control entryControl = entries[i].GetControl();
				if (entryControl == null)
				{
					entries.RemoveAt(i);
					if (index != -1)
					{
						index--;
					}
					continue;
				}
				if (entryControl == control)
				{
					index = i;
				}
			}
			return index;
		}

		private static bool IsModifierKey(KeyEventArgs e)
		{
			Keys keyData = e.KeyData;
			// KeyData holds the key plus its own modifier flag, so only a bare Ctrl or bare Alt
			// press matches; Ctrl+Shift or Ctrl+A fails both checks.
			if (keyData == (Keys.ControlKey | Keys.Control))
			{
				return true;
			}
			if (keyData == (Keys.Menu | Keys.Alt))
			{
				return true;
			}
			return false;
		}

		private void RestoreOpacity()
		{
			// A pending KeyDown still passes this guard, so restoring cancels the switch the timer
			// would have made.
			if (state == WNu.None)
			{
				return;
			}
			if (entries != null)
			{
				for (int index = entries.Count - 1; index >= 0; index--)
				{
					Control control = entries[index].GetControl();
					if (control != null)
					{
						SetOpacity(control, 1.0, 100);
					}
					else
					{
						entries.RemoveAt(index);
					}
				}
			}
			state = WNu.None;
		}

		private void ApplyKeyDownOpacity()
		{
			// Keeps repeated ticks from reapplying while already Hidden.
			if (state == WNu.Hidden)
			{
				return;
			}
			if (entries != null)
			{
				for (int index = entries.Count - 1; index >= 0; index--)
				{
					Control control = entries[index].GetControl();
					if (control != null)
					{
						SetOpacity(control, entries[index].ControlKeyDownOpacity, 200);
					}
					else
					{
						entries.RemoveAt(index);
					}
				}
			}
			state = WNu.Hidden;
		}

		private static void SetOpacity(Control control, double opacity, int duration)
		{
			control.Visible = true;
		}

		private void BeginKeyDown()
		{
			// Returns early unless idle, so repeated modifier presses neither reset the state nor
			// restart the timer.
			if (state != WNu.None)
			{
				return;
			}
			state = WNu.KeyDown;
			if (!timer.IsEnabled)
			{
				timer.Start(500);
			}
		}

		public void Reset()
		{
			RestoreOpacity();
		}

		public void OnKeyDown(KeyEventArgs e)
		{
			// Non-modifier keys are ignored while idle; once active, any key press rechecks the
			// modifiers and restores if the combination is no longer held.
			if (!IsModifierKey(e) && state == WNu.None)
			{
				return;
			}
			if (IsOpacityModifierDown())
			{
				BeginKeyDown();
			}
			else
			{
				RestoreOpacity();
			}
		}

		public void AddControl(Control control, double opacity)
		{
			if (control == null)
			{
				return;
			}
			// A value of 1.0 equals the restored value, so such controls are never registered.
			if (opacity == 1.0)
			{
				return;
			}
			if (entries == null)
			{
				entries = new List<ControlEntry>();
			}
			// IndexOf also prunes collected entries; a control already present is not added twice.
			if (IndexOf(control) == -1)
			{
				entries.Add(new ControlEntry(control, opacity));
			}
			timer.Stop();
		}

		public void RemoveControl(Control control)
		{
			if (control != null)
			{
				int index = IndexOf(control);
				if (index != -1)
				{
					entries.RemoveAt(index);
				}
			}
		}
	}
}
