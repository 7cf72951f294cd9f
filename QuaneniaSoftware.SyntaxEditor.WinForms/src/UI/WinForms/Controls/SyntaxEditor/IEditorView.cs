using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Input;
using Range = QuaneniaSoftware.Text.Utility.Range;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a text view of a <see cref="SyntaxEditor"/> that the user edits in: it has a caret and selection, scrolls,
	/// searches, and runs edit actions.
	/// </summary>
	public interface IEditorView : ITextView {

		/// <summary>
		/// Occurs when <see cref="HighlightedResultSearchOptions"/> changes.
		/// </summary>
		event EventHandler HighlightedResultSearchOptionsChanged;

		/// <summary>
		/// Gets the view line that holds the caret.
		/// </summary>
		/// <value>The <see cref="ITextViewLine"/>.</value>
		ITextViewLine CurrentViewLine { get; }

		/// <summary>
		/// Gets whether the view's editor, or a control in it, has the focus.
		/// </summary>
		/// <value><c>true</c> if the editor contains the focus; otherwise, <c>false</c>.</value>
		bool ContainsFocus { get; }

		/// <summary>
		/// Gets whether the view has the keyboard focus.
		/// </summary>
		/// <value><c>true</c> if the view has the focus; otherwise, <c>false</c>.</value>
		bool HasFocus { get; }

		/// <summary>
		/// Gets or sets the search options whose results are highlighted in the view.
		/// </summary>
		/// <value>The <see cref="IEditorSearchOptions"/>, or <c>null</c> if no results are highlighted.</value>
		IEditorSearchOptions HighlightedResultSearchOptions { get; set; }

		/// <summary>
		/// Gets whether the view is the active view of its editor.
		/// </summary>
		/// <value><c>true</c> if the view is active; otherwise, <c>false</c>.</value>
		bool IsActive { get; }

		/// <summary>
		/// Gets whether an incremental search runs in the view.
		/// </summary>
		/// <value><c>true</c> if an incremental search runs; otherwise, <c>false</c>.</value>
		bool IsIncrementalSearchActive { get; }

		/// <summary>
		/// Gets the view's margins.
		/// </summary>
		/// <value>An <see cref="IEditorViewMarginCollection"/>.</value>
		IEditorViewMarginCollection Margins { get; }

		/// <summary>
		/// Gets the overlay panes, such as the search pane, shown over the view.
		/// </summary>
		/// <value>An <see cref="IEditorViewOverlayPaneCollection"/>.</value>
		IEditorViewOverlayPaneCollection OverlayPanes { get; }

		/// <summary>
		/// Gets the object that finds positions a number of characters or lines from another.
		/// </summary>
		/// <value>An <see cref="ITextPositionFinder"/>.</value>
		ITextPositionFinder PositionFinder { get; }

		/// <summary>
		/// Gets the object that scrolls the view.
		/// </summary>
		/// <value>An <see cref="IEditorViewScroller"/>.</value>
		IEditorViewScroller Scroller { get; }

		/// <summary>
		/// Gets the object that searches the view's document and selects what it finds.
		/// </summary>
		/// <value>An <see cref="IEditorViewSearcher"/>.</value>
		IEditorViewSearcher Searcher { get; }

		/// <summary>
		/// Gets the selected text.
		/// </summary>
		/// <value>The selected text.</value>
		string SelectedText { get; }

		/// <summary>
		/// Gets the view's selection and caret.
		/// </summary>
		/// <value>An <see cref="IEditorViewSelection"/>.</value>
		IEditorViewSelection Selection { get; }

		/// <summary>
		/// Makes the view the active view of its editor.
		/// </summary>
		void Activate();

		/// <summary>
		/// Deletes the selected text.
		/// </summary>
		/// <param name="type">The <see cref="ITextChangeType"/> of the change, one of <see cref="TextChangeTypes"/>.</param>
		/// <param name="options">The <see cref="EditorViewTextChangeOptions"/>.</param>
		/// <returns><c>true</c> if text was deleted; otherwise, <c>false</c>.</returns>
		bool DeleteSelectedText(ITextChangeType type, EditorViewTextChangeOptions options);

		/// <summary>
		/// Runs an edit action on the view, recording it in a macro that is being recorded.
		/// </summary>
		/// <param name="action">The <see cref="IEditAction"/>.</param>
		void ExecuteEditAction(IEditAction action);

		/// <summary>
		/// Returns the offset of the start of the word after the caret.
		/// </summary>
		/// <returns>The offset.</returns>
		int FindNextWordStart();

		/// <summary>
		/// Returns the offset of the start of the word before the caret.
		/// </summary>
		/// <returns>The offset.</returns>
		int FindPreviousWordStart();

		/// <summary>
		/// Gives the view the keyboard focus.
		/// </summary>
		/// <param name="state">How the focus is given.</param>
		/// <returns><c>true</c> if the view took the focus; otherwise, <c>false</c>.</returns>
		bool Focus(FocusState state);

		/// <summary>
		/// Returns the bounds of the character at a position.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/>.</param>
		/// <returns>The <see cref="TextBounds"/>.</returns>
		TextBounds GetCharacterBounds(TextPosition position);

		/// <summary>
		/// Returns the column of the character at a position, with tabs expanded.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/>.</param>
		/// <returns>The column.</returns>
		int GetCharacterColumn(TextPosition position);

		/// <summary>
		/// Returns, for each line of a block, the range of character indexes within its view line that the block covers.
		/// </summary>
		/// <param name="positionRange">The block's <see cref="TextPositionRange"/>.</param>
		/// <returns>One range for each line, top to bottom.</returns>
		IList<Range> GetCharacterIndexRanges(TextPositionRange positionRange);

		/// <summary>
		/// Returns the text range of the word at the caret.
		/// </summary>
		/// <returns>The <see cref="TextRange"/>.</returns>
		TextRange GetCurrentWordTextRange();

		/// <summary>
		/// Returns a reader of the current snapshot, placed at the caret.
		/// </summary>
		/// <returns>An <see cref="ITextSnapshotReader"/>.</returns>
		ITextSnapshotReader GetReader();

		/// <summary>
		/// Returns the whitespace that fills the virtual space up to a position past the end of its line.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/>.</param>
		/// <param name="allowTabs">Whether tabs may be used.</param>
		/// <returns>The whitespace, or an empty string if the position is not in virtual space.</returns>
		string GetVirtualCharacterFillString(TextPosition position, bool allowTabs);

		/// <summary>
		/// Returns whether a position is past the end of its line.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/>.</param>
		/// <param name="includeLineBreak">Whether the position of the line break counts as virtual.</param>
		/// <returns><c>true</c> if the position is virtual; otherwise, <c>false</c>.</returns>
		bool IsVirtualCharacter(TextPosition position, bool includeLineBreak);

		/// <summary>
		/// Returns the view line at a vertical location of the text area.
		/// </summary>
		/// <param name="location">The vertical location, in the text area's coordinates.</param>
		/// <param name="locationToPositionAlgorithm">Whether a location outside the lines gives the nearest line or none.</param>
		/// <returns>The <see cref="ITextViewLine"/>, or <c>null</c>.</returns>
		ITextViewLine GetViewLine(int location, LocationToPositionAlgorithm locationToPositionAlgorithm);

		/// <summary>
		/// Returns the text position at a location of the text area.
		/// </summary>
		/// <param name="location">The location, in the text area's coordinates.</param>
		/// <param name="locationToPositionAlgorithm">How a location between or outside characters is resolved.</param>
		/// <returns>The <see cref="TextPosition"/>, or <see cref="TextPosition.Empty"/> if the algorithm finds none.</returns>
		TextPosition LocationToPosition(System.Drawing.Point location, LocationToPositionAlgorithm locationToPositionAlgorithm);

		/// <summary>
		/// Returns whether a line is past the end of the document.
		/// </summary>
		/// <param name="lineIndex">The index of the line.</param>
		/// <returns><c>true</c> if the line is virtual; otherwise, <c>false</c>.</returns>
		bool IsVirtualLine(int lineIndex);

		/// <summary>
		/// Returns whether the line of a position is past the end of the document.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/>.</param>
		/// <returns><c>true</c> if the line is virtual; otherwise, <c>false</c>.</returns>
		bool IsVirtualLine(TextPosition position);

		/// <summary>
		/// Replaces the selected text.
		/// </summary>
		/// <param name="type">The <see cref="ITextChangeType"/> of the change, one of <see cref="TextChangeTypes"/>.</param>
		/// <param name="text">The text that replaces the selection.</param>
		/// <param name="options">The <see cref="EditorViewTextChangeOptions"/>.</param>
		/// <returns><c>true</c> if the text was replaced; otherwise, <c>false</c>.</returns>
		bool ReplaceSelectedText(ITextChangeType type, string text, EditorViewTextChangeOptions options);

		/// <summary>
		/// Starts a selection with the pointer, from a press of a pointer button.
		/// </summary>
		/// <param name="e">The <see cref="InputPointerButtonEventArgs"/> of the press.</param>
		void StartPointerSelection(InputPointerButtonEventArgs e);

	}

}
