using System.Collections;
using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Provides a list of <see cref="ISearchPatternProvider"/> objects.
	/// </summary>
	public interface ISearchPatternProviderCollection : IList<ISearchPatternProvider>, IList
	{
	}
}
