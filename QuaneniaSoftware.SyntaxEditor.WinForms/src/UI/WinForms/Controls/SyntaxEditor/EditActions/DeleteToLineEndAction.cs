/*
 * Deletes from each selection's first position to the end of its last line, keeping the
 * terminator. Each range is extended to that line's EndPosition, and the selection is replaced
 * only when a range grew. The selected text of all selections is then deleted together inside a
 * selection batch.
 */
#nullable enable

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Deletes to the line end from the current position leaving the line terminator.</summary>
	public class DeleteToLineEndAction : EditActionBase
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
				_ = view.CurrentSnapshot;
				TextPositionRange[] selectedRanges = view.Selection.Ranges.ToArray();
				for (int index = selectedRanges.Length - 1; index >= 0; index--)
				{
					TextPositionRange selectionRange = selectedRanges[index];
					TextPosition endPosition = view.GetViewLine(selectionRange.LastPosition).EndPosition;
					// A range already ending at its line end, before the terminator, stays
					// unchanged, for example a caret at the end of a line.
					if (selectionRange.LastPosition == endPosition)
						continue;
					selectedRanges[index] = new TextPositionRange(selectionRange.FirstPosition, endPosition);
					isLineIncluded = true;
				}
				if (isLineIncluded)
					view.Selection.SelectRanges(selectedRanges);
				view.DeleteSelectedText(TextChangeTypes.Delete, new EditorViewTextChangeOptions(view) { CanApplyToMultipleSelections = true, CheckReadOnly = true });
			}
		}
	}
}
