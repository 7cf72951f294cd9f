namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides the conversion of plain text to the RTF clipboard format.
	/// </summary>
	internal static class RtfHelper
	{
		/// <summary>
		/// Returns plain text as an RTF document, its characters escaped as the RTF exporter escapes them.
		/// </summary>
		/// <param name="text">The plain text.</param>
		/// <returns>The RTF document.</returns>
		internal static string ConvertTextToRtf(string text)
		{
			return "{\\rtf1\\ansi " + RtfTextExporter.EscapeText(text ?? string.Empty) + "}";
		}
	}
}
