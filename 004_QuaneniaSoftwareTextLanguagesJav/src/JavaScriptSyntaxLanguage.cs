using QuaneniaSoftware.Products;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Selection;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	/// <summary>
	/// Represents a language API for the JavaScript programming language.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class JavaScriptSyntaxLanguage : SyntaxLanguage {
		// Define a static license type tied to the assembly used by this language
		private static AssemblyLicenseType assemblyLicenseType = new AssemblyLicenseType(
			"Northwind Tools Inc",
			typeof(SyntaxEditor).Assembly.GetName().Name,
			"SyntaxEditor",
			new ProductComponentLicensing(SyntaxEditor.ComponentLicenseKeys)
		);
    }
}
