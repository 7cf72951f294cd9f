using System;

namespace QuaneniaSoftware.Products.Logging
{
	/// <summary>
	/// Creates a <see cref="Logger"/> to be used for logging.
	/// </summary>
	public sealed class LoggerFactory : ILoggerFactory, IDisposable
	{
		#region Default Value
		/// <summary>
		/// The initializer runs before the field is first used, so DefaultInstance starts out
		/// non-null.
		/// </summary>
		private static ILoggerFactory instance = new LoggerFactory();
		#endregion

		#region Constructors
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LoggerFactory"/> class.
		/// </summary>
		private LoggerFactory()
		{
		}
		
		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a <see cref="Logger" /> with Category type.
		/// </summary>
		/// <typeparam name="TCategory">The type whose name is used for the logger category name.</typeparam>
		/// <returns>
		/// The <see cref="Logger" />.
		/// </returns>
		Logger ILoggerFactory.CreateLogger<TCategory>()
		{
			return new DebuggerLogger(typeof(TCategory).FullName);
		}

		/// <summary>
		/// Creates a <see cref="Logger" /> with Category type.
		/// </summary>
		/// <param name="categoryType">The type whose name is used for the logger category name.</param>
		/// <returns>
		/// The <see cref="Logger" />.
		/// </returns>
		Logger ILoggerFactory.CreateLogger(Type categoryType)
		{
			return new DebuggerLogger(categoryType.FullName);
		}

		/// <summary>
		/// Creates a <see cref="Logger" />.
		/// </summary>
		/// <param name="categoryName">The category name for messages produced by the logger.</param>
		/// <returns>
		/// The <see cref="Logger" />.
		/// </returns>
		Logger ILoggerFactory.CreateLogger(string categoryName)
		{
			return new DebuggerLogger(categoryName);
		}

		/// <summary>
		/// Gets the default instance that <see cref="Logger"/> objects are created from. This has to be an instance of the <see cref="ILoggerFactory"/>
		/// in order for the framework to use this concept.
		/// </summary>
		/// <value>
		/// The default instance.
		/// </value>
		public static ILoggerFactory DefaultInstance
		{
			get { return LoggerFactory.instance; }
			set
			{
				// Null is rejected, and the initial value is non-null, so the getter never returns
				// null.
				if (value == null) throw new ArgumentNullException(nameof(value));
				// The replacement is process-wide and applies to every later read of
				// DefaultInstance.
				LoggerFactory.instance = value;
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// The class declares no finalizer and holds no resources, so there is nothing else to
			// release here.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
