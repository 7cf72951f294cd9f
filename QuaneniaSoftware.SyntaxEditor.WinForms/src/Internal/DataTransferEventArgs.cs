namespace QuaneniaSoftware.Internal {
	using System;

	/// <summary>
	/// Provides data for the events related to content being copied or moved between different document fragments.
	/// </summary>
	internal class DataTransferEventArgs : EventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="DataTransferEventArgs"/> class.
		/// </summary>
		/// <param name="key">The unique key for the data.</param>
		public DataTransferEventArgs(String key) {
			// The key is set only here and handlers can only read it. A null key is kept as given.
			this.Key = key;
		}

		/// <summary>
		/// Gets the unique key for the data.
		/// </summary>
		/// <value>The unique key for the data.</value>
		public String Key { get; private set; }
	}
}
