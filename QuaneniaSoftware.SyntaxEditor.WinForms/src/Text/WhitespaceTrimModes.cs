using System;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Specifies the conditions for when to trim trailing whitespace.
	/// </summary>
	[Flags]
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Whitespace")]
	public enum WhitespaceTrimModes
	{
		/// <summary>
		/// None of the modes are enabled.
		/// </summary>
		None = 0,

		/// <summary>
		/// Trim trailing whitespace from a pasted block.
		/// </summary>
		TrailingOnPaste = 1,

		/// <summary>
		/// Trim trailing whitespace before or after an auto-completion or advanced editing text command has executed.
		/// </summary>
		TrailingOnTextReplacement = 2
	}
}
