namespace QuaneniaSoftware.UI.WinForms;

/// <summary>
/// Holds the fixed texts that the type converters show in a property grid.
/// </summary>
internal static class Strings
{
	/// <summary>
	/// The text that stands for the end of a collapsed array.
	/// </summary>
	internal const string ArrayClosingBracket = "]";

	/// <summary>
	/// The text that stands for the start of a collapsed array, before its count.
	/// </summary>
	internal const string Ellipsis = "(...) [";

	/// <summary>
	/// The text that stands for no value.
	/// </summary>
	internal const string None = "(none)";
}
