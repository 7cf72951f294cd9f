/*
 * Keeps one shared JavaScriptSyntaxLanguage in a static field, with internal accessors to test for
 * it and read it.
 */
#define CODE_ANALYSIS

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using System.Drawing.Design;
using QuaneniaSoftware.Text.Implementation;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	/// <summary>
	/// Language for parsing JavaScript.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class JavaScriptSyntaxLanguage : SyntaxLanguage {
		/// <summary>
		/// Static, so one reference is shared across the process; it is null until assigned.
		/// </summary>
		private static JavaScriptSyntaxLanguage instance;

		internal static bool HasNoInstance() {
			// Casting to object forces a plain reference comparison, bypassing any == overload.
			return (object)instance == null;
		}

		internal static JavaScriptSyntaxLanguage GetInstance() {
			// Returns null when no instance is set.
			return instance;
		}
	}
}
