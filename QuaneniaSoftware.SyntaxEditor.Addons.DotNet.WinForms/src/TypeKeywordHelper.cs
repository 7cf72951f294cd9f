/*
 * Converts type name strings to C# keyword spellings and tests integer codes against four fixed
 * sets. GetTypeKeyword returns a keyword only for an exact, case-sensitive built-in name,
 * otherwise null. NormalizeTypeName lowercases any name with the invariant culture. GetInstance
 * and IsInstanceMissing both read the private static instance field. Defining CODE_ANALYSIS keeps
 * the conditional SuppressMessage attributes in compiled metadata.
 */
#define CODE_ANALYSIS

using System;

namespace QuaneniaSoftware.Internal
{
	internal abstract class TypeKeywordHelper
	{
		/// <summary>
		/// A null name reaches the default arm, so ToLower throws NullReferenceException; "Int"
		/// matches no arm and becomes "int".
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
		internal static string NormalizeTypeName(string typeName) => typeName switch
		{
			"bool" => "bool",
			"byte" => "byte",
			"char" => "char",
			"enum" => "enum",
			"int" => "int",
			_ => typeName.ToLower(System.Globalization.CultureInfo.InvariantCulture),
		};

		/// <summary>
		/// Dispatches on the first character, then compares exactly: "dynamic" maps to "object",
		/// and "Double" returns null because there is no 'D' arm.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static string GetTypeKeyword(string typeName) => (typeName == null || typeName.Length == 0) ? null : typeName[0] switch
		{
			'b' => typeName switch
			{
				"bool" => "bool",
				"byte" => "byte",
				_ => null,
			},// switch
			'c' => typeName switch
			{
				"char" => "char",
				_ => null,
			},// switch
			'd' => typeName switch
			{
				"decimal" => "decimal",
				"double" => "double",
				"dynamic" => "object",
				_ => null,
			},// switch
			'f' => typeName switch
			{
				"float" => "float",
				_ => null,
			},// switch
			'i' => typeName switch
			{
				"int" => "int",
				_ => null,
			},// switch
			'l' => typeName switch
			{
				"long" => "long",
				_ => null,
			},// switch
			'n' => typeName switch
			{
				"nint" => "nint",
				"nuint" => "nuint",
				_ => null,
			},// switch
			'o' => typeName switch
			{
				"object" => "object",
				_ => null,
			},// switch
			's' => typeName switch
			{
				"sbyte" => "sbyte",
				"short" => "short",
				"string" => "string",
				_ => null,
			},// switch
			'u' => typeName switch
			{
				"uint" => "uint",
				"ulong" => "ulong",
				"ushort" => "ushort",
				_ => null,
			},// switch
			'v' => typeName switch
			{
				"void" => "void",
				_ => null,
			},// switch
			_ => null,
		};// switch

		internal static bool IsInstanceMissing() => instance == null;

		internal static TypeKeywordHelper GetInstance() => instance;

		/// <summary>
		/// Example: 10025 lies in 10020–10028, so true; 10054 and 10095 are single members.
		/// </summary>
		public static bool IsInFirstCodeSet(int a) => a is >= 10020 and <= 10028 or 10054 or 10095;

		/// <summary>
		/// Ranges are inclusive, so 10099 and 10124 return true.
		/// </summary>
		public static bool IsInSecondCodeSet(int a) => a switch
		{
			10033 or 10035 => true,
			10038 or 10043 or 10047 or 10048 or 10057 or 10064 or 10069 or 10073 or 10084 or 10086 or 10090 or >= 10098 and <= 10099 or 10102 or 10105 or >= 10123 and <= 10124 => true,
			_ => false,
		};

		/// <summary>
		/// Two inclusive ranges; 10015 falls between them and returns false.
		/// </summary>
		public static bool IsInThirdCodeSet(int a) => a is >= 10002 and <= 10014 or >= 10137 and <= 10169;

		public static bool IsInFourthCodeSet(int a) => a is 10000 or 10001;

		private static TypeKeywordHelper instance;
	}
}
