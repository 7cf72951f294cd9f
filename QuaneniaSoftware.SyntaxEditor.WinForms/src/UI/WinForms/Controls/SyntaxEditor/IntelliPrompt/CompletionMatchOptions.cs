using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Specifies how a completion session matches the typed text to its items.
	/// </summary>
	[Flags]
	public enum CompletionMatchOptions {

		/// <summary>
		/// No option.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// Case is ignored when matching.
		/// </summary>
		IsCaseInsensitive = 0x1,

		/// <summary>
		/// An item is fully selected only when its text equals the typed text.
		/// </summary>
		RequiresExact = 0x2,

		/// <summary>
		/// The typed text is matched to the items' <see cref="ICompletionItem.Text"/> rather than their auto-complete text.
		/// </summary>
		TargetsDisplayText = 0x4,

		/// <summary>
		/// The typed text may match the capitals of an item, such as "gs" for "GetString".
		/// </summary>
		UseAcronyms = 0x8,

		/// <summary>
		/// The typed text may match characters of an item in order, such as "gc" for "GetCount".
		/// </summary>
		UseShorthand = 0x10,

	}

}
