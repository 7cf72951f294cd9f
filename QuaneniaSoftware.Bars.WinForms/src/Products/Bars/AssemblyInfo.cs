namespace QuaneniaSoftware.Products.Bars
{
	using System.Drawing;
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

		/// <summary>
		/// Returns the icon for the specified <see cref="IconResource"/>.
		/// </summary>
		/// <param name="icon">The <see cref="IconResource"/> for which the icon is returned.</param>
		/// <returns>
		/// An icon that represents the specified <see cref="IconResource"/> that this method returns, or null if the key is invalid.
		/// </returns>
		public Icon GetIcon(IconResource icon)
		{
			return this.GetIcon(icon.ToString() + ".ico"); // Defer to the base class to get the icon
		}

		/// <summary>
		/// Returns the icon as an image for the specified <see cref="IconResource"/>.
		/// </summary>
		/// <param name="icon">The <see cref="IconResource"/> for which the icon is returned.</param>
		/// <returns>
		/// An image that represents the specified <see cref="IconResource"/> that this method returns, or null if the key is invalid.
		/// </returns>
		public Image GetIconAsImage(IconResource icon)
		{
			return this.GetImage(icon.ToString() + ".ico"); // Defer to the base class to get the icon
		}
		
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
			get { return "ACT.PROD.WF.BARS.1"; }
		}

		/// <summary>
		/// Gets the product ID.
		/// </summary>
		/// <value>The product ID.</value>
		public sealed override int ProductId
		{
			get { return 8192; }
		}

		#endregion
	}
}
