/*
 * Runs many keyed one-shot timers on a single WinForms Timer. CreateTimer registers a
 * ManagedTimer, and its Start, Stop and Destroy call back into the manager's StartTimer, StopTimer
 * and RemoveTimer. Each of these ends in UpdateTimers, as does every Tick. UpdateTimers fires the
 * callbacks of timers whose timeout has passed and sets the shared interval to the nearest
 * remaining deadline. A timeout value of 0 means stopped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
	internal class TimerManager
	{
		// Nested Types
		private class ManagedTimer : vY4, IKeyedObject
		{
			// Fields
			private int timeoutValue;
			private TimerManager manager;
			private DateTime lastStartTime;

			private Action callback;
			private string key;

			// Methods
			public ManagedTimer(TimerManager manager, string key, Action callback)
			{
				if (manager == null)
				{
					throw new ArgumentNullException(EncodedStrings.Get(31950));
				}
				if (callback == null)
				{
					throw new ArgumentNullException(EncodedStrings.Get(35706));
				}
				this.manager = manager;
				this.Key = key;
				this.SetCallback(callback);
			}

			/// <summary>
			/// Once the manager is cleared, Start and Stop do nothing, IsEnabled is false, and
			/// further Destroy calls have no effect.
			/// </summary>
			public void Destroy()
			{
				if (this.manager != null)
				{
					this.manager.RemoveTimer(this);
					this.manager = null;
					this.SetCallback(null);
				}
			}

			// Properties
			public int GetTimeoutValue()
			{
				return this.timeoutValue;
			}

			public void SetTimeoutValue(int timeoutValue)
			{
				this.timeoutValue = timeoutValue;
			}

			public bool IsEnabled
			{
				get
				{
					if (this.manager == null)
					{
						return false;
					}
					return (this.GetTimeoutValue() > 0);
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

			public DateTime GetLastStartTime()
			{
				return this.lastStartTime;
			}

			public void SetLastStartTime(DateTime lastStartTime)
			{
				this.lastStartTime = lastStartTime;
			}

			public void Start(int timeoutValue)
			{
				if (this.manager != null)
				{
					this.manager.StartTimer(this, timeoutValue);
				}
			}

			public void Stop()
			{
				if (this.manager != null)
				{
					this.manager.StopTimer(this);
				}
			}

			public Action GetCallback()
			{
				return this.callback;
			}

			private void SetCallback(Action callback)
			{
				this.callback = callback;
			}
		}
		// Fields
		private bool isUpdating;

		private object syncRoot;

		private List<TimerManager.ManagedTimer> timers;
		private Timer timer;

		// Methods
		public TimerManager()
		{
			this.syncRoot = new object();
			this.timers = new List<TimerManager.ManagedTimer>();
			this.InitializeTimer();
		}

		private void InitializeTimer()
		{
			this.timer = new Timer();
			this.timer.Tick += new EventHandler(this.OnTimerTick);
		}

		private void StartTimer(TimerManager.ManagedTimer managedTimer, int timeoutValue)
		{
			this.StopTimer(managedTimer);
			// Timeouts are capped at 32767 ms, so Start(100000) waits 32767 ms. A timeout of zero
			// or less leaves the timer disabled.
			managedTimer.SetTimeoutValue(Math.Min(0x7fff, timeoutValue));
			managedTimer.SetLastStartTime(DateTime.Now);
			this.UpdateTimers();
		}

		private void OnTimerTick(object sender, object eventArgs)
		{
			this.UpdateTimers();
		}

		public vY4 CreateTimer(string key, Action callback)
		{
			TimerManager.ManagedTimer managedTimer = new TimerManager.ManagedTimer(this, key, callback);
			lock (this.syncRoot)
			{
				this.timers.Add(managedTimer);
			}
			return managedTimer;
		}

		private void StopTimer(TimerManager.ManagedTimer managedTimer)
		{
			if (managedTimer.IsEnabled)
			{
				managedTimer.SetTimeoutValue(0);
				this.UpdateTimers();
			}
		}

		private void RemoveTimer(TimerManager.ManagedTimer managedTimer)
		{
			this.StopTimer(managedTimer);
			lock (this.syncRoot)
			{
				int index = this.timers.IndexOf(managedTimer);
				if (index != -1)
				{
					this.timers.RemoveAt(index);
				}
			}
		}

		private void UpdateTimers()
		{
			// Callbacks that call Start or Stop re-enter here through StartTimer or StopTimer. The
			// flag makes those nested calls return at once and leaves the recalculation to the
			// outer pass.
			if (!this.isUpdating)
			{
				try
				{
					this.isUpdating = true;
					int interval = 0x7fffffff;
					bool callbackRan = false;
					lock (this.syncRoot)
					{
						// A callback may Destroy timers and shrink the list while this loop runs.
						// This is possible because lock is re-entrant on the same thread, so the
						// index is checked against the current count.
						for (int i = this.timers.Count - 1; i >= 0; i--)
						{
							if (i >= this.timers.Count)
							{
								continue;
							}
							TimerManager.ManagedTimer managedTimer = this.timers[i];
							if (!managedTimer.IsEnabled)
							{
								continue;
							}
							DateTime now = DateTime.Now;
							TimeSpan span = now.Subtract(managedTimer.GetLastStartTime());
							int elapsed = (int) span.TotalMilliseconds;
							if (elapsed >= managedTimer.GetTimeoutValue())
							{
								// The timeout is cleared before the callback runs, so a callback
								// that restarts its own timer leaves it enabled for the check
								// below.
								managedTimer.SetTimeoutValue(0);
								managedTimer.GetCallback()();
								callbackRan = true;
							}
							if (managedTimer.IsEnabled)
							{
								now = DateTime.Now;
								span = now.Subtract(managedTimer.GetLastStartTime());
								elapsed = (int) span.TotalMilliseconds;
								// Delays are floored at 50 ms. For example, a 500 ms timeout with
								// 480 ms elapsed gives 20, which is raised to 50.
								int remaining = Math.Max(50, managedTimer.GetTimeoutValue() - elapsed);
								interval = Math.Min(interval, remaining);
							}
						}
						// Callbacks may have started or stopped timers already visited, so the
						// interval is taken again from every enabled timer.
						if (callbackRan)
						{
							interval = 0x7fffffff;
							foreach (TimerManager.ManagedTimer other in this.timers)
							{
								if (other.IsEnabled)
								{
									int elapsedOther = (int) DateTime.Now.Subtract(other.GetLastStartTime()).TotalMilliseconds;
									interval = Math.Min(interval, Math.Max(50, other.GetTimeoutValue() - elapsedOther));
								}
							}
						}
					}
					// The interval stays 0x7fffffff only when no timer is enabled, and then the
					// shared timer is stopped.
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
					// The flag is reset even if a callback throws, so later updates still run.
					this.isUpdating = false;
				}
			}
		}
	}
}
