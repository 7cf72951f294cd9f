/*
 * Defines one shared ITextChangeType value for each kind of edit the editor makes, such as typing,
 * pasting, indenting or transposing. Each field is static and readonly, so it is built once when
 * the class is first used, and every read returns that same instance. Each value is built from a
 * key and a display label.
 */
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides the types of the text changes the editor makes.
	/// </summary>
	public static class TextChangeTypes
	{
		/// <summary>
		/// In each pair, the first string is the same as the field name and the second is a
		/// readable label with spaces or hyphens, as in "AutoCorrect" and "Auto-correct".
		/// </summary>
		public static readonly ITextChangeType AutoCorrect = new TextChangeTypeInfo("AutoCorrect", "Auto-correct");
		public static readonly ITextChangeType AutoFormat = new TextChangeTypeInfo("AutoFormat", "Auto-format");
		public static readonly ITextChangeType AutoIndent = new TextChangeTypeInfo("AutoIndent", "Auto-indent");
		public static readonly ITextChangeType ConvertSpacesToTabs = new TextChangeTypeInfo("ConvertSpacesToTabs", "Convert spaces to tabs");
		public static readonly ITextChangeType ConvertTabsToSpaces = new TextChangeTypeInfo("ConvertTabsToSpaces", "Convert tabs to spaces");
		/// <summary>
		/// The key and the label of Custom are the same string.
		/// </summary>
		public static readonly ITextChangeType Custom = new TextChangeTypeInfo("Custom", "Custom");
		public static readonly ITextChangeType Cut = new TextChangeTypeInfo("Cut", "Cut");
		public static readonly ITextChangeType Delete = new TextChangeTypeInfo("Delete", "Delete");
		public static readonly ITextChangeType DragAndDrop = new TextChangeTypeInfo("DragAndDrop", "Drag and drop");
		public static readonly ITextChangeType Duplicate = new TextChangeTypeInfo("Duplicate", "Duplicate");
		public static readonly ITextChangeType Enter = new TextChangeTypeInfo("Enter", "Enter");
		public static readonly ITextChangeType Indent = new TextChangeTypeInfo("Indent", "Indent");
		/// <summary>
		/// Moving lines down and moving them up are separate instances, so the two directions stay
		/// apart.
		/// </summary>
		public static readonly ITextChangeType MoveSelectedLinesDown = new TextChangeTypeInfo("MoveSelectedLinesDown", "Move selected lines down");
		public static readonly ITextChangeType MoveSelectedLinesUp = new TextChangeTypeInfo("MoveSelectedLinesUp", "Move selected lines up");
		public static readonly ITextChangeType OpenLine = new TextChangeTypeInfo("OpenLine", "Open line");
		public static readonly ITextChangeType Paste = new TextChangeTypeInfo("Paste", "Paste");
		/// <summary>
		/// Replace and ReplaceAll are separate values with distinct keys, so a single replacement
		/// is not confused with a replace-all.
		/// </summary>
		public static readonly ITextChangeType Replace = new TextChangeTypeInfo("Replace", "Replace");
		public static readonly ITextChangeType ReplaceAll = new TextChangeTypeInfo("ReplaceAll", "Replace all");
		public static readonly ITextChangeType TextReplacement = new TextChangeTypeInfo("TextReplacement", "Text replacement");
		public static readonly ITextChangeType TransposeCharacters = new TextChangeTypeInfo("TransposeCharacters", "Transpose characters");
		/// <summary>
		/// Transposing lines, characters and words each have their own value.
		/// </summary>
		public static readonly ITextChangeType TransposeLines = new TextChangeTypeInfo("TransposeLines", "Transpose lines");
		public static readonly ITextChangeType TransposeWords = new TextChangeTypeInfo("TransposeWords", "Transpose words");
		public static readonly ITextChangeType TrimTrailingWhitespace = new TextChangeTypeInfo("TrimTrailingWhitespace", "Trim trailing whitespace");
		public static readonly ITextChangeType Typing = new TextChangeTypeInfo("Typing", "Typing");
	}
}
