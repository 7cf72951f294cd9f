#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides utility methods for the .NET language.
	/// </summary>
	internal abstract class DotNetLanguageServices
	{
		#region FilterPropertyNameToRulesOrDefaultStyle

		/// <summary>
		/// Lowercasing is the intended output for unmatched names, so the uppercase-normalization
		/// rule is suppressed.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
		internal static string FilterPropertyNameToRulesOrDefaultStyle(string filterText)
		{
			// Exact, case-sensitive matches are checked first and return fixed replacements. Only
			// text that matches none of them falls through to lowercasing.
			if (filterText == mta.us4(26682))
				return mta.us4(43320);
			if (filterText == mta.us4(7748))
				return mta.us4(43530);
			if (filterText == mta.us4(56626))
				return mta.us4(43144);
			if (filterText == mta.us4(26736))
				return mta.us4(43472);
			if (filterText == mta.us4(26722))
				return mta.us4(43570);

			// The invariant culture keeps the result the same on every machine; a
			// culture-sensitive ToLower could change letters such as 'I' under some locales. A
			// null filterText that matches nothing throws here.
			return filterText.ToLower(CultureInfo.InvariantCulture);
		}

		#endregion

		#region GetTypeNameForKeyword

		/// <summary>
		/// Returns the type name that is mapped to the specified keyword.
		/// </summary>
		/// <param name="keyword">The keyword to examine.</param>
		/// <returns>The mapped type name, or <c>null</c> if the keyword has no mapping.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static string GetTypeNameForKeyword(string keyword)
		{
			// Null is handled up front, so the comparisons below only see real strings. Matching
			// is exact and case-sensitive, and the first match wins.
			if (keyword == null)
				return null;

			if (keyword == mta.us4(42872))
				return mta.us4(24458);
			if (keyword == mta.us4(42898))
				return mta.us4(24138);
			if (keyword == mta.us4(42936))
				return mta.us4(24524);
			if (keyword == mta.us4(43352))
				return mta.us4(24338);
			if (keyword == mta.us4(42654))
				return mta.us4(56788);
			if (keyword == mta.us4(43768))
				return mta.us4(24250);
			if (keyword == mta.us4(43880))
				return mta.us4(56584);
			if (keyword == mta.us4(43014))
				return mta.us4(24426);
			// Two different keywords map to the same result, here and at the second use of 24108
			// below. The mapping is not one-to-one.
			if (keyword == mta.us4(43094))
				return mta.us4(24108);
			if (keyword == mta.us4(43078))
				return mta.us4(24396);
			if (keyword == mta.us4(43408))
				return mta.us4(24108);
			if (keyword == mta.us4(43656))
				return mta.us4(24550);
			if (keyword == mta.us4(43832))
				return mta.us4(24192);
			if (keyword == mta.us4(43586))
				return mta.us4(24222);
			if (keyword == mta.us4(43556))
				return mta.us4(24164);
			if (keyword == mta.us4(42666))
				return mta.us4(56818);
			if (keyword == mta.us4(43206))
				return mta.us4(24366);
			if (keyword == mta.us4(43780))
				return mta.us4(24308);
			if (keyword == mta.us4(43288))
				return mta.us4(24280);

			return null;
		}

		#endregion

		#region IsFirstGroupId

		/// <summary>
		/// Returns whether the specified id belongs to the first group of ids.
		/// </summary>
		/// <param name="id">The id to examine.</param>
		/// <returns><c>true</c> if the id is in the group; otherwise, <c>false</c>.</returns>
		public static bool IsFirstGroupId(int id)
		{
			// The range is inclusive, so 10020 to 10028 is nine ids. Together with 10054 and
			// 10095, the group holds eleven ids.
			return ((id >= 10020) && (id <= 10028)) || (id == 10054) || (id == 10095);
		}

		#endregion

		#region IsSecondGroupId

		/// <summary>
		/// Returns whether the specified id belongs to the second group of ids.
		/// </summary>
		/// <param name="id">The id to examine.</param>
		/// <returns><c>true</c> if the id is in the group; otherwise, <c>false</c>.</returns>
		public static bool IsSecondGroupId(int id)
		{
			// Plain membership test over nineteen ids; the order of the cases does not matter.
			switch (id)
			{
				case 10033:
				case 10035:
				case 10038:
				case 10043:
				case 10047:
				case 10048:
				case 10057:
				case 10064:
				case 10069:
				case 10073:
				case 10084:
				case 10086:
				case 10090:
				case 10098:
				case 10099:
				case 10102:
				case 10105:
				case 10123:
				case 10124:
					return true;

				default:
					return false;
			}
		}

		#endregion

		#region IsThirdGroupId

		/// <summary>
		/// Returns whether the specified id belongs to the third group of ids.
		/// </summary>
		/// <param name="id">The id to examine.</param>
		/// <returns><c>true</c> if the id is in the group; otherwise, <c>false</c>.</returns>
		public static bool IsThirdGroupId(int id)
		{
			// Two inclusive ranges: 10002 to 10014 (13 ids) and 10137 to 10169 (33 ids), for 46 in
			// all.
			return ((id >= 10002) && (id <= 10014)) || ((id >= 10137) && (id <= 10169));
		}

		#endregion

		#region IsFourthGroupId

		/// <summary>
		/// Returns whether the specified id belongs to the fourth group of ids.
		/// </summary>
		/// <param name="id">The id to examine.</param>
		/// <returns><c>true</c> if the id is in the group; otherwise, <c>false</c>.</returns>
		public static bool IsFourthGroupId(int id)
		{
			// The group is exactly the two ids 10000 and 10001.
			return (id == 10000) || (id == 10001);
		}

		#endregion
	}
}
