using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Provides the edit actions of an <see cref="IEditorView"/>, one shared instance each, as the editor binds them to keys
	/// and menu items.
	/// </summary>
	public static class EditorCommands {

		private static AddNextOccurrenceToSelectionAction addNextOccurrenceToSelection;
		private static BackspaceAction backspace;
		private static BackspaceToPreviousWordAction backspaceToPreviousWord;
		private static CodeBlockSelectionContractAction codeBlockSelectionContract;
		private static CodeBlockSelectionExpandAction codeBlockSelectionExpand;
		private static CollapseSelectionAction collapseSelection;
		private static CopyToClipboardAction copyToClipboard;
		private static CutLineToClipboardAction cutLineToClipboard;
		private static CutToClipboardAction cutToClipboard;
		private static DeleteAction delete;
		private static DeleteLineAction deleteLine;
		private static DeleteToNextWordAction deleteToNextWord;
		private static FindAction find;
		private static FindNextAction findNext;
		private static FindNextSelectedAction findNextSelected;
		private static FindPreviousAction findPrevious;
		private static FindPreviousSelectedAction findPreviousSelected;
		private static IncrementalSearchAction incrementalSearch;
		private static InsertLineBreakAction insertLineBreak;
		private static InsertTabStopOrIndentAction insertTabStopOrIndent;
		private static MakeLowercaseAction makeLowercase;
		private static MakeUppercaseAction makeUppercase;
		private static MoveDownAction moveDown;
		private static MoveLeftAction moveLeft;
		private static MovePageDownAction movePageDown;
		private static MovePageUpAction movePageUp;
		private static MoveRightAction moveRight;
		private static MoveSelectedLinesDownAction moveSelectedLinesDown;
		private static MoveSelectedLinesUpAction moveSelectedLinesUp;
		private static MoveToDocumentEndAction moveToDocumentEnd;
		private static MoveToDocumentStartAction moveToDocumentStart;
		private static MoveToLineEndAction moveToLineEnd;
		private static MoveToLineStartAction moveToLineStart;
		private static MoveToMatchingBracketAction moveToMatchingBracket;
		private static MoveToNextWordAction moveToNextWord;
		private static MoveToPreviousWordAction moveToPreviousWord;
		private static MoveToVisibleBottomAction moveToVisibleBottom;
		private static MoveToVisibleTopAction moveToVisibleTop;
		private static MoveUpAction moveUp;
		private static OpenLineAboveAction openLineAbove;
		private static OpenLineBelowAction openLineBelow;
		private static PasteFromClipboardAction pasteFromClipboard;
		private static RedoAction redo;
		private static RemoveTabStopOrOutdentAction removeTabStopOrOutdent;
		private static ReplaceAction replace;
		private static RequestIntelliPromptAutoCompleteAction requestIntelliPromptAutoComplete;
		private static RequestIntelliPromptParameterInfoSessionAction requestIntelliPromptParameterInfoSession;
		private static ReverseIncrementalSearchAction reverseIncrementalSearch;
		private static ScrollDownAction scrollDown;
		private static ScrollLeftAction scrollLeft;
		private static ScrollLineToVisibleBottomAction scrollLineToVisibleBottom;
		private static ScrollLineToVisibleMiddleAction scrollLineToVisibleMiddle;
		private static ScrollLineToVisibleTopAction scrollLineToVisibleTop;
		private static ScrollPageDownAction scrollPageDown;
		private static ScrollPageUpAction scrollPageUp;
		private static ScrollRightAction scrollRight;
		private static ScrollToDocumentEndAction scrollToDocumentEnd;
		private static ScrollToDocumentStartAction scrollToDocumentStart;
		private static ScrollUpAction scrollUp;
		private static SelectAllAction selectAll;
		private static SelectBlockDownAction selectBlockDown;
		private static SelectBlockLeftAction selectBlockLeft;
		private static SelectBlockRightAction selectBlockRight;
		private static SelectBlockToNextWordAction selectBlockToNextWord;
		private static SelectBlockToPreviousWordAction selectBlockToPreviousWord;
		private static SelectBlockUpAction selectBlockUp;
		private static SelectDownAction selectDown;
		private static SelectLeftAction selectLeft;
		private static SelectPageDownAction selectPageDown;
		private static SelectPageUpAction selectPageUp;
		private static SelectRightAction selectRight;
		private static SelectToDocumentEndAction selectToDocumentEnd;
		private static SelectToDocumentStartAction selectToDocumentStart;
		private static SelectToLineEndAction selectToLineEnd;
		private static SelectToLineStartAction selectToLineStart;
		private static SelectToMatchingBracketAction selectToMatchingBracket;
		private static SelectToNextWordAction selectToNextWord;
		private static SelectToPreviousWordAction selectToPreviousWord;
		private static SelectToVisibleBottomAction selectToVisibleBottom;
		private static SelectToVisibleTopAction selectToVisibleTop;
		private static SelectUpAction selectUp;
		private static SelectWordAction selectWord;
		private static ToggleOverwriteModeAction toggleOverwriteMode;
		private static TransposeCharactersAction transposeCharacters;
		private static TransposeLinesAction transposeLines;
		private static TransposeWordsAction transposeWords;
		private static UndoAction undo;

		/// <summary>
		/// Gets the <see cref="AddNextOccurrenceToSelectionAction"/>.
		/// </summary>
		public static AddNextOccurrenceToSelectionAction AddNextOccurrenceToSelection => addNextOccurrenceToSelection ??= new AddNextOccurrenceToSelectionAction();

		/// <summary>
		/// Gets the <see cref="BackspaceAction"/>.
		/// </summary>
		public static BackspaceAction Backspace => backspace ??= new BackspaceAction();

		/// <summary>
		/// Gets the <see cref="BackspaceToPreviousWordAction"/>.
		/// </summary>
		public static BackspaceToPreviousWordAction BackspaceToPreviousWord => backspaceToPreviousWord ??= new BackspaceToPreviousWordAction();

		/// <summary>
		/// Gets the <see cref="CodeBlockSelectionContractAction"/>.
		/// </summary>
		public static CodeBlockSelectionContractAction CodeBlockSelectionContract => codeBlockSelectionContract ??= new CodeBlockSelectionContractAction();

		/// <summary>
		/// Gets the <see cref="CodeBlockSelectionExpandAction"/>.
		/// </summary>
		public static CodeBlockSelectionExpandAction CodeBlockSelectionExpand => codeBlockSelectionExpand ??= new CodeBlockSelectionExpandAction();

		/// <summary>
		/// Gets the <see cref="CollapseSelectionAction"/>.
		/// </summary>
		public static CollapseSelectionAction CollapseSelection => collapseSelection ??= new CollapseSelectionAction();

		/// <summary>
		/// Gets the <see cref="CopyToClipboardAction"/>.
		/// </summary>
		public static CopyToClipboardAction CopyToClipboard => copyToClipboard ??= new CopyToClipboardAction();

		/// <summary>
		/// Gets the <see cref="CutLineToClipboardAction"/>.
		/// </summary>
		public static CutLineToClipboardAction CutLineToClipboard => cutLineToClipboard ??= new CutLineToClipboardAction();

		/// <summary>
		/// Gets the <see cref="CutToClipboardAction"/>.
		/// </summary>
		public static CutToClipboardAction CutToClipboard => cutToClipboard ??= new CutToClipboardAction();

		/// <summary>
		/// Gets the <see cref="DeleteAction"/>.
		/// </summary>
		public static DeleteAction Delete => delete ??= new DeleteAction();

		/// <summary>
		/// Gets the <see cref="DeleteLineAction"/>.
		/// </summary>
		public static DeleteLineAction DeleteLine => deleteLine ??= new DeleteLineAction();

		/// <summary>
		/// Gets the <see cref="DeleteToNextWordAction"/>.
		/// </summary>
		public static DeleteToNextWordAction DeleteToNextWord => deleteToNextWord ??= new DeleteToNextWordAction();

		/// <summary>
		/// Gets the <see cref="FindAction"/>.
		/// </summary>
		public static FindAction Find => find ??= new FindAction();

		/// <summary>
		/// Gets the <see cref="FindNextAction"/>.
		/// </summary>
		public static FindNextAction FindNext => findNext ??= new FindNextAction();

		/// <summary>
		/// Gets the <see cref="FindNextSelectedAction"/>.
		/// </summary>
		public static FindNextSelectedAction FindNextSelected => findNextSelected ??= new FindNextSelectedAction();

		/// <summary>
		/// Gets the <see cref="FindPreviousAction"/>.
		/// </summary>
		public static FindPreviousAction FindPrevious => findPrevious ??= new FindPreviousAction();

		/// <summary>
		/// Gets the <see cref="FindPreviousSelectedAction"/>.
		/// </summary>
		public static FindPreviousSelectedAction FindPreviousSelected => findPreviousSelected ??= new FindPreviousSelectedAction();

		/// <summary>
		/// Gets the <see cref="IncrementalSearchAction"/>.
		/// </summary>
		public static IncrementalSearchAction IncrementalSearch => incrementalSearch ??= new IncrementalSearchAction();

		/// <summary>
		/// Gets the <see cref="InsertLineBreakAction"/>.
		/// </summary>
		public static InsertLineBreakAction InsertLineBreak => insertLineBreak ??= new InsertLineBreakAction();

		/// <summary>
		/// Gets the <see cref="InsertTabStopOrIndentAction"/>.
		/// </summary>
		public static InsertTabStopOrIndentAction InsertTabStopOrIndent => insertTabStopOrIndent ??= new InsertTabStopOrIndentAction();

		/// <summary>
		/// Gets the <see cref="MakeLowercaseAction"/>.
		/// </summary>
		public static MakeLowercaseAction MakeLowercase => makeLowercase ??= new MakeLowercaseAction();

		/// <summary>
		/// Gets the <see cref="MakeUppercaseAction"/>.
		/// </summary>
		public static MakeUppercaseAction MakeUppercase => makeUppercase ??= new MakeUppercaseAction();

		/// <summary>
		/// Gets the <see cref="MoveDownAction"/>.
		/// </summary>
		public static MoveDownAction MoveDown => moveDown ??= new MoveDownAction();

		/// <summary>
		/// Gets the <see cref="MoveLeftAction"/>.
		/// </summary>
		public static MoveLeftAction MoveLeft => moveLeft ??= new MoveLeftAction();

		/// <summary>
		/// Gets the <see cref="MovePageDownAction"/>.
		/// </summary>
		public static MovePageDownAction MovePageDown => movePageDown ??= new MovePageDownAction();

		/// <summary>
		/// Gets the <see cref="MovePageUpAction"/>.
		/// </summary>
		public static MovePageUpAction MovePageUp => movePageUp ??= new MovePageUpAction();

		/// <summary>
		/// Gets the <see cref="MoveRightAction"/>.
		/// </summary>
		public static MoveRightAction MoveRight => moveRight ??= new MoveRightAction();

		/// <summary>
		/// Gets the <see cref="MoveSelectedLinesDownAction"/>.
		/// </summary>
		public static MoveSelectedLinesDownAction MoveSelectedLinesDown => moveSelectedLinesDown ??= new MoveSelectedLinesDownAction();

		/// <summary>
		/// Gets the <see cref="MoveSelectedLinesUpAction"/>.
		/// </summary>
		public static MoveSelectedLinesUpAction MoveSelectedLinesUp => moveSelectedLinesUp ??= new MoveSelectedLinesUpAction();

		/// <summary>
		/// Gets the <see cref="MoveToDocumentEndAction"/>.
		/// </summary>
		public static MoveToDocumentEndAction MoveToDocumentEnd => moveToDocumentEnd ??= new MoveToDocumentEndAction();

		/// <summary>
		/// Gets the <see cref="MoveToDocumentStartAction"/>.
		/// </summary>
		public static MoveToDocumentStartAction MoveToDocumentStart => moveToDocumentStart ??= new MoveToDocumentStartAction();

		/// <summary>
		/// Gets the <see cref="MoveToLineEndAction"/>.
		/// </summary>
		public static MoveToLineEndAction MoveToLineEnd => moveToLineEnd ??= new MoveToLineEndAction();

		/// <summary>
		/// Gets the <see cref="MoveToLineStartAction"/>.
		/// </summary>
		public static MoveToLineStartAction MoveToLineStart => moveToLineStart ??= new MoveToLineStartAction();

		/// <summary>
		/// Gets the <see cref="MoveToMatchingBracketAction"/>.
		/// </summary>
		public static MoveToMatchingBracketAction MoveToMatchingBracket => moveToMatchingBracket ??= new MoveToMatchingBracketAction();

		/// <summary>
		/// Gets the <see cref="MoveToNextWordAction"/>.
		/// </summary>
		public static MoveToNextWordAction MoveToNextWord => moveToNextWord ??= new MoveToNextWordAction();

		/// <summary>
		/// Gets the <see cref="MoveToPreviousWordAction"/>.
		/// </summary>
		public static MoveToPreviousWordAction MoveToPreviousWord => moveToPreviousWord ??= new MoveToPreviousWordAction();

		/// <summary>
		/// Gets the <see cref="MoveToVisibleBottomAction"/>.
		/// </summary>
		public static MoveToVisibleBottomAction MoveToVisibleBottom => moveToVisibleBottom ??= new MoveToVisibleBottomAction();

		/// <summary>
		/// Gets the <see cref="MoveToVisibleTopAction"/>.
		/// </summary>
		public static MoveToVisibleTopAction MoveToVisibleTop => moveToVisibleTop ??= new MoveToVisibleTopAction();

		/// <summary>
		/// Gets the <see cref="MoveUpAction"/>.
		/// </summary>
		public static MoveUpAction MoveUp => moveUp ??= new MoveUpAction();

		/// <summary>
		/// Gets the <see cref="OpenLineAboveAction"/>.
		/// </summary>
		public static OpenLineAboveAction OpenLineAbove => openLineAbove ??= new OpenLineAboveAction();

		/// <summary>
		/// Gets the <see cref="OpenLineBelowAction"/>.
		/// </summary>
		public static OpenLineBelowAction OpenLineBelow => openLineBelow ??= new OpenLineBelowAction();

		/// <summary>
		/// Gets the <see cref="PasteFromClipboardAction"/>.
		/// </summary>
		public static PasteFromClipboardAction PasteFromClipboard => pasteFromClipboard ??= new PasteFromClipboardAction();

		/// <summary>
		/// Gets the <see cref="RedoAction"/>.
		/// </summary>
		public static RedoAction Redo => redo ??= new RedoAction();

		/// <summary>
		/// Gets the <see cref="RemoveTabStopOrOutdentAction"/>.
		/// </summary>
		public static RemoveTabStopOrOutdentAction RemoveTabStopOrOutdent => removeTabStopOrOutdent ??= new RemoveTabStopOrOutdentAction();

		/// <summary>
		/// Gets the <see cref="ReplaceAction"/>.
		/// </summary>
		public static ReplaceAction Replace => replace ??= new ReplaceAction();

		/// <summary>
		/// Gets the <see cref="RequestIntelliPromptAutoCompleteAction"/>.
		/// </summary>
		public static RequestIntelliPromptAutoCompleteAction RequestIntelliPromptAutoComplete => requestIntelliPromptAutoComplete ??= new RequestIntelliPromptAutoCompleteAction();

		/// <summary>
		/// Gets the <see cref="RequestIntelliPromptParameterInfoSessionAction"/>.
		/// </summary>
		public static RequestIntelliPromptParameterInfoSessionAction RequestIntelliPromptParameterInfoSession => requestIntelliPromptParameterInfoSession ??= new RequestIntelliPromptParameterInfoSessionAction();

		/// <summary>
		/// Gets the <see cref="ReverseIncrementalSearchAction"/>.
		/// </summary>
		public static ReverseIncrementalSearchAction ReverseIncrementalSearch => reverseIncrementalSearch ??= new ReverseIncrementalSearchAction();

		/// <summary>
		/// Gets the <see cref="ScrollDownAction"/>.
		/// </summary>
		public static ScrollDownAction ScrollDown => scrollDown ??= new ScrollDownAction();

		/// <summary>
		/// Gets the <see cref="ScrollLeftAction"/>.
		/// </summary>
		public static ScrollLeftAction ScrollLeft => scrollLeft ??= new ScrollLeftAction();

		/// <summary>
		/// Gets the <see cref="ScrollLineToVisibleBottomAction"/>.
		/// </summary>
		public static ScrollLineToVisibleBottomAction ScrollLineToVisibleBottom => scrollLineToVisibleBottom ??= new ScrollLineToVisibleBottomAction();

		/// <summary>
		/// Gets the <see cref="ScrollLineToVisibleMiddleAction"/>.
		/// </summary>
		public static ScrollLineToVisibleMiddleAction ScrollLineToVisibleMiddle => scrollLineToVisibleMiddle ??= new ScrollLineToVisibleMiddleAction();

		/// <summary>
		/// Gets the <see cref="ScrollLineToVisibleTopAction"/>.
		/// </summary>
		public static ScrollLineToVisibleTopAction ScrollLineToVisibleTop => scrollLineToVisibleTop ??= new ScrollLineToVisibleTopAction();

		/// <summary>
		/// Gets the <see cref="ScrollPageDownAction"/>.
		/// </summary>
		public static ScrollPageDownAction ScrollPageDown => scrollPageDown ??= new ScrollPageDownAction();

		/// <summary>
		/// Gets the <see cref="ScrollPageUpAction"/>.
		/// </summary>
		public static ScrollPageUpAction ScrollPageUp => scrollPageUp ??= new ScrollPageUpAction();

		/// <summary>
		/// Gets the <see cref="ScrollRightAction"/>.
		/// </summary>
		public static ScrollRightAction ScrollRight => scrollRight ??= new ScrollRightAction();

		/// <summary>
		/// Gets the <see cref="ScrollToDocumentEndAction"/>.
		/// </summary>
		public static ScrollToDocumentEndAction ScrollToDocumentEnd => scrollToDocumentEnd ??= new ScrollToDocumentEndAction();

		/// <summary>
		/// Gets the <see cref="ScrollToDocumentStartAction"/>.
		/// </summary>
		public static ScrollToDocumentStartAction ScrollToDocumentStart => scrollToDocumentStart ??= new ScrollToDocumentStartAction();

		/// <summary>
		/// Gets the <see cref="ScrollUpAction"/>.
		/// </summary>
		public static ScrollUpAction ScrollUp => scrollUp ??= new ScrollUpAction();

		/// <summary>
		/// Gets the <see cref="SelectAllAction"/>.
		/// </summary>
		public static SelectAllAction SelectAll => selectAll ??= new SelectAllAction();

		/// <summary>
		/// Gets the <see cref="SelectBlockDownAction"/>.
		/// </summary>
		public static SelectBlockDownAction SelectBlockDown => selectBlockDown ??= new SelectBlockDownAction();

		/// <summary>
		/// Gets the <see cref="SelectBlockLeftAction"/>.
		/// </summary>
		public static SelectBlockLeftAction SelectBlockLeft => selectBlockLeft ??= new SelectBlockLeftAction();

		/// <summary>
		/// Gets the <see cref="SelectBlockRightAction"/>.
		/// </summary>
		public static SelectBlockRightAction SelectBlockRight => selectBlockRight ??= new SelectBlockRightAction();

		/// <summary>
		/// Gets the <see cref="SelectBlockToNextWordAction"/>.
		/// </summary>
		public static SelectBlockToNextWordAction SelectBlockToNextWord => selectBlockToNextWord ??= new SelectBlockToNextWordAction();

		/// <summary>
		/// Gets the <see cref="SelectBlockToPreviousWordAction"/>.
		/// </summary>
		public static SelectBlockToPreviousWordAction SelectBlockToPreviousWord => selectBlockToPreviousWord ??= new SelectBlockToPreviousWordAction();

		/// <summary>
		/// Gets the <see cref="SelectBlockUpAction"/>.
		/// </summary>
		public static SelectBlockUpAction SelectBlockUp => selectBlockUp ??= new SelectBlockUpAction();

		/// <summary>
		/// Gets the <see cref="SelectDownAction"/>.
		/// </summary>
		public static SelectDownAction SelectDown => selectDown ??= new SelectDownAction();

		/// <summary>
		/// Gets the <see cref="SelectLeftAction"/>.
		/// </summary>
		public static SelectLeftAction SelectLeft => selectLeft ??= new SelectLeftAction();

		/// <summary>
		/// Gets the <see cref="SelectPageDownAction"/>.
		/// </summary>
		public static SelectPageDownAction SelectPageDown => selectPageDown ??= new SelectPageDownAction();

		/// <summary>
		/// Gets the <see cref="SelectPageUpAction"/>.
		/// </summary>
		public static SelectPageUpAction SelectPageUp => selectPageUp ??= new SelectPageUpAction();

		/// <summary>
		/// Gets the <see cref="SelectRightAction"/>.
		/// </summary>
		public static SelectRightAction SelectRight => selectRight ??= new SelectRightAction();

		/// <summary>
		/// Gets the <see cref="SelectToDocumentEndAction"/>.
		/// </summary>
		public static SelectToDocumentEndAction SelectToDocumentEnd => selectToDocumentEnd ??= new SelectToDocumentEndAction();

		/// <summary>
		/// Gets the <see cref="SelectToDocumentStartAction"/>.
		/// </summary>
		public static SelectToDocumentStartAction SelectToDocumentStart => selectToDocumentStart ??= new SelectToDocumentStartAction();

		/// <summary>
		/// Gets the <see cref="SelectToLineEndAction"/>.
		/// </summary>
		public static SelectToLineEndAction SelectToLineEnd => selectToLineEnd ??= new SelectToLineEndAction();

		/// <summary>
		/// Gets the <see cref="SelectToLineStartAction"/>.
		/// </summary>
		public static SelectToLineStartAction SelectToLineStart => selectToLineStart ??= new SelectToLineStartAction();

		/// <summary>
		/// Gets the <see cref="SelectToMatchingBracketAction"/>.
		/// </summary>
		public static SelectToMatchingBracketAction SelectToMatchingBracket => selectToMatchingBracket ??= new SelectToMatchingBracketAction();

		/// <summary>
		/// Gets the <see cref="SelectToNextWordAction"/>.
		/// </summary>
		public static SelectToNextWordAction SelectToNextWord => selectToNextWord ??= new SelectToNextWordAction();

		/// <summary>
		/// Gets the <see cref="SelectToPreviousWordAction"/>.
		/// </summary>
		public static SelectToPreviousWordAction SelectToPreviousWord => selectToPreviousWord ??= new SelectToPreviousWordAction();

		/// <summary>
		/// Gets the <see cref="SelectToVisibleBottomAction"/>.
		/// </summary>
		public static SelectToVisibleBottomAction SelectToVisibleBottom => selectToVisibleBottom ??= new SelectToVisibleBottomAction();

		/// <summary>
		/// Gets the <see cref="SelectToVisibleTopAction"/>.
		/// </summary>
		public static SelectToVisibleTopAction SelectToVisibleTop => selectToVisibleTop ??= new SelectToVisibleTopAction();

		/// <summary>
		/// Gets the <see cref="SelectUpAction"/>.
		/// </summary>
		public static SelectUpAction SelectUp => selectUp ??= new SelectUpAction();

		/// <summary>
		/// Gets the <see cref="SelectWordAction"/>.
		/// </summary>
		public static SelectWordAction SelectWord => selectWord ??= new SelectWordAction();

		/// <summary>
		/// Gets the <see cref="ToggleOverwriteModeAction"/>.
		/// </summary>
		public static ToggleOverwriteModeAction ToggleOverwriteMode => toggleOverwriteMode ??= new ToggleOverwriteModeAction();

		/// <summary>
		/// Gets the <see cref="TransposeCharactersAction"/>.
		/// </summary>
		public static TransposeCharactersAction TransposeCharacters => transposeCharacters ??= new TransposeCharactersAction();

		/// <summary>
		/// Gets the <see cref="TransposeLinesAction"/>.
		/// </summary>
		public static TransposeLinesAction TransposeLines => transposeLines ??= new TransposeLinesAction();

		/// <summary>
		/// Gets the <see cref="TransposeWordsAction"/>.
		/// </summary>
		public static TransposeWordsAction TransposeWords => transposeWords ??= new TransposeWordsAction();

		/// <summary>
		/// Gets the <see cref="UndoAction"/>.
		/// </summary>
		public static UndoAction Undo => undo ??= new UndoAction();
	}

}
