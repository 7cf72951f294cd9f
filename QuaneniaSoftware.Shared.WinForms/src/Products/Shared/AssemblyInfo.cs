using System.Windows.Forms;

namespace QuaneniaSoftware.Products.Shared
{
	/// <summary>
	/// Contains information about the assembly.
	/// </summary>
	public sealed class AssemblyInfo : QuaneniaSoftware.Products.AssemblyInfo
	{
		private static AssemblyInfo instance;

		#region Prevents the creation of instances of the AssemblyInfo class
		private AssemblyInfo()
		{
		}
		#endregion


		#region Public Methods

		/// <summary>
		/// Loads a cursor from the assembly.
		/// </summary>
		/// <param name="cursor">A <see cref="CursorResource"/> object.</param>
		/// <returns>
		/// The cursor as a <see cref="Cursor"/> object.
		/// </returns>
		public Cursor GetCursor(CursorResource cursor)
		{
			return this.GetCursor(cursor.ToString() + ".cur");
		}
		#endregion


		#region Instance Property
		/// <summary>
		/// Gets a singleton instance of the AssemblyInfo class.
		/// </summary>
		/// <value>
		/// A singleton instance of the AssemblyInfo class.
		/// </value>
		public static AssemblyInfo Instance
		{
			get
			{
				if (instance == null)
					instance = new AssemblyInfo();
				return instance;
			}
		}
		#endregion


		#region LicenseType Property

		/// <summary>
		/// Gets the license type for the assembly.
		/// </summary>
		/// <value>
		/// An <see cref="AssemblyLicenseType"/> enumeration value that contains
		/// the license type for the assembly.
		/// </value>
		public override AssemblyLicenseType LicenseType
		{
			get { return AssemblyLicenseType.Full; }
		}

		#endregion


		#region Platform Property

		/// <summary>
		/// Gets the framework the assembly is designed to work in.
		/// </summary>
		/// <value>
		/// An <see cref="AssemblyPlatform"/> enumeration value that contains the
		/// framework the assembly is designed to work in.
		/// </value>
		public override AssemblyPlatform Platform
		{
			get	{ return AssemblyPlatform.WindowsForms; }
		}

		#endregion



		#region ProductCode Property

		/// <summary>
		/// Gets the product code in string format as a sub type and sub type version.
		/// </summary>
		/// <value>
		/// A product code in string format as a sub type and sub type version.
		/// </value>
		public sealed override string ProductCode
		{
			get	{ return "G"; }
		}
		#endregion


		#region ProductId Property

		/// <summary>
		/// Gets the product identifier for the assembly.
		/// </summary>
		/// <value>
		/// The product identifier for the assembly.
		/// </value>
		public sealed override int ProductId
		{
			get { return 0; }
		}

		#endregion
	}
}
