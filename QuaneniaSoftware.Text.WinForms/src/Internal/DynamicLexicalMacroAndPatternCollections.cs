using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
	/// <summary>Provides a collection of custom <see cref="T:QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalMacro" /> objects.</summary>
	internal class DynamicLexicalMacroCollection : KeyedObservableCollection<DynamicLexicalMacro>, IDynamicLexicalMacroCollection, IKeyedObservableCollection<DynamicLexicalMacro>, IObservableCollection<DynamicLexicalMacro>, IList<DynamicLexicalMacro>, ICollection<DynamicLexicalMacro>, IEnumerable<DynamicLexicalMacro>, IEnumerable, IDynamicLexicalMacroCollectionMarker
	{
		/// <summary>Gets the regular expression node for the macro.</summary>
		/// <param name="macroName">The name of the macro to be found within this collection.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.Internal.PatternNode" /> object representing the macro.</returns>
		public PatternNode GetRegexNodeForMacro(string macroName)
		{
			// A missing name yields null from the keyed indexer instead of an exception, so an
			// unknown macro name gives a null node.
			DynamicLexicalMacro dynamicLexicalMacro = base[macroName];
			if (dynamicLexicalMacro == null)
			{
				return null;
			}
			// The collection passes itself in, so the node is built against the macros held here.
			return dynamicLexicalMacro.GetRegexNode(this);
		}

		/// <summary>
		/// Explicit interface member that reports the base collection's read-only state.
		/// </summary>
		bool System.Collections.Generic.ICollection<QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalMacro>.IsReadOnly => base.IsReadOnly;
	}

	/// <summary>Provides a collection of custom <see cref="T:QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalPattern" /> objects for use with the <see cref="T:QuaneniaSoftware.Text.Lexing.Implementation.DynamicPatternLexer" />.</summary>
	internal class DynamicLexicalPatternCollection : SimpleObservableCollection<QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalPattern>, IDynamicLexicalPatternCollection, IObservableCollection<QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalPattern>, IList<QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalPattern>, ICollection<QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalPattern>, IEnumerable<QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalPattern>, IEnumerable
	{
		private DynamicLexicalPatternGroup parentGroup;

		/// <summary>Called immediately after an item is added to this observable collection.</summary>
		/// <param name="index">The index at which the item was added.</param>
		/// <param name="addedItem">The item that was added to this collection.</param>
		protected override void OnItemAdded(int index, QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalPattern addedItem)
		{
			// The base notification runs before the group link is set, so handlers for the add see
			// the pattern's group as it was before the add.
			base.OnItemAdded(index, addedItem);
			// A collection built with a null group never links or unlinks the patterns it holds,
			// and null items are stored without a link.
			if (this.parentGroup != null && addedItem != null)
			{
				addedItem.LexicalPatternGroup = this.parentGroup;
			}
		}

		/// <summary>Called immediately before an item is removed from this observable collection.</summary>
		/// <param name="index">The index at which the item will be removed.</param>
		/// <param name="removedItem">The item that will be removed from this collection.</param>
		protected override void OnItemRemoving(int index, QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalPattern removedItem)
		{
			base.OnItemRemoving(index, removedItem);
			// Only clear the group link if it still points at this collection's group; a pattern
			// that has since been moved to another group keeps that newer link.
			if (this.parentGroup != null && removedItem != null && removedItem.LexicalPatternGroup == this.parentGroup)
			{
				removedItem.LexicalPatternGroup = null;
			}
		}

		/// <summary>Initializes a new instance of the <strong>DynamicLexicalPatternCollection</strong> class.</summary>
		public DynamicLexicalPatternCollection(DynamicLexicalPatternGroup parentGroup)
		{
			// The group may be null; the add and remove hooks then leave each pattern's group
			// untouched.
			this.parentGroup = parentGroup;
		}

		bool System.Collections.Generic.ICollection<QuaneniaSoftware.Text.Lexing.Implementation.DynamicLexicalPattern>.IsReadOnly => base.IsReadOnly;
	}
}
