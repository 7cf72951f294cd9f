using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Specifies how <see cref="ITextProvider.Translate"/> translates a character index.
/// </summary>
[Flags]
public enum TextProviderTranslateModes {

	/// <summary>
	/// From an index in the source text to an index in the provided text.
	/// </summary>
	FromSourceText = 0x0,

	/// <summary>
	/// From an index in the provided text to an index in the source text.
	/// </summary>
	ToSourceText = 0x1,

	/// <summary>
	/// An index at a spacer tracks to the position after it.
	/// </summary>
	PositiveTracking = 0x2,

}
