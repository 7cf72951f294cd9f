using System.Resources;

namespace QuaneniaSoftware.Products.Text.LLParser
{
	/// <summary>
	/// Provides simple access to LL Parser strings.
	/// </summary>
	public sealed class SR : SRTextBase
	{
		// Static members
		private static volatile SR instance = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="SR"/> class.
		/// </summary>
		private SR()
		{
		}

		/// <summary>
		/// Gets the shared instance, creating it when needed.
		/// </summary>
		/// <value>The shared instance.</value>
		private static SR Instance
		{
			get
			{
				// The check and the create are not locked, so two threads can each build an
				// instance; the static methods tolerate this only because SR holds no state of its
				// own beyond what the base class keeps.
				if (instance == null)
				{
					instance = new SR();
				}
				return instance;
			}
		}

		#region Core Methods

		/// <summary>
		/// Clears all <see cref="CustomStrings"/>.
		/// </summary>
		public static void ClearCustomStrings()
		{
			Instance.ClearCustomStringsCore();
		}

		/// <summary>
		/// Determines whether the specified <see cref="CustomStrings"/> name exists.
		/// </summary>
		/// <param name="name">The <see cref="CustomStrings"/> name.</param>
		/// <returns>
		/// <c>true</c> if the <see cref="CustomStrings"/> name exists; otherwise, <c>false</c>.
		/// </returns>
		public static bool ContainsCustomString(string name)
		{
			return Instance.ContainsCustomStringCore(name);
		}

		/// <summary>
		/// Gets a custom string based on its name.
		/// </summary>
		/// <param name="name">The custom string name.</param>
		/// <returns>The value associated with the name.</returns>
		public static string GetCustomString(string name)
		{
			return Instance.GetCustomStringCore(name);
		}

		/// <summary>
		/// Gets a string based on its name.
		/// </summary>
		/// <param name="name">The string name.</param>
		/// <returns>The value associated with the name.</returns>
		public static string GetString(string name)
		{
			// A null argument array means the string is returned without formatting.
			return Instance.GetStringCore(name, null);
		}

		/// <summary>
		/// Gets a string based on its <see cref="SRName"/>.
		/// </summary>
		/// <param name="name">The string name</param>
		/// <returns>The value associated with the name.</returns>
		public static string GetString(SRName name)
		{
			// The enum member's name is the lookup key, so SRName members must match resource or
			// custom string names exactly.
			return GetString(name.ToString());
		}

		/// <summary>
		/// Gets a string based on its name and formats it using zero or more arguments.
		/// </summary>
		/// <param name="name">The string name.</param>
		/// <param name="args">An array of objects to format.</param>
		/// <returns>The value associated with the name.</returns>
		public static string GetString(string name, params object[] args)
		{
			return Instance.GetStringCore(name, args);
		}

		/// <summary>
		/// Gets a string based on its <see cref="SRName"/> and formats it using zero or more arguments.
		/// </summary>
		/// <param name="name">The string name</param>
		/// <param name="args">An array of objects to format.</param>
		/// <returns>The value associated with the name.</returns>
		public static string GetString(SRName name, params object[] args)
		{
			return GetString(name.ToString(), args);
		}

		/// <summary>
		/// Removes a custom string with the specified name.
		/// </summary>
		/// <param name="name">The string name.</param>
		public static void RemoveCustomString(string name)
		{
			Instance.RemoveCustomStringCore(name);
		}

		/// <summary>
		/// Sets a custom string with the specified name.
		/// </summary>
		/// <param name="name">The string name.</param>
		/// <param name="value">The string value.</param>
		public static void SetCustomString(string name, string value)
		{
			Instance.SetCustomStringCore(name, value);
		}

		#endregion

		#region SRBase Overrides

		/// <summary>
		/// Gets the <see cref="ResourceManager"/> to retrieve resources from.
		/// </summary>
		/// <value>The <see cref="ResourceManager"/> to retrieve resources from.</value>
		public override ResourceManager ResourceManager
		{
			get
			{
				// All instances read from the generated Resources class, so its Culture setting
				// applies here as well.
				return Resources.ResourceManager;
			}
		}
	
		#endregion
	}
}
