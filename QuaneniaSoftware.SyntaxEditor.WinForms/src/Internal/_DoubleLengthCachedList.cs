using System;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a list of lines containing their longest line length.
	/// </summary>
	internal class _DoubleLengthCachedList
	{
		/// <summary>
		/// Represents a single item in the list.
		/// </summary>
		private class Item
		{
			private int length;
			private QuaneniaSoftware.Text.ITextSnapshotLine line;

			/// <summary>
			/// Creates a new instance of the class.
			/// </summary>
			/// <param name="snapshotLine">An <see cref="QuaneniaSoftware.Text.ITextSnapshotLine"/> instance.</param>
			/// <param name="length">An integer value.</param>
			public Item(QuaneniaSoftware.Text.ITextSnapshotLine snapshotLine, int length) {
				if (snapshotLine == null) throw new ArgumentNullException("snapshotLine");
				
				SnapshotLine = snapshotLine;
				Length = length;
			}
			/// <summary>
			/// Gets the length of the line.
			/// </summary>
			/// <value>An integer value.</value>
			public int Length {
				get {
					return length;
				}
				set {
					length = value;
				}
			}
			/// <summary>
			/// Gets or sets the snapshot line.
			/// </summary>
			/// <value>An <see cref="QuaneniaSoftware.Text.ITextSnapshotLine"/> instance.</value>
			public QuaneniaSoftware.Text.ITextSnapshotLine SnapshotLine {
				get {
					return line;
				}
				set {
					line = value;
				}
			}
		}

		/// <summary>
		/// Holds at most 20 entries; slots at or beyond length are stale and never read.
		/// </summary>
		private Item[] innerList;
		private int length = 0;
		/// <summary>
		/// int.MaxValue means the longest width is unknown and must be recomputed by LongestLength
		/// from the live entries.
		/// </summary>
		private int longestLength = int.MaxValue;

		/// <summary>
		/// Removes the value at the specified index without preserving order.
		/// </summary>
		/// <param name="index">The zero-based index of the value to remove.</param>
		private void RemoveAtUnordered(int index) {
			
			// Mark longest length as unknown so it's recalculated when the longest entry is removed
			if (innerList[index].Length == longestLength) {
				// Removing the entry that held the longest width leaves the true maximum unknown,
				// so the cache is invalidated rather than guessed.
				longestLength = int.MaxValue;
			}
			
			// Move the last entry into the removed slot
			if (index < length - 1) {
				// Order does not matter, so the last entry fills the gap in constant time; with
				// length 5 and index 1, slot 4 moves to slot 1.
				innerList[index] = innerList[length - 1];
			}
			length--;
		}

		/// <summary>
		/// Adds or updates a value in the list.
		/// </summary>
		/// <param name="viewLine">An <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine"/> instance.</param>
		private void AddOrUpdateValueInternal(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine viewLine) {
			System.Drawing.Size viewLineSize = viewLine.Size;
			int viewLineLength = viewLineSize.Width;
			
			// Check for new longest length
			if (viewLineLength > longestLength) {
				// While longestLength is the unknown marker, no width can exceed it, so this only
				// raises a known maximum.
				longestLength = viewLineLength;
			}
			
			QuaneniaSoftware.Text.TextSnapshotRange viewLineSnapshotRange = viewLine.SnapshotRange;

			// Attempt to find existing item
			QuaneniaSoftware.Text.ITextSnapshotLine snapshotLine = viewLineSnapshotRange.StartLine;
			for (int i = 0; i < length; i++) {
				Item item = innerList[i];
				// Lines are matched by start offset, so one line is stored at most once.
				if (item.SnapshotLine.StartOffset == snapshotLine.StartOffset) {
					// A line that held the maximum and got narrower may no longer be the widest,
					// so the maximum becomes unknown.
					if ((item.Length == longestLength) && (viewLineLength < longestLength)) {
						longestLength = int.MaxValue;
					}
					item.Length = viewLineLength;
					return;
				}
			}
			
			// 20 is the capacity of innerList; a full list only accepts a line wider than its
			// narrowest entry.
			if (length < 20) {
				// Add new item if room to grow
				innerList[length++] = new Item(snapshotLine, viewLineLength);
			}
			else {
				// Find smallest item
				int smallestIndex = int.MaxValue;
				int reuseIndex = 0;
				for (int i = 0; i < length; i++) {
					Item item = innerList[i];
					if (item.Length < smallestIndex) {
						reuseIndex = i;
						smallestIndex = item.Length;
					}
				}
			
				// A line no wider than the narrowest entry is dropped, so the list keeps the 20
				// widest lines seen; for example, with a narrowest width of 40, a width of 40 is
				// not stored.
				if (viewLineLength > smallestIndex) {
					innerList[reuseIndex] = new Item(snapshotLine, viewLineLength);
				}
			}
		}

		/// <summary>
		/// Clears the list.
		/// </summary>
		public void Clear() {
			length = 0;
			longestLength = int.MaxValue;
		}

		/// <summary>
		/// Gets the longest length of all lines in the list.
		/// </summary>
		/// <value>An integer representing the length of the longest item in the list.</value>
		public int LongestLength {
			get {
				// Recomputed lazily on first read after invalidation; with no entries the result
				// is 0.
				if (longestLength == int.MaxValue) {
					longestLength = 0;
					for (int i = 0; i < length; i++) {
						longestLength = System.Math.Max(longestLength, innerList[i].Length);
					}
				}
				return longestLength;
			}
		}

		/// <summary>
		/// Synchronizes the list to a new snapshot.
		/// </summary>
		/// <param name="oldSnapshot">The old <see cref="QuaneniaSoftware.Text.ITextSnapshot"/> to synchronize from.</param>
		/// <param name="newSnapshot">The new <see cref="QuaneniaSoftware.Text.ITextSnapshot"/> to synchronize to.</param>
		public void Synchronize(QuaneniaSoftware.Text.ITextSnapshot oldSnapshot, QuaneniaSoftware.Text.ITextSnapshot newSnapshot) {
			if (length > 0) {
				
				// Clear cache if text was renewed
				if (oldSnapshot.Document != newSnapshot.Document) {
					// Lines from another document cannot be translated, so all entries are
					// discarded.
					Clear();
					return;
				}
				
				// Synchronize start line in each item
				for (int i = 0; i < length; i++) {
					Item item = innerList[i];
					QuaneniaSoftware.Text.TextSnapshotRange oldLineRange = item.SnapshotLine.SnapshotRange;
					QuaneniaSoftware.Text.TextSnapshotRange newLineRange = oldLineRange.TranslateTo(newSnapshot, QuaneniaSoftware.Text.TextRangeTrackingModes.DeleteWhenZeroLength);
					if (newLineRange.IsDeleted) {
						RemoveAtUnordered(i);
						// RemoveAtUnordered moved the last entry into slot i, so i is checked
						// again.
						i--;
					}
					else {
						// Rebinds the entry to the line at its translated position so start offset
						// matching keeps working in the new snapshot.
						item.SnapshotLine = newLineRange.StartLine;
					}
				}
			}
		}

		/// <summary>
		/// Adds or updates a value in the list.
		/// </summary>
		/// <param name="viewLines">A strongly typed list of <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine"/> instances.</param>
		public void AddOrUpdateValues(System.Collections.Generic.IList<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine> viewLines) {
			if (viewLines != null) {
				for (int i = 0; i < viewLines.Count; i++) {
					AddOrUpdateValueInternal(viewLines[i]);
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="_DoubleLengthCachedList"/> class.
		/// </summary>
		public _DoubleLengthCachedList() {
			innerList = new Item[20];
			longestLength = int.MaxValue;
		}
	}
}
