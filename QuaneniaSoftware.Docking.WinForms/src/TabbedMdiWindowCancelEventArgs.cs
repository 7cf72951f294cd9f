namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	using System.Drawing.Design;

	/// <summary>
	/// Provides data for events that occur with a <see cref="TabbedMdiContainer"/> control.
	/// </summary>
	public class TabbedMdiWindowCancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		/// <summary>
		/// The window is fixed at construction and exposed read-only; Cancel comes from
		/// CancelEventArgs and starts out false.
		/// </summary>
		private TabbedMdiWindow tabbedMdiWindow;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabbedMdiWindowCancelEventArgs"/> class.
		/// </summary>
		/// <param name="tabbedMdiWindow">The <see cref="TabbedMdiWindow"/> related to the event.</param>
		public TabbedMdiWindowCancelEventArgs(TabbedMdiWindow tabbedMdiWindow) : base()
		{
			// Set local members
			this.tabbedMdiWindow = tabbedMdiWindow;
		}

		/// <summary>
		/// Gets the <see cref="TabbedMdiWindow"/> related to the event.
		/// </summary>
		/// <value>The <see cref="TabbedMdiWindow"/> related to the event.</value>
		public TabbedMdiWindow TabbedMdiWindow
		{
			// Returns whatever was passed in, including null; the event args do no checking.
			get { return this.tabbedMdiWindow; }
		}
	}
}
