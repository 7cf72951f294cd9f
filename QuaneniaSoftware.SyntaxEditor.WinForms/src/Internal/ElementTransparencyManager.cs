/*
 * Dims registered controls while Control is held without Alt, and restores them when that changes.
 * ProcessKey moves the state from Normal to Pending and starts a timer. On the tick, a Pending
 * state becomes Faded if the modifier is still down; otherwise it returns to Normal. Each control
 * is tracked through a weak reference with its own faded opacity, and dead entries are pruned
 * whenever the list is walked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal
{
	internal class ElementTransparencyManager
	{
		public ElementTransparencyManager(SyntaxEditor syntaxEditor)
		{
			if (syntaxEditor == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(29552));
			}
			this.timer = syntaxEditor.GetTimerFactory().CreateTimer(EncodedStrings.Get(219684), new Action(this.OnTimerTick));
		}

		private static bool IsFadeModifierPressed()
		{
			ModifierKeys modifierKeys = PlatformHelper.CurrentModifierKeys;
			// True only when Control is held without Alt.
			bool isControlPressed = (modifierKeys & ModifierKeys.Control) == ModifierKeys.Control;
			bool isAltPressed = (modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt;
			return isControlPressed && !isAltPressed;
		}

		/// <summary>
		/// Scans backward and removes entries whose control was collected. A match found earlier in
		/// the scan sits at a higher index, so each later removal below it shifts that index down
		/// by one. For example, a match at 3 followed by removing a dead entry at 1 returns 2.
		/// </summary>
		private int IndexOf(Control control)
		{
			int index = -1;
			if (this.entries != null)
			{
				for (int i = this.entries.Count - 1; i >= 0; i--)
				{
					Control entryControl = this.entries[i].GetControl();
					if (entryControl == null)
					{
						this.entries.RemoveAt(i);
						if (index != -1)
						{
							index--;
						}
					}
					else if (entryControl == control)
					{
						index = i;
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Keys.Menu is the Alt key.
		/// </summary>
		private static bool IsFadeKey(KeyEventArgs e)
		{
			Keys keyCode = e.KeyCode;
			return keyCode == Keys.ControlKey || keyCode == Keys.Menu;
		}

		private void OnTimerTick()
		{
			// A key event since the timer started may already have moved the state away from
			// Pending, and then the tick does nothing.
			if (this.state != ElementTransparencyManager.FadeState.Pending)
			{
				return;
			}
			if (IsFadeModifierPressed())
			{
				this.FadeOut();
				return;
			}
			this.RestoreOpacity();
		}

		private void RestoreOpacity()
		{
			if (this.state != ElementTransparencyManager.FadeState.Normal)
			{
				if (this.entries != null)
				{
					for (int i = this.entries.Count - 1; i >= 0; i--)
					{
						Control control = this.entries[i].GetControl();
						if (control == null)
						{
							this.entries.RemoveAt(i);
						}
						else
						{
							ElementTransparencyManager.SetOpacity(control, 1.0, 100);
						}
					}
				}
				this.state = ElementTransparencyManager.FadeState.Normal;
			}
		}

		private void FadeOut()
		{
			if (this.state != ElementTransparencyManager.FadeState.Faded)
			{
				if (this.entries != null)
				{
					for (int i = this.entries.Count - 1; i >= 0; i--)
					{
						Control control = this.entries[i].GetControl();
						if (control == null)
						{
							this.entries.RemoveAt(i);
						}
						else
						{
							ElementTransparencyManager.SetOpacity(control, this.entries[i].ControlKeyDownOpacity, 200);
						}
					}
				}
				this.state = ElementTransparencyManager.FadeState.Faded;
			}
		}

		private static void SetOpacity(Control control, double opacity, int duration)
		{
			Form form = control.FindForm();
			// WinForms opacity belongs to a Form, so it is changed only when the control is the
			// form's only child; in every other case the control is just made visible.
			if (form != null && form.Opacity != opacity && form.Controls.Count == 1 && form.Controls[0] == control)
			{
				form.Opacity = opacity;
				return;
			}
			control.Visible = true;
		}

		private void StartPending()
		{
			// Only the Normal state starts the delay, so repeated key-down events while pending or
			// faded do not restart it.
			if (this.state != ElementTransparencyManager.FadeState.Normal)
			{
				return;
			}
			this.state = ElementTransparencyManager.FadeState.Pending;
			if (this.timer.IsEnabled)
			{
				return;
			}
			this.timer.Start(500);
		}

		public void Reset()
		{
			this.RestoreOpacity();
		}

		public void ProcessKey(KeyEventArgs e)
		{
			// Other keys are ignored only in the Normal state; during Pending or Faded, any key
			// re-checks the modifiers.
			if (!ElementTransparencyManager.IsFadeKey(e) && this.state == ElementTransparencyManager.FadeState.Normal)
			{
				return;
			}
			if (IsFadeModifierPressed())
			{
				this.StartPending();
				return;
			}
			this.RestoreOpacity();
		}

		public void Register(Control control, double controlKeyDownOpacity)
		{
			// An opacity of 1.0 would change nothing, so such controls and null are not tracked;
			// registering a control twice keeps its first opacity.
			if (control == null || controlKeyDownOpacity == 1.0)
			{
				return;
			}
			if (this.entries == null)
			{
				this.entries = new List<ElementTransparencyManager.ControlEntry>();
			}
			if (this.IndexOf(control) == -1)
			{
				this.entries.Add(new ElementTransparencyManager.ControlEntry(control, controlKeyDownOpacity));
			}
			this.timer.Stop();
		}

		public void Unregister(Control control)
		{
			if (control != null)
			{
				int index = this.IndexOf(control);
				if (index != -1)
				{
					this.entries.RemoveAt(index);
				}
			}
		}

		private List<ElementTransparencyManager.ControlEntry> entries;

		private EditorTimer timer;

		private ElementTransparencyManager.FadeState state;

		private enum FadeState
		{
			Normal,
			Pending,
			Faded
		}

		private class ControlEntry
		{
			public ControlEntry(Control control, double controlKeyDownOpacity)
			{
				if (control == null)
				{
					throw new ArgumentNullException(EncodedStrings.Get(219740));
				}
				// The weak reference lets a registered control be collected without being
				// unregistered; GetControl then returns null and the owner prunes the entry.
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

			public Control GetControl()
			{
				if (this.controlReference != null)
				{
					if (this.controlReference.IsAlive)
					{
						return this.controlReference.Target as Control;
					}
					this.controlReference = null;
				}
				return null;
			}

			private WeakReference controlReference;

			private double controlKeyDownOpacity;
		}
	}
}
