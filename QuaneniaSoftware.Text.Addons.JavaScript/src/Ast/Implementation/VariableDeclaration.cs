using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
    ///<summary>
    ///Represents the VariableDeclaration node in an AST.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "22.1.0.0")]
    public class VariableDeclaration : AstNodeBase, IDeclaration, IStatement {
            
        private IList<VariableDeclarator> declarations;
        /// <summary>
        /// Kind is a value, not a node, so only the declarators appear among the children.
        /// </summary>
        private VariableDeclarationKind kind;
            
        ///<summary>
        ///Gets the unique Id of the node.
        ///</summary>
        public override int Id {
            get{
                return JavaScriptAstNodeId.VariableDeclaration;
            }
        }
            
        ///<summary>
        ///Gets the Declarations node in the VariableDeclaration.
        ///</summary>
        public IList<VariableDeclarator> Declarations {
            get {
                // The list is created on first read, so reading Declarations always allocates one.
                // Use HasDeclarations to test for contents without allocating.
                if (this.declarations == null)
                    this.declarations = new List<VariableDeclarator>();
                return this.declarations;
            }
        }

        ///<summary>
        ///Gets whether the Declarations node has any contents.
        ///</summary>
        public bool HasDeclarations {
            get {
                // This is false when the list was never created or is empty. It reads the field,
                // so it never creates the list.
                return ((this.declarations != null) && (this.declarations.Count > 0));
            }
        }
            
        ///<summary>
        ///Gets or sets the Kind node in the VariableDeclaration.
        ///</summary>
        public VariableDeclarationKind Kind {
            get {
                return this.kind;
            }
            set {
                this.kind = value;
            }
        }
        
        ///<summary>
        ///Gets an enumerator for all child nodes.
        ///</summary>
        protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
            foreach (var baseNode in base.GetChildrenEnumerator())
                yield return baseNode;
            
            // This reads the field rather than the property, so enumerating never allocates.
            // Declarators keep their list order, and null entries are skipped.
            if (this.declarations != null) {
                foreach (var childNode in this.declarations)
                    if (childNode != null)
                        yield return childNode;
            }
        }
    }
}
