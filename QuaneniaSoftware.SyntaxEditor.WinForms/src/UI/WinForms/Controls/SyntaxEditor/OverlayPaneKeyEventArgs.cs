using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Provides data for the request that every editor close its overlay panes with a key.
	/// </summary>
	internal class OverlayPaneKeyEventArgs : EventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="OverlayPaneKeyEventArgs"/> class.
		/// </summary>
		/// <param name="key">The key of the overlay panes to close, or <c>null</c> for all of them.</param>
		public OverlayPaneKeyEventArgs(string key) {
			this.Key = key;
		}

		/// <summary>
		/// Gets the key of the overlay panes to close.
		/// </summary>
		/// <value>The key, or <c>null</c> for all overlay panes.</value>
		public string Key { get; private set; }

	}

}
