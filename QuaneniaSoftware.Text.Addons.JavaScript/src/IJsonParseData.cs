using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Text.Languages.JavaScript {
  /// <summary>
  /// Provides the base requirements for the data that results from parsing JSON text: its AST and parse errors.
  /// </summary>
  public interface IJsonParseData : ILLParseData {
  }
}
