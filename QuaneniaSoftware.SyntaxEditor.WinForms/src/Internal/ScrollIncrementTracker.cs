using System;
using System.Windows.Forms;

using QuaneniaSoftware.Text.Implementation;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Encapsulates logic for determining the scroll increment for repeated scroll events.
	/// </summary>
	internal class ScrollIncrementTracker {

		private ScrollEventType? scrollEventType;
		private int increment;
		private int thresholdMilliseconds;
		private int maximumIncrement;
		private DateTime lastEventTime;
		private DateTime lastIncrementTime;
		private Orientation orientation;
		
		public ScrollIncrementTracker(Orientation orientation, ScrollEventType scrollEventType, int thresholdMillisecondsFirstNeighbor, int firstNeighborScrollMultipleIncrement) {
			this.orientation = orientation;
			this.scrollEventType = scrollEventType;
			
			// Clip to range
			this.thresholdMilliseconds = Math.Max(250, Math.Min(10000, thresholdMillisecondsFirstNeighbor));
			// Clamped to 1–10; 0 becomes 1.
			this.maximumIncrement = Math.Max(1, Math.Min(10, firstNeighborScrollMultipleIncrement));
			
			this.lastEventTime = DateTime.Now;
			this.lastIncrementTime = DateTime.Now;
			this.increment = 1;
		}
		
		public int Increment {
			get {
				return this.increment;
			}
		}

		/// <summary>
		/// Records a scroll event and returns a value indicating whether it continues the current scroll sequence.
		/// </summary>
		public bool TryContinue(Orientation orientation, ScrollEventType scrollEventType) {
			DateTime dateTimeNow = DateTime.Now;
			
			// Only check for an increase of scrolling
			if ((this.orientation == orientation) && (this.scrollEventType == scrollEventType)) {
				// The gap limit is fixed at 250 ms. A longer gap returns false without updating
				// the times, so later calls keep failing.
				if (dateTimeNow.Subtract(this.lastEventTime).TotalMilliseconds <= 250) {
					this.lastEventTime = dateTimeNow;
					
					TimeSpan timeSpan = dateTimeNow.Subtract(this.lastIncrementTime);
					// With a 500 ms threshold and a maximum of 3, steady scrolling reaches 2 after
					// about 500 ms and 3 after about 1000 ms, then stays at 3.
					if (timeSpan.TotalMilliseconds > this.thresholdMilliseconds) {
						this.lastIncrementTime = dateTimeNow;
						this.increment = Math.Min(this.maximumIncrement, this.increment + 1);
					}
					
					return true;
				}
			}
			
			return false;
		}

	}

}
