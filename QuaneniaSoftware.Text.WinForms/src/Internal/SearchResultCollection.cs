namespace QuaneniaSoftware.Internal
{
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Searching;
	using QuaneniaSoftware.Text.Utility;
	
	/// <summary>
	/// Represents a typed and read-only collection of <see cref="ISearchResult"/> objects.
	/// </summary>
	/// <langversion>7.3</langversion>
	/// <preliminary>This member and/or all its public child members are considered preliminary and may change in future releases.</preliminary>
	internal class SearchResultCollection : SimpleObservableCollection<ISearchResult>, ISearchResultCollection
	{
		#region Constructor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SearchResultCollection"/> class.
		/// </summary>
		public SearchResultCollection()
		{
		}
	
		#endregion

		#region Public Properties

		/// <summary>
		/// The explicit ICollection&lt;ISearchResult&gt;.IsReadOnly forwards to the inherited
		/// IsReadOnly, so callers using the interface see the same value as the class.
		/// </summary>
		bool ICollection<ISearchResult>.IsReadOnly => this.IsReadOnly;

		#endregion
	}
}
