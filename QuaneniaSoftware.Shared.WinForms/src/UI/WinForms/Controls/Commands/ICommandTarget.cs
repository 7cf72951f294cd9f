namespace QuaneniaSoftware.UI.WinForms.Controls.Commands
{
	/// <summary>
	/// Provides the requirements for an object that carries out commands and holds the links that bind keys to them.
	/// </summary>
	public interface ICommandTarget
	{
		/// <summary>
		/// Gets the links that bind commands to key and mouse gestures.
		/// </summary>
		CommandLinkCollection CommandLinks { get; }

		/// <summary>
		/// Carries out a command.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns><c>true</c> if the command was handled; otherwise, <c>false</c>.</returns>
		bool RaiseCommand(Command command);
	}
}
