namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Provides the requirements for a collection of <see cref="DynamicLexicalScope"/> objects.
	/// </summary>
	public interface IDynamicLexicalScopeCollection : IObservableCollection<DynamicLexicalScope>
	{
	}
}
