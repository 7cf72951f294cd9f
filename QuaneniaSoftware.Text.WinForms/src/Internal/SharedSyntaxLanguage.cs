/*
 * Declares an internal subclass of SyntaxLanguage that adds or overrides no members.
 */
#region Using Directives

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;


#endregion

namespace QuaneniaSoftware.Internal
{
	internal class SharedSyntaxLanguage : SyntaxLanguage

	{
	}
}
