using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace QuaneniaSoftware.Products.SyntaxEditor
{
	/// <summary>
	/// The names of resource strings.
	/// </summary>
	public enum SRName
	{
		/// <summary>
		/// ExAdornmentManagerConstructorNotFound
		/// </summary>
		ExAdornmentManagerConstructorNotFound,

		/// <summary>
		/// ExAdornmentManagerConstructorUnableToLoad
		/// </summary>
		ExAdornmentManagerConstructorUnableToLoad,

		/// <summary>
		/// ExEditActionCannotRecord
		/// </summary>
		ExEditActionCannotRecord,

		/// <summary>
		/// ExExtensionMustBeSRExtension
		/// </summary>
		ExExtensionMustBeSRExtension,

		/// <summary>
		/// ExInvalidCaretWidth
		/// </summary>
		ExInvalidCaretWidth,

		/// <summary>
		/// ExInvalidLanguageDefinitionStream
		/// </summary>
		ExInvalidLanguageDefinitionStream,

		/// <summary>
		/// ExInvalidSelectionMode
		/// </summary>
		ExInvalidSelectionMode,

		/// <summary>
		/// ExInvalidStringResourceName
		/// </summary>
		ExInvalidStringResourceName,

		/// <summary>
		/// ExNoAllTabFilter
		/// </summary>
		ExNoAllTabFilter,

		/// <summary>
		/// ExNoOutliningNodeDefinition
		/// </summary>
		ExNoOutliningNodeDefinition,

		/// <summary>
		/// ExNoOutliningSourceDefinitionReturned
		/// </summary>
		ExNoOutliningSourceDefinitionReturned,

		/// <summary>
		/// ExNoStringResource
		/// </summary>
		ExNoStringResource,

		/// <summary>
		/// ExOneAllTabFilter
		/// </summary>
		ExOneAllTabFilter,

		/// <summary>
		/// ExOutliningSourceConstructorNotFound
		/// </summary>
		ExOutliningSourceConstructorNotFound,

		/// <summary>
		/// ExOutliningSourceConstructorUnableToLoad
		/// </summary>
		ExOutliningSourceConstructorUnableToLoad,

		/// <summary>
		/// ExSessionAlreadyOpen
		/// </summary>
		ExSessionAlreadyOpen,

		/// <summary>
		/// ExTaggerConstructorNotFound
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagger")]
		ExTaggerConstructorNotFound,

		/// <summary>
		/// ExTaggerConstructorUnableToLoad
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagger")]
		ExTaggerConstructorUnableToLoad,

		/// <summary>
		/// ExTypeNotFound
		/// </summary>
		ExTypeNotFound,

		/// <summary>
		/// ExUnableToRetrieveTextBoundsForOffset
		/// </summary>
		ExUnableToRetrieveTextBoundsForOffset,

		/// <summary>
		/// ExValueGreaterThanZero
		/// </summary>
		ExValueGreaterThanZero,

		/// <summary>
		/// UIAmbientHighlightingStyleRegistryDescription
		/// </summary>
		UIAmbientHighlightingStyleRegistryDescription,

		/// <summary>
		/// UIClassificationTypeBreakpointDisabled
		/// </summary>
		UIClassificationTypeBreakpointDisabled,

		/// <summary>
		/// UIClassificationTypeBreakpointEnabled
		/// </summary>
		UIClassificationTypeBreakpointEnabled,

		/// <summary>
		/// UIClassificationTypeCaretPrimary
		/// </summary>
		UIClassificationTypeCaretPrimary,

		/// <summary>
		/// UIClassificationTypeCaretSecondary
		/// </summary>
		UIClassificationTypeCaretSecondary,

		/// <summary>
		/// UIClassificationTypeCurrentStatement
		/// </summary>
		UIClassificationTypeCurrentStatement,

		/// <summary>
		/// UIClassificationTypeCodeSnippetDependentField
		/// </summary>
		UIClassificationTypeCodeSnippetDependentField,

		/// <summary>
		/// UIClassificationTypeCodeSnippetField
		/// </summary>
		UIClassificationTypeCodeSnippetField,

		/// <summary>
		/// UIClassificationTypeCollapsedText
		/// </summary>
		UIClassificationTypeCollapsedText,

		/// <summary>
		/// UIClassificationTypeCollapsibleRegion
		/// </summary>
		UIClassificationTypeCollapsibleRegion,

		/// <summary>
		/// UIClassificationTypeColumnGuides
		/// </summary>
		UIClassificationTypeColumnGuides,

		/// <summary>
		/// UIClassificationTypeCurrentLine
		/// </summary>
		UIClassificationTypeCurrentLine,

		/// <summary>
		/// UIClassificationTypeDelimiterMatching
		/// </summary>
		UIClassificationTypeDelimiterMatching,

		/// <summary>
		/// UIClassificationTypeFindMatchHighlight
		/// </summary>
		UIClassificationTypeFindMatchHighlight,

		/// <summary>
		/// UIClassificationTypeFindScopeHighlight
		/// </summary>
		UIClassificationTypeFindScopeHighlight,

		/// <summary>
		/// UIClassificationTypeInactiveSelectedText
		/// </summary>
		UIClassificationTypeInactiveSelectedText,

		/// <summary>
		/// UIClassificationTypeIndentationGuides
		/// </summary>
		UIClassificationTypeIndentationGuides,

		/// <summary>
		/// UIClassificationTypeIndicatorMargin
		/// </summary>
		UIClassificationTypeIndicatorMargin,

		/// <summary>
		/// UIClassificationTypeLineNumberCurrent
		/// </summary>
		UIClassificationTypeLineNumberCurrent,

		/// <summary>
		/// UIClassificationTypeLineNumbers
		/// </summary>
		UIClassificationTypeLineNumbers,

		/// <summary>
		/// UIClassificationTypeOutliningMarginSquare
		/// </summary>
		UIClassificationTypeOutliningMarginSquare,

		/// <summary>
		/// UIClassificationTypeOutliningMarginVerticalRule
		/// </summary>
		UIClassificationTypeOutliningMarginVerticalRule,

		/// <summary>
		/// UIClassificationTypePlainText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "PlainText")]
		UIClassificationTypePlainText,

		/// <summary>
		/// UIClassificationTypeRevertedChangesMark
		/// </summary>
		UIClassificationTypeRevertedChangesMark,

		/// <summary>
		/// UIClassificationTypeSavedChangesMark
		/// </summary>
		UIClassificationTypeSavedChangesMark,

		/// <summary>
		/// UIClassificationTypeSelectedText
		/// </summary>
		UIClassificationTypeSelectedText,

		/// <summary>
		/// UIClassificationTypeUnsavedChangesMark
		/// </summary>
		UIClassificationTypeUnsavedChangesMark,

		/// <summary>
		/// UIClassificationTypeVisibleWhitespace
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Whitespace")]
		UIClassificationTypeVisibleWhitespace,

		/// <summary>
		/// UIClassificationTypeWordWrapGlyph
		/// </summary>
		UIClassificationTypeWordWrapGlyph,

		/// <summary>
		/// UICommandAddNextOccurrenceToSelectionText
		/// </summary>
		UICommandAddNextOccurrenceToSelectionText,

		/// <summary>
		/// UICommandApplyDefaultOutliningExpansionText
		/// </summary>
		UICommandApplyDefaultOutliningExpansionText,

		/// <summary>
		/// UICommandBackspaceText
		/// </summary>
		UICommandBackspaceText,

		/// <summary>
		/// UICommandBackspaceToPreviousWordText
		/// </summary>
		UICommandBackspaceToPreviousWordText,

		/// <summary>
		/// UICommandCancelMacroRecordingText
		/// </summary>
		UICommandCancelMacroRecordingText,

		/// <summary>
		/// UICommandCapitalizeText
		/// </summary>
		UICommandCapitalizeText,

		/// <summary>
		/// UICommandCodeBlockSelectionContractText
		/// </summary>
		UICommandCodeBlockSelectionContractText,

		/// <summary>
		/// UICommandCodeBlockSelectionExpandText
		/// </summary>
		UICommandCodeBlockSelectionExpandText,

		/// <summary>
		/// UICommandCollapseSelectionText
		/// </summary>
		UICommandCollapseSelectionText,

		/// <summary>
		/// UICommandCollapseSelectionLeftText
		/// </summary>
		UICommandCollapseSelectionLeftText,

		/// <summary>
		/// UICommandCollapseSelectionRightText
		/// </summary>
		UICommandCollapseSelectionRightText,

		/// <summary>
		/// UICommandCollapseToDefinitionsText
		/// </summary>
		UICommandCollapseToDefinitionsText,

		/// <summary>
		/// UICommandCommentLinesText
		/// </summary>
		UICommandCommentLinesText,

		/// <summary>
		/// UICommandConvertSpacesToTabsText
		/// </summary>
		UICommandConvertSpacesToTabsText,

		/// <summary>
		/// UICommandConvertTabsToSpacesText
		/// </summary>
		UICommandConvertTabsToSpacesText,

		/// <summary>
		/// UICommandCopyAndAppendToClipboardText
		/// </summary>
		UICommandCopyAndAppendToClipboardText,

		/// <summary>
		/// UICommandCopyToClipboardText
		/// </summary>
		UICommandCopyToClipboardText,

		/// <summary>
		/// UICommandCutAndAppendToClipboardText
		/// </summary>
		UICommandCutAndAppendToClipboardText,

		/// <summary>
		/// UICommandCutLineToClipboardText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "CutLine")]
		UICommandCutLineToClipboardText,

		/// <summary>
		/// UICommandCutToClipboardText
		/// </summary>
		UICommandCutToClipboardText,

		/// <summary>
		/// UICommandDeleteText
		/// </summary>
		UICommandDeleteText,

		/// <summary>
		/// UICommandDeleteBlankLinesText
		/// </summary>
		UICommandDeleteBlankLinesText,

		/// <summary>
		/// UICommandDeleteHorizontalWhitespaceText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Whitespace")]
		UICommandDeleteHorizontalWhitespaceText,

		/// <summary>
		/// UICommandDeleteLineText
		/// </summary>
		UICommandDeleteLineText,

		/// <summary>
		/// UICommandDeleteToLineEndText
		/// </summary>
		UICommandDeleteToLineEndText,

		/// <summary>
		/// UICommandDeleteToLineStartText
		/// </summary>
		UICommandDeleteToLineStartText,

		/// <summary>
		/// UICommandDeleteToNextWordText
		/// </summary>
		UICommandDeleteToNextWordText,

		/// <summary>
		/// UICommandDuplicateText
		/// </summary>
		UICommandDuplicateText,

		/// <summary>
		/// UICommandExpandAllOutliningText
		/// </summary>
		UICommandExpandAllOutliningText,

		/// <summary>
		/// UICommandFindText
		/// </summary>
		UICommandFindText,

		/// <summary>
		/// UICommandFindNextText
		/// </summary>
		UICommandFindNextText,

		/// <summary>
		/// UICommandFindNextSelectedText
		/// </summary>
		UICommandFindNextSelectedText,

		/// <summary>
		/// UICommandFindPreviousText
		/// </summary>
		UICommandFindPreviousText,

		/// <summary>
		/// UICommandFindPreviousSelectedText
		/// </summary>
		UICommandFindPreviousSelectedText,

		/// <summary>
		/// UICommandFormatDocumentText
		/// </summary>
		UICommandFormatDocumentText,

		/// <summary>
		/// UICommandFormatSelectionText
		/// </summary>
		UICommandFormatSelectionText,

		/// <summary>
		/// UICommandHideSelectionText
		/// </summary>
		UICommandHideSelectionText,

		/// <summary>
		/// UICommandIncrementalSearchText
		/// </summary>
		UICommandIncrementalSearchText,

		/// <summary>
		/// UICommandIndentText
		/// </summary>
		UICommandIndentText,

		/// <summary>
		/// UICommandInsertLineBreakText
		/// </summary>
		UICommandInsertLineBreakText,

		/// <summary>
		/// UICommandInsertTabStopOrIndentText
		/// </summary>
		UICommandInsertTabStopOrIndentText,

		/// <summary>
		/// UICommandMacroText
		/// </summary>
		UICommandMacroText,

		/// <summary>
		/// UICommandMakeLowercaseText
		/// </summary>
		UICommandMakeLowercaseText,

		/// <summary>
		/// UICommandMakeUppercaseText
		/// </summary>
		UICommandMakeUppercaseText,

		/// <summary>
		/// UICommandMoveDownText
		/// </summary>
		UICommandMoveDownText,

		/// <summary>
		/// UICommandMoveLeftText
		/// </summary>
		UICommandMoveLeftText,

		/// <summary>
		/// UICommandMovePageDownText
		/// </summary>
		UICommandMovePageDownText,

		/// <summary>
		/// UICommandMovePageUpText
		/// </summary>
		UICommandMovePageUpText,

		/// <summary>
		/// UICommandMoveRightText
		/// </summary>
		UICommandMoveRightText,

		/// <summary>
		/// UICommandMoveSelectedLinesDownText
		/// </summary>
		UICommandMoveSelectedLinesDownText,

		/// <summary>
		/// UICommandMoveSelectedLinesUpText
		/// </summary>
		UICommandMoveSelectedLinesUpText,

		/// <summary>
		/// UICommandMoveToDocumentEndText
		/// </summary>
		UICommandMoveToDocumentEndText,

		/// <summary>
		/// UICommandMoveToDocumentStartText
		/// </summary>
		UICommandMoveToDocumentStartText,

		/// <summary>
		/// UICommandMoveToLineEndText
		/// </summary>
		UICommandMoveToLineEndText,

		/// <summary>
		/// UICommandMoveToLineStartText
		/// </summary>
		UICommandMoveToLineStartText,

		/// <summary>
		/// UICommandMoveToLineStartAfterIndentationText
		/// </summary>
		UICommandMoveToLineStartAfterIndentationText,

		/// <summary>
		/// UICommandMoveToMatchingBracketText
		/// </summary>
		UICommandMoveToMatchingBracketText,

		/// <summary>
		/// UICommandMoveToNextLineStartAfterIndentationText
		/// </summary>
		UICommandMoveToNextLineStartAfterIndentationText,

		/// <summary>
		/// UICommandMoveToNextWordText
		/// </summary>
		UICommandMoveToNextWordText,

		/// <summary>
		/// UICommandMoveToPreviousLineStartAfterIndentationText
		/// </summary>
		UICommandMoveToPreviousLineStartAfterIndentationText,

		/// <summary>
		/// UICommandMoveToPreviousWordText
		/// </summary>
		UICommandMoveToPreviousWordText,

		/// <summary>
		/// UICommandMoveToVisibleBottomText
		/// </summary>
		UICommandMoveToVisibleBottomText,

		/// <summary>
		/// UICommandMoveToVisibleTopText
		/// </summary>
		UICommandMoveToVisibleTopText,

		/// <summary>
		/// UICommandMoveUpText
		/// </summary>
		UICommandMoveUpText,

		/// <summary>
		/// UICommandOpenLineAboveText
		/// </summary>
		UICommandOpenLineAboveText,

		/// <summary>
		/// UICommandOpenLineBelowText
		/// </summary>
		UICommandOpenLineBelowText,

		/// <summary>
		/// UICommandOutdentText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Outdent")]
		UICommandOutdentText,

		/// <summary>
		/// UICommandPasteFromClipboardText
		/// </summary>
		UICommandPasteFromClipboardText,

		/// <summary>
		/// UICommandPauseResumeMacroRecordingText
		/// </summary>
		UICommandPauseResumeMacroRecordingText,

		/// <summary>
		/// UICommandRedoText
		/// </summary>
		UICommandRedoText,

		/// <summary>
		/// UICommandRemoveTabStopOrOutdentText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Outdent")]
		UICommandRemoveTabStopOrOutdentText,

		/// <summary>
		/// UICommandRequestIntelliPromptAutoCompleteText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
		UICommandRequestIntelliPromptAutoCompleteText,

		/// <summary>
		/// UICommandRequestIntelliPromptCompletionSessionText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
		UICommandRequestIntelliPromptCompletionSessionText,

		/// <summary>
		/// UICommandRequestIntelliPromptInsertSnippetSessionText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
		UICommandRequestIntelliPromptInsertSnippetSessionText,

		/// <summary>
		/// UICommandRequestIntelliPromptParameterInfoSessionText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
		UICommandRequestIntelliPromptParameterInfoSessionText,

		/// <summary>
		/// UICommandRequestIntelliPromptQuickInfoSessionText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
		UICommandRequestIntelliPromptQuickInfoSessionText,

		/// <summary>
		/// UICommandRequestIntelliPromptSurroundWithSessionText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
		UICommandRequestIntelliPromptSurroundWithSessionText,

		/// <summary>
		/// UICommandReplaceText
		/// </summary>
		UICommandReplaceText,

		/// <summary>
		/// UICommandResetZoomLevelText
		/// </summary>
		UICommandResetZoomLevelText,

		/// <summary>
		/// UICommandReverseIncrementalSearchText
		/// </summary>
		UICommandReverseIncrementalSearchText,

		/// <summary>
		/// UICommandRunMacroText
		/// </summary>
		UICommandRunMacroText,

		/// <summary>
		/// UICommandScrollDownText
		/// </summary>
		UICommandScrollDownText,

		/// <summary>
		/// UICommandScrollLeftText
		/// </summary>
		UICommandScrollLeftText,

		/// <summary>
		/// UICommandScrollLineToVisibleBottomText
		/// </summary>
		UICommandScrollLineToVisibleBottomText,

		/// <summary>
		/// UICommandScrollLineToVisibleMiddleText
		/// </summary>
		UICommandScrollLineToVisibleMiddleText,

		/// <summary>
		/// UICommandScrollLineToVisibleTopText
		/// </summary>
		UICommandScrollLineToVisibleTopText,

		/// <summary>
		/// UICommandScrollPageDownText
		/// </summary>
		UICommandScrollPageDownText,

		/// <summary>
		/// UICommandScrollPageUpText
		/// </summary>
		UICommandScrollPageUpText,

		/// <summary>
		/// UICommandScrollRightText
		/// </summary>
		UICommandScrollRightText,

		/// <summary>
		/// UICommandScrollToDocumentEndText
		/// </summary>
		UICommandScrollToDocumentEndText,

		/// <summary>
		/// UICommandScrollToDocumentStartText
		/// </summary>
		UICommandScrollToDocumentStartText,

		/// <summary>
		/// UICommandScrollUpText
		/// </summary>
		UICommandScrollUpText,

		/// <summary>
		/// UICommandSelectAllText
		/// </summary>
		UICommandSelectAllText,

		/// <summary>
		/// UICommandSelectBlockDownText
		/// </summary>
		UICommandSelectBlockDownText,

		/// <summary>
		/// UICommandSelectBlockLeftText
		/// </summary>
		UICommandSelectBlockLeftText,

		/// <summary>
		/// UICommandSelectBlockRightText
		/// </summary>
		UICommandSelectBlockRightText,

		/// <summary>
		/// UICommandSelectBlockToNextWordText
		/// </summary>
		UICommandSelectBlockToNextWordText,

		/// <summary>
		/// UICommandSelectBlockToPreviousWordText
		/// </summary>
		UICommandSelectBlockToPreviousWordText,

		/// <summary>
		/// UICommandSelectBlockUpText
		/// </summary>
		UICommandSelectBlockUpText,

		/// <summary>
		/// UICommandSelectDownText
		/// </summary>
		UICommandSelectDownText,

		/// <summary>
		/// UICommandSelectLeftText
		/// </summary>
		UICommandSelectLeftText,

		/// <summary>
		/// UICommandSelectPageDownText
		/// </summary>
		UICommandSelectPageDownText,

		/// <summary>
		/// UICommandSelectPageUpText
		/// </summary>
		UICommandSelectPageUpText,

		/// <summary>
		/// UICommandSelectRightText
		/// </summary>
		UICommandSelectRightText,

		/// <summary>
		/// UICommandSelectToDocumentEndText
		/// </summary>
		UICommandSelectToDocumentEndText,

		/// <summary>
		/// UICommandSelectToDocumentStartText
		/// </summary>
		UICommandSelectToDocumentStartText,

		/// <summary>
		/// UICommandSelectToLineEndText
		/// </summary>
		UICommandSelectToLineEndText,

		/// <summary>
		/// UICommandSelectToLineStartText
		/// </summary>
		UICommandSelectToLineStartText,

		/// <summary>
		/// UICommandSelectToLineStartAfterIndentationText
		/// </summary>
		UICommandSelectToLineStartAfterIndentationText,

		/// <summary>
		/// UICommandSelectToMatchingBracketText
		/// </summary>
		UICommandSelectToMatchingBracketText,

		/// <summary>
		/// UICommandSelectToNextWordText
		/// </summary>
		UICommandSelectToNextWordText,

		/// <summary>
		/// UICommandSelectToPreviousWordText
		/// </summary>
		UICommandSelectToPreviousWordText,

		/// <summary>
		/// UICommandSelectToVisibleBottomText
		/// </summary>
		UICommandSelectToVisibleBottomText,

		/// <summary>
		/// UICommandSelectToVisibleTopText
		/// </summary>
		UICommandSelectToVisibleTopText,

		/// <summary>
		/// UICommandSelectUpText
		/// </summary>
		UICommandSelectUpText,

		/// <summary>
		/// UICommandSelectWordText
		/// </summary>
		UICommandSelectWordText,

		/// <summary>
		/// UICommandStartAutomaticOutliningText
		/// </summary>
		UICommandStartAutomaticOutliningText,

		/// <summary>
		/// UICommandStopHidingCurrentText
		/// </summary>
		UICommandStopHidingCurrentText,

		/// <summary>
		/// UICommandStopOutliningText
		/// </summary>
		UICommandStopOutliningText,

		/// <summary>
		/// UICommandTabifySelectedLinesText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tabify")]
		UICommandTabifySelectedLinesText,

		/// <summary>
		/// UICommandToggleAllOutliningExpansionText
		/// </summary>
		UICommandToggleAllOutliningExpansionText,

		/// <summary>
		/// UICommandToggleCharacterCasingText
		/// </summary>
		UICommandToggleCharacterCasingText,

		/// <summary>
		/// UICommandToggleMacroRecordingText
		/// </summary>
		UICommandToggleMacroRecordingText,

		/// <summary>
		/// UICommandToggleOutliningExpansionText
		/// </summary>
		UICommandToggleOutliningExpansionText,

		/// <summary>
		/// UICommandToggleOverwriteModeText
		/// </summary>
		UICommandToggleOverwriteModeText,

		/// <summary>
		/// UICommandTransposeCharactersText
		/// </summary>
		UICommandTransposeCharactersText,

		/// <summary>
		/// UICommandTransposeLinesText
		/// </summary>
		UICommandTransposeLinesText,

		/// <summary>
		/// UICommandTransposeWordsText
		/// </summary>
		UICommandTransposeWordsText,

		/// <summary>
		/// UICommandTrimAllTrailingWhitespaceText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Whitespace")]
		UICommandTrimAllTrailingWhitespaceText,

		/// <summary>
		/// UICommandTrimTrailingWhitespaceText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Whitespace")]
		UICommandTrimTrailingWhitespaceText,

		/// <summary>
		/// UICommandUncommentLinesText
		/// </summary>
		UICommandUncommentLinesText,

		/// <summary>
		/// UICommandUndoText
		/// </summary>
		UICommandUndoText,

		/// <summary>
		/// UICommandUntabifySelectedLinesText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Untabify")]
		UICommandUntabifySelectedLinesText,

		/// <summary>
		/// UICommandZoomInText
		/// </summary>
		UICommandZoomInText,

		/// <summary>
		/// UICommandZoomOutText
		/// </summary>
		UICommandZoomOutText,

		/// <summary>
		/// UIEditorSearchScopeDocumentText
		/// </summary>
		UIEditorSearchScopeDocumentText,

		/// <summary>
		/// UIEditorSearchScopeSelectionText
		/// </summary>
		UIEditorSearchScopeSelectionText,

		/// <summary>
		/// UIEditorSearchViewFindAllButtonText
		/// </summary>
		UIEditorSearchViewFindAllButtonText,

		/// <summary>
		/// UIEditorSearchViewFindModeText
		/// </summary>
		UIEditorSearchViewFindModeText,

		/// <summary>
		/// UIEditorSearchViewFindNextButtonText
		/// </summary>
		UIEditorSearchViewFindNextButtonText,

		/// <summary>
		/// UIEditorSearchViewFindOptionsExpanderHeaderText
		/// </summary>
		UIEditorSearchViewFindOptionsExpanderHeaderText,

		/// <summary>
		/// UIEditorSearchViewFindWhatLabelText
		/// </summary>
		UIEditorSearchViewFindWhatLabelText,

		/// <summary>
		/// UIEditorSearchViewMatchCaseCheckBoxText
		/// </summary>
		UIEditorSearchViewMatchCaseCheckBoxText,

		/// <summary>
		/// UIEditorSearchViewMatchWholeWordCheckBoxText
		/// </summary>
		UIEditorSearchViewMatchWholeWordCheckBoxText,

		/// <summary>
		/// UIEditorSearchViewReplaceAllButtonText
		/// </summary>
		UIEditorSearchViewReplaceAllButtonText,

		/// <summary>
		/// UIEditorSearchViewReplaceModeText
		/// </summary>
		UIEditorSearchViewReplaceModeText,

		/// <summary>
		/// UIEditorSearchViewReplaceNextButtonText
		/// </summary>
		UIEditorSearchViewReplaceNextButtonText,

		/// <summary>
		/// UIEditorSearchViewReplaceWithLabelText
		/// </summary>
		UIEditorSearchViewReplaceWithLabelText,

		/// <summary>
		/// UIEditorSearchViewSearchHiddenTextCheckBoxText
		/// </summary>
		UIEditorSearchViewSearchHiddenTextCheckBoxText,

		/// <summary>
		/// UIEditorSearchViewSearchScopeLabelText
		/// </summary>
		UIEditorSearchViewSearchScopeLabelText,

		/// <summary>
		/// UIEditorSearchViewSearchTypeLabelText
		/// </summary>
		UIEditorSearchViewSearchTypeLabelText,

		/// <summary>
		/// UIEditorSearchViewSearchUpCheckBoxText
		/// </summary>
		UIEditorSearchViewSearchUpCheckBoxText,

		/// <summary>
		/// UIIntelliPromptCodeSnippetSelectorInsertSnippetText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
		UIIntelliPromptCodeSnippetSelectorInsertSnippetText,

		/// <summary>
		/// UIIntelliPromptCodeSnippetSelectorSurroundWithText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
		UIIntelliPromptCodeSnippetSelectorSurroundWithText,

		/// <summary>
		/// UIIntelliPromptCompletionListNoItemsText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
		UIIntelliPromptCompletionListNoItemsText,

		/// <summary>
		/// UIIntelliPromptPopupContentCodeSnippetShortcutPrefix
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
		UIIntelliPromptPopupContentCodeSnippetShortcutPrefix,

		/// <summary>
		/// UIKeyAddText
		/// </summary>
		UIKeyAddText,

		/// <summary>
		/// UIKeyBackText
		/// </summary>
		UIKeyBackText,

		/// <summary>
		/// UIKeyD0Text
		/// </summary>
		UIKeyD0Text,

		/// <summary>
		/// UIKeyD1Text
		/// </summary>
		UIKeyD1Text,

		/// <summary>
		/// UIKeyD2Text
		/// </summary>
		UIKeyD2Text,

		/// <summary>
		/// UIKeyD3Text
		/// </summary>
		UIKeyD3Text,

		/// <summary>
		/// UIKeyD4Text
		/// </summary>
		UIKeyD4Text,

		/// <summary>
		/// UIKeyD5Text
		/// </summary>
		UIKeyD5Text,

		/// <summary>
		/// UIKeyD6Text
		/// </summary>
		UIKeyD6Text,

		/// <summary>
		/// UIKeyD7Text
		/// </summary>
		UIKeyD7Text,

		/// <summary>
		/// UIKeyD8Text
		/// </summary>
		UIKeyD8Text,

		/// <summary>
		/// UIKeyD9Text
		/// </summary>
		UIKeyD9Text,

		/// <summary>
		/// UIKeyDecimalText
		/// </summary>
		UIKeyDecimalText,

		/// <summary>
		/// UIKeyDeleteText
		/// </summary>
		UIKeyDeleteText,

		/// <summary>
		/// UIKeyDivideText
		/// </summary>
		UIKeyDivideText,

		/// <summary>
		/// UIKeyDownText
		/// </summary>
		UIKeyDownText,

		/// <summary>
		/// UIKeyEscapeText
		/// </summary>
		UIKeyEscapeText,

		/// <summary>
		/// UIKeyInsertText
		/// </summary>
		UIKeyInsertText,

		/// <summary>
		/// UIKeyLeftText
		/// </summary>
		UIKeyLeftText,

		/// <summary>
		/// UIKeyLWinText
		/// </summary>
		UIKeyLWinText,

		/// <summary>
		/// UIKeyMultiplyText
		/// </summary>
		UIKeyMultiplyText,

		/// <summary>
		/// UIKeyNumPad0Text
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Num")]
		UIKeyNumPad0Text,

		/// <summary>
		/// UIKeyNumPad1Text
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Num")]
		UIKeyNumPad1Text,

		/// <summary>
		/// UIKeyNumPad2Text
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Num")]
		UIKeyNumPad2Text,

		/// <summary>
		/// UIKeyNumPad3Text
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Num")]
		UIKeyNumPad3Text,

		/// <summary>
		/// UIKeyNumPad4Text
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Num")]
		UIKeyNumPad4Text,

		/// <summary>
		/// UIKeyNumPad5Text
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Num")]
		UIKeyNumPad5Text,

		/// <summary>
		/// UIKeyNumPad6Text
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Num")]
		UIKeyNumPad6Text,

		/// <summary>
		/// UIKeyNumPad7Text
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Num")]
		UIKeyNumPad7Text,

		/// <summary>
		/// UIKeyNumPad8Text
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Num")]
		UIKeyNumPad8Text,

		/// <summary>
		/// UIKeyNumPad9Text
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Num")]
		UIKeyNumPad9Text,

		/// <summary>
		/// UIKeyOemCloseBracketsText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemCloseBracketsText,

		/// <summary>
		/// UIKeyOemCommaText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemCommaText,

		/// <summary>
		/// UIKeyOemMinusText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemMinusText,

		/// <summary>
		/// UIKeyOemOpenBracketsText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemOpenBracketsText,

		/// <summary>
		/// UIKeyOemPeriodText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemPeriodText,

		/// <summary>
		/// UIKeyOemPipeText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemPipeText,

		/// <summary>
		/// UIKeyOemPlusText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemPlusText,

		/// <summary>
		/// UIKeyOemQuestionText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemQuestionText,

		/// <summary>
		/// UIKeyOemQuotesText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemQuotesText,

		/// <summary>
		/// UIKeyOemSemicolonText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemSemicolonText,

		/// <summary>
		/// UIKeyOemTildeText
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oem")]
		UIKeyOemTildeText,

		/// <summary>
		/// UIKeyPageDownText
		/// </summary>
		UIKeyPageDownText,

		/// <summary>
		/// UIKeyPageUpText
		/// </summary>
		UIKeyPageUpText,

		/// <summary>
		/// UIKeyPauseText
		/// </summary>
		UIKeyPauseText,

		/// <summary>
		/// UIKeyReturnText
		/// </summary>
		UIKeyReturnText,

		/// <summary>
		/// UIKeyRightText
		/// </summary>
		UIKeyRightText,

		/// <summary>
		/// UIKeyRWinText
		/// </summary>
		UIKeyRWinText,

		/// <summary>
		/// UIKeySubtractText
		/// </summary>
		UIKeySubtractText,

		/// <summary>
		/// UIKeyUpText
		/// </summary>
		UIKeyUpText,

		/// <summary>
		/// UIMenuItemCopyText
		/// </summary>
		UIMenuItemCopyText,

		/// <summary>
		/// UIMenuItemCutText
		/// </summary>
		UIMenuItemCutText,

		/// <summary>
		/// UIMenuItemDeleteText
		/// </summary>
		UIMenuItemDeleteText,

		/// <summary>
		/// UIMenuItemPasteText
		/// </summary>
		UIMenuItemPasteText,

		/// <summary>
		/// UIMenuItemSelectAllText
		/// </summary>
		UIMenuItemSelectAllText,

		/// <summary>
		/// UIMenuItemRedoText
		/// </summary>
		UIMenuItemRedoText,

		/// <summary>
		/// UIMenuItemUndoText
		/// </summary>
		UIMenuItemUndoText,

		/// <summary>
		/// UIModifierKeysAltText
		/// </summary>
		UIModifierKeysAltText,

		/// <summary>
		/// UIModifierKeysControlText
		/// </summary>
		UIModifierKeysControlText,

		/// <summary>
		/// UIModifierKeysDelimiterText
		/// </summary>
		UIModifierKeysDelimiterText,

		/// <summary>
		/// UIModifierKeysShiftText
		/// </summary>
		UIModifierKeysShiftText,

		/// <summary>
		/// UIPrinterPageNumberText
		/// </summary>
		UIPrinterPageNumberText,

		/// <summary>
		/// UIPrinterPageNumberAndCountText
		/// </summary>
		UIPrinterPageNumberAndCountText,

		/// <summary>
		/// UIPrintPreviewWindowTitle
		/// </summary>
		UIPrintPreviewWindowTitle,

		/// <summary>
		/// UISearchOverlayPaneCloseButtonToolTip
		/// </summary>
		UISearchOverlayPaneCloseButtonToolTip,

		/// <summary>
		/// UISearchOverlayPaneFindAllButtonToolTip
		/// </summary>
		UISearchOverlayPaneFindAllButtonToolTip,

		/// <summary>
		/// UISearchOverlayPaneFindNextButtonToolTip
		/// </summary>
		UISearchOverlayPaneFindNextButtonToolTip,

		/// <summary>
		/// UISearchOverlayPaneFindWhatTextBoxPlaceholderText
		/// </summary>
		UISearchOverlayPaneFindWhatTextBoxPlaceholderText,

		/// <summary>
		/// UISearchOverlayPaneMatchCaseButtonToolTip
		/// </summary>
		UISearchOverlayPaneMatchCaseButtonToolTip,

		/// <summary>
		/// UISearchOverlayPaneMatchWholeWordButtonToolTip
		/// </summary>
		UISearchOverlayPaneMatchWholeWordButtonToolTip,

		/// <summary>
		/// UISearchOverlayPaneReplaceAllButtonToolTip
		/// </summary>
		UISearchOverlayPaneReplaceAllButtonToolTip,

		/// <summary>
		/// UISearchOverlayPaneReplaceNextButtonToolTip
		/// </summary>
		UISearchOverlayPaneReplaceNextButtonToolTip,

		/// <summary>
		/// UISearchOverlayPaneReplaceWithTextBoxPlaceholderText
		/// </summary>
		UISearchOverlayPaneReplaceWithTextBoxPlaceholderText,

		/// <summary>
		/// UISearchOverlayPaneSearchUpButtonToolTip
		/// </summary>
		UISearchOverlayPaneSearchUpButtonToolTip,

		/// <summary>
		/// UISearchOverlayPaneToggleReplaceButtonToolTip
		/// </summary>
		UISearchOverlayPaneToggleReplaceButtonToolTip,

		/// <summary>
		/// UISearchOverlayPaneUseRegularExpressionsButtonToolTip
		/// </summary>
		UISearchOverlayPaneUseRegularExpressionsButtonToolTip,
	}
}
