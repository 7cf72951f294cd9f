/*
 * Deletes from the start of each selection's first line up to the selection's last position. Each
 * range's first position moves back to its line's StartPosition, and the selection is replaced
 * only when a range moved. The selected text of all selections is then deleted together inside a
 * selection batch.
 */
#nullable enable

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Deletes to the line start from the current position.</summary>
	public class DeleteToLineStartAction : EditActionBase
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
					TextPosition startPosition = view.GetViewLine(selectionRange.FirstPosition).StartPosition;
					// A range already starting at its line start stays unchanged, for example a
					// caret in the first column.
					if (selectionRange.FirstPosition == startPosition)
						continue;
					selectedRanges[index] = new TextPositionRange(startPosition, selectionRange.LastPosition);
					isLineIncluded = true;
				}
				if (isLineIncluded)
					view.Selection.SelectRanges(selectedRanges);
				view.DeleteSelectedText(TextChangeTypes.Delete, new EditorViewTextChangeOptions(view) { CanApplyToMultipleSelections = true, CheckReadOnly = true });
			}
		}
	}
}
