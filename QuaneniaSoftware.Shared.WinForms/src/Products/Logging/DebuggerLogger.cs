using System;
using System.Diagnostics;

namespace QuaneniaSoftware.Products.Logging
{
	/// <summary>
	/// Represents a place to log to using a serial indent.
	/// </summary>
	/// <seealso cref="Logger" />
	public class DebuggerLogger : Logger
	{
		#region Private Fields
		private readonly string categoryName;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DebuggerLogger"/> class.
		/// </summary>
		/// <param name="categoryName">Name of the category.</param>
		public DebuggerLogger(string categoryName)
		{
			this.categoryName = categoryName;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Begins a logical operation scope.
		/// </summary>
		/// <param name="messageFormat">The message format.</param>
		/// <param name="args">The args.</param>
		/// <returns>
		/// An disposable object that ends the logical operation scope on dispose.
		/// </returns>
		/// <remarks>
		/// Each new scope has its indent level increased by 1.
		/// </remarks>
		public override IDisposable BeginScope(string messageFormat, params object[] args)
		{
			// Each call raises the shared indent level by one until the returned scope is
			// disposed.
			return new DebuggerIndentScope();
		}

		/// <summary>
		/// Determines whether the specified log level is enabled for the factory.
		/// </summary>
		/// <param name="logLevel">The log level.</param>
		/// <returns>
		/// <c>True</c> if the specified level is enabled; otherwise, <c>false</c>.
		/// </returns>
		public override bool IsEnabled(LogLevel logLevel)
		{
			return false;
		}

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="logLevel">Entry log level.</param>
		/// <param name="messageFactory">Function that creates the log message.</param>
		/// <param name="exception">Entry exception.</param>
		public override void Log(LogLevel logLevel, Func<string> messageFactory, Exception? exception)
		{
			// The level check comes first, so the factory and any formatting run only for enabled
			// levels.
			if (!this.IsEnabled(logLevel))
				return;
			// A null factory yields a null message, which DebugWriteLine drops.
			string msg = messageFactory?.Invoke();
			this.DebugWriteLine(logLevel, exception, msg);
		}

		#endregion

		#region Debug

		/// <summary>
		/// Outputs text to the debugger output window.
		/// </summary>
		/// <param name="logLevel">Entry log level.</param>
		/// <param name="exception">Entry exception.</param>
		/// <param name="text">The message.</param>
		protected virtual void DebugWriteLine(LogLevel logLevel, Exception? exception, string? text)
		{
			// Nothing is written for a null or empty message, even when an exception is supplied.
			if (string.IsNullOrEmpty(text))
				return;
			var sender = this.categoryName;
			// A name such as "CategoryPrefix.Ui.Grid" is cut to "Grid"; with no dot, LastIndexOf
			// gives -1, so the whole name is kept.
			if (sender.StartsWith("CategoryPrefix") && !sender.EndsWith("CategorySuffix"))
				sender = sender.Substring(sender.LastIndexOf('.') + 1);
			// Four spaces per level, e.g. level 2 gives 8 spaces. The indent goes after the tags,
			// so time, level and sender stay in fixed columns.
			var indent = new string(' ', 4 * DebuggerIndentScope.IndentLevel);
			text = $"{DateTime.Now.ToLongTimeString()} [{GetLogLevelDisplayText(logLevel)}] [{sender}] {indent}{text}";
			if (exception != null)
				text = text + Environment.NewLine + Environment.NewLine + exception.ToString();
			Debug.WriteLine(text);
		}

		/// <summary>
		/// Gets the log level display text.
		/// </summary>
		/// <param name="logLevel">The log level.</param>
		/// <returns>The display text for the log level.</returns>
		protected static string GetLogLevelDisplayText(LogLevel logLevel)
		{
			string result;
			// Information and Warning get one-character marks; every other level shows its
			// upper-cased name, e.g. "ERROR".
			if (logLevel == LogLevel.Information)
				result = "#";
			else if (logLevel == LogLevel.Warning)
				result = "W";
			else
				result = logLevel.ToString().ToUpperInvariant();
			return result;
		}

		#endregion
	}
}
