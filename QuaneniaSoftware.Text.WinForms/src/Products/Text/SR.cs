using System.Globalization;
using System.Resources;

namespace QuaneniaSoftware.Products.Text
{
	/// <summary>
	/// Provides the strings of the text assembly.
	/// </summary>
	public static class SR
	{
		private static readonly ResourceManager resourceManager = new ResourceManager("QuaneniaSoftware.Products.Text.Resources", typeof(SR).Assembly);

		/// <summary>
		/// Gets the string with the name.
		/// </summary>
		/// <param name="name">The string name.</param>
		/// <returns>The string.</returns>
		public static string GetString(SRName name)
		{
			return resourceManager.GetString(name.ToString(), CultureInfo.CurrentUICulture);
		}

		/// <summary>
		/// Gets the string with the name, formatted with the arguments.
		/// </summary>
		/// <param name="name">The string name.</param>
		/// <param name="args">The objects to format.</param>
		/// <returns>The formatted string.</returns>
		public static string GetString(SRName name, params object[] args)
		{
			string text = GetString(name);
			return args == null || args.Length == 0 ? text : string.Format(CultureInfo.CurrentCulture, text, args);
		}
	}
}
