/*
 * Holds a command full name and an add-mode flag, both set once by the constructor and only
 * readable afterwards.
 */
#pragma warning disable 1591

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	internal class BarCommandLinkCustomizeData
	{
		private bool addMode;
		private string commandFullName;

		public BarCommandLinkCustomizeData(string commandFullName, bool addMode)
		{
			this.commandFullName = commandFullName;
			this.addMode = addMode;
		}

		public bool AddMode
		{
			get { return this.addMode; }
		}

		public string CommandFullName
		{
			get { return this.commandFullName; }
		}
	}
}
