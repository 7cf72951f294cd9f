namespace QuaneniaSoftware.UI.WinForms.Controls.Commands
{
	/// <summary>
	/// Represents the method that handles an event that carries a <see cref="Command"/>.
	/// </summary>
	/// <param name="sender">The object that raised the event.</param>
	/// <param name="e">A <see cref="CommandEventArgs"/> that contains the event data.</param>
	public delegate void CommandEventHandler(object sender, CommandEventArgs e);
}
