using System.Linq;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action that inserts a new line above the current line.
	/// </summary>
	public class OpenLineAboveAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
		/// <summary>
		/// Returns a value indicating whether the action can currently be executed on the specified target.
		/// </summary>
		/// <param name="view">An <see cref="IEditorView"/> object that represents the target to check.</param>
		/// <returns>
		/// <b>true</b> if the action can be executed; otherwise, <b>false</b>.
		/// </returns>
		public override bool CanExecute(IEditorView? view) {
			if (view == null) throw new System.ArgumentNullException("view");
			return (!view.SyntaxEditor.Document.IsReadOnly);
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">An <see cref="IEditorView"/> object.</param>
		/// <exception cref="System.ArgumentNullException">
		/// view
		/// </exception>
		public override void Execute(IEditorView? view) {
			if (view == null) throw new System.ArgumentNullException("view");

			// Setup our batch
			using (view.Selection.CreateBatch()) {
				IEditorDocument document = view.SyntaxEditor.Document;

				// Get the current snapshot
				QuaneniaSoftware.Text.ITextSnapshot snapshot = view.CurrentSnapshot;

				// Setup an options instance
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditorViewTextChangeOptions changeOptions = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditorViewTextChangeOptions(view) {
					CanApplyToMultipleSelections = true,
					CheckReadOnly = true,
					VirtualCharacterFill = false,
				};

				// Create the change
				QuaneniaSoftware.Text.ITextChange change = snapshot.CreateTextChange(QuaneniaSoftware.Text.TextChangeTypes.OpenLine, changeOptions);

				System.Int32 primaryRangeIndex = view.Selection.Ranges.PrimaryIndex;
				QuaneniaSoftware.Text.TextPositionRange[] selectedRanges = view.Selection.Ranges.ToArray();

				// Create a collection of start positions for where new text will be inserted
				System.Collections.Generic.List<QuaneniaSoftware.Text.TextPosition> insertStartPositions = new System.Collections.Generic.List<QuaneniaSoftware.Text.TextPosition>(selectedRanges.Length);

				QuaneniaSoftware.Text.TextPosition lastInsertStartPosition = QuaneniaSoftware.Text.TextPosition.Empty;
				// Walks from last to first so ranges on the same view line collapse into one
				// insertion point, found by comparing only with the previously added position.
				for (System.Int32 index = selectedRanges.Length - 1; index >= 0; index--) {
					// Get the position for the start of the view line
					QuaneniaSoftware.Text.TextPosition selectedStartPosition = view.GetViewLine(selectedRanges[index].FirstPosition).StartPosition;
					if (selectedStartPosition != lastInsertStartPosition) {
						lastInsertStartPosition = selectedStartPosition;
						insertStartPositions.Add(selectedStartPosition);
					}
					else if (index < primaryRangeIndex) {
						// Merged ranges before the primary range shift its index
						primaryRangeIndex = System.Math.Max(0, primaryRangeIndex - 1);
					}
				}
				// Restores ascending document order so the insert index matches the line shift
				// used below.
				insertStartPositions.Reverse();

				// Create a set of replacement ranges: This is easier because the selection ranges may have changed after the change is applied
				QuaneniaSoftware.Text.TextPositionRange[] replacementRanges = new QuaneniaSoftware.Text.TextPositionRange[insertStartPositions.Count];
				// Inserting from the last position back keeps earlier offsets in the original
				// snapshot valid.
				for (System.Int32 insertIndex = insertStartPositions.Count - 1; insertIndex >= 0; insertIndex--) {
					QuaneniaSoftware.Text.TextPosition insertStartPosition = insertStartPositions[insertIndex];
					System.Int32 insertOffset = snapshot.PositionToOffset(insertStartPosition);

					// Get the indent amount
					IIndentProvider? indentProvider = document.Language.GetIndentProvider();

					string? indentText = null;
					// A missing indent provider still copies the line's current indent; only
					// IndentMode.None leaves the new line unindented.
					if ((indentProvider == null) || (indentProvider.Mode != IndentMode.None)) {
						var selectedLine = snapshot.Lines[insertStartPosition.Line];
						System.Int32 firstNonWhitespaceCharacterOffset = selectedLine.FirstNonWhitespaceCharacterOffset;
						System.Int32 indentAmount = selectedLine.GetIndentAmountBefore(firstNonWhitespaceCharacterOffset);
						if ((indentProvider != null) && (indentProvider.Mode == IndentMode.Smart))
							indentAmount = System.Math.Max(0, indentProvider.GetIndentAmount(new QuaneniaSoftware.Text.TextSnapshotOffset(snapshot, firstNonWhitespaceCharacterOffset), indentAmount));
						indentText = QuaneniaSoftware.Text.Utility.StringHelper.GetIndentText(document.AutoConvertTabsToSpaces, document.TabSize, indentAmount);
					}

					// Each earlier insertion adds one line, so the caret line is shifted by
					// insertIndex; for the third insertion point on line 10 the caret lands on
					// line 12.
					replacementRanges[insertIndex] = new QuaneniaSoftware.Text.TextPositionRange(new QuaneniaSoftware.Text.TextPosition(insertStartPosition.Line + insertIndex, insertStartPosition.Character + (indentText == null ? 0 : indentText.Length), false));

					// Insert the indent and a line break
					change.InsertText(insertOffset, indentText + "\n");
				}

				// The post-change selections are given explicitly because the ranges from before
				// the change no longer match the new text.
				change.PostSelectionPositionRanges = QuaneniaSoftware.Text.TextPositionRange.CreateCollection(replacementRanges, primaryRangeIndex);
				change.Apply();
			}
		}
	}
}
