using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Represents a <see cref="BarCommand"/> that works with <see cref="BarLabelLink"/> objects.
	/// </summary>
	public class BarLabelCommand : BarCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BarLabelCommand"/> class.
		/// </summary>
		/// <param name="category">The command category.</param>
		/// <param name="name">The command name.</param>
		/// <param name="text">The command text.</param>
		/// <param name="imageIndex">The index of the command image.</param>
		public BarLabelCommand(string category, string name, string text, Int32 imageIndex) : base(category, name, text, imageIndex)
		{
		}

		/// <summary>
		/// Creates a command link specifically for this command type.
		/// </summary>
		/// <returns>A new <see cref="BarCommandLink"/> instance.</returns>
		public override BarCommandLink CreateCommandLink()
		{
			// Each call returns a new link bound to this command, so every placement of the label
			// gets its own link.
			return new BarLabelLink(this);
		}

		/// <summary>
		/// Resets the <see cref="BarCommand.Enabled"/> property to its default value.
		/// </summary>
		public override void ResetEnabled()
		{
			// Labels default to disabled, the opposite of the inherited default.
			this.Enabled = false;
		}

		/// <summary>
		/// Returns a value indicating whether the <see cref="BarCommand.Enabled"/> property should be serialized.
		/// </summary>
		/// <returns>
		/// <b>True</b> if the property should be serialized; otherwise <b>false</b>.
		/// </returns>
		public override Boolean ShouldSerializeEnabled()
		{
			// Only true is serialized because false is this class's default; changing ResetEnabled
			// requires changing this test too.
			return this.Enabled;
		}
	}
}
