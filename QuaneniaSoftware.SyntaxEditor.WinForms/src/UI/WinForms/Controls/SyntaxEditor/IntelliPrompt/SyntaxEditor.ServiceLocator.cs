namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

using QuaneniaSoftware.Internal;

public partial class SyntaxEditor
{
	/// <summary>
	/// Returns the locator of the services of the editor, its open IntelliPrompt sessions, its views and the language of
	/// its document.
	/// </summary>
	/// <returns>The <see cref="EditorServiceLocator"/> of the editor.</returns>
	internal EditorServiceLocator GetServiceLocator()
	{
		return this.languageManager;
	}
}
