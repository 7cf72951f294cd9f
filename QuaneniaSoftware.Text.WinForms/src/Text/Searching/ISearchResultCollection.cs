using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Provides a list of <see cref="ISearchResult"/> objects.
	/// </summary>
	public interface ISearchResultCollection : IList<ISearchResult>
	{
	}
}
