namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Provides the requirements for a keyed collection of <see cref="DynamicLexicalPatternGroup"/> objects.
	/// </summary>
	public interface IDynamicLexicalPatternGroupCollection : IKeyedObservableCollection<DynamicLexicalPatternGroup>
	{
	}
}
