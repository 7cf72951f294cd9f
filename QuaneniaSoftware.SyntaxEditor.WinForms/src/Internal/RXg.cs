using QuaneniaSoftware.UI.WinForms.Input;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a utility that handles control key down opacity transitions.
    /// </summary>
    internal partial class RXg
    {
        private List<Entry> _entries;
        private TransitionState _state;
        private EditorTimer _keyTransitionTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="RXg"/> class.
        /// </summary>
        public RXg(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            // The timer is only started by _setupStateToKeyDown and only acts while a key down is
            // pending.
            _keyTransitionTimer = owner.GetTimerManager().CreateTimer("ControlKeyDownOpacityController", new Action(_timerCallback));
        }

        /// <summary>
        /// Determines whether the control key is down.
        /// </summary>
        /// <returns><see langword="true"/> if the key is pressed; otherwise, <see langword="false"/>.</returns>
        private static bool _isControlKeyDown()
        {
            ModifierKeys modifierKeys = KeyboardHelper.GetModifierKeys();
            bool isControlKeyDown = ((modifierKeys & ModifierKeys.Control) == ModifierKeys.Control);
            bool isShiftKeyDown = ((modifierKeys & ModifierKeys.Shift) == ModifierKeys.Shift);

            // CONTROL with SHIFT does not count as CONTROL held.
            return ((isControlKeyDown) && (!isShiftKeyDown));
        }

        /// <summary>
        /// Finds the index of the specified control.
        /// </summary>
        /// <param name="control">The <see cref="Control"/> to find.</param>
        /// <returns>The index of the specified control or -1 if not found.</returns>
        private int _findControl(Control control)
        {
            int result = -1;

            if (_entries != null)
            {
                // This walks backwards so removals do not skip entries. Removing a dead entry
                // below an already found index moves that index down by one.
                for (int index = _entries.Count - 1; index >= 0; index--)
                {
                    Control temp = _entries[index].GetControl();
                    if (temp == null)
                    {
                        _entries.RemoveAt(index);
                        if (result != -1)
                            result--;
                    }
                    else if (temp == control)
                        result = index;
                }
            }

            return result;
        }

        /// <summary>
        /// Determines whether the specified event arguments are for the CONTROL or ALT key.
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs"/> to check.</param>
        /// <returns><see langword="true"/> if the event args are for the CONTROL or ALT key; otherwise, <see langword="false"/>.</returns>
        private static bool _isControl(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.ControlKey:
                // Keys.Menu is the ALT key, so ALT is treated like CONTROL here.
                case Keys.Menu:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Called when the timer ticks.
        /// </summary>
        private void _timerCallback()
        {
            // The fade applies only if CONTROL is still held when the timer fires, so a short
            // press never triggers it.
            if (_state == TransitionState.KeyDownPending)
            {
                // Determine whether the CONTROL key is still down
                if (_isControlKeyDown())
                    this._raiseControlKeyDown();
                else
                    this._raiseControlKeyUp();
            }
        }

        /// <summary>
        /// Restores the full opacity of the registered controls.
        /// </summary>
        private void _raiseControlKeyUp()
        {
            // Already at full opacity, so repeated calls do nothing.
            if (_state == TransitionState.None)
                return;

            if (_entries != null)
            {
                for (int index = _entries.Count - 1; index >= 0; index--)
                {
                    Control control = _entries[index].GetControl();
                    if (control == null)
                    {
                        _entries.RemoveAt(index);
                        continue;
                    }

                    _setOpacity(control, 1.0, 100);
                }
            }

            _state = TransitionState.None;
        }

        /// <summary>
        /// Applies the control key down opacity to the registered controls.
        /// </summary>
        private void _raiseControlKeyDown()
        {
            // Already faded, so repeated key-down notifications do nothing.
            if (_state == TransitionState.KeyDown)
                return;

            if (_entries != null)
            {
                // Entries whose control has been collected are pruned while walking.
                for (int index = _entries.Count - 1; index >= 0; index--)
                {
                    Control control = _entries[index].GetControl();
                    if (control == null)
                    {
                        _entries.RemoveAt(index);
                        continue;
                    }

                    _setOpacity(control, _entries[index].ControlKeyDownOpacity, 200);
                }
            }

            _state = TransitionState.KeyDown;
        }

        /// <summary>
        /// Sets the opacity of the specified control.
        /// </summary>
        /// <param name="control">The <see cref="Control"/> to transition.</param>
        /// <param name="opacity">The target opacity value.</param>
        /// <param name="animationDuration">The animation duration in milliseconds.</param>
        private static void _setOpacity(Control control, double opacity, int animationDuration)
        {
            Form form = control.FindForm();
            // Opacity is only changed when the control is the sole child of its form.
            if ((form != null) && (form.Opacity != opacity) && (form.Controls.Count == 1) && (form.Controls[0] == control))
                form.Opacity = opacity;
            else
                control.Visible = true;
        }

        /// <summary>
        /// Setup for a pending transition to the control key down state.
        /// </summary>
        private void _setupStateToKeyDown()
        {
            // Only a transition from None starts the delay. A pending or active state is left as
            // is.
            if (_state == TransitionState.None)
            {
                _state = TransitionState.KeyDownPending;
                if (!_keyTransitionTimer.IsEnabled)
                    _keyTransitionTimer.Start(500);
            }
        }

        /// <summary>
        /// Forces the control key down opacity to release immediately.
        /// </summary>
        public void ForceControlKeyUp()
        {
            _raiseControlKeyUp();
        }

        /// <summary>
        /// Called when a <see cref="KeyEventArgs"/> is passed through for this utility to check.
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs"/> to check.</param>
        public void OnCheck(KeyEventArgs e)
        {
            if (_isControl(e))
            {
                if (_isControlKeyDown())
                    this._setupStateToKeyDown();
                else
                    this._raiseControlKeyUp();
            }
            else
            {
                // Defensive against missing key up events
                if ((_state != TransitionState.None) && (!_isControlKeyDown()))
                    _raiseControlKeyUp();
            }
        }

        /// <summary>
        /// Registers the specified <see cref="Control"/> to have the opacity controled.
        /// </summary>
        /// <param name="control">The <see cref="Control"/> to register.</param>
        /// <param name="controlKeyDownOpacity">The opacity for the control when the CONTROL key is pressed.</param>
        public void RegisterControl(Control control, double controlKeyDownOpacity)
        {
            if (control == null)
                return;
            // An opacity of 1 would change nothing, so such controls are never registered.
            if (controlKeyDownOpacity == 1d)
                return;

            if (_entries == null)
                _entries = new List<Entry>();

            // Registering the same control twice keeps the first entry and its opacity.
            if (_findControl(control) == -1)
                _entries.Add(new Entry(control, controlKeyDownOpacity));

            _keyTransitionTimer.Stop();
        }

        /// <summary>
        /// Unregisters the specified <see cref="Control"/>.
        /// </summary>
        /// <param name="control">The <see cref="Control"/> to unregister.</param>
        public void UnregisterControl(Control control)
        {
            if (control == null)
                return;
            int index = _findControl(control);
            // _entries is non-null here, because a found index implies the list exists.
            if (index != -1)
                _entries.RemoveAt(index);
        }

        /// <summary>
        /// Contains information about a control is key down state.
        /// </summary>
        private class Entry
        {
            private WeakReference _control;
            private double _controlKeyDownOpacity;

            /// <summary>
            /// Initializes a new instance of the <see cref="Entry"/> class.
            /// </summary>
            /// <param name="control">The <see cref="Control"/> to wrap.</param>
            /// <param name="controlKeyDownOpacity">The control key down opacity.</param>
            public Entry(Control control, double controlKeyDownOpacity)
            {
                if (control == null)
                    throw new ArgumentNullException("control");

                // A weak reference, so registration does not keep the control alive. Collected
                // controls are pruned as the entries are walked.
                _control = new WeakReference(control);
                this.ControlKeyDownOpacity = controlKeyDownOpacity;
            }

            /// <summary>
            /// Gets the opacity to use when the CONTROL key is down.
            /// </summary>
            /// <value>A <see cref="double"/> in the range of 0.0 to 1.0.</value>
            public double ControlKeyDownOpacity
            {
                get { return _controlKeyDownOpacity; }
                private set{ _controlKeyDownOpacity = value; }
            }

            /// <summary>
            /// Gets the control.
            /// </summary>
            /// <returns>A <see cref="Control"/>.</returns>
            public Control GetControl()
            {
                if (_control == null)
                    return null;
                else if (_control.IsAlive)
                    return ((_control.Target as Control));
                // Once the target is gone, the reference is dropped so later calls return null
                // straight away.
                _control = null;

                return null;
            }
        }
    }
}
