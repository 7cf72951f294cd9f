/*
 * Tracks registered controls, held only through weak references, and moves between the QLR states
 * None, ControlKeyDown and MouseButtonsDown as keys arrive and a timer ticks. ProcessKey starts
 * the timer when Alt is held without Shift and calls RestoreControls otherwise. At the next tick,
 * FadeControls runs if that key state still holds; it passes each entry's stored value to
 * SetOpacity. If not, RestoreControls passes 1.0 and returns to None. Each walk over the entries
 * drops those whose control has been collected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Input;
namespace QuaneniaSoftware.Internal
{
    internal partial class QuickMouseSelectionControlProvider
    {
        private List<ControlEntry> controlEntries;
        private qg0 timer;
        /// <summary>
        /// Changes only in StartTimer, FadeControls and RestoreControls.
        /// </summary>
        private QLR state;
        public QuickMouseSelectionControlProvider(SyntaxEditor editor)
        {
            if (editor == null)
            {
                throw new System.ArgumentNullException("editor");
            }
            // OnTimerTick is handed over with the request for the timer object; the editor itself
            // is not kept.
            timer = editor.vF9().rgh("QuickMouseSelectionControlProvider", OnTimerTick);
        }
        /// <summary>
        /// Control isn't tested, so Alt together with Control still counts; only Shift rules it
        /// out.
        /// </summary>
        private static bool IsAltOnlyPressed()
        {
            ModifierKeys modifierKeys = Rgz.Vna();
            bool flag = (modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt;
            bool flag2 = (modifierKeys & ModifierKeys.Shift) == ModifierKeys.Shift;
            return flag && !flag2;
        }
        /// <summary>
        /// Walks backward so removing dead entries skips none. When a dead entry below an already
        /// found match is removed, the match's index drops by one. Example: for [A, dead, X] and X,
        /// X is found at 2, the dead entry at 1 is removed, and 1 is returned, X's new index.
        /// </summary>
        private int IndexOf(Control ctrl)
        {
            int num = -1;
            if (controlEntries == null)
            {
                return num;
            }
            for (int num2 = controlEntries.Count - 1; num2 >= 0; num2--)
            {
                Control control = controlEntries[num2].GetControl();
                if (control == null)
                {
                    controlEntries.RemoveAt(num2);
                    if (num != -1)
                    {
                        num--;
                    }
                }
                else if (control == ctrl)
                {
                    num = num2;
                }
            }
            return num;
        }
        /// <summary>
        /// True only for the Control or Alt key pressed on its own, whose KeyData is the key code
        /// plus its own modifier flag and nothing else.
        /// </summary>
        private static bool IsModifierKey(KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.ControlKey | Keys.Control:
                case Keys.Menu | Keys.Alt:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Acts only in ControlKeyDown: if Alt without Shift is still held at the tick the controls
        /// are faded, otherwise everything returns to None.
        /// </summary>
        private void OnTimerTick()
        {
            if (state == QLR.ControlKeyDown)
            {
                if (IsAltOnlyPressed())
                {
                    FadeControls();
                }
                else
                {
                    RestoreControls();
                }
            }
        }
        /// <summary>
        /// Does nothing in None; otherwise each live control gets 1.0 through SetOpacity, dead
        /// entries are pruned, and the state ends in None.
        /// </summary>
        private void RestoreControls()
        {
            if (state == QLR.None)
            {
                return;
            }
            if (controlEntries != null)
            {
                for (int num = controlEntries.Count - 1; num >= 0; num--)
                {
                    Control control = controlEntries[num].GetControl();
                    if (control != null)
                    {
                        SetOpacity(control, 1.0, 100);
                    }
                    else
                    {
                        controlEntries.RemoveAt(num);
                    }
                }
            }
            state = QLR.None;
        }
        /// <summary>
        /// Returns at once in MouseButtonsDown, so each sequence applies the stored values only
        /// once before RestoreControls resets it.
        /// </summary>
        private void FadeControls()
        {
            if (state != QLR.MouseButtonsDown)
            {
                if (controlEntries != null)
                {
                    for (int num = controlEntries.Count - 1; num >= 0; num--)
                    {
                        Control control = controlEntries[num].GetControl();
                        if (control != null)
                        {
                            SetOpacity(control, controlEntries[num].ControlKeyDownOpacity, 200);
                        }
                        else
                        {
                            controlEntries.RemoveAt(num);
                        }
                    }
                }
                state = QLR.MouseButtonsDown;
            }
        }
        private static void SetOpacity(Control ctrl, double value, int duration)
        {
            ctrl.Visible = true;
        }
        /// <summary>
        /// Only a call made in None moves to ControlKeyDown and starts the timer with 500; further
        /// key events while waiting leave the pending tick alone.
        /// </summary>
        private void StartTimer()
        {
            if (state == QLR.None)
            {
                state = QLR.ControlKeyDown;
                if (!timer.IsEnabled)
                {
                    timer.Start(500);
                }
            }
        }
        public void Reset()
        {
            RestoreControls();
        }
        /// <summary>
        /// Other keys are ignored while in None; once a sequence is under way any key passed in
        /// re-checks the modifiers, and anything but Alt without Shift restores the controls.
        /// </summary>
        public void ProcessKey(KeyEventArgs e)
        {
            if (IsModifierKey(e) || state != QLR.None)
            {
                if (IsAltOnlyPressed())
                {
                    StartTimer();
                }
                else
                {
                    RestoreControls();
                }
            }
        }
        /// <summary>
        /// Null controls and a value of exactly 1.0 are ignored, and a control already present
        /// isn't added twice. Every call that passes the first two checks stops the timer.
        /// </summary>
        public void Register(Control ctrl, double maxDownOpacity)
        {
            if (ctrl == null)
            {
                return;
            }
            if (maxDownOpacity == 1.0)
            {
                return;
            }
            if (controlEntries == null)
            {
                controlEntries = new List<ControlEntry>();
            }
            if (IndexOf(ctrl) == -1)
            {
                controlEntries.Add(new ControlEntry(ctrl, maxDownOpacity));
            }
            timer.Stop();
        }
        /// <summary>
        /// IndexOf returns -1 when no list exists, so RemoveAt is only reached with a list; its
        /// walk may also drop dead entries first.
        /// </summary>
        public void Unregister(Control ctrl)
        {
            if (ctrl != null)
            {
                int num = IndexOf(ctrl);
                if (num != -1)
                {
                    controlEntries.RemoveAt(num);
                }
            }
        }
        /// <summary>
        /// Pairs a weakly held control with the value FadeControls passes to SetOpacity; the
        /// reference doesn't keep the control alive.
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
            public ControlEntry(Control ctrl, double value)
            {
                if (ctrl == null)
                {
                    throw new ArgumentNullException("ctrl");
                }
                controlReference = new WeakReference(ctrl);
                ControlKeyDownOpacity = value;
            }
            /// <summary>
            /// Returns null once the control has been collected and then drops the WeakReference,
            /// so later calls return null without checking again.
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
    }
}
