using QuaneniaSoftware.Text.Exporters;
using System.Windows.Forms;

#nullable disable
namespace QuaneniaSoftware.Internal;

/// <summary>
/// Inherits from <see cref="HtmlTextExporter"/> and handles exporting text to a full HTML file that uses CSS classes, for use with the Clipboard and Drag/Drop operations.
/// </summary>
internal class CssClassHtmlTextExporter : HtmlTextExporter
{
  /// <summary>
  /// Gets a data format to use with the exported data object.
  /// </summary>
  /// <remarks>The returned format is compatible with the DataFormat property of the <see cref="IDataObject"/> interface and the <see cref="DataFormats"/> helper class.</remarks>
  /// <value></value>
  public override string DataFormat => "Text";
  
  /// <summary>
  /// Gets whether the exporter exports the raw fragment or a full HTML file.
  /// </summary>
  /// <value>
  /// <see langword="true"/> if the exporter exports the raw fragment; otherwise, <see langword="false"/> if the exporter exports a full HTML file.
  /// </value>
  protected override bool IsFragment => false;
  
  /// <summary>
  /// Gets whether the exporter uses CSS classes (<see langword="true"/>) or inline styles (<see langword="false"/>).
  /// </summary>
  /// <value>
  /// <see langword="true"/> if the exporter uses CSS classes (<see langword="true"/>); otherwise, <see langword="false"/> if the exporter uses inline styles.
  /// </value>
  protected override bool UseCssClasses => true;
}
