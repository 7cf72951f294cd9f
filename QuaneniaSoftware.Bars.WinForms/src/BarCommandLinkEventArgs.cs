/*
 * Event data naming the bar manager, a command and optionally the command link it came from, with
 * a Handled flag that handlers may set.
 */
using System;

#pragma warning disable 1591

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	public class BarCommandLinkEventArgs : EventArgs
	{
		private BarManager barManager;
		private BarCommand command;
		private BarCommandLink commandLink;
		private bool handled;
		
		/// <summary>
		/// CommandLink stays null with this constructor.
		/// </summary>
		public BarCommandLinkEventArgs(BarManager barManager, BarCommand command)
		{
			this.barManager = barManager;
			this.command = command;
		}

		public BarCommandLinkEventArgs(BarManager barManager, BarCommandLink commandLink)
		{
			this.barManager = barManager;
			this.commandLink = commandLink;
			// The command is taken from the link so the two agree; a null link gives a null
			// command.
			this.command = (commandLink != null ? commandLink.CommandCore : null);
		}

		public BarManager BarManager
		{
			get { return this.barManager; }
		}

		public BarCommand Command
		{
			get { return this.command; }
		}

		public BarCommandLink CommandLink
		{
			get { return this.commandLink; }
		}

		public bool Handled
		{
			get { return this.handled; }
			set { this.handled = value; }
		}
	}
}
