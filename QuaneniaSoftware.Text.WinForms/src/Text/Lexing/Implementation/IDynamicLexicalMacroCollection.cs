namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Provides the requirements for a keyed collection of <see cref="DynamicLexicalMacro"/> objects.
	/// </summary>
	public interface IDynamicLexicalMacroCollection : IKeyedObservableCollection<DynamicLexicalMacro>
	{
	}
}
