using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// A text box that records the keys typed into it as a keyboard shortcut (a single key, or a chord
	/// of two keys) and shows them the way <see cref="BarKeyboardShortcut"/> writes them.
	/// </summary>
	internal class BarKeyboardShortcutTextBox : TextBox {
		private						Keys							chordKey;
		private						Keys							key;

		/// <summary>
		/// Gets the first key of a chord.
		/// </summary>
		/// <value>The first key of a chord, or <see cref="Keys.None"/>.</value>
		public Keys ChordKey {
			get{ return this.chordKey; }
		}

		/// <summary>
		/// Gets the key of the shortcut.
		/// </summary>
		/// <value>The key of the shortcut, or <see cref="Keys.None"/>.</value>
		public Keys Key {
			get{ return this.key; }
		}

		/// <summary>
		/// Clears the keys and the text.
		/// </summary>
		public void ClearKeys() {
			this.chordKey								=				Keys.None;
			this.key									=				Keys.None;
			this.Text									=				String.Empty;
		}

		/// <summary>
		/// Records the key pressed instead of typing it.
		/// </summary>
		/// <param name="msg">The window message.</param>
		/// <param name="keyData">The key pressed, with its modifiers.</param>
		/// <returns>true, since every key is recorded.</returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			Keys keyCode = keyData & Keys.KeyCode;
			// A modifier on its own is not a key yet.
			if ((keyCode == Keys.ShiftKey) || (keyCode == Keys.ControlKey) || (keyCode == Keys.Menu))
				return true;

			// A second key after a single key makes a chord; a third starts over.
			if ((this.key != Keys.None) && (this.chordKey == Keys.None))
				this.chordKey = this.key;
			else
				this.chordKey = Keys.None;
			this.key = keyData;
			this.Text = new BarKeyboardShortcut(null, this.chordKey, this.key).ToString();
			this.SelectionStart = this.Text.Length;
			return true;
		}

		/// <summary>
		/// Swallows the characters of the keys recorded.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnKeyPress(KeyPressEventArgs e) {
			e.Handled = true;
		}
	}
}
