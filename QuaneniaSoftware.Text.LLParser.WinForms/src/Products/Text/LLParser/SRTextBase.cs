using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace QuaneniaSoftware.Products.Text.LLParser
{
	/// <summary>
	/// Provides the base of a class that returns the strings of an assembly's resources, which custom
	/// strings set at run time can replace.
	/// </summary>
	public abstract class SRTextBase
	{
		private Dictionary<string, string> customStrings = new Dictionary<string, string>();

		/// <summary>
		/// Initializes a new instance of the <see cref="SRTextBase"/> class.
		/// </summary>
		protected SRTextBase()
		{
		}

		/// <summary>
		/// Gets the resource manager that holds the strings.
		/// </summary>
		public abstract ResourceManager ResourceManager { get; }

		/// <summary>
		/// Removes every custom string.
		/// </summary>
		protected void ClearCustomStringsCore()
		{
			lock (this.customStrings)
				this.customStrings.Clear();
		}

		/// <summary>
		/// Gets whether a custom string is set for a name.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <returns><see langword="true"/> if a custom string is set.</returns>
		protected bool ContainsCustomStringCore(string name)
		{
			lock (this.customStrings)
				return this.customStrings.ContainsKey(name);
		}

		/// <summary>
		/// Gets the custom string set for a name.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <returns>The custom string, or <see langword="null"/> if none is set.</returns>
		protected string GetCustomStringCore(string name)
		{
			string value;
			lock (this.customStrings)
				return this.customStrings.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>
		/// Gets a string, the custom one if set, formatted with the arguments if there are any.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <param name="args">The format arguments, or <see langword="null"/>.</param>
		/// <returns>The string.</returns>
		protected string GetStringCore(string name, object[] args)
		{
			string value = this.GetCustomStringCore(name) ?? this.ResourceManager.GetString(name, CultureInfo.CurrentUICulture);
			if ((value == null) || (args == null) || (args.Length == 0))
				return value;
			return String.Format(CultureInfo.CurrentCulture, value, args);
		}

		/// <summary>
		/// Removes the custom string set for a name.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		protected void RemoveCustomStringCore(string name)
		{
			lock (this.customStrings)
				this.customStrings.Remove(name);
		}

		/// <summary>
		/// Sets a custom string that replaces the resource string of a name.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <param name="value">The custom string.</param>
		protected void SetCustomStringCore(string name, string value)
		{
			lock (this.customStrings)
				this.customStrings[name] = value;
		}
	}
}
