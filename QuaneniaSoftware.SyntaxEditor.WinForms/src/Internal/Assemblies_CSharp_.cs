using QuaneniaSoftware.Internal;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal {
	internal class LookAndFeelChangedManager {
		#region Public Methods

		public void Clear() {
			mostRecentlyChangedControlCount = 0;
			// Int32.MaxValue is the sentinel for an unknown maximum, which MaxLineWidth recomputes
			// from the cache on next read. While it is set, width > maxLineWidth can never be
			// true.
			maxLineWidth = Int32.MaxValue;
		}

		public void TranslateAndRunLineCleanup(ITextSnapshot fromSnapshot, ITextSnapshot toSnapshot) {
			// An empty cache has nothing to translate.
			if (mostRecentlyChangedControlCount <= 0) return;

			// Clear the cache if the document changed
			if (fromSnapshot.Document != toSnapshot.Document) {
				Clear();
				return;
			}

			for (int i = 0; i < mostRecentlyChangedControlCount; i++) {
				// Cleanup on translate
				ControlCacheItem cacheItem = mostRecentlyChangedControls[i];
				// If the line's range collapsed to zero length by the edit, the line is gone, so
				// its cache item is dropped.
				TextSnapshotRange textSnapshotRange = cacheItem.Line.SnapshotRange.TranslateTo(toSnapshot, TextRangeTrackingModes.DeleteWhenZeroLength);
				if (textSnapshotRange.IsDeleted) {
					RemoveControlCacheItemAt(i);
					// RemoveControlCacheItemAt moves the last item into slot i, so that slot has
					// to be visited again.
					i--;
					continue;
				}
				cacheItem.Line = textSnapshotRange.StartLine;
			}
		}

		public void UpdateLineControlCacheMostRecent(IList<ITextViewLine> lines) {
			if (lines != null) {
				foreach (ITextViewLine line in lines) 
					UpdateLineControlCacheMostRecent(line);
			}
		}

		#endregion

		#region Private Methods

		// Removes the item at the specified index
		private void RemoveControlCacheItemAt(int index) {
			// Invalidate the maximum width if the removed item defined it
			if (mostRecentlyChangedControls[index].Width == maxLineWidth)
				maxLineWidth = Int32.MaxValue;

			// Move last element into deleted
			if (index < mostRecentlyChangedControlCount - 1)
				mostRecentlyChangedControls[index] = mostRecentlyChangedControls[mostRecentlyChangedControlCount - 1];
			// Removal is a swap with the last item, so item order is not preserved.
			mostRecentlyChangedControlCount--;
		}

		// Updates the cache with the specified line
		private void UpdateLineControlCacheMostRecent(ITextViewLine viewLine) {
			Size viewLineSize = viewLine.Size;

			int width = viewLineSize.Width;
			if (width > maxLineWidth)
				maxLineWidth = width;

			ITextSnapshotLine line = viewLine.SnapshotRange.StartLine;

			// Update the last displayed control
			for (int i = 0; i < mostRecentlyChangedControlCount; i++) {
				ControlCacheItem cacheItem = mostRecentlyChangedControls[i];
				// Lines are matched by start offset, so two view lines starting at the same offset
				// share one item.
				if (cacheItem.Line.StartOffset != line.StartOffset) continue;
				// If this item held the maximum and its line shrank, the true maximum may now be
				// another item's width, so it is marked for recomputation.
				if (cacheItem.Width == maxLineWidth && width < maxLineWidth)
					maxLineWidth = Int32.MaxValue;
				cacheItem.Width = width;
				return;
			}
			// Add a new control cache item, first checking for available space
			if (mostRecentlyChangedControlCount >= maxControlCacheItemCount) {
				// Find minimum control
				int minWidth = Int32.MaxValue,
					minWidthIndex = 0;
				for (int i = 0; i < mostRecentlyChangedControlCount; i++) {
					ControlCacheItem cacheItem = mostRecentlyChangedControls[i];
					int cachedWidth = cacheItem.Width;
					if (cachedWidth >= minWidth) continue;
					minWidth = cachedWidth;
					minWidthIndex = i;
				}
				// Replace that control with this one if it's larger
				if (width <= minWidth) return;
				mostRecentlyChangedControls[minWidthIndex] = new ControlCacheItem(line, width);
				return;
			}
			// Just add
			mostRecentlyChangedControls[mostRecentlyChangedControlCount++] = new ControlCacheItem(line, width);
		}

		#endregion

		#region MaxLineWidth   Property÷

		public Int32 MaxLineWidth { 
			get { 
				if (maxLineWidth == Int32.MaxValue) {
					// An empty cache yields 0.
					maxLineWidth = 0;
					for (int i = 0; i < mostRecentlyChangedControlCount; i++) 
						maxLineWidth = Math.Max(maxLineWidth, mostRecentlyChangedControls[i].Width);
				}
				return maxLineWidth; 
			} 
		}

		#endregion

		#region Private Fields

		// The maximum number of cached items
		private const Int32 maxControlCacheItemCount = 20;

		// An array of most recently changed controls
		private ControlCacheItem[] mostRecentlyChangedControls = new ControlCacheItem[maxControlCacheItemCount];
		// The count of the most recently changed controls
		private Int32 mostRecentlyChangedControlCount = 0;
		// The maximum accurately calculated line width (for the cached controls)
		private Int32 maxLineWidth = Int32.MaxValue;

		#endregion

		#region ControlCacheItem Class

		private class ControlCacheItem {
			#region Public Methods
			public ControlCacheItem(ITextSnapshotLine line, Int32 width) {
				if (line == null) throw new ArgumentNullException("line");
				Line = line;
				Width = width;
			}

			#endregion

			#region Width   Property÷

			public Int32 Width { get { return width; }
				set { width = value; }
			}
			#endregion

			#region Line   Property÷

			public ITextSnapshotLine Line { get { return line; }
				set { line = value; }
			}

			#endregion

			#region Private Fields

			private Int32 width;
			private ITextSnapshotLine line;

			#endregion
		}
		#endregion
	}
	
	#region RepetitiveBackgroundTaskEngine Class

	/// <summary>
	/// An engine that can run repetitive background tasks using a single timer instance.
	/// </summary>
	internal class RepetitiveBackgroundTaskEngine {
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="RepetitiveBackgroundTaskEngine"/> class.
		/// </summary>
		public RepetitiveBackgroundTaskEngine() {
			CreateTimer();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds a repetitive background task.
		/// </summary>
		/// <param name="key">The unique key for the task.</param>
		/// <param name="taskCallback">The code to run.</param>
		public IRepetitiveBackgroundTask AddTask(String key, Action taskCallback) {
			RepetitiveBackgroundTask newTask = new RepetitiveBackgroundTask(this, key, taskCallback);
			// Keys are not checked for uniqueness, so duplicate keys are both kept.
			lock (timerTasksLock) timerTasks.Add(newTask);
			return newTask;
		}

		#endregion

		#region Private Methods

		private void CreateTimer() {
			timer = new Timer();
			timer.Tick += new EventHandler(OnTimerTick);
		}

		private void RemoveTask(RepetitiveBackgroundTask task) {
			StopTask(task);
			lock (timerTasksLock) {
				Int32 index = timerTasks.IndexOf(task);
				// A task already removed, for example by an earlier Destroy, is ignored.
				if (index == -1) return;
				timerTasks.RemoveAt(index);
			}
		}

		private void OnTimerTick(object sender, EventArgs e) {
			OnTimerTick();
		}

		private void OnTimerTick() {
			// No reentrancy is allowed; a nested call asks for another run soon
			if (inProcess) {
				inProcessPending = true;
				return;
			}
			try {
				inProcess = true;
				inProcessPending = false;

				// Start with the largest value as the minimum interval to use for the timer tick
				//   (we'll arrive at a resulting interval after we run every task and see what time the next task should be run)
				Int32 minInterval = Int32.MaxValue;
				lock (timerTasksLock) {
					// Process all tasks intelligently
					for (Int32 i = timerTasks.Count - 1; i >= 0; i--) {
						// The callback runs inside the lock. Monitor locks are reentrant, so a
						// callback on this thread can Destroy tasks and shrink the list, which can
						// leave i past the end.
						if (i >= timerTasks.Count)   // Second check to ensure it wasn't changed via a task callback
							continue;

						RepetitiveBackgroundTask task = timerTasks[i];
						// Skip over if the task is disabled
						if (!task.IsEnabled) continue;

						// Determine how much time it's been since the last tick
						DateTime now = DateTime.Now;
						Int32 totalMilliseconds = (Int32)now.Subtract(task.LastTickTime).TotalMilliseconds;
						// If the tick interval is blown, run the task
						if (totalMilliseconds >= task.TickInterval) {
							// Zeroing the interval before the callback makes every run a one-shot.
							// The task stays disabled unless its callback calls Start again, and
							// that call also resets LastTickTime.
							task.TickInterval = 0;
							task.TaskCallback();

							// Notes...
							// - the task may have been restarted while running the callback
						}

						// Skip over if the task is no longer enabled
						if (!task.IsEnabled) continue;

						// Determine the new timer interval based upon the processed time
						now = DateTime.Now;
						totalMilliseconds = (Int32)now.Subtract(task.LastTickTime).TotalMilliseconds;
						// Set the next minimum time
						Int32 nextMilliseconds = Math.Max(50, task.TickInterval - totalMilliseconds);
						minInterval = Math.Min(minInterval, nextMilliseconds);
					}
				}
				// A callback may have started a task the loop already passed
				if (inProcessPending) minInterval = Math.Min(minInterval, 50);

				// Int32.MaxValue here means no enabled task set an interval, so the timer is
				// stopped.
				if ((minInterval > 0) && (minInterval != Int32.MaxValue)) {
					// Set the resulting timer minimum interval
					timer.Interval = minInterval;
					if (!timer.Enabled) timer.Start();
				}
				else if (timer.Enabled) {
					// No task needs to run
					timer.Stop();
				}
			}
			finally {
				inProcess = false;
			}
		}

		private void StartTask(RepetitiveBackgroundTask task, Int32 tickInterval) {
			StopTask(task);
			// The cap keeps the interval within 32767 ms, so the elapsed millisecond count cast to
			// Int32 below stays far from overflow.
			task.TickInterval = Math.Min(32767, tickInterval);
			task.LastTickTime = DateTime.Now;
			// Running the tick right away runs an overdue task and recomputes the timer interval
			// to include this task.
			OnTimerTick();
		}

		private void StopTask(RepetitiveBackgroundTask task) {
			if (!task.IsEnabled) return;
			task.TickInterval = 0;
			// The tick is rerun so the timer interval is recomputed or the timer stopped without
			// this task. Stopping a task that is already disabled does nothing.
			OnTimerTick();
		}

		#endregion

		#region Private Fields

		private Timer timer;
		private Boolean inProcess;
		private Boolean inProcessPending;
		private Object timerTasksLock = new Object();
		private List<RepetitiveBackgroundTask> timerTasks = new List<RepetitiveBackgroundTask>();

		#endregion

		#region RepetitiveBackgroundTask Class

		private class RepetitiveBackgroundTask : IRepetitiveBackgroundTask, IKeyedObject {
			#region Construction

			/// <summary>
			/// Initializes a new instance of the <see cref="RepetitiveBackgroundTask"/> class.
			/// </summary>
			/// <param name="engine">The <see cref="RepetitiveBackgroundTaskEngine"/> to manage this task.</param>
			/// <param name="key">The unique key for the task.</param>
			/// <param name="taskCallback">The code to run.</param>
			public RepetitiveBackgroundTask(RepetitiveBackgroundTaskEngine engine, String key, Action taskCallback) {
				// Throw an exception if the engine or callback is null
				if (engine == null) throw new ArgumentNullException("engine");
				if (taskCallback == null) throw new ArgumentNullException("taskCallback");
				this.engine = engine;

				Key = key;
				TaskCallback = taskCallback;
			}

			#endregion

			#region Public Methods
			/// <summary>
			/// Releases the resources used by the <see cref="RepetitiveBackgroundTask"/>.
			/// </summary>
			public void Destroy() {
				// A second call does nothing. After destruction, Start and Stop are ignored and
				// IsEnabled is always false.
				if (engine == null) return;
				engine.RemoveTask(this);
				engine = null;
				TaskCallback = null;
			}

			#endregion

			#region Properties

			#region TickInterval

			/// <summary>
			/// Gets or sets how often in milliseconds the task should be run.
			/// </summary>
			/// <remarks>A value of 0 or less means that the task will not run automatically.</remarks>
			public Int32 TickInterval {
				get => tickInterval;
				set => tickInterval = value;
			}

			#endregion

			#region IsEnabled

			/// <summary>
			/// Gets a value indicating whether this task is enabled.
			/// </summary>
			public Boolean IsEnabled => (engine != null) && (TickInterval > 0);

			#endregion

			#region Key

			/// <summary>
			/// Gets the unique task key.
			/// </summary>
			public String Key { get; private set; }

			#endregion

			#endregion
			#region IRepetitiveBackgroundTask Members

			/// <summary>
			/// Starts running the task at the specified interval.
			/// </summary>
			/// <param name="tickInterval">How often in milliseconds the task should be run.</param>
			public void Start(Int32 tickInterval) {
				if (engine == null) return;
				engine.StartTask(this, tickInterval);
			}

			/// <summary>
			/// Gets or sets the last time this task was started.
			/// </summary>
			public DateTime LastTickTime { get; set; }

			/// <summary>
			/// Stops a task from running.
			/// </summary>
			public void Stop() {
				if (engine != null) engine.StopTask(this);
			}

			/// <summary>
			/// Gets the code to run.
			/// </summary>
			public Action TaskCallback { get; private set; }

			#endregion

			#region Private Fields

			private RepetitiveBackgroundTaskEngine engine;
			private Int32 tickInterval;

			#endregion
		}
		#endregion
	}
	#endregion
}
