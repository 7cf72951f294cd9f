namespace System.Runtime.CompilerServices {
[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
internal sealed partial class RefSafetyRulesAttribute : Attribute {
/// <summary>
/// Version is stored after the module hook has run.
/// </summary>
public RefSafetyRulesAttribute(int version) {
ModuleSupport.ModuleGuard.Initialize();
Version = version;
}

internal static bool HasNoInstance() {
// True until an instance has been stored.
return FC == null;
}

internal static RefSafetyRulesAttribute GetInstance() {
return FC;
}
}
}
