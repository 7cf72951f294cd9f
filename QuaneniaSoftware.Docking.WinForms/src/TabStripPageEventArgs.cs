using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides information about a TabStripPage event.
	/// </summary>
	public class TabStripPageEventArgs : EventArgs {
		/// <summary>
		/// Stored as passed, with no null check, so handlers should not assume a page is always
		/// present.
		/// </summary>
		private TabStripPage _tabStripPage;
		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the TabStripPageEventArgs class.
		/// </summary>
		/// <param name="tabStripPage">The TabStripPage.</param>
		public TabStripPageEventArgs(TabStripPage tabStripPage) {
			_tabStripPage = tabStripPage;
		}
		#endregion

		#region Properties

		#region TabStripPage

		/// <summary>
		/// Gets the TabStripPage.
		/// </summary>
		/// <value>The TabStripPage.</value>
		public TabStripPage TabStripPage {
			get {
				return _tabStripPage;
			}
		}
		#endregion

		#endregion
	}
}
