namespace QuaneniaSoftware.Text.Tagging.Implementation {

	using System;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

	/// <summary>
	/// Provides a language service that creates one tagger of a type per text view and the document it shows.
	/// </summary>
	/// <typeparam name="TTagger">The type of tagger.</typeparam>
	public class TextViewTaggerProvider<TTagger> : TaggerProviderBase<TTagger>, ITextViewTaggerProvider
		where TTagger : class {

		private readonly Type taggerType;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextViewTaggerProvider{TTagger}"/> class.
		/// </summary>
		/// <param name="taggerType">The type of tagger to create, which has a constructor taking the <see cref="ITextView"/>.</param>
		public TextViewTaggerProvider(Type taggerType) {
			if (taggerType == null)
				throw new ArgumentNullException(nameof(taggerType));
			this.taggerType = taggerType;
		}

		/// <inheritdoc/>
		public ITagger<T> GetTagger<T>(ITextView view) where T : ITag {
			if (view == null)
				throw new ArgumentNullException(nameof(view));
			if (!typeof(ITagger<T>).IsAssignableFrom(this.taggerType))
				return null;
			// One tagger per view and tagger type, kept as a document's are, in the properties of the view's document, which the
			// tagger leaves when closed (a language's tagger closes with its language); it is closed when the view leaves the document.
			return view.SyntaxEditor.Document.Properties.GetOrCreateSingleton<TTagger>(Tuple.Create(view, this.taggerType), () => {
				TTagger tagger = (TTagger)Activator.CreateInstance(this.taggerType, view);
				EventHandler<EditorDocumentChangedEventArgs> onDocumentChanged = null;
				onDocumentChanged = (sender, e) => {
					view.SyntaxEditor.DocumentChanged -= onDocumentChanged;
					this.taggerType.GetMethod("Close", Type.EmptyTypes)?.Invoke(tagger, null);
				};
				view.SyntaxEditor.DocumentChanged += onDocumentChanged;
				return tagger;
			}) as ITagger<T>;
		}

	}

}
