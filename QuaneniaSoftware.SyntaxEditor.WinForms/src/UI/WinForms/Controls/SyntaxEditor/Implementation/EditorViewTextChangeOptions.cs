using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using Range = QuaneniaSoftware.Text.Utility.Range;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation
{
	/// <summary>
	/// Represents the options of a text change that an <see cref="IEditorView"/> makes to its selection.
	/// </summary>
	public class EditorViewTextChangeOptions : TextChangeOptions
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EditorViewTextChangeOptions"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that makes the change, which becomes its source.</param>
		public EditorViewTextChangeOptions(IEditorView view)
		{
			Source = view;
			VirtualCharacterFill = true;
		}

		/// <summary>
		/// Gets or sets the function that adjusts the range of character indexes edited on each line of a block selection.
		/// </summary>
		/// <value>The function, given the view line and its character index range, or <c>null</c> to edit the range as it is.</value>
		public Func<ITextViewLine, Range, Range> BlockEditRangeAdjustFunc { get; set; }

		/// <summary>
		/// Gets or sets whether the change applies to every selected range rather than to the primary one alone.
		/// </summary>
		public bool CanApplyToMultipleSelections { get; set; }

		/// <summary>
		/// Gets or sets whether the inserted text is a block, one line of it on each line from the caret down.
		/// </summary>
		public bool IsBlock { get; set; }

		/// <summary>
		/// Gets or sets whether the inserted text is selected afterwards.
		/// </summary>
		public bool SelectInsertedText { get; set; }

		/// <summary>
		/// Gets or sets whether virtual space before an edit is filled with whitespace first.
		/// </summary>
		/// <value><c>true</c> (the default) to fill virtual space; otherwise, <c>false</c>.</value>
		public bool VirtualCharacterFill { get; set; }

		/// <summary>
		/// Gets or sets the function that gives the range to edit for an empty selection range, from its caret position.
		/// </summary>
		/// <value>The function, or <c>null</c> to edit the empty range as it is.</value>
		public Func<TextPosition, TextPositionRange> ZeroLengthEditRangeAdjustFunc { get; set; }
	}
}
