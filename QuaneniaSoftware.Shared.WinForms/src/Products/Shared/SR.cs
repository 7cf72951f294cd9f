namespace QuaneniaSoftware.Products.Shared
{
	/// <summary>
	/// Provides simple access to the strings of the assembly.
	/// </summary>
	public static class SR
	{
		/// <summary>
		/// Gets a string based on its name.
		/// </summary>
		/// <param name="name">The string name.</param>
		/// <returns>The value associated with the name.</returns>
		public static string GetString(string name)
		{
			return Resources.ResourceManager.GetString(name, Resources.Culture);
		}
	}
}
