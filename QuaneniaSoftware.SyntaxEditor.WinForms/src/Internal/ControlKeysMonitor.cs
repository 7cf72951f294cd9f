/*
 * Tracks whether Ctrl is held without Shift and switches a set of registered controls between a
 * key-down presentation and their normal one. Controls are held through weak references, and each
 * walk over the list removes entries whose control was collected. A three-value state (Idle,
 * AddControlKeyDownOpacity, Adding) gates the flow. A qualifying key down moves Idle to
 * AddControlKeyDownOpacity and starts the editor-supplied timer with 500. The tick then applies or
 * restores depending on the keys still held, and Refresh restores and returns to Idle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ModifierKeys = QuaneniaSoftware.UI.WinForms.Input.ModifierKeys;
using SyntaxEditor = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
  /// <summary>Represents a control key down event tracker.</summary>
  internal partial class ControlKeysMonitor
  {
    /// <summary>
    /// Created on the first Monitor call, so every reader checks it for null.
    /// </summary>
    private List<ControlKeysMonitor.MonitoredControl> monitoredControls;
    private yYu timer;
    private ControlKeysMonitor.kuN state;

    /// <summary>Initializes a new instance of the <see cref="T:QuaneniaSoftware.Internal.ControlKeysMonitor" /> class.</summary>
    /// <param name="editor">The editor instance.</param>
    public ControlKeysMonitor(SyntaxEditor editor)
    {
      if (editor == null)
        throw new ArgumentNullException(nameof (editor));
      // The timer calls OnTimerTick and is started only by BeginApplyOpacity.
      this.timer = editor.tTJ().TXg("ControlKeysMonitor.HighlightTimerId", new Action(this.OnTimerTick));
    }

    private static bool IsControlWithoutShiftDown()
    {
      ModifierKeys modifierKeys = XYi.hll();
      bool flag1 = (modifierKeys & ModifierKeys.Control) == ModifierKeys.Control;
      bool flag2 = (modifierKeys & ModifierKeys.Shift) == ModifierKeys.Shift;
      // Ctrl alone gives true; Ctrl+Shift gives false.
      return flag1 && !flag2;
    }

    private int IndexOfControl(Control control)
    {
      int num = -1;
      if (this.monitoredControls != null)
      {
        // Walks backward so removals don't shift unvisited items, and decrements a found index for
        // each dead entry removed below it. Example: [A, dead, B] searching B gives 2, then the
        // removal at 1 makes it 1, B's new position.
        for (int index = this.monitoredControls.Count - 1; index >= 0; --index)
        {
          Control control1 = this.monitoredControls[index].GetControl();
          if (control1 == null)
          {
            this.monitoredControls.RemoveAt(index);
            if (num != -1)
              --num;
          }
          else if (control1 == control)
            num = index;
        }
      }
      return num;
    }

    private static bool IsModifierKeyEvent(KeyEventArgs e)
    {
      // Only the two listed KeyData values count as modifier events; every other key takes the
      // other branch in HandleKeyDown.
      switch (e.KeyData)
      {
        case Keys.RButton | Keys.ShiftKey | Keys.Alt:
        case Keys.LButton | Keys.ShiftKey | Keys.Control:
          return true;
        default:
          return false;
      }
    }

    private void OnTimerTick()
    {
      // A tick after the state moved on does nothing. The keys are read again because they may
      // have changed during the delay.
      if (this.state != ControlKeysMonitor.kuN.AddControlKeyDownOpacity)
        return;
      if (ControlKeysMonitor.IsControlWithoutShiftDown())
        this.ApplyOpacity();
      else
        this.RestoreOpacity();
    }

    private void RestoreOpacity()
    {
      if (this.state == ControlKeysMonitor.kuN.Idle)
        return;
      if (this.monitoredControls != null)
      {
        for (int index = this.monitoredControls.Count - 1; index >= 0; --index)
        {
          Control control = this.monitoredControls[index].GetControl();
          if (control != null)
            ControlKeysMonitor.SetOpacity(control, 1.0, 100);
          else
            this.monitoredControls.RemoveAt(index);
        }
      }
      // Idle is set even when the list is null or empty, so a later key down can start the cycle
      // again.
      this.state = ControlKeysMonitor.kuN.Idle;
    }

    private void ApplyOpacity()
    {
      // While already Adding, nothing is touched again.
      if (this.state != ControlKeysMonitor.kuN.Adding)
      {
        if (this.monitoredControls != null)
        {
          for (int index = this.monitoredControls.Count - 1; index >= 0; --index)
          {
            Control control = this.monitoredControls[index].GetControl();
            if (control != null)
              ControlKeysMonitor.SetOpacity(control, this.monitoredControls[index].ControlKeyDownOpacity, 200);
            else
              this.monitoredControls.RemoveAt(index);
          }
        }
        this.state = ControlKeysMonitor.kuN.Adding;
      }
    }

    private static void SetOpacity(Control control, double opacity, int cssTransitionDuration) => control.Visible = true;

    private void BeginApplyOpacity()
    {
      // Only Idle can begin the cycle, so repeated Ctrl key downs while a tick is pending or after
      // applying change nothing.
      if (this.state != ControlKeysMonitor.kuN.Idle)
        return;
      this.state = ControlKeysMonitor.kuN.AddControlKeyDownOpacity;
      // An already running timer is not restarted, so the delay counts from the first start.
      if (!this.timer.IsEnabled)
        this.timer.Start(500);
    }

    /// <summary>Refreshes the state of the control key down monitor.</summary>
    public void Refresh() => this.RestoreOpacity();

    /// <summary>Handles a key down event.</summary>
    /// <param name="e">The event arguments.</param>
    public void HandleKeyDown(KeyEventArgs e)
    {
      if (ControlKeysMonitor.IsModifierKeyEvent(e))
      {
        if (ControlKeysMonitor.IsControlWithoutShiftDown())
          this.BeginApplyOpacity();
        else
          this.RestoreOpacity();
      }
      else
      {
        // Ordinary keys are ignored while Idle. Otherwise they re-check the modifiers, and
        // anything other than Ctrl-without-Shift restores the controls.
        if (this.state == ControlKeysMonitor.kuN.Idle)
          return;
        if (ControlKeysMonitor.IsControlWithoutShiftDown())
          this.BeginApplyOpacity();
        else
          this.RestoreOpacity();
      }
    }

    /// <summary>Starts monitoring a control.</summary>
    /// <param name="control">The control to monitor.</param>
    /// <param name="controlKeyDownOpacity">The opacity to apply when the control key is down.</param>
    public void Monitor(Control control, double controlKeyDownOpacity)
    {
      // A control with key-down opacity exactly 1.0 is never registered.
      if (control == null || controlKeyDownOpacity == 1.0)
        return;
      if (this.monitoredControls == null)
        this.monitoredControls = new List<ControlKeysMonitor.MonitoredControl>();
      // A repeated registration is ignored, keeping the first opacity.
      if (this.IndexOfControl(control) == -1)
        this.monitoredControls.Add(new ControlKeysMonitor.MonitoredControl(control, controlKeyDownOpacity));
      this.timer.Stop();
    }

    /// <summary>Stops monitoring a control.</summary>
    /// <param name="control">The control to stop monitoring.</param>
    public void StopMonitoring(Control control)
    {
      if (control == null)
        return;
      int index = this.IndexOfControl(control);
      if (index == -1)
        return;
      // IndexOfControl already removed collected entries, so this index matches the current list.
      this.monitoredControls.RemoveAt(index);
    }

    private class MonitoredControl
    {
      private WeakReference controlReference;
      private double controlKeyDownOpacity;

      public MonitoredControl(Control htmlElement, double controlKeyDownOpacity)
      {
        // The weak reference does not keep the control from being garbage collected.
        this.controlReference = htmlElement != null ? new WeakReference((object) htmlElement) : throw new ArgumentNullException(nameof (htmlElement));
        this.ControlKeyDownOpacity = controlKeyDownOpacity;
      }

      public double ControlKeyDownOpacity
      {
        get => this.controlKeyDownOpacity;
        private set => this.controlKeyDownOpacity = value;
      }

      public Control GetControl()
      {
        if (this.controlReference != null)
        {
          if (this.controlReference.IsAlive)
            return this.controlReference.Target as Control;
          // Once the target is gone the reference is dropped, so later calls return null directly.
          this.controlReference = (WeakReference) null;
        }
        return (Control) null;
      }
    }
  }
}
