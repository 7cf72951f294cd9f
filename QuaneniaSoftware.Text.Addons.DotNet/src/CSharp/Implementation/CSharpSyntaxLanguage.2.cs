/*
 * Gives internal code read-only access to the static default instance, so it can be tested or
 * fetched without creating one.
 */
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.CSharp.SyntaxTree;
using QuaneniaSoftware.Text.Languages.DotNet.Implementation;
using QuaneniaSoftware.Text.Languages.DotNet.SyntaxTree;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Languages.CSharp.Implementation {

	/// <summary>Represents a syntax language for CSharp.</summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class CSharpSyntaxLanguage : DotNetSyntaxLanguageBase {

		/// <summary>
		/// True while the static default instance is unset.
		/// </summary>
		internal static bool IsDefaultInstanceNull() {
			return defaultInstance == null;
		}

		/// <summary>
		/// Returns the field as it stands, which may be null.
		/// </summary>
		internal static CSharpSyntaxLanguage GetDefaultInstance() {
			return defaultInstance;
		}
	}
}
