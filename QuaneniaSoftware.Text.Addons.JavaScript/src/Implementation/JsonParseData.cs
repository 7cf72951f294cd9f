using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents the data that results from parsing JSON text: the AST and the parse errors.
  /// </summary>
  public class JsonParseData : LLParseData, IJsonParseData {
  }
}
