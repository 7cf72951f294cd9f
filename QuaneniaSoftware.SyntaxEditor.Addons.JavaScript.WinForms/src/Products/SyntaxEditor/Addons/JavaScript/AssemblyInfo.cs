namespace QuaneniaSoftware.Products.SyntaxEditor.Addons.JavaScript
{

	/// <summary>
	/// Contains information about this assembly.
	/// </summary>
	public sealed class AssemblyInfo : QuaneniaSoftware.Products.AssemblyInfo
	{
		private static AssemblyInfo _instance;

		/// <summary>
		/// Returns an instance of this class.
		/// </summary>
		public static AssemblyInfo Instance
		{
			get
			{
				if (_instance == null)
					_instance = new AssemblyInfo();
				return _instance;
			}
		}

		/// <summary>
		/// Returns the license type for this assembly.
		/// </summary>
		public override AssemblyLicenseType LicenseType
		{
			get { return AssemblyLicenseType.ProfessionalEdition; }
		}

		/// <summary>
		/// Returns the platform for this assembly.
		/// </summary>
		public override AssemblyPlatform Platform
		{
			get { return AssemblyPlatform.WinForms; }
		}

		/// <summary>
		/// Returns the product code for the product this assembly comes from.
		/// </summary>
		public sealed override string ProductCode
		{
			get { return "SE.AJS.WF"; }
		}

		/// <summary>
		/// Returns the product id for the product this assembly comes from.
		/// </summary>
		public sealed override int ProductId
		{
			get { return 4096; }
		}

		/// <summary>
		/// Private constructor used for singleton pattern.
		/// </summary>
		private AssemblyInfo()
			: base()
		{
		}

	}

}
