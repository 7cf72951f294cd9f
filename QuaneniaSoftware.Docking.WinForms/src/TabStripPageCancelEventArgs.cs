namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

using System.ComponentModel;

/// <summary>
/// Provides a way to pass cancelable data to events about a tab strip page object.
/// </summary>
public class TabStripPageCancelEventArgs : CancelEventArgs
{
	private TabStripPage tabStripPage;

	/// <summary>
	/// Initializes a new instance of the TabStripPageCancelEventArgs class using the
	/// specified data.
	/// </summary>
	/// <param name="tabStripPage">The <see cref="TabStripPage" /> of the system event.</param>
	public TabStripPageCancelEventArgs(TabStripPage tabStripPage)
		: base()
	{
		// The page is fixed for the lifetime of the arguments; handlers can only set Cancel.
		this.tabStripPage = tabStripPage;
	}

	#region Properties

	/// <summary>Gets a reference to a tab strip page.</summary>
	/// <returns>The tab strip page object.</returns>
	public TabStripPage TabStripPage
	{
		get
		{
			return this.tabStripPage;
		}
	}

	#endregion
}
