using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a helper for managing scrolling.
/// </summary>
internal class ScrollHelper
{
    private Nullable< ScrollEventType > _lastScrollEventType;
    private int _scrollAdditionalMultiplier = 1;
    private int _scrollEventMinimumDelay;
    private int _scrollEventSpeedupMaxMultiplier;
    private DateTime _timeSinceLastScroll;
    private DateTime _timeSinceLastSpeedupReset;
    private Orientation _trackedOrientation;

    /// <summary>
    /// Initializes a new instance of the <see cref="ScrollHelper"/> class.
    /// </summary>
    /// <param name="orientation">The <see cref="Orientation"/> being scrolled.</param>
    /// <param name="scrollEventType">The <see cref="ScrollEventType"/> being used for the scrolling.</param>
    /// <param name="scrollEventMinimumDelay">The duration, in milliseconds, before the scrolling speeds up.</param>
    /// <param name="scrollEventSpeedupMaxMultiplier">The maximum speed scrolling can be sped up on subsequent events.</param>
    public ScrollHelper(
        Orientation orientation,
        ScrollEventType scrollEventType,
        int scrollEventMinimumDelay,
        int scrollEventSpeedupMaxMultiplier)
    {
        _trackedOrientation = orientation;
        // Only this type is compared against later events, because nothing here ever changes it
        // after construction.
        _lastScrollEventType = scrollEventType;
        // Clamped to 250–10000 ms, so 100 becomes 250 and 20000 becomes 10000.
        _scrollEventMinimumDelay = Math.Max(250, Math.Min(10000, scrollEventMinimumDelay));
        _scrollEventSpeedupMaxMultiplier = Math.Max(1, Math.Min(10, scrollEventSpeedupMaxMultiplier));
        // Both timers start now, so the first speedup needs a full delay measured from
        // construction.
        _timeSinceLastSpeedupReset = _timeSinceLastScroll = DateTime.Now;
    }

    /// <summary>
    /// Gets the current scrolling multiplier value.
    /// </summary>
    /// <remarks>
    /// This value increases each time the user has scrolled consistently for longer than the minimum delay,
    /// up to the maximum multiplier.
    /// </remarks>
    public int ScrollMultiplier => _scrollAdditionalMultiplier;

    /// <summary>
    /// Handles a scroll event.
    /// </summary>
    /// <param name="orientation">The <see cref="Orientation"/> being scrolled.</param>
    /// <param name="scrollEventType">The <see cref="ScrollEventType"/> being handled.</param>
    /// <returns>
    /// <c>true</c> if the scroll event continues the tracked scrolling; otherwise, <c>false</c>.
    /// </returns>
    public bool HandleScroll(Orientation orientation, ScrollEventType scrollEventType)
    {
        var now = DateTime.Now;

        // Verify the orientation hasn't changed
        if (orientation != _trackedOrientation)
        {
            return false;
        }

        // Did we pause longer than allowed delay of consistent scrolling?
        if (_lastScrollEventType == scrollEventType)
        {
            TimeSpan span = now.Subtract(_timeSinceLastScroll);
            // This 250 ms gap limit is fixed and does not depend on the configured delay.
            if (span.TotalMilliseconds <= 250)
            {
                _timeSinceLastScroll = now;

                // Accelerate
                if (now.Subtract(_timeSinceLastSpeedupReset).TotalMilliseconds > _scrollEventMinimumDelay)
                {
                    // Raises by one step at most once per delay, capped at the maximum. With a 500
                    // ms delay and a maximum of 3, the value is 2 after about 500 ms and 3 after
                    // about 1000 ms.
                    _scrollAdditionalMultiplier = Math.Min(_scrollEventSpeedupMaxMultiplier, _scrollAdditionalMultiplier + 1);
                    _timeSinceLastSpeedupReset = now;
                }

                return true;
            }
        }

        return false;
    }
}
