namespace QuaneniaSoftware.Internal {
  using QuaneniaSoftware.Products.Text.LLParser;
  using QuaneniaSoftware.Text.Parsing.LLParser;
  using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
  using System;
  using System.Collections.Generic;
  using System.Linq;

	/// <summary>
	/// Provides a match condition object.
	/// </summary>
  internal class TerminalMatchCondition : IMatchCondition {

    /// <summary>
    /// Null until the first callback is added or unioned in; null and empty are counted the same.
    /// </summary>
    private HashSet<ParserCanMatchCallback> callbacks;
    /// <summary>
    /// Token ids that satisfy the condition; -1 stands for end of input.
    /// </summary>
    private HashSet<int> matchIdSet;

		/// <summary>
		/// Initializes a new instance of the <see cref="TerminalMatchCondition"/> class.
		/// </summary>
		public TerminalMatchCondition(params Terminal[] matchTerminals) {
      matchIdSet = new HashSet<int>();

      if (matchTerminals != null)
        foreach (Terminal matchTerminal in matchTerminals)
          if ((matchTerminal != null) && matchTerminal.Id.HasValue)
            if (!matchIdSet.Contains(matchTerminal.Id.Value))
              matchIdSet.Add(matchTerminal.Id.Value);
    }

		/// <summary>
		/// Gets the number of callbacks.
		/// </summary>
		public int CallbackCount {
			get {
				if (callbacks == null)
					return 0;
				return callbacks.Count;
			}
		}

		/// <summary>
		/// Determines whether the specified terminal ID is equal to the current terminal ID.
		/// </summary>
		/// <param name="reader">The <see cref="ITokenReader"/> to match terminal IDs with.</param>
		/// <returns>
		/// <see langword="true"/> if the <i>reader</i> argument represents a terminal ID that is part of the current match; otherwise, <see langword="false"/>.
		/// </returns>
    public bool MatchesNextToken(ITokenReader reader) {
      // At end of input only a condition that holds -1 matches, and callbacks are never used here.
      if (!reader.IsAtEnd)
        return this.matchIdSet.Contains(reader.LookAheadToken.Id);
      else
        return this.matchIdSet.Contains(-1);
    }

		/// <summary>
		/// Determines whether the specified terminal ID is equal to the current terminal ID.
		/// </summary>
		/// <param name="state">The current <see cref="IParserState"/>.</param>
		/// <returns>
		/// <see langword="true"/> if the <i>state</i> argument represents a terminal ID that is part of the current match; otherwise, <see langword="false"/>.
		/// </returns>
    public bool MatchesParserState(IParserState state) {
      if (!state.TokenReader.IsAtEnd) {
        // Ids are tried first; callbacks are run only when no id matches.
        if (this.matchIdSet.Contains(state.TokenReader.LookAheadToken.Id))
          return true;
        if (this.callbacks == null)
          return false;
        foreach (ParserCanMatchCallback can in this.callbacks)
          if (can(state))
            return true;
        return false;
      }
      else
        return this.matchIdSet.Contains(-1);
    }

		/// <summary>
		/// Determines whether the specified <see cref="Object"/> is a <see cref="TerminalMatchCondition"/> and all member data are equal.
		/// </summary>
		/// <param name="obj">The <see cref="Object"/> to compare.</param>
		/// <returns>
		///   <see langword="true"/> if the <i>obj</i> argument is a <see cref="TerminalMatchCondition"/> and all member data are equal; otherwise, <see langword="false"/>.
		/// </returns>
    public override bool Equals(object obj) {
      TerminalMatchCondition completeASTCondition = obj as TerminalMatchCondition;
      // Conditions are equal only when both id sets and both callback sets match; a null callback
      // set equals only another null set, and an empty set is not equal to null.
      if (completeASTCondition != null)
        if (this.matchIdSet.SetEquals(completeASTCondition.matchIdSet))
          if (this.callbacks == null)
            return (completeASTCondition.callbacks == null);
          else if (completeASTCondition.callbacks != null)
            return this.callbacks.SetEquals(completeASTCondition.callbacks);
      return false;
    }

		/// <summary>
		/// Gets the first set.
		/// </summary>
		/// <param name="grammar">The grammar.</param>
		/// <returns>null if the grammar is not compiled.</returns>
    public IEnumerable<Terminal> GetFirstSet(Grammar grammar) {
      if (grammar == null)
        throw new ArgumentNullException("grammar");

      // Before compiling there is nothing to map ids to, so null is returned; callbacks never add
      // terminals here.
      if (grammar.IsCompiled) {
        List<Terminal> results = new List<Terminal>();
        foreach (Terminal terminal in grammar.GetCompiledGrammar().GetTerminals())
          if (terminal.Id != null)
            if (this.matchIdSet.Contains(terminal.Id.Value))
              results.Add(terminal);

        return results;
      }

      return null;
    }

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		public override int GetHashCode() {
      // Combines the ids in an order-independent way, so conditions that Equals reports as equal
      // hash the same.
      return this.matchIdSet.Aggregate(0, (hash, id) => hash ^ id);
    }

		/// <summary>
		/// Gets the first terminal ID that both match conditions contain.
		/// </summary>
		public int? FirstCommonId(TerminalMatchCondition existingSet) {
      if ((existingSet != null) && this.matchIdSet.Overlaps(existingSet.matchIdSet)) {
        // With several common ids, which one is returned follows the set's enumeration order.
        HashSet<int> intersectIdSet = new HashSet<int>(this.matchIdSet);
        intersectIdSet.IntersectWith(existingSet.matchIdSet);
        if (intersectIdSet.Count > 0)
          return intersectIdSet.First();
      }

      return null;
    }

		/// <summary>
		/// Gets a value indicating whether the match has any callbacks.
		/// </summary>
		public bool HasCallbacks() {
			return (this.callbacks != null) ? this.callbacks.Count > 0 : false;
		}

		/// <summary>
		/// Unions in the specified match condition, including any callbacks.
		/// </summary>
		public void Union(TerminalMatchCondition condition) {
      if (condition != null) {
        // Unlike AddCallback, this keeps the existing ids and adds the other condition's ids.
        this.matchIdSet.UnionWith(condition.matchIdSet);
        if (condition.callbacks != null)
          if (this.callbacks != null)
            this.callbacks.UnionWith(condition.callbacks);
          else
            this.callbacks = new HashSet<ParserCanMatchCallback>(condition.callbacks);
      }
    }

		/// <summary>
		/// Adds the specified callback and clears the terminal IDs.
		/// </summary>
		public void AddCallback(ParserCanMatchCallback callback) {
      if (callback == null)
        throw new ArgumentNullException("callback");

      if (this.callbacks == null)
        this.callbacks = new HashSet<ParserCanMatchCallback>();
      if (!this.callbacks.Contains(callback))
        this.callbacks.Add(callback);
      // After a callback is added the ids are cleared, so matching relies on the callbacks and end
      // of input no longer matches.
      this.matchIdSet.Clear();
    }

  }
}
