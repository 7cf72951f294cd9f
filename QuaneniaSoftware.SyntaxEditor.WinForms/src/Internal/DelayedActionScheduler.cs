/*
 * Runs registered callbacks once each, after a per-action delay, using a single WinForms timer.
 * Register adds an action and returns it. Start records a start time and a delay, Stop zeroes the
 * delay, and Destroy removes the action and detaches it. Each of these calls, and each timer tick,
 * goes through ProcessActions. That method fires every action whose delay has passed, then resets
 * the timer to the nearest remaining due time. An action counts as enabled only while it has an
 * owner and a positive delay, so firing it turns it off until it is started again.
 */
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace QuaneniaSoftware.Internal
{
  internal class DelayedActionScheduler : DisposableObject
  {
    /// <summary>
    /// Shared by all actions; its interval is recomputed on every processing pass rather than
    /// ticking at a fixed rate.
    /// </summary>
    private System.Windows.Forms.Timer timer;
    private bool isProcessing;
    private bool isProcessingPending;
    /// <summary>
    /// Guards the action list. The lock is held while callbacks run, and because it is re-entrant
    /// on the same thread, a callback can still register or remove actions.
    /// </summary>
    private object syncRoot = new object();
    private List<DelayedActionScheduler.ScheduledAction> actions = new List<DelayedActionScheduler.ScheduledAction>();

    public DelayedActionScheduler()
    {
      RuntimeInitializer.Initialize();
      this.InitializeTimer();
    }

    private void InitializeTimer()
    {
      this.timer = new System.Windows.Forms.Timer();
      this.timer.Tick += new EventHandler(this.OnTimerTick);
    }

    private void ProcessActions()
    {
      // Callbacks and Start/Stop calls can re-enter here; the flag makes nested calls return at
      // once and ask for another pass soon.
      if (this.isProcessing)
      {
        this.isProcessingPending = true;
        return;
      }
      try
      {
        this.isProcessing = true;
        this.isProcessingPending = false;
        int interval = int.MaxValue;
        lock (this.syncRoot)
        {
          // Walks backwards and rechecks Count, because a callback that destroys an action shrinks
          // the list while the loop is running.
          for (int index = this.actions.Count - 1; index >= 0; --index)
          {
            if (index >= this.actions.Count)
              continue;
            DelayedActionScheduler.ScheduledAction action = this.actions[index];
            if (!action.IsEnabled)
              continue;
            int elapsed = (int) DateTime.Now.Subtract(action.StartTime).TotalMilliseconds;
            if (elapsed >= action.Delay)
            {
              // Zeroing the delay before the call makes the action one-shot; if the callback
              // restarts it, the delay becomes positive again and the check below keeps it
              // scheduled.
              action.Delay = 0;
              action.Callback();
            }
            if (!action.IsEnabled)
              continue;
            elapsed = (int) DateTime.Now.Subtract(action.StartTime).TotalMilliseconds;
            // Remaining time, floored at 50 ms: a delay of 1000 with 100 elapsed gives 900, while
            // a delay of 300 with 280 elapsed gives 50.
            interval = Math.Min(interval, Math.Max(50, action.Delay - elapsed));
          }
        }
        // A callback may have started an action the loop already passed.
        if (this.isProcessingPending)
          interval = Math.Min(interval, 50);
        // int.MaxValue remains only when no enabled action is left, and in that case the timer is
        // stopped.
        if (interval > 0 && interval != int.MaxValue)
        {
          this.timer.Interval = interval;
          if (!this.timer.Enabled)
            this.timer.Start();
        }
        else if (this.timer.Enabled)
          this.timer.Stop();
      }
      finally
      {
        this.isProcessing = false;
      }
    }

    private void OnTimerTick(object sender, object e) => this.ProcessActions();

    private void StopAction(DelayedActionScheduler.ScheduledAction action)
    {
      if (!action.IsEnabled)
        return;
      action.Delay = 0;
      this.ProcessActions();
    }

    private void StartAction(DelayedActionScheduler.ScheduledAction action, int delay)
    {
      this.StopAction(action);
      // Delays are capped at 32767 ms; a delay of zero or less leaves the action disabled, so it
      // never fires.
      action.Delay = Math.Min(short.MaxValue, delay);
      action.StartTime = DateTime.Now;
      this.ProcessActions();
    }

    private void RemoveAction(DelayedActionScheduler.ScheduledAction action)
    {
      this.StopAction(action);
      lock (this.syncRoot)
      {
        int index = this.actions.IndexOf(action);
        if (index == -1)
          return;
        this.actions.RemoveAt(index);
      }
    }

    public aAq Register(string key, Action callback)
    {
      DelayedActionScheduler.ScheduledAction action = new DelayedActionScheduler.ScheduledAction(this, key, callback);
      lock (this.syncRoot)
        this.actions.Add(action);
      return action;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // Only the timer is released here; registered actions keep their owner reference.
      System.Windows.Forms.Timer timer = this.timer;
      if (timer == null)
        return;
      timer.Dispose();
    }

    private class ScheduledAction : aAq, IKeyedObject
    {
      private DelayedActionScheduler owner;
      private int delay;
      private string key;
      private DateTime startTime;
      private Action callback;

      public ScheduledAction(DelayedActionScheduler owner, string key, Action callback)
      {
        RuntimeInitializer.Initialize();
        if (owner == null)
          throw new ArgumentNullException(EncodedStrings.Get(219038));
        if (callback == null)
          throw new ArgumentNullException(EncodedStrings.Get(224146));
        this.owner = owner;
        this.Key = key;
        this.Callback = callback;
      }

      /// <summary>
      /// Detaching the owner makes Start and Stop do nothing and keeps IsEnabled false from then
      /// on; a second call does nothing.
      /// </summary>
      public void Destroy()
      {
        if (this.owner == null)
          return;
        this.owner.RemoveAction(this);
        this.owner = null;
        this.Callback = null;
      }

      public int Delay
      {
        get => this.delay;
        set => this.delay = value;
      }

      public bool IsEnabled => this.owner != null && this.Delay > 0;

      public string Key
      {
        get => this.key;
        private set => this.key = value;
      }

      public void Start(int delay)
      {
        if (this.owner == null)
          return;
        this.owner.StartAction(this, delay);
      }

      public DateTime StartTime
      {
        get => this.startTime;
        set => this.startTime = value;
      }

      public void Stop()
      {
        if (this.owner == null)
          return;
        this.owner.StopAction(this);
      }

      public Action Callback
      {
        get => this.callback;
        private set => this.callback = value;
      }
    }
  }
}
