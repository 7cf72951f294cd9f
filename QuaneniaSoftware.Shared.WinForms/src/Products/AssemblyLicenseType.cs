namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Specifies the license type of an assembly or of a license.
	/// </summary>
	public enum AssemblyLicenseType
	{
		/// <summary>
		/// No license type.
		/// </summary>
		None = 0,

		/// <summary>
		/// A full license.
		/// </summary>
		Full,

		/// <summary>
		/// An evaluation license.
		/// </summary>
		Evaluation,

		/// <summary>
		/// A trial build.
		/// </summary>
		Trial,

		/// <summary>
		/// A beta build.
		/// </summary>
		Beta,

		/// <summary>
		/// A pre-release build.
		/// </summary>
		Prerelease,

		/// <summary>
		/// A commercial build.
		/// </summary>
		Commercial,

		/// <summary>
		/// An LGPL build.
		/// </summary>
		LGPL,

		/// <summary>
		/// A build that ships with its .NET source code.
		/// </summary>
		DotNetSource,

		/// <summary>
		/// A professional edition build.
		/// </summary>
		ProfessionalEdition,
	}
}
