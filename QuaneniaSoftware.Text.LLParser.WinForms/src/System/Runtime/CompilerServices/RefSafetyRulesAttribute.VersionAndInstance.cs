namespace System.Runtime.CompilerServices {
    /// <summary>
    /// Holds the version of the ref safety rules and the shared instance that
    /// <see cref="RefSafetyRulesAttribute.GetInstance"/> returns.
    /// </summary>
    internal sealed partial class RefSafetyRulesAttribute {
        private static RefSafetyRulesAttribute instance;

        /// <summary>
        /// Gets the version of the ref safety rules the module was compiled with.
        /// </summary>
        public int Version { get; }
    }
}
