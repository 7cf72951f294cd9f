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

}
