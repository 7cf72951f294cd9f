namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	using System.Drawing.Design;

	/// <summary>
	/// Provides data for the <see cref="TabbedMdiContainer.TabbedMdiWindowClosing"/> event.
	/// </summary>
	public class TabbedMdiWindowClosingEventArgs : TabbedMdiWindowCancelEventArgs
	{
		/// <summary>
		/// Fixed at construction so every handler of one closing sees the same reason.
		/// </summary>
		private TabbedMdiWindowCloseReason reason;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabbedMdiWindowClosingEventArgs"/> class.
		/// </summary>
		/// <param name="tabbedMdiWindow">The <see cref="TabbedMdiWindow"/> being closed.</param>
		/// <param name="reason">A <see cref="TabbedMdiWindowCloseReason"/> that indicates why the tabbed MDI window is being closed.</param>
		public TabbedMdiWindowClosingEventArgs(TabbedMdiWindow tabbedMdiWindow, TabbedMdiWindowCloseReason reason) : base(tabbedMdiWindow)
		{
			// The window itself is stored by the base class; only the reason is kept here.
			this.reason = reason;
		}

		/// <summary>
		/// Gets a value that indicates why the tabbed MDI window is being closed.
		/// </summary>
		/// <value>A <see cref="TabbedMdiWindowCloseReason"/> that indicates why the tabbed MDI window is being closed.</value>
		public TabbedMdiWindowCloseReason Reason
		{
			// The container form passes TabClosing only for a user close and Unknown for every
			// other close reason.
			get { return this.reason; }
		}
	}
}
