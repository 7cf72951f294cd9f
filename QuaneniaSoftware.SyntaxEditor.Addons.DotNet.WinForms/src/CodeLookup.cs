/*
 * Holds static lookup helpers with no state. NormalizeText swaps five fixed strings for fixed
 * replacements and lowercases any other text. GetMappedText turns seventeen fixed strings into
 * paired results, or null for anything else. Four predicates test whether an integer code falls in
 * a fixed set or range. The methods do not depend on each other, so they can be called in any
 * order.
 */
#define CODE_ANALYSIS
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection;

namespace QuaneniaSoftware.Internal {
	internal abstract class CodeLookup {
		[SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
		internal static string NormalizeText(string text) {
			// Each test uses string equality, which is ordinal and case-sensitive, so only exact
			// matches get a special result; a null text that matches none of them reaches ToLower
			// and throws.
			if (text == xDG.meb(26692))
				return xDG.meb(42848);
			if (text == xDG.meb(7760))
				return xDG.meb(43058);
			if (text == xDG.meb(54652))
				return xDG.meb(42672);
			if (text == xDG.meb(26746))
				return xDG.meb(43000);
			if (text == xDG.meb(26732))
				return xDG.meb(43098);
			// Invariant casing gives the same result under every current culture, for example ABC
			// always becomes abc.
			return text.ToLower(CultureInfo.InvariantCulture);
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static string GetMappedText(string value) {
			if (value == xDG.meb(42400))
				return xDG.meb(24468);
			if (value == xDG.meb(42426))
				return xDG.meb(24148);
			if (value == xDG.meb(42464))
				return xDG.meb(24534);
			if (value == xDG.meb(42542))
				return xDG.meb(24436);
			if (value == xDG.meb(42606))
				return xDG.meb(24406);
			if (value == xDG.meb(42622))
				return xDG.meb(24118);
			if (value == xDG.meb(43114))
				return xDG.meb(24232);
			if (value == xDG.meb(42816))
				return xDG.meb(24290);
			if (value == xDG.meb(42880))
				return xDG.meb(24348);
			if (value == xDG.meb(42936))
				return xDG.meb(24118);
			if (value == xDG.meb(43084))
				return xDG.meb(24174);
			if (value == xDG.meb(42734))
				return xDG.meb(24376);
			if (value == xDG.meb(43184))
				return xDG.meb(24560);
			if (value == xDG.meb(43360))
				return xDG.meb(24202);
			if (value == xDG.meb(43296))
				return xDG.meb(24260);
			if (value == xDG.meb(43308))
				return xDG.meb(24318);
			if (value == xDG.meb(43408))
				return xDG.meb(54610);
			// Any unmatched input, null included, gives null, so callers must check the result
			// before using it.
			return null;
		}

		public static bool IsGroupACode(int mc) {
			switch (mc) {
				case 10054:
				case 10020:
				case 10021:
				case 10022:
				case 10023:
				case 10024:
				case 10025:
				case 10026:
				case 10027:
				case 10028:
				case 10095:
					return true;
				default:
					return false;
			}
		}
		public static bool IsGroupBCode(int msgcode) {
			switch (msgcode) {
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
					return true;
				default:
					return false;
			}
		}


		/// <summary>
		/// Both ranges are inclusive: 10002 and 10014 return true and 10015 returns false, while
		/// the second range covers 33 codes.
		/// </summary>
		public static bool IsGroupCCode(int msgcode) {
			if (msgcode >= 10002 && msgcode <= 10014)
				return true;
			if (msgcode >= 10132 && msgcode <= 10164)
				return true;
			return false;
		}

		public static bool IsGroupDCode(int code) {
			switch (code) {
				case 10000:
				case 10001:
					return true;
			}
			return false;
		}
	}
}
