/*
 * Keeps a set of StateFlags bits in one field: IsSet is true only when every bit of the given mask
 * is on, and Set turns all those bits on or off together.
 */
namespace QuaneniaSoftware.Internal;

#pragma warning disable

internal partial class CollapsedRegionManager
{
    private class StateFlagStore
    {
        private StateFlags flags;

        internal bool IsSet(StateFlags flag)
        {
            return (flags & flag) == flag;
        }

        internal void Set(StateFlags flag, bool value)
        {
            if (value)
            {
                flags |= flag;
            }
            else
            {
                flags &= ~flag;
            }
        }
    }
}
#pragma warning restore
