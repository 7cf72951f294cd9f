namespace System.Runtime.CompilerServices {
[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
internal sealed partial class RefSafetyRulesAttribute : Attribute {
private static RefSafetyRulesAttribute instance;

/// <summary>
/// The version of the ref safety rules the module was compiled with.
/// </summary>
public readonly int Version;

/// <summary>
/// Version is stored after the module hook has run.
/// </summary>
public RefSafetyRulesAttribute(int version) {
ModuleSupport.ModuleGuard.Initialize();
Version = version;
}

internal static bool HasNoInstance() {
// True until an instance has been stored.
return instance == null;
}

internal static RefSafetyRulesAttribute GetInstance() {
return instance;
}
}
}
