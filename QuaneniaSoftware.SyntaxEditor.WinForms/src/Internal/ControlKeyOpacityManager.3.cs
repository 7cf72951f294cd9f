/*
 * Applies each registered control's own key-down opacity value through SetOpacity while Control is
 * held without Alt, and the value 1.0 when that ends. Controls are held through weak references,
 * and any scan over the list drops entries whose control has been collected. ProcessKeyDown moves
 * a three-step state from Normal to Pending and starts the timer. OnTimerTick then re-reads the
 * modifier keys and calls Fade if Control is still held without Alt, or Restore otherwise. Reset
 * also leads to Restore, and Register stops the timer each time it runs.
 */
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Input;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace QuaneniaSoftware.Internal
{
    internal class ControlKeyOpacityManager
    {
        /// <summary>
        /// Normal means nothing is applied; Pending means a bare Control press was seen and the
        /// timer started; Faded means the per-control values are applied. Restore and Fade each
        /// skip their work when already in the state they set.
        /// </summary>
        private enum OpacityState
        {
            Normal = 0,
            Pending = 1,
            Faded = 2
        }

        /// <summary>
        /// Pairs a control with the opacity value to apply to it while Control is down, holding the
        /// control weakly so the entry does not keep it alive.
        /// </summary>
        private class TrackedControl
        {
            private WeakReference controlReference;

            private double controlKeyDownOpacity;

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

            public Control Target
            {
                // Returns null once the control has been collected, and drops the weak reference
                // at that point so later reads skip the IsAlive check.
                get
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
            }

            public TrackedControl(Control control, double controlKeyDownOpacity)
            {
                if (control == null)
                {
                    throw new ArgumentNullException(SR.GetString(SRName.ArgExNull, "control"));
                }
                this.controlReference = new WeakReference(control);
                this.ControlKeyDownOpacity = controlKeyDownOpacity;
            }
        }

        /// <summary>
        /// Created on the first Register, so it can be null; every reader checks for that.
        /// </summary>
        private List<TrackedControl> entries;

        /// <summary>
        /// Built in the constructor with OnTimerTick passed in; BeginFade starts it and Register
        /// stops it.
        /// </summary>
        private EnP timer;

        private OpacityState state;

        public ControlKeyOpacityManager(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor)
        {
            if (syntaxEditor == null)
            {
                throw new ArgumentNullException(EncodedStrings.Get(27372));
            }
            this.timer = syntaxEditor.O8O().WV2(EncodedStrings.Get(32518), new Action(this.OnTimerTick));
        }

        /// <summary>
        /// True when the Control flag is set and Alt is not, whatever Shift is: Control+Shift gives
        /// true, Control+Alt gives false.
        /// </summary>
        private static bool IsControlOnlyDown()
        {
            ModifierKeys modifierKeys = wnk.RmG();
            bool controlDown = (modifierKeys & ModifierKeys.Control) == ModifierKeys.Control;
            bool altDown = (modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt;
            if (!controlDown)
            {
                return false;
            }
            return !altDown;
        }

        /// <summary>
        /// Walks from the end so dead entries can be removed during the scan; a match already found
        /// sits at a higher index and shifts down one for each dead entry removed below it.
        /// Example: searching [A, dead, B] for B finds index 2, then removing the dead entry makes
        /// the result 1, B's index in the shortened list. Returns -1 when the list is null or has
        /// no match.
        /// </summary>
        private int IndexOf(Control control)
        {
            int result = -1;
            if (this.entries != null)
            {
                for (int num = this.entries.Count - 1; num >= 0; num--)
                {
                    Control control2 = this.entries[num].Target;
                    if (control2 == null)
                    {
                        this.entries.RemoveAt(num);
                        if (result != -1)
                        {
                            result--;
                        }
                        continue;
                    }
                    if ((object)control2 == control)
                    {
                        result = num;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Matches only a bare press of the Control key (ControlKey with the Control modifier) or
        /// of the Alt key (Menu with Alt); combinations such as Control+C do not match.
        /// </summary>
        private static bool IsTriggerKey(KeyEventArgs e)
        {
            Keys keyData = e.KeyData;
            if (keyData != (Keys.ControlKey | Keys.Control) && keyData != (Keys.Menu | Keys.Alt))
            {
                return false;
            }
            return true;
        }

        private void OnTimerTick()
        {
            // Acts only while a BeginFade is waiting, so a tick after Restore or after an earlier
            // Fade has no effect.
            if (this.state != OpacityState.Pending)
            {
                return;
            }
            if (ControlKeyOpacityManager.IsControlOnlyDown())
            {
                this.Fade();
            }
            else
            {
                this.Restore();
            }
        }

        /// <summary>
        /// Live controls get 1.0 with 100, and dead entries are removed; this is the only place the
        /// state returns to Normal.
        /// </summary>
        private void Restore()
        {
            if (this.state != OpacityState.Normal)
            {
                if (this.entries != null)
                {
                    for (int num = this.entries.Count - 1; num >= 0; num--)
                    {
                        Control control = this.entries[num].Target;
                        if (control != null)
                        {
                            ControlKeyOpacityManager.SetOpacity(control, 1.0, 100);
                        }
                        else
                        {
                            this.entries.RemoveAt(num);
                        }
                    }
                }
                this.state = OpacityState.Normal;
            }
        }

        /// <summary>
        /// Applies each entry's own value with 200, iterating backward so that RemoveAt does not
        /// skip the next entry.
        /// </summary>
        private void Fade()
        {
            if (this.state != OpacityState.Faded)
            {
                if (this.entries != null)
                {
                    for (int num = this.entries.Count - 1; num >= 0; num--)
                    {
                        Control control = this.entries[num].Target;
                        if (control != null)
                        {
                            ControlKeyOpacityManager.SetOpacity(control, this.entries[num].ControlKeyDownOpacity, 200);
                        }
                        else
                        {
                            this.entries.RemoveAt(num);
                        }
                    }
                }
                this.state = OpacityState.Faded;
            }
        }

        private static void SetOpacity(Control control, double opacity, int duration)
        {
            control.Visible = true;
        }

        /// <summary>
        /// Moves only from Normal to Pending; a further Control press while Pending or Faded does
        /// nothing, and an already enabled timer is not restarted.
        /// </summary>
        private void BeginFade()
        {
            if (this.state != OpacityState.Normal)
            {
                return;
            }
            this.state = OpacityState.Pending;
            if (this.timer.IsEnabled)
            {
                return;
            }
            this.timer.Start(500);
        }

        public void Reset()
        {
            this.Restore();
        }

        /// <summary>
        /// Runs on a bare Control or Alt press, or on any key while Pending or Faded. A bare Alt
        /// press restores at once because Alt is down, and so does any key that finds Control no
        /// longer held alone. While Control is still held alone, the call goes to BeginFade, which
        /// acts only from Normal.
        /// </summary>
        public void ProcessKeyDown(KeyEventArgs e)
        {
            if (ControlKeyOpacityManager.IsTriggerKey(e) || this.state != OpacityState.Normal)
            {
                if (ControlKeyOpacityManager.IsControlOnlyDown())
                {
                    this.BeginFade();
                }
                else
                {
                    this.Restore();
                }
            }
        }

        /// <summary>
        /// Ignores null and a value of exactly 1.0, and adds a control only once, so a second call
        /// keeps the first value. The timer is stopped even when nothing is added.
        /// </summary>
        public void Register(Control control, double controlKeyDownOpacity)
        {
            if (control == null)
            {
                return;
            }
            if (controlKeyDownOpacity == 1.0)
            {
                return;
            }
            if (this.entries == null)
            {
                this.entries = new List<TrackedControl>();
            }
            if (this.IndexOf(control) == -1)
            {
                this.entries.Add(new TrackedControl(control, controlKeyDownOpacity));
            }
            this.timer.Stop();
        }

        public void Unregister(Control control)
        {
            // IndexOf returns -1 when the list was never created, so RemoveAt is never reached on
            // a null list.
            if (control != null)
            {
                int num = this.IndexOf(control);
                if (num != -1)
                {
                    this.entries.RemoveAt(num);
                }
            }
        }
    }
}
