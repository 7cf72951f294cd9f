namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	using System.Drawing;
	using System.Drawing.Design;

	/// <summary>
	/// Provides data for the <see cref="DockManager.TabbedMdiWindowContextMenu"/> event.
	/// </summary>
	public class TabbedMdiWindowContextMenuEventArgs : TabbedMdiWindowCancelEventArgs
	{
		/// <summary>
		/// The default menu is not set in the constructor and starts out null.
		/// </summary>
		private Rectangle bounds;
		private System.Windows.Forms.ContextMenuStrip defaultContextMenu;
		private TabbedMdiWindowContextMenuSource source;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabbedMdiWindowContextMenuEventArgs"/> class.
		/// </summary>
		/// <param name="tabbedMdiWindow">The <see cref="TabbedMdiWindow"/> related to the event.</param>
		/// <param name="bounds">The bounds of the item that initiated the contextual menu.</param>
		/// <param name="source">A <see cref="TabbedMdiWindowContextMenuSource"/> indicating the type of item that initiated the contextual menu.</param>
		public TabbedMdiWindowContextMenuEventArgs(TabbedMdiWindow tabbedMdiWindow, Rectangle bounds, TabbedMdiWindowContextMenuSource source) : base(tabbedMdiWindow)
		{
			// Set local members
			this.bounds = bounds;
			// Together with Bounds, this tells handlers where the menu was asked for, e.g. the
			// container form's title bar.
			this.source = source;
		}

		/// <summary>
		/// Gets the bounds of the item that initiated the contextual menu.
		/// </summary>
		/// <value>The bounds of the item that initiated the contextual menu.</value>
		public Rectangle Bounds
		{
			// For title bar requests this is a zero-size rectangle at the cursor position.
			get { return this.bounds; }
		}

		/// <summary>
		/// Gets or sets the default contextual menu that would be shown if this event were not handled.
		/// </summary>
		/// <value>A <see cref="System.Windows.Forms.ContextMenuStrip"/> representing the default contextual menu that would be shown if this event were not handled.</value>
		public System.Windows.Forms.ContextMenuStrip DefaultContextMenu
		{
			get { return this.defaultContextMenu; }
			// Handlers may replace or clear this to change the menu shown when the event is not
			// cancelled.
			set { this.defaultContextMenu = value; }
		}

		/// <summary>
		/// Gets a <see cref="TabbedMdiWindowContextMenuSource"/> indicating the type of item that initiated the contextual menu.
		/// </summary>
		/// <value>A <see cref="TabbedMdiWindowContextMenuSource"/> indicating the type of item that initiated the contextual menu.</value>
		public TabbedMdiWindowContextMenuSource Source
		{
			// Set only at construction.
			get { return this.source; }
		}
	}
}
