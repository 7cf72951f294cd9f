using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Provides the strings of the assembly that its code looks up by id.
	/// </summary>
	/// <remarks>
	/// These strings are kept in the assembly's hidden-string resource. That resource is not part of
	/// this source, so every lookup yields an empty string; nothing is decoded here.
	/// </remarks>
	internal static class ResourceStrings
	{
		/// <summary>
		/// Returns the string with the specified id.
		/// </summary>
		/// <param name="id">The id of the string.</param>
		/// <returns>An empty string, since the resource is not present.</returns>
		internal static string GetString(int id)
		{
			return String.Empty;
		}
	}
}
