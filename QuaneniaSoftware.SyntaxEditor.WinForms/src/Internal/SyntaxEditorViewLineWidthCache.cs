/*
 * Keeps the widths of up to 20 of the widest view lines seen, each keyed by the start offset of
 * the snapshot line it begins on, so the widest width can be read without measuring every line.
 * Update records view line widths, Translate moves the stored lines to a new snapshot and drops
 * lines the edit deleted, and Clear empties the cache. The widest width is held in maximumWidth,
 * where int.MaxValue means it is stale and must be recomputed from the entries on the next read of
 * MaximumWidth.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal
{
	internal class SyntaxEditorViewLineWidthCache
	{
		/// <summary>
		/// Only the first count slots are live; removal moves the last live entry into the gap, so
		/// order is not kept.
		/// </summary>
		private SyntaxEditorViewLineWidthCache.Entry[] entries;
		private int count;
		/// <summary>
		/// While this holds int.MaxValue, no width compared in Update can exceed it, so it stays
		/// stale until MaximumWidth rescans.
		/// </summary>
		private int maximumWidth;

		internal static SyntaxEditorViewLineWidthCache instance;

		public SyntaxEditorViewLineWidthCache()
		{
			RuntimeInitializer.Initialize();
			this.entries = new SyntaxEditorViewLineWidthCache.Entry[20];
			this.maximumWidth = 2147483647;
		}

		private void RemoveAt(int index)
		{
			if (this.entries[index].ViewLineWidth == this.maximumWidth)
			{
				this.maximumWidth = 2147483647;
			}
			if (index < this.count - 1)
			{
				this.entries[index] = this.entries[this.count - 1];
			}
			this.count--;
		}

		private void Update(ITextViewLine viewLine)
		{
			Size size = viewLine.Size;
			int width = size.Width;
			if (width > this.maximumWidth)
			{
				this.maximumWidth = width;
			}
			TextSnapshotRange textSnapshotRange = viewLine.SnapshotRange;
			ITextSnapshotLine startLine = textSnapshotRange.StartLine;
			int index = 0;
			while (index < this.count)
			{
				SyntaxEditorViewLineWidthCache.Entry entry = this.entries[index];
				if (entry.Line.StartOffset == startLine.StartOffset)
				{
					// A line that held the maximum and has shrunk may no longer be the widest, so
					// the maximum is marked stale rather than guessed.
					if (entry.ViewLineWidth == this.maximumWidth && width < this.maximumWidth)
					{
						this.maximumWidth = 2147483647;
					}
					// Entry is a class, so setting the local changes the stored entry; the new
					// width replaces the old one even when it is smaller.
					entry.ViewLineWidth = width;
					return;
				}
				index++;
			}
			if (this.count < 20)
			{
				this.entries[this.count++] = new SyntaxEditorViewLineWidthCache.Entry(startLine, width);
				return;
			}
			// Once all 20 slots are full, the narrowest entry found is evicted, but only for a
			// wider line, so the cache keeps the widest lines it has seen.
			int minimumWidth = 2147483647;
			int minimumIndex = 0;
			index = 1;
			while (index < this.count)
			{
				SyntaxEditorViewLineWidthCache.Entry entry = this.entries[index];
				if (entry.ViewLineWidth < minimumWidth)
				{
					minimumIndex = index;
					minimumWidth = entry.ViewLineWidth;
				}
				index++;
			}
			if (width > minimumWidth)
			{
				this.entries[minimumIndex] = new SyntaxEditorViewLineWidthCache.Entry(startLine, width);
			}
		}

		/// <summary>Removes all items from the cache.</summary>
		public void Clear()
		{
			this.count = 0;
			this.maximumWidth = 2147483647;
		}

		public int MaximumWidth
		{
			get
			{
				// Example: if the value is stale and widths 120, 300 and 80 are stored, the scan
				// gives 300, which is kept until an update or removal marks it stale again; with
				// no entries the result is 0.
				if (this.maximumWidth == 2147483647)
				{
					this.maximumWidth = 0;
					for (int i = 0; i < this.count; i++)
					{
						this.maximumWidth = Math.Max(this.maximumWidth, this.entries[i].ViewLineWidth);
					}
				}
				return this.maximumWidth;
			}
		}

		public void Translate(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
		{
			if (this.count <= 0)
			{
				return;
			}
			// Entries from another document cannot be translated, so the whole cache is dropped.
			if (oldSnapshot.Document != newSnapshot.Document)
			{
				this.Clear();
				return;
			}
			for (int i = 0; i < this.count; i++)
			{
				SyntaxEditorViewLineWidthCache.Entry entry = this.entries[i];
				TextSnapshotRange textSnapshotRange = entry.Line.SnapshotRange;
				TextSnapshotRange textSnapshotRange2 = textSnapshotRange.TranslateTo(newSnapshot, TextRangeTrackingModes.LineBased);
				if (textSnapshotRange2.IsDeleted)
				{
					this.RemoveAt(i);
					// RemoveAt moved the last entry into slot i, so i is visited again to check
					// that entry.
					i--;
				}
				else
				{
					entry.Line = textSnapshotRange2.StartLine;
				}
			}
		}

		public void Update(IList<ITextViewLine> viewLines)
		{
			if (viewLines != null)
			{
				foreach (ITextViewLine viewLine in viewLines)
				{
					this.Update(viewLine);
				}
			}
		}

		internal static bool IsInstanceNull()
		{
			return SyntaxEditorViewLineWidthCache.instance == null;
		}

		internal static SyntaxEditorViewLineWidthCache GetInstance()
		{
			return SyntaxEditorViewLineWidthCache.instance;
		}

		private class Entry
		{
			private int viewLineWidth;
			private ITextSnapshotLine line;

			private static SyntaxEditorViewLineWidthCache.Entry instance;

			public Entry(ITextSnapshotLine line, int viewLineWidth)
			{
				RuntimeInitializer.Initialize();
				if (line == null)
				{
					throw new ArgumentNullException(EncodedStrings.Get(32146));
				}
				this.Line = line;
				this.ViewLineWidth = viewLineWidth;
			}

			public int ViewLineWidth
			{
				get
				{
					return this.viewLineWidth;
				}
				set
				{
					this.viewLineWidth = value;
				}
			}

			public ITextSnapshotLine Line
			{
				get
				{
					return this.line;
				}
				set
				{
					this.line = value;
				}
			}

			internal static bool IsInstanceNull()
			{
				return SyntaxEditorViewLineWidthCache.Entry.instance == null;
			}

			internal static SyntaxEditorViewLineWidthCache.Entry GetInstance()
			{
				return SyntaxEditorViewLineWidthCache.Entry.instance;
			}
		}
	}
}
