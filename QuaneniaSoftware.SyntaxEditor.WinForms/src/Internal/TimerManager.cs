using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using SD = System.Drawing;
using System.Windows.Forms;
using SW = System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	/// <summary>Represents a manager that serves up timer-based invocations.</summary>
	/// <remarks>This type supports the Quanenia Software product infrastructure and should not be used directly.
	/// </remarks>
	internal class TimerManager : DisposableObject
	{
	#region Private Members

    	private System.Windows.Forms.Timer
    		timer;
    	private bool
    		inTimerTicking;
    	private bool
    		isTimerTickingPending;
    	private object
    		lockArray;
    	private List<TimerInvocation>
    	    timerInvocationList;

		/// <summary>Represents a keyed delayed method invocation that is tracked by the manager.</summary>
		/// <remarks>This type supports the Quanenia Software product infrastructure and should not be used directly.
		/// </remarks>
		private class TimerInvocation : IDelayedMethodStarter, QuaneniaSoftware.Text.Utility.IKeyedObject
		{
		#region Private Members

			private TimerManager 
				owner;
            private int 
                maxDelay;
            private string 
                key;
            private System.DateTime 
                lastStartTicks;
			private System.Action 
			    action;

		#endregion

		#region Constructor

    		/// <summary>Initializes a new instance of the <see cref="TimerInvocation"/> class.</summary>
    		/// <param name="manager">The owning <see cref="TimerManager"/>.</param>
    		/// <param name="key">The key object.</param>
    		/// <param name="action">The action that will be invoked.</param>
    		public TimerInvocation(TimerManager manager, string key, System.Action action) 
 			{
 				if (manager == null)
 					throw new ArgumentNullException("manager");
 				if (action == null)
					throw new ArgumentNullException("action");
    		
        		// Init
        		this.owner = manager;
        		this.Key = key;
        		this.Action = action;
    		}

		#endregion

		#region Public Methods

            /// <summary>Removes the invocation from its owner and releases the action.</summary>
            public void Destroy()
            {
                if (this.owner == null)
                    return;

                // RemoveTimer stops the invocation first, so the shared timer is rescheduled
                // before the entry leaves the list. The owner is cleared afterwards, which makes
                // further Start, Stop or Destroy calls no-ops.
                this.owner.RemoveTimer(this);
                this.owner = null;
                this.Action = null;
            }

		#endregion

		#region Public Properties

            /// <summary>Gets a value indicating whether the delayed method is enabled.</summary>
            /// <value><c>true</c> if the delayed method is enabled; otherwise <c>false</c>.</value>
            public bool IsEnabled
            {
                get
                {
                    return (this.owner != null) &&
                        (this.MaxDelay > 0);
                }
            }

            /// <summary>Gets or sets the maximum delay.</summary>
            /// <value>The maximum delay.</value>
            public int MaxDelay
            {
    			get
    			{
    				return this.maxDelay;
    			}
    			set 
    			{
    				this.maxDelay = value;
    			}
            }

            /// <summary>Gets the key object.</summary>
            /// <value>The key object.</value>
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

            /// <summary>Gets or sets the timestamp of the last start.</summary>
            /// <value>The timestamp of the last start.</value>
            public System.DateTime LastStartTicks
			{
    			get
    			{
    				return this.lastStartTicks;
    			}
    			set 
    			{
    				this.lastStartTicks = value;
    			}
			}

            /// <summary>Starts a delay after which the method is invoked.
            /// </summary>
            /// <param name="delay">The delay.</param>
            public void Start(int delay)
            {
                if (this.owner != null)
                    this.owner.StartTimer(this, delay);
            }

            /// <summary>Causes the method to be stopped if currently being invoked via a timer.</summary>
            public void Stop()
            {
                if (this.owner != null)
                    this.owner.StopTimer(this);
            }

            /// <summary>Gets the action.</summary>
            /// <value>The value.</value>
            public System.Action Action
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

		#endregion

		}

	#endregion

	#region Constructor

		/// <summary>Initializes a new instance of the <see cref="TimerManager"/> class.</summary>
		public TimerManager()
		{
			this.lockArray = new object();
			this.timerInvocationList = new List<TimerInvocation>();

			this.InitTimer();
		}

	#endregion

	#region Private Methods

		/// <summary>Initializes the timer.</summary>
		private void InitTimer()
		{
            this.timer = new System.Windows.Forms.Timer();
            this.timer.Tick += new System.EventHandler(this.Timer_Tick);
		}

		/// <summary>Causes a timer to be removed from tracking.</summary>
		/// <param name="timerInvocation">The <see cref="TimerInvocation"/> instance.</param>
		private void RemoveTimer(TimerInvocation timerInvocation)
		{
            this.StopTimer(timerInvocation);

            lock (this.lockArray)
            {
                int index = this.timerInvocationList.IndexOf(timerInvocation);
                if (index != -1)
                    this.timerInvocationList.RemoveAt(index);
            }
		}
		
		/// <summary>Handles the timer tick event.</summary>
		/// <param name="sender">The sender or null if unknown.</param>
		/// <param name="e">A <see cref="EventArgs"/> instance containing the event args or null if unknown.</param>
		private void Timer_Tick(object sender, EventArgs e)
		{
		    this.TimerTickHandling();
		}

		/// <summary>Causes a timer to start ticking.</summary>
		/// <param name="timerInvocation">The <see cref="TimerInvocation"/> instance.</param>
		/// <param name="delay">The delay.</param>
		private void StartTimer(TimerInvocation timerInvocation, int delay)
		{
            this.StopTimer(timerInvocation);
            // The delay is capped at short.MaxValue, 32767 ms. A delay of zero or less leaves the
            // invocation disabled, so its action never runs.
            timerInvocation.MaxDelay = Math.Min(short.MaxValue, delay);
            // DateTime.Now is wall clock time, so a system clock change shifts when pending
            // actions fire.
            timerInvocation.LastStartTicks = DateTime.Now;
            // A full pass runs at once, so an invocation whose delay has already passed fires
            // during this call rather than on a later tick.
            this.TimerTickHandling();
		}

		/// <summary>Causes a timer to stop ticking.</summary>
		/// <param name="timerInvocation">The <see cref="TimerInvocation"/> instance.</param>
		private void StopTimer(TimerInvocation timerInvocation)
		{
		    if (!timerInvocation.IsEnabled)
		        return;

            // A MaxDelay of 0 is what marks an invocation as disabled. The pass that follows
            // lengthens or stops the shared timer.
            timerInvocation.MaxDelay = 0;
            this.TimerTickHandling();
		}

		/// <summary>Handles the timer ticking.</summary>
		private void TimerTickHandling()
		{
			// An action may call Start or Stop and so re-enter this method. The flag turns those
			// nested calls into a request for another pass soon, which picks up their changes. It
			// is reset in the finally block even if an action throws.
			if (this.inTimerTicking) 
			{
			    this.isTimerTickingPending = true;
			    return;
			}

            try
            {
                this.inTimerTicking = true;
                this.isTimerTickingPending = false;
    			int maxDelay = int.MaxValue;
                lock (this.lockArray)
                {
                    // The list is walked from the end because an action may Destroy its own or
                    // another invocation and shrink the list. The bounds check below skips indices
                    // left past the end after such a removal.
                    for (int i = this.timerInvocationList.Count - 1; i >= 0; i--)
                    {
                        if (i >= this.timerInvocationList.Count)
                            continue;

                        TimerInvocation timerInvocationToCheck = this.timerInvocationList[i];
                        if (timerInvocationToCheck.IsEnabled)
                        {
                            int elapsedTime = (int)(DateTime.Now.Subtract(timerInvocationToCheck.LastStartTicks)).TotalMilliseconds;
                            if (elapsedTime >= timerInvocationToCheck.MaxDelay)
                            {
                                // Disabling happens before the action runs, so an action that
                                // calls Start again on its own starter is rescheduled and not
                                // cancelled.
                                timerInvocationToCheck.MaxDelay = 0;
                                timerInvocationToCheck.Action();
                            }
                            if (timerInvocationToCheck.IsEnabled)
                            {
                                elapsedTime = (int)(DateTime.Now.Subtract(timerInvocationToCheck.LastStartTicks)).TotalMilliseconds;
                                // The next tick is the soonest remaining delay, but never under 50
                                // ms. For example, 30 ms left gives a 50 ms interval, while 400 ms
                                // left gives 400.
                                maxDelay = Math.Min(maxDelay, Math.Max(50, timerInvocationToCheck.MaxDelay - elapsedTime));
                            }
                        }
                    }
                }
                // An action may have started an invocation the loop already passed.
                if (this.isTimerTickingPending)
                    maxDelay = Math.Min(maxDelay, 50);

                // int.MaxValue means no invocation is still enabled, so the shared timer is
                // stopped.
                if ((maxDelay > 0) && (maxDelay != int.MaxValue))
                {
                    this.timer.Interval = maxDelay;
                    if (!this.timer.Enabled)
                        this.timer.Start();
                }
                else
                {
                    if (this.timer.Enabled)
                        this.timer.Stop();
                }
            }
            finally
            {
			    this.inTimerTicking = false;
            }
		}
		
	#endregion

	#region Public Methods

        /// <summary>Creates a tracked starter that runs the specified method after a delay in milliseconds once started.
        /// </summary>
        /// <param name="key">The key for the method being delayed.</param>
        /// <param name="action">A generic delegate of type <see cref="System.Action"/> that contains the method to run.</param>
        /// <returns>The <see cref="IDelayedMethodStarter"/> instance that was created.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="action"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
        public IDelayedMethodStarter Start(string key, System.Action action)
        {
            TimerInvocation timerInvocation;
            // The starter is registered but idle until Start is called with a positive delay. Keys
            // are stored, not checked, so duplicates are allowed.
            timerInvocation = new TimerInvocation(this, key, action);
            lock (this.lockArray)
            {
                this.timerInvocationList.Add(timerInvocation);
            }
            return timerInvocation;
        }

	#endregion
	
	#region IDisposable Members

		protected override void Dispose(bool isDisposing)
		{
			base.Dispose(isDisposing);

			// Dispose of the timer
	        if (this.timer != null) 
		    	this.timer.Dispose();
		}

	#endregion
	}
}
