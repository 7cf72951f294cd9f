using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Provides the base class for the information about a product assembly.
	/// </summary>
	public abstract class AssemblyInfo
	{
		/// <summary>
		/// The name of the assembly that holds the design-time support that the product attributes name.
		/// </summary>
		public const string ProductDesignAssemblyName = "QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763";

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AssemblyInfo"/> class.
		/// </summary>
		protected AssemblyInfo()
		{
		}

		#endregion

		#region Abstract Properties

		/// <summary>
		/// Gets the license type for the assembly.
		/// </summary>
		/// <value>An <see cref="AssemblyLicenseType"/> enumeration value.</value>
		public abstract AssemblyLicenseType LicenseType { get; }

		/// <summary>
		/// Gets the framework the assembly is designed to work in.
		/// </summary>
		/// <value>An <see cref="AssemblyPlatform"/> enumeration value.</value>
		public abstract AssemblyPlatform Platform { get; }

		/// <summary>
		/// Gets the product code in string format.
		/// </summary>
		/// <value>The product code in string format.</value>
		public abstract string ProductCode { get; }

		/// <summary>
		/// Gets the product identifier for the assembly.
		/// </summary>
		/// <value>The product identifier for the assembly.</value>
		public abstract int ProductId { get; }

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the copyright of the assembly.
		/// </summary>
		/// <value>The copyright of the assembly, or an empty string when the assembly names none.</value>
		public string Copyright
		{
			get
			{
				var attribute = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(this.GetType().Assembly, typeof(AssemblyCopyrightAttribute));
				return (attribute != null) ? attribute.Copyright : string.Empty;
			}
		}

		/// <summary>
		/// Gets the product name of the assembly.
		/// </summary>
		/// <value>The product name of the assembly, or the assembly name when the assembly names no product.</value>
		public string Product
		{
			get
			{
				var attribute = (AssemblyProductAttribute)Attribute.GetCustomAttribute(this.GetType().Assembly, typeof(AssemblyProductAttribute));
				return (attribute != null) ? attribute.Product : this.GetType().Assembly.GetName().Name;
			}
		}

		/// <summary>
		/// Gets the version of the assembly.
		/// </summary>
		/// <value>The version of the assembly, such as "1.0.0.0".</value>
		public string Version
		{
			get { return this.GetType().Assembly.GetName().Version.ToString(); }
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Loads a cursor from the resources of the assembly.
		/// </summary>
		/// <param name="name">The file name of the resource, such as "DragCopy.cur".</param>
		/// <returns>The cursor, or <c>null</c> if the assembly holds no such resource.</returns>
		protected Cursor GetCursor(string name)
		{
			using (Stream stream = this.GetResourceStream(name))
				return (stream != null) ? new Cursor(stream) : null;
		}

		/// <summary>
		/// Loads an icon from the resources of the assembly.
		/// </summary>
		/// <param name="name">The file name of the resource, such as "Logo.ico".</param>
		/// <returns>The icon, or <c>null</c> if the assembly holds no such resource.</returns>
		protected Icon GetIcon(string name)
		{
			using (Stream stream = this.GetResourceStream(name))
				return (stream != null) ? new Icon(stream) : null;
		}

		/// <summary>
		/// Loads an image from the resources of the assembly.
		/// </summary>
		/// <param name="name">The file name of the resource, such as "Logo.png".</param>
		/// <returns>The image, or <c>null</c> if the assembly holds no such resource.</returns>
		protected Image GetImage(string name)
		{
			using (Stream stream = this.GetResourceStream(name))
			{
				if (stream == null)
					return null;

				// An image reads its stream for as long as it lives, so it gets a copy of its own.
				var memoryStream = new MemoryStream();
				stream.CopyTo(memoryStream);
				return Image.FromStream(memoryStream);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Opens the resource of the assembly whose name ends with the specified file name.
		/// </summary>
		/// <param name="name">The file name of the resource.</param>
		/// <returns>The resource stream, or <c>null</c> if the assembly holds no such resource.</returns>
		private Stream GetResourceStream(string name)
		{
			Assembly assembly = this.GetType().Assembly;
			foreach (string resourceName in assembly.GetManifestResourceNames())
			{
				if ((resourceName == name) || resourceName.EndsWith("." + name, StringComparison.OrdinalIgnoreCase))
					return assembly.GetManifestResourceStream(resourceName);
			}
			return null;
		}

		#endregion
	}
}
