namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	using System;
	using System.Drawing.Design;

	/// <summary>
	/// Provides data for events that occur with a <see cref="TabbedMdiContainer"/> control.
	/// </summary>
	public class TabbedMdiWindowEventArgs : System.EventArgs
	{
		/// <summary>
		/// Same as TabbedMdiWindowCancelEventArgs but without Cancel, for events that can't be
		/// cancelled.
		/// </summary>
		private TabbedMdiWindow tabbedMdiWindow;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabbedMdiWindowEventArgs"/> class.
		/// </summary>
		/// <param name="tabbedMdiWindow">The <see cref="TabbedMdiWindow"/> related to the event.</param>
		public TabbedMdiWindowEventArgs(TabbedMdiWindow tabbedMdiWindow) : base()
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
			// Read-only and set at construction; may be null if null was passed in.
			get { return this.tabbedMdiWindow; }
		}
	}
}
