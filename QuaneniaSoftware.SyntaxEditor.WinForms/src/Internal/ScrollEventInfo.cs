/*
 * Tracks one chain of repeated scroll events with the same orientation and event type, and raises
 * a scroll speed the longer the chain lasts. The constructor clamps its limits and starts the
 * chain at speed 1. Each call to ValidateScrollEvent either rejects an event that breaks the chain
 * or accepts it and may step the speed up. A static field holds a shared instance, read through
 * two accessors.
 */
using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	internal class ScrollEventInfo
	{
		public ScrollEventInfo(Orientation orientation, ScrollEventType value, int incrementalScrollCapIncrementTime, int maxScrollSpeed)
		{
			this._scrollEventType = new ScrollEventType?(value);
			// Clamped to 1..10, so 25 becomes 10 and 0 becomes 1.
			this._maxScrollSpeed = Math.Max(1, Math.Min(10, maxScrollSpeed));
			// Clamped to 250..10000 milliseconds, the interval between speed steps.
			this._incrementalScrollCapIncrementTime = Math.Max(250, Math.Min(10000, incrementalScrollCapIncrementTime));
			this._scrollSpeed = 1;
			DateTime now = DateTime.Now;
			// Both timestamps start at construction, so the first follow-up event is timed from
			// here.
			this._chainedScrollEventStartTime = now;
			this._chainedScrollEventTime = now;
			this._orientation = orientation;
		}

		public int ScrollSpeed
		{
			get
			{
				return this._scrollSpeed;
			}
		}

		public bool ValidateScrollEvent(Orientation orientation, ScrollEventType value)
		{
			if (this._orientation != orientation)
			{
				return false;
			}
			ScrollEventType? scrollEventType = this._scrollEventType;
			// A stored null type never matches any event.
			if (!(scrollEventType.GetValueOrDefault() == value & scrollEventType != null))
			{
				return false;
			}
			DateTime now = DateTime.Now;
			TimeSpan timeSpan = now.Subtract(this._chainedScrollEventTime);
			// A gap over 250 ms breaks the chain, and the stored time is left unchanged.
			if (timeSpan.TotalMilliseconds > 250.0)
			{
				return false;
			}
			this._chainedScrollEventTime = now;
			timeSpan = now.Subtract(this._chainedScrollEventStartTime);
			// With a 1000 ms cap and events every 200 ms, the event at 1200 ms is the first past
			// 1000, so speed becomes 2. The start time then resets, so the next step comes after
			// another full interval.
			if (timeSpan.TotalMilliseconds > (double)this._incrementalScrollCapIncrementTime)
			{
				this._chainedScrollEventStartTime = now;
				this._scrollSpeed = Math.Min(this._maxScrollSpeed, this._scrollSpeed + 1);
			}
			return true;
		}

		internal static bool IsScrollEventInfoNull()
		{
			return scrollEventInfo == null;
		}

		internal static ScrollEventInfo GetScrollEventInfo()
		{
			return scrollEventInfo;
		}

		private ScrollEventType? _scrollEventType;

		private int _scrollSpeed;

		private int _maxScrollSpeed;

		private DateTime _chainedScrollEventTime;

		private DateTime _chainedScrollEventStartTime;

		private int _incrementalScrollCapIncrementTime;

		private Orientation _orientation;

		private static ScrollEventInfo scrollEventInfo;
	}
}
