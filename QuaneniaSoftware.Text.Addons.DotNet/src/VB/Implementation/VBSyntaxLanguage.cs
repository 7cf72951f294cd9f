/*
 * Holds one shared VBSyntaxLanguage in a static field that internal code can test and read.
 */
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text.Languages.DotNet.Implementation;

namespace QuaneniaSoftware.Text.Languages.VB.Implementation {
	/// <summary>
	/// A syntax language that supports the Visual Basic language.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class VBSyntaxLanguage : DotNetSyntaxLanguageBase {
		/// <summary>
		/// Starts as null, so GetInstance returns null until the field is assigned.
		/// </summary>
		private static VBSyntaxLanguage instance;

		internal static bool IsInstanceNull()
		{
			// Casting to object makes this a plain reference check, so any overloaded == operator
			// is skipped.
			return (object)instance == null;
		}
		internal static VBSyntaxLanguage GetInstance()
		{
			return instance;
		}
	}
}
