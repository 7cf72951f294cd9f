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
    /// Represents a switch section.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="Generated code.")]
    [GeneratedCode("LanguageDesigner", "22.1.0.0")]
    public class SwitchSection : AstNodeBase {
        
        private IList<IExpression> labels;
        
        private IList<IStatement> statements;
        
        /// <summary>
        /// Gets the id of the node which is independent of the type of language.
        /// </summary>
        public override int Id {
            get {
                return JavaScriptAstNodeId.SwitchSection;
            }
        }
        
        /// <summary>
        /// Gets the <see cref="IStatement">statements</see> child nodes.
        /// </summary>
        public IList<IStatement> Statements {
            get {
                if ((this.statements == null)) {
                    this.statements = new List<IStatement>();
                }
                return this.statements;
            }
        }
        
        /// <summary>
        /// Gets the <see cref="IExpression">labels</see> child nodes.
        /// </summary>
        public IList<IExpression> Labels {
            get {
                if ((this.labels == null)) {
                    this.labels = new List<IExpression>();
                }
                return this.labels;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the type has child <see cref="IStatement">statements</see> nodes.
        /// </summary>
        public bool HasStatements {
            get {
                if (((this.statements != null) 
                            && (this.statements.Count > 0))) {
                    return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the type has child <see cref="IExpression">labels</see> nodes.
        /// </summary>
        public bool HasLabels {
            get {
                if (((this.labels != null) 
                            && (this.labels.Count > 0))) {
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
            if ((this.labels != null)) {
                foreach (IAstNode childNode in this.labels) {
                    if ((childNode != null)) {
                        yield return childNode;
                    }
                }
            }
            if ((this.statements != null)) {
                foreach (IAstNode childNode in this.statements) {
                    if ((childNode != null)) {
                        yield return childNode;
                    }
                }
            }
        }
    }
}
