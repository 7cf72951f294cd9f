/*
 * Declares a debugger client with a static initialized flag and an Initialize method whose body is
 * empty.
 */
using QuaneniaSoftware.Text.Implementation;
namespace QuaneniaSoftware.Internal
{
internal class ParserDebuggerClient
{
#pragma warning disable 67
private static bool initialized;
#pragma warning restore 67

#pragma warning disable 1591
internal static void Initialize()
{
}
#pragma warning restore 1591
}
}
