using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides a <see cref="Debouncer"/> that delays execution of actions until they have been idle long enough.
	/// </summary>
	internal sealed class Debouncer
	{

		/// <summary>
		/// A keyed action whose invocation is delayed until IdleMillisecondCount milliseconds have
		/// passed since LastInvocationDateTime. An IdleMillisecondCount of 0 means nothing is
		/// queued.
		/// </summary>
		private class DebouncedAction : IDebouncedAction, IKeyedObject
		{

			private Debouncer FdebouncerOwner;
			private int FmillisecondCount;
			private string FUKey;
			private DateTime FlastInvocationDateTime;
			private Action FaAction;

			#region Constructor

			/// <summary>
			/// Initializes a new instance of the class.
			/// </summary>
			/// <param name="debouncerOwner">The <see cref="Debouncer"/> owner.</param>
			/// <param name="UKey">The key that uniquely identifies the object.</param>
			/// <param name="aAction">The <see cref="Action"/> to perform.</param>
			public DebouncedAction(Debouncer debouncerOwner, string UKey, Action aAction)
			{
				if (debouncerOwner == null)
					throw new ArgumentNullException("debouncerOwner");
				if (aAction == null)
					throw new ArgumentNullException("aAction");

				FdebouncerOwner = debouncerOwner;
				this.Key = UKey;
				this.Action = aAction;
			}

			#endregion

			#region Action

			/// <summary>
			/// Gets the action.
			/// </summary>
			/// <value>An <see cref="Action"/> to perform.</value>
			public Action Action
			{
				get { return FaAction; }
				private set { FaAction = value; }
			}

			#endregion

			#region Destroy

			/// <summary>
			/// Destroys the action and frees up any allocated resources.
			/// </summary>
			public void Destroy()
			{
				// A null owner means the action is already destroyed, so repeated calls do
				// nothing. Start and Stop also do nothing after this.
				if (FdebouncerOwner == null)
					return;

				FdebouncerOwner.DestroyAction(this);
				FdebouncerOwner = null;
				this.Action = null;
			}

			#endregion

			#region IdleMillisecondCount

			/// <summary>
			/// Gets or sets the minimum number of milliseconds before invoking will occur.
			/// </summary>
			/// <value>The minimum number of milliseconds before invoking will occur.</value>
			public int IdleMillisecondCount
			{
				get { return FmillisecondCount; }
				set { FmillisecondCount = value; }
			}

			#endregion

			#region IsEnabled

			/// <summary>
			/// Gets whether the object is currently active.
			/// </summary>
			/// <value>
			/// <b>True</b> if the object is currently active; otherwise, <b>false</b>.
			/// </value>
			public bool IsEnabled
			{
				// Enabled only while the action is owned and has a pending delay. Setting the
				// count to 0 is how the action is stopped or marked as fired.
				get { return (FdebouncerOwner != null) && (IdleMillisecondCount > 0); }
			}

			#endregion

			#region Key

			/// <summary>
			/// Gets the unique key.
			/// </summary>
			/// <value>A <see cref="String"/> representing the unique key.</value>
			public string Key
			{
				get { return FUKey; }
				private set { FUKey = value; }
			}

			#endregion

			#region LastInvocationDateTime

			/// <summary>
			/// Gets or sets the date/time from which the idle time is measured.
			/// </summary>
			/// <value>The date/time from which the idle time is measured.</value>
			public DateTime LastInvocationDateTime
			{
				get { return FlastInvocationDateTime; }
				set { FlastInvocationDateTime = value; }
			}

			#endregion

			#region Start

			/// <summary>
			/// Starts invoking the <see cref="Action"/> after the specified number of milliseconds has elapsed.
			/// </summary>
			/// <param name="millisecondCount">The number of milliseconds to wait, starting now.</param>
			/// <remarks>Any previously scheduled invocation will be cleared.</remarks>
			public void Start(int millisecondCount)
			{
				if (FdebouncerOwner != null)
					FdebouncerOwner.ResetTimer(this, millisecondCount);
			}

			#endregion

			#region Stop

			/// <summary>
			/// Stops invoking the <see cref="Action"/> and clears any queued invocation.
			/// </summary>
			public void Stop()
			{
				if (FdebouncerOwner != null)
					FdebouncerOwner.StopAction(this);
			}

			#endregion
		}

		#region Member Variables

		/// <summary>
		/// The smallest timer interval scheduled, so a nearly due action still waits at least 50 ms
		/// before the next tick.
		/// </summary>
		private const int UIntervalFloor = 50;
		private System.Windows.Forms.Timer thisFormsTimer;
		private bool isTickHandlerExecuting;
		private bool isRescanRequested;
		private object thisLockObject;
		private List<Debouncer.DebouncedAction> thisThrottleActions;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public Debouncer()
		{
			thisLockObject = new Object();
			thisThrottleActions = new List<Debouncer.DebouncedAction>();
			InitializeTimer();
		}

		#endregion

		#region InitializeTimer

		/// <summary>
		/// Initializes the timer.
		/// </summary>
		private void InitializeTimer()
		{
			thisFormsTimer = new System.Windows.Forms.Timer();
			thisFormsTimer.Tick += new EventHandler(FormsTimer_Tick);
		}


		#endregion

		#region DestroyAction

		/// <summary>
		/// Destroys the action.
		/// </summary>
		/// <param name="actionToDestroy">The action to destroy.</param>
		private void DestroyAction(Debouncer.DebouncedAction actionToDestroy)
		{
			StopAction(actionToDestroy);

			lock (thisLockObject) {
				int index = thisThrottleActions.IndexOf(actionToDestroy);
				if (index != -1)
					thisThrottleActions.RemoveAt(index);
			}
		}

		#endregion

		#region FormsTimer_Tick

		/// <summary>
		/// Handles the <see cref="System.Windows.Forms.Timer.Tick"/> event.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void FormsTimer_Tick(object sender, EventArgs e)
		{
			HandleFormsTimerTick();
		}

		#endregion

		#region HandleFormsTimerTick

		/// <summary>
		/// Invokes the actions whose idle time has elapsed and schedules the timer for the remaining ones.
		/// </summary>
		private void HandleFormsTimerTick()
		{
			// Reentrancy guard. ResetTimer and StopAction call this method, possibly from inside
			// an invoked action, so a nested call only requests a rescan, which runs after the current one.
			if (isTickHandlerExecuting) {
				isRescanRequested = true;
				return;
			}

			try {
				isTickHandlerExecuting = true;

				int minMillisecondIdle;
				do {
				isRescanRequested = false;
				minMillisecondIdle = Int32.MaxValue;
				lock (thisLockObject) {
					// The list is walked backwards with a bounds check, so actions removed during
					// an invocation do not cause an out-of-range index.
					int index = thisThrottleActions.Count - 1;
					while (index >= 0) {
						if (index < thisThrottleActions.Count) {
							var action = thisThrottleActions[index];
							if (action.IsEnabled) {
								int currentMilliseconds = (int)(DateTime.Now - action.LastInvocationDateTime).TotalMilliseconds;
								if (currentMilliseconds >= action.IdleMillisecondCount) {
									// The pending count is cleared before the call, so the action
									// fires once. If the action restarts itself, the check below
									// reschedules it.
									action.IdleMillisecondCount = 0;
									action.Action();
								}
								if (action.IsEnabled) {
									currentMilliseconds = (int)(DateTime.Now - action.LastInvocationDateTime).TotalMilliseconds;
									// This is the remaining wait, floored at 50 ms. For example, a
									// delay of 500 ms with 470 ms elapsed gives max(50, 30), which
									// is 50.
									minMillisecondIdle = Math.Min(minMillisecondIdle, Math.Max(UIntervalFloor, action.IdleMillisecondCount - currentMilliseconds));
								}
							}
						}
						index--;
					}
				}
				} while (isRescanRequested);

				// Int32.MaxValue means no action is still pending, so the timer is stopped.
				if ((minMillisecondIdle > 0) && (minMillisecondIdle != Int32.MaxValue)) {
					thisFormsTimer.Interval = minMillisecondIdle;

					if (!thisFormsTimer.Enabled) {
						thisFormsTimer.Start();
					}

					return;
				}

				if (thisFormsTimer.Enabled) {
					thisFormsTimer.Stop();
				}
			} finally {
				isTickHandlerExecuting = false;
			}
		}


		#endregion

		#region ResetTimer

		/// <summary>
		/// Schedules the action to be invoked after the specified number of milliseconds.
		/// </summary>
		/// <param name="actionToInvoke">The action to schedule.</param>
		/// <param name="millisecond">The number of milliseconds to wait.</param>
		private void ResetTimer(Debouncer.DebouncedAction actionToInvoke, int millisecond)
		{
			StopAction(actionToInvoke);
			// The delay is capped at Int16.MaxValue, which is 32767 ms.
			actionToInvoke.IdleMillisecondCount = Math.Min(Int16.MaxValue, millisecond);
			actionToInvoke.LastInvocationDateTime = DateTime.Now;
			// Runs the scan now so the timer interval is recalculated for the new due time.
			HandleFormsTimerTick();
		}


		#endregion

		#region StopAction

		/// <summary>
		/// Stops the action and updates the timer.
		/// </summary>
		/// <param name="actionToStop">The action to stop.</param>
		private void StopAction(Debouncer.DebouncedAction actionToStop)
		{
			// Stopping an action that is already idle does nothing and skips the rescan.
			if (!actionToStop.IsEnabled)
				return;

			actionToStop.IdleMillisecondCount = 0;
			HandleFormsTimerTick();
		}


		#endregion

		#region CreateAction

		/// <summary>
		/// Creates the action.
		/// </summary>
		public IDebouncedAction CreateAction(string key, Action action)
		{
			// Keys are not checked for uniqueness; each call adds a new entry to the list.
			var thisDebouncedAction = new Debouncer.DebouncedAction(this, key, action);

			lock (thisLockObject) {
				thisThrottleActions.Add(thisDebouncedAction);
			}

			return thisDebouncedAction;
		}


		#endregion

	}

}
