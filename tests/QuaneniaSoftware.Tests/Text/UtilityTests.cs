/*
 * Tests of KeyedObservableCollection, which finds items by key, calls add and remove hooks with
 * indexes and refuses changes when read-only. Also tests OrderableHelper.Sort, which applies
 * Before and After orderings on top of a comparison.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Utility;
using Xunit;

namespace QuaneniaSoftware.Tests.Text
{
	public class UtilityTests
	{
		private class Item : IOrderable
		{
			public Item(string key, params Ordering[] orderings)
			{
				Key = key;
				Orderings = orderings;
			}

			public string Key { get; private set; }

			public IEnumerable<Ordering> Orderings { get; private set; }
		}

		private class Items : KeyedObservableCollection<Item>
		{
			public bool ReadOnly;
			public List<string> Log = new List<string>();

			public override bool IsReadOnly => ReadOnly;

			/// <summary>
			/// Logs key and index, for example "+a0" for adding "a" at index 0.
			/// </summary>
			protected override void OnItemAdded(int index, Item item) => Log.Add("+" + item.Key + index);

			protected override void OnItemRemoving(int index, Item item) => Log.Add("-" + item.Key + index);
		}

		[Fact]
		public void KeyedCollectionFindsByKeyAndTellsOfChanges()
		{
			var items = new Items { new Item("a"), new Item("b") };
			// Setting an index removes the old item and then adds the new one at the same index,
			// logged as "-b1" then "+c1".
			items[1] = new Item("c");
			Assert.True(items.Remove("a"));
			Assert.Same(items[0], items["c"]);
			// A key that is not present gives null rather than an exception.
			Assert.Null(items["a"]);
			Assert.Equal(new[] { "+a0", "+b1", "-b1", "+c1", "-a0" }, items.Log);

			// While IsReadOnly is true, Add and Clear throw InvalidOperationException.
			items.ReadOnly = true;
			Assert.Throws<InvalidOperationException>(() => items.Add(new Item("d")));
			Assert.Throws<InvalidOperationException>(() => items.Clear());
		}

		[Fact]
		public void OrderingsMoveItemsAfterComparisons()
		{
			Item first = new Item("first");
			Item second = new Item("second", new Ordering("first", OrderPlacement.Before));
			Item third = new Item("third", new Ordering("fourth", OrderPlacement.After));
			Item fourth = new Item("fourth");

			// The ordinal order is first, fourth, second, third. "second" must come before
			// "first", giving second, first, fourth, third, and "third" already follows "fourth".
			Item[] sorted = OrderableHelper.Sort(new[] { fourth, third, second, first }, (x, y) => string.CompareOrdinal(x.Key, y.Key), null);

			Assert.Equal(new[] { "second", "first", "fourth", "third" }, Array.ConvertAll(sorted, item => item.Key));
		}
	}
}
