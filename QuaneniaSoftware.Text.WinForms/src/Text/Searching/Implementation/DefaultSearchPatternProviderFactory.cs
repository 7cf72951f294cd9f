using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.Text.Searching.Implementation
{
	/// <summary>
	/// Represents a factory for creating the default set of search pattern providers.
	/// </summary>
	public class DefaultSearchPatternProviderFactory : ISearchPatternProviderFactory
	{
		/// <summary>
		/// Creates a new collection of providers.
		/// </summary>
		/// <returns>A new collection of <see cref="ISearchPatternProvider"/> classes.</returns>
		public virtual ISearchPatternProviderCollection CreateProviders()
		{
			// A new collection is built on each call, so changes to one result do not affect later
			// calls.
			SearchPatternProviderCollection providers = new SearchPatternProviderCollection();

			// The order of these calls is the order of the collection the editor receives. Each
			// entry is the shared instance from SearchPatternProviders, not a new copy.
			providers.Add(SearchPatternProviders.Normal);
			providers.Add(SearchPatternProviders.RegularExpression);
			providers.Add(SearchPatternProviders.Wildcard);
			providers.Add(SearchPatternProviders.Acronym);
			providers.Add(SearchPatternProviders.Shorthand);

			return providers;
		}
	}
}
