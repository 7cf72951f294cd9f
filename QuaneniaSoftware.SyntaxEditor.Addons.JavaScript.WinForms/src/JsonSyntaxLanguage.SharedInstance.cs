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

		private static JsonSyntaxLanguage sharedInstance;

#if JSON_RIVAL_COPIES
		/// <summary>
		/// Initializes a new instance of the <see cref="JsonSyntaxLanguage"/> class.
		/// </summary>
		public JsonSyntaxLanguage() : this(false)
		{
            QuaneniaSoftware.Internal.RuntimeInitializer.Initialize();
        }
#endif

		internal static bool IsSharedInstanceUnset()
		{
            // The cast to object makes this a reference comparison, so any == operator overloaded
            // on the type is bypassed.
            return (object)sharedInstance == null;
        }
		internal static JsonSyntaxLanguage GetSharedInstance()
		{
            // Returns null while sharedInstance is unset, so callers should check IsSharedInstanceUnset first.
            return sharedInstance;
        }
    }
}
