/*
 * Checks what the logger writes to Trace at each level. The test collects the output with a
 * listener and compares the text with the expected prefixes and formatting. The listener is added
 * before the logging calls and removed in finally, because Trace.Listeners is shared by the whole
 * process.
 */
using System;
using System.Diagnostics;
using System.Text;
using QuaneniaSoftware.Products.Logging;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class LoggerTests
	{

		/// <summary>
		/// The debugger logger with every level enabled, as a debugging session would enable it.
		/// </summary>
		private class EnabledDebuggerLogger : DebuggerLogger
		{
			/// <summary>
			/// IsEnabled is overridden to return true for every level, so each call below writes,
			/// whatever the base class would decide.
			/// </summary>
			public EnabledDebuggerLogger(string categoryName) : base(categoryName) { }

			public override bool IsEnabled(LogLevel logLevel) => true;
		}

		private class CapturingListener : TraceListener
		{
			public readonly StringBuilder Text = new StringBuilder();

			public override void Write(string message) => this.Text.Append(message);

			public override void WriteLine(string message) => this.Text.AppendLine(message);
		}

		[Fact]
		public void LoggerWritesAtItsLevels()
		{
			// Logger.Get is expected to return a DebuggerLogger for this category name.
			Assert.IsType<DebuggerLogger>(Logger.Get("CategoryPrefix.Tests.Grid"));

			var listener = new CapturingListener();
			Trace.Listeners.Add(listener);
			try
			{
				Logger logger = new EnabledDebuggerLogger("CategoryPrefix.Tests.Grid");
				logger.LogInformation("Opened {0}", "file.txt");
				using (logger.BeginScope())
					logger.LogWarning("Value {0} is missing", (object)null);
				logger.LogError(new InvalidOperationException("Broken"), "Failed");
				logger.LogCritical(() => "Stopped");
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}

			string text = listener.Text.ToString();
			// Only the last segment of the dotted category, "Grid", appears in the prefix. The
			// messages inside the scope are indented by four spaces.
			Assert.Contains("[#] [Grid] Opened file.txt", text);
			Assert.Contains("[W] [Grid]     Value <null> is missing", text);
			Assert.Contains("[ERROR] [Grid] Failed", text);
			// The exception passed to LogError is written as well, with its type and its message.
			Assert.Contains("System.InvalidOperationException: Broken", text);
			Assert.Contains("[CRITICAL] [Grid] Stopped", text);
		}

	}

}
