using System;
using System.Windows.Forms;

#nullable enable
namespace QuaneniaSoftware.Internal;

/// <summary>Represents a scroll accelerator.</summary>
internal class ScrollAccelerator
{
	private ScrollEventType? lastOperation;
	private int max;
	private int multiplier;
	private int overcameRegularAcceleratorTimeToMilliseconds;
	private DateTime timeOfLastOperation;
	private DateTime timeOfLastMultiplierIncrement;
	private Orientation orientation;

	/// <summary>Retrieves the current multiplier.</summary>
	public int Multiplier => multiplier;

	/// <summary>Initializes a new instance of the ScrollAccelerator class.</summary>
	/// <param name="orientation">The orientation of the scroll bar.</param>
	/// <param name="type">The type of scroll event.</param>
	/// <param name="overcameRegularAcceleratorTimeToMilliseconds">The time to accelerate when the regular accelerator has been bypassed.</param>
	/// <param name="max">The max multiplier.</param>
	public ScrollAccelerator(Orientation orientation, ScrollEventType type, int overcameRegularAcceleratorTimeToMilliseconds, int max)
	{
		this.orientation = orientation;
		// The acceleration interval is clamped to 250..10000 ms, so a value of 100 becomes 250 and
		// 20000 becomes 10000.
		this.overcameRegularAcceleratorTimeToMilliseconds = Math.Max(250, Math.Min(10000, overcameRegularAcceleratorTimeToMilliseconds));
		lastOperation = type;
		// The multiplier ceiling is clamped to 1..10; a max of 1 means the multiplier never rises
		// above 1.
		this.max = Math.Max(1, Math.Min(10, max));
		timeOfLastOperation = DateTime.Now;
		timeOfLastMultiplierIncrement = DateTime.Now;
		multiplier = 1;
	}

	/// <summary>Contiunes accelerated scrolling if applicable.</summary>
	/// <param name="orientation">The orientation of the scroll bar.</param>
	/// <param name="type">The type of scroll event.</param>
	/// <returns><c>true</c> if accelerated scrolling is to continue; otherwise <c>false</c>.</returns>
	public bool Continue(Orientation orientation, ScrollEventType type)
	{
		var now = DateTime.Now;
		// Acceleration continues only for the same orientation and event type arriving within 250
		// ms of the previous one; any gap, direction change or different type ends it and the
		// caller is expected to start a new accelerator.
		if (this.orientation == orientation && lastOperation == type && now.Subtract(timeOfLastOperation).TotalMilliseconds <= 250d)
		{
			timeOfLastOperation = now;
			// The multiplier rises by one per elapsed interval, not per event; with a 500 ms
			// interval, repeated events 100 ms apart raise it once every 500 ms until it reaches
			// max.
			if (now.Subtract(timeOfLastMultiplierIncrement).TotalMilliseconds > (double)overcameRegularAcceleratorTimeToMilliseconds)
			{
				timeOfLastMultiplierIncrement = now;
				multiplier = Math.Min(max, multiplier + 1);
			}
			return true;
		}
		return false;
	}
}
