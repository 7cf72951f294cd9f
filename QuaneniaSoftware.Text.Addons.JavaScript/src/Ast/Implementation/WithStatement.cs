namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    
    /// <summary>
    /// Represents a with statement.
    /// </summary>
    [GeneratedCode("LanguageDesigner", "22.1.0.0")]
    public class WithStatement : AstNodeBase, IStatement {
        
        private IExpression expression;
        
        private IStatement childStatement;
        
        /// <summary>
        /// Gets the id of the node which is independent of the type of language.
        /// </summary>
        public override int Id {
            get {
                return JavaScriptAstNodeId.WithStatement;
            }
        }
        
        /// <summary>
        /// Gets or sets the <see cref="IExpression"/> node for the object whose properties are in scope.
        /// </summary>
        public IExpression Expression {
            get {
                return this.expression;
            }
            set {
                this.expression = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the <see cref="IStatement"/> node executed with the object in scope.
        /// </summary>
        public IStatement ChildStatement {
            get {
                return this.childStatement;
            }
            set {
                this.childStatement = value;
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
            if ((this.expression != null)) {
                yield return this.expression;
            }
            if ((this.childStatement != null)) {
                yield return this.childStatement;
            }
        }
    }
}
