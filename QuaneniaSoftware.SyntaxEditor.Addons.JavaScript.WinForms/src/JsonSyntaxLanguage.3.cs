#define CODE_ANALYSIS

using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.JavaScript.Highlighting;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation
{
  /// <summary>
  /// Represents a JSON language.
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
  public partial class JsonSyntaxLanguage : SyntaxLanguage
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="JsonSyntaxLanguage"/> class.
    /// </summary>
    public JsonSyntaxLanguage()
      : this(false)
    { }
  }
}
