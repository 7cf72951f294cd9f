using System;

namespace QuaneniaSoftware.Text.RegularExpressions
{
	/// <summary>
	/// The exception that is thrown when a regular expression pattern cannot be parsed.
	/// </summary>
	[Serializable]
	public class InvalidRegexPatternException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidRegexPatternException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public InvalidRegexPatternException(string message) : base(message)
		{
		}
	}
}
