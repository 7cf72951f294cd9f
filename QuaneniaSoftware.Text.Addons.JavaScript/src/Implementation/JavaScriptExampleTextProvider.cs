namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
    /// <summary>
    /// An <see cref="IExampleTextProvider" /> implementation for JavaScript
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "13.1.581.0")]
    public class JavaScriptExampleTextProvider: IExampleTextProvider {
        
        private static JavaScriptExampleTextProvider instance;
        
        public string ExampleText {
            get {
                return QuaneniaSoftware.Internal.ResourceStrings.GetString(0);
            }
        }
        
        public JavaScriptExampleTextProvider() {
            QuaneniaSoftware.Internal.RuntimeInitializer.Initialize();
        }
        
        internal static bool IsInstanceNull() {
            return instance == null;
        }
        
        internal static JavaScriptExampleTextProvider GetInstance() {
            return instance;
        }
    }
}
