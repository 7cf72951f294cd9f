/*
 * Exposes a single-instance indicator for one tagger and tag type on top of the shared
 * IIndicatorManager. SetInstance clears this pair's instances before adding, so through this path
 * the manager holds one range at a time. GetInstance reads back whichever instance it enumerates
 * first.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
using System;

namespace QuaneniaSoftware.Internal
{
	internal class Kca<TTagger, TIndicatorTag> : ISingleTextRangeIndicatorManager<TTagger, TIndicatorTag>
		where TTagger : class, ICollectionTagger<TIndicatorTag>
		where TIndicatorTag : IIndicatorTag, new()
	{
		private IIndicatorManager manager;

		public TagVersionRange<TIndicatorTag> this[TIndicatorTag tag] => manager.GetInstance<TTagger, TIndicatorTag>(tag);

		internal IIndicatorManager opQ()
		{
			return manager;
		}

		public Kca(IIndicatorManager indicatorManager)
		{
			if (indicatorManager == null)
			{
				throw new ArgumentNullException();
			}
			manager = indicatorManager;
		}

		public void Clear()
		{
			manager.Clear<TTagger, TIndicatorTag>();
		}

		public TagVersionRange<TIndicatorTag> GetInstance()
		{
			// Returns the first instance enumerated and stops; null means the manager listed none.
			foreach (TagVersionRange<TIndicatorTag> instance in manager.GetInstances<TTagger, TIndicatorTag>())
			{
				return instance;
			}
			return null;
		}

		public TagVersionRange<TIndicatorTag> SetInstance(TextSnapshotRange range)
		{
			TIndicatorTag tag = new TIndicatorTag();
			return SetInstance(range, tag);
		}

		public TagVersionRange<TIndicatorTag> SetInstance(TextSnapshotRange range, TIndicatorTag tag)
		{
			// Clearing first makes the new range replace the old one instead of sitting beside it.
			Clear();
			return manager.Add<TTagger, TIndicatorTag>(range, tag);
		}
	}
}
