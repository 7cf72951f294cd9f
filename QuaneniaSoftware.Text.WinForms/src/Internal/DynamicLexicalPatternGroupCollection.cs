/*
 * Binds pattern groups to one lexical state: adding a group sets its state to this collection's
 * state, and removing a group clears that state only if the group still points to it.
 */
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Utility;
using System.Collections;
using System.Collections.Generic;
namespace QuaneniaSoftware.Internal;

internal class DynamicLexicalPatternGroupCollection : KeyedObservableCollection<DynamicLexicalPatternGroup>, IDynamicLexicalPatternGroupCollection, IKeyedObservableCollection<DynamicLexicalPatternGroup>, IObservableCollection<DynamicLexicalPatternGroup>, IList<DynamicLexicalPatternGroup>, ICollection<DynamicLexicalPatternGroup>, IEnumerable<DynamicLexicalPatternGroup>, IEnumerable
{
	private DynamicLexicalState lexicalState;

	public DynamicLexicalPatternGroupCollection(DynamicLexicalState lexicalState) : base()
	{
		this.lexicalState = lexicalState;
	}

	protected override void OnItemAdded(int index, DynamicLexicalPatternGroup item)
	{
		base.OnItemAdded(index, item);
		// With a null state from the constructor, added groups keep whatever state they already
		// had.
		if (item != null && lexicalState != null)
		{
			item.LexicalState = lexicalState;
		}
	}

	protected override void OnItemRemoving(int index, DynamicLexicalPatternGroup item)
	{
		base.OnItemRemoving(index, item);
		// The object casts force a reference comparison, bypassing any overloaded ==, so a group
		// already reassigned to another state keeps that state.
		if (item != null && lexicalState != null && (object)item.LexicalState == (object)lexicalState)
		{
			item.LexicalState = null;
		}
	}

	bool ICollection<DynamicLexicalPatternGroup>.IsReadOnly
	{
		get
		{
			return IsReadOnly;
		}
	}
}
