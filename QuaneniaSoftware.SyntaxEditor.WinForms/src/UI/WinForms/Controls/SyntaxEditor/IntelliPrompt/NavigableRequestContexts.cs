using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents a collection of <see cref="INavigableRequestContext"/> instances.
	/// </summary>
	public abstract class NavigableRequestContexts {
		private static INavigableRequestContext navigableSymbolSelector;

		/// <summary>
		/// Gets the built-in request context for the navigable symbol selector.
		/// </summary>
		public static INavigableRequestContext NavigableSymbolSelector {
			get {
				// Created on first read and then reused, so every caller shares one instance. The
				// check is not locked, so two threads reading at once could each build one.
				if (navigableSymbolSelector == null) {
					navigableSymbolSelector = new NavigableRequestContext(EncodedStrings.Get(39500));
				}
				return navigableSymbolSelector;
			}
		}
	}

}
