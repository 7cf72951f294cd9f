using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
    ///<summary>
    ///Represents the TaggedTemplateExpressionExpression node in an AST.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "22.1.0.0")]
    public class TaggedTemplateExpression : AstNodeBase, IExpression {
            
        /// <summary>
        /// ChildExpression is the only part listed as a child node. IsOptional and TemplateText are
        /// plain values and never show up among the children.
        /// </summary>
        private IExpression childExpression;
        private bool isOptional = false;
        private string templateText;
            
        ///<summary>
        ///Gets the unique Id of the node.
        ///</summary>
        public override int Id {
            get{
                // Each node type in these files returns its own fixed id, from 13062 to 13066, so
                // a changed value must stay distinct from the others.
                return JavaScriptAstNodeId.TaggedTemplateExpression;
            }
        }
            
        ///<summary>
        ///Gets or sets the ChildExpression node in the TaggedTemplateExpressionExpression.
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
        ///Gets or sets the IsOptional node in the TaggedTemplateExpressionExpression.
        ///</summary>
        public bool IsOptional {
            get {
                return this.isOptional;
            }
            set {
                this.isOptional = value;
            }
        }

        ///<summary>
        ///Gets or sets the TemplateText node in the TaggedTemplateExpressionExpression.
        ///</summary>
        public string TemplateText {
            get {
                return this.templateText;
            }
            set {
                this.templateText = value;
            }
        }
        
        ///<summary>
        ///Gets an enumerator for all child nodes.
        ///</summary>
        protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
            foreach (var baseNode in base.GetChildrenEnumerator())
                yield return baseNode;
            
            // A null ChildExpression is skipped, so only the inherited children are listed.
            if (this.ChildExpression != null)
                yield return this.ChildExpression;
        }
    }
}
