namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents an item in the list of a completion session.
	/// </summary>
	public interface ICompletionItem {

		/// <summary>
		/// Gets the text inserted before the caret when the item is committed, or <c>null</c> to insert <see cref="Text"/>.
		/// </summary>
		string AutoCompletePreText { get; }

		/// <summary>
		/// Gets the provider of the description shown beside the list while the item is selected, or <c>null</c>.
		/// </summary>
		IContentProvider DescriptionProvider { get; }

		/// <summary>
		/// Gets the provider of the image shown before the text, or <c>null</c>.
		/// </summary>
		IImageSourceProvider ImageSourceProvider { get; }

		/// <summary>
		/// Gets the short description shown at the right of the item, or <c>null</c>.
		/// </summary>
		string InlineDescription { get; }

		/// <summary>
		/// Gets the text shown in the list.
		/// </summary>
		string Text { get; }

	}

}
