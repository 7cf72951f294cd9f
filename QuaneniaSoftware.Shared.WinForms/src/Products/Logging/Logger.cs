using System;
using System.Diagnostics;

namespace QuaneniaSoftware.Products.Logging
{
	/// <summary>
	/// Contains log methods.
	/// </summary>
	public abstract class Logger
	{
		/// <summary>
		/// Gets a logger from the default <see cref="LoggerFactory"/>.
		/// </summary>
		/// <param name="categoryName">The category name for messages produced by the logger.</param>
		/// <returns>The <see cref="Logger"/>.</returns>
		public static Logger Get(string categoryName)
		{
			return LoggerFactory.DefaultInstance.CreateLogger(categoryName);
		}

		/// <summary>
		/// Begins a logical operation scope.
		/// </summary>
		/// <param name="message">The message format.</param>
		/// <param name="args">The args.</param>
		/// <returns>
		/// An disposable object that ends the logical operation scope on dispose.
		/// </returns>
		public abstract IDisposable BeginScope(string message, params object[] args);

		/// <summary>
		/// Begins a logical operation scope.
		/// </summary>
		/// <returns>
		/// An disposable object that ends the logical operation scope on dispose.
		/// </returns>
		public IDisposable BeginScope()
		{
			// Binds to the abstract overload with a null message and an empty args array.
			return this.BeginScope(null);
		}

		/// <summary>
		/// Determines whether the specified log level is enabled for the factory.
		/// </summary>
		/// <param name="logLevel">The log level.</param>
		/// <returns>
		/// <c>True</c> if the specified level is enabled; otherwise, <c>false</c>.
		/// </returns>
		public abstract bool IsEnabled(LogLevel logLevel);

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="logLevel">Entry log level.</param>
		/// <param name="messageFactory">Function that creates the log message.</param>
		/// <param name="exception">Entry exception.</param>
		public abstract void Log(LogLevel logLevel, Func<string> messageFactory, Exception? exception);

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="logLevel">Entry log level.</param>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		public void Log(LogLevel logLevel, string? message, params object[] args)
		{
			// The overload with an exception parameter matches without expanding params, so it
			// wins. The null fills the exception slot, and message and args pass through
			// unchanged.
			this.Log(logLevel, null, message, args);
		}

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="logLevel">Entry log level.</param>
		/// <param name="exception">Exception.</param>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		public virtual void Log(LogLevel logLevel, Exception? exception, string? message, params object[]args)
		{
			// Formatting sits inside the lambda, so it runs only if the implementing Log invokes
			// the factory. The args array is captured by reference, so changes made to it before
			// then appear in the output.
			this.Log(logLevel, () => LogMessage.FormatStringWithNullTextReplacement(message, args), exception);
		}

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="logLevel">Entry log level.</param>
		/// <param name="messageFactory">Function that creates the log message.</param>
		public void Log(LogLevel logLevel, Func<string> messageFactory)
		{
			// Entries built from a factory alone carry no exception.
			this.Log(logLevel, messageFactory, null);
		}

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="exception">Exception.</param>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		public void LogCritical(Exception? exception, string? message, params object[]args)
		{
			// The Critical, Error, Information and Warning helpers are not conditional, so their
			// calls reach Log in every build.
			this.Log(LogLevel.Critical, exception, message, args);
		}


		/// <summary>
		/// Writes a critical-level message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		public void LogCritical(string? message, params object[] args)
		{
			// Goes through the message-only overload, which supplies a null exception.
			this.Log(LogLevel.Critical, message, args);
		}

		/// <summary>
		/// Logs a critical message.
		/// </summary>
		/// <param name="messageFactory">Function to create the logged message.</param>
		public void LogCritical(Func<string> messageFactory)
		{
			// The factory is handed on unevaluated; whether it runs depends on the implementing
			// Log.
			this.Log(LogLevel.Critical, messageFactory);
		}

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="exception">Exception.</param>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		[Conditional("DEBUG")]
		public void LogDebug(Exception? exception, string? message, params object[]args)
		{
			// Because of Conditional("DEBUG"), callers compiled without DEBUG drop the whole call,
			// including evaluation of its arguments. Any side effects in those arguments vanish in
			// such builds.
			this.Log(LogLevel.Debug, exception, message, args);
		}

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		[Conditional("DEBUG")]
		public void LogDebug(string? message, params object[] args)
		{
			// Dropped like the other LogDebug overloads when the caller lacks DEBUG.
			this.Log(LogLevel.Debug, message, args);
		}

		/// <summary>
		/// Writes a debug log message. 
		/// </summary>
		/// <param name="messageFactory">Function to create the logged message.</param>
		[Conditional("DEBUG")]
		public void LogDebug(Func<string> messageFactory)
		{
			// When the call is compiled out, the factory is never created or invoked.
			this.Log(LogLevel.Debug, messageFactory);
		}

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="exception">Exception.</param>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		public void LogError(Exception? exception, string? message, params object[] args)
		{
			this.Log(LogLevel.Error, exception, message, args);
		}

		/// <summary>
		/// Writes a error-level message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		public void LogError(string? message, params object[] args)
		{
			// Supplies a null exception through the message-only overload.
			this.Log(LogLevel.Error, message, args);
		}

		/// <summary>
		/// Writes a error log message.
		/// </summary>
		/// <param name="messageFactory">Function to create the logged message.</param>
		public void LogError(Func<string> messageFactory)
		{
			this.Log(LogLevel.Error, messageFactory);
		}

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="exception">Exception.</param>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		public void LogInformation(Exception? exception, string? message, params object[]args)
		{
			this.Log(LogLevel.Information, exception, message, args);
		}

		/// <summary>
		/// Writes a Information-level message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		public void LogInformation(string? message, params object[] args)
		{
			this.Log(LogLevel.Information, message, args);
		}

		/// <summary>
		/// Writes a Information log message.
		/// </summary>
		/// <param name="messageFactory">Function to create the logged message.</param>
		public void LogInformation(Func<string> messageFactory)
		{
			this.Log(LogLevel.Information, messageFactory);
		}

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="exception">Exception.</param>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		[Conditional("DEBUG")]
		public void LogTrace(Exception? exception, string? message, params object[] args)
		{
			// Like LogDebug, calls disappear from callers built without DEBUG, so Trace entries
			// from such code never reach Log.
			this.Log(LogLevel.Trace, exception, message, args);
		}

		/// <summary>
		/// Writes a trace-level log message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		[Conditional("DEBUG")]
		public void LogTrace(string? message, params object[] args)
		{
			this.Log(LogLevel.Trace, message, args);
		}

		/// <summary>
		/// Writes a trace log message.
		/// </summary>
		/// <param name="messageFactory">Function to create the logged message.</param>
		[Conditional("DEBUG")]
		public void LogTrace(Func<string> messageFactory)
		{
			// A compiled-out call never creates or runs the factory.
			this.Log(LogLevel.Trace, messageFactory);
		}

		/// <summary>
		/// Writes a log entry.
		/// </summary>
		/// <param name="exception">Exception.</param>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		public void LogWarning(Exception? exception, string? message, params object[] args)
		{
			this.Log(LogLevel.Warning, exception, message, args);
		}

		/// <summary>
		/// Writes a warning-level log message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="args">Arguments to format the message.</param>
		/// <remarks>
		/// This is the new preferred way to log.
		/// </remarks>
		public void LogWarning(string? message, params object[] args)
		{
			this.Log(LogLevel.Warning, message, args);
		}

		/// <summary>
		/// Writes a warning log message. 
		/// </summary>
		/// <param name="messageFactory">Function to create the logged message.</param>
		public void LogWarning(Func<string> messageFactory)
		{
			this.Log(LogLevel.Warning, messageFactory);
		}
	}
}
