namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    
    /// <summary>
    /// Represents a yield expression.
    /// </summary>
    [GeneratedCode("LanguageDesigner", "22.1.0.0")]
    public class YieldExpression : AstNodeBase, IExpression {
        
        private IExpression argument;
        
        private bool isDelegate;
        
        /// <summary>
        /// Gets the id of the node which is independent of the type of language.
        /// </summary>
        public override int Id {
            get {
                return JavaScriptAstNodeId.YieldExpression;
            }
        }
        
        /// <summary>
        /// Gets or sets the <see cref="IExpression">argument</see> child node, or <c>null</c> if there is none.
        /// </summary>
        public IExpression Argument {
            get {
                return this.argument;
            }
            set {
                this.argument = value;
            }
        }
        
        /// <summary>
        /// Gets or sets whether the expression is a <c>yield*</c> that delegates to another iterable.
        /// </summary>
        public bool IsDelegate {
            get {
                return this.isDelegate;
            }
            set {
                this.isDelegate = value;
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
