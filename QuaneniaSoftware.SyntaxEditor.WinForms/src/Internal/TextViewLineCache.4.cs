using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

#pragma warning disable 1591

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides a cache of recently measured text view lines.
	/// </summary>
	internal class TextViewLineCache
	{
		/// <summary>
		/// Provides information about a cached view line.
		/// </summary>
		private class CachedViewLineInfo
		{
			private int pixelWidth;
			private QuaneniaSoftware.Text.ITextSnapshotLine snapshotLine;

			public CachedViewLineInfo(QuaneniaSoftware.Text.ITextSnapshotLine snapshotLine, int pixelWidth)
			{
				if (snapshotLine == null)
				{
					throw new ArgumentNullException("snapshotLine");
				}

				this.SnapshotLine = snapshotLine;
				this.PixelWidth = pixelWidth;
			}

			public int PixelWidth {
				get	{
					return this.pixelWidth;
				}
				set	{
					this.pixelWidth = value;
				}
			}

			public QuaneniaSoftware.Text.ITextSnapshotLine SnapshotLine {
				get	{
					return this.snapshotLine;
				}
				set {
					this.snapshotLine = value;
				}
			}
		}

		/// <summary>
		/// Fixed capacity of 20 entries, allocated in the constructor and never grown; only the
		/// first count slots are live.
		/// </summary>
		private CachedViewLineInfo[] cachedLines = null;
		private int count = 0;
		/// <summary>
		/// int.MaxValue is a sentinel meaning the maximum is stale and must be recomputed from the
		/// live entries on the next GetMaxPixelWidth call.
		/// </summary>
		private int maxPixelWidth = int.MaxValue;

		private void RemoveAt(int index)
		{
			// Removing the entry that held the maximum invalidates it, since another entry may be
			// narrower.
			if (cachedLines[index].PixelWidth == maxPixelWidth)
			{
				maxPixelWidth = int.MaxValue;
			}
			if (index < count - 1)
			{
				// Order is not preserved: the last live entry is moved into the hole, so callers
				// iterating by index must revisit the same index.
				cachedLines[index] = cachedLines[count - 1];
			}
			count--;
		}

		private void UpdateLine(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine viewLine)
		{
			QuaneniaSoftware.Text.ITextSnapshotLine snapshotLine = viewLine.SnapshotRange.StartLine;
			System.Drawing.Size localSize = viewLine.Size;
			int pixelWidth = localSize.Width;

			// Update cache
			if (pixelWidth > this.maxPixelWidth)
				this.maxPixelWidth = pixelWidth;
			// Lines are matched by start offset, so a remeasured line replaces its cached width
			// rather than adding a duplicate.
			for (int i = 0; i < this.count; i++)
			{
				CachedViewLineInfo nextCachedViewLineInfoLocal = this.cachedLines[i];
				if (nextCachedViewLineInfoLocal.SnapshotLine.StartOffset == snapshotLine.StartOffset)
				{
					// A line that held the maximum and shrank invalidates the cached maximum;
					// growth was already folded in above.
					if ((nextCachedViewLineInfoLocal.PixelWidth == this.maxPixelWidth) && (pixelWidth < this.maxPixelWidth))
					{
						this.maxPixelWidth = int.MaxValue;
					}
					nextCachedViewLineInfoLocal.PixelWidth = pixelWidth;
					return;
				}
			}
			if (this.count < 20)
			{
				this.cachedLines[this.count] = new CachedViewLineInfo(snapshotLine, pixelWidth);
				this.count++;
				return;
			}
			// When full, the narrowest entry is evicted only if the new line is wider, so the
			// cache keeps the 20 widest lines seen. Example: smallest cached width 300, new line
			// 280 is dropped, new line 310 replaces it.
			int smallestIndex = 0;
			int smallestWidth = this.cachedLines[0].PixelWidth;
			for (int i = 1; i < this.count; i++)
			{
				CachedViewLineInfo nextCachedViewLineInfoLocal = this.cachedLines[i];
				if (nextCachedViewLineInfoLocal.PixelWidth < smallestWidth)
				{
					smallestIndex = i;
					smallestWidth = nextCachedViewLineInfoLocal.PixelWidth;
				}
			}

			if (pixelWidth <= smallestWidth)
				return;

			// The maximum needs no update here: the evicted entry was the narrowest, and a wider
			// new line was already folded into the maximum above.
			this.cachedLines[smallestIndex] = new CachedViewLineInfo(snapshotLine, pixelWidth);
		}

		/// <summary>
		/// Clears the cache.
		/// </summary>
		public void Clear()
		{
			this.count = 0;
			this.maxPixelWidth = int.MaxValue;
		}

		/// <summary>
		/// Gets the maximum pixel width of all lines in the cache.
		/// </summary>
		/// <value>The maximum pixel width of all lines in the cache.</value>
		public int GetMaxPixelWidth()
		{
			if (this.maxPixelWidth == int.MaxValue)
			{
				// Recalculate
				this.maxPixelWidth = 0;
				// Recomputes over live entries only; with an empty cache the result is 0.
				for (int i = 0; i < this.count; i++)
					this.maxPixelWidth = Math.Max(this.maxPixelWidth, this.cachedLines[i].PixelWidth);
			}
			return this.maxPixelWidth;
		}

		/// <summary>
		/// Updates the cache from the given older snapshot to the new snapshot.
		/// </summary>
		/// <param name="oldSnapshot">The old <see cref="ITextSnapshot"/>.</param>
		/// <param name="newSnapshot">The new <see cref="ITextSnapshot"/>.</param>
		public void TranslateTo(QuaneniaSoftware.Text.ITextSnapshot oldSnapshot, QuaneniaSoftware.Text.ITextSnapshot newSnapshot)
		{
			if (this.count <= 0)
				return;
			// Snapshots of different documents cannot be translated, so the whole cache is
			// dropped.
			if (oldSnapshot.Document != newSnapshot.Document)
			{
				this.Clear();
				return;
			}

			// Update cache
			for (int i = 0; i < this.count; i++)
			{
				CachedViewLineInfo nextCachedViewLineInfoLocal = this.cachedLines[i];
				QuaneniaSoftware.Text.TextSnapshotRange snapshotRange = nextCachedViewLineInfoLocal.SnapshotLine.SnapshotRange;
				// Lines whose range collapses to zero length through deletion are reported as
				// deleted and dropped instead of being mapped elsewhere.
				QuaneniaSoftware.Text.TextSnapshotRange translatedRange = snapshotRange.TranslateTo(newSnapshot, QuaneniaSoftware.Text.TextRangeTrackingModes.DeleteWhenZeroLength);
				if (!translatedRange.IsDeleted)
				{
					// Adjust the snapshot line to the new snapshot and move on
					nextCachedViewLineInfoLocal.SnapshotLine = translatedRange.StartLine;
				}
				else
				{
					// Remove from cache and decrement the index to force processing of the remaining lines that have been "shifted forward"
					this.RemoveAt(i);
					// RemoveAt moved the last entry into slot i, so the same index must be checked
					// again.
					i--;
				}
			}
		}

		/// <summary>
		/// Updates the cache with the given set of <see cref="ITextViewLine"/> instances.
		/// </summary>
		/// <param name="textViewLines">A set of <see cref="ITextViewLine"/> instances.</param>
		public void Update(System.Collections.Generic.IList < QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine > textViewLines)
		{
			if (textViewLines != null)
			{
				foreach (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine nextTextViewLine in textViewLines)
				{
					this.UpdateLine(nextTextViewLine);
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextViewLineCache"/> class.
		/// </summary>
		public TextViewLineCache()
		{
			// Setup the cache storage
			cachedLines = new CachedViewLineInfo[20];
			maxPixelWidth = int.MaxValue;
		}
	}
}
