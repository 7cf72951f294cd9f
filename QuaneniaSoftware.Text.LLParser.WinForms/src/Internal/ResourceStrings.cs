using System;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Looks up the strings that the assembly keeps in its hidden-string resource, by id.
	/// </summary>
	/// <remarks>
	/// That resource is not part of this source, so every lookup yields an empty string; nothing is
	/// decoded here.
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
