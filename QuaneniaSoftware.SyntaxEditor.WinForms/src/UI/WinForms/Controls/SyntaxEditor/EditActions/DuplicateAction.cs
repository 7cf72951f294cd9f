/*
 * Duplicates the caret line or the selected text in one text change and then selects the copy.
 * With an empty selection, the line's text plus a newline is inserted at the line's start, and the
 * caret moves down one line at the same character. With a selection, the selected text is inserted
 * at LastOffset. The new selection runs from the normalized end to an end position computed from
 * the original's shape.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

#nullable enable

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	public partial class DuplicateAction : EditActionBase
	{
		/// <inheritdoc />
		public override bool CanExecute(IEditorView? view)
		{
			if (view == null)
				throw new System.ArgumentNullException(nameof(view));

			return !view.SyntaxEditor.Document.IsReadOnly;
		}

		/// <inheritdoc />
		public override void Execute(IEditorView? view)
		{
			if (view == null)
				throw new System.ArgumentNullException(nameof(view));

			var textChange = view.CurrentSnapshot.CreateTextChange(TextChangeTypes.Duplicate, new EditorViewTextChangeOptions(view) { CheckReadOnly = true });

			var positionRange = view.Selection.PositionRange;
			var normalizedPositionRange = positionRange.NormalizedTextPositionRange;
			TextPositionRange destinationPositionRange;

			if (normalizedPositionRange.IsZeroLength)
			{
				var lines = view.CurrentSnapshot.Lines;
				var line = lines[normalizedPositionRange.EndPosition.Line];
				// Inserting before the line pushes the original down a line, which is why the
				// caret's new line is Line + 1.
				textChange.InsertText(line.StartOffset, line.Text + '\n');
				destinationPositionRange = new TextPositionRange(
					new TextPosition(
						normalizedPositionRange.EndPosition.Line + 1,
						normalizedPositionRange.EndPosition.Character,
						false));
			}
			else
			{
				textChange.InsertText(view.Selection.LastOffset, view.SelectedText);

				TextPosition destinationEndPosition;
				if (normalizedPositionRange.Lines > 1)
				{
					destinationEndPosition = new TextPosition(
						normalizedPositionRange.EndPosition.Line + normalizedPositionRange.Lines - 1,
						normalizedPositionRange.EndPosition.Character,
						false);
				}
				else
				{
					// On one line the copy directly follows the original. For example, (2,5)-(2,9)
					// yields a copy from (2,9) to (2,13).
					destinationEndPosition = new TextPosition(
						normalizedPositionRange.EndPosition.Line,
						normalizedPositionRange.EndPosition.Character + (normalizedPositionRange.EndPosition.Character - normalizedPositionRange.StartPosition.Character),
						false);
				}

				destinationPositionRange = new TextPositionRange(
					normalizedPositionRange.EndPosition,
					destinationEndPosition);
			}

			// Move the selection to the new duplicate selection location
			textChange.PostSelectionPositionRanges = TextPositionRange.CreateCollection(
				destinationPositionRange,
				false);

			textChange.Apply();
		}
	}
}
