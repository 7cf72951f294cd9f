namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Implementation;
    using QuaneniaSoftware.Text.Languages.JavaScript;
    using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
    using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    using QuaneniaSoftware.Text.Utility;
    
    /// <summary>
    /// Represents a rest element.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="Generated code.")]
    [GeneratedCode("LanguageDesigner", "22.1.0.0")]
    public class RestElement : AstNodeBase, IPattern {
        
        private IPattern argument;
        
        /// <summary>
        /// Gets the id of the node which is independent of the type of language.
        /// </summary>
        public override int Id {
            get {
                return JavaScriptAstNodeId.RestElement;
            }
        }
        
        /// <summary>
        /// Gets or sets the <see cref="IPattern">argument</see> child node.
        /// </summary>
        public IPattern Argument {
            get {
                return this.argument;
            }
            set {
                this.argument = value;
            }
        }
        
        /// <summary>
        /// Gets an enumerator that enumerates all child nodes.
        /// </summary>
        /// <returns>An enumerator over the child nodes.</returns>
        [DebuggerStepThrough]
        [DebuggerNonUserCode]
        protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
            IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
            if ((baseEnumerator != null)) {
                while (baseEnumerator.MoveNext()) {
                    yield return baseEnumerator.Current;
                }
            }
            if ((this.argument != null)) {
                yield return this.argument;
            }
        }
    }
}
