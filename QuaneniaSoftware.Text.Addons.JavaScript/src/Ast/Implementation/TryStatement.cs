using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
    ///<summary>
    ///Represents the TryStatement node in an AST.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "22.1.0.0")]
    public class TryStatement : AstNodeBase, IStatement {
            
        private IList<CatchClause> catchClauses;
        private BlockStatement finallyBlock;
        private BlockStatement tryBlock;
            
        ///<summary>
        ///Gets the unique Id of the node.
        ///</summary>
        public override int Id {
            get{
                return JavaScriptAstNodeId.TryStatement;
            }
        }
            
        ///<summary>
        ///Gets the CatchClauses node in the TryStatement.
        ///</summary>
        public IList<CatchClause> CatchClauses {
            get {
                // The list is created on first read, so reading CatchClauses always allocates one.
                // Code that only needs to test for clauses should use HasCatchClauses.
                if (this.catchClauses == null)
                    this.catchClauses = new List<CatchClause>();
                return this.catchClauses;
            }
        }

        ///<summary>
        ///Gets whether the CatchClauses node has any contents.
        ///</summary>
        public bool HasCatchClauses {
            get {
                // This is false both when the list was never created and when it is empty. It
                // reads the field, so it never creates the list.
                return ((this.catchClauses != null) && (this.catchClauses.Count > 0));
            }
        }
            
        ///<summary>
        ///Gets or sets the FinallyBlock node in the TryStatement.
        ///</summary>
        public BlockStatement FinallyBlock {
            get {
                return this.finallyBlock;
            }
            set {
                this.finallyBlock = value;
            }
        }
            
        ///<summary>
        ///Gets or sets the TryBlock node in the TryStatement.
        ///</summary>
        public BlockStatement TryBlock {
            get {
                return this.tryBlock;
            }
            set {
                this.tryBlock = value;
            }
        }
        
        ///<summary>
        ///Gets an enumerator for all child nodes.
        ///</summary>
        protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
            foreach (var baseNode in base.GetChildrenEnumerator())
                yield return baseNode;
            
            // Children follow the order of a JavaScript try statement: the try block, then each
            // catch clause in list order, then the finally block.
            if (this.TryBlock != null)
                yield return this.TryBlock;
            
            // This reads the field rather than the property, so walking the children never creates
            // an empty list. Null entries in the list are skipped.
            if (this.catchClauses != null) {
                foreach (var childNode in this.catchClauses)
                    if (childNode != null)
                        yield return childNode;
            }
            
            if (this.FinallyBlock != null)
                yield return this.FinallyBlock;
        }
    }
}
