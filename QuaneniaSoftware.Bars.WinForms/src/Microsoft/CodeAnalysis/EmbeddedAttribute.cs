/*
 * Marker attribute whose constructor runs ModuleGuard.Initialize; its two static helpers test the
 * shared instance field for null or return it.
 */
namespace Microsoft.CodeAnalysis {
internal sealed partial class EmbeddedAttribute : System.Attribute {
private static EmbeddedAttribute instance;

public EmbeddedAttribute() => ModuleSupport.ModuleGuard.Initialize();

internal static bool HasNoInstance() {
return instance == null;
}

internal static EmbeddedAttribute GetInstance() {
return instance;
}
}
}
