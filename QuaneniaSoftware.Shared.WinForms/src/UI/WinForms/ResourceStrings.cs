using System;
using System.Globalization;

namespace QuaneniaSoftware.UI.WinForms
{
	/// <summary>
	/// Provides the strings of the assembly that its code looks up by name or by id.
	/// </summary>
	/// <remarks>
	/// The strings looked up by id are kept in the assembly's hidden-string resource. That resource is not
	/// part of this source, so every such lookup yields an empty string; nothing is decoded here.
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

		/// <summary>
		/// Returns the message that a parameter cannot be null.
		/// </summary>
		/// <param name="parameterName">The name of the parameter.</param>
		/// <returns>The message.</returns>
		internal static string ParameterCannotBeNull(string parameterName)
		{
			return String.Format(CultureInfo.CurrentCulture, "The parameter '{0}' cannot be null.", parameterName);
		}
	}
}
