using System;

namespace QuaneniaSoftware.UI.WinForms
{
	/// <summary>
	/// Provides event listening support for classes that expect to receive events through the weak event pattern.
	/// </summary>
	public interface IWeakEventListener
	{
		/// <summary>
		/// Receives events from the centralized event manager.
		/// </summary>
		/// <param name="managerType">The type of the manager calling this method.</param>
		/// <param name="sender">Object that originated the event.</param>
		/// <param name="e">Event data.</param>
		/// <returns><c>true</c> if the listener handled the event; otherwise, <c>false</c>.</returns>
		bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e);
	}
}
