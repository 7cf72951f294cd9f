#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal
{
	internal abstract class CSharpCodeCommentOrganizer
	{
		/// <summary>
		/// Returns the lower-cased version of the string.
		/// </summary>
		/// <param name="value">The source string.</param>
		/// <returns>The lower-cased version of the source string.</returns>
		[SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
		internal static string FastLower(string value)
		{
			// The listed inputs get fixed results before the general lowering. Invariant culture
			// keeps the result independent of the user's culture. A null value that matches no
			// entry reaches ToLower and throws.
			if (value == StringTable.Get(26650))
				return StringTable.Get(42774);

			if (value == StringTable.Get(7760))
				return StringTable.Get(42984);

			if (value == StringTable.Get(53540))
				return StringTable.Get(42598);

			if (value == StringTable.Get(26704))
				return StringTable.Get(42926);

			if (value == StringTable.Get(26690))
				return StringTable.Get(43024);

			return value.ToLower(System.Globalization.CultureInfo.InvariantCulture);
		}
		
		/// <summary>
		/// Returns the mapped type name for the specified type name.
		/// </summary>
		/// <param name="elementType">The type name to look up.</param>
		/// <returns>The mapped type name, or <c>null</c> if there is none.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static string GetTypeKeyword(string elementType)
		{
			if (elementType == StringTable.Get(43110))
				return StringTable.Get(24530);

			if (elementType == StringTable.Get(42456))
				return StringTable.Get(24406);

			if (elementType == StringTable.Get(43334))
				return StringTable.Get(53498);

			if (elementType == StringTable.Get(42536))
				return StringTable.Get(24088);

			if (elementType == StringTable.Get(43286))
				return StringTable.Get(24172);

			if (elementType == StringTable.Get(42340))
				return StringTable.Get(24118);

			if (elementType == StringTable.Get(42742))
				return StringTable.Get(24260);

			if (elementType == StringTable.Get(43234))
				return StringTable.Get(24288);

			if (elementType == StringTable.Get(42520))
				return StringTable.Get(24376);

			if (elementType == StringTable.Get(42660))
				return StringTable.Get(24346);

			if (elementType == StringTable.Get(42378))
				return StringTable.Get(24504);

			if (elementType == StringTable.Get(42862))
				return StringTable.Get(24088);

			if (elementType == StringTable.Get(43040))
				return StringTable.Get(24202);

			if (elementType == StringTable.Get(42806))
				return StringTable.Get(24318);

			if (elementType == StringTable.Get(42314))
				return StringTable.Get(24438);

			if (elementType == StringTable.Get(43222))
				return StringTable.Get(24230);

			if (elementType == StringTable.Get(43010))
				return StringTable.Get(24144);

			return null;
		}
		
		/// <summary>
		/// Returns a value indicating if an error code is a local declaration error.
		/// </summary>
		/// <param name="errorCode">An error code.</param>
		/// <returns>
		///   <c>true</c> if the error code is a local declaration error; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsLocalDeclarationErrorCode(int errorCode)
		{
			// The range is inclusive at both ends, so it covers the nine codes from 10020 through
			// 10028.
			if ((errorCode >= 10020) && (errorCode <= 10028))
				return true;

			return false;
		}

		/// <summary>
		/// Returns a value indicating if an error code is a used before declaration error.
		/// </summary>
		/// <param name="errorCode">An error code.</param>
		/// <returns>
		///   <c>true</c> if the error code is a used before declaration error; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsUsedBeforeDeclarationErrorCode(int errorCode)
		{
			// The codes are not contiguous, so each one is listed. Any code not listed returns
			// false.
			switch (errorCode)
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
					return true;
			}
				
			return false;
		}
	}

	internal class CSharpProjectAssembly : ProjectAssembly
	{
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="projectAssembly">The project assembly.</param>
		public CSharpProjectAssembly(QuaneniaSoftware.Text.Languages.DotNet.Reflection.IProjectAssembly projectAssembly) : base(projectAssembly)
		{
		}

		/// <summary>
		/// Each flag is a fixed constant for this language. Only features 6 and 7 report support.
		/// </summary>
		public override bool SupportsFeature1 { get { return false; } }

		public override bool SupportsFeature2 { get { return false; } }

		public override bool SupportsFeature3 { get { return false; } }

		public override bool SupportsFeature4 { get { return false; } }

		public override bool SupportsFeature5 { get { return false; } }

		public override bool SupportsFeature6 { get { return true; } }

		public override bool SupportsFeature7 { get { return true; } }
		
		/// <summary>
		/// Returns the <see cref="Type" /> associated with an integer literal suffix.
		/// </summary>
		/// <param name="suffix">The suffix associated with the literal.</param>
		/// <returns>The type that is determined from the given suffix.</returns>
		protected override Type LookupTypeFromByteOrLongName(string suffix)
		{
			if ((!(string.IsNullOrEmpty(suffix))))
			{
				// The first matching suffix decides the type, so the unsigned-long checks must
				// stay ahead of the long and uint checks. Reordering them can change the result
				// for a suffix that ends with more than one of the tested strings. All comparisons
				// ignore case.
				if ((suffix.EndsWith(StringTable.Get(28068), StringComparison.OrdinalIgnoreCase) || suffix.EndsWith(StringTable.Get(53774), StringComparison.OrdinalIgnoreCase)))
					return typeof(ulong);
					
				if (suffix.EndsWith(StringTable.Get(28082), StringComparison.OrdinalIgnoreCase))
					return typeof(long);
					
				if (suffix.EndsWith(StringTable.Get(53782), StringComparison.OrdinalIgnoreCase))
					return typeof(uint);
			}
			
			// A null, empty or unrecognized suffix gives int.
			return typeof(int);
		}

		/// <summary>
		/// Returns the <see cref="Type" /> associated with a real literal suffix.
		/// </summary>
		/// <param name="suffix">The suffix associated with the literal.</param>
		/// <returns>The type that is determined from the given suffix.</returns>
		protected override Type LookupTypeFromFloatOrDoubleName(string suffix)
		{
			if ((!(string.IsNullOrEmpty(suffix))))
			{
				// Matching ignores case, and the float check wins over the decimal check when both
				// could match.
				if (suffix.EndsWith(StringTable.Get(28088), StringComparison.OrdinalIgnoreCase))
					return typeof(float);

				if (suffix.EndsWith(StringTable.Get(53788), StringComparison.OrdinalIgnoreCase))
					return typeof(decimal);
			}
			
			// A null, empty or unrecognized suffix gives double.
			return typeof(double);
		}

		/// <summary>
		/// Gets the suffix used for the name of the unsigned long type.
		/// </summary>
		public override string ULongTypeNameSuffix { get { return null; } }

		/// <summary>
		/// Gets a value indicating if the language supports unsigned types.
		/// </summary>
		public override bool SupportsUnsignedTypes { get { return true; } }
	}
}
