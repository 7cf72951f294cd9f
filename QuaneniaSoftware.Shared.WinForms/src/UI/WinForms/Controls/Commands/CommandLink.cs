/*
 * Associates a Command with an optional key binding, an optional mouse binding and Enabled and
 * Checked flags. Every constructor chains to the three-argument one, which stores each argument as
 * given, nulls included. CheckApplicability tests a key press against the key binding alone; the
 * mouse binding and both flags are only stored and exposed, and play no part in that test.
 */
using QuaneniaSoftware.UI.WinForms.Input;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Commands
{
	public class CommandLink
	{
		Command command;
		/// <summary>
		/// New links start enabled and unchecked.
		/// </summary>
		bool enabled = true;
		bool @checked;
		KeyBinding keyBinding;
		MouseBinding mouseBinding;

		/// <summary>
		/// With no key binding, CheckApplicability returns false until KeyBinding is assigned.
		/// </summary>
		public CommandLink() : this(null, null, null)
		{
		}
		public CommandLink(Command command) : this(command, null, null)
		{
		}
		public CommandLink(Command command, KeyBinding keyBinding) : this(command, keyBinding, null)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandLink"/> class that binds a command to a key gesture.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="key">The key.</param>
		/// <param name="modifiers">The modifier keys held with the key.</param>
		public CommandLink(Command command, Keys key, ModifierKeys modifiers) : this(command, new KeyBinding(modifiers, key), null)
		{
		}
		public CommandLink(Command command, KeyBinding keyBinding, MouseBinding mouseBinding) : base()
		{
			this.command = command;
			this.keyBinding = keyBinding;
			this.mouseBinding = mouseBinding;
		}
		/// <summary>
		/// Both key and modifiers must be equal, not merely overlapping: a binding of key S with
		/// modifier set A fails for S pressed with any other modifier set.
		/// </summary>
		internal bool CheckApplicability(Keys keyCode, ModifierKeys modifierKeys)
		{
			if ((this.keyBinding != null) && (keyCode == this.keyBinding.Key))
				return modifierKeys == this.keyBinding.Modifiers;
			return false;
		}
		public bool Checked
		{
			get
			{
				return @checked;
			}
			set
			{
				if (@checked != value)
					@checked = value;
			}
		}
		public Command Command
		{
			get
			{
				return command;
			}
			set
			{
				command = value;
			}
		}
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}
		public KeyBinding KeyBinding
		{
			get
			{
				return keyBinding;
			}
			set
			{
				if (keyBinding != value)
					keyBinding = value;
			}
		}
		public MouseBinding MouseBinding
		{
			get
			{
				return mouseBinding;
			}
			set
			{
				if (mouseBinding != value)
					mouseBinding = value;
			}
		}
	}
}
