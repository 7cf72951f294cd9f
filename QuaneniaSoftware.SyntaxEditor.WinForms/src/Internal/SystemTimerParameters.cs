/*
 * Runs any number of one-shot callbacks, each with its own delay, off a single Windows Forms
 * timer. CreateEntry registers an entry, and the entry's Start stores a duration and start time.
 * UpdateTimer runs on each timer tick and after each start or stop; it fires due entries and sets
 * the timer to wake when the next one is due. An entry is live while it has an owner and a
 * positive Duration. Firing sets Duration to 0, so an entry runs once unless its callback starts
 * it again, and Destroy unregisters it for good.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
	internal class SystemTimerParameters
	{
		private class Entry : tnQ, IKeyedObject
		{
			private SystemTimerParameters owner;

			private int duration;

			private string key;

			private DateTime startTime;

			private Action tick;

			internal static SystemTimerParameters.Entry instance;

			public Entry(SystemTimerParameters owner, string key, Action tick)
			{
				RuntimeInitializer.Initialize();
				if (owner == null)
				{
					throw new ArgumentNullException(EncodedStrings.Get(32174));
				}
				if (tick == null)
				{
					throw new ArgumentNullException(EncodedStrings.Get(36256));
				}
				this.owner = owner;
				this.Key = key;
				this.Tick = tick;
			}

			/// <summary>
			/// After Destroy the owner is null, so IsEnabled is false and Start and Stop do
			/// nothing.
			/// </summary>
			public void Destroy()
			{
				if (this.owner != null)
				{
					this.owner.Unregister(this);
					this.owner = null;
					this.Tick = null;
				}
			}

			public int Duration
			{
				get
				{
					return this.duration;
				}
				set
				{
					this.duration = value;
				}
			}

			public bool IsEnabled
			{
				get
				{
					if (this.owner != null && this.Duration > 0)
					{
						return true;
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

			public void Start(int duration)
			{
				if (this.owner != null)
				{
					this.owner.Start(this, duration);
				}
			}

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

			public void Stop()
			{
				if (this.owner != null)
				{
					this.owner.Stop(this);
				}
			}

			public Action Tick
			{
				get
				{
					return this.tick;
				}
				private set
				{
					this.tick = value;
				}
			}

			internal static bool IsInstanceNull()
			{
				return SystemTimerParameters.Entry.instance == null;
			}

			internal static SystemTimerParameters.Entry GetInstance()
			{
				return SystemTimerParameters.Entry.instance;
			}
		}

		private System.Windows.Forms.Timer timer;

		private bool isUpdating;

		private bool isUpdatePending;

		private object syncRoot;

		private List<SystemTimerParameters.Entry> entries;

		internal static SystemTimerParameters instance;

		public SystemTimerParameters()
		{
			RuntimeInitializer.Initialize();
			this.syncRoot = new object();
			this.entries = new List<SystemTimerParameters.Entry>();
			this.InitializeTimer();
		}

		private void InitializeTimer()
		{
			this.timer = new System.Windows.Forms.Timer();
			this.timer.Tick += new EventHandler(this.OnTimerTick);
		}

		private void Unregister(SystemTimerParameters.Entry entry)
		{
			this.Stop(entry);
			lock (this.syncRoot)
			{
				int index = this.entries.IndexOf(entry);
				if (index != -1)
				{
					this.entries.RemoveAt(index);
				}
			}
		}

		private void OnTimerTick(object sender, object e)
		{
			this.UpdateTimer();
		}

		private void UpdateTimer()
		{
			// A Tick callback that calls Start, Stop or Destroy comes back here on the same
			// thread; instead of rescanning inside the running pass, the nested call is flagged
			// for the outer one.
			if (this.isUpdating)
			{
				this.isUpdatePending = true;
				return;
			}
			try
			{
				this.isUpdating = true;
				this.isUpdatePending = false;
				int interval = 2147483647;
				lock (this.syncRoot)
				{
					// The list is walked backwards and the index rechecked because a callback may
					// destroy entries and shrink the list mid-pass; the lock is reentrant on the
					// same thread, so Unregister inside a callback does not deadlock.
					for (int i = this.entries.Count - 1; i >= 0; i--)
					{
						if (i < this.entries.Count)
						{
							SystemTimerParameters.Entry entry = this.entries[i];
							if (entry.IsEnabled)
							{
								DateTime now = DateTime.Now;
								TimeSpan timeSpan = now.Subtract(entry.StartTime);
								int elapsed = (int)timeSpan.TotalMilliseconds;
								if (elapsed >= entry.Duration)
								{
									// Duration is cleared before the callback runs, so the entry
									// ends up disabled unless the callback restarts it.
									entry.Duration = 0;
									entry.Tick();
								}
								if (entry.IsEnabled)
								{
									now = DateTime.Now;
									timeSpan = now.Subtract(entry.StartTime);
									elapsed = (int)timeSpan.TotalMilliseconds;
									// Example: an entry of 1000 ms started 300 ms ago leaves 700,
									// and one due in 20 ms is raised to 50, so the timer waits 50
									// ms; the floor keeps every interval at 50 ms or more.
									int remaining = Math.Max(50, entry.Duration - elapsed);
									interval = Math.Min(interval, remaining);
								}
							}
						}
					}
				}
				// A nested call during the pass may have enabled an entry the loop already
				// passed, so schedule another pass soon to count it.
				if (this.isUpdatePending)
				{
					interval = Math.Min(interval, 50);
				}
				// If interval is still int.MaxValue, no entry is enabled, so the timer is stopped.
				if (interval > 0 && interval != 2147483647)
				{
					this.timer.Interval = interval;
					if (!this.timer.Enabled)
					{
						this.timer.Start();
						return;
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

		private void Start(SystemTimerParameters.Entry entry, int duration)
		{
			this.Stop(entry);
			// Durations are capped at 32767 ms; a zero or negative duration leaves the entry
			// disabled, so it never fires.
			entry.Duration = Math.Min(32767, duration);
			entry.StartTime = DateTime.Now;
			this.UpdateTimer();
		}

		private void Stop(SystemTimerParameters.Entry entry)
		{
			if (!entry.IsEnabled)
			{
				return;
			}
			entry.Duration = 0;
			this.UpdateTimer();
		}

		/// <summary>
		/// Entries are not started on creation; the caller must call Start on the returned object.
		/// </summary>
		public tnQ CreateEntry(string key, Action tick)
		{
			SystemTimerParameters.Entry entry = new SystemTimerParameters.Entry(this, key, tick);
			lock (this.syncRoot)
			{
				this.entries.Add(entry);
			}
			return entry;
		}

		internal static bool IsInstanceNull()
		{
			return SystemTimerParameters.instance == null;
		}

		internal static SystemTimerParameters GetInstance()
		{
			return SystemTimerParameters.instance;
		}
	}
}
