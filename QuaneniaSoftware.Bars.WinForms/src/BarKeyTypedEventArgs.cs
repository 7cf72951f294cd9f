using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Event data for a key typed while the <see cref="BarManager"/> looks for keyboard shortcuts; setting
	/// <see cref="CancelEventArgs.Cancel"/> keeps the key from starting a chord or running a command.
	/// </summary>
	public class BarKeyTypedEventArgs : CancelEventArgs {
		private						Keys							key;
		private						Keys							chordKey;
		private						BarCommand						command;

		/// <summary>
		/// Initializes a new instance of the <see cref="BarKeyTypedEventArgs"/> class.
		/// </summary>
		/// <param name="chordKey">The first key of a chord, or <see cref="Keys.None"/> for a single key.</param>
		/// <param name="key">The key typed after the chord key (a chord being started passes its first key here as the chord key and <see cref="Keys.None"/>).</param>
		/// <param name="command">The command the keys run, or null when they run none.</param>
		public BarKeyTypedEventArgs(Keys chordKey, Keys key, BarCommand command) {
			this.key									=				key;
			this.chordKey								=				chordKey;
			this.command								=				command;
		}

		/// <summary>
		/// Gets the key typed after the chord key.
		/// </summary>
		/// <value>The key typed after the chord key.</value>
		public Keys Key {
			get{ return this.key; }
		}

		/// <summary>
		/// Gets the first key of a chord.
		/// </summary>
		/// <value>The first key of a chord, or <see cref="Keys.None"/>.</value>
		public Keys ChordKey {
			get{ return this.chordKey; }
		}

		/// <summary>
		/// Gets the command the keys run.
		/// </summary>
		/// <value>The command the keys run, or null.</value>
		public BarCommand Command {
			get{ return this.command; }
		}
	}
}
