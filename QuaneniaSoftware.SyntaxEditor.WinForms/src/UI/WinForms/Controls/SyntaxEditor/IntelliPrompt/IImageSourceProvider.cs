namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Provides the image shown for an IntelliPrompt item.
	/// </summary>
	public interface IImageSourceProvider {

		/// <summary>
		/// Returns the image.
		/// </summary>
		/// <returns>The image, or <c>null</c> if there is none.</returns>
		System.Drawing.Image GetImageSource();

	}

}
