using System;

namespace QuaneniaSoftware.Products.Logging
{
	/// <summary>
	/// Creates the <see cref="Logger"/> objects used for logging.
	/// </summary>
	public interface ILoggerFactory
	{
		/// <summary>
		/// Creates a <see cref="Logger"/> whose category is the name of a type.
		/// </summary>
		/// <typeparam name="TCategory">The type whose name is used for the logger category name.</typeparam>
		/// <returns>The <see cref="Logger"/>.</returns>
		Logger CreateLogger<TCategory>();

		/// <summary>
		/// Creates a <see cref="Logger"/> whose category is the name of a type.
		/// </summary>
		/// <param name="categoryType">The type whose name is used for the logger category name.</param>
		/// <returns>The <see cref="Logger"/>.</returns>
		Logger CreateLogger(Type categoryType);

		/// <summary>
		/// Creates a <see cref="Logger"/>.
		/// </summary>
		/// <param name="categoryName">The category name for messages produced by the logger.</param>
		/// <returns>The <see cref="Logger"/>.</returns>
		Logger CreateLogger(string categoryName);
	}
}
