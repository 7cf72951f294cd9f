/*
 * Runs deferred callbacks from one shared WinForms timer. AddTimer returns a Timer handle, and
 * Start stamps that handle with an interval and a start time. Each OnTimerTick pass fires the
 * handles whose interval has elapsed, then reprograms the shared timer for the soonest remaining
 * one. A fired handle is disabled before its callback runs, so each Start yields one call unless
 * the callback restarts it. Start, Stop and Destroy all re-enter OnTimerTick.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
  internal class DeferredMethodManager
  {
    /// <summary>
    /// Holds every added handle, enabled or not, until Destroy removes it; access is guarded by
    /// fThreadLock.
    /// </summary>
    private List<DeferredMethodManager.Timer> fTimerList = new List<DeferredMethodManager.Timer>();
    private object fThreadLock = new object();
    private System.Windows.Forms.Timer? fWindowsFormsTimer;
    private bool fDoingMethodCalls;
    private bool fMethodCallsPending;

    public DeferredMethodManager()
    {
      this.InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.fWindowsFormsTimer = new System.Windows.Forms.Timer();
      this.fWindowsFormsTimer.Tick += new EventHandler(this.fWindowsFormsTimer_Tick);
    }

    private void RemoveTimer(DeferredMethodManager.Timer timer)
    {
      this.Stop(timer);
      lock (this.fThreadLock)
      {
        int num = this.fTimerList.IndexOf(timer);
        if (num != -1)
          this.fTimerList.RemoveAt(num);
      }
    }

    private void fWindowsFormsTimer_Tick(object sender, EventArgs e)
    {
      this.OnTimerTick();
    }

    /// <summary>
    /// Runs every due callback, then sets the shared WinForms timer to the soonest remaining
    /// deadline. The fDoingMethodCalls flag stops re-entry when a callback starts or stops a timer,
    /// since those calls land back here; such a call asks for another pass soon.
    /// </summary>
    private void OnTimerTick()
    {
      if (this.fDoingMethodCalls)
      {
        this.fMethodCallsPending = true;
        return;
      }
      try
      {
        this.fDoingMethodCalls = true;
        this.fMethodCallsPending = false;
        int nextInterval = int.MaxValue;
        lock (this.fThreadLock)
        {
          for (int index = this.fTimerList.Count - 1; index >= 0; --index)
          {
            // A callback can destroy handles and shrink the list under this reentrant lock;
            // walking backwards and skipping a stale index keeps the loop valid.
            if (index >= this.fTimerList.Count)
              continue;
            DeferredMethodManager.Timer timer = this.fTimerList[index];
            if (!timer.IsEnabled)
              continue;
            int elapsed = (int) DateTime.Now.Subtract(timer.StartTime).TotalMilliseconds;
            if (elapsed >= timer.Interval)
            {
              // Zeroing the interval first disables the handle, so the callback may call Start to
              // rearm it.
              timer.Interval = 0;
              timer.Method();
            }
            if (timer.IsEnabled)
            {
              // Recomputed because the callback may have restarted the handle with a new
              // StartTime. For example, Interval 300 with 120 ms elapsed waits 180 ms, while 280
              // ms elapsed is clamped up to a 50 ms wait.
              elapsed = (int) DateTime.Now.Subtract(timer.StartTime).TotalMilliseconds;
              nextInterval = Math.Min(nextInterval, Math.Max(50, timer.Interval - elapsed));
            }
          }
        }
        // A callback may have started a timer the loop already passed.
        if (this.fMethodCallsPending)
          nextInterval = Math.Min(nextInterval, 50);
        // nextInterval stays int.MaxValue only when no handle is enabled, and then the shared
        // timer is stopped.
        if (nextInterval > 0 && nextInterval != int.MaxValue)
        {
          this.fWindowsFormsTimer!.Interval = nextInterval;
          if (!this.fWindowsFormsTimer.Enabled)
            this.fWindowsFormsTimer.Start();
        }
        else if (this.fWindowsFormsTimer!.Enabled)
          this.fWindowsFormsTimer.Stop();
      }
      finally
      {
        this.fDoingMethodCalls = false;
      }
    }

    private void StartTimer(DeferredMethodManager.Timer timer, int interval)
    {
      this.Stop(timer);
      // Intervals above 32767 ms are clamped, so 40000 becomes 32767; a zero or negative interval
      // leaves the handle disabled, so it never fires.
      timer.Interval = Math.Min(32767, interval);
      timer.StartTime = DateTime.Now;
      // Running a pass here both fires anything already due and reschedules the shared timer.
      this.OnTimerTick();
    }

    private void Stop(DeferredMethodManager.Timer timer)
    {
      if (!timer.IsEnabled)
        return;
      timer.Interval = 0;
      this.OnTimerTick();
    }

    /// <summary>
    /// The new handle starts disabled until Start is called; keys are not checked for duplicates.
    /// </summary>
    public IDeferredMethodTimer AddTimer(string key, Action method)
    {
      DeferredMethodManager.Timer timer = new DeferredMethodManager.Timer(this, key, method);
      lock (this.fThreadLock)
        this.fTimerList.Add(timer);
      return timer;
    }

    private class Timer : IDeferredMethodTimer, IKeyedObject
    {
      private DeferredMethodManager fManager;
      private int fInterval;
      private string fKey = null!;
      private DateTime fStartTime;
      private Action fMethod = null!;

      public Timer(DeferredMethodManager manager, string key, Action method)
      {
        if (manager == null)
          throw new ArgumentNullException(nameof (manager));
        if (method == null)
          throw new ArgumentNullException(nameof (method));
        this.fManager = manager;
        this.Key = key;
        this.Method = method;
      }

      /// <summary>
      /// RemoveTimer must run while fManager is set, since it stops the handle through IsEnabled;
      /// afterwards Start, Stop and Destroy return at once.
      /// </summary>
      public void Destroy()
      {
        if (this.fManager == null)
          return;
        this.fManager.RemoveTimer(this);
        this.Method = (Action) null!;
        this.fManager = (DeferredMethodManager) null!;
      }

      public int Interval
      {
        get => this.fInterval;
        set => this.fInterval = value;
      }

      /// <summary>
      /// A handle is enabled only while it is attached to a manager and has a positive interval.
      /// </summary>
      public bool IsEnabled => this.fManager != null && this.Interval > 0;

      public string Key
      {
        get => this.fKey;
        private set => this.fKey = value!;
      }

      public void Start(int interval)
      {
        if (this.fManager == null)
          return;
        this.fManager.StartTimer(this, interval);
      }

      public DateTime StartTime
      {
        get => this.fStartTime;
        set => this.fStartTime = value;
      }

      public void Stop()
      {
        if (this.fManager == null)
          return;
        this.fManager.Stop(this);
      }

      public Action Method
      {
        get
        {
          return this.fMethod;
        }
        private set => this.fMethod = value;
      }
    }
  }
}
