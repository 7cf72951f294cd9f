namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Specifies where a license was found.
	/// </summary>
	public enum QuaneniaLicenseSourceLocation
	{
		/// <summary>
		/// No license was found.
		/// </summary>
		None,

		/// <summary>
		/// The license was found in the registry.
		/// </summary>
		Registry,
	}
}
