/*
 * Holds the dynamic lexical states of one lexer in a keyed observable collection and also exposes
 * them through the ILexicalState collection, list and enumerable interfaces, which cast each
 * incoming item to DynamicLexicalState. The add and remove hooks keep each state's Lexer property
 * tied to the owning lexer while the state is in the collection.
 */
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal
{
  /// <summary>
  /// Represents a collection of lexical states.
  /// </summary>
  internal class DynamicLexicalStateCollection : KeyedObservableCollection<DynamicLexicalState>, IDynamicLexicalStateCollection
  {
    /// <summary>
    /// Owning lexer, given at construction; when null, the add and remove hooks leave items' Lexer
    /// untouched.
    /// </summary>
    private IDynamicLexer lexer;

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="DynamicLexicalStateCollection"/> class.
    /// </summary>
    /// <param name="lexer">The owning lexer of the collection.</param>
    public DynamicLexicalStateCollection(IDynamicLexer lexer) {
      this.lexer = lexer;
    }

    #endregion

    #region ICollection<DynamicLexicalState> Implementation

    bool ICollection<DynamicLexicalState>.IsReadOnly { get { return IsReadOnly; } }

    #endregion

    #region ICollection<ILexicalState> Implementation

    /// <summary>
    /// An item that is not a DynamicLexicalState fails the cast with InvalidCastException before
    /// anything is added.
    /// </summary>
    void ICollection<ILexicalState>.Add(ILexicalState item) { Add((DynamicLexicalState)item); }
    int ICollection<ILexicalState>.Count { get { return this.Count; } }
    void ICollection<ILexicalState>.Clear() { base.Clear(); }
    bool ICollection<ILexicalState>.Contains(ILexicalState item) { return Contains((DynamicLexicalState)item); }
    void ICollection<ILexicalState>.CopyTo(ILexicalState[] array, int index) {
      if (array == null)
        throw new ArgumentNullException(nameof(array));
      // A buffer as long as the target lets the base copy write at the same index; for example,
      // with length 10, index 2 and Count 3, temp slots 2 to 4 are filled and then copied into
      // array slots 2 to 4.
      DynamicLexicalState[] temp = new DynamicLexicalState[array.Length];
      base.CopyTo(temp, index);
      Array.Copy(temp, index, array, index, this.Count);
    }
    bool ICollection<ILexicalState>.IsReadOnly { get { return false; } }
    bool ICollection<ILexicalState>.Remove(ILexicalState item) { return Remove((DynamicLexicalState)item); }

    #endregion

    #region IEnumerable<ILexicalState> Implementation

    IEnumerator<ILexicalState> IEnumerable<ILexicalState>.GetEnumerator() {
      // Walks by index and reads Count on each step, so each state is yielded typed as
      // ILexicalState.
      for (int i = 0; i < this.Count; i++)
        yield return this[i];
    }

    #endregion

    #region IEnumerable Implementation

    IEnumerator IEnumerable.GetEnumerator() {
      for (int i = 0; i < Count; i++)
        yield return this[i];
    }

    #endregion

    #region IList<ILexicalState> Implementation

    int IList<ILexicalState>.IndexOf(ILexicalState item) { return this.IndexOf((DynamicLexicalState)item); }
    void IList<ILexicalState>.Insert(int index, ILexicalState item) { base.Insert(index, (DynamicLexicalState)item); }
    void IList<ILexicalState>.RemoveAt(int index) { base.RemoveAt(index); }
    ILexicalState IList<ILexicalState>.this[int index] { get { return this[index]; } set { this[index] = (DynamicLexicalState)value; } }

    #endregion

    #region OnItemAdded

    /// <summary>
    /// Called after an item has been added.
    /// </summary>
    /// <param name="index">The index of the item added.</param>
    /// <param name="item">The item added.</param>
    protected override void OnItemAdded(int index, DynamicLexicalState item) {
      base.OnItemAdded(index, item);
      // The base hook runs first, then the new state is bound to this lexer.
      if (this.lexer != null) {
        if (item != null)
          item.Lexer = this.lexer;
      }
    }

    #endregion

    #region OnItemRemoving

    /// <summary>
    /// Called before an item is removed.
    /// </summary>
    /// <param name="index">The index of the item being removed.</param>
    /// <param name="item">The item being removed.</param>
    protected override void OnItemRemoving(int index, DynamicLexicalState item) {
      base.OnItemRemoving(index, item);
      if (this.lexer != null) {
        if (item != null) {
          // Clears the link only when it still points at this lexer, so a state already assigned
          // to another lexer keeps that lexer.
          if (ReferenceEquals(item.Lexer, this.lexer))
            item.Lexer = null;
        }
      }
    }

    #endregion

  }
}
