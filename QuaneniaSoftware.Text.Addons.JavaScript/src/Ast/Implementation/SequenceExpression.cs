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
    /// Represents a sequence expression.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="Generated code.")]
    [GeneratedCode("LanguageDesigner", "22.1.0.0")]
    public class SequenceExpression : AstNodeBase, IExpression {
        
        private IList<IExpression> childExpressions;
        /// <summary>
        /// Gets the id of the node which is independent of the type of language.
        /// </summary>
        public override int Id {
            get {
                return JavaScriptAstNodeId.SequenceExpression;
            }
        }
        
        /// <summary>
        /// Gets the <see cref="IExpression">childExpressions</see> child nodes.
        /// </summary>
        public IList<IExpression> ChildExpressions {
            get {
                if ((this.childExpressions == null)) {
                    this.childExpressions = new List<IExpression>();
                }
                return this.childExpressions;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the type has child <see cref="IExpression">childExpressions</see> nodes.
        /// </summary>
        public bool HasChildExpressions {
            get {
                if (((this.childExpressions != null) 
                            && (this.childExpressions.Count > 0))) {
                    return true;
                }
                return false;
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
            if ((this.childExpressions != null)) {
                foreach (IAstNode childNode in this.childExpressions) {
                    if ((childNode != null)) {
                        yield return childNode;
                    }
                }
            }
        }
    }
}
