using QuaneniaSoftware.Text;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
    /// Provides constants for classification keys of display items.
    /// </summary>
    public static class DisplayItemClassificationTypeKeys {
	    /// <summary>
        /// Identifies the classification for disabled breakpoints.
        /// </summary>
        public const string BreakpointDisabled = "BreakpointDisabled";
	    /// <summary>
        /// Identifies the classification for enabled breakpoints.
        /// </summary>
        public const string BreakpointEnabled = "BreakpointEnabled";
	    /// <summary>
        /// Identifies the classification for the caret.
        /// </summary>
        public const string CaretPrimary = "CaretPrimary";
	    /// <summary>
        /// Identifies the classification for secondary carets.
        /// </summary>
        public const string CaretSecondary = "CaretSecondary";
	    /// <summary>
        /// Identifies the classification for the background behind a code snippet dependent field.
        /// </summary>
        public const string CodeSnippetDependentField = "CodeSnippetDependentField";
	    /// <summary>
        /// Identifies the classification for the background behind a code snippet field.
        /// </summary>
        public const string CodeSnippetField = "CodeSnippetField";
	    /// <summary>
        /// Identifies the classification for collapsed text.
        /// </summary>
        public const string CollapsedText = "CollapsedText";
	    /// <summary>
        /// Identifies the classification for collapsible regions.
        /// </summary>
        public const string CollapsibleRegion = "CollapsibleRegion";
	    /// <summary>
        /// Identifies the classification for column guides.
        /// </summary>
        public const string ColumnGuides = "ColumnGuides";
	    /// <summary>
        /// Identifies the classification for the current line.
        /// </summary>
        public const string CurrentLine = "CurrentLine";
	    /// <summary>
        /// Identifies the classification for the current statement being run by the debugger.
        /// </summary>
        public const string CurrentStatement = "CurrentStatement";
	    /// <summary>
        /// Identifies the classification for matching delimiter characters and keywords.
        /// </summary>
        public const string DelimiterMatching = "DelimiterMatching";
	    /// <summary>
        /// Identifies the classification for find match highlights.
        /// </summary>
        public const string FindMatchHighlight = "FindMatchHighlight";
	    /// <summary>
        /// Identifies the classification for find scope highlights.
        /// </summary>
        public const string FindScopeHighlight = "FindScopeHighlight";
	    /// <summary>
        /// Identifies the classification for selected text when the editor is inactive.
        /// </summary>
        public const string InactiveSelectedText = "InactiveSelectedText";
	    /// <summary>
        /// Identifies the classification for indentation guides.
        /// </summary>
        public const string IndentationGuides = "IndentationGuides";
	    /// <summary>
        /// Identifies the classification for the indicator margin.
        /// </summary>
        public const string IndicatorMargin = "IndicatorMargin";
	    /// <summary>
        /// Identifies the classification for the line number of the line containing the caret.
        /// </summary>
        public const string LineNumberCurrent = "LineNumberCurrent";
	    /// <summary>
        /// Identifies the classification for line numbers.
        /// </summary>
        public const string LineNumbers = "LineNumbers";
	    /// <summary>
        /// Identifies the classification for the outlining margin square.
        /// </summary>
        public const string OutliningMarginSquare = "OutliningMarginSquare";
	    /// <summary>
        /// Identifies the classification for the outlining margin vertical rule.
        /// </summary>
        public const string OutliningMarginVerticalRule = "OutliningMarginVerticalRule";
	    /// <summary>
        /// Identifies the classification for plain text.
        /// </summary>
        public const string PlainText = "PlainText";
	    /// <summary>
        /// Identifies the classification for showing edits in the editor.
        /// </summary>
        public const string RevertedChangesMark = "RevertedChangesMark";
	    /// <summary>
        /// Identifies the classification for showing edits in the editor.
        /// </summary>
        public const string SavedChangesMark = "SavedChangesMark";
	    /// <summary>
        /// Identifies the classification for selected text.
        /// </summary>
        public const string SelectedText = "SelectedText";
	    /// <summary>
        /// Identifies the classification for showing edits in the editor.
        /// </summary>
        public const string UnsavedChangesMark = "UnsavedChangesMark";
	    /// <summary>
        /// Identifies the classification for representing spaces and tabs in plain text.
        /// </summary>
        public const string VisibleWhitespace = "VisibleWhitespace";
	    /// <summary>
        /// Identifies the classification for the word wrap glyph.
        /// </summary>
        public const string WordWrapGlyph = "WordWrapGlyph";
    }
}
