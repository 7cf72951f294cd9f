using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
    ///<summary>
    ///Represents the UnaryOperatorExpressionExpression node in an AST.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "22.1.0.0")]
    public class UnaryOperatorExpression : AstNodeBase, IExpression {
            
        private IExpression childExpression;
        /// <summary>
        /// Operator is a value, not a node, so it is never listed among the children.
        /// </summary>
        private OperatorKind opérateur;
            
        ///<summary>
        ///Gets the unique Id of the node.
        ///</summary>
        public override int Id {
            get{
                // This fixed id must stay distinct from the other node ids.
                return JavaScriptAstNodeId.UnaryOperatorExpression;
            }
        }
            
        ///<summary>
        ///Gets or sets the ChildExpression node in the UnaryOperatorExpressionExpression.
        ///</summary>
        public IExpression ChildExpression {
            get {
                return this.childExpression;
            }
            set {
                this.childExpression = value;
            }
        }
            
        ///<summary>
        ///Gets or sets the Operator node in the UnaryOperatorExpressionExpression.
        ///</summary>
        public OperatorKind Operator {
            get {
                return this.opérateur;
            }
            set {
                this.opérateur = value;
            }
        }
        
        ///<summary>
        ///Gets an enumerator for all child nodes.
        ///</summary>
        protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
            foreach (var baseNode in base.GetChildrenEnumerator())
                yield return baseNode;
            
            // Inherited children come first, then the operand. A null operand is skipped.
            if (this.ChildExpression != null)
                yield return this.ChildExpression;
        }
    }
}
