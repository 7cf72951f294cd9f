namespace QuaneniaSoftware.Text.Searching.Implementation
{
	using System.Collections;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Represents a list of <see cref="ISearchPatternProvider"/> objects.
	/// </summary>
	/// <langversion>7.3</langversion>
	/// <preliminary>This member and/or all its public child members are considered preliminary and may change in future releases.</preliminary>
	public class SearchPatternProviderCollection : SimpleObservableCollection<ISearchPatternProvider>, ISearchPatternProviderCollection
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SearchPatternProviderCollection"/> class.
		/// </summary>
		public SearchPatternProviderCollection()
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Both explicit IsReadOnly members forward to the one inherited IsReadOnly, so the generic
		/// and non-generic views always report the same value.
		/// </summary>
		bool ICollection<ISearchPatternProvider>.IsReadOnly => this.IsReadOnly;

		bool IList.IsReadOnly => this.IsReadOnly;

		#endregion
	}
}
