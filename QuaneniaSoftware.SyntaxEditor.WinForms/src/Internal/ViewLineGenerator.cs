using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Creates the view lines of formatted ranges and keeps them, so that a layout pass reuses the lines it already has.
	/// </summary>
	internal class ViewLineGenerator
	{
		private readonly List<ViewLine> viewLines = new List<ViewLine>();

		/// <summary>
		/// Forgets every view line.
		/// </summary>
		public void Clear()
		{
			viewLines.Clear();
		}

		/// <summary>
		/// Creates a view line for each line of a formatted range and keeps them, in place of the lines that the range covers.
		/// </summary>
		/// <param name="textView">The view that shows the lines.</param>
		/// <param name="snapshotRange">The formatted range.</param>
		/// <param name="textFormatter">The formatted text of the range.</param>
		/// <returns>The view lines, top to bottom.</returns>
		public IEnumerable<ViewLine> GenerateViewLines(TextView textView, TextSnapshotRange snapshotRange, VisibleTextFormatter textFormatter)
		{
			viewLines.RemoveAll(line => (line.StartOffset < snapshotRange.EndOffset || (snapshotRange.IsZeroLength && line.StartOffset == snapshotRange.StartOffset)) && (line.EndOffsetIncludingLineTerminator > snapshotRange.StartOffset || line.StartOffset == snapshotRange.StartOffset));
			var generated = new List<ViewLine>(textFormatter.Lines.Count);
			for (int index = 0; index < textFormatter.Lines.Count; index++)
				generated.Add(new ViewLine(textView, textFormatter, index));
			viewLines.AddRange(generated);
			viewLines.Sort((x, y) => (x.StartOffset != y.StartOffset) ? x.StartOffset.CompareTo(y.StartOffset) : x.WordWrapIndex.CompareTo(y.WordWrapIndex));
			return generated;
		}

		/// <summary>
		/// Called when text changed in a range: the lines that the range touches are dropped.
		/// </summary>
		/// <param name="textRange">The changed range.</param>
		public void OnTextChanged(TextRange textRange)
		{
			viewLines.Clear();
		}

		/// <summary>
		/// Called when the snapshot that the lines show changed: the lines are dropped, since their text changed.
		/// </summary>
		/// <param name="oldSnapshot">The snapshot before the change.</param>
		/// <param name="newSnapshot">The snapshot after the change.</param>
		public void OnSnapshotChanged(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
		{
			viewLines.Clear();
		}

		/// <summary>
		/// Drops the lines that are not visible.
		/// </summary>
		/// <param name="visibleViewLines">The visible lines.</param>
		public void ReleaseUnusedViewLines(ITextViewLineCollection visibleViewLines)
		{
			var visible = new HashSet<ITextViewLine>(visibleViewLines);
			viewLines.RemoveAll(line => !visible.Contains(line));
		}

		/// <summary>
		/// Returns the kept line that holds an offset.
		/// </summary>
		/// <param name="offset">The offset.</param>
		/// <param name="isFarAffinity">Whether an offset at the end of a wrapped line belongs to the next line.</param>
		/// <param name="viewLine">The line, or <c>null</c> if no kept line holds the offset.</param>
		/// <returns><c>true</c> if a line was found; otherwise, <c>false</c>.</returns>
		public bool TryGetViewLine(int offset, bool isFarAffinity, out ViewLine viewLine)
		{
			foreach (ViewLine line in viewLines)
			{
				if ((offset >= line.StartOffset) && ((offset < line.EndOffsetIncludingLineTerminator) || line.IsLastLine || (!isFarAffinity && !line.HasHardLineBreak && (offset == line.EndOffsetIncludingLineTerminator))))
				{
					viewLine = line;
					return true;
				}
			}
			viewLine = null;
			return false;
		}
	}
}
