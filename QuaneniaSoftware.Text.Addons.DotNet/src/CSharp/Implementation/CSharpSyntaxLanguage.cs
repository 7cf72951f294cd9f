namespace QuaneniaSoftware.Text.Languages.CSharp.Implementation {
    using System.Diagnostics.CodeAnalysis;
    using QuaneniaSoftware.Text.Languages.DotNet.Implementation;

    /// <summary>
    /// A language-specific lexical and semantic analysis mechanism loosely following LL(k) rules for language elements which may contain imports, namespaces, types, and members.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public partial class CSharpSyntaxLanguage : DotNetSyntaxLanguageBase {

        private static CSharpSyntaxLanguage defaultInstance;

        /// <summary>
        /// True until the shared instance is assigned; callers can test this before GetInstance,
        /// which otherwise returns null rather than creating an instance.
        /// </summary>
        internal static bool IsInstanceNull() {
            return defaultInstance == null;
        }

        /// <summary>
        /// Returns the shared instance as stored, without creating one.
        /// </summary>
        internal static CSharpSyntaxLanguage GetInstance() {
            return defaultInstance;
        }
    }
}
