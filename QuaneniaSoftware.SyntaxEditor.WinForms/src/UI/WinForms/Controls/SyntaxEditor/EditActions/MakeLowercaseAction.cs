using QuaneniaSoftware.Text;

#nullable enable

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	public partial class MakeLowercaseAction : ChangeCharacterCasingAction
	{
		/// <inheritdoc />
		protected override CharacterCasing? Casing => CharacterCasing.Lower;
	}
}
