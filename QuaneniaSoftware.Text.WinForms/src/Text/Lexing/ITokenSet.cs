namespace QuaneniaSoftware.Text.Lexing
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides the requirements for a set of tokens covering a text range.
	/// </summary>
	public interface ITokenSet : IEnumerable<IToken>
	{
		/// <summary>
		/// Gets the number of tokens.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets the token at the specified index.
		/// </summary>
		/// <param name="index">The index of the token.</param>
		IToken this[int index] { get; }

		/// <summary>
		/// Gets the text range for which the tokens were requested.
		/// </summary>
		TextRange TextRange { get; }
	}
}
