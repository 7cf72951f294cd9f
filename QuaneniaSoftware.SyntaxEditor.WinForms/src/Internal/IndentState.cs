using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Tracks the widths of the widest view lines and the maximum width among them.
	/// </summary>
	internal class IndentState
	{

		#region IndentInfo

		/// <summary>
		/// Represents the width recorded for a line.
		/// </summary>
		private class IndentInfo
		{

			private int indent;
			private ITextSnapshotLine line;

			#region Constructor

			/// <summary>
			/// Initializes a new instance of the class.
			/// </summary>
			/// <param name="line">The <see cref="ITextSnapshotLine"/> which specifies the line.</param>
			/// <param name="indent">The width of the line, in pixels.</param>
			public IndentInfo(ITextSnapshotLine line, int indent)
			{
				if (line == null)
					throw new ArgumentNullException(nameof(line));

				this.Line = line;
				this.Indent = indent;
			}

			#endregion

			#region Indent

			/// <summary>
			/// Gets or sets the width.
			/// </summary>
			/// <value>
			/// The width in pixels.
			/// </value>
			public int Indent
			{
				get { return indent; }
				set { indent = value; }
			}

			#endregion

			#region Line

			/// <summary>
			/// Gets or sets the line.
			/// </summary>
			/// <value>A <see cref="ITextSnapshotLine"/> that represents the line.</value>
			public ITextSnapshotLine Line
			{
				get { return line; }
				set { line = value; }
			}

			#endregion

		}
		#endregion

		#region Member Variables

		/// <summary>
		/// Holds up to 20 entries; only the first indentCount slots are live, and their order does
		/// not matter because removal moves the last entry into the gap.
		/// </summary>
		private IndentInfo[] indents;
		private int indentCount;
		private int maxIndent;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public IndentState()
		{
			indents = new IndentInfo[20];
			// Int32.MaxValue marks the maximum as unknown; MaximumIndent recomputes it on the next
			// read. Any line wider than the cached value still raises it, since every width is
			// below the marker.
			maxIndent = Int32.MaxValue;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Removes an entry at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		private void RemoveAt(int index)
		{
			// If the removed entry held the maximum, the cached value is invalidated, because
			// another entry may now be the widest.
			if (indents[index].Indent == maxIndent)
				maxIndent = Int32.MaxValue;

			// Swap-remove: the last live entry fills the hole, so removal costs no shifting.
			// Callers iterating forward will not visit the moved entry at this index.
			if (index < indentCount - 1)
				indents[index] = indents[indentCount - 1];

			indentCount--;
		}


		/// <summary>
		/// Records the width of a line.
		/// </summary>
		/// <param name="viewLine">The view line.</param>
		private void SetLineIndent(ITextViewLine viewLine)
		{
			ITextSnapshotLine line;

			int width = viewLine.Size.Width;
			// With the marker set, no width exceeds it, so the maximum stays unknown until it is
			// recomputed.
			if (width > maxIndent)
				maxIndent = width;

			line = viewLine.SnapshotRange.StartLine;

			for (int index0 = 0; index0 < indentCount; index0++) {
				IndentInfo info = indents[index0];
				// Lines are matched by start offset, so a line already tracked is updated in place
				// rather than added twice.
				if (info.Line.StartOffset == line.StartOffset) {
					// A line that held the maximum and got narrower may no longer be the widest,
					// so the cache is invalidated. A wider line was already handled above.
					if ((info.Indent == maxIndent) && (width < maxIndent))
						maxIndent = Int32.MaxValue;
					info.Indent = width;
					return;
				}
			}

			if (indentCount < 20) {
				indents[indentCount] = new IndentInfo(line, width);
				indentCount++;
				return;
			}

			// The array is full. The narrowest entry is replaced only when the new line is wider,
			// so the set keeps the widest lines seen. For example, with widths 300, 120 and 250
			// and a new width of 200, the 120 entry is replaced.
			int minIndent = Int32.MaxValue;
			int minIndex = 0;
			for (int index1 = 0; index1 < indentCount; index1++) {
				if (indents[index1].Indent < minIndent) {
					minIndex = index1;
					minIndent = indents[index1].Indent;
				}
			}

			if (width > minIndent)
				indents[minIndex] = new IndentInfo(line, width);
		}


		#endregion

		#region Internal Methods

		/// <summary>
		/// Clears all information that has been set.
		/// </summary>
		public void Clear()
		{
			// Old entries stay in the array but are ignored, because only the first indentCount
			// slots are read.
			indentCount = 0;
			maxIndent = Int32.MaxValue;
		}


		#endregion

		#region Properties

		/// <summary>
		/// Gets the maximum width of the tracked lines.
		/// </summary>
		/// <value>The maximum width.</value>
		public int MaximumIndent
		{
			get
			{
				// Lazy recompute. With no entries this yields 0, which then stays cached until an
				// invalidation occurs.
				if (maxIndent == Int32.MaxValue) {
					maxIndent = 0;
					for (int index = 0; index < indentCount; index++)
						maxIndent = Math.Max(maxIndent, indents[index].Indent);
				}

				return maxIndent;
			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Updates the information based on a <see cref="ITextSnapshot"/> change.
		/// </summary>
		/// <param name="oldSnapshot">The old snapshot.</param>
		/// <param name="newSnapshot">The new snapshot.</param>
		public void Update(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
		{
			if (indentCount <= 0)
				return;

			// Ranges cannot be translated across documents, so all tracking is dropped.
			if (oldSnapshot.Document != newSnapshot.Document) {
				this.Clear();
				return;
			}

			for (int index = 0; index < indentCount; index++) {
				IndentInfo info = indents[index];
				// DeleteWhenZeroLength marks a line as deleted once the edit removes all of its
				// text, so that entry is dropped.
				TextSnapshotRange range = info.Line.SnapshotRange.TranslateTo(newSnapshot, TextRangeTrackingModes.DeleteWhenZeroLength);

				// RemoveAt moves the last entry into this slot, so the index is stepped back to
				// translate that moved entry in this pass.
				if (range.IsDeleted) {
					RemoveAt(index);
					index--;
				} else
					info.Line = range.StartLine;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Updates the information in the state with view lines.
		/// </summary>
		/// <param name="lines">The lines.</param>
		public void Update(IList<ITextViewLine> lines)
		{
			if (lines != null) {
				foreach (ITextViewLine viewLine in lines)
					SetLineIndent(viewLine);
			}
		}

		#endregion

	}

}
