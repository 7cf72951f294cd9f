namespace QuaneniaSoftware.Text.Languages.DotNet.Implementation {
    using QuaneniaSoftware.Text.Implementation;

    /// <summary>
    /// The base class of the syntax languages for the .NET languages, C# and VB.
    /// </summary>
    public abstract class DotNetSyntaxLanguageBase : SyntaxLanguage {

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNetSyntaxLanguageBase"/> class.
        /// </summary>
        protected DotNetSyntaxLanguageBase() {
        }
    }
}
