namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Specifies the set of images that a <see cref="CommonImageSourceProvider"/> draws from.
	/// </summary>
	public enum CommonImageSet {

		/// <summary>
		/// Images for light backgrounds.
		/// </summary>
		MetroLight,

		/// <summary>
		/// Images for dark backgrounds.
		/// </summary>
		MetroDark,

	}

}
