using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Converts any spaces that fall on an indent boundary into tabs for the entire line.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tabify")]
	public class TabifySelectedLinesAction : Implementation.EditActionBase {
		/// <summary>
		/// Determines whether the action can be executed based on the current state of the editor.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> for which the determination should be made.</param>
		/// <returns>
		/// <see langword="true"/> if the action can be executed based on the current state of the editor; otherwise, <see langword="false"/>.
		/// </returns>
		public override bool CanExecute(IEditorView view) {
            if (view == null) throw new System.ArgumentNullException("view");

			return !view.SyntaxEditor.Document.IsReadOnly;
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> instance to which the action should be applied.</param>
		/// <seealso cref="CanExecute"/>
		public override void Execute(IEditorView view) {
            if (view == null) throw new System.ArgumentNullException("view");

			// Selection ranges are taken in order; lines already covered by an earlier range are
			// not added again, so no line is tabified twice.
			int lastLine = -1;
			ITextSnapshot snapshot = view.CurrentSnapshot;
			List<TextRange> affectedRanges = new List<TextRange>();

			// Find all affected ranges
			foreach (TextPositionRange textPositionRange in view.Selection.Ranges) {
				TextPosition firstPosition = textPositionRange.FirstPosition;
				TextPosition lastPosition = textPositionRange.LastPosition;

				int fromLine = firstPosition.Line;
				int toLine = lastPosition.Line;

				// Skip ranges whose lines were already handled
				if (toLine <= lastLine) continue;

				// A range overlapping the previous one begins at the first line not yet covered;
				// with ranges on lines 2 to 5 and 4 to 8, the second becomes 6 to 8.
				fromLine = Math.Max(lastLine + 1, fromLine);
				lastLine = toLine;

				// Whole lines are used, from the start of the first line to the end of the last
				// without its terminator.
				TextRange lineRange = new TextRange(snapshot.Lines[fromLine].StartOffset, snapshot.Lines[toLine].EndOffset);
				affectedRanges.Add(lineRange);
			}

			// ExpandBothEdges tracks each affected range as the text changes length; the primary
			// range index is passed through unchanged.
			ConvertSpacesToTabsAction.CreateConvertTextChange(snapshot, affectedRanges, new EditorViewTextChangeOptions(view) { CheckReadOnly = true }, view.SyntaxEditor.Document.TabSize, true).Apply(affectedRanges, view.Selection.Ranges.PrimaryIndex, TextRangeTrackingModes.ExpandBothEdges);
		}
	}
}
