/*
 * Runs any number of keyed one-shot callbacks off a single WinForms timer, so they all run on the
 * UI thread. StartNew adds a timer to the shared list. Start limits the timer's interval, records
 * its start time and polls. Each poll disarms every due timer and runs its callback, then sets the
 * single timer to the nearest remaining deadline, or stops it when no timer is armed. A callback
 * can re-arm its timer by calling Start again, and Destroy removes the timer from the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

namespace QuaneniaSoftware.Internal
{
	internal class D2m : QuaneniaSoftware.UI.WinForms.DisposableObject
	{
		// Inner Types
		private class DispatcherTimer : L2G, QuaneniaSoftware.Text.Utility.IKeyedObject
		{
			// Fields
			private D2m owner;
			/// <summary>
			/// Zero means disarmed. Start stores a value from 1 to 32767 milliseconds, and a poll
			/// resets it to 0 just before firing.
			/// </summary>
			private int interval;
			private string key;
			private DateTime start;
			private Action method;

			// Properties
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
				private set
				{
					this.interval = value;
				}
			}

			public bool IsEnabled
			{
				get
				{
					// Once Destroy clears the owner, the timer reads as disabled whatever its
					// interval is.
					if (owner != null)
						return this.Interval > 0;
					return false;
				}
			}

			// Constructors
			public DispatcherTimer(D2m owner, string key, Action method)
			{
				if (owner == null)
					throw new ArgumentNullException("owner");
				if (method == null)
					throw new ArgumentNullException("method");
				this.owner = owner;
				this.Key = key;
				this.SetMethod(method);
			}

			// Methods
			public void Destroy()
			{
				if (owner != null)
				{
					// Remove stops the timer and takes it out of the list first. Clearing the
					// owner afterwards turns later Start and Stop calls into no-ops.
					owner.Remove(this);
					owner = null;
					this.SetMethod(null);
				}
			}

			public int GetInterval()
			{
				return this.Interval;
			}

			public void Start(int interval)
			{
				if (owner != null)
					owner.Start(this, interval);
			}

			public DateTime GetStart()
			{
				return this.start;
			}

			public void SetStart(DateTime value)
			{
				this.start = value;
			}

			public void Stop()
			{
				if (owner != null)
					owner.Stop(this);
			}

			public Action GetMethod()
			{
				return this.method;
			}

			private void SetMethod(Action value)
			{
				this.method = value;
			}
			public void SetInterval(int value)
			{
				this.interval = value;
			}
		}

		// Fields
		private global::System.Windows.Forms.Timer timer;
		private bool isInTick;
		private bool isPollPending;
		private object syncRoot;
		private List<DispatcherTimer> timers;

		// Constructors
		public D2m()
		{
			syncRoot = new object();
			timers = new List<DispatcherTimer>();
			Create();
		}

		// Methods
		private void Create()
		{
			timer = new global::System.Windows.Forms.Timer();
			timer.Tick += new EventHandler(timer_Tick);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			var t = timer;
			
			if (t != null)
			{
				t.Dispose();
			}
		}

		private void Remove(DispatcherTimer item)
		{
			Stop(item);
			lock (syncRoot)
			{
				int index = timers.IndexOf(item);
				if (index != -1)
					timers.RemoveAt(index);
			}
		}

		void timer_Tick(object sender, EventArgs e)
		{
			DoPoll();
		}

		/// <summary>
		/// Runs on the UI thread from the timer tick and from Start and Stop; the flag turns nested
		/// calls made by a callback that starts or stops a timer into another poll soon after.
		/// </summary>
		private void DoPoll()
		{
			if (isInTick)
			{
				isPollPending = true;
				return;
			}

			try
			{
				isInTick = true;
				isPollPending = false;
				int delay = int.MaxValue;
				
				lock (syncRoot)
				{
					// Walks backward and rechecks the bound because a callback may destroy timers
					// and shrink the list. The lock is re-entrant on the same thread, so a Remove
					// made from a callback does not block.
					for (int i = timers.Count - 1; i >= 0; i--)
					{
						if (i >= timers.Count)
							continue;

						DispatcherTimer dt = timers[i];
						if (dt.IsEnabled)
						{
							DateTime now = DateTime.Now;

							TimeSpan diff = now.Subtract(dt.GetStart());
							int milliseconds = (int)diff.TotalMilliseconds;
							if (milliseconds >= dt.GetInterval())
							{
								// Disarming before the call makes each timer one-shot. A callback
								// that calls Start re-arms it, and the check below then schedules
								// it.
								dt.SetInterval(0);
								Action method = dt.GetMethod();
								method();
							}

							if (dt.IsEnabled)
							{
								now = DateTime.Now;
								diff = now.Subtract(dt.GetStart());
								milliseconds = (int)diff.TotalMilliseconds;
								// Waits at least 50 ms. With interval 500 and 480 ms elapsed, the
								// wait is max(50, 20) = 50.
								int actualDelay = Math.Max(50, dt.GetInterval() - milliseconds);
								delay = Math.Min(delay, actualDelay);
							}
						}
					}
				}
				// A callback may have started a timer the loop already passed, so another
				// poll comes soon to count it.
				if (isPollPending)
					delay = Math.Min(delay, 50);

				// A delay still at int.MaxValue means no timer remains armed, so the shared timer
				// stops.
				if (delay > 0 && delay != int.MaxValue)
				{
					timer.Interval = delay;
					if (!this.timer.Enabled)
						timer.Start();
				}
				else if (timer.Enabled)
					timer.Stop();
			} finally{
				isInTick = false;
			}
		}

		private void Start(DispatcherTimer item, int interval)
		{
			Stop(item);
			// Start(item, 0) stores interval 1 with the start 1 ms in the past, so the poll that
			// follows fires it at once. An interval of 100000 becomes 32767.
			item.SetInterval(Math.Max(1, Math.Min(32767, interval)));
			item.SetStart(interval > 0 ? DateTime.Now : DateTime.Now.AddMilliseconds(-1));
			DoPoll();
		}

		private void Stop(DispatcherTimer item)
		{
			if (!item.IsEnabled)
				return;

			item.SetInterval(0);
			DoPoll();
		}

		public L2G StartNew(string key, Action action)
		{
			DispatcherTimer item = new DispatcherTimer(this, key, action);
			lock (syncRoot)
				timers.Add(item);

			return item;
		}
	}
}
