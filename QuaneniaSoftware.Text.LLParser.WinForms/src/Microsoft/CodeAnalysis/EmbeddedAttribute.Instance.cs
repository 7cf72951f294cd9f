namespace Microsoft.CodeAnalysis {
    /// <summary>
    /// Holds the shared instance that <see cref="EmbeddedAttribute.GetInstance"/> returns.
    /// </summary>
    internal sealed partial class EmbeddedAttribute {
        private static EmbeddedAttribute instance;
    }
}
