namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Provides the requirements for a keyed collection of <see cref="DynamicLexicalState"/> objects.
	/// </summary>
	public interface IDynamicLexicalStateCollection : IKeyedObservableCollection<DynamicLexicalState>, IList<ILexicalState>
	{
	}
}
