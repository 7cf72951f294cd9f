/*
 * Tracks a series of scroll events with one orientation and type that arrive no more than 250 ms
 * apart. Each time the series outlasts the inhibitor interval, the multiplier rises by one, up to
 * the increase step.
 */
namespace QuaneniaSoftware.Internal {
	using System;
	using System.Windows.Forms;

	internal class EventInhibitor {
		public EventInhibitor(Orientation orientation, ScrollEventType scrollEventType, int inhibitorMillis, int increaseStep) {
			this.orientation = orientation;
			// The interval is clamped to 250–10000 ms, so 100 becomes 250.
			this.inhibitorMillis = Math.Max(250, Math.Min(10000, inhibitorMillis));
			// The step is clamped to 1–10 and is the multiplier's ceiling.
			this.increaseStep = Math.Max(1, Math.Min(10, increaseStep));
			this.lastEventDate = DateTime.Now;
			this.scrollEventType = scrollEventType;
			this.firstSeriesEventDate = DateTime.Now;
			this.multiplier = 1;
		}

		public int Multiplier {
			get { return multiplier; }
		}

		public bool ScrollEvent(Orientation orientation, ScrollEventType scrollEventType) {
			DateTime now = DateTime.Now;
			TimeSpan tsc = now.Subtract(lastEventDate);
			// A mismatching or late event returns false and updates neither timestamp.
			if ((orientation == this.orientation) && (scrollEventType == this.scrollEventType) && (tsc.TotalMilliseconds <= 250)) {
				lastEventDate = now;
				tsc = now.Subtract(firstSeriesEventDate);
				// With 1000 ms, a steady series raises the multiplier from 1 to 2 after more than
				// a second, then restarts the window.
				if (tsc.TotalMilliseconds > inhibitorMillis) {
					firstSeriesEventDate = now;
					multiplier = Math.Min(increaseStep, multiplier + 1);
				}
				return true;
			}
			else {
				return false;
			}
		}

		private ScrollEventType? scrollEventType;
		private int multiplier;
		private int inhibitorMillis;
		private int increaseStep;
		private DateTime lastEventDate;
		private DateTime firstSeriesEventDate;
		private Orientation orientation;
	}
}
