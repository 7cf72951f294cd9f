namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Represents an item in the list of a completion session.
	/// </summary>
	public class CompletionItem : ICompletionItem {

		/// <summary>
		/// Initializes a new instance of the <see cref="CompletionItem"/> class.
		/// </summary>
		/// <param name="text">The text shown in the list and inserted when the item is committed.</param>
		/// <param name="imageSourceProvider">The provider of the image shown before the text, or <c>null</c>.</param>
		public CompletionItem(string text, IImageSourceProvider imageSourceProvider) : this(text, imageSourceProvider, null) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CompletionItem"/> class.
		/// </summary>
		/// <param name="text">The text shown in the list and inserted when the item is committed.</param>
		/// <param name="imageSourceProvider">The provider of the image shown before the text, or <c>null</c>.</param>
		/// <param name="descriptionProvider">The provider of the description shown beside the list, or <c>null</c>.</param>
		public CompletionItem(string text, IImageSourceProvider imageSourceProvider, IContentProvider descriptionProvider) {
			this.Text = text;
			this.ImageSourceProvider = imageSourceProvider;
			this.DescriptionProvider = descriptionProvider;
		}

		/// <summary>
		/// Gets or sets the text inserted before the caret when the item is committed, or <c>null</c> to insert <see cref="Text"/>.
		/// </summary>
		public string AutoCompletePreText { get; set; }

		/// <summary>
		/// Gets or sets the provider of the description shown beside the list while the item is selected, or <c>null</c>.
		/// </summary>
		public IContentProvider DescriptionProvider { get; set; }

		/// <summary>
		/// Gets or sets the provider of the image shown before the text, or <c>null</c>.
		/// </summary>
		public IImageSourceProvider ImageSourceProvider { get; set; }

		/// <summary>
		/// Gets or sets the short description shown at the right of the item, or <c>null</c>.
		/// </summary>
		public string InlineDescription { get; set; }

		/// <summary>
		/// Gets or sets an object that the provider keeps with the item.
		/// </summary>
		public object Tag { get; set; }

		/// <summary>
		/// Gets or sets the text shown in the list.
		/// </summary>
		public string Text { get; set; }

	}

}
