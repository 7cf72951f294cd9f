using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Input;

/// <summary>
/// Provides keyboard key gestures similar to WPF's KeyGesture class.
/// </summary>
public class KeyGesture
{
	/// <summary>
	/// Gets or sets the key that is used as part of the key gesture.
	/// </summary>
	/// <value>
	/// A <see cref="Keys"/> enumeration value that indicates the key that is used as part of the key gesture.
	/// </value>
	public System.Windows.Forms.Keys Key { get; private set; }

	/// <summary>
	/// Gets or sets the modifier keys that are used as part of the key gesture.
	/// </summary>
	/// <value>
	/// A <see cref="ModifierKeys"/> enumeration value that indicates the modifier keys that are used as part of the key gesture.
	/// </value>
	public ModifierKeys Modifiers { get; private set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="KeyGesture"/> class.
	/// </summary>
	/// <param name="key">The key that is used as part of the key gesture.</param>
	/// <param name="modifiers">The modifier keys that are used as part of the key gesture.</param>
	public KeyGesture(System.Windows.Forms.Keys key, ModifierKeys modifiers)
	{
		// The key and modifiers are fixed at construction, so a gesture's text and matching never
		// change afterwards.
		Key = key;
		Modifiers = modifiers;
	}

	/// <summary>
	/// Returns the string representation of the key gesture.
	/// </summary>
	/// <returns>The string representation of the key gesture.</returns>
	private string? GetKeyString()
	{
		var key = Key;
		if (key == System.Windows.Forms.Keys.None)
			return null;
		// Digit keys are shown as the bare digit, e.g. Keys.D7 gives "7" rather than the enum name
		// "D7".
		if ((key >= System.Windows.Forms.Keys.D0) && (key <= System.Windows.Forms.Keys.D9))
			return ((ushort)(int)key - (ushort)(int)System.Windows.Forms.Keys.D0).ToString();
		if (key == System.Windows.Forms.Keys.Back)
			return "Backspace";
		if (key == System.Windows.Forms.Keys.Escape)
			return "Escape";

		// Other keys use their enum name, e.g. Keys.F5 gives "F5".
		return Key.ToString();
	}

	/// <summary>
	/// Returns the string representation of the modifier keys.
	/// </summary>
	/// <returns>The string representation of the modifier keys.</returns>
	private string? GetModifierString()
	{
		// Returning null here lets ToString append the key text directly, since concatenating null
		// adds nothing.
		if (Modifiers == ModifierKeys.None)
			return null;

		var result = string.Empty;

		// The order is always Ctrl, Alt, Shift, whatever the flag order. Each part ends in "+",
		// e.g. Control|Shift with Keys.S gives "Ctrl+Shift+S".
		if ((Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			result += "Ctrl+";
		if ((Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
			result += "Alt+";
		if ((Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
			result += "Shift+";

		return result;
	}

	/// <summary>
	/// Returns the string representation of the key gesture.
	/// </summary>
	/// <returns>The string representation of the key gesture.</returns>
	public override string? ToString()
	{
		var keyString = GetKeyString();
		// A gesture without a key has no text, even when modifiers are set.
		if (!string.IsNullOrEmpty(keyString))
			return GetModifierString() + keyString;

		return null;
	}

	/// <summary>
	/// Determines whether a <see cref="Keys"/> value matches the <see cref="KeyGesture"/>.
	/// </summary>
	/// <param name="keys">The <see cref="Keys"/> value that represents the key gesture.</param>
	/// <returns>
	/// <c>true</c> if the <see cref="Keys"/> value matches the <see cref="KeyGesture"/>;
	/// otherwise, <c>false</c>.
	/// </returns>
	public bool Matches(System.Windows.Forms.Keys keys)
	{
		// This builds the value in the form of WinForms key data, with modifier bits OR-ed onto
		// the key code.
		var keyCode = System.Windows.Forms.Keys.None;

		if ((Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			keyCode |= System.Windows.Forms.Keys.Control;
		if ((Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
			keyCode |= System.Windows.Forms.Keys.Shift;
		if ((Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
			keyCode |= System.Windows.Forms.Keys.Alt;

		keyCode |= Key;

		// Equality is exact, so extra modifiers prevent a match. A Ctrl+S gesture matches
		// Keys.Control|Keys.S but not Keys.Control|Keys.Shift|Keys.S.
		return keyCode == keys;
	}
}
