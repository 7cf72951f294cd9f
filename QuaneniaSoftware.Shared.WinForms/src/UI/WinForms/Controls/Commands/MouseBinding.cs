/*
 * Pairs a mouse action with modifier keys, both fixed at construction; CommandLink holds it beside
 * a KeyBinding but tests only the key binding against input.
 */
using QuaneniaSoftware.UI.WinForms.Input;
using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Commands
{
	public class MouseBinding
	{
		MouseAction action;
		ModifierKeys modifiers;
		public MouseBinding(ModifierKeys modifiers, MouseAction action)
		{
			this.modifiers = modifiers;
			this.action = action;
		}
		public MouseAction Action
		{
			get
			{
				return action;
			}
		}
		public ModifierKeys Modifiers
		{
			get
			{
				return modifiers;
			}
		}
	}
}
