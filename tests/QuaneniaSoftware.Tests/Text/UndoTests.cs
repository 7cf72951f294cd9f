/*
 * Tests of CodeDocument's undo history. Each edit is one undoable step that undo and redo walk
 * through in order. Edits flagged to merge share steps, a new edit clears the redo stack, and
 * unsaved changes are reported per line range.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Undo;
using Xunit;

namespace QuaneniaSoftware.Tests.Text
{
	public class UndoTests
	{
		[Fact]
		public void ChangesAreUndoneAndRedoneInOrder()
		{
			var document = new CodeDocument("one\ntwo");
			document.InsertText(TextChangeTypes.Custom, 3, " more");
			// Deleting 0-4 removes "one " to give "more\ntwo", and the replace then turns "more"
			// into "ONE".
			document.DeleteText(TextChangeTypes.Delete, 0, 4);
			document.ReplaceText(TextChangeTypes.Replace, new TextRange(0, 4), "ONE");
			document.SetText("all new");
			string[] texts = { "one\ntwo", "one more\ntwo", "more\ntwo", "ONE\ntwo", "all new" };

			// Starts at the second-to-last text because undo first restores the state before
			// SetText.
			for (int index = texts.Length - 2; index >= 0; index--)
			{
				Assert.True(document.UndoHistory.Undo());
				Assert.Equal(texts[index], document.CurrentSnapshot.Text);
			}
			Assert.False(document.UndoHistory.CanUndo);
			Assert.False(document.UndoHistory.Undo());
			for (int index = 1; index < texts.Length; index++)
			{
				Assert.True(document.UndoHistory.Redo());
				Assert.Equal(texts[index], document.CurrentSnapshot.Text);
			}
			Assert.False(document.UndoHistory.CanRedo);
		}

		[Fact]
		public void NewChangeClearsRedoAndMergedChangesUndoTogether()
		{
			var document = new CodeDocument("ab");
			var merge = new TextChangeOptions { CanMergeIntoPreviousChange = true };
			// The two inserts merge into one step and the delete stays separate. After two undos
			// nothing remains, and the single redo gives "abcd", as the "xabcd" below shows.
			document.InsertText(TextChangeTypes.Custom, 2, "c", merge);
			document.InsertText(TextChangeTypes.Custom, 3, "d", merge);
			document.DeleteText(TextChangeTypes.Delete, 0, 1, merge);
			Assert.Equal("bcd", document.CurrentSnapshot.Text);

			document.UndoHistory.Undo();
			document.UndoHistory.Undo();
			Assert.Equal("ab", document.CurrentSnapshot.Text);
			Assert.False(document.UndoHistory.CanUndo);
			// Redo stays possible after one redo, which confirms there were exactly two steps.
			document.UndoHistory.Redo();
			Assert.True(document.UndoHistory.CanRedo);
			document.InsertText(TextChangeTypes.Custom, 0, "x");
			Assert.False(document.UndoHistory.CanRedo);
			Assert.Equal("xabcd", document.CurrentSnapshot.Text);
		}

		[Fact]
		public void LinesReportUnsavedChanges()
		{
			var document = new CodeDocument("a\nb\nc\nd");
			document.InsertText(TextChangeTypes.Custom, 2, "B");
			Assert.Equal(SavePointChangeType.UnsavedChanges, document.UndoHistory.GetChangeTypeForLineRange(1, 1));
			Assert.Equal(SavePointChangeType.None, document.UndoHistory.GetChangeTypeForLineRange(2, 3));
		}
	}
}
