/*
 * Turns a run of closely spaced scroll events of one orientation and type into a rising level,
 * which GetInterval reports. Each StartScroll call that arrives within 250 ms of the last accepted
 * one keeps the run going, and each tier period that passes raises the level by one, up to a cap.
 */
namespace QuaneniaSoftware.Internal
{
    using System;
    using System.Windows.Forms;

    internal class ControlScrollBeginEndAccelerator
    {
        private Nullable<ScrollEventType> __Type;
        private int __Level;
        private int __TimeMillisecondsTiersFastest;
        private int __LevelMaximum;
        private DateTime __TimeStampLast;
        private DateTime __TimeStampFirst;
        private Orientation __Orientation;
        internal static ControlScrollBeginEndAccelerator __Global;

        public ControlScrollBeginEndAccelerator(Orientation orientation, ScrollEventType type, int tierMilliseconds, int levelMaximum)
        {
            __Orientation = orientation;
            // The tier period is clamped to 250–10000 ms, so 100 becomes 250.
            __TimeMillisecondsTiersFastest = Math.Max(250, Math.Min(10000, tierMilliseconds));
            // The level cap is clamped to 1–10.
            __LevelMaximum = Math.Max(1, Math.Min(10, levelMaximum));
            __TimeStampLast = DateTime.Now;
            __Type = type;
            __TimeStampFirst = DateTime.Now;
            __Level = 1;
        }
        public int GetInterval()
        {
            return __Level;
        }
        public bool StartScroll(Orientation orientation, ScrollEventType type)
        {
            TimeSpan elapsed;
            DateTime now;
            now = DateTime.Now;
            if (__Orientation != orientation)
            {
                return false;
            }
            ScrollEventType? currentType = __Type;
            if (!(currentType.GetValueOrDefault() == type & currentType.HasValue))
            {
                return false;
            }
            elapsed = now.Subtract(__TimeStampLast);
            // A gap over 250 ms rejects the call without updating __TimeStampLast, so every later
            // call is rejected too.
            if (!(elapsed.TotalMilliseconds <= 250.0))
            {
                return false;
            }
            __TimeStampLast = now;
            elapsed = now.Subtract(__TimeStampFirst);
            // With a 500 ms tier and calls every 200 ms, the call at 600 ms raises the level to 2
            // and restarts the tier from there.
            if (elapsed.TotalMilliseconds > __TimeMillisecondsTiersFastest)
            {
                __TimeStampFirst = now;
                __Level = Math.Min(__LevelMaximum, __Level + 1);
            }
            return true;
        }
        internal static bool IsInstanceNull()
        {
            return __Global == null;
        }
        internal static ControlScrollBeginEndAccelerator GetInstance()
        {
            return __Global;
        }
    }
}
