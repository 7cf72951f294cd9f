using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Manages a set of thread-safe timers where the callback occur on the UI thread.
	/// </summary>
	internal class TimerFactory
	{
		/// <summary>
		/// Provides a timer where the callback occurs on the UI thread.
		/// </summary>
		private class Timer : EditorTimer, QuaneniaSoftware.Text.Utility.IKeyedObject
		{
			/// <summary>
			/// Key is kept only for identity; lookups here go by reference, not by key.
			/// </summary>
			private string key;
			private TimerFactory timerManager;
			private System.Action callback;
			private int interval;
			private System.DateTime startTime;

			/// <summary>
			/// Initializes a new instance of the <see cref="Timer"/> class.
			/// </summary>
			/// <param name="timerManager">A <see cref="TimerFactory"/> that owns the timer manager.</param>
			/// <param name="key">The key.</param>
			/// <param name="callback">A callback <see cref="Action"/> delegate.</param>
			public Timer(TimerFactory timerManager, string key, System.Action callback)
			{
				if (timerManager == null)
				{
					throw new System.ArgumentNullException("timerManager");
				}

				if (callback == null)
				{
					throw new System.ArgumentNullException("callback");
				}

				this.timerManager = timerManager;
				this.Key = key;
				this.SetCallback(callback);
			}

			/// <summary>
			/// Destroys the object within owner context.
			/// </summary>
			public void Destroy()
			{
				if (timerManager != null)
				{
					timerManager.RemoveTimer(this);
					timerManager = null;
					// Clearing the callback after detaching releases the delegate's target; a
					// destroyed timer reports disabled and ignores Start and Stop.
					this.SetCallback(null);
				}
			}

			/// <summary>
			/// Gets the interval.
			/// </summary>
			/// <value>The interval.</value>
			public int GetInterval()
			{
				return interval;
			}

			/// <summary>
			/// Gets a value indicating whether the timer is enabled.
			/// </summary>
			/// <value>
			/// <c>true</c> if the timer is enabled; otherwise, <c>false</c>.
			/// </value>
			public bool IsEnabled
			{
				get	{
					if (timerManager != null)
					{
						// An interval of 0 is the stopped state; a positive interval means the
						// timer is armed.
						return this.GetInterval() > 0;
					}
					return false;
				}
			}

			
			/// <summary>
			/// Gets the key.
			/// </summary>
			/// <value>The key.</value>
			public string Key {
				get	{
					return key;
				}
				private set {
					key = value;
				}
			}

			/// <summary>
			/// Starts or resets the timer with the given interval.
			/// </summary>
			/// <param name="interval">The interval.</param>
			public void Start(int interval)
			{
				if (timerManager != null)
				{
					timerManager.StartTimer(this, interval);
				}
			}

			/// <summary>
			/// Gets the last time at which the timer started.
			/// </summary>
			/// <value>The last time at which the timer started.</value>
			public System.DateTime GetStartTime()
			{
				return startTime;
			}

			/// <summary>
			/// Stops the timer.
			/// </summary>
			public void Stop()
			{
				if (timerManager != null)
				{
					timerManager.StopTimer(this);
				}
			}

			/// <summary>
			/// Gets the callback <see cref="Action"/> delegate.
			/// </summary>
			/// <value>The callback <see cref="Action"/> delegate.</value>
			public System.Action GetCallback()
			{
				return callback;
			}

			/// <summary>
			/// Sets the interval.
			/// </summary>
			/// <param name="value">The value.</param>
			public void SetInterval(int value)
			{
				if (interval == value) return;
				interval = value;
			}

			/// <summary>
			/// Sets the callback <see cref="Action"/> delegate.
			/// </summary>
			/// <param name="value">The value.</param>
			private void SetCallback(System.Action value)
			{
				callback = value;
			}

			/// <summary>
			/// Sets the last time at which the timer started.
			/// </summary>
			/// <param name="value">The value.</param>
			public void SetStartTime(System.DateTime value)
			{
				if (!startTime.Equals(value))
				{
					startTime = value;
				}
			}
		}

		private System.Windows.Forms.Timer timer = null;
		private bool isUpdating = false;
		private bool isUpdateRequested = false;
		private object syncRoot = null;
		/// <summary>
		/// Guarded by syncRoot in every method that reads or changes it.
		/// </summary>
		private System.Collections.Generic.List < TimerFactory.Timer > timers = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="TimerFactory"/> class.
		/// </summary>
		public TimerFactory()
		{
			syncRoot = new object();
			timers = new System.Collections.Generic.List<TimerFactory.Timer>();
			
			PrepareTimer();
		}
		
		/// <summary>
		/// Prepares the timer.
		/// </summary>
		private void PrepareTimer()
		{
			if (timer == null)
			{
				// One Windows Forms timer drives all keyed timers, so ticks and callbacks run on
				// the thread that created the manager.
				timer = new System.Windows.Forms.Timer();
				timer.Tick += this.OnTimerTick;
			}
		}
		
		/// <summary>
		/// Removes the given timer.
		/// </summary>
		/// <param name="timer">A <see cref="Timer"/>.</param>
		private void RemoveTimer(TimerFactory.Timer timer)
		{
			this.StopTimer(timer);
			object localLockObject = syncRoot;
			bool isLockAcquired = false;
			try
			{
				System.Threading.Monitor.Enter(localLockObject, ref isLockAcquired);
				int index = timers.IndexOf(timer);
				if (index != -1)
				{
					timers.RemoveAt(index);
				}
			}
			finally
			{
				if (isLockAcquired)
				{
					System.Threading.Monitor.Exit(localLockObject);
				}
			}
		}
		
		/// <summary>
		/// Invoked when the timer interval has elapsed.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		private void OnTimerTick(object sender, System.EventArgs e)
		{
			this.UpdateTimer();
		}
		
		/// <summary>
		/// Updates the timer, if necessary.
		/// </summary>
		private void UpdateTimer()
		{
			// Prevent recursive calls since the callback function may also update the timers
			if (isUpdating)
			{
				isUpdateRequested = true;
				return;
			}
			try
			{
				isUpdating = true;
				isUpdateRequested = false;
				
				// Determine the smallest number of milliseconds until a timer tick is executed
				int smallestTimeInterval = int.MaxValue;
				// Callbacks run while this lock is held; Monitor is reentrant, so a callback on
				// the same thread can still create or remove timers.
				lock (syncRoot)
				{
					// Loop through the timers and execute elapsed timer events and get the smallest time interval remaining
					for (int i = timers.Count - 1; i >= 0; i--)
					{
						if (i >= this.timers.Count)
							continue;
						TimerFactory.Timer timer = this.timers[i];
						if (timer.IsEnabled)
						{
							int elapsedDuration = (int)((System.DateTime.Now).Subtract(timer.GetStartTime()).TotalMilliseconds);
							
							// Check if the interval has elapsed
							if (elapsedDuration >= timer.GetInterval())
							{
								// Disarming before invoking makes each timer one-shot; a callback
								// may call Start to rearm it, which the check below then picks up.
								timer.SetInterval(0);
								timer.GetCallback().Invoke();
							}
							
							// Check if the timer is still running, and calculate the time until the delegate is invoked
							if (timer.IsEnabled)
							{
								// Elapsed time is measured again because the callback may have
								// restarted the timer with a new start time.
								elapsedDuration = (int)((System.DateTime.Now).Subtract(timer.GetStartTime()).TotalMilliseconds);
								// A floor of 50 ms keeps the shared timer from being set to zero
								// or to a near-zero interval for timers that are overdue.
								int remainingDuration = Math.Max(50, timer.GetInterval() - elapsedDuration);
								smallestTimeInterval = Math.Min(smallestTimeInterval, remainingDuration);
							}
						}
					}
					// A callback may have armed a timer the loop already passed or just created, so
					// another pass runs after the 50 ms floor and picks it up.
					if (isUpdateRequested)
						smallestTimeInterval = Math.Min(smallestTimeInterval, 50);
				}
				
				// int.MaxValue means no timer is still armed, so the shared timer is stopped
				// instead of rescheduled.
				if ((smallestTimeInterval > 0) && (smallestTimeInterval != int.MaxValue))
				{
					this.timer.Interval = smallestTimeInterval;
					if (!this.timer.Enabled)
					{
						this.timer.Start();
					}
					return;
				}
				
				if (!this.timer.Enabled)
					return;
				this.timer.Stop();
			}
			finally
			{
				isUpdating = false;
			}
		}
		
		/// <summary>
		/// Starts or resets the given <see cref="TimerFactory.Timer"/> with the given interval.
		/// </summary>
		/// <param name="timer">A <see cref="Timer"/>.</param>
		/// <param name="interval">The interval, in milliseconds.</param>
		private void StartTimer(TimerFactory.Timer timer, int interval)
		{
			this.StopTimer(timer);
			// Intervals are capped at 32767 ms, so a longer request fires early, after about 32.8
			// seconds. Zero or negative values leave the timer disabled.
			timer.SetInterval(Math.Min(System.Int16.MaxValue, interval));
			timer.SetStartTime(DateTime.Now);
			// Recomputes the shared tick interval so a new, shorter timer is not delayed by a
			// longer one already scheduled.
			this.UpdateTimer();
		}
		
		/// <summary>
		/// Stops the given <see cref="TimerFactory.Timer"/>.
		/// </summary>
		/// <param name="timer">A <see cref="Timer"/>.</param>
		private void StopTimer(TimerFactory.Timer timer)
		{
			if (!timer.IsEnabled)
				return;
			timer.SetInterval(0);
			// Rescheduling lets the shared timer stop once no keyed timer is armed.
			this.UpdateTimer();
		}
		
		/// <summary>
		/// Returns a new <see cref="EditorTimer"/> instance.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="callback">A callback <see cref="Action"/> delegate.</param>
		/// <returns>A <see cref="EditorTimer"/>.</returns>
		public EditorTimer CreateTimer(string key, System.Action callback)
		{
			TimerFactory.Timer timer = new TimerFactory.Timer(this, key, callback);
			
			object localLockObject = syncRoot;
			bool isLockAcquired = false;
			try
			{
				System.Threading.Monitor.Enter(localLockObject, ref isLockAcquired);
				timers.Add(timer);
			}
			finally
			{
				if (isLockAcquired)
				{
					System.Threading.Monitor.Exit(localLockObject);
				}
			}
			
			return timer;
		}
	}

}
