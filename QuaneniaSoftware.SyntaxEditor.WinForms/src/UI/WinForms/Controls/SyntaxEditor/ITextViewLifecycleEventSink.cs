namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a language service that is told when a text view starts or stops showing a document of its language.
	/// </summary>
	public interface ITextViewLifecycleEventSink {

		/// <summary>
		/// Called when a view starts showing a document of the language.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/>.</param>
		void NotifyViewAttached(ITextView view);

		/// <summary>
		/// Called when a view stops showing a document of the language.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/>.</param>
		void NotifyViewDetached(ITextView view);

	}

}
