/*
 * Pairs a key with modifier keys, both fixed at construction since there are no setters;
 * CommandLink matches both by equality.
 */
using QuaneniaSoftware.UI.WinForms.Input;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Commands
{
	public class KeyBinding
	{
		ModifierKeys modifiers;
		Keys key;
		public KeyBinding(ModifierKeys modifiers, Keys key)
		{
			this.modifiers = modifiers;
			this.key = key;
		}
		public ModifierKeys Modifiers
		{
			get
			{
				return modifiers;
			}
		}
		public Keys Key
		{
			get
			{
				return key;
			}
		}
	}
}
