namespace QuaneniaSoftware.Products.Wizard
{
	using QuaneniaSoftware.Products;

	/// <summary>
	/// Implements the assembly information class.
	/// </summary>
	public sealed class AssemblyInfo : QuaneniaSoftware.Products.AssemblyInfo
	{
		// Class level member variables
		private static AssemblyInfo _instance = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="AssemblyInfo"/> class.
		/// </summary>
		private AssemblyInfo() : base()
		{}

		#region Public Static Properties

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		/// <value>The singleton instance.</value>
		public static AssemblyInfo Instance
		{
			get
			{
				if (_instance == null)
					_instance = new AssemblyInfo();

				return _instance;
			}
		}

		#endregion

		#region Public Overridden Properties

		/// <summary>
		/// Gets the license type.
		/// </summary>
		/// <value>The license type.</value>
		public override AssemblyLicenseType LicenseType
		{
			get { return AssemblyLicenseType.DotNetSource; }
		}

		/// <summary>
		/// Gets the platform/framework the assembly references.
		/// </summary>
		/// <value>The plaform/framework.</value>
		public override AssemblyPlatform Platform
		{
			get { return AssemblyPlatform.Windows; }
		}

		/// <summary>
		/// Gets the product code.
		/// </summary>
		/// <value>The product code.</value>
		public sealed override string ProductCode
		{
			get { return "ACT.PROD.WF.WIZARD.1"; }
		}

		/// <summary>
		/// Gets the product ID, the Wizard's bit among the licence product codes.
		/// </summary>
		/// <value>The product ID.</value>
		public sealed override int ProductId
		{
			get { return (int)AlgorithmGLicenseProductCodes.Wizard; }
		}

		#endregion
	}
}
