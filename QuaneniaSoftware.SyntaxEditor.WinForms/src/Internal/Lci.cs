/*
 * Exposes a line-based indicator collection for one tagger and tag type by forwarding each member
 * to the shared IIndicatorManager, with TTagger and TIndicatorTag as the type arguments. Positions
 * are given as ITextSnapshotLine values rather than text ranges. Add and Toggle without a tag
 * create a fresh TIndicatorTag through the new() constraint, then make the same manager call as
 * the overloads that take one.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal
{
	internal class Lci<TTagger, TIndicatorTag> : ILineIndicatorManager<TTagger, TIndicatorTag>
		where TTagger : class, ICollectionTagger<TIndicatorTag>
		where TIndicatorTag : IIndicatorTag, new()
	{
		private IIndicatorManager manager;

		public int Count => manager.GetCount<TTagger, TIndicatorTag>();

		public TagVersionRange<TIndicatorTag> this[TIndicatorTag tag] => manager.GetInstance<TTagger, TIndicatorTag>(tag);

		internal IIndicatorManager Wp5()
		{
			// Gives internal code the same manager instance this wrapper forwards to.
			return manager;
		}

		public Lci(IIndicatorManager indicatorManager)
		{
			// A null manager is rejected up front, since every member dereferences it.
			if (indicatorManager == null)
			{
				throw new ArgumentNullException();
			}
			manager = indicatorManager;
		}

		public TagVersionRange<TIndicatorTag> Add(ITextSnapshotLine snapshotLine)
		{
			TIndicatorTag tag = new TIndicatorTag();
			return manager.Add<TTagger, TIndicatorTag>(snapshotLine, tag);
		}

		public TagVersionRange<TIndicatorTag> Add(ITextSnapshotLine snapshotLine, TIndicatorTag tag)
		{
			return manager.Add<TTagger, TIndicatorTag>(snapshotLine, tag);
		}

		public void Clear()
		{
			manager.Clear<TTagger, TIndicatorTag>();
		}

		public TagVersionRange<TIndicatorTag> FindNext(ITextSnapshotLine snapshotLine, ITagSearchOptions<TIndicatorTag> options)
		{
			// The search starts from a whole line rather than from an offset; the options and the
			// manager decide everything else.
			return manager.FindNext<TTagger, TIndicatorTag>(snapshotLine, options);
		}

		public IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances()
		{
			return manager.GetInstances<TTagger, TIndicatorTag>();
		}

		public IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances(ITextSnapshotLine snapshotLine)
		{
			return manager.GetInstances<TTagger, TIndicatorTag>(snapshotLine);
		}

		public bool Remove(TIndicatorTag indicatorInfo)
		{
			return manager.Remove<TTagger, TIndicatorTag>(indicatorInfo);
		}

		public int RemoveAll(Predicate<TagVersionRange<TIndicatorTag>> match)
		{
			return manager.RemoveAll<TTagger, TIndicatorTag>(match);
		}

		public TagVersionRange<TIndicatorTag> Toggle(ITextSnapshotLine snapshotLine)
		{
			// A default tag is built on each call; pass a tag to the overload below when it must
			// carry data or be matched later by Remove.
			TIndicatorTag tag = new TIndicatorTag();
			return manager.Toggle<TTagger, TIndicatorTag>(snapshotLine, tag);
		}

		public TagVersionRange<TIndicatorTag> Toggle(ITextSnapshotLine snapshotLine, TIndicatorTag tag)
		{
			return manager.Toggle<TTagger, TIndicatorTag>(snapshotLine, tag);
		}
	}
}
