namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Provides the members of a source for dock drop targets.
	/// </summary>
	internal interface IDockDropTargetSource
	{
		/// <summary>
		/// Implementers should end any drag in progress; hiding the guides is a separate call.
		/// </summary>
		void CancelDrag();

		void HideDockGuides();
	}
}
