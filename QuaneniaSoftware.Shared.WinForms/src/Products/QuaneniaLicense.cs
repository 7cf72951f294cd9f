using System;
using System.ComponentModel;
using System.Globalization;

namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Represents a license of a Quanenia product, as the <see cref="QuaneniaLicenseManager"/> found it.
	/// </summary>
	public sealed class QuaneniaLicense : License
	{
		/// <summary>
		/// The <see cref="ExceptionType"/> of a license that does not license the product.
		/// </summary>
		internal const int NoValidLicenseExceptionType = 6;

		#region Private Fields
		private readonly AssemblyInfo assemblyInfo;
		private int exceptionType;
		private bool isValid;
		private string licenseKey;
		private string licensee;
		private AssemblyLicenseType licenseType;
		private int organizationID;
		private uint productIDs;
		private QuaneniaLicenseSourceLocation sourceLocation;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="QuaneniaLicense"/> class that licenses nothing.
		/// </summary>
		/// <param name="assemblyInfo">The <see cref="AssemblyInfo"/> of the product the license is for.</param>
		internal QuaneniaLicense(AssemblyInfo assemblyInfo)
		{
			this.assemblyInfo = assemblyInfo ?? throw new ArgumentNullException(nameof(assemblyInfo));
			this.exceptionType = NoValidLicenseExceptionType;
			this.licenseKey = string.Empty;
			this.licensee = string.Empty;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the <see cref="AssemblyInfo"/> of the product the license is for.
		/// </summary>
		public AssemblyInfo AssemblyInfo
		{
			get { return this.assemblyInfo; }
		}

		/// <summary>
		/// Gets the code of the licensing error, or zero when the license is valid.
		/// </summary>
		public int ExceptionType
		{
			get { return this.exceptionType; }
			internal set { this.exceptionType = value; }
		}

		/// <summary>
		/// Gets the license key in its display form.
		/// </summary>
		public string ExpandedLicenseKey
		{
			get { return this.licenseKey; }
		}

		/// <summary>
		/// Gets whether the license is valid for the product.
		/// </summary>
		public bool IsValid
		{
			get { return this.isValid; }
			internal set { this.isValid = value; }
		}

		/// <summary>
		/// Gets the license key.
		/// </summary>
		public override string LicenseKey
		{
			get { return this.licenseKey; }
		}

		/// <summary>
		/// Gets the name of the licensee.
		/// </summary>
		public string Licensee
		{
			get { return this.licensee; }
			internal set { this.licensee = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets the type of the license.
		/// </summary>
		public AssemblyLicenseType LicenseType
		{
			get { return this.licenseType; }
			internal set { this.licenseType = value; }
		}

		/// <summary>
		/// Gets the identifier of the licensed organization.
		/// </summary>
		public int OrganizationID
		{
			get { return this.organizationID; }
			internal set { this.organizationID = value; }
		}

		/// <summary>
		/// Gets the framework of the product the license is for.
		/// </summary>
		public AssemblyPlatform Platform
		{
			get { return this.assemblyInfo.Platform; }
		}

		/// <summary>
		/// Gets the <see cref="AlgorithmGLicenseProductCodes"/> bits of the products the license covers.
		/// </summary>
		public uint ProductIDs
		{
			get { return this.productIDs; }
			internal set { this.productIDs = value; }
		}

		/// <summary>
		/// Gets where the license was found.
		/// </summary>
		public QuaneniaLicenseSourceLocation SourceLocation
		{
			get { return this.sourceLocation; }
			internal set { this.sourceLocation = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Releases the resources used by the license.
		/// </summary>
		public override void Dispose()
		{
		}

		/// <summary>
		/// Returns a one-line description of the license status.
		/// </summary>
		/// <returns>A one-line description of the license status.</returns>
		public string GetQuickInfo()
		{
			if (this.isValid)
				return string.Format(CultureInfo.CurrentCulture, "{0} license of {1} for {2}.", this.licenseType, this.assemblyInfo.Product, this.licensee);
			if (!string.IsNullOrEmpty(this.licenseKey))
				return string.Format(CultureInfo.CurrentCulture, "The {0} license key of {1} could not be verified.", this.licenseType, this.assemblyInfo.Product);
			return string.Format(CultureInfo.CurrentCulture, "No valid license was found for {0}.", this.assemblyInfo.Product);
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Sets the license key.
		/// </summary>
		/// <param name="key">The license key.</param>
		internal void SetLicenseKey(string key)
		{
			this.licenseKey = key ?? string.Empty;
		}

		#endregion
	}
}
