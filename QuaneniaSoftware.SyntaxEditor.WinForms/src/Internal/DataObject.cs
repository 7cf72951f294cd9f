namespace QuaneniaSoftware.Internal {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	/// <summary>
	/// Represents a default implementation of a data transfer class.
	/// </summary>
	internal class DataObject : DataTransfer {

		// Fields
		private Dictionary<String, Object> dataTable;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataObject"/> class.
		/// </summary>
		public DataObject()  {
			// Keys use the default string comparer, so format names are case-sensitive, and a null
			// format throws.
			this.dataTable = new Dictionary<String, Object>();
		}

		/// <summary>
		/// Retrieves the data associated with a specific format.
		/// </summary>
		/// <param name="format">The format of the data to retrieve.</param>
		/// <returns>The data that is associated with the specified format, or a null reference if that format is not found.</returns>
		public override Object GetData(String format) {
			Object result;
			// A missing format gives null, the same result as a removed one.
			return (this.dataTable.TryGetValue(format, out result) ? result : null);
		}

		/// <summary>
		/// Determines whether data stored in this instance is associated with the specified format.
		/// </summary>
		/// <param name="format">The format to check for.</param>
		/// <returns>
		/// <see langword="true"/> if data stored in this instance is associated with the specified format; otherwise, <see langword="false"/>.
		/// </returns>
		public override Boolean GetDataPresent(String format) {
			return this.dataTable.ContainsKey(format);
		}

		/// <summary>
		/// Stores the specified data and its associated format in this instance.
		/// </summary>
		/// <param name="format">The format associated with the data.</param>
		/// <param name="data">The data to store, or a null reference to remove the data for the format.</param>
		/// <param name="autoConvert">Whether the data should be converted to other formats when requested.</param>
		protected override void SetDataHelper(String format, Object data, Boolean autoConvert) {
			// Null is never stored: it removes the format instead, so a null from GetData always
			// means the format is absent.
			if (data != null)
				this.dataTable[format] = data;
			else {
				// Removing an absent format does nothing. The autoConvert flag has no effect here,
				// and each format is kept only under its own name.
				if (this.GetDataPresent(format))
					this.dataTable.Remove(format);
			}
		}

		/// <summary>
		/// Returns the data transfer object as a <see cref="IDataObject"/> instance.
		/// </summary>
		/// <returns>Always a null reference.</returns>
		public override System.Windows.Forms.IDataObject ToDataObject() {
			return default(System.Windows.Forms.IDataObject);
		}
	}
}
