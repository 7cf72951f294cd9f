using QuaneniaSoftware.Text.Exporters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

#nullable disable
namespace QuaneniaSoftware.Internal;

/// <summary>
/// Inherits from <see cref="InlineCssHtmlFragmentTextExporter"/> and handles exporting text to the Clipboard HTML format for use with the Clipboard and Drag/Drop operations.
/// </summary>
internal class ClipboardHtmlTextExporter : InlineCssHtmlFragmentTextExporter
{
  // Methods
  internal static string FormatClipboardHtmlFragment(string fragment)
  {
    string meta = "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n";
    string prefix = "<html>\r\n<head>" + meta + "</head>\r\n<body>\r\n";
    string suffix = "\r\n</body>\r\n</html>";
    // Each ten-zero placeholder is later replaced by a ten-digit offset into the finished string, so
    // the header keeps its length.
    string header = "Version:0.9\r\nStartHTML:0000000000\r\nEndHTML:0000000000\r\n" + "StartFragment:0000000000\r\nEndFragment:0000000000\r\n";
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    stringBuilder.Append(header);
    // The offsets are UTF-8 byte counts taken at each boundary, as the format requires. Only the
    // fragment can hold characters of more than one byte, so the offsets after it add its extra bytes
    // to the StringBuilder length.
    int startHtml = stringBuilder.Length;
    stringBuilder.Append(prefix);
    int startFragment = stringBuilder.Length;
    int fragmentExtraBytes = Encoding.UTF8.GetByteCount(fragment) - fragment.Length;
    // The fragment is wrapped in the StartFragment/EndFragment comment markers that the clipboard
    // HTML format uses.
    stringBuilder.Append(string.Format((IFormatProvider) CultureInfo.InvariantCulture, "<!--StartFragment-->{0}<!--EndFragment-->\r\n", (object) fragment));
    int endFragment = stringBuilder.Length + fragmentExtraBytes;
    stringBuilder.Append(suffix);
    int endHtml = stringBuilder.Length + fragmentExtraBytes;
    // Offsets are zero-padded to ten digits, for example 105 becomes "0000000105".
    stringBuilder.Replace("StartHTML:0000000000", "StartHTML:" + string.Format((IFormatProvider) CultureInfo.InvariantCulture, "{0:0000000000}", (object) startHtml), 0, header.Length);
    stringBuilder.Replace("EndHTML:0000000000", "EndHTML:" + string.Format((IFormatProvider) CultureInfo.InvariantCulture, "{0:0000000000}", (object) endHtml), 0, header.Length);
    stringBuilder.Replace("StartFragment:0000000000", "StartFragment:" + string.Format((IFormatProvider) CultureInfo.InvariantCulture, "{0:0000000000}", (object) startFragment), 0, header.Length);
    stringBuilder.Replace("EndFragment:0000000000", "EndFragment:" + string.Format((IFormatProvider) CultureInfo.InvariantCulture, "{0:0000000000}", (object) endFragment), 0, header.Length);
    return stringBuilder.ToString();
  }
  
  /// <summary>
  /// Gets a data format to use with the exported data object.
  /// </summary>
  /// <remarks>The returned format is compatible with the DataFormat property of the <see cref="IDataObject"/> interface and the <see cref="DataFormats"/> helper class.</remarks>
  /// <value></value>
  public override string DataFormat => DataFormats.Html;
  
  // Methods
  public override string Export(QuaneniaSoftware.Text.ITextSnapshot snapshot, System.Collections.Generic.ICollection<QuaneniaSoftware.Text.TextRange> ranges)
  {
    // When there are no ranges the base export returns null. string.Format writes that as empty,
    // so the result is a header and wrapper around an empty fragment.
    return ClipboardHtmlTextExporter.FormatClipboardHtmlFragment(base.Export(snapshot, ranges));
  }
}
