using System.Drawing;

namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Represents data for a single product.
	/// </summary>
	public class ProductData
	{
		#region Private Fields
		private AlgorithmGLicenseProductCodes productCode;
		private string	description;
		private Image	imageSource;
		private bool	isLicensed;
		private string	name;
		private bool	useEmphasis;
		#endregion

		#region Internal Properties

		/// <summary>
		/// Internal, so only this assembly can read or set the code; outside callers see just the
		/// display fields.
		/// </summary>
		internal AlgorithmGLicenseProductCodes ProductCode
		{
			get { return this.productCode; }
			set { this.productCode = value; }
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the description of the product.
		/// </summary>
		public string Description
		{
			get { return this.description; }
			set
			{
				// Strings compare by value, so assigning an equal string keeps the stored
				// instance; null is accepted like any other value.
				if (this.description != value)
					this.description = value;
			}
		}

		/// <summary>
		/// Gets or sets the ImageSource object to use.
		/// </summary>
		public Image ImageSource
		{
			get { return this.imageSource; }
			// Only the reference is kept; this class never disposes the image, so whoever supplies
			// it keeps ownership.
			set { this.imageSource = value; }
		}

		/// <summary>
		/// Gets or sets whether the product is licensed.
		/// </summary>
		public bool IsLicensed
		{
			get { return this.isLicensed; }
			set { this.isLicensed = value; }
		}

		/// <summary>
		/// Gets or sets the name of the product.
		/// </summary>
		public string Name
		{
			get { return this.name; }
			set
			{
				if (this.name != value)
					this.name = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this product data item should use emphasis rendering.
		/// </summary>
		public bool UseEmphasis
		{
			get { return this.useEmphasis; }
			set { this.useEmphasis = value; }
		}

		#endregion
	}
}
