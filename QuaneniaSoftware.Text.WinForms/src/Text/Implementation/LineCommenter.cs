using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents a line commenter that comments a line by putting a line-comment delimiter (such as <c>//</c>) before it, and
	/// uncomments it by taking the delimiter from after its indentation.
	/// </summary>
	public class LineCommenter : ILineCommenter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LineCommenter"/> class.
		/// </summary>
		/// <param name="startDelimiter">The delimiter that starts a line comment.</param>
		public LineCommenter(string startDelimiter)
		{
			StartDelimiter = startDelimiter;
		}

		/// <summary>
		/// Gets the delimiter that starts a line comment.
		/// </summary>
		public string StartDelimiter { get; private set; }

		/// <inheritdoc/>
		public bool Comment(ITextSnapshot snapshot, ITextPositionRangeCollection selectionPositionRanges, ITextChangeOptions options)
		{
			options.OffsetDelta = TextChangeOffsetDelta.SequentialOnly;
			ITextChange change = snapshot.CreateTextChange(TextChangeTypes.Custom, options);
			foreach (int lineIndex in GetLineIndices(selectionPositionRanges))
				change.InsertText(snapshot.Lines[lineIndex].StartOffset, StartDelimiter);
			return change.Apply(selectionPositionRanges, TextRangeTrackingModes.Default);
		}

		/// <inheritdoc/>
		public bool Uncomment(ITextSnapshot snapshot, ITextPositionRangeCollection selectionPositionRanges, ITextChangeOptions options)
		{
			options.OffsetDelta = TextChangeOffsetDelta.SequentialOnly;
			ITextChange change = snapshot.CreateTextChange(TextChangeTypes.Custom, options);
			foreach (int lineIndex in GetLineIndices(selectionPositionRanges))
			{
				ITextSnapshotLine line = snapshot.Lines[lineIndex];
				string text = line.Text;
				int indentLength = text.Length - text.TrimStart().Length;
				if (text.Substring(indentLength).StartsWith(StartDelimiter, StringComparison.Ordinal))
					change.DeleteText(line.StartOffset + indentLength, StartDelimiter.Length);
			}
			return change.Apply(selectionPositionRanges, TextRangeTrackingModes.Default);
		}

		/// <summary>
		/// Returns the indices of the lines that the ranges touch, in order and each once; a range that ends at the start
		/// of a later line leaves that line out.
		/// </summary>
		private static IEnumerable<int> GetLineIndices(ITextPositionRangeCollection selectionPositionRanges)
		{
			SortedSet<int> lineIndices = new SortedSet<int>();
			foreach (TextPositionRange range in selectionPositionRanges)
			{
				int lastLineIndex = range.LastPosition.Line;
				if ((lastLineIndex > range.FirstPosition.Line) && (range.LastPosition.Character == 0))
					lastLineIndex--;
				for (int lineIndex = range.FirstPosition.Line; lineIndex <= lastLineIndex; lineIndex++)
					lineIndices.Add(lineIndex);
			}
			return lineIndices;
		}
	}
}
