namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Specifies the product bits that a license covers.
	/// </summary>
	/// <remarks>
	/// A license covers a product when every bit of the product's code is set in its product IDs; the
	/// values equal the <see cref="AssemblyInfo.ProductId"/> of the product assemblies.
	/// </remarks>
	public enum AlgorithmGLicenseProductCodes
	{
		/// <summary>
		/// No product.
		/// </summary>
		Invalid = 0,

		/// <summary>
		/// The Docking product.
		/// </summary>
		Docking = 0x20,

		/// <summary>
		/// The Navigation product.
		/// </summary>
		Navigation = 0x40,

		/// <summary>
		/// The SyntaxEditor product.
		/// </summary>
		SyntaxEditor = 0x100,

		/// <summary>
		/// The Wizard product.
		/// </summary>
		Wizard = 0x400,

		/// <summary>
		/// The SyntaxEditor .NET Languages Add-on.
		/// </summary>
		SyntaxEditorDotNetLanguagesAddon = 0x800,

		/// <summary>
		/// The SyntaxEditor Web Languages Add-on.
		/// </summary>
		SyntaxEditorWebLanguagesAddon = 0x1000,

		/// <summary>
		/// The Bars product.
		/// </summary>
		Bars = 0x2000,

		/// <summary>
		/// The SyntaxEditor Python Language Add-on.
		/// </summary>
		SyntaxEditorPythonLanguageAddon = 0x4000,

		/// <summary>
		/// The product bundle, which holds every product.
		/// </summary>
		Studio = Docking | Navigation | SyntaxEditor | Wizard | SyntaxEditorDotNetLanguagesAddon | SyntaxEditorWebLanguagesAddon | Bars | SyntaxEditorPythonLanguageAddon,
	}
}
