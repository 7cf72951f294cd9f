using System;

namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// The exception that is thrown when a grammar is not valid.
	/// </summary>
	[Serializable]
	public class InvalidGrammarException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidGrammarException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public InvalidGrammarException(string message) : base(message)
		{
		}
	}
}
