/*
 * Keeps up to 20 text lines with their measured widths and reports the widest of them. UpdateLines
 * passes each view line to UpdateLine, which updates the entry whose line starts at the same
 * offset or adds a new one. When all 20 slots are full, a new line replaces the narrowest entry
 * only if it is wider. The value 0x7fffffff in maxWidth marks the maximum as stale, and
 * GetMaxWidth then recomputes it from the entries. UpdateSnapshot moves stored lines into a new
 * snapshot and drops deleted ones.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	internal class MaxLineWidthTracker
	{
		// Nested Types
		private class LineWidthEntry
		{
			// Fields
			private ITextSnapshotLine line;

			private int width;

			// Methods
			public LineWidthEntry(ITextSnapshotLine lineSS, int width)
			{
				if (lineSS == null)
				{
					throw new ArgumentNullException(EncodedStrings.Get(31922));
				}
				this.SetLine(lineSS);
				this.SetWidth(width);
			}

			// Properties
			public int GetWidth()
			{
				return this.width;
			}

			public void SetWidth(int value)
			{
				this.width = value;
			}

			public ITextSnapshotLine GetLine()
			{
				return this.line;
			}

			public void SetLine(ITextSnapshotLine value)
			{
				this.line = value;
			}
		}
		// Fields
		private int count;
		private int maxWidth;
		private LineWidthEntry[] entries;

		// Methods
		public MaxLineWidthTracker()
		{
			this.entries = new LineWidthEntry[20];
			// Start stale so the first GetMaxWidth call scans the entries, which gives 0 when
			// there are none.
			this.maxWidth = 0x7fffffff;
		}

		private void RemoveEntryAt(int index)
		{
			// Removing the widest entry leaves the true maximum unknown, so it is marked stale.
			if (this.entries[index].GetWidth() == this.maxWidth)
			{
				this.maxWidth = 0x7fffffff;
			}
			if (index < (this.count - 1))
			{
				// The last entry fills the hole, so entry order is not kept. UpdateSnapshot
				// therefore does not advance its index after a removal, so the moved entry is
				// checked too.
				this.entries[index] = this.entries[this.count - 1];
			}
			this.count--;
		}

		private void UpdateLine(ITextViewLine viewLine)
		{
			int width = viewLine.Size.Width;
			// While maxWidth is stale, nothing is wider than it, so it stays stale until
			// GetMaxWidth runs.
			if (width > this.maxWidth)
			{
				this.maxWidth = width;
			}
			TextSnapshotRange snapshotRange = viewLine.SnapshotRange;
			ITextSnapshotLine startLine = snapshotRange.StartLine;
			for (int i = 0; i < this.count; i++)
			{
				LineWidthEntry entry = this.entries[i];
				if (entry.GetLine().StartOffset == startLine.StartOffset)
				{
					// A shrinking widest line marks the maximum stale. For example, with widths
					// 300 and 200 and a max of 300, the 300 line becoming 150 makes the next
					// GetMaxWidth return 200.
					if ((entry.GetWidth() == this.maxWidth) && (width < this.maxWidth))
					{
						this.maxWidth = 0x7fffffff;
					}
					entry.SetWidth(width);
					return;
				}
			}
			if (this.count < 20)
			{
				this.entries[this.count++] = new LineWidthEntry(startLine, width);
			}
			else
			{
				int minWidth = 0x7fffffff;
				int minIndex = 0;
				for (int j = 0; j < this.count; j++)
				{
					LineWidthEntry candidate = this.entries[j];
					if (candidate.GetWidth() < minWidth)
					{
						minIndex = j;
						minWidth = candidate.GetWidth();
					}
				}
				// Equal widths do not replace: with a narrowest entry of 80, a width of 120 takes
				// its slot, but 80 is dropped.
				if (width > minWidth)
				{
					this.entries[minIndex] = new LineWidthEntry(startLine, width);
				}
			}
		}

		public int GetMaxWidth()
		{
			if (this.maxWidth == 0x7fffffff)
			{
				this.maxWidth = 0;
				for (int i = 0; i < this.count; i++)
				{
					this.maxWidth = Math.Max(this.maxWidth, this.entries[i].GetWidth());
				}
			}
			return this.maxWidth;
		}

		public void UpdateSnapshot(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
		{
			if (this.count > 0)
			{
				// Lines from another document cannot be translated, so the whole cache is
				// discarded.
				if (oldSnapshot.Document != newSnapshot.Document)
				{
					this.Clear();
					return;
				}
				int index = 0;
				while (index < this.count)
				{
					LineWidthEntry entry = this.entries[index];
					TextSnapshotRange range = entry.GetLine().SnapshotRange;
					TextSnapshotRange translatedRange = range.TranslateTo(newSnapshot, TextRangeTrackingModes.DeleteWhenZeroLength);
					if (translatedRange.IsDeleted)
					{
						this.RemoveEntryAt(index);
					}
					else
					{
						entry.SetLine(translatedRange.StartLine);
						index++;
					}
				}
			}
		}

		public void Clear()
		{
			this.count = 0;
			this.maxWidth = 0x7fffffff;
		}

		public void UpdateLines(IList<ITextViewLine> lines)
		{
			if (lines != null)
			{
				foreach (ITextViewLine line in lines)
				{
					this.UpdateLine(line);
				}
			}
		}
	}
}
