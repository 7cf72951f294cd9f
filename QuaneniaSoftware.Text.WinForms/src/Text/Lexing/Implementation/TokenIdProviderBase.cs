namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	/// <summary>
	/// Provides the base implementation of a provider of token identifiers, their keys and descriptions.
	/// </summary>
	public abstract class TokenIdProviderBase
	{
		/// <summary>
		/// Returns whether the identifier is one of the provider's.
		/// </summary>
		/// <param name="id">The token identifier.</param>
		/// <returns><c>true</c> if the identifier belongs to the provider; otherwise, <c>false</c>.</returns>
		public abstract bool ContainsId(int id);

		/// <summary>
		/// Returns the description of the token identifier.
		/// </summary>
		/// <param name="id">The token identifier.</param>
		/// <returns>The description, or <c>null</c>.</returns>
		public abstract string GetDescription(int id);

		/// <summary>
		/// Returns the key of the token identifier.
		/// </summary>
		/// <param name="id">The token identifier.</param>
		/// <returns>The key, or <c>null</c>.</returns>
		public abstract string GetKey(int id);

		/// <summary>
		/// Gets the highest token identifier.
		/// </summary>
		public abstract int MaxId { get; }

		/// <summary>
		/// Gets the lowest token identifier.
		/// </summary>
		public abstract int MinId { get; }
	}
}
