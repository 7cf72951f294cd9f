using QuaneniaSoftware.Text.Implementation;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation
{
	/// <summary>
	/// Represents a JSON language for syntax highlighting and parsing.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class JsonSyntaxLanguage : SyntaxLanguage
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonSyntaxLanguage"/> class.
		/// </summary>
		public JsonSyntaxLanguage() : this(false)
		{
            QuaneniaSoftware.Internal.GR.moCGBz();
        }

		internal static bool IsSharedInstanceUnset()
		{
            // The cast to object makes this a reference comparison, so any == operator overloaded
            // on the type is bypassed.
            return (object)Fx == null;
        }
		internal static JsonSyntaxLanguage GetSharedInstance()
		{
            // Returns null while Fx is unset, so callers should check IsSharedInstanceUnset first.
            return Fx;
        }
    }
}
