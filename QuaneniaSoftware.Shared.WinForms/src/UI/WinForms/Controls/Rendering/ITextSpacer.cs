namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents a spacer that a text layout inserts before a character of its text.
/// </summary>
public interface ITextSpacer {

	/// <summary>
	/// Gets the index of the character the spacer is associated with.
	/// </summary>
	/// <value>The index of the character the spacer is associated with.</value>
	int CharacterIndex { get; }

	/// <summary>
	/// Gets the baseline of the spacer, measured from its top.
	/// </summary>
	/// <value>The baseline of the spacer.</value>
	float Baseline { get; }

	/// <summary>
	/// Gets the key that identifies the spacer.
	/// </summary>
	/// <value>The key of the spacer.</value>
	object Key { get; }

	/// <summary>
	/// Gets the size that the spacer takes in the line.
	/// </summary>
	/// <value>The size of the spacer.</value>
	System.Drawing.Size Size { get; }

}
