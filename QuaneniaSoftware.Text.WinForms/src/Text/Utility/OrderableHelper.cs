using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Sorts objects by the <see cref="Ordering"/> values of those that are <see cref="IOrderable"/>.
	/// </summary>
	public static class OrderableHelper
	{
		/// <summary>
		/// Returns the items sorted so that each one follows its orderings; otherwise their order is kept.
		/// </summary>
		public static T[] Sort<T>(IEnumerable<T> items)
		{
			return Sort(items, null, null);
		}

		/// <summary>
		/// Returns the items stably sorted by the first comparison, then by the second, then moved so that each one
		/// follows its orderings.
		/// </summary>
		/// <param name="items">The items.</param>
		/// <param name="comparison">The first comparison, or <c>null</c>.</param>
		/// <param name="secondComparison">The comparison of items the first finds equal, or <c>null</c>.</param>
		public static T[] Sort<T>(IEnumerable<T> items, Comparison<T> comparison, Comparison<T> secondComparison)
		{
			if (items == null)
				throw new ArgumentNullException(nameof(items));
			List<T> list = items.ToList();
			if (comparison != null || secondComparison != null)
			{
				// A stable sort keeps the given order of items that compare equal.
				list = list.Select((item, index) => new KeyValuePair<int, T>(index, item)).OrderBy(pair => pair, Comparer<KeyValuePair<int, T>>.Create((left, right) =>
				{
					int result = comparison != null ? comparison(left.Value, right.Value) : 0;
					if (result == 0 && secondComparison != null)
						result = secondComparison(left.Value, right.Value);
					return result != 0 ? result : left.Key.CompareTo(right.Key);
				})).Select(pair => pair.Value).ToList();
			}
			// Each pass moves an item that is on the wrong side of the item its ordering names; the passes stop when
			// nothing moves, or after as many passes as there are items when orderings contradict each other.
			for (int pass = 0; pass <= list.Count; pass++)
			{
				bool moved = false;
				for (int index = 0; index < list.Count; index++)
				{
					IOrderable orderable = list[index] as IOrderable;
					if (orderable == null || orderable.Orderings == null)
						continue;
					foreach (Ordering ordering in orderable.Orderings)
					{
						int other = list.FindIndex(item => item is IKeyedObject && ((IKeyedObject)item).Key == ordering.Key);
						if (other == -1 || other == index)
							continue;
						if ((ordering.Placement == OrderPlacement.Before && index > other) || (ordering.Placement == OrderPlacement.After && index < other))
						{
							T item = list[index];
							list.RemoveAt(index);
							// Before: the item came after the other, which keeps its index. After: the other moved back one.
							list.Insert(other, item);
							moved = true;
							break;
						}
					}
				}
				if (!moved)
					break;
			}
			return list.ToArray();
		}
	}
}
