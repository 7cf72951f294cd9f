namespace QuaneniaSoftware.Text.Tagging
{
	using QuaneniaSoftware.Text.Lexing;

	/// <summary>
	/// Provides the requirements for a tag that carries the token of a range of text.
	/// </summary>
	public interface ITokenTag : ITag
	{
		/// <summary>
		/// Gets the token.
		/// </summary>
		IToken Token { get; }
	}
}
