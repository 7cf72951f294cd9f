namespace QuaneniaSoftware.Text.Tagging.Implementation {

	using System;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

	/// <summary>
	/// Provides a language service that creates one tagger of a type per text view, kept in the view's properties.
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
			// One tagger per view and tagger type; the tagger removes itself from the properties when closed.
			return view.Properties.GetOrCreateSingleton<TTagger>(this.taggerType, () => (TTagger)Activator.CreateInstance(this.taggerType, view)) as ITagger<T>;
		}

	}

}
