/*
 * Builds editor-specific clipboard and drag content on top of three primitives that derived stores
 * supply: GetData, GetDataPresent and SetDataCore. SetFormattedData stores HTML and RTF exports of
 * text ranges. SetViewData stores the view id, the document id and a selection serialized by
 * FormatSelection, which GetSelection parses back. SetText writes the same text under several
 * plain-text formats and can add a block or full-line marker, which TextKind reads back. GetText
 * reads plain text in a fixed fallback order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Internal;

internal abstract class DataStoreBase : IDataStore
{
    internal static DataStoreBase defaultInstance;
    protected abstract void SetDataCore(string format, object data, bool autoConvert);

    public abstract object GetData(string format);

    public abstract bool GetDataPresent(string format);

    public abstract IDataObject ToDataObject();

    internal void SetFormattedData(SyntaxEditor editor, ITextSnapshot snapshot, IList<TextRange> ranges)
    {
        if (editor == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(27730));
        }

        if (snapshot == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(3800));
        }

        if (ranges == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(3820));
        }

        // An empty range list returns before any exporter is built, so nothing is written.
        if (ranges.Count <= 0)
        {
            return;
        }

        TextExporterFactory factory = new TextExporterFactory(editor.HighlightingStyleRegistry);
        List<ITextExporter> exporters = new List<ITextExporter>();
        if (editor.CanCutCopyDragWithHtml)
        {
            exporters.Add(factory.CreateHtmlClipboard());
        }

        if (editor.CanCutCopyDragWithRtf)
        {
            exporters.Add(factory.CreateRtf());
        }

        // Nothing is written when the editor allows neither HTML nor RTF.
        if (exporters.Count <= 0)
        {
            return;
        }

        foreach (ITextExporter exporter in exporters)
        {
            if (exporter != null && !string.IsNullOrEmpty(exporter.DataFormat))
            {
                string text = exporter.Export(snapshot, ranges);
                // Exporters with an empty format name or null output are skipped; the others are
                // stored with autoConvert true.
                if (text != null)
                {
                    SetDataCore(exporter.DataFormat, text, true);
                }
            }
        }
    }

    private static TextPositionRange ParsePositionRange(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return TextPositionRange.Empty;
        }

        string[] parts = text.Split(';');
        if (parts.Length != 4)
        {
            return TextPositionRange.Empty;
        }

        if (!int.TryParse(parts[0], out var startLine)
            || !int.TryParse(parts[1], out var startCharacter)
            || !int.TryParse(parts[2], out var endLine)
            || !int.TryParse(parts[3], out var endCharacter))
        {
            return TextPositionRange.Empty;
        }

        return new TextPositionRange(startLine, startCharacter, endLine, endCharacter);
    }

    private static TextRange ParseTextRange(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            // Deleted marks a line that is blank, lacks exactly two ';'-separated parts, or is not
            // numeric, so ParseSelection can drop it.
            return TextRange.Deleted;
        }

        string[] parts = text.Split(';');
        if (parts.Length != 2)
        {
            return TextRange.Deleted;
        }

        if (!int.TryParse(parts[0], out var startOffset) || !int.TryParse(parts[1], out var endOffset))
        {
            return TextRange.Deleted;
        }

        return new TextRange(startOffset, endOffset);
    }

    private static void ParseSelection(string text, out TextPositionRange positionRange, out List<TextRange> ranges)
    {
        positionRange = TextPositionRange.Empty;
        ranges = null;
        if (text == null)
        {
            return;
        }

        // The first line holds the position range and each later line one text range. For example,
        // "3;0;5;4\n10;20\n\n30;42" yields ranges [10,20) and [30,42), and the blank line is
        // dropped. Split always returns at least one element, so lines[0] exists.
        string[] lines = text.Split('\n');
        positionRange = ParsePositionRange(lines[0]);
        // With only a header line, ranges stays null rather than becoming an empty list.
        if (lines.Length <= 1)
        {
            return;
        }

        ranges = new List<TextRange>(lines.Length - 1);
        for (int index = 1; index < lines.Length; index++)
        {
            TextRange textRange = ParseTextRange(lines[index]);
            if (!textRange.IsDeleted)
            {
                ranges.Add(textRange);
            }
        }
    }

    internal Tuple<TextPositionRange, List<TextRange>> GetSelection()
    {
        ParseSelection(GetData(EncodedStrings.Get(217356)) as string, out TextPositionRange positionRange, out List<TextRange> ranges);
        // A missing, non-string or malformed header gives an empty position range, so the caller
        // gets null and no ranges.
        if (positionRange.IsEmpty)
        {
            return null;
        }

        return new Tuple<TextPositionRange, List<TextRange>>(positionRange, ranges);
    }

    private static string FormatSelection(TextPositionRange positionRange, IList<TextRange> ranges)
    {
        if (positionRange.IsEmpty)
        {
            return null;
        }

        string text = string.Format(EncodedStrings.Get(217414), positionRange.StartPosition.Line, positionRange.StartPosition.Character, positionRange.EndPosition.Line, positionRange.EndPosition.Character);
        if (ranges == null || ranges.Count == 0)
        {
            return text;
        }

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
        foreach (TextRange item in ranges)
        {
            string value = FormatTextRange(item);
            // A deleted range formats as null, which StringBuilder appends as nothing, leaving a
            // blank line that ParseSelection skips when reading.
            stringBuilder.Append('\n').Append(value);
        }

        return stringBuilder.ToString();
    }

    private static string FormatTextRange(TextRange range)
    {
        if (range.IsDeleted)
        {
            return null;
        }

        return string.Format(EncodedStrings.Get(217448), range.FirstOffset, range.EndOffset);
    }

    internal void SetViewData(IEditorView view)
    {
        // The view and document ids are stored as strings without conversion. The explicit cast
        // throws InvalidCastException if the document does not implement IParseTarget.
        SetDataCore(EncodedStrings.Get(217466), view.UniqueId.ToString(), false);
        SetDataCore(EncodedStrings.Get(217506), ((IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString(), false);
        // FormatSelection returns null for an empty position range, so null may be stored under
        // the selection format.
        string selection = FormatSelection(view.Selection.PositionRange, view.Selection.GetTextRanges());
        SetDataCore(EncodedStrings.Get(217356), selection, false);
    }

    public void SetData(string format, object data)
    {
        SetDataCore(format, data, false);
    }

    public string GetText()
    {
        // UnicodeText is tried first, then Text, then StringFormat. An empty string counts as
        // missing, so the result may be null or empty.
        string text = GetData(DataFormats.UnicodeText) as string;
        if (string.IsNullOrEmpty(text))
        {
            text = GetData(DataFormats.Text) as string;
        }

        if (string.IsNullOrEmpty(text))
        {
            text = GetData(DataFormats.StringFormat) as string;
        }

        return text;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public void SetText(string text, DataStoreTextKind kind)
    {
        try
        {
            SetDataCore(DataFormats.UnicodeText, text, true);
            SetDataCore(DataFormats.Text, text, true);
            // Formats other than UnicodeText and Text are rewritten only if already present, for
            // example HTML or RTF from SetFormattedData, so they match the new text.
            // DataFormats.StringFormat is the full name of System.String, so the check and the
            // write use the same format.
            if (GetDataPresent(DataFormats.StringFormat))
            {
                SetDataCore(typeof(string).FullName, text, false);
            }

            if (GetDataPresent(DataFormats.Html))
            {
                string html = HtmlContentProvider.yre(text, false);
                SetDataCore(DataFormats.Html, i0.gxh(html), false);
            }

            if (GetDataPresent(DataFormats.Rtf))
            {
                SetDataCore(DataFormats.Rtf, Jp.gxe(text), false);
            }

            // Kind Default writes no marker, so TextKind then reads Default.
            if (kind == DataStoreTextKind.Block)
            {
                SetDataCore(EncodedStrings.Get(217554), true, false);
            }
            else if (kind == DataStoreTextKind.FullLine)
            {
                SetDataCore(EncodedStrings.Get(217592), true, false);
            }
        }
        catch
        {
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public DataStoreTextKind TextKind
    {
        get
        {
            try
            {
                // Only the presence of the marker matters, not its stored value. Block is checked
                // first, so it wins when both markers are present.
                if (GetDataPresent(EncodedStrings.Get(217554)))
                {
                    return DataStoreTextKind.Block;
                }

                if (GetDataPresent(EncodedStrings.Get(217592)))
                {
                    return DataStoreTextKind.FullLine;
                }
            }
            catch
            {
            }

            // Also returned when no marker is found or a lookup throws.
            return DataStoreTextKind.Default;
        }
    }

    protected DataStoreBase()
    {
        RuntimeInitializer.Initialize();
    }

    internal static bool HasNoDefaultInstance()
    {
        return defaultInstance == null;
    }

    internal static DataStoreBase GetDefaultInstance()
    {
        return defaultInstance;
    }
}
