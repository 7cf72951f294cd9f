using QuaneniaSoftware.Text;

#nullable enable

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	public partial class MakeUppercaseAction : ChangeCharacterCasingAction
	{
		/// <inheritdoc />
		protected override CharacterCasing? Casing => CharacterCasing.Upper;
	}
}
