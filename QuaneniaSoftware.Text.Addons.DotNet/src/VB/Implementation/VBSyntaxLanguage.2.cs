/*
 * Gives internal code two static accessors on the VB syntax language class, one testing the shared
 * static member mI for null and one returning it.
 */
namespace QuaneniaSoftware.Text.Languages.VB.Implementation
{
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Languages.DotNet;
	using QuaneniaSoftware.Text.Languages.DotNet.Implementation;
	using QuaneniaSoftware.Text.Parsing;

    /// <summary>
    /// Represents a VB syntax language.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class VBSyntaxLanguage : DotNetSyntaxLanguageBase
	{
		internal static bool IsInstanceNull()
		{
			// Casting to object makes this a plain reference comparison, so any == operator
			// overload on the operand's type is bypassed.
			return (object)mI == null;
		}

		/// <summary>
		/// Returns mI unchanged, so the result is null whenever IsInstanceNull reports true.
		/// </summary>
		internal static VBSyntaxLanguage GetInstance()
		{
			return mI;
		}
	}
}
