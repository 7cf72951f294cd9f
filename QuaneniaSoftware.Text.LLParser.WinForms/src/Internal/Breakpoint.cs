/*
 * Holds the grammar symbol that a breakpoint is set on. The constructor rejects a null symbol, and
 * the symbol cannot be changed from outside the class afterwards.
 */
using System;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging.Implementation;

namespace QuaneniaSoftware.Internal
{
	internal class Breakpoint : InfiniteLifetimeObjectBase, IBreakpoint
	{
		internal Breakpoint(IDebuggableSymbol symbol)
		{
			RuntimeInitializer.Initialize();
			if (symbol == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(1144));
			}
			this.Symbol = symbol;
		}

		public IDebuggableSymbol Symbol
		{
			get
			{
				return this.symbol;
			}
			private set
			{
				this.symbol = value;
			}
		}

		private IDebuggableSymbol symbol;
	}
}
