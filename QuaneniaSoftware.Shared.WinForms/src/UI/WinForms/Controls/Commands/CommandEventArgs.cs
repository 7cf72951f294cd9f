/*
 * Event data carrying one Command, set in the constructor and exposed read-only afterwards.
 */
using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Commands
{
	public class CommandEventArgs : EventArgs
	{
		Command command;
		public CommandEventArgs(Command command) : base()
		{
			this.command = command;
		}
		public Command Command
		{
			get
			{
				return command;
			}
		}
	}
}
