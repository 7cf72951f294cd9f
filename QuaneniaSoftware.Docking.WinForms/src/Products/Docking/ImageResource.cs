namespace QuaneniaSoftware.Products.Docking
{
	/// <summary>
	/// Specifies an image resource.
	/// </summary>
	public enum ImageResource
	{
		/// <summary>
		/// Numeric values are fixed so that code storing or comparing them keeps working; keep them
		/// stable.
		/// </summary>
		LicenseFormProductLogo = 0,
		ContextReadOnly = 1,
	}
}
