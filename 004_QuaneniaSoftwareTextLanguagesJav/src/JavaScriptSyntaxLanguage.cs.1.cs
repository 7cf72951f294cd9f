#define CODE_ANALYSIS

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation.LexicalAnalysis;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Outlining;
using QuaneniaSoftware.Text.Outlining.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Formatting.Implementation;
using QuaneniaSoftware.Text.TaskLists;
using QuaneniaSoftware.Text.TaskLists.Implementation;
using System.Drawing.Design;
using QuaneniaSoftware.Text.Languages.JavaScript.Profiles.Implementation;
using QuaneniaSoftware.Text.Implementation;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	/// <summary>
	/// Language for parsing JavaScript.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class JavaScriptSyntaxLanguage : SyntaxLanguage {

		/// <summary>
		/// Reports true while the shared instance field is still unset.
		/// </summary>
		internal static bool HasNoInstance() {
			// The cast to object makes this a plain reference check, so any == operator overloaded
			// for the language type is never called.
			return (object)instance == null;
		}

		/// <summary>
		/// Returns the shared field as it stands, which is null until it is assigned; call
		/// HasNoInstance first where null matters.
		/// </summary>
		internal static JavaScriptSyntaxLanguage GetInstance() {
			return instance;
		}
	}
}
