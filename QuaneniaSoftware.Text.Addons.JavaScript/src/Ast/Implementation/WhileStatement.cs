namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    
    /// <summary>
    /// Represents a while statement.
    /// </summary>
    [GeneratedCode("LanguageDesigner", "22.1.0.0")]
    public class WhileStatement : AstNodeBase, IStatement {
        
        private IExpression conditionExpression;
        
        private IStatement childStatement;
        
        /// <summary>
        /// Gets the id of the node which is independent of the type of language.
        /// </summary>
        public override int Id {
            get {
                return JavaScriptAstNodeId.WhileStatement;
            }
        }
        
        /// <summary>
        /// Gets or sets the <see cref="IExpression"/> node for the condition.
        /// </summary>
        public IExpression ConditionExpression {
            get {
                return this.conditionExpression;
            }
            set {
                this.conditionExpression = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the <see cref="IStatement"/> node executed while the condition is <see langword="true"/>.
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
            if ((this.conditionExpression != null)) {
                yield return this.conditionExpression;
            }
            if ((this.childStatement != null)) {
                yield return this.childStatement;
            }
        }
    }
}
