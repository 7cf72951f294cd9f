/*
 * Remembers the widths of at most 20 of the widest lines it has been shown and reports the largest
 * of them. Track updates an existing entry matched by line start offset, appends while there is
 * room, or replaces the narrowest entry when a wider line arrives. The cached maximum uses
 * int.MaxValue to mean it must be recomputed, which MaxWidth does lazily from the entries.
 * UpdateSnapshot keeps the entries following their lines across edits, dropping deleted lines and
 * resetting when the document itself changes.
 */
using System;
using System.Collections.Generic;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	internal class MaxLineWidthTracker
	{
		private class LineWidthEntry
		{
			public LineWidthEntry(ITextSnapshotLine line, int width)
			{
				if (line == null)
				{
					throw new ArgumentNullException(EncodedStrings.Get(32146));
				}
				this.Line = line;
				this.Width = width;
			}

			public int Width { get; set; }

			public ITextSnapshotLine Line { get; set; }
		}

		private MaxLineWidthTracker.LineWidthEntry[] entries;

		private int count;

		private int maxWidth;

		/// <summary>
		/// Moves the last entry into the freed slot, so entry order is not kept. If the removed
		/// entry held the maximum, the cached maximum is marked for recomputation.
		/// </summary>
		private void RemoveAt(int index)
		{
			if (this.entries[index].Width == this.maxWidth)
			{
				this.maxWidth = int.MaxValue;
			}
			if (index < this.count - 1)
			{
				this.entries[index] = this.entries[this.count - 1];
			}
			this.count--;
		}

		private void Track(ITextViewLine viewLine)
		{
			int width = viewLine.Size.Width;
			if (width > this.maxWidth)
			{
				this.maxWidth = width;
			}
			ITextSnapshotLine snapshotLine = viewLine.SnapshotRange.StartLine;
			for (int i = 0; i < this.count; i++)
			{
				MaxLineWidthTracker.LineWidthEntry entry = this.entries[i];
				// A line that shrinks below the current maximum it held marks the cache stale; for
				// example, with a maximum of 300, this line going to 250 forces a rescan.
				if (entry.Line.StartOffset == snapshotLine.StartOffset)
				{
					if (entry.Width == this.maxWidth && width < this.maxWidth)
					{
						this.maxWidth = int.MaxValue;
					}
					entry.Width = width;
					return;
				}
			}
			if (this.count < 20)
			{
				this.entries[this.count++] = new MaxLineWidthTracker.LineWidthEntry(snapshotLine, width);
				return;
			}
			// When all 20 slots are full, the narrowest entry is replaced only if the new width is
			// strictly larger, so ties keep the old entry.
			int minWidth = int.MaxValue;
			int minIndex = 0;
			for (int i = 0; i < this.count; i++)
			{
				int entryWidth = this.entries[i].Width;
				if (entryWidth < minWidth)
				{
					minIndex = i;
					minWidth = entryWidth;
				}
			}
			if (width > minWidth)
			{
				this.entries[minIndex] = new MaxLineWidthTracker.LineWidthEntry(snapshotLine, width);
			}
		}

		public void Reset()
		{
			this.count = 0;
			this.maxWidth = int.MaxValue;
		}

		public int MaxWidth
		{
			get
			{
				// A stale maximum is rebuilt from the entries, and an empty tracker yields 0.
				if (this.maxWidth == int.MaxValue)
				{
					this.maxWidth = 0;
					for (int i = 0; i < this.count; i++)
					{
						this.maxWidth = Math.Max(this.maxWidth, this.entries[i].Width);
					}
				}
				return this.maxWidth;
			}
		}

		public void UpdateSnapshot(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
		{
			if (this.count > 0)
			{
				if (oldSnapshot.Document != newSnapshot.Document)
				{
					this.Reset();
					return;
				}
				for (int i = 0; i < this.count; i++)
				{
					MaxLineWidthTracker.LineWidthEntry entry = this.entries[i];
					TextSnapshotRange textSnapshotRange = entry.Line.SnapshotRange.TranslateTo(newSnapshot, TextRangeTrackingModes.DeleteWhenZeroLength);
					if (textSnapshotRange.IsDeleted)
					{
						this.RemoveAt(i);
						// Steps back because RemoveAt moved the last entry into slot i, and that
						// entry still needs translating.
						i--;
					}
					else
					{
						entry.Line = textSnapshotRange.StartLine;
					}
				}
			}
		}

		public void TrackLines(IList<ITextViewLine> viewLines)
		{
			if (viewLines != null)
			{
				foreach (ITextViewLine viewLine in viewLines)
				{
					this.Track(viewLine);
				}
			}
		}

		public MaxLineWidthTracker()
		{
			this.entries = new MaxLineWidthTracker.LineWidthEntry[20];
			this.maxWidth = int.MaxValue;
		}
	}
}
