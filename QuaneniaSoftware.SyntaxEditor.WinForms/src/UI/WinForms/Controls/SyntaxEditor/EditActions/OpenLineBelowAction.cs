using System.Linq;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action that inserts a new line below the current line.
	/// </summary>
	public class OpenLineBelowAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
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

				QuaneniaSoftware.Text.TextPosition lastInsertEndPosition = QuaneniaSoftware.Text.TextPosition.Empty;
				for (System.Int32 index = selectedRanges.Length - 1; index >= 0; index--) {
					// Get the position for the end of the view line
					QuaneniaSoftware.Text.TextPosition selectedEndPosition = view.GetViewLine(selectedRanges[index].LastPosition).EndPosition;
					if (selectedEndPosition != lastInsertEndPosition) {
						lastInsertEndPosition = selectedEndPosition;
						insertStartPositions.Add(selectedEndPosition);
					}
					else if (index < primaryRangeIndex) {
						// Merged ranges before the primary range shift its index
						primaryRangeIndex = System.Math.Max(0, primaryRangeIndex - 1);
					}
				}
				insertStartPositions.Reverse();

				// Create a set of replacement ranges: This is easier because the selection ranges may have changed after the change is applied
				QuaneniaSoftware.Text.TextPositionRange[] replacementRanges = new QuaneniaSoftware.Text.TextPositionRange[insertStartPositions.Count];
				for (System.Int32 insertIndex = insertStartPositions.Count - 1; insertIndex >= 0; insertIndex--) {
					QuaneniaSoftware.Text.TextPosition insertStartPosition = insertStartPositions[insertIndex];
					System.Int32 insertOffset = snapshot.PositionToOffset(insertStartPosition);

					// Get the indent amount
					IIndentProvider? indentProvider = document.Language.GetIndentProvider();

					string? indentText = null;
					if ((indentProvider == null) || (indentProvider.Mode != IndentMode.None)) {
						var selectedLine = snapshot.Lines[insertStartPosition.Line];
						System.Int32 firstNonWhitespaceCharacterOffset = selectedLine.FirstNonWhitespaceCharacterOffset;
						System.Int32 indentAmount = selectedLine.GetIndentAmountBefore(firstNonWhitespaceCharacterOffset);
						if ((indentProvider != null) && (indentProvider.Mode == IndentMode.Smart))
							indentAmount = System.Math.Max(0, indentProvider.GetIndentAmount(new QuaneniaSoftware.Text.TextSnapshotOffset(snapshot, insertOffset), indentAmount));
						indentText = QuaneniaSoftware.Text.Utility.StringHelper.GetIndentText(document.AutoConvertTabsToSpaces, document.TabSize, indentAmount);
					}

					// The caret goes on the line after the insertion point plus one line for each
					// earlier insertion; its column equals the indent length.
					replacementRanges[insertIndex] = new QuaneniaSoftware.Text.TextPositionRange(new QuaneniaSoftware.Text.TextPosition(insertStartPosition.Line + insertIndex + 1, (indentText == null ? 0 : indentText.Length), false));

					// Insert a line break and the indent
					change.InsertText(insertOffset, "\n" + indentText);
				}

				change.PostSelectionPositionRanges = QuaneniaSoftware.Text.TextPositionRange.CreateCollection(replacementRanges, primaryRangeIndex);
				change.Apply();
			}
		}
	}
}
