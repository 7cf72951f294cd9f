/*
 * Stores StateFlags bits in one field; a flag reads as set only when all its bits are on, and
 * SetFlag turns them on or off.
 */
namespace QuaneniaSoftware.Internal
{
	internal partial class CollapsedRegionManager
	{
		private class StateStore
		{
			private StateFlags flags;

			internal bool GetFlag(StateFlags flag)
			{
				return (flags & flag) == flag;
			}

			internal void SetFlag(StateFlags flag, bool value)
			{
				if (value)
				{
					flags |= flag;
					return;
				}
				flags &= ~flag;
			}
		}
	}
}
