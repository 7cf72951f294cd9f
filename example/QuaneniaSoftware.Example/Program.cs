using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.Example
{

	/// <summary>
	/// The example program's start: it opens the main form, where the suite's controls are created and used.
	/// </summary>
	internal static class Program
	{

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}

	}

}
