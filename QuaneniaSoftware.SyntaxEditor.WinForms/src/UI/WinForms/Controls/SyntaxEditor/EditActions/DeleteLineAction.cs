/*
 * Deletes every line touched by each selection, line terminators included. Execute widens each
 * range from its first line's start to just past its last line's terminator. It reselects only if
 * a range changed, then deletes the text of all selections in one call inside a selection batch.
 */
#nullable enable

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Deletes the selected lines including their line terminators.</summary>
	public class DeleteLineAction : EditActionBase
	{
		/// <inheritdoc />
		public override bool CanExecute(IEditorView view)
		{
			if (view is null) throw new ArgumentNullException(nameof(view));

			return !view.SyntaxEditor.Document.IsReadOnly;
		}

		/// <inheritdoc />
		public override void Execute(IEditorView view)
		{
			if (view is null) throw new ArgumentNullException(nameof(view));

			using (view.Selection.CreateBatch())
			{
				bool isLineIncluded = false;
				ITextSnapshot currentSnapshot = view.CurrentSnapshot;
				TextPositionRange[] selectedRanges = view.Selection.Ranges.ToArray();
				for (int index = selectedRanges.Length - 1; index >= 0; index--)
				{
					TextPositionRange selectionRange = selectedRanges[index];
					TextPosition startPosition = view.GetViewLine(selectionRange.FirstPosition).StartPosition;
					TextPosition endPosition = currentSnapshot.OffsetToPosition(view.GetViewLine(selectionRange.LastPosition).EndOffsetIncludingLineTerminator);
					// A range that already covers whole lines with their terminator is kept. A
					// caret in mid-line becomes its line's start through the next line's start.
					if ((selectionRange.FirstPosition == startPosition) && (selectionRange.LastPosition == endPosition))
						continue;
					selectedRanges[index] = new TextPositionRange(startPosition, endPosition);
					isLineIncluded = true;
				}
				if (isLineIncluded)
					view.Selection.SelectRanges(selectedRanges);
				view.DeleteSelectedText(TextChangeTypes.Delete, new EditorViewTextChangeOptions(view) { CanApplyToMultipleSelections = true, CheckReadOnly = true });
			}
		}
	}
}
