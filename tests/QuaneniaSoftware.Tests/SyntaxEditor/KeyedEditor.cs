using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.Tests.SyntaxEditor
{

	/// <summary>
	/// An editor whose key input the tests send as the form would.
	/// </summary>
	internal class KeyedEditor : UI.WinForms.Controls.SyntaxEditor.SyntaxEditor
	{
		public void Press(Keys keyData)
		{
			OnKeyDown(new KeyEventArgs(keyData));
		}

		public void Type(string text)
		{
			foreach (char ch in text)
				OnKeyPress(new KeyPressEventArgs(ch));
		}

		/// <summary>
		/// Shows the editor filling a new form of the client size, at the screen's top left, once it has laid out.
		/// </summary>
		public Form ShowInForm(Size clientSize)
		{
			var form = new Form { ClientSize = clientSize, StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
			Dock = DockStyle.Fill;
			form.Controls.Add(this);
			form.Show();
			Application.DoEvents();
			return form;
		}
	}
}
