using System.Linq;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents the grammar of JSON, from which the <see cref="JsonParser"/> builds an AST of the JavaScript nodes for objects
  /// (<see cref="ObjectInitializerExpression"/> of <see cref="Property"/> nodes), arrays (<see cref="ArrayInitializerExpression"/>) and
  /// literals (<see cref="LiteralExpression"/>).
  /// </summary>
  /// <remarks>
  /// A property or array item that does not parse is reported and skipped up to the next <c>,</c>, <c>}</c> or <c>]</c>.
  /// </remarks>
  public class JsonGrammar : Grammar {
    /// <summary>
    /// Initializes a new instance of the <see cref="JsonGrammar"/> class.
    /// </summary>
    public JsonGrammar() : base("Json") {
      var value = new NonTerminal("Value") { ErrorAlias = "value" };
      var objectExpression = new NonTerminal("ObjectExpression");
      var property = new NonTerminal("Property") { ErrorAlias = "property" };
      var arrayExpression = new NonTerminal("ArrayExpression");
      var literal = new NonTerminal("Literal");
      var number = new NonTerminal("Number");
      var comma = JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.Comma);

      this.Root = value;
      value.Production = (objectExpression | arrayExpression | number | literal).ToProduction();
      objectExpression.Production = JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.OpenCurlyBrace)
        + property.OnError(SkipItem).Optional().SetLabel("first") + (comma + property.OnError(SkipItem)).ZeroOrMore().SetLabel("rest")
        + JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.CloseCurlyBrace).OnErrorContinue() > JavaScriptGrammar.Build(m => {
        var node = new ObjectInitializerExpression();
        foreach (var child in m.Nodes("first", "rest").OfType<Property>())
          node.Properties.Add(child);
        return node;
      });
      // A name whose ':' is missing, or on the next line, reads as a string.
      property.Production = (JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.JsonPropertyNameDoubleQuoteString)
        | JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.LiteralDoubleQuoteString)).SetLabel("k")
        + JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.Colon).OnErrorContinue() + value["v"].OnErrorContinue()
        > JavaScriptGrammar.Build(m => {
        var key = m.Node("k");
        var name = JavaScriptGrammar.CreateLiteral(key.Value);
        name.StartOffset = key.StartOffset;
        name.EndOffset = key.EndOffset;
        return new Property() { Name = (IExpression)name, PropertyValue = m.Nodes("v").OfType<IExpression>().FirstOrDefault(), Kind = PropertyKind.Initialized };
      });
      arrayExpression.Production = JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.OpenSquareBrace)
        + value.OnError(SkipItem).Optional().SetLabel("first") + (comma + value.OnError(SkipItem)).ZeroOrMore().SetLabel("rest")
        + JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.CloseSquareBrace).OnErrorContinue() > JavaScriptGrammar.Build(m => {
        var node = new ArrayInitializerExpression();
        foreach (var child in m.Nodes("first", "rest").OfType<IExpression>())
          node.Initializers.Add(child);
        return node;
      });
      number.Production = JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.OperatorSubtraction).Optional()
        + (JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.LiteralDecimalInteger) | JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.LiteralReal))
        > JavaScriptGrammar.Build(m => JavaScriptGrammar.CreateLiteral(string.Concat(m.Nodes().Select(node => node.Value))));
      literal.Production = (JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.LiteralDoubleQuoteString) | JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.KeywordTrue)
        | JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.KeywordFalse) | JavaScriptGrammar.CreateTerminal(JavaScriptTokenId.KeywordNull))
        > JavaScriptGrammar.Build(m => JavaScriptGrammar.CreateLiteral(m.FirstText));
    }

    /// <summary>
    /// Recovers from a property or array item that does not parse: the error is reported, and the tokens up to the next <c>,</c>,
    /// <c>}</c> or <c>]</c> outside nested objects and arrays are skipped.
    /// </summary>
    private static IParserErrorResult SkipItem(IParserState state) {
      var reader = state.TokenReader;
      var depth = 0;
      while (!reader.IsAtEnd) {
        switch (reader.LookAheadToken.Id) {
          case JavaScriptTokenId.OpenCurlyBrace:
          case JavaScriptTokenId.OpenSquareBrace:
            depth++;
            break;
          case JavaScriptTokenId.CloseCurlyBrace:
          case JavaScriptTokenId.CloseSquareBrace:
            if (depth-- == 0)
              return ParserErrorResults.Continue;
            break;
          case JavaScriptTokenId.Comma:
            if (depth == 0)
              return ParserErrorResults.Continue;
            break;
        }
        reader.Advance();
      }
      return ParserErrorResults.Continue;
    }
  }
}
