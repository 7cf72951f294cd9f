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
    /// Represents a switch statement.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="Generated code.")]
    [GeneratedCode("LanguageDesigner", "22.1.0.0")]
    public class SwitchStatement : AstNodeBase, IStatement {
        
        private IExpression expression;
        
        private IList<SwitchSection> sections;
        
        /// <summary>
        /// Gets the id of the node which is independent of the type of language.
        /// </summary>
        public override int Id {
            get {
                return JavaScriptAstNodeId.SwitchStatement;
            }
        }
        
        /// <summary>
        /// Gets or sets the <see cref="IExpression">expression</see> child node.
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
        /// Gets the <see cref="SwitchSection">sections</see> child nodes.
        /// </summary>
        public IList<SwitchSection> Sections {
            get {
                if ((this.sections == null)) {
                    this.sections = new List<SwitchSection>();
                }
                return this.sections;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the type has child <see cref="SwitchSection">sections</see> nodes.
        /// </summary>
        public bool HasSections {
            get {
                if (((this.sections != null) 
                            && (this.sections.Count > 0))) {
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
            if ((this.expression != null)) {
                yield return this.expression;
            }
            if ((this.sections != null)) {
                foreach (IAstNode childNode in this.sections) {
                    if ((childNode != null)) {
                        yield return childNode;
                    }
                }
            }
        }
    }
}
