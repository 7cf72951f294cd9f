/*
 * Tracks controls that should change opacity while Ctrl alone is held, using a three-state machine
 * (FullyOpaque, FadingOut, FullyFaded) driven by key-down events and a delayed timer callback.
 * ProcessKeyDown moves FullyOpaque to FadingOut and arms the timer. When the callback runs, it
 * passes each entry's ControlKeyDownOpacity to FadeControl if Ctrl without Alt is still held, and
 * otherwise restores opacity 1.0. Controls are held through weak references, and each pass over
 * the list drops entries whose control has been collected. The list is created lazily on the first
 * accepted registration.
 */
namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.Text;
	using System.ComponentModel.Design;
	using QuaneniaSoftware.UI.WinForms.Input;
	
	internal partial class ControlKeyFadeManager
	{
		/// <summary>
		/// Stays null until Register accepts a control, so every reader checks for null first.
		/// </summary>
		private List<ControlKeyFadeManager.FadedControlEntry> entries;
		private QQm keyUpTimer;
		private ControlKeyFadeManager.VmP state;
		
		/// <summary>
		/// Alt is excluded so that Ctrl+Alt combinations never count as a Ctrl-only press.
		/// </summary>
		private static bool IsControlOnlyPressed()
		{
			ModifierKeys modifierKeys = eQu.isK();
			bool isControlPressed = (modifierKeys & ModifierKeys.Control) == ModifierKeys.Control;
			bool isAltPressed = (modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt;
			return isControlPressed && !isAltPressed;
		}
		
		/// <summary>
		/// Walks backwards so dead entries can be removed during the search; returns -1 when the
		/// list is null or the control is absent.
		/// </summary>
		private int IndexOf(Control control)
		{
			int result = -1;
			if (this.entries != null)
			{
				for (int i = this.entries.Count - 1; i >= 0; i--)
				{
					Control entryControl = this.entries[i].GetControl();
					if (entryControl != null)
					{
						if (entryControl == control)
						{
							result = i;
						}
					}
					else
					{
						this.entries.RemoveAt(i);
						// A match found earlier sits at a higher index, so removing index i shifts
						// it down one; e.g. with [dead, X], X is found at 1 and then becomes 0.
						if (result != -1)
						{
							result--;
						}
					}
				}
			}
			return result;
		}
		
		private static bool IsModifierKeyPress(KeyEventArgs e)
		{
			Keys keyData = e.KeyData;
			// KeyData carries the modifier flag along with the key itself, so these two values
			// match a lone Alt or a lone Ctrl press and nothing else.
			return keyData == (Keys.Alt | Keys.Menu) || keyData == (Keys.Control | Keys.ControlKey);
		}
		
		private void OnKeyUpTimerElapsed()
		{
			// Any key press that restored opacity during the delay has already left FadingOut, so
			// a stale callback does nothing.
			if (this.state == ControlKeyFadeManager.VmP.FadingOut)
			{
				// Ctrl must still be held, without Alt, when the delay ends; a quick tap restores
				// instead.
				if (IsControlOnlyPressed())
				{
					this.ApplyFadedOpacity();
				}
				else
				{
					this.RestoreOpacity();
				}
			}
		}
		
		private void RestoreOpacity()
		{
			// The loop is skipped when already opaque, but the state is still set afterwards, so
			// Reset is harmless to repeat.
			if (this.state != ControlKeyFadeManager.VmP.FullyOpaque && this.entries != null)
			{
				for (int i = this.entries.Count - 1; i >= 0; i--)
				{
					Control control = this.entries[i].GetControl();
					if (control != null)
					{
						ControlKeyFadeManager.FadeControl(control, 1.0, 100);
					}
					else
					{
						this.entries.RemoveAt(i);
					}
				}
			}
			this.state = ControlKeyFadeManager.VmP.FullyOpaque;
		}
		
		private void ApplyFadedOpacity()
		{
			// Repeated Ctrl key-downs while faded return here rather than refading every control.
			if (this.state == ControlKeyFadeManager.VmP.FullyFaded)
			{
				return;
			}
			if (this.entries != null)
			{
				for (int i = this.entries.Count - 1; i >= 0; i--)
				{
					Control control = this.entries[i].GetControl();
					if (control != null)
					{
						ControlKeyFadeManager.FadeControl(control, this.entries[i].ControlKeyDownOpacity, 200);
					}
					else
					{
						this.entries.RemoveAt(i);
					}
				}
			}
			this.state = ControlKeyFadeManager.VmP.FullyFaded;
		}
		
		private static void FadeControl(Control control, double opacity, int duration)
		{
            control.Visible = true;
		}
		
		private void BeginFadeOut()
		{
			// Only the opaque state starts a fade, so auto-repeated Ctrl key-downs during
			// FadingOut do not restart the timer.
			if (this.state != ControlKeyFadeManager.VmP.FullyOpaque)
			{
				return;
			}
			this.state = ControlKeyFadeManager.VmP.FadingOut;
			if (!this.keyUpTimer.IsEnabled)
			{
				// The callback is OnKeyUpTimerElapsed, bound in the constructor.
				this.keyUpTimer.Start(500);
				return;
			}
		}
		
		public void Reset()
		{
			this.RestoreOpacity();
		}
		
		public void ProcessKeyDown(KeyEventArgs e)
		{
			// Ordinary keys are ignored while opaque; once not opaque, any key re-checks the
			// modifiers, so releasing Ctrl and pressing another key restores opacity.
			if (ControlKeyFadeManager.IsModifierKeyPress(e) || this.state != ControlKeyFadeManager.VmP.FullyOpaque)
			{
				if (ControlKeyFadeManager.IsControlOnlyPressed())
				{
					this.BeginFadeOut();
					return;
				}
				this.RestoreOpacity();
				return;
			}
		}
		
		public void Register(Control control, double controlKeyDownOpacity)
		{
			if (control == null)
			{
				return;
			}
			// An opacity of exactly 1.0 would never differ from the restored value, so such
			// controls are not tracked.
			if (controlKeyDownOpacity != 1.0)
			{
				if (this.entries == null)
				{
					this.entries = new List<ControlKeyFadeManager.FadedControlEntry>();
				}
				// A control that is already registered keeps its first opacity value.
				if (this.IndexOf(control) == -1)
				{
					this.entries.Add(new ControlKeyFadeManager.FadedControlEntry(control, controlKeyDownOpacity));
				}
				this.keyUpTimer.Stop();
				return;
			}
		}
		
		public void Unregister(Control control)
		{
			if (control != null)
			{
				int index = this.IndexOf(control);
				// IndexOf returns -1 when the list is null, so RemoveAt is only reached with a
				// list.
				if (index != -1)
				{
					this.entries.RemoveAt(index);
				}
			}
		}
		
		public ControlKeyFadeManager(SyntaxEditor syntaxEditor)
		{
			if (syntaxEditor == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(27590));
			}
			// The timer is created through the editor with OnKeyUpTimerElapsed as its callback, so
			// the manager must be built before any key handling.
			this.keyUpTimer = syntaxEditor.tc7().iPR(EncodedStrings.Get(32902), new Action(this.OnKeyUpTimerElapsed));
		}

        private class FadedControlEntry
        {
            private WeakReference controlReference;
            private double controlKeyDownOpacity;

            public FadedControlEntry(Control control, double controlKeyDownOpacity)
            {
                if (control == null)
                {
                    throw new ArgumentNullException(EncodedStrings.Get(32958));
                }
                // A weak reference lets registered controls be collected without being
                // unregistered; dead entries are pruned on later passes.
                this.controlReference = new WeakReference(control);
                ControlKeyDownOpacity = controlKeyDownOpacity;
            }

            public double ControlKeyDownOpacity
            {
                get
                {
                    return this.controlKeyDownOpacity;
                }
                private set
                {
                    controlKeyDownOpacity = value;
                }
            }
            
            public Control GetControl()
            {
                if (this.controlReference != null)
                {
                    if (this.controlReference.IsAlive)
                    {
                        return this.controlReference.Target as Control;
                    }
                    // Dropping the dead reference makes later calls return null straight away.
                    this.controlReference = null;
                }
                return null;
            }
        }
    }
}
