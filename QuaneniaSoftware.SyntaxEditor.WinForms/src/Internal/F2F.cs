/*
 * Tracks a run of repeated scroll events and raises a step multiplier while the run lasts. The
 * constructor starts the run at acceleration 1. Each Update call continues the run only if the
 * orientation and event type match and no more than 250 ms passed since the last accepted event.
 * Otherwise it returns false and changes nothing.
 */
using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal;

internal class F2F
{
	private ScrollEventType? scrollType;

	private int acceleration;

	private int accelerationInterval;

	private int maximumAcceleration;

	private DateTime lastScrollTime;

	private DateTime lastAccelerationTime;

	private Orientation orientation;

	public F2F(Orientation scrollOrientation, ScrollEventType type, int interval, int maximum)
	{
		orientation = scrollOrientation;
		// The interval is clamped to 250–10000 ms. For example, 50 becomes 250 and 20000 becomes
		// 10000.
		accelerationInterval = Math.Max(250, Math.Min(10000, interval));
		maximumAcceleration = Math.Max(1, Math.Min(10, maximum));
		lastScrollTime = DateTime.Now;
		scrollType = type;
		lastAccelerationTime = DateTime.Now;
		acceleration = 1;
	}

	public int GetAcceleration()
	{
		return acceleration;
	}

	public bool Update(Orientation scrollOrientation, ScrollEventType type)
	{
		DateTime now = DateTime.Now;
		if (orientation != scrollOrientation)
		{
			return false;
		}
		if (scrollType != type)
		{
			return false;
		}
		TimeSpan timeSpan = now.Subtract(lastScrollTime);
		// A rejected event leaves lastScrollTime unchanged, so later events are still measured
		// against the last accepted one.
		if (!(timeSpan.TotalMilliseconds <= 250.0))
		{
			return false;
		}
		lastScrollTime = now;
		timeSpan = now.Subtract(lastAccelerationTime);
		// With interval 1000 and maximum 3, events every 100 ms reach 2 after just over a second
		// and 3 after just over two, then stay at 3.
		if (timeSpan.TotalMilliseconds > (double)accelerationInterval)
		{
			lastAccelerationTime = now;
			acceleration = Math.Min(maximumAcceleration, acceleration + 1);
		}
		return true;
	}
}
