using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.Example
{

	/// <summary>
	/// The example program's one form: it hosts the suite's controls the way a host program does.
	/// </summary>
	public class MainForm : Form
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="MainForm"/> class.
		/// </summary>
		public MainForm()
		{
			this.Text = "Quanenia WinForms Controls";
			this.ClientSize = new Size(800, 600);
			this.StartPosition = FormStartPosition.CenterScreen;
		}

	}

}
