namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using global::QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Executes debounced actions whose invocation is performed after a delay. 
	/// </summary>
	/// <exclude/>
	internal class DebouncedActionExecutor
	{
		#region Declares
		
		private Timer timer;
		private bool isTestingActions;
		private bool isTestPending;
		private object lock_;
		private List<DebouncedAction> pendingDebouncedActions;
		#endregion
		
		#region Constructor
		
		/// <summary>
		/// Instantiates a new instance of the class.
		/// </summary>
		public DebouncedActionExecutor()
		{
			lock_ = new object();
			pendingDebouncedActions = new List<DebouncedAction>();
			this.InitializeComponent();
		}
		
		#endregion
		
		#region Event Handlers
		
		/// <summary>
		/// Handles the Tick event of the timer object.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnTimerTick(object sender, EventArgs e)
		{
			this.TestActions();
		}
		
		#endregion
		
		#region Private Methods
		
		private void DestroyDebouncedAction(DebouncedAction action)
		{
			// The action is stopped while its owner is still set, because StopAction does nothing
			// once IsEnabled is false.
			this.StopAction(action);
			
			lock (lock_) {
				int index = pendingDebouncedActions.IndexOf(action);
				if (index != -1)
					pendingDebouncedActions.RemoveAt(index);
			}
		}
		
		/// <summary>
		/// Tests the actions.
		/// </summary>
		private void TestActions()
		{
			// Guards against re-entry, because StartAction and StopAction call TestActions and an
			// invoked callback may call them. A nested call returns at once and asks the outer pass
			// for another pass soon.
			if (isTestingActions) {
				isTestPending = true;
				return;
			}
			
			try {
				isTestingActions = true;
				isTestPending = false;
				
				int smallestIntervalMS = int.MaxValue;
				
				lock (lock_) {
					// Walks the list backwards so that an item removed by a callback does not
					// shift the entries still to be visited.
					for (int index = pendingDebouncedActions.Count - 1; index >= 0; index--) {
						// An invoked action may have removed items from the list
						if (index >= pendingDebouncedActions.Count) continue;
						
						DebouncedAction action = pendingDebouncedActions[index];
						if (action.IsEnabled) {
							// Elapsed time comes from the wall clock, so changing the system time
							// can make an action fire early or late.
							int msPassed = (int)DateTime.Now.Subtract(action.StartTime).TotalMilliseconds;
							if (msPassed >= action.Interval) {
								// Zeroing Interval before the invoke marks the action as not
								// pending, so an action that does not restart itself runs only
								// once. If the callback calls Start, Interval becomes positive
								// again and the action stays pending.
								action.Interval = 0;
								action.Action.Invoke();
								
								// The action routine may have restarted this action
								if (!action.IsEnabled) continue;
								
								// Elapsed time is measured again against the StartTime the
								// callback may have reset.
								msPassed = (int)DateTime.Now.Subtract(action.StartTime).TotalMilliseconds;
							}
							
							// The timer never fires sooner than 50 ms. For example, with a 300 ms
							// interval and 280 ms passed, the next tick comes after 50 ms instead
							// of 20 ms.
							smallestIntervalMS = Math.Min(smallestIntervalMS, Math.Max(50, action.Interval - msPassed));
						}
					}
				}
				// A callback may have started an action the loop already passed.
				if (isTestPending) smallestIntervalMS = Math.Min(smallestIntervalMS, 50);
				
				// When int.MaxValue is left over, no enabled action remains, so the timer stops
				// until a later Start.
				if ((smallestIntervalMS > 0) && (smallestIntervalMS != int.MaxValue)) {
					timer.Interval = smallestIntervalMS;
					if (!timer.Enabled) timer.Start();
				}
				else {
					if (timer.Enabled) timer.Stop();
				}
			}
			finally {
				isTestingActions = false;
			}
		}


		/// <summary>
		/// Starts the specified action.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <param name="delay">The delay.</param>
		private void StartAction(DebouncedAction action, int delay)
		{
			// Stopping first clears any earlier deadline, so a restart replaces the deadline
			// instead of adding a second one.
			this.StopAction(action);
			
			// Delays are capped at short.MaxValue (32767 ms). A zero or negative delay leaves the
			// action disabled, so it never runs.
			action.Interval = Math.Min(short.MaxValue, delay);
			action.StartTime = DateTime.Now;
			
			this.TestActions();
		}
		
		/// <summary>
		/// Stops the specified action.
		/// </summary>
		/// <param name="action">The action.</param>
		private void StopAction(DebouncedAction action)
		{
			if (!action.IsEnabled) return;
			
			action.Interval = 0;
			
			this.TestActions();
		}
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Registers a debounced action with a specified identifier.
		/// </summary>
		/// <param name="debouncedActionIdentifier">The debounced action identifier.</param>
		/// <param name="action">The <see cref="Action"/> to execute after the specified interval.</param>
		/// <returns>An <see cref="IDebouncedAction"/> instance used to configure the delay and retrieve the state.</returns>
		public IDebouncedAction RegisterDebouncedAction(string debouncedActionIdentifier, Action action)
		{
			DebouncedAction result = new DebouncedAction(this, debouncedActionIdentifier, action);
			
			lock (lock_) {
				pendingDebouncedActions.Add(result);
			}
			
			return result;
		}
		
		#endregion
		
		#region InitializeComponent
		
		/// <summary>
		/// Initializes the component.
		/// </summary>
		private void InitializeComponent()
		{
			this.timer = new Timer();
			this.timer.Tick += new EventHandler(this.OnTimerTick);
		}
		
		#endregion
		
		/// <summary>
		/// Represents a debounced action.
		/// </summary>
		/// <exclude/>
		private class DebouncedAction : IDebouncedAction, IKeyedObject
		{
			private DebouncedActionExecutor owner;
			private int interval;
			private string key;
			private DateTime startTime;
			private Action action;
			
			public DebouncedAction(DebouncedActionExecutor owner, string debouncedActionIdentifier, Action action)
			{
				if (owner == null) throw new ArgumentNullException("owner");
				if (action == null) throw new ArgumentNullException("action");
				
				this.owner = owner;
				this.Key = debouncedActionIdentifier;
				this.Action = action;
			}
			
			/// <summary>
			/// Destroys the debounced action.
			/// </summary>
			public void Destroy()
			{
				if (owner != null) {
					owner.DestroyDebouncedAction(this);
					// Clearing owner makes Start, Stop and Destroy do nothing afterwards and keeps
					// IsEnabled false.
					owner = null;
					this.Action = null;
				}
			}
			
			/// <summary>
			/// Gets or sets the interval in milliseconds.
			/// </summary>
			public int Interval {
				get { return interval; }
				set { interval = value; }
			}
			
			/// <summary>
			/// Gets whether the action is pending.
			/// </summary>
			public bool IsEnabled {
				get { return (owner != null) && (this.Interval > 0); }
			}
			
			/// <summary>
			/// Gets the key.
			/// </summary>
			public string Key {
				get { return key; }
				
				private set { key = value; }
			}
			
			/// <summary>
			/// Starts the action.
			/// </summary>
			/// <param name="delay">The delay.</param>
			public void Start(int delay)
			{
				if (owner == null) return;
				owner.StartAction(this, delay);
			}

			/// <summary>
			/// Gets or sets the start of the action.
			/// </summary>
			public DateTime StartTime {
				get { return startTime; }
				set { startTime = value; }
			}
			
			/// <summary>
			/// Stops the action.
			/// </summary>
			public void Stop()
			{
				if (owner != null) owner.StopAction(this);
			}

			/// <summary>
			/// Gets the action to execute.
			/// </summary>
			public Action Action {
				get { return action; }
				private set { action = value; }
			}
		}
	}
}
