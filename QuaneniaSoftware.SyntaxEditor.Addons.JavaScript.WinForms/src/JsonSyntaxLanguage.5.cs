namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text.Implementation;

/// <summary>
/// Represents an <see cref="ISyntaxLanguage"/> for JSON.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
public partial class JsonSyntaxLanguage : SyntaxLanguage {

	/// <summary>
	/// Initializes a new instance of the <see cref="JsonSyntaxLanguage"/> class.
	/// </summary>
	public JsonSyntaxLanguage() : 
			this(false) {
	}
}
}
