namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides information about a TabStripPage context menu event.
	/// </summary>
	public class TabStripPageContextMenuEventArgs : TabStripPageEventArgs {
		
		/// <summary>
		/// Set once in the constructor and never changed, so handlers see the same rectangle the
		/// raiser passed. Rectangle.Empty here means the menu was requested from the keyboard, so
		/// handlers must pick a position themselves.
		/// </summary>
		private System.Drawing.Rectangle _bounds;

		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the TabStripPageContextMenuEventArgs class.
		/// </summary>
		/// <param name="tabStripPage">The TabStripPage.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds of the context menu.</param>
		public TabStripPageContextMenuEventArgs(TabStripPage tabStripPage, System.Drawing.Rectangle bounds) : base(tabStripPage) {
			// No check is made on the rectangle; an empty one is stored as given and keeps its
			// keyboard meaning.
			_bounds = bounds;
		}
		#endregion

		#region Properties

		#region Bounds

		/// <summary>
		/// Gets the bounds of the context menu.
		/// </summary>
		/// <value>The bounds of the context menu.</value>
		/// <remarks>A <see cref="Rectangle.Empty"/> value indicates the context menu is being requested through the keyboard.</remarks>
		public System.Drawing.Rectangle Bounds {
			get {
				return _bounds;
			}
		}
		#endregion

		#endregion
	}
}
