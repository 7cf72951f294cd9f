using System;
using System.Windows.Forms;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;

namespace QuaneniaSoftware.Internal
{
	#pragma warning disable 1591

	/// <summary>
	/// Provides the functionality for a rapid action to be delayed until a trailing pause is detected.
	/// </summary>
	internal class _SyntaxEditorDebounceTimer : DisposableObject
	{
		/// <summary>
		/// Represents a handle for a timer that can be used to start and stop the timer.
		/// </summary>
		private class _SyntaxEditorDebounceTimerHandle : _ITimerHandle, IKeyedObject
		{
			private _SyntaxEditorDebounceTimer timerInternal;
			private int interval;
			private string key;
			private System.DateTime lastInvoked;
			private System.Action tickAction;

			/// <summary>
			/// Initializes a new instance of the <see cref="_SyntaxEditorDebounceTimerHandle"/> class.
			/// </summary>
			/// <param name="timer">A <see cref="_SyntaxEditorDebounceTimer"/> instance.</param>
			/// <param name="key">A unique string key used to identify the instance of the class.</param>
			/// <param name="tickAction">A thread-safe delegate to invoke at the timer interval.</param>
			public _SyntaxEditorDebounceTimerHandle(_SyntaxEditorDebounceTimer timer, string key, Action tickAction) {
				if (timer == null) throw new ArgumentNullException("timer");
				if (tickAction == null) throw new ArgumentNullException("tickAction");

				this.timerInternal = timer;
				this.Key = key;
				this.TickAction = tickAction;
			}
			/// <summary>
			/// Destroys the instance of the class.
			/// </summary>
			public void Destroy() {
				if (this.timerInternal != null) {
					timerInternal.RemoveHandle(this);
				}
				this.TickAction = null;
				this.timerInternal = null;
			}
			/// <summary>
			/// Gets the interval in milliseconds.
			/// </summary>
			/// <returns>The interval in milliseconds.</returns>
			public int GetInterval() {
				return this.interval;
			}
			/// <summary>
			/// Sets the interval in milliseconds.
			/// </summary>
			/// <param name="value">The interval in milliseconds.</param>
			public void SetInterval(int value) {
				if (this.interval != value) {
					this.interval = value;
				}
			}
			/// <summary>
			/// Returns whether the timer is currently enabled.
			/// </summary>
			/// <value>
			/// 	<see langword="true"/> if the timer is currently enabled; otherwise, <see langword="false"/>.
			/// </value>
			public bool IsEnabled {
				get {
					// A destroyed handle reports disabled; an interval of 0 is how a handle is
					// stopped or marked as fired.
					return this.timerInternal != null ? GetInterval() > 0 : false;
				}
			}
			/// <summary>
			/// Gets the unique key that identifies the instance instance.
			/// </summary>
			/// <value>A unique string key that identifies the instance of the class.</value>
			public string Key {
				get { return this.key; }
				private set { this.key = value; }
			}
			/// <summary>
			/// Starts the timer.
			/// </summary>
			/// <param name="interval">The interval in milliseconds.</param>
			public void Start(int interval) {
				if (this.timerInternal != null) {
					this.timerInternal.StartHandle(this, interval);
				}
			}
			/// <summary>
			/// Gets the <see cref="DateTime"/> when the timer tick last occurred.
			/// </summary>
			/// <returns>A <see cref="DateTime"/> instance.</returns>
			public DateTime GetLastInvoked() {
				return this.lastInvoked;
			}
			/// <summary>
			/// Sets the <see cref="DateTime"/> when the timer tick last occurred.
			/// </summary>
			/// <param name="value">A <see cref="DateTime"/> instance.</param>
			public void SetLastInvoked(DateTime value) {
				this.lastInvoked = value;
			}
			/// <summary>
			/// Stops the timer if it is enabled.
			/// </summary>
			public void Stop() {
				if (this.timerInternal != null) {
					this.timerInternal.StopHandle(this);
				}
			}
			/// <summary>
			/// Gets a thread-safe <see cref="Action"/> to invoke at the timer interval.
			/// </summary>
			/// <value>A thread-safe <see cref="Action"/> to invoke at the timer interval.</value>
			public Action TickAction {
				get {
					return this.tickAction;
				}
				private set {
					this.tickAction = value;
				}
			}
		}

		private System.Windows.Forms.Timer internalTimer;
		/// <summary>
		/// Guards against reentry, since StartHandle and StopHandle call CheckAndFireTimerTick and
		/// a tick action may start or stop handles itself.
		/// </summary>
		private bool isInCheckAndFireTimerTick;
		/// <summary>
		/// Set by a nested call so the outer pass checks all handles again.
		/// </summary>
		private bool isCheckAndFireTimerTickPending;
		private object lockObject;
		private System.Collections.Generic.List<_SyntaxEditorDebounceTimerHandle> timerHandles;

		/// <summary>
		/// Initializes a new instance of the <see cref="_SyntaxEditorDebounceTimer"/> class.
		/// </summary>
		public _SyntaxEditorDebounceTimer() {
			lockObject = new object();
			timerHandles = new System.Collections.Generic.List<_SyntaxEditorDebounceTimerHandle>();
			InitializeTimer();
		}
		/// <summary>
		/// Initializes the component configuration.
		/// </summary>
		private void InitializeTimer() {
			internalTimer = new System.Windows.Forms.Timer();
			internalTimer.Tick += new EventHandler(OnInternalTimerTick);
		}
		/// <summary>
		/// Removes a timer handle, thereby destroying it.
		/// </summary>
		/// <param name="handle">A <see cref="_SyntaxEditorDebounceTimerHandle"/> instance to remove.</param>
		private void RemoveHandle(_SyntaxEditorDebounceTimerHandle handle) {
			StopHandle(handle);
			lock (lockObject) {
				int index = this.timerHandles.IndexOf(handle);
				if (index != -1) {
					this.timerHandles.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// Occurs when the internal timer ticks.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="EventArgs"/> instance containing event data.</param>
		private void OnInternalTimerTick(object sender, EventArgs e) {
			CheckAndFireTimerTick();
		}

		/// <summary>
		/// Checks each timer handle and fires it if the interval has elapsed.
		/// </summary>
		private void CheckAndFireTimerTick() {
			// A nested call returns at once; the outer pass runs again and recomputes the timer
			// interval once it finishes.
			if (this.isInCheckAndFireTimerTick) {
				this.isCheckAndFireTimerTickPending = true;
				return;
			}
			this.isInCheckAndFireTimerTick = true;
			try {
				int targetInterval = int.MaxValue;
				
				lock (lockObject) {
					do {
					this.isCheckAndFireTimerTickPending = false;
					targetInterval = int.MaxValue;
					// Loop through handles
					for (int i = this.timerHandles.Count - 1; i >= 0; i--) {
						if (i < this.timerHandles.Count) {
							_SyntaxEditorDebounceTimerHandle handle = this.timerHandles[i];
							if (handle.IsEnabled) {
								DateTime now = DateTime.Now;
								TimeSpan time = now.Subtract(handle.GetLastInvoked());
								int msElapsed = (int)time.TotalMilliseconds;
								// The handle fires once the full interval has passed since it was
								// last started; each Start resets that moment, which gives the
								// trailing pause.
								if (msElapsed >= handle.GetInterval()) {
									// Fire and indicate the timer has fired
									handle.SetInterval(0);
									// The interval is cleared before the action runs so the handle
									// is one shot unless the action starts it again.
									handle.TickAction();
								}
								
								// Include the remaining interval of handles that are still (or again) enabled
								if (handle.IsEnabled) {
									now = DateTime.Now;
									time = now.Subtract(handle.GetLastInvoked());
									msElapsed = (int)time.TotalMilliseconds;
									// The next tick is the soonest remaining time among enabled
									// handles, but never under 50 ms; with an interval of 300 and
									// 280 ms elapsed, this gives 50 rather than 20.
									targetInterval = Math.Min(targetInterval, Math.Max(50, handle.GetInterval() - msElapsed));
								}
							}
						}
					}
					} while (this.isCheckAndFireTimerTickPending);
				}
				
				// int.MaxValue means no handle is enabled, so the shared timer stops instead of
				// ticking idly.
				if ((targetInterval > 0) && (targetInterval != int.MaxValue)) {
					this.internalTimer.Interval = targetInterval;
					if (!this.internalTimer.Enabled) {
						this.internalTimer.Start();
					}
				}
				else {
					if (this.internalTimer.Enabled) {
						this.internalTimer.Stop();
					}
				}
			}
			finally {
				this.isInCheckAndFireTimerTick = false;
			}
		}

		/// <summary>
		/// Starts a timer handle.
		/// </summary>
		/// <param name="handle">A <see cref="_SyntaxEditorDebounceTimerHandle"/> instance.</param>
		/// <param name="interval">The interval in milliseconds.</param>
		private void StartHandle(_SyntaxEditorDebounceTimerHandle handle, int interval) {
			StopHandle(handle);
			// Capped at Int16.MaxValue (32767 ms) so the elapsed time arithmetic stays well within
			// int range.
			handle.SetInterval(Math.Min(Int16.MaxValue, interval));
			// Restarting moves the reference time forward, which delays firing until this many
			// milliseconds after the latest request.
			handle.SetLastInvoked(DateTime.Now);
			CheckAndFireTimerTick();
		}

		/// <summary>
		/// Stops a timer handle if it is enabled.
		/// </summary>
		/// <param name="handle">A <see cref="_SyntaxEditorDebounceTimerHandle"/> instance.</param>
		private void StopHandle(_SyntaxEditorDebounceTimerHandle handle) {
			if (handle.IsEnabled) {
				handle.SetInterval(0);
				// Recomputes the shared timer so it can stop when no enabled handle remains.
				CheckAndFireTimerTick();
			}
		}

		/// <summary>
		/// Creates a new <see cref="_ITimerHandle"/> instance using a string Key and tick action.
		/// </summary>
		/// <param name="key">A unique string key used to identify the instance of the class.</param>
		/// <param name="tickAction">A thread-safe delegate to invoke at the timer interval.</param>
		/// <returns>A new <see cref="_ITimerHandle"/> instance.</returns>
		public _ITimerHandle CreateHandle(string key, Action tickAction) {
			_SyntaxEditorDebounceTimerHandle newHandle = new _SyntaxEditorDebounceTimerHandle(this, key, tickAction);
			lock (lockObject) {
				timerHandles.Add(newHandle);
			}
			return newHandle;
		}

		/// <summary>
		/// Releases the unmanaged resources and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// 	<see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);

			// Disposing the Windows Forms timer stops its ticks so no callback reaches handles
			// after disposal.
			if (internalTimer != null) internalTimer.Dispose();
		}
	}
}
#pragma warning restore 1591
