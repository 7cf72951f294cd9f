namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Provides a factory for the search pattern providers that a find user interface offers.
	/// </summary>
	public interface ISearchPatternProviderFactory
	{
		/// <summary>
		/// Creates a new collection of providers.
		/// </summary>
		/// <returns>A new collection of <see cref="ISearchPatternProvider"/> objects.</returns>
		ISearchPatternProviderCollection CreateProviders();
	}
}
