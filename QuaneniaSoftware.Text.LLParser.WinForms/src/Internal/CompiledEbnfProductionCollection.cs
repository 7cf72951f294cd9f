/*
 * Holds a list of productions that turns read-only once it is marked compiled. IsReadOnly returns
 * the IsCompiled flag, and CheckReadOnly throws InvalidOperationException while that flag is true.
 * A static field holds one shared instance. Callers read it through GetInstance and test it with
 * HasNoInstance, and nothing here assigns it.
 */
namespace QuaneniaSoftware.Internal {
    using System;
    using QuaneniaSoftware.Products.Text.LLParser;
    using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
    using QuaneniaSoftware.Text.Utility;
    internal class CompiledEbnfProductionCollection : SimpleObservableCollection<EbnfProduction> {
        private bool isCompiled;
        internal static CompiledEbnfProductionCollection Instance;

        internal bool IsCompiled {
            get {
                return this.isCompiled;
            }
            set {
                // Setting this back to false makes the collection writable again, because
                // IsReadOnly reads the flag directly.
                this.isCompiled = value;
            }
        }

        protected override void CheckReadOnly() {
            if (this.IsReadOnly) {
                throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
            }
        }

        internal static bool HasNoInstance() {
            return CompiledEbnfProductionCollection.Instance == null;
        }

        internal static CompiledEbnfProductionCollection GetInstance() {
            return CompiledEbnfProductionCollection.Instance;
        }

        public override bool IsReadOnly {
            get {
                return this.IsCompiled;
            }
        }
    }
}
