using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents acceleration information for a specific scroll state.
	/// </summary>
	internal class ScrollAccelerationState {
		private ScrollEventType? scrollType;
		private int millisecondsResetSameState;
		private int factor;
		private int maxFactor;
		private DateTime lastScrollTime;
		private DateTime sameStateStartTime;
		private Orientation orientation;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollAccelerationState"/> class.
		/// </summary>
		/// <param name="orientation">The orientation of the scroll bar.</param>
		/// <param name="scrollType">The current scroll type.</param>
		/// <param name="millisecondsResetSameState">The number of milliseconds of sustained scrolling with the same <paramref name="scrollType"/> before resetting and allowing a faster step change.</param>
		/// <param name="maxFactor">The maximum acceleration factor.</param>
		public ScrollAccelerationState(Orientation orientation, ScrollEventType scrollType, int millisecondsResetSameState, int maxFactor) {
			this.factor = 1;
			this.orientation = orientation;
			this.lastScrollTime = DateTime.Now;
			this.sameStateStartTime = this.lastScrollTime;
			// Clamped to 250–10000 ms, so 100 becomes 250 and 20000 becomes 10000.
			this.millisecondsResetSameState = Math.Max(250, Math.Min(10000, millisecondsResetSameState));
			// Clamped to 1–10; a value of 1 means the factor never rises.
			this.maxFactor = Math.Max(1, Math.Min(10, maxFactor));
			this.scrollType = new ScrollEventType?(scrollType);
		}

		/// <summary>
		/// Gets the current acceleration factor.
		/// </summary>
		/// <value>The current acceleration factor.</value>
		public int Factor {
			get {
				return this.factor;
			}
		}
		
		/// <summary>
		/// Accelerates the step change.
		/// </summary>
		/// <param name="orientation">The orientation of the scroll bar.</param>
		/// <param name="scrollType">The current scroll type.</param>
		/// <returns>
		/// <see langword="true"/> if the acceleration change was successful; otherwise, <see langword="false"/>.
		/// </returns>
		public bool Accelerate(Orientation orientation, ScrollEventType scrollType) {
			DateTime now = DateTime.Now;

			// Check if the orientation isn't the same or the scroll type isn't the same
			if (this.orientation != orientation) {
				return false;
			}
			ScrollEventType? nullable = this.scrollType;
			// Only an exact scroll-type match continues the acceleration.
			if (!((nullable.GetValueOrDefault() == scrollType) & nullable.HasValue)) {
				return false;
			}

			// Check if scrolling has been paused
			TimeSpan span = now.Subtract(this.lastScrollTime);
			// A gap over 250 ms counts as a pause. Since lastScrollTime is then left unchanged,
			// every later call on this instance also returns false.
			if (!(span.TotalMilliseconds <= 250.0)) {
				return false;
			}
			this.lastScrollTime = now;
			
			// Increment the acceleration factor once the same state has been sustained long enough
			span = now.Subtract(this.sameStateStartTime);
			if (span.TotalMilliseconds > (double)this.millisecondsResetSameState) {
				// Restarting the window means each step needs another full interval. For example,
				// with 1000 ms and max 3, the factor reaches 2 after just over 1 s and 3 after
				// just over 2 s, then holds.
				this.sameStateStartTime = now;
				this.factor = Math.Min(this.maxFactor, this.factor + 1);
			}
			return true;
		}
	}
}
