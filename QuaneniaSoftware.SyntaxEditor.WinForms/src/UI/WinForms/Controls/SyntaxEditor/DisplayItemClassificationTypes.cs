using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Provides the classification types of the display items that an editor draws, one for each key of
	/// <see cref="DisplayItemClassificationTypeKeys"/>; a <see cref="DisplayItemClassificationTypeProvider"/> registers them.
	/// </summary>
	public static class DisplayItemClassificationTypes {
		/// <summary>
		/// The classification type of a disabled breakpoint shown in the indicator margin.
		/// </summary>
		public static readonly IClassificationType BreakpointDisabled = new ClassificationType(DisplayItemClassificationTypeKeys.BreakpointDisabled, "Breakpoint disabled");

		/// <summary>
		/// The classification type of an enabled breakpoint shown in the indicator margin.
		/// </summary>
		public static readonly IClassificationType BreakpointEnabled = new ClassificationType(DisplayItemClassificationTypeKeys.BreakpointEnabled, "Breakpoint enabled");

		/// <summary>
		/// The classification type of the primary caret color.
		/// </summary>
		public static readonly IClassificationType CaretPrimary = new ClassificationType(DisplayItemClassificationTypeKeys.CaretPrimary, "Caret primary");

		/// <summary>
		/// The classification type of the secondary caret color.
		/// </summary>
		public static readonly IClassificationType CaretSecondary = new ClassificationType(DisplayItemClassificationTypeKeys.CaretSecondary, "Caret secondary");

		/// <summary>
		/// The classification type of a code snippet dependent field marker.
		/// </summary>
		public static readonly IClassificationType CodeSnippetDependentField = new ClassificationType(DisplayItemClassificationTypeKeys.CodeSnippetDependentField, "Code snippet dependent field");

		/// <summary>
		/// The classification type of a code snippet field marker.
		/// </summary>
		public static readonly IClassificationType CodeSnippetField = new ClassificationType(DisplayItemClassificationTypeKeys.CodeSnippetField, "Code snippet field");

		/// <summary>
		/// The classification type of collapsed text in an outlined block.
		/// </summary>
		public static readonly IClassificationType CollapsedText = new ClassificationType(DisplayItemClassificationTypeKeys.CollapsedText, "Collapsed text");

		/// <summary>
		/// The classification type of a collapsible outlined region.
		/// </summary>
		public static readonly IClassificationType CollapsibleRegion = new ClassificationType(DisplayItemClassificationTypeKeys.CollapsibleRegion, "Collapsible region");

		/// <summary>
		/// The classification type of the column guides.
		/// </summary>
		public static readonly IClassificationType ColumnGuides = new ClassificationType(DisplayItemClassificationTypeKeys.ColumnGuides, "Column guides");

		/// <summary>
		/// The classification type of the current line marker.
		/// </summary>
		public static readonly IClassificationType CurrentLine = new ClassificationType(DisplayItemClassificationTypeKeys.CurrentLine, "Current line");

		/// <summary>
		/// The classification type of the current statement marker.
		/// </summary>
		public static readonly IClassificationType CurrentStatement = new ClassificationType(DisplayItemClassificationTypeKeys.CurrentStatement, "Current statement");

		/// <summary>
		/// The classification type of delimiter matching highlights.
		/// </summary>
		public static readonly IClassificationType DelimiterMatching = new ClassificationType(DisplayItemClassificationTypeKeys.DelimiterMatching, "Delimiter matching");

		/// <summary>
		/// The classification type of match document find match highlights.
		/// </summary>
		public static readonly IClassificationType FindMatchHighlight = new ClassificationType(DisplayItemClassificationTypeKeys.FindMatchHighlight, "Find match highlight");

		/// <summary>
		/// The classification type of scope find match highlights.
		/// </summary>
		public static readonly IClassificationType FindScopeHighlight = new ClassificationType(DisplayItemClassificationTypeKeys.FindScopeHighlight, "Find scope highlight");

		/// <summary>
		/// The classification type of inactive selected text.
		/// </summary>
		public static readonly IClassificationType InactiveSelectedText = new ClassificationType(DisplayItemClassificationTypeKeys.InactiveSelectedText, "Inactive selected text");

		/// <summary>
		/// The classification type of indentation guides.
		/// </summary>
		public static readonly IClassificationType IndentationGuides = new ClassificationType(DisplayItemClassificationTypeKeys.IndentationGuides, "Indentation guides");

		/// <summary>
		/// The classification type of the indicator margin background in areas without markers.
		/// </summary>
		public static readonly IClassificationType IndicatorMargin = new ClassificationType(DisplayItemClassificationTypeKeys.IndicatorMargin, "Indicator margin");

		/// <summary>
		/// The classification type of the line number margin foreground for the current line.
		/// </summary>
		public static readonly IClassificationType LineNumberCurrent = new ClassificationType(DisplayItemClassificationTypeKeys.LineNumberCurrent, "Line number current");

		/// <summary>
		/// The classification type of the line number margin foreground.
		/// </summary>
		public static readonly IClassificationType LineNumbers = new ClassificationType(DisplayItemClassificationTypeKeys.LineNumbers, "Line numbers");

		/// <summary>
		/// The classification type of the outlining margin foreground using square rendering.
		/// </summary>
		public static readonly IClassificationType OutliningMarginSquare = new ClassificationType(DisplayItemClassificationTypeKeys.OutliningMarginSquare, "Outlining margin square");

		/// <summary>
		/// The classification type of the outlining margin vertical rule.
		/// </summary>
		public static readonly IClassificationType OutliningMarginVerticalRule = new ClassificationType(DisplayItemClassificationTypeKeys.OutliningMarginVerticalRule, "Outlining margin vertical rule");

		/// <summary>
		/// The classification type of plain text.
		/// </summary>
		public static readonly IClassificationType PlainText = new ClassificationType(DisplayItemClassificationTypeKeys.PlainText, "Plain text");

		/// <summary>
		/// The classification type of the reverted changes mark shown in the indicator margin.
		/// </summary>
		public static readonly IClassificationType RevertedChangesMark = new ClassificationType(DisplayItemClassificationTypeKeys.RevertedChangesMark, "Reverted changes mark");

		/// <summary>
		/// The classification type of the saved changes mark shown in the indicator margin.
		/// </summary>
		public static readonly IClassificationType SavedChangesMark = new ClassificationType(DisplayItemClassificationTypeKeys.SavedChangesMark, "Saved changes mark");

		/// <summary>
		/// The classification type of selected text.
		/// </summary>
		public static readonly IClassificationType SelectedText = new ClassificationType(DisplayItemClassificationTypeKeys.SelectedText, "Selected text");

		/// <summary>
		/// The classification type of the unsaved changes mark shown in the indicator margin.
		/// </summary>
		public static readonly IClassificationType UnsavedChangesMark = new ClassificationType(DisplayItemClassificationTypeKeys.UnsavedChangesMark, "Unsaved changes mark");

		/// <summary>
		/// The classification type of visible whitespace.
		/// </summary>
		public static readonly IClassificationType VisibleWhitespace = new ClassificationType(DisplayItemClassificationTypeKeys.VisibleWhitespace, "Visible whitespace");

		/// <summary>
		/// The classification type of the word wrapping glyph shown in the line number margin.
		/// </summary>
		public static readonly IClassificationType WordWrapGlyph = new ClassificationType(DisplayItemClassificationTypeKeys.WordWrapGlyph, "Word wrap glyph");
	}
}
