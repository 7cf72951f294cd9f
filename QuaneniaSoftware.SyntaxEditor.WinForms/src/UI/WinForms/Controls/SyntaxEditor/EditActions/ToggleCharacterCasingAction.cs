using QuaneniaSoftware.Text;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Toggles the casing of selected characters from upper-to-lower or lower-to-upper.
	/// </summary>
	public class ToggleCharacterCasingAction : ChangeCharacterCasingAction {
		/// <summary>
		/// Gets a value indicating the character casing to apply to selected characters.
		/// </summary>
		/// <value>
		/// A <c>Nullable&lt;CharacterCasing&gt;</c> object indicating the <see cref="CharacterCasing"/> to apply to selected characters.
		/// </value>
		protected override CharacterCasing? Casing { get { return null; } }
	}
}
