using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

/// <summary>Represents an edit action that capitalizes a text range.</summary>
/// <seealso cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions.EditorViewCommand" />
/// <preliminary />
public class CapitalizeAction : ChangeCharacterCasingAction
{
    /// <summary>
    /// Upper-cases the first letter of each run of letters and leaves other letters as they are, so
    /// "hELLO wORLD" becomes "HELLO WORLD".
    /// </summary>
    public CapitalizeAction()
        : base("Capitalize")
    {
    }

    /// <summary>
    /// Gets the type of letter casing (or <c>null</c> to use language-specific letter casing).
    /// </summary>
    protected override CharacterCasing? Casing => CharacterCasing.Capitalize;
}
