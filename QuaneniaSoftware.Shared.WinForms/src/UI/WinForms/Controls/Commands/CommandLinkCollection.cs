using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.UI.WinForms.Controls.Commands
{
	/// <summary>
	/// Represents a collection of <see cref="CommandLink"/> objects, which a command target searches for the links that a
	/// key gesture triggers.
	/// </summary>
	public class CommandLinkCollection : Collection<CommandLink>
	{
		/// <summary>
		/// Returns the links whose key binding matches a key combination, in collection order.
		/// </summary>
		/// <param name="keys">The key code with its modifier flags, such as <c>Keys.Control | Keys.C</c>.</param>
		/// <returns>The matching links; an empty array when none matches.</returns>
		public CommandLink[] GetApplicableCommandLinks(Keys keys)
		{
			var keyCode = keys & Keys.KeyCode;
			var modifierKeys = ToModifierKeys(keys & Keys.Modifiers);

			var links = new List<CommandLink>();
			foreach (CommandLink link in this)
			{
				if ((link != null) && link.CheckApplicability(keyCode, modifierKeys))
					links.Add(link);
			}
			return links.ToArray();
		}

		/// <summary>
		/// Returns the modifier keys that are down now.
		/// </summary>
		/// <returns>The modifier keys.</returns>
		public static ModifierKeys GetCurrentModifierKeys() => ToModifierKeys(Control.ModifierKeys);

		/// <summary>
		/// Returns the index of the first link to a command.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns>The index, or <c>-1</c> when no link has the command.</returns>
		public int IndexOf(Command command)
		{
			for (int index = 0; index < Count; index++)
			{
				if (this[index]?.Command == command)
					return index;
			}
			return -1;
		}

		/// <summary>
		/// Converts Windows Forms modifier flags to <see cref="ModifierKeys"/>.
		/// </summary>
		/// <param name="modifiers">The modifier flags.</param>
		/// <returns>The modifier keys.</returns>
		private static ModifierKeys ToModifierKeys(Keys modifiers)
		{
			var modifierKeys = ModifierKeys.None;
			if ((modifiers & Keys.Control) == Keys.Control)
				modifierKeys |= ModifierKeys.Control;
			if ((modifiers & Keys.Shift) == Keys.Shift)
				modifierKeys |= ModifierKeys.Shift;
			if ((modifiers & Keys.Alt) == Keys.Alt)
				modifierKeys |= ModifierKeys.Alt;
			return modifierKeys;
		}
	}
}
