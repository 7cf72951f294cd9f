using System;
using System.Collections.Generic;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides a cache of line longest widths.
	/// </summary>
	internal class LineLongestWidthCache {
		
		private BucketItem[] buckets_ = new BucketItem[20];
		private int bucketCount_;

		/// <summary>
		/// Int32.MaxValue means the widest width is unknown. The LastResizeWidth getter rebuilds it
		/// on the next read.
		/// </summary>
		private int lastResizeWidth_ = Int32.MaxValue;

		/// <summary>
		/// Returns the last resize width.
		/// </summary>
		public int LastResizeWidth {
			get {
				// Lazy rebuild from the buckets. An empty cache yields 0, and that 0 is cached
				// until an edit or removal resets the sentinel.
				if (lastResizeWidth_ == Int32.MaxValue) {
					lastResizeWidth_ = 0;
					for (int i = 0; i < bucketCount_; i++) { 
						lastResizeWidth_ = Math.Max(lastResizeWidth_, buckets_[i].Width);
					}
				}
				return lastResizeWidth_;
			}
		}

		/// <summary>
		/// Adds a new cache line.
		/// </summary>
		/// <param name="line">The <see cref="ITextViewLine"/> to add.</param>
		private void AddLine(ITextViewLine line) {
			// This must not exceed the length of buckets_, which is allocated with 20 slots.
			int maxLines = 20;
			int lineWidth = line.Size.Width;

			// Check if the line is larger than the last width
			if (lineWidth > lastResizeWidth_)
				lastResizeWidth_ = lineWidth;

			ITextSnapshotLine snapshotLine = line.SnapshotRange.StartLine;

			// Update the width if the line is already cached
			for (int i = 0; i < bucketCount_; i++) {
				BucketItem item = buckets_[i];
				// A cached line is identified by its start offset in the snapshot, not by the line
				// object itself.
				if (item.ParentSnapshotLine.StartOffset == snapshotLine.StartOffset) {
					// If this line held the widest width and has now shrunk, another bucket may be
					// wider. The sentinel forces a rescan instead of keeping the stale maximum.
					if ((item.Width == lastResizeWidth_) && (lineWidth < lastResizeWidth_))
						lastResizeWidth_ = Int32.MaxValue;
					item.UpdateWidth(lineWidth);
					return;
				}
			}

			// Just add it if there is space in the buckets
			if (bucketCount_ < maxLines) {
				buckets_[bucketCount_++] = new BucketItem(snapshotLine, lineWidth);
			} else {
				// Replace the smallest
				int minIndex = 0;
				int minWidth = Int32.MaxValue;
				for (int i = 0; i < bucketCount_; i++) {
					if (buckets_[i].Width < minWidth) {
						minIndex = i;
						minWidth = buckets_[i].Width;
					}
				}

				// A line replaces a cached one only if it is strictly wider. On a tie, the cached
				// line stays.
				if (lineWidth > minWidth)
					buckets_[minIndex] = new BucketItem(snapshotLine, lineWidth);
			}
		}

		/// <summary>
		/// Removes data at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		private void Remove(int index) { 
			// Clear the max last resize if it was one of the removed items
			if (buckets_[index].Width == lastResizeWidth_)
				lastResizeWidth_ = Int32.MaxValue;

			// Remove it from the bucket
			if (index < (bucketCount_ - 1))
				buckets_[index] = buckets_[bucketCount_ - 1];
			// Removal swaps the last item into the freed slot, so bucket order is not preserved.
			bucketCount_--;
		}

		/// <summary>
		/// Clears the cache.
		/// </summary>
		public void Clear() {
			bucketCount_ = 0;
			lastResizeWidth_ = Int32.MaxValue;
		}

		/// <summary>
		/// Invalidates the cache using the latest snapshot.
		/// </summary>
		/// <param name="oldSnapshot">The older snapshot.</param>
		/// <param name="newSnapshot">The newer snapshot.</param>
		public void Invalidate(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot) {
			// Ignore if not used
			if (bucketCount_ == 0)
				return;

			// Fully invalidate if different documents
			if (oldSnapshot.Document != newSnapshot.Document) {
				// Offsets from another document mean nothing in this one, so every bucket is
				// dropped.
				Clear();
				return;
			}
			
			for (int i = 0; i < bucketCount_; i++) {
				BucketItem item = buckets_[i];
				TextSnapshotRange oldSnapshotRange = item.ParentSnapshotLine.SnapshotRange;
				// With DeleteWhenZeroLength, a line whose range collapses to nothing reports
				// IsDeleted and is dropped.
				TextSnapshotRange newSnapshotRange = oldSnapshotRange.TranslateTo(newSnapshot, TextRangeTrackingModes.DeleteWhenZeroLength);
				if (newSnapshotRange.IsDeleted) {
					Remove(i);
					// Remove moved the last bucket into slot i, so i is stepped back to examine
					// that moved item too.
					i--;
					continue;
				}
				// The width is kept as is. Only the line is rebased onto the new snapshot, so
				// later offset matches use current positions.
				item.UpdateLine(newSnapshotRange.StartLine);
			}
		}

		/// <summary>
		/// Updates the cache using the specified lines.
		/// </summary>
		/// <param name="lines">A collection of lines to use to update the cache.</param>
		public void UpdateCache(IList<ITextViewLine> lines) {
			if (lines != null) {
				foreach (ITextViewLine line in lines) 
					AddLine(line);
			} 
		}

		#region BucketItem

		/// <summary>
		/// Provides a bucket item.
		/// </summary>
		private class BucketItem {
			private int width_;
			private ITextSnapshotLine parentSnapshotLine_;

			/// <summary>
			/// Initializes a new instance of the <see cref="BucketItem"/> class.
			/// </summary>
			/// <param name="parentSnapshotLine">The <see cref="ITextSnapshotLine"/> that is the parent for the view line.</param>
			/// <param name="width">The width for the line.</param>
			public BucketItem(ITextSnapshotLine parentSnapshotLine, int width) {
				if (parentSnapshotLine == null)
					throw new ArgumentNullException("parentSnapshotLine");

				UpdateLine(parentSnapshotLine);
				UpdateWidth(width);
			}

			/// <summary>
			/// Gets the width.
			/// </summary>
			/// <value>The width.</value>
			public int Width {
				get { return width_; }
			}

			/// <summary>
			/// Gets the parent snapshot line.
			/// </summary>
			/// <value>The parent snapshot line.</value>
			public ITextSnapshotLine ParentSnapshotLine {
				get { return parentSnapshotLine_; }
			}
			
			/// <summary>
			/// Updates the parent line.
			/// </summary>
			/// <param name="parentSnapshotLine">The parent <see cref="ITextSnapshotLine"/>.</param>
			public void UpdateLine(ITextSnapshotLine parentSnapshotLine) {
				parentSnapshotLine_ = parentSnapshotLine;
			}

			/// <summary>
			/// Updates the width.
			/// </summary>
			/// <param name="width">The new width.</param>
			public void UpdateWidth(int width) {
				width_ = width;
			}
		}
		#endregion
	}

	/// <summary>
	/// Provides support to manage timers that call <see cref="Action"/> instances on the UI thread after specified time intervals.
	/// </summary>
	internal class TimerManager {

		private System.Windows.Forms.Timer timer_;
		private bool updating_;
		private bool updatePending_;
		private object syncObject_ = new object();
		private List<Timer> timers_ = new List<Timer>();

		/// <summary>
		/// Initializes a new instance of the <see cref="TimerManager"/> class.
		/// </summary>
		public TimerManager() {
			Initialize();
		}
		/// <summary>
		/// Creates a new timer.
		/// </summary>
		/// <param name="key">A string value uniquely identifying the timer.</param>
		/// <param name="action">The <see cref="Action"/> to execute.</param>
		/// <returns>An <see cref="ITimer"/>.</returns>
		public ITimer CreateTimer(string key, Action action) {
			// Create the new timer
			Timer timer = new Timer(this, key, action);

			lock (syncObject_)
				timers_.Add(timer);

			return timer;
		}

		/// <summary>
		/// Initializes the timer manager.
		/// </summary>
		private void Initialize() {
			timer_ = new System.Windows.Forms.Timer();
			timer_.Tick += new EventHandler(OnTick);
		}
		/// <summary>
		/// Removes the specified timer.
		/// </summary>
		/// <param name="timer">The timer to remove.</param>
		private void RemoveTimer(Timer timer) {
			// Stop first
			StopTimer(timer);

			lock (syncObject_) {
				int index = timers_.IndexOf(timer);
				if (index != -1)
					timers_.RemoveAt(index);
			}
		}
		/// <summary>
		/// Handles the timer manager timer tick.
		/// </summary>
		private void OnTick(object sender, EventArgs e) {
			HandleTick();
		}
		/// <summary>
		/// Handles the timer manager timer tick.
		/// </summary>
		private void HandleTick() {
			// Don't allow recursion
			if (updating_) {
				updatePending_ = true;
				return;
			}
			
			// StopTimer and RestartTimer call HandleTick, and so can a callback run from the loop
			// below. The updating_ flag makes those nested calls return at once, so the outer pass
			// alone sets the interval, soon enough for a pass that counts what they started.
			try {
				// Flag that tick processing has begun
				updating_ = true;
				updatePending_ = false;

				int nextMilliseconds = Int32.MaxValue;
				Timer timerToReset;

				lock (syncObject_) {
					for (int i = timers_.Count - 1; i >= 0; i--) {
						// A callback may destroy timers and shrink the list while this loop runs.
						// The lock does not block this, because it is taken again on the same
						// thread. Indices past the new end are skipped.
						if (i < timers_.Count) {
							timerToReset = timers_[i];

							// Ignore disabled timers
							if (!timerToReset.IsEnabled)
								continue;

							// See if this timer is finished
							int milliseconds = (int)DateTime.Now.Subtract(timerToReset.StartDate).TotalMilliseconds;
							if (milliseconds >= timerToReset.TimeoutMilliseconds) {
								// The timer is stopped before its action runs, so the action can
								// call Start to rearm it. The IsEnabled check below then picks up
								// the new start time.
								this.StopTimer(timerToReset);
								timerToReset.Action();
							}

							// Update the next time if the timer is still active after the tick 
							if (timerToReset.IsEnabled) {
								milliseconds = (int)DateTime.Now.Subtract(timerToReset.StartDate).TotalMilliseconds;
								// Waits are never shorter than 50 ms. Example: a timeout of 1000
								// with 980 ms elapsed gives max(50, 20) = 50.
								int timerWait = Math.Max(50, timerToReset.TimeoutMilliseconds - milliseconds);
								nextMilliseconds = Math.Min(nextMilliseconds, timerWait);
							}
						}
					}
				}
				// A callback may have started a timer the loop already passed
				if (updatePending_)
					nextMilliseconds = Math.Min(nextMilliseconds, 50);

				// Update the next timer interval
				if ((nextMilliseconds > 0) && (nextMilliseconds != Int32.MaxValue)) {
					timer_.Interval = nextMilliseconds;
					if (!timer_.Enabled)
						timer_.Start();
				} else if (timer_.Enabled) {
					timer_.Stop();	// Stop it if there are no more pending timers
				}
			} finally {
				updating_ = false;
			}
		}
		/// <summary>
		/// Restarts the specified timer.
		/// </summary>
		/// <param name="timer">The <see cref="Timer"/> to restart.</param>
		/// <param name="timeoutMilliseconds">The duration in milliseconds for the new timer.</param>
		private void RestartTimer(Timer timer, int timeoutMilliseconds) {
			// Stop the timer first
			StopTimer(timer);

			// Update the timer data
			timer.StartDate = DateTime.Now;
			// Timeouts are capped at 32767 ms. A value of 0 or less leaves the timer disabled,
			// because IsEnabled requires a timeout above 0.
			timer.TimeoutMilliseconds = Math.Min(32767, timeoutMilliseconds);

			// Reinitialize the next tick time
			HandleTick();
		}
		/// <summary>
		/// Stops the specified timer.
		/// </summary>
		/// <param name="timer">The <see cref="Timer"/> to stop.</param>
		private void StopTimer(Timer timer) {
			// Ignore if not enabled
			if (!timer.IsEnabled)
				return;

			// A timeout of 0 is the only disabled marker, and StopTimer sets it. Recalculating
			// afterwards lets the shared timer stop when nothing is pending.
			timer.TimeoutMilliseconds = 0;	// Indicates that the timer is disabled
			HandleTick();
		}

		#region Timer

		/// <summary>
		/// Provides a callback timer.
		/// </summary>
		private class Timer : ITimer, IKeyedObject {
			private TimerManager manager_;
			private int timeoutMilliseconds_;
			private DateTime startDate_;
			private Action action_;

			/// <summary>
			/// Initializes a new instance of the <see cref="Timer"/> class.
			/// </summary>
			/// <param name="manager">A <see cref="TimerManager"/> that is the parent manager.</param>
			/// <param name="key">A string value uniquely identifying the timer.</param>
			/// <param name="action">The <see cref="Action"/> to execute.</param>
			public Timer(TimerManager manager, string key, Action action) {
				if (manager == null)
					throw new ArgumentNullException("manager");
				if (action == null)
					throw new ArgumentNullException("action");

				manager_ = manager;
				this.Key = key;
				this.Action = action;
			}
			/// <summary>
			/// Destroys the instance.
			/// </summary>
			public void Destroy() {
				// Destroy can be called more than once. Calls after the first have no effect.
				if (manager_ == null)
					return;
				manager_.RemoveTimer(this);
				// Clearing the manager makes later Start and Stop calls do nothing and makes
				// IsEnabled return false. It also makes a second Destroy return early.
				manager_ = null;
				Action = null;
			}
			/// <summary>
			/// Gets the timeout duration in milliseconds.
			/// </summary>
			/// <value>The timeout duration in milliseconds.</value>
			public int TimeoutMilliseconds {
				get { return timeoutMilliseconds_; }
				set { timeoutMilliseconds_ = value; }
			}
			/// <summary>
			/// Gets if the instance is enabled.
			/// </summary>
			/// <value>If the instance is enabled.</value>
			public bool IsEnabled {
				get {
					if (manager_ != null)
						return (this.TimeoutMilliseconds > 0);
					return false;
				}
			}
			/// <summary>
			/// Gets the key.
			/// </summary>
			/// <value>The key.</value>
			public string Key {
				get;
				private set;
			}

			/// <summary>
			/// Starts the timer.
			/// </summary>
			/// <param name="timeoutMilliseconds">The timeout duration in milliseconds.</param>
			public void Start(int timeoutMilliseconds) {
				if (manager_ != null)
					manager_.RestartTimer(this, timeoutMilliseconds);
			}
			/// <summary>
			/// Gets the timer start date.
			/// </summary>
			/// <value>The timer start date.</value>
			public DateTime StartDate {
				get { return startDate_; }
				set { startDate_ = value; }
			}
			/// <summary>
			/// Stops the timer.
			/// </summary>
			public void Stop() {
				if (manager_ != null)
					manager_.StopTimer(this);
			}
			/// <summary>
			/// Gets the <see cref="Action"/>.
			/// </summary>
			/// <value>The <see cref="Action"/>.</value>
			public Action Action {
				get { return action_; }
				private set { action_ = value; }
			}
		}
		#endregion
	}
}
