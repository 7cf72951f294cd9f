namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    
    /// <summary>
    /// Represents one declarator of a variable declaration, the bound name or pattern and its optional initializer.
    /// </summary>
    [GeneratedCode("LanguageDesigner", "22.1.0.0")]
    public class VariableDeclarator : AstNodeBase {
        
        private IPattern name;
        
        private IExpression initializer;
        
        /// <summary>
        /// Gets the id of the node which is independent of the type of language.
        /// </summary>
        public override int Id {
            get {
                return JavaScriptAstNodeId.VariableDeclarator;
            }
        }
        
        /// <summary>
        /// Gets or sets the <see cref="IPattern">name</see> child node that receives the value.
        /// </summary>
        public IPattern Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the <see cref="IExpression">initializer</see> child node, or <c>null</c> if there is none.
        /// </summary>
        public IExpression Initializer {
            get {
                return this.initializer;
            }
            set {
                this.initializer = value;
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
            if ((this.name != null)) {
                yield return this.name;
            }
            if ((this.initializer != null)) {
                yield return this.initializer;
            }
        }
    }
}
