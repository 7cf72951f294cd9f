/*
 * Tracks an unbroken run of same-direction, same-type scroll events and raises a step multiplier
 * as the run lasts. The constructor starts the run at 1. Each Update either extends the run or
 * reports it broken by returning false.
 */
using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	internal class ScrollAccelerator
	{
		private ScrollEventType? lastScrollType;

		private int multiplier;

		private int accelerationInterval;

		private int maxMultiplier;

		private DateTime lastEventTime;

		private DateTime lastAccelerationTime;

		private Orientation orientation;

		public ScrollAccelerator(Orientation orientation, ScrollEventType scrollType, int interval, int maximumMultiplier)
		{
			this.orientation = orientation;
			// Interval is clamped to 250..10000 ms, so 100 becomes 250.
			this.accelerationInterval = Math.Max(250, Math.Min(10000, interval));
			// Cap is clamped to 1..10.
			this.maxMultiplier = Math.Max(1, Math.Min(10, maximumMultiplier));
			this.lastEventTime = DateTime.Now;
			this.lastScrollType = scrollType;
			this.lastAccelerationTime = DateTime.Now;
			this.multiplier = 1;
		}

		public int Multiplier
		{
			get
			{
				return multiplier;
			}
		}

		public bool Update(Orientation orientation, ScrollEventType scrollType)
		{
			DateTime now = DateTime.Now;
			if (this.orientation != orientation)
			{
				return false;
			}
			if (lastScrollType != scrollType)
			{
				return false;
			}
			TimeSpan timeSpan = now.Subtract(lastEventTime);
			// A rejected gap leaves lastEventTime unchanged, so the gap only grows and later calls
			// keep returning false.
			if (timeSpan.TotalMilliseconds > 250.0)
			{
				return false;
			}
			lastEventTime = now;
			timeSpan = now.Subtract(lastAccelerationTime);
			// With interval 500, the multiplier reaches 2 on the first accepted event more than
			// 500 ms after the start, then rises at most once per interval.
			if (timeSpan.TotalMilliseconds > (double)accelerationInterval)
			{
				lastAccelerationTime = now;
				multiplier = Math.Min(maxMultiplier, multiplier + 1);
			}
			return true;
		}
	}
}
