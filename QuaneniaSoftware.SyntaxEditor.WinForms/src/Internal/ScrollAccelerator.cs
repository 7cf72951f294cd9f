/*
 * Tracks a run of rapid scroll events with one orientation and event type, and raises a step
 * multiplier while the run lasts. The constructor clamps its settings and starts the multiplier at
 * 1. Each Update call either rejects the event or extends the run, raising the multiplier once per
 * acceleration interval up to the cap. A static Instance field holds one shared accelerator.
 */
using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	internal class ScrollAccelerator
	{
		// Fields
		private ScrollEventType? scrollType;
		private int multiplier;
		private int accelerationInterval;
		private int maxMultiplier;
		private DateTime lastScrollTime;
		private DateTime lastAccelerationTime;
		private Orientation orientation;

		// Methods
		public ScrollAccelerator(Orientation orientation, ScrollEventType scrollType, int accelerationInterval, int maxMultiplier)
		{
			this.orientation = orientation;
			this.scrollType = new ScrollEventType?(scrollType);
			this.lastAccelerationTime = DateTime.Now;
			// The cap is clamped to 1..10, so 25 becomes 10.
			this.maxMultiplier = Math.Max(1, Math.Min(10, maxMultiplier));
			this.lastScrollTime = DateTime.Now;
			this.multiplier = 1;
			// The interval is clamped to 250..10000 ms.
			this.accelerationInterval = Math.Max(250, Math.Min(10000, accelerationInterval));
		}

		public int Multiplier
		{
			get
			{
				return this.multiplier;
			}
		}

		public bool Update(Orientation orientation, ScrollEventType scrollType)
		{
			DateTime now = DateTime.Now;
			if ((this.orientation != orientation) || (this.scrollType != scrollType))
			{
				return false;
			}
			TimeSpan span = now.Subtract(this.lastScrollTime);
			// After a gap over 250 ms, lastScrollTime stays stale, so every later call also
			// returns false.
			if (span.TotalMilliseconds > 250)
			{
				return false;
			}
			this.lastScrollTime = now;
			span = now.Subtract(this.lastAccelerationTime);
			// With an interval of 500 ms and events every 100 ms, the 600 ms event raises the
			// multiplier from 1 to 2.
			if (span.TotalMilliseconds > this.accelerationInterval)
			{
				this.lastAccelerationTime = now;
				this.multiplier = Math.Min(this.maxMultiplier, this.multiplier + 1);
			}
			return true;
		}

		internal static bool HasNoInstance()
		{
			return (Instance == null);
		}

		internal static ScrollAccelerator GetInstance()
		{
			return Instance;
		}

		// Fields
		internal static ScrollAccelerator Instance;
	}
}
