/*
 * Runs many one-shot callbacks off a single Windows Forms timer. Each entry created by CreateTimer
 * keeps its own interval and start time, and an interval of zero means the entry is idle. Every
 * start, stop or tick goes through UpdateTimers, which runs the callbacks that are due and then
 * sets the shared timer to the shortest remaining wait. A callback fires once per start and has to
 * call Start again to repeat.
 */
namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.Text.Utility;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class PluggableTimerManager
    {
        // Methods

        public PluggableTimerManager()
        {
            this.syncLock = new object();
            this.timers = new List<TimerEntry>();
            this.InitializeTimer();
        }

        private void InitializeTimer()
        {
            // The single timer that serves all entries; UpdateTimers sets its interval and starts
            // or stops it.
            this.timer = new Timer();
            this.timer.Tick += new EventHandler(this.OnTimerTick);
        }
        
        /// <summary>
        /// Setting the interval to zero idles the entry, and UpdateTimers then recomputes the wait
        /// without it.
        /// </summary>
        private void StopTimer(TimerEntry entry)
        {
            if (entry.IsEnabled)
            {
                entry.Interval = 0;
                this.UpdateTimers();
            }
        }

        /// <summary>
        /// The entry joins the list idle and does nothing until Start is called on it.
        /// </summary>
        public PluggableTimer CreateTimer(string key, Action action)
        {
            TimerEntry entry = new TimerEntry(this, key, action);
            lock (this.syncLock)
            {
                this.timers.Add(entry);
            }
            return entry;
        }

        private void StartTimer(TimerEntry entry, int interval)
        {
            // Stopping first means the recompute below sees only the new interval and start time.
            this.StopTimer(entry);
            // The interval is capped at 0x7fff, which is 32767 ms, so a request of 60000 runs at
            // 32767.
            entry.Interval = Math.Min(0x7fff, interval);
            entry.StartTime = DateTime.Now;
            this.UpdateTimers();
        }

        private void UpdateTimers()
        {
            // Reentrancy guard: a callback that starts or stops timers calls back into this
            // method; the nested call returns at once and asks the outer pass for another pass soon.
            if (this.isUpdating)
            {
                this.isUpdatePending = true;
                return;
            }
            try
            {
                this.isUpdating = true;
                this.isUpdatePending = false;
                int interval = 0x7fffffff;
                lock (this.syncLock)
                {
                    // The loop walks backwards and checks the bound on each step because a
                    // callback may destroy entries and shrink the list while the loop runs.
                    for (int i = this.timers.Count - 1; i >= 0; i--)
                    {
                        if (i >= this.timers.Count)
                        {
                            continue;
                        }
                        TimerEntry entry = this.timers[i];
                        if (!entry.IsEnabled)
                        {
                            continue;
                        }
                        int elapsed = (int) (DateTime.Now - entry.StartTime).TotalMilliseconds;
                        if (elapsed >= entry.Interval)
                        {
                            // The interval is cleared before the callback runs, so the entry stays
                            // idle unless the callback restarts it.
                            entry.Interval = 0;
                            entry.Action();
                            if (!entry.IsEnabled)
                            {
                                continue;
                            }
                            // A callback that restarted its own entry has set a new start time, so
                            // the elapsed time is measured again from that point.
                            elapsed = (int) (DateTime.Now - entry.StartTime).TotalMilliseconds;
                        }
                        // The wait never drops below 50 ms. For example, entries due in 200 and
                        // 1000 ms give a timer interval of 200, and an entry restarted with 30 ms
                        // gives 50.
                        int remaining = Math.Max(50, entry.Interval - elapsed);
                        interval = Math.Min(interval, remaining);
                    }
                }
                // A callback may have started an entry the loop already passed.
                if (this.isUpdatePending)
                {
                    interval = Math.Min(interval, 50);
                }
                // If the interval is still int.MaxValue, no entry is enabled, so the timer is
                // stopped rather than set.
                if ((interval > 0) && (interval != 0x7fffffff))
                {
                    this.timer.Interval = interval;
                    if (!this.timer.Enabled)
                    {
                        this.timer.Start();
                    }
                }
                else if (this.timer.Enabled)
                {
                    this.timer.Stop();
                }
            }
            finally
            {
                this.isUpdating = false;
            }
        }

        private void RemoveTimer(TimerEntry entry)
        {
            this.StopTimer(entry);
            lock (this.syncLock)
            {
                // IndexOf keeps removal harmless if the entry is no longer in the list.
                int index = this.timers.IndexOf(entry);
                if (index != -1)
                {
                    this.timers.RemoveAt(index);
                }
            }
        }

        private void OnTimerTick(object sender, object e)
        {
            this.UpdateTimers();
        }
        
        // Nested Types

        private class TimerEntry : PluggableTimer, IKeyedObject
        {
            // Methods
            public TimerEntry(PluggableTimerManager manager, string key, Action action)
            {
                if (manager == null)
                {
                    throw new ArgumentNullException(@"mblen");
                }
                if (action == null)
                {
                    throw new ArgumentNullException(@"Argument 'action' cannot be null.");
                }
                this.manager = manager;
                this.Key = key;
                this.Action = action;
            }

            /// <summary>
            /// Once the manager is cleared, IsEnabled returns false and Start and Stop do nothing,
            /// so a destroyed entry cannot run again.
            /// </summary>
            public void Destroy()
            {
                if (this.manager != null)
                {
                    this.manager.RemoveTimer(this);
                    this.manager = null;
                    this.Action = null;
                }
            }

            // Properties
            public DateTime StartTime
            {
                get
                {
                    return this.startTime;
                }
                set
                {
                    this.startTime = value;
                }
            }

            /// <summary>
            /// An entry counts as enabled only while it is attached to a manager and has a positive
            /// interval.
            /// </summary>
            public bool IsEnabled
            {
                get
                {
                    if (this.manager != null)
                    {
                        return (this.Interval > 0);
                    }
                    return false;
                }
            }
            
            public string Key
            {
                get
                {
                    return this.key;
                }
                private set
                {
                    this.key = value;
                }
            }
            
            public int Interval
            {
                get
                {
                    return this.interval;
                }
                set
                {
                    this.interval = value;
                }
            }

            public Action Action
            {
                get
                {
                    return this.action;
                }
                private set
                {
                    this.action = value;
                }
            }

            /// <summary>
            /// The interval is in milliseconds, and the callback runs once the interval has passed
            /// since this call.
            /// </summary>
            public void Start(int interval)
            {
                if (this.manager != null)
                {
                    this.manager.StartTimer(this, interval);
                }
            }

            public void Stop()
            {
                if (this.manager != null)
                {
                    this.manager.StopTimer(this);
                }
            }


            // Fields
            private PluggableTimerManager manager;
            private int interval;
            private string key;
            private DateTime startTime;
            private Action action;
        }


        // Fields
        private Timer timer;
        /// <summary>
        /// This flag is true while UpdateTimers is running and is used to detect calls made from
        /// inside a callback.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// This flag records that a nested call was skipped, so the outer pass keeps the timer
        /// interval at 50 ms or less.
        /// </summary>
        private bool isUpdatePending;
        /// <summary>
        /// This lock guards the list of entries in CreateTimer, RemoveTimer and UpdateTimers.
        /// </summary>
        private object syncLock;
        private List<TimerEntry> timers;
    }
}
