namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Specifies the set of colors that a <see cref="ColorListBox"/> shows.
/// </summary>
public enum ColorListBoxColorSet
{
	/// <summary>Colors given through <see cref="ColorListBox.InitializeColors"/>.</summary>
	Custom = 0,

	/// <summary>The named web colors.</summary>
	WebColors = 1,

	/// <summary>The Windows system colors, such as the colors of controls and windows.</summary>
	Win32SystemColors = 2,

	/// <summary>The same as <see cref="Win32SystemColors"/>.</summary>
	SystemColors = Win32SystemColors,
}
