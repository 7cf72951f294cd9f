using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {
	/// <summary>Represents a set of navigable symbols.</summary>
	/// <remarks>
	///   <para>This class represents <see cref="INavigableSymbolSet" />.</para>
	/// </remarks>
	public class NavigableSymbolSet : INavigableSymbolSet {
		
		/// <summary>
		/// IsPartial starts false and, unlike Symbols, may be changed after construction.
		/// </summary>
		private bool isPartial;
		/// <summary>
		/// Never null: a null argument becomes an empty array. The sequence is stored as given, not
		/// copied, so a lazy source is re-enumerated on each read.
		/// </summary>
		private IEnumerable<INavigableSymbol> symbols;
		
		/// <summary>Initializes a new instance of the <see cref="NavigableSymbolSet" /> class.</summary>
		/// <param name="symbols">The collection of symbols that has been provided.</param>
		public NavigableSymbolSet(IEnumerable<INavigableSymbol> symbols) => this.Symbols = symbols ?? new INavigableSymbol[] { };
		
		#region IsPartial

		/// <summary>Gets or sets a value indicating whether the set is a partial (subset) of the available symbols.</summary>
		/// <returns>True if the set is a partial (subset) of the available symbols; otherwise, false.</returns>
		public bool IsPartial {
			get => isPartial;
			set => isPartial = value;
		}
		
		#endregion
		#region Symbols

		/// <summary>Gets the collection of symbols that has been provided.</summary>
		/// <returns>The collection of symbols that has been provided.</returns>
		public IEnumerable<INavigableSymbol> Symbols {
			get => symbols;
			private set => symbols = value;
		}
		
		#endregion
		
	}

}
