using System;

namespace QuaneniaSoftware.Products.Docking
{
	/// <summary>
	/// Provides the strings of the docking assembly.
	/// </summary>
	/// <remarks>
	/// The strings looked up by id are kept in the assembly's hidden-string resource. That resource is not
	/// part of this source, so every such lookup yields an empty string; nothing is decoded here.
	/// </remarks>
	internal static class SR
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
		/// Gets a string based on its name.
		/// </summary>
		/// <param name="name">The string name.</param>
		/// <returns>The value associated with the name, or an empty string if the resource holds none.</returns>
		internal static string GetString(string name)
		{
			return Resources.ResourceManager.GetString(name, Resources.Culture) ?? String.Empty;
		}

		/// <summary>
		/// Gets a string based on its name.
		/// </summary>
		/// <param name="name">The string name.</param>
		/// <returns>The value associated with the name.</returns>
		internal static string GetString(SRName name)
		{
			return GetString(name.ToString());
		}
	}
}
