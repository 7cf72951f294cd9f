namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Provides the requirements for a collection of <see cref="DynamicLexicalPattern"/> objects.
	/// </summary>
	public interface IDynamicLexicalPatternCollection : IObservableCollection<DynamicLexicalPattern>
	{
	}
}
