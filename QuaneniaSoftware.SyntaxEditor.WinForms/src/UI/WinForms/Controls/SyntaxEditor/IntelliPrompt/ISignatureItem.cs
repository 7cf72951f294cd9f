namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents a signature shown by a parameter info session.
	/// </summary>
	public interface ISignatureItem {

		/// <summary>
		/// Gets the provider of the content that shows the signature.
		/// </summary>
		IContentProvider ContentProvider { get; }

		/// <summary>
		/// Gets an object that the provider keeps with the signature.
		/// </summary>
		object Tag { get; }

	}

}
