using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Searching.Implementation;

namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Contains methods for retrieving built-in search pattern providers.
	/// </summary>
	public abstract class SearchPatternProviders
	{
		/// <summary>
		/// Each provider is created on first use and then reused, so every caller shares the same
		/// instance.
		/// </summary>
		private static ISearchPatternProvider acronym;
		private static ISearchPatternProvider normal;
		private static ISearchPatternProvider regularExpression;
		private static ISearchPatternProvider shorthand;
		private static ISearchPatternProvider wildcard;

		/// <summary>
		/// Gets a <see cref="ISearchPatternProvider"/> for acronym searching.
		/// </summary>
		/// <value>An <see cref="ISearchPatternProvider"/> for acronym searching.</value>
		public static ISearchPatternProvider Acronym
		{
			get
			{
				// Later reads return this cached instance rather than building a new one.
				if (acronym == null)
					acronym = new AcronymSearchPatternProvider();

				return acronym;
			}
		}

		/// <summary>
		/// Gets a <see cref="ISearchPatternProvider"/> for standard searching.
		/// </summary>
		/// <value>An <see cref="ISearchPatternProvider"/> for standard searching.</value>
		public static ISearchPatternProvider Normal
		{
			get
			{
				if (normal == null)
					normal = new NormalSearchPatternProvider();

				return normal;
			}
		}

		/// <summary>
		/// Gets a <see cref="ISearchPatternProvider"/> for regular expression searching.
		/// </summary>
		/// <value>An <see cref="ISearchPatternProvider"/> for regular expression searching.</value>
		public static ISearchPatternProvider RegularExpression
		{
			get
			{
				if (regularExpression == null)
					regularExpression = new RegularExpressionSearchPatternProvider();

				return regularExpression;
			}
		}

		/// <summary>
		/// Gets a <see cref="ISearchPatternProvider"/> for shorthand searching.
		/// </summary>
		/// <value>An <see cref="ISearchPatternProvider"/> for shorthand searching.</value>
		public static ISearchPatternProvider Shorthand
		{
			get
			{
				if (shorthand == null)
					shorthand = new ShorthandSearchPatternProvider();

				return shorthand;
			}
		}

		/// <summary>
		/// Gets a <see cref="ISearchPatternProvider"/> for wildcard searching.
		/// </summary>
		/// <value>An <see cref="ISearchPatternProvider"/> for wildcard searching.</value>
		public static ISearchPatternProvider Wildcard
		{
			get
			{
				// The wildcard style is served by WildcardToRegexConverter, which is stored and
				// returned as an ISearchPatternProvider.
				if (wildcard == null)
					wildcard = new WildcardToRegexConverter();

				return wildcard;
			}
		}
	}
}
