using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
    ///<summary>
    ///Represents the ThrowStatement node in an AST.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "22.1.0.0")]
    public class ThrowStatement : AstNodeBase, IStatement {
            
        private IExpression expression;
            
        ///<summary>
        ///Gets the unique Id of the node.
        ///</summary>
        public override int Id {
            get{
                // This fixed id must stay distinct from the other node ids.
                return JavaScriptAstNodeId.ThrowStatement;
            }
        }
            
        ///<summary>
        ///Gets or sets the Expression node in the ThrowStatement.
        ///</summary>
        public IExpression Expression {
            get {
                return this.expression;
            }
            set {
                this.expression = value;
            }
        }
        
        ///<summary>
        ///Gets an enumerator for all child nodes.
        ///</summary>
        protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
            foreach (var baseNode in base.GetChildrenEnumerator())
                yield return baseNode;
            
            // Inherited children come first, then the thrown Expression. When Expression is null,
            // only the inherited children are listed.
            if (this.Expression != null)
                yield return this.Expression;
        }
    }
}
