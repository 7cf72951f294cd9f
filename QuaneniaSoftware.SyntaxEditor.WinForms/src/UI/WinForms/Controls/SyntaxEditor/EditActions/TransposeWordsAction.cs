namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Transposes the two words around the primary caret location.
/// </summary>
public class TransposeWordsAction : EditActionBase
{
	/// <inheritdoc/>
	public override Boolean CanExecute(IEditorView? view)
	{
		// Check for ReadOnly
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		return !view.SyntaxEditor.Document.IsReadOnly;
	}

	/// <inheritdoc/>
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));

		// Starts from the selection end so the word at or just before the caret becomes word A.
		var reader = view.CurrentSnapshot.GetReader(view.Selection.EndOffset);

		// Move to the current word's start
		reader.GoToCurrentWordStart();

		// If not on a word, move back to the previous word start
		if (!Char.IsLetterOrDigit(reader.Character))
		{
			while (!reader.IsAtSnapshotStart)
			{
				reader.GoToPreviousWordStart();
				if (Char.IsLetterOrDigit(reader.Character))
					break;
			}
		}

		// Stops without changes when no word precedes the caret.
		if (!Char.IsLetterOrDigit(reader.Character))
			return;

		// Record the start of word A
		var wordAStartOffset = reader.Offset;

		// Move to the end of word A
		reader.GoToCurrentWordEnd();
		var wordARange = new TextRange(wordAStartOffset, reader.Offset);

		// Advance to the next word start
		reader.GoToNextWordStart();
		// Skips punctuation and whitespace runs until a word starts; if the end is reached first,
		// nothing is swapped.
		while (!Char.IsLetterOrDigit(reader.Character) && !reader.IsAtSnapshotEnd)
			reader.GoToNextWordStart();
		if (!Char.IsLetterOrDigit(reader.Character))
			return;
		var wordBStartOffset = reader.Offset;

		// Move to the end of word B
		reader.GoToCurrentWordEnd();
		var wordBRange = new TextRange(wordBStartOffset, reader.Offset);

		// Apply text changes
		var options = new EditorViewTextChangeOptions(view) { CheckReadOnly = true };
		var textChange = reader.Snapshot.CreateTextChange(TextChangeTypes.TransposeWords, options);
		textChange.DeleteText(wordBRange);
		textChange.ReplaceText(wordARange, reader.Snapshot.GetSubstring(wordBRange));
		// Offsets are in the original snapshot, so word A goes where word B ends minus its own
		// length. For "ab cde": B is 3 to 6, A is 0 to 2, so A is inserted at 3 + (3 - 2) = 4.
		textChange.InsertText(wordBRange.StartOffset + (wordBRange.Length - wordARange.Length), reader.Snapshot.GetSubstring(wordARange));
		textChange.Apply();
	}
}
