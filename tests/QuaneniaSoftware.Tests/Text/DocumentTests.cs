/*
 * Tests the CodeDocument text model. Snapshots are kept as immutable versions, and each edit makes
 * a new one. Ranges and offsets translate between versions according to their tracking modes. Line
 * lookups stay correct when text spans several rope leaves. Text changes batch operations that all
 * use one snapshot's offsets. The buffer reader moves both ways and stops at the ends, and
 * normalized range collections merge overlapping ranges and invert them.
 */
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.Text
{
	public class DocumentTests
	{
		[Fact]
		public void EditingMakesNewSnapshotsAndTracksRanges()
		{
			var document = new CodeDocument("one\ntwo\nthree");
			ITextSnapshot first = document.CurrentSnapshot;
			// Offsets 4 to 7 hold "two" in the first snapshot. The range is tracked through the
			// edits below.
			ITextVersionRange two = first.Version.CreateRange(new TextRange(4, 7), TextRangeTrackingModes.Default);

			// Trace of the three edits: inserting "zero\n" gives "zero\none\ntwo\nthree". Deleting
			// 4 characters at offset 5 removes "one\n", giving "zero\ntwo\nthree". Replacing
			// offsets 9 to 14 ("three") with "3" gives "zero\ntwo\n3".
			Assert.True(document.InsertText(TextChangeTypes.Custom, 0, "zero\n"));
			Assert.True(document.DeleteText(TextChangeTypes.Delete, 5, 4));
			Assert.True(document.ReplaceText(TextChangeTypes.Replace, new TextRange(9, 14), "3"));
			ITextSnapshot current = document.CurrentSnapshot;

			Assert.Equal("zero\ntwo\n3", current.Text);
			Assert.Equal("one\ntwo\nthree", first.Text);
			Assert.Equal(new[] { "zero", "two", "3" }, Enumerable.Range(0, current.Lines.Count).Select(i => current.Lines[i].Text));
			Assert.Equal(new TextPosition(1, 2), current.OffsetToPosition(7));
			Assert.Equal(9, current.PositionToOffset(new TextPosition(2, 0)));
			Assert.Equal("two", two.Translate(current).Text);
			Assert.Equal(new TextRange(4, 7), new TextSnapshotRange(current, 5, 8).TranslateTo(first, TextRangeTrackingModes.Default).TextRange);
			Assert.Equal(new TextPosition(1, 0), new TextSnapshotOffset(first, 0).TranslateTo(current, TextOffsetTrackingMode.Positive).Position);
			Assert.Equal(new TextPosition(0, 0), new TextSnapshotOffset(first, 0).TranslateTo(current, TextOffsetTrackingMode.Negative).Position);

			Assert.True(document.SetText("new"));
			Assert.Equal("new", document.CurrentSnapshot.Text);
			// SetText replaces the whole text, so the tracked range has no text left and collapses
			// to zero length.
			Assert.True(two.Translate(document.CurrentSnapshot).IsZeroLength);
		}

		[Fact]
		public void OffsetsAndPositionsAtLineEnds()
		{
			// Text of more than one rope leaf, so lines cross the leaves' edges.
			string text = string.Join("\n", Enumerable.Range(0, 3000).Select(i => "line" + i)) + "\n";
			ITextSnapshot snapshot = new CodeDocument(text).CurrentSnapshot;

			// 3000 lines followed by a final line break make 3001 lines, the last of them empty.
			Assert.Equal(3001, snapshot.Lines.Count);
			int start = text.IndexOf("line2000");
			ITextSnapshotLine line = snapshot.Lines[2000];
			Assert.Equal(start, line.StartOffset);
			Assert.Equal("line2000", line.Text);
			// "line2000" has 8 characters, and its terminator brings the end to start + 9.
			Assert.Equal(start + 9, line.EndOffsetIncludingLineTerminator);
			Assert.Equal(2000, snapshot.Lines.IndexOf(line.EndOffset));
			Assert.Equal(new TextPosition(2000, 8), snapshot.OffsetToPosition(line.EndOffset));
			Assert.Equal(new TextPosition(2001, 0), snapshot.OffsetToPosition(line.EndOffset + 1));
			// A character index past the line's end is clamped to the line's end offset.
			Assert.Equal(line.EndOffset, snapshot.PositionToOffset(new TextPosition(2000, 50)));
			Assert.Equal(new TextPosition(3000, 0), snapshot.OffsetToPosition(snapshot.Length));
			Assert.True(snapshot.Lines[3000].IsLastLine);
			Assert.Equal(snapshot.Length, snapshot.Lines[3000].EndOffsetIncludingLineTerminator);
			// The range is given end first; the result shows the 9 characters between the two
			// offsets are read in text order.
			Assert.Equal("line2999\n", snapshot.GetSubstring(new TextRange(snapshot.Length, snapshot.Length - 9)));
			// Line breaks are stored as "\n", and the change test below shows "\r\n" becoming
			// "\n". GetText with this terminator writes them back as "\r\n".
			Assert.Equal("a\r\nb", new CodeDocument("a\r\nb").CurrentSnapshot.GetText(LineTerminator.CarriageReturnNewline));
		}

		[Fact]
		public void EditsAcrossRopeLeavesKeepTextAndLines()
		{
			// Edits on a text of several rope leaves, checked against a plain string after each one.
			string model = string.Join("\n", Enumerable.Range(0, 4000).Select(i => new string((char)('a' + i % 26), i % 7)));
			var document = new CodeDocument(model);
			// The fixed seed makes the same 200 edits run every time, so a failure can be
			// repeated.
			var random = new System.Random(4);
			for (int step = 0; step < 200; step++)
			{
				int offset = random.Next(model.Length);
				// The length is clamped so that the replaced range never runs past the end of the
				// text.
				int length = System.Math.Min(random.Next(40), model.Length - offset);
				// Every third edit inserts a line break, and the others insert up to 599
				// characters without one, so both lines and leaves are split and joined.
				string text = step % 3 == 0 ? "x\ny" : new string('z', random.Next(600));
				document.ReplaceText(TextChangeTypes.Replace, new TextRange(offset, offset + length), text);
				model = model.Substring(0, offset) + text + model.Substring(offset + length);
			}
			ITextSnapshot snapshot = document.CurrentSnapshot;
			Assert.Equal(model, snapshot.Text);
			string[] lines = model.Split('\n');
			Assert.Equal(lines.Length, snapshot.Lines.Count);
			for (int index = 0, start = 0; index < lines.Length; start += lines[index].Length + 1, index++)
			{
				Assert.Equal(new TextRange(start, start + lines[index].Length), snapshot.Lines[index].TextRange);
				// IndexOf must map each line's end offset, just before its terminator, back to
				// that line.
				Assert.Equal(index, snapshot.Lines.IndexOf(start + lines[index].Length));
			}
		}

		/// <summary>
		/// The brackets mark where the range "bcd" ends up after an "X" is inserted at each of its
		/// edges. Each mode decides whether an insertion at an edge falls inside the range or
		/// outside it.
		/// </summary>
		[Theory]
		[InlineData(TextRangeTrackingModes.Default, "X[bcd]X")]
		[InlineData(TextRangeTrackingModes.ExpandBothEdges, "[XbcdX]")]
		[InlineData(TextRangeTrackingModes.ExpandFirstEdge, "[Xbcd]X")]
		[InlineData(TextRangeTrackingModes.ExpandLastEdge, "X[bcdX]")]
		public void RangeEdgesFollowInsertionsByMode(TextRangeTrackingModes modes, string expected)
		{
			var document = new CodeDocument("abcde");
			ITextSnapshot before = document.CurrentSnapshot;
			ITextChange change = before.CreateTextChange(TextChangeTypes.Custom);
			change.InsertText(1, "X");
			// Both offsets refer to the snapshot before the change, so the second X lands before
			// "e" and the result is "aXbcdXe".
			change.InsertText(4, "X");
			change.Apply();
			ITextSnapshot after = document.CurrentSnapshot;

			TextRange range = new TextSnapshotRange(before, 1, 4).TranslateTo(after, modes).TextRange;
			// The "]" is inserted first so that the start offset still points to the right place.
			string marked = after.Text.Insert(range.EndOffset, "]").Insert(range.StartOffset, "[");
			Assert.Equal("a" + expected + "e", marked);
		}

		[Fact]
		public void DeletionsCollapseOrDeleteRangesByMode()
		{
			var document = new CodeDocument("0123456789");
			ITextSnapshot before = document.CurrentSnapshot;
			// Deleting offsets 2 to 8 turns "0123456789" into "0189".
			document.DeleteText(TextChangeTypes.Delete, 2, 6);
			ITextSnapshot after = document.CurrentSnapshot;

			// Offsets 3 to 5 lie wholly inside the deletion. In the default mode the range
			// collapses to offset 2, where the deletion happened.
			Assert.Equal(new TextRange(2, 2), new TextSnapshotRange(before, 3, 5).TranslateTo(after, TextRangeTrackingModes.Default).TextRange);
			// The "1" before the deletion survives, so the range keeps offsets 1 to 2 and is not
			// deleted.
			Assert.Equal(new TextRange(1, 2), new TextSnapshotRange(before, 1, 5).TranslateTo(after, TextRangeTrackingModes.DeleteWhenZeroLength).TextRange);
			Assert.True(new TextSnapshotRange(before, 3, 5).TranslateTo(after, TextRangeTrackingModes.DeleteWhenZeroLength).IsDeleted);
			Assert.True(new TextSnapshotRange(before, 2, 8).TranslateTo(after, TextRangeTrackingModes.DeleteWhenSurrounded).IsDeleted);
			// The range 2 to 8 exactly matches the deletion, so it is deleted. The range 1 to 9
			// reaches past it on both sides and keeps "18" as offsets 1 to 3.
			Assert.Equal(new TextRange(1, 3), new TextSnapshotRange(before, 1, 9).TranslateTo(after, TextRangeTrackingModes.DeleteWhenSurrounded).TextRange);
			// Going back, the deleted text is put back between the edges.
			Assert.Equal(new TextRange(1, 9), new TextSnapshotRange(after, 1, 3).TranslateTo(before, TextRangeTrackingModes.Default).TextRange);
			// A line-based range covers the lines from its start to its end.
			var lines = new CodeDocument("ab\ncd\nef");
			// A zero-length range at offset 4 lies on the line "cd", and line-based tracking
			// widens it to that whole line.
			ITextVersionRange lineRange = lines.CurrentSnapshot.Version.CreateRange(new TextRange(4), TextRangeTrackingModes.LineBased);
			// Offsets 1 to 4 start on the first line and end on the second, so both lines are
			// covered, along with the "zz" later inserted at the start.
			ITextVersionRange linesRange = lines.CurrentSnapshot.Version.CreateRange(new TextRange(1, 4), TextRangeTrackingModes.LineBased);
			lines.InsertText(TextChangeTypes.Custom, 0, "zz");
			Assert.Equal("cd", lineRange.Translate(lines.CurrentSnapshot).Text);
			Assert.Equal("zzab\ncd", linesRange.Translate(lines.CurrentSnapshot).Text);
		}

		[Fact]
		public void ChangeOperationsUseSnapshotOffsetsInAnyOrder()
		{
			var document = new CodeDocument("abcdef");
			ITextChange ascending = document.CurrentSnapshot.CreateTextChange(TextChangeTypes.Custom);
			// Every offset refers to the original "abcdef": "12" goes in at 1, "cd" is deleted
			// from 2 to 4, and "f" is replaced.
			ascending.InsertText(1, "12");
			ascending.DeleteText(2, 2);
			ascending.ReplaceText(new TextRange(5, 6), "\r\nX");
			Assert.True(ascending.Apply());
			Assert.Equal("a12be\nX", document.CurrentSnapshot.Text);
			// Operations report their offsets in the resulting text: the deletion sits after
			// "a12b", at 4, and the replacement after "a12be", at 5.
			Assert.Equal(new[] { 1, 4, 5 }, ascending.Operations.Select(o => o.StartOffset));
			Assert.Equal("cd", ascending.Operations[1].DeletedText);

			ITextChange descending = document.CurrentSnapshot.CreateTextChange(TextChangeTypes.Custom);
			// Deleting "\nX" before inserting at 0 shows that operations need not come in
			// ascending order.
			descending.DeleteText(5, 2);
			descending.InsertText(0, ">");
			Assert.True(descending.Apply());
			Assert.Equal(">a12be", document.CurrentSnapshot.Text);

			// A change made on an older snapshot no longer applies, and a read-only document takes none.
			ITextChange stale = ascending.Snapshot.CreateTextChange(TextChangeTypes.Custom);
			stale.InsertText(0, "x");
			// The stale change was made on a snapshot the document has since moved past, so Apply
			// returns false and changes nothing.
			Assert.False(stale.Apply());
			document.IsReadOnly = true;
			Assert.False(document.InsertText(TextChangeTypes.Custom, 0, "x"));
			Assert.Equal(">a12be", document.CurrentSnapshot.Text);
		}

		[Fact]
		public void BufferReaderMovesBothWaysAndStopsAtEnds()
		{
			ITextBufferReader reader = new CodeDocument("ab\ncd").CurrentSnapshot.GetReader(0).BufferReader;
			// Reading backwards from offset 0 finds no character and returns '\0'.
			Assert.Equal('\0', reader.ReadReverse());
			Assert.True(reader.ReadThrough('\n', 5));
			Assert.Equal(new TextPosition(1, 0), reader.Position);
			reader.Push();
			Assert.False(reader.ReadThrough('x', 4));
			Assert.Equal(4, reader.Offset);
			// Push saved offset 3, and Pop goes back to it after the failed search left the reader
			// at offset 4. Read then returns 'c'.
			reader.Pop();
			Assert.Equal('c', reader.Read());
			Assert.Equal('c', reader.PeekReverse());
			// An offset past the end is accepted; the reader is then at its end and reads '\0'.
			reader.Offset = 99;
			Assert.True(reader.IsAtEnd);
			Assert.Equal('\0', reader.Read());
		}

		[Fact]
		public void NormalizedRangesMergeAndInvert()
		{
			ITextSnapshot snapshot = new CodeDocument("0123456789").CurrentSnapshot;
			// The input is unsorted and includes a range given end first (6, 4), an overlapping
			// pair (4 to 6 with 5 to 7) and a touching pair (1 to 2 with 2 to 3).
			var ranges = new[] { new TextSnapshotRange(snapshot, 6, 4), new TextSnapshotRange(snapshot, 1, 2), new TextSnapshotRange(snapshot, 5, 7), new TextSnapshotRange(snapshot, 2, 3) };

			Assert.Equal(new[] { new TextRange(1, 3), new TextRange(4, 7) }, new NormalizedTextSnapshotRangeCollection(ranges).Select(r => r.TextRange));
			var separate = new NormalizedTextSnapshotRangeCollection(ranges, false);
			// Without merging touching ranges, 1 to 2 and 2 to 3 stay apart, but the overlapping
			// ranges still join into 4 to 7.
			Assert.Equal(new[] { new TextRange(1, 2), new TextRange(2, 3), new TextRange(4, 7) }, separate.Select(r => r.TextRange));
			// The inverse within 0 to 8 gives the gaps 0 to 1, 3 to 4 and 7 to 8. The touching
			// point at 2 adds no empty gap.
			Assert.Equal(new[] { new TextRange(0, 1), new TextRange(3, 4), new TextRange(7, 8) },
				separate.GetInverse(new TextSnapshotRange(snapshot, 0, 8)).Select(r => r.TextRange));
		}
	}
}
