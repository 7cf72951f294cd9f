namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
  using System.Collections.Generic;
  using QuaneniaSoftware.Text.Parsing;
  
  /// <summary>Represents an AST node for a VariableStatement construct.</summary>
  [System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "13.1.581.0")]
  public class VariableStatement : Statement
  {
    #region Fields
    private IList<QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation.VariableDeclaration> listDeclarations;
    #endregion
    
    #region Id
    /// <summary>Gets the ID for the element.</summary>
    /// <value>The ID for the element.</value>
    public override int Id
    {
      get { return 13042; }
    }
    
    #endregion
    
    #region Declarations
    /// <summary>Gets the collection of <see cref="QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation.VariableDeclaration">VariableDeclaration</see> nodes.</summary>
    /// <value>The collection of <see cref="QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation.VariableDeclaration">VariableDeclaration</see> nodes.</value>
    public IList<QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation.VariableDeclaration> Declarations
    {
      get
      {
        if (this.listDeclarations == null) 
          this.listDeclarations = new List<QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation.VariableDeclaration>();
        return this.listDeclarations;
      }
    }
    
    /// <summary>Gets whether there are any <see cref="QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation.VariableDeclaration">VariableDeclaration</see> items.</summary>
    /// <value>Whether there are any <see cref="QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation.VariableDeclaration">VariableDeclaration</see> items.</value>
    public bool HasDeclarations
    {
      get
      {
        if ((this.listDeclarations != null) && (this.listDeclarations.Count > 0)) 
          return true;
        return false;
      }
    }
    #endregion
    
    #region GetChildrenEnumerator
    /// <summary>Returns an enumerator to iterate the child nodes of the element.</summary>
    /// <returns>An enumerator to iterate the child nodes of the element.</returns>
    protected override IEnumerator<IAstNode> GetChildrenEnumerator()
    {
      foreach (IAstNode child in base.GetChildrenEnumerator())
        yield return child;
      if (this.listDeclarations != null)
        foreach (IAstNode child in this.listDeclarations)
          if (child != null)
            yield return child;
    }
    
    #endregion
    
  }
}
