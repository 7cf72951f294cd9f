using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents the data in a data object.
    /// </summary>
    internal abstract class DataStore : IDataStore
    {
        /// <summary>
        /// Sets the actual data for the specified format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="data">The data.</param>
        /// <param name="autoConvert"><see langword="true" /> to automatically convert the data.</param>
        protected abstract void SetData(string format, object data, bool autoConvert);

        /// <summary>
        /// Gets data for a specified format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>The data.</returns>
        public abstract object? GetData(string format);

        /// <summary>
        /// Checks whether a data type is supported.
        /// </summary>
        /// <param name="dataType">The data type.</param>
        /// <returns><see langword="true" /> if supported.</returns>
        public abstract bool GetDataPresent(string dataType);

        /// <summary>
        /// Converts to a data object.
        /// </summary>
        /// <returns>
        /// A data object.
        /// </returns>
        public abstract IDataObject ToDataObject();

        /// <summary>
        /// Sets the exported text of the ranges.
        /// </summary>
        /// <param name="editorView">The editor view.</param>
        /// <param name="document">The document.</param>
        /// <param name="ranges">The ranges.</param>
        internal void SetText(
            SyntaxEditor editorView,
            ITextSnapshot? document,
            IList<TextRange>? ranges)
        {
            if (editorView == null)
            {
                throw new ArgumentNullException("editorView");
            }

            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            if (ranges == null)
            {
                throw new ArgumentNullException("ranges");
            }

            // With no ranges, no formats are written and the store stays as it was.
            if (ranges.Count > 0)
            {
                TextExporterFactory textExporterFactory = new TextExporterFactory(editorView.HighlightingStyleRegistry);

                List<ITextExporter> list = new List<ITextExporter>();

                if (editorView.CanCutCopyDragWithHtml)
                {
                    list.Add(textExporterFactory.CreateHtmlClipboard());
                }

                if (editorView.CanCutCopyDragWithRtf)
                {
                    list.Add(textExporterFactory.CreateRtf());
                }

                if (list.Count > 0)
                {
                    foreach (ITextExporter item in list)
                    {
                        // Exporters with no format name are skipped because the format is the key
                        // under which the data is stored.
                        if (item != null && !string.IsNullOrEmpty(item.DataFormat))
                        {
                            string? text = item.Export(document, ranges);

                            if (text != null)
                            {
                                // Auto-conversion is requested here so that other applications can
                                // also read the HTML and RTF data.
                                SetData(item.DataFormat!, text!, autoConvert: true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts a string to a text position range.
        /// </summary>
        /// <param name="value">The string.</param>
        /// <returns>
        /// The <see cref="TextPositionRange" />.
        /// </returns>
        private static TextPositionRange ConvertStringToTextPositionRange(string value)
        {
            // Anything other than exactly four integer fields gives the empty range, which callers
            // read as no range data.
            if (!string.IsNullOrWhiteSpace(value))
            {
                string[] stringValues = value.Split(';');

                if (stringValues.Length == 4)
                {
                    if (int.TryParse(stringValues[0], out int num))
                    {
                        if (int.TryParse(stringValues[1], out int num2))
                        {
                            if (int.TryParse(stringValues[2], out int num3))
                            {
                                if (int.TryParse(stringValues[3], out int num4))
                                {
                                    return new TextPositionRange(num, num2, num3, num4);
                                }
                            }
                        }
                    }
                }
            }

            return TextPositionRange.Empty;
        }

        /// <summary>
        /// Converts a string to a text range.
        /// </summary>
        /// <param name="value">The string.</param>
        /// <returns>
        /// The <see cref="TextRange" />.
        /// </returns>
        private static TextRange ConvertStringToTextRange(string? value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                string[] stringValues = value.Split(';');

                if (stringValues.Length == 2)
                {
                    if (int.TryParse(stringValues[0], out int num))
                    {
                        if (int.TryParse(stringValues[1], out int num2))
                        {
                            return new TextRange(num, num2);
                        }
                    }
                }
            }

            // Deleted is the marker for an unparsable entry, and it is filtered out by the caller.
            return TextRange.Deleted;
        }

        /// <summary>
        /// Gets the ranges.
        /// </summary>
        /// <returns>The ranges.</returns>
        internal Tuple<TextPositionRange, List<TextRange>>? GetRanges()
        {
            // The range record is kept in its own format, apart from the plain text, so a missing
            // or malformed record yields null rather than ranges.
            ConvertStringToRanges(GetData("application/x-syntax-ranges-selection") as string, out TextPositionRange viewSelectionRange, out List<TextRange>? textRangeList);

            // An empty view selection means the data was missing or malformed, and any parsed text
            // ranges are ignored in that case.
            if (viewSelectionRange.IsEmpty)
            {
                return null;
            }

            // The text range list can be null when only the first line was present, despite the
            // forgiving operator.
            return new Tuple<TextPositionRange, List<TextRange>>(viewSelectionRange, textRangeList!);
        }

        /// <summary>
        /// Converts a string to the specified ranges.
        /// </summary>
        /// <param name="value">The string.</param>
        /// <param name="viewSelectionRange">The view selection range.</param>
        /// <param name="textRanges">The text ranges.</param>
        private static void ConvertStringToRanges(
            string? value,
            out TextPositionRange viewSelectionRange,
            out List<TextRange>? textRanges)
        {
            viewSelectionRange = TextPositionRange.Empty;
            textRanges = null;

            if (value != null)
            {
                // Line one holds the view selection as "startLine;startChar;endLine;endChar"; each
                // later line holds one text range as "firstOffset;endOffset". For example
                // "2;0;4;5\n10;30" gives lines 2 to 4 and the offsets 10 to 30.
                string[] array = value.Split('\n');

                // Split always returns at least one element, so reading the first entry is valid
                // even for an empty string, which then gives an empty position range.
                viewSelectionRange = ConvertStringToTextPositionRange(array[0]);

                if (array.Length > 1)
                {
                    textRanges = new List<TextRange>(array.Length - 1);

                    for (int i = 1; i < array.Length; i++)
                    {
                        TextRange textRange = ConvertStringToTextRange(array[i]);

                        // Lines that fail to parse come back as a deleted range and are dropped,
                        // so the list can be shorter than the line count and may end up empty.
                        if (!textRange.IsDeleted)
                        {
                            textRanges.Add(textRange);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts a text position range and text ranges to a string.
        /// </summary>
        /// <param name="viewSelectionRange">The view selection range.</param>
        /// <param name="textRanges">The text ranges.</param>
        /// <returns>
        /// The string.
        /// </returns>
        private static string? ConvertRangesToString(TextPositionRange viewSelectionRange, IList<TextRange>? textRanges)
        {
            // With no view selection nothing is written, and SetRanges then stores null under
            // the range record format.
            if (viewSelectionRange.IsEmpty)
            {
                return null;
            }

            string text = string.Format(
                "{0};{1};{2};{3}",
                viewSelectionRange.StartPosition.Line,
                viewSelectionRange.StartPosition.Character,
                viewSelectionRange.EndPosition.Line,
                viewSelectionRange.EndPosition.Character);

            if (textRanges == null || textRanges.Count == 0)
            {
                return text;
            }

            System.Text.StringBuilder? stringBuilder = new System.Text.StringBuilder(text);

            foreach (TextRange textRange in textRanges)
            {
                // A deleted range becomes null here; appending null adds nothing, so it leaves a
                // blank line that the reader later drops.
                string? text2 = ConvertTextRangeToString(textRange);

                stringBuilder.Append('\n').Append(text2);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Converts a text range to a string.
        /// </summary>
        /// <param name="textRange">The text range.</param>
        /// <returns>
        /// The string.
        /// </returns>
        private static string? ConvertTextRangeToString(TextRange textRange)
        {
            if (textRange.IsDeleted)
            {
                return null;
            }

            return string.Format(
                "{0};{1}",
                textRange.FirstOffset,
                textRange.EndOffset);
        }

        /// <summary>
        /// Sets the ranges.
        /// </summary>
        /// <param name="editorView">The editor view.</param>
        internal void SetRanges(IEditorView editorView)
        {
            // The view and document ids are stored beside the ranges so a reader can tell whether
            // the ranges belong to the same view and document.
            SetData("application/x-syntax-ranges", editorView.UniqueId.ToString(), autoConvert: false);
            SetData("application/x-syntax-ranges-document", ((IParseTarget)editorView.SyntaxEditor.Document).UniqueId.ToString(), autoConvert: false);

            string? value = ConvertRangesToString(editorView.Selection.PositionRange, editorView.Selection.GetTextRanges());

            // The range record is kept in its own format so plain text stored under UnicodeText
            // stays intact.
            SetData("application/x-syntax-ranges-selection", value!, autoConvert: false);
        }

        #region IDataStore Members

        /// <summary>
        /// Sets the actual data for the specified format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="data">The data.</param>
        public void SetData(string format, object data)
        {
            SetData(format, data, autoConvert: false);
        }

        /// <summary>
        /// Gets the text data which will exclude other formats.
        /// </summary>
        /// <returns>
        /// The text.
        /// </returns>
        public string? GetText()
        {
            string? text = GetData(DataFormats.UnicodeText) as string;

            // An empty result falls through to the next format, so an empty UnicodeText entry does
            // not hide text stored under StringFormat or Text.
            if (string.IsNullOrEmpty(text))
            {
                text = GetData(DataFormats.StringFormat) as string;
            }

            if (string.IsNullOrEmpty(text))
            {
                text = GetData(DataFormats.Text) as string;
            }

            return text;
        }

        /// <summary>
        /// Sets the text data which will clear out other formats.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="kind">The kind.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void SetText(string text, DataStoreTextKind kind)
        {
            try
            {
                // Both Unicode and ANSI text are written so that readers that expect either format
                // get the same content.
                SetData(DataFormats.UnicodeText, text, autoConvert: true);
                SetData(DataFormats.Text, text, autoConvert: true);

                // The string, HTML and RTF formats are rewritten only when they are already
                // present, so stale copies never linger beside the new text and missing formats
                // are not added.
                if (GetDataPresent(DataFormats.StringFormat))
                {
                    SetData(typeof(string).FullName!, text);
                }

                if (GetDataPresent(DataFormats.Html))
                {
                    string? htmlContent =
                        HtmlContentProvider.GetHtmlContent(text, false);

                    SetData(DataFormats.Html, HtmlClipboardFormatter.Format(htmlContent!));
                }

                if (GetDataPresent(DataFormats.Rtf))
                {
                    SetData(DataFormats.Rtf, RtfTextConverter.ConvertToRtf(text));
                }

                // Default kind writes no marker, and TextKind then reports Default.
                if (kind == DataStoreTextKind.Block)
                {
                    SetData("Syntax/Block", true);
                }
                else if (kind == DataStoreTextKind.FullLine)
                {
                    SetData("Syntax/FullLine", true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the text kind.
        /// </summary>
        /// <value>
        /// The text kind.
        /// </value>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public DataStoreTextKind TextKind
        {
            get
            {
                try
                {
                    // Block is checked first, so when both markers are present the text is
                    // reported as Block.
                    if (GetDataPresent("Syntax/Block"))
                    {
                        return DataStoreTextKind.Block;
                    }
                    else if (GetDataPresent("Syntax/FullLine"))
                    {
                        return DataStoreTextKind.FullLine;
                    }
                }
                catch
                {
                }

                return DataStoreTextKind.Default;
            }
        }

        #endregion
    }
}
