using QuaneniaSoftware.Text.Languages.DotNet.Implementation;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Languages.VB.Implementation {

	/// <summary>Represents the syntax language that handles scanning and parsing for a VB document.</summary>
	[SuppressMessageAttribute("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class VBSyntaxLanguage : DotNetSyntaxLanguageBase {
		// Methods
		internal static bool IsInstanceNull() {
			return sd == null;
		}
		/// <summary>
		/// Reads the same field IsInstanceNull tests, so this returns null whenever that check is
		/// true.
		/// </summary>
		internal static VBSyntaxLanguage GetInstance() {
			return sd;
		}
	}
}
