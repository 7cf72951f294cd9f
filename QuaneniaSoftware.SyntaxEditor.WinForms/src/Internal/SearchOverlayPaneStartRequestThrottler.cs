namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Provides a way of throttling scroll event notifications between two events.
	/// </summary>
	internal class SearchOverlayPaneStartRequestThrottler
	{
		private ScrollEventType? lastScrollEventType;
		private int multiplier;
		private int intervalMaximum;
		private int intervalMinimum;
		private DateTime lastScrollTime;
		private DateTime sameScrollTimeStart;
		private Orientation scrollOrientation;

		public SearchOverlayPaneStartRequestThrottler(Orientation orientation, ScrollEventType scrollEventType, int intervalMaximum, int intervalMinimum)
		{
			// This is clamped to 250..10,000 ms, so for example 100 becomes 250.
			this.intervalMaximum = Math.Max(250, Math.Min(10_000, intervalMaximum));
			// Clamped to 1..10. This value is the ceiling for the multiplier, not a time.
			this.intervalMinimum = Math.Max(1, Math.Min(10, intervalMinimum));
			this.lastScrollEventType = scrollEventType;
			this.lastScrollTime = this.sameScrollTimeStart = DateTime.Now;
			this.multiplier = 1;
			this.scrollOrientation = orientation;
		}

		public int Multiplier { get { return this.multiplier; } }

		/// <summary>
		/// Determines whether the notification is allowed to be sent.
		/// </summary>
		/// <param name="orientation">The orientation.</param>
		/// <param name="scrollEventType">Type of the scroll event.</param>
		/// <returns>
		/// Whether the notification is allowed to pass.
		/// </returns>
		public bool IsAllowed(Orientation orientation, ScrollEventType scrollEventType)
		{
			var now = DateTime.Now;
			var difference = now.Subtract(this.lastScrollTime);

			// Orientation and event type are fixed at construction, so requests of any other kind
			// are always refused.
			if ((this.scrollOrientation == orientation) && this.lastScrollEventType == scrollEventType)
			{
				if (difference.TotalMilliseconds <= 250)
				{
					this.lastScrollTime = now;
					if (now.Subtract(this.sameScrollTimeStart).TotalMilliseconds > this.intervalMaximum)
					{
						this.sameScrollTimeStart = now;
						// Each full intervalMaximum of steady accepted requests adds one step.
						// With 1,000 and 3 the multiplier is 2 after 1 s and 3 after 2 s, then
						// stays at 3.
						this.multiplier = Math.Min(this.intervalMinimum, this.multiplier + 1);
					}

					return true;
				}
			}

			return false;
		}
	}
}
