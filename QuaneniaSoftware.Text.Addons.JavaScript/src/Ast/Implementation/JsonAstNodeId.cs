namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
  /// <summary>
  /// Specifies the ids of the AST nodes that the <see cref="JavaScript.Implementation.JsonGrammar"/> builds for JSON objects and
  /// arrays, those of <see cref="JavaScriptAstNodeId"/>.
  /// </summary>
  public enum JsonAstNodeId {
    /// <summary>An <see cref="ArrayInitializerExpression"/>.</summary>
    ArrayInitializerExpression = JavaScriptAstNodeId.ArrayInitializerExpression,
    /// <summary>An <see cref="ObjectInitializerExpression"/>.</summary>
    ObjectInitializerExpression = JavaScriptAstNodeId.ObjectInitializerExpression,
  }
}
