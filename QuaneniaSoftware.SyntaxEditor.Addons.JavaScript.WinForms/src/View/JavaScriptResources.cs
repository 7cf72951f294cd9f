using System.Globalization;
using System.Resources;

namespace QuaneniaSoftware.Text.Languages.JavaScript.View
{
	/// <summary>
	/// Provides the display strings of the JavaScript and JSON languages.
	/// </summary>
	public static class JavaScriptResources
	{
		private static readonly ResourceManager resourceManager = new ResourceManager("QuaneniaSoftware.Text.Languages.JavaScript.View.JavaScriptResources", typeof(JavaScriptResources).Assembly);

		/// <summary>
		/// Gets the string with the name.
		/// </summary>
		/// <param name="name">The string name.</param>
		/// <returns>The string.</returns>
		public static string GetString(string name)
		{
			return resourceManager.GetString(name, CultureInfo.CurrentUICulture);
		}
	}
}
