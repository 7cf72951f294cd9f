using System;
using System.Collections;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// A collection of <see cref="Keys"/> values, such as the keys that no keyboard shortcut may use.
	/// </summary>
	public class KeysCollection : CollectionBase {
		/// <summary>
		/// Adds a key to the collection.
		/// </summary>
		/// <param name="key">The key to add.</param>
		/// <returns>The index at which the key was added.</returns>
		public int Add(Keys key) {
			return this.List.Add(key);
		}

		/// <summary>
		/// Returns whether the collection contains a key.
		/// </summary>
		/// <param name="key">The key to look for.</param>
		/// <returns>true if the key is in the collection; otherwise, false.</returns>
		public bool Contains(Keys key) {
			return this.List.Contains(key);
		}
	}
}
