namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Provides the results of a search operation.
	/// </summary>
	public interface ISearchResultSet
	{
		/// <summary>
		/// Gets the type of the operation.
		/// </summary>
		/// <value>A <see cref="SearchOperationType"/> value.</value>
		SearchOperationType OperationType { get; }

		/// <summary>
		/// Gets the options of the operation.
		/// </summary>
		/// <value>An <see cref="ISearchOptions"/>.</value>
		ISearchOptions Options { get; }

		/// <summary>
		/// Gets the results.
		/// </summary>
		/// <value>An <see cref="ISearchResultCollection"/>.</value>
		ISearchResultCollection Results { get; }

		/// <summary>
		/// Gets whether the operation wrapped past the end or start of its range.
		/// </summary>
		/// <value><c>true</c> if the operation wrapped; otherwise, <c>false</c>.</value>
		bool Wrapped { get; }
	}
}
