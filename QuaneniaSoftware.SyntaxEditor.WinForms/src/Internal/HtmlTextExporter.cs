using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

#nullable disable
namespace QuaneniaSoftware.Internal;

/// <summary>
/// Handles exporting text to HTML for use with the Clipboard and Drag/Drop operations.
/// </summary>
internal abstract class HtmlTextExporter : TextExporterBase, IHtmlTextExporter, ITextExporter
{
  // Fields
  private string fTitle;
  
  /// <summary>
  /// Gets whether the exporter exports the raw fragment or a full HTML file.
  /// </summary>
  /// <value>
  /// <see langword="true"/> if the exporter exports the raw fragment; otherwise, <see langword="false"/> if the exporter exports a full HTML file.
  /// </value>
  protected abstract bool IsFragment { get; }
  
  /// <summary>
  /// Gets whether the exporter uses CSS classes (<see langword="true"/>) or inline styles (<see langword="false"/>).
  /// </summary>
  /// <value>
  /// <see langword="true"/> if the exporter uses CSS classes (<see langword="true"/>); otherwise, <see langword="false"/> if the exporter uses inline styles.
  /// </value>
  protected abstract bool UseCssClasses { get; }
  
  /// <summary>
  /// Gets or sets the title of the exported HTML.
  /// </summary>
  /// <value>The title.</value>
  /// <remarks>The title is only used if the <see cref="IsFragment"/> property is <c>false</c>.</remarks>
  public string Title
  {
    get => fTitle;
    set => fTitle = value;
  }
  
  /// <summary>
  /// Generates the <see cref="IHighlightingStyle"/> inline CSS "assignment" for the specified highlight settings.
  /// </summary>
  /// <param name="builder">The <see cref="StringBuilder"/> to which to append the formatting.</param>
  /// <param name="highlightingStyle">The <see cref="IHighlightingStyle"/> from which to create the inline CSS.</param>
  private static void AddInlineCssFormatting(StringBuilder builder, IHighlightingStyle highlightingStyle)
  {
    Color? background = highlightingStyle.Background;
    if (background.HasValue)
    {
      Color color = background.Value;
      // Fully transparent colours are skipped. For any other alpha only RGB is written, so a
      // half-transparent red comes out as an opaque "#ff0000".
      if (color.A > (byte) 0)
        builder.AppendFormat((IFormatProvider) CultureInfo.InvariantCulture, "background-color:#{0:x2}{1:x2}{2:x2};", (object) color.R, (object) color.G, (object) color.B);
    }
    Color? foreground = highlightingStyle.Foreground;
    if (foreground.HasValue)
    {
      Color foregroundColor = foreground.Value;
      if (foregroundColor.A > (byte) 0)
        builder.AppendFormat((IFormatProvider) CultureInfo.InvariantCulture, "color:#{0:x2}{1:x2}{2:x2};", (object) foregroundColor.R, (object) foregroundColor.G, (object) foregroundColor.B);
    }
    // A null Bold or Italic counts as not set, so it writes nothing.
    if (highlightingStyle.Bold.GetValueOrDefault())
      builder.Append("font-weight:bold;");
    if (highlightingStyle.Italic.GetValueOrDefault())
      builder.Append("font-style:italic;");
    // Only one text-decoration is written, and underline wins. A style with both underline and
    // strikethrough exports as underline only.
    if (highlightingStyle.UnderlineKind != LineKind.None)
      builder.Append("text-decoration:underline;");
    else if (highlightingStyle.StrikethroughKind != LineKind.None)
      builder.Append("text-decoration:line-through;");
  }
  
  /// <summary>
  /// Appends HTML-encoded text into the specified StringBuilder.
  /// </summary>
  /// <param name="builder">The <see cref="StringBuilder"/> to which to append the formatting.</param>
  /// <param name="text">The text to append.</param>
  private static void AddText(StringBuilder builder, string text) => builder.Append(HtmlContentProvider.GetEscapedText(text, false));
  
  /// <summary>
  /// Gets and handles the processing for changing highlighting styles.
  /// </summary>
  /// <param name="builder">The <see cref="StringBuilder"/> to which to append the formatting.</param>
  /// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> containing the registered <see cref="IHighlightingStyle"/> instances.</param>
  /// <param name="activeHighlightingStyle">The current active <see cref="IHighlightingStyle"/>.</param>
  /// <param name="classificationTag">The <see cref="IClassificationTag"/> to process.</param>
  /// <param name="cssClasses">The CSS class names.</param>
  /// <returns>The new active highlighting style.</returns>
  private static IHighlightingStyle GetHighlightingStyle(
    StringBuilder builder,
    IHighlightingStyleRegistry highlightingStyleRegistry,
    IHighlightingStyle activeHighlightingStyle,
    IClassificationTag classificationTag,
    Dictionary<IHighlightingStyle, string[]> cssClasses)
  {
    IClassificationType classificationType = classificationTag?.ClassificationType;
    // An absent tag or classification type gives a null style. This is how callers close an open
    // span before unstyled text.
    IHighlightingStyle highlightingStyle = classificationType != null ? highlightingStyleRegistry.GetStyle(classificationTag, classificationType) : (IHighlightingStyle) null;
    // Spans are only opened and closed when the style changes, so adjacent tokens with the same
    // style share one span.
    if (activeHighlightingStyle != highlightingStyle)
    {
      // Styles with default formatting never open a span, so none is closed for them.
      if (activeHighlightingStyle != null && !activeHighlightingStyle.HasDefaultFormatting)
        builder.Append("</span>");
      if (highlightingStyle != null && !highlightingStyle.HasDefaultFormatting)
      {
        if (cssClasses != null)
        {
          string cssClass = HtmlTextExporter.GetCssClass(cssClasses, ((IKeyedObject) classificationType).Key, highlightingStyle);
          if (cssClass != null)
            builder.AppendFormat((IFormatProvider) CultureInfo.InvariantCulture, "<span class=\"{0}\">", (object) cssClass);
          else
            highlightingStyle = (IHighlightingStyle) null;
        }
        else
        {
          builder.Append("<span style=\"");
          HtmlTextExporter.AddInlineCssFormatting(builder, highlightingStyle);
          builder.Append("\">");
        }
      }
    }
    return highlightingStyle;
  }
  
  /// <summary>
  /// Gets the CSS class to use for the specified <see cref="IHighlightingStyle"/> instances.
  /// </summary>
  /// <param name="cssClasses">A dictionary for fast lookups of CSS classes.</param>
  /// <param name="key">The <see cref="IHighlightingStyle"/> key.</param>
  /// <param name="highlightingStyle">The <see cref="IHighlightingStyle"/>.</param>
  /// <returns>
  /// A string containing space separated class names.
  /// </returns>
  private static string GetCssClass(
    Dictionary<IHighlightingStyle, string[]> cssClasses,
    string key,
    IHighlightingStyle highlightingStyle)
  {
    // Characters other than ASCII letters, digits and hyphen are replaced by an underscore-led
    // code, giving a valid class name.
    if (!string.IsNullOrEmpty(key))
    {
      System.Text.StringBuilder classNameBuilder = new System.Text.StringBuilder();
      for (int index = 0; index < key.Length; ++index)
      {
        char c = key[index];
        if (c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || c >= '0' && c <= '9' || c == '-')
          classNameBuilder.Append(c);
        else
          classNameBuilder.Append("_" + ((int) c).ToString("x4", (IFormatProvider) CultureInfo.InvariantCulture));
      }
      // The same name serves as the style sheet selector and in span class attributes. The entry is
      // keyed by style, so a later key with the same style overwrites it.
      string className = classNameBuilder.ToString();
      cssClasses[highlightingStyle] = new string[2] { className, className };
      return className;
    }
    return (string) null;
  }
  
  /// <summary>
  /// Exports the specified ranges of the <see cref="ITextSnapshot"/> instance to a <see cref="String"/> instance.
  /// </summary>
  /// <param name="snapshot">The <see cref="ITextSnapshot"/> instance to export.</param>
  /// <param name="ranges">The collection of text ranges to export.</param>
  /// <returns>A <see cref="String"/> instance or <see langword="null"/>.</returns>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
  public override string Export(ITextSnapshot snapshot, ICollection<TextRange> ranges)
  {
    if (snapshot == null)
      throw new ArgumentNullException(nameof (snapshot));
    if (ranges == null)
      throw new ArgumentNullException(nameof (ranges));
    // An empty range collection gives null, not an empty page or fragment.
    if (ranges.Count == 0)
      return (string) null;
    IHighlightingStyleRegistry styleRegistry = this.HighlightingStyleRegistry ?? (IHighlightingStyleRegistry) AmbientHighlightingStyleRegistry.Instance;
    System.Text.StringBuilder builder = new System.Text.StringBuilder();
    ICodeDocument document = snapshot.Document as ICodeDocument;
    ITagger<ITokenTag> tokenTagger = null;
    // The token tagger comes from the document properties. It only drives colouring if it also
    // yields classification tags; otherwise each range is exported as plain escaped text.
    if (document != null)
      document.Properties.TryGetValue<ITagger<ITokenTag>>((object) typeof (ITagger<ITokenTag>), out tokenTagger);
    ITagger<IClassificationTag> classificationTagger = tokenTagger as ITagger<IClassificationTag>;
    Dictionary<IHighlightingStyle, string[]> cssClasses = this.UseCssClasses ? new Dictionary<IHighlightingStyle, string[]>() : (Dictionary<IHighlightingStyle, string[]>) null;
    // The plain-text style becomes the base formatting for all output. It is dropped when it has
    // default formatting, so no wrapper span or "span" rule is emitted for it.
    IHighlightingStyle overrideStyle = styleRegistry[DisplayItemClassificationTypes.PlainText];
    if (overrideStyle != null && overrideStyle.HasDefaultFormatting)
      overrideStyle = null;
    // In inline mode the base style wraps the whole output in one span. In class mode it becomes a
    // "span" rule in the style sheet instead.
    if (!this.UseCssClasses && overrideStyle != null)
    {
      builder.Append("<span style=\"");
      HtmlTextExporter.AddInlineCssFormatting(builder, overrideStyle);
      builder.Append("\">");
    }
    int rangeIndex = 0;
    foreach (TextRange range in ranges)
    {
      TextRange normalizedRange = range.NormalizedTextRange;
      // Multiple ranges are joined with a line break and no other separator.
      if (rangeIndex++ > 0)
        HtmlTextExporter.AddText(builder, "\r\n");
      IEnumerable<TagSnapshotRange<IClassificationTag>> tagSnapshotRanges = null;
      if (classificationTagger != null)
        tagSnapshotRanges = classificationTagger.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { new TextSnapshotRange(snapshot, normalizedRange) }), (object) null);
      if (tagSnapshotRanges != null)
      {
        int startOffset = normalizedRange.StartOffset;
        IHighlightingStyle activeHighlightingStyle = null;
        foreach (TagSnapshotRange<IClassificationTag> tagSnapshotRange in tagSnapshotRanges)
        {
          TextSnapshotRange snapshotRange = tagSnapshotRange.SnapshotRange;
          // Tags that do not overlap the current range are ignored.
          if (snapshotRange.EndOffset > normalizedRange.StartOffset && snapshotRange.StartOffset < normalizedRange.EndOffset)
          {
            // Text before this tag has no classification. The open span is closed first so the gap
            // is written unstyled.
            if (startOffset < snapshotRange.StartOffset)
            {
              activeHighlightingStyle = HtmlTextExporter.GetHighlightingStyle(builder, styleRegistry, activeHighlightingStyle, (IClassificationTag) null, cssClasses);
              HtmlTextExporter.AddText(builder, snapshot.GetSubstring(new TextRange(startOffset, snapshotRange.StartOffset), LineTerminator.CarriageReturnNewline));
              startOffset = snapshotRange.StartOffset;
            }
            activeHighlightingStyle = HtmlTextExporter.GetHighlightingStyle(builder, styleRegistry, activeHighlightingStyle, tagSnapshotRange.Tag, cssClasses);
            // Tag text is clipped to the range end. Setting startOffset to the tag end may push it
            // past the range, and the check after the loop then writes nothing more.
            HtmlTextExporter.AddText(builder, snapshot.GetSubstring(new TextRange(startOffset, Math.Min(snapshotRange.EndOffset, normalizedRange.EndOffset)), LineTerminator.CarriageReturnNewline));
            startOffset = snapshotRange.EndOffset;
          }
        }
        // Any span left open is closed before the next range, so spans never cross range
        // boundaries or the outer wrapper.
        activeHighlightingStyle = HtmlTextExporter.GetHighlightingStyle(builder, styleRegistry, activeHighlightingStyle, (IClassificationTag) null, cssClasses);
        if (startOffset < normalizedRange.LastOffset)
          HtmlTextExporter.AddText(builder, snapshot.GetSubstring(new TextRange(startOffset, normalizedRange.LastOffset), LineTerminator.CarriageReturnNewline));
      }
      else
        HtmlTextExporter.AddText(builder, snapshot.GetSubstring(normalizedRange, LineTerminator.CarriageReturnNewline));
    }
    if (!this.UseCssClasses && overrideStyle != null)
      builder.Append("</span>");
    // The preamble is built after the body because the style sheet needs every class collected
    // while the body was written. It is then inserted at the front.
    if (!this.IsFragment)
    {
      System.Text.StringBuilder preambleBuilder = new System.Text.StringBuilder();
      preambleBuilder.Append("<!doctype html public \"-//w3c//dtd html 4.0 transitional//en\">");
      preambleBuilder.Append("<html>");
      if (!string.IsNullOrEmpty(this.Title))
      {
        preambleBuilder.Append("<title>");
        HtmlTextExporter.AddText(preambleBuilder, this.Title);
        preambleBuilder.Append("</title>");
      }
      if (this.UseCssClasses)
      {
        preambleBuilder.Append("<style>");
        if (overrideStyle != null)
        {
          preambleBuilder.Append("span {");
          HtmlTextExporter.AddInlineCssFormatting(preambleBuilder, overrideStyle);
          preambleBuilder.Append("}");
        }
        foreach (KeyValuePair<IHighlightingStyle, string[]> keyValuePair in cssClasses)
        {
          preambleBuilder.Append("." + keyValuePair.Value[0] + "{");
          HtmlTextExporter.AddInlineCssFormatting(preambleBuilder, keyValuePair.Key);
          preambleBuilder.Append("}");
        }
        preambleBuilder.Append("</style>");
      }
      preambleBuilder.Append("</head>");
      preambleBuilder.Append("<body>");
      preambleBuilder.Append("<pre>");
      builder.Insert(0, preambleBuilder.ToString());
      builder.Append("</pre>");
      builder.Append("</body>");
    }
    string str = builder.ToString();
    switch (this.LineTerminator)
    {
      case LineTerminator.CarriageReturn:
        return str.Replace("\r\n", "\r");
      case LineTerminator.Newline:
        return str.Replace("\r\n", "\n");
      default:
        return str;
    }
  }
}
