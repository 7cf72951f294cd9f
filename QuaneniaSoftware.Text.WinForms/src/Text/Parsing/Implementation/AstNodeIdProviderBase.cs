namespace QuaneniaSoftware.Text.Parsing.Implementation
{
	/// <summary>
	/// Provides the base implementation of a provider of AST node type identifiers, their keys and descriptions.
	/// </summary>
	public abstract class AstNodeIdProviderBase
	{
		/// <summary>
		/// Returns whether the identifier is one of the provider's.
		/// </summary>
		/// <param name="id">The node type identifier.</param>
		/// <returns><c>true</c> if the identifier belongs to the provider; otherwise, <c>false</c>.</returns>
		public abstract bool ContainsId(int id);

		/// <summary>
		/// Returns the description of the node type identifier.
		/// </summary>
		/// <param name="id">The node type identifier.</param>
		/// <returns>The description, or <c>null</c>.</returns>
		public abstract string GetDescription(int id);

		/// <summary>
		/// Returns the key of the node type identifier.
		/// </summary>
		/// <param name="id">The node type identifier.</param>
		/// <returns>The key, or <c>null</c>.</returns>
		public abstract string GetKey(int id);

		/// <summary>
		/// Gets the highest node type identifier.
		/// </summary>
		public abstract int MaxId { get; }

		/// <summary>
		/// Gets the lowest node type identifier.
		/// </summary>
		public abstract int MinId { get; }
	}
}
