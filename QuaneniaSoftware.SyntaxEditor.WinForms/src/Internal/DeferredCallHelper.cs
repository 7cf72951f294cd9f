namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Provides a helper class for simulating timers.
/// </summary>
internal class DeferredCallHelper
{

	private System.Windows.Forms.Timer? _timer;
	private bool _isInternalUpdate;
	private bool _isUpdatePending;
	/// <summary>
	/// Guards the call list; the timer, the flag and each call's fields are not protected by it.
	/// </summary>
	private object _syncRoot;
	private List<DeferredCall> _deferredCalls;

	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
	public DeferredCallHelper()
	{
		_syncRoot = new object();
		_deferredCalls = new List<DeferredCall>();
		InitializeTimer();
	}

	/// <summary>
	/// Creates the timer and attaches to its tick event.
	/// </summary>
	private void InitializeTimer()
	{
		_timer = new System.Windows.Forms.Timer();
		_timer.Tick += OnTimerTick;
	}

	/// <summary>
	/// Occurs when the timer has raised a tick event.
	/// </summary>
	/// <param name="sender">The sender object.</param>
	/// <param name="e">The event arguments.</param>
	private void OnTimerTick(object? sender, EventArgs e)
	{
		OnTimerTick();
	}

	/// <summary>
	/// Occurs when the timer has raised a tick event.
	/// </summary>
	private void OnTimerTick()
	{
		// Re-entrancy guard: actions, Reset and Stop all come back here, and a nested pass is
		// turned into a repeat of the running one.
		if (_isInternalUpdate)
		{
			_isUpdatePending = true;
			return;
		}

		try
		{

			_isInternalUpdate = true;

			var minimumDelayMS = int.MaxValue;
			lock (_syncRoot)
			{
				do
				{
				_isUpdatePending = false;
				minimumDelayMS = int.MaxValue;
				// Walks backwards and checks the count each time, since an invoked action may
				// remove calls from the list.
				for (var index = _deferredCalls.Count - 1; index >= 0; index--)
				{
					if (index < _deferredCalls.Count)
					{

						var deferredCall = _deferredCalls[index];
						if (deferredCall.IsEnabled)
						{

							// Check if the deferred call has expired
							var delayMS = (int)DateTime.Now.Subtract(deferredCall.ExpiresOn).TotalMilliseconds;
							// Due once the time passed reaches DelayMS; DelayMS is cleared first
							// so the action runs once, even if it throws.
							if (delayMS >= deferredCall.DelayMS)
							{

								// Stop the call
								deferredCall.DelayMS = 0;

								// It has expired, so invoke the action...
								deferredCall.Action?.Invoke();

							}

							// Determine the minimum delay if the deferred call is still enabled
							if (deferredCall.IsEnabled)
							{
								delayMS = (int)DateTime.Now.Subtract(deferredCall.ExpiresOn).TotalMilliseconds;
								// Time left is floored at 50 ms; for example DelayMS 500 with 480
								// ms passed gives 50, not 20.
								var minimumDelay = Math.Max(50, deferredCall.DelayMS - delayMS);
								// The shared timer follows the call that is due soonest.
								minimumDelayMS = Math.Min(minimumDelayMS, minimumDelay);
							}
						}
					}
				}
				} while (_isUpdatePending);
			}

			// With no enabled call left the value stays int.MaxValue and the timer stops.
			if ((minimumDelayMS <= 0) || (minimumDelayMS == int.MaxValue))
			{
				if (this._timer?.Enabled == true)
					this._timer.Stop();
			}
			else
			{
				if (_timer is not null)
					_timer.Interval = minimumDelayMS;
				// Interval is set before Start so a restarted timer uses the new delay at once.
				if (_timer?.Enabled == false)
					_timer.Start();
			}

		}
		finally
		{
			_isInternalUpdate = false;
		}

	}

	/// <summary>
	/// Restarts a <see cref="DeferredCall" /> with the specified delay.
	/// </summary>
	/// <param name="deferredCall">The <see cref="DeferredCall" /> to reset.</param>
	/// <param name="delayMS">The timer step delay length.</param>
	private void Reset(DeferredCall deferredCall, int delayMS)
	{
		// Stopping first and then running a tick lets the timer be set again for the new delay.
		Stop(deferredCall);
		// Capped at short.MaxValue ms (about 33 s); zero or a negative delay leaves the call
		// disabled.
		deferredCall.DelayMS = Math.Min(short.MaxValue, delayMS);
		// The delay is measured from now.
		deferredCall.ExpiresOn = DateTime.Now;
		// Recomputes the shared timer interval to include this call; it does nothing if a tick is
		// already running.
		OnTimerTick();
	}

	/// <summary>
	/// Stops the specified <see cref="DeferredCall" />.
	/// </summary>
	/// <param name="deferredCall">The <see cref="DeferredCall" /> to stop.</param>
	private void Stop(DeferredCall deferredCall)
	{
		if (!deferredCall.IsEnabled)
			return;

		// Set delay as 0ms to mark it as disabled
		deferredCall.DelayMS = 0;
		OnTimerTick();
	}

	/// <summary>
	/// Creates a new deferred call.
	/// </summary>
	/// <param name="key">The key.</param>
	/// <param name="action">The action.</param>
	/// <returns>The <see cref="IDeferredCall" />.</returns>
	public IDeferredCall Create(string key, System.Action action)
	{
		var deferredCall = new DeferredCall(this, key, action);

		lock (this._syncRoot)
			this._deferredCalls.Add(deferredCall);

		return deferredCall;
	}

	/// <summary>
	/// Removes a deferred call.
	/// </summary>
	/// <param name="deferredCall">The deferred call.</param>
	private void Remove(DeferredCall deferredCall)
	{
		// Stopped before removal so the shared timer drops this call.
		Stop(deferredCall);

		lock (this._syncRoot)
		{
			var index = _deferredCalls.IndexOf(deferredCall);
			if (index != -1)
				_deferredCalls.RemoveAt(index);
		}
	}

	/// <summary>
	/// Class that encapsulates a deferred call.
	/// </summary>
	private class DeferredCall : IDeferredCall, IKeyedObject
	{

		private DeferredCallHelper? _helper;
		private int _delayMS;
		private string _key;
		private DateTime _expiresOn;
		private System.Action? _action;

		public DeferredCall(DeferredCallHelper helper, string key, System.Action action)
		{

			if (helper == null)
				throw new ArgumentNullException(nameof(helper));
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			this._helper = helper;

			this._key = key;
			this.Action = action;

		}

		/// <summary>
		/// Removes the call from its helper.
		/// </summary>
		public void Destroy()
		{
			if (this._helper == null)
				return;

			this._helper.Remove(this);
			// Clearing the helper disables the call for good; later Start and Stop do nothing.
			this._helper = null;

			this.Action = null;
		}

		/// <summary>
		/// Gets or sets the delay in milliseconds.
		/// </summary>
		public int DelayMS
		{
			get
			{
				return this._delayMS;
			}
			set
			{
				this._delayMS = value;
			}
		}

		/// <summary>
		/// Gets a value indicating if the call is enabled.  A call has a delay greater than zero
		/// to be considered enabled.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				// A destroyed call is never enabled, whatever its delay.
				return this._helper != null ? this.DelayMS > 0 : false;
			}
		}

		/// <summary>
		/// Gets the call's unique key.
		/// </summary>
		public string Key
		{
			get
			{
				return this._key;
			}
			private set
			{
				this._key = value;
			}
		}

		/// <summary>
		/// Starts the timer with a specified delay.
		/// </summary>
		/// <param name="delayMS">The delay length in milliseconds.</param>
		public void Start(int delayMS)
		{
			if (this._helper == null)
				return;

			this._helper.Reset(this, delayMS);
		}

		/// <summary>
		/// Gets or sets the time from which the delay is measured.
		/// </summary>
		public DateTime ExpiresOn
		{
			get
			{
				return this._expiresOn;
			}
			set
			{
				this._expiresOn = value;
			}
		}

		/// <summary>
		/// Stops the timer.
		/// </summary>
		public void Stop()
		{
			if (this._helper == null)
				return;

			this._helper.Stop(this);
		}

		/// <summary>
		/// Gets the action the deferred call represents.
		/// </summary>
		public System.Action? Action
		{
			get
			{
				return this._action;
			}
			private set
			{
				this._action = value;
			}
		}

	}
}
