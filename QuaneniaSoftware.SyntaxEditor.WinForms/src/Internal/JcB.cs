/*
 * Exposes a range-based indicator collection for one tagger and tag type by forwarding each member
 * to the shared IIndicatorManager, with TTagger and TIndicatorTag as the type arguments. No state
 * is kept here beyond the manager reference. The Add and Toggle overloads without a tag build a
 * fresh TIndicatorTag through the new() constraint, then make the same manager call as the
 * overloads that take one.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal
{
	internal class JcB<TTagger, TIndicatorTag> : ITextRangeIndicatorManager<TTagger, TIndicatorTag>
		where TTagger : class, ICollectionTagger<TIndicatorTag>
		where TIndicatorTag : IIndicatorTag, new()
	{
		private IIndicatorManager manager;

		public int Count => manager.GetCount<TTagger, TIndicatorTag>();

		public TagVersionRange<TIndicatorTag> this[TIndicatorTag tag] => manager.GetInstance<TTagger, TIndicatorTag>(tag);

		internal IIndicatorManager tpo()
		{
			// Gives internal code the same manager instance this wrapper forwards to.
			return manager;
		}

		public JcB(IIndicatorManager indicatorManager)
		{
			// A null manager is rejected up front, since every member dereferences it.
			if (indicatorManager == null)
			{
				throw new ArgumentNullException();
			}
			manager = indicatorManager;
		}

		public TagVersionRange<TIndicatorTag> Add(TextSnapshotRange textRange)
		{
			// Each call builds its own tag in its default state; callers who need tag data, or who
			// want to find the entry later with Remove or the indexer, use the overload below.
			TIndicatorTag tag = new TIndicatorTag();
			return manager.Add<TTagger, TIndicatorTag>(textRange, tag);
		}

		public TagVersionRange<TIndicatorTag> Add(TextSnapshotRange textRange, TIndicatorTag tag)
		{
			return manager.Add<TTagger, TIndicatorTag>(textRange, tag);
		}

		public void Clear()
		{
			manager.Clear<TTagger, TIndicatorTag>();
		}

		public TagVersionRange<TIndicatorTag> FindNext(TextSnapshotOffset snapshotOffset, ITagSearchOptions<TIndicatorTag> options)
		{
			return manager.FindNext<TTagger, TIndicatorTag>(snapshotOffset, options);
		}

		public IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances()
		{
			return manager.GetInstances<TTagger, TIndicatorTag>();
		}

		public IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances(TextSnapshotRange range)
		{
			return manager.GetInstances<TTagger, TIndicatorTag>(range);
		}

		public bool Remove(TIndicatorTag indicatorInfo)
		{
			return manager.Remove<TTagger, TIndicatorTag>(indicatorInfo);
		}

		public int RemoveAll(Predicate<TagVersionRange<TIndicatorTag>> match)
		{
			return manager.RemoveAll<TTagger, TIndicatorTag>(match);
		}

		public TagVersionRange<TIndicatorTag> Toggle(TextSnapshotRange textRange)
		{
			TIndicatorTag tag = new TIndicatorTag();
			return manager.Toggle<TTagger, TIndicatorTag>(textRange, tag);
		}

		public TagVersionRange<TIndicatorTag> Toggle(TextSnapshotRange textRange, TIndicatorTag tag)
		{
			return manager.Toggle<TTagger, TIndicatorTag>(textRange, tag);
		}
	}
}
