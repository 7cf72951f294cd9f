/*
 * Holds the static Initialize hook that attribute constructors call; its body is empty.
 */
namespace ModuleSupport {
internal class ModuleGuard {
private static bool initialized;
internal static void Initialize()
{}
}
}
