using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace QuaneniaSoftware.Internal {
    /// <summary>
    /// Provides a base implementation for a data store.
    /// </summary>
    internal abstract class DataStoreBase : IDataStore {

        /// <summary>
        /// Each derived store decides how writes reach the underlying object; every setter in this
        /// base class funnels through here.
        /// </summary>
        protected abstract void SetDataCorePortable(string format, object data, bool autoConvert);

        /// <summary>
        /// Retrieves the data associated with the specified format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>The data associated with the specified format.</returns>
        public abstract object GetData(string format);

        /// <summary>
        /// Determines whether data stored in this instance is associated with, or can be converted to, the specified <paramref name="format"/>. 
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>
        /// <see langword="true"/> if the data is associated with, or can be converted to, the specified <paramref name="format"/>; otherwise, <see langword="false"/>.
        /// </returns>
        public abstract bool GetDataPresent(string format);

        /// <summary>
        /// Returns this instance as a <see cref="IDataObject"/>.
        /// </summary>
        /// <returns>A <see cref="IDataObject"/>.</returns>
        public abstract IDataObject ToDataObject();

        /// <summary>
        /// Copies the specified ranges of text from the source document into this instance using the appropriate clipboard formats.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="snapshot">The snapshot.</param>
        /// <param name="textRanges">The text ranges to copy.</param>
        /// <exception cref="ArgumentNullException"><paramref name="editor"/> is a null reference (Nothing in Visual Basic).<para>-or-</para><paramref name="snapshot">snapshot</paramref> is a null reference (Nothing in Visual Basic).<para>-or-</para><paramref name="textRanges"/> is a null reference (Nothing in Visual Basic).</exception>
        internal void CopyFormattedText(SyntaxEditor editor, ITextSnapshot snapshot, IList<TextRange> textRanges) {
            if (editor == null) throw new ArgumentNullException(nameof(editor));
            if (snapshot == null) throw new ArgumentNullException(nameof(snapshot));
            if (textRanges == null) throw new ArgumentNullException(nameof(textRanges));

          // With no ranges nothing is written at all, not even empty formats.
          if (textRanges.Count > 0) {
            TextExporterFactory exporterFactory = new TextExporterFactory(editor.HighlightingStyleRegistry);

            // Build text exporter list
            List<ITextExporter> textExporterList = new List<ITextExporter>();
            // HTML and RTF copies are written only when the editor allows them; plain text is left
            // to SetText.
            if (editor.CanCutCopyDragWithHtml) textExporterList.Add(exporterFactory.CreateHtmlClipboard());
            if (editor.CanCutCopyDragWithRtf) textExporterList.Add(exporterFactory.CreateRtf());

            // Set data for each format
            if (textExporterList.Count > 0) {
              foreach (ITextExporter textExporter in textExporterList) {
                // An exporter with no format name is skipped, since there would be no key to store
                // its output under.
                if ((textExporter != null) && !string.IsNullOrEmpty(textExporter.DataFormat)) {
                  string textExportResult = textExporter.Export(snapshot, textRanges);
                  // Written with autoConvert true, so targets may convert to related formats; a
                  // null export result writes nothing.
                  if (textExportResult != null)
                    this.SetDataCorePortable(textExporter.DataFormat, textExportResult, true);
                }
              }
            }

          }
        }

        /// <summary>
        /// Converts the string to a <see cref="TextPositionRange"/> instance.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>A <see cref="TextPositionRange"/> instance.</returns>
        private static TextPositionRange ParsePositionRange(string input) {
          // The expected form is four integers split by ';', e.g. "2;4;5;0" gives start line 2,
          // character 4, end line 5, character 0.
          if (!string.IsNullOrWhiteSpace(input)) {
            string[] parts = input.Split(';');
            if ((parts.Length == 4) && 
                int.TryParse(parts[0], out int startLine) &&
                int.TryParse(parts[1], out int startCharacter) &&
                int.TryParse(parts[2], out int endLine) &&
                int.TryParse(parts[3], out int endCharacter)) {

              return new TextPositionRange(startLine, startCharacter, endLine, endCharacter);
            }
          }

          // Anything malformed, including a wrong field count, gives Empty, which GetTextRanges
          // reports as no stored range.
          return TextPositionRange.Empty;
        }

        /// <summary>
        /// Converts the string to a <see cref="TextRange"/> instance.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>A <see cref="TextRange"/> instance.</returns>
        private static TextRange ParseTextRange(string input) {
          if (!string.IsNullOrWhiteSpace(input)) {
            string[] parts = input.Split(';');
            // The expected form is two offsets, e.g. "10;25" gives a range from offset 10 to 25.
            if ((parts.Length == 2) && 
                int.TryParse(parts[0], out int firstOffset) &&
                int.TryParse(parts[1], out int endOffset))
              return new TextRange(firstOffset, endOffset);
          }

          // Deleted here means unparsable, and ParseTextRanges drops such entries.
          return TextRange.Deleted;
        }

        /// <summary>
        /// Parses the text representation.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="positionRange">The <see cref="TextPositionRange"/>.</param>
        /// <param name="textRanges">The text ranges.</param>
        private static void ParseTextRanges(string text, out TextPositionRange positionRange, out List<TextRange> textRanges) {
          positionRange = TextPositionRange.Empty;
          textRanges = null;

          if (text != null) {
            // Rows are split on '\n' to match FormatTextRanges; row 0 is the position range and
            // each later row is one text range.
            string[] rangeTexts = text.Split('\n');

            // Parse TextPositionRange, which we should find in the first index
            positionRange = ParsePositionRange(rangeTexts[0]);

            // Parse individual ranges
            if (rangeTexts.Length > 1) {
              // Lines that fail to parse are skipped, so the list can be shorter than the row
              // count, or even empty.
              textRanges = new List<TextRange>(rangeTexts.Length - 1);
              for (int index = 1; index < rangeTexts.Length; index++) {
                TextRange textRange = ParseTextRange(rangeTexts[index]);
                if (!textRange.IsDeleted) textRanges.Add(textRange);
              }
            }
          }
        }

        /// <summary>
        /// Retrieves text formatted for ranges as <see cref="TextRange"/> instances.
        /// </summary>
        /// <returns>
        /// A tuple of <see cref="TextPositionRange"/> and <see cref="TextRange"/> instances if a position range is stored; otherwise <see langword="null"/>.
        /// </returns>
        internal Tuple<TextPositionRange, List<TextRange>> GetTextRanges() {
          ParseTextRanges(this.GetData(SyntaxEditorDataFormats.TextRange) as string, out TextPositionRange positionRange, out List<TextRange> textRanges);
          // The position range decides whether anything was stored; the list may be null when only
          // the first row exists.
          return positionRange.IsEmpty ? null : new Tuple<TextPositionRange, List<TextRange>>(positionRange, textRanges);
        }

        /// <summary>
        /// Converts a <see cref="TextPositionRange"/> and <see cref="TextRange"/> instances to their text representation.
        /// </summary>
        /// <param name="positionRange">The <see cref="TextPositionRange"/>.</param>
        /// <param name="textRanges">The text ranges.</param>
        /// <returns>The text representation.</returns>
        private static string FormatTextRanges(TextPositionRange positionRange, IList<TextRange> textRanges) {
          // Null output means the TextRange format is set to null in SetTextRanges.
          if (positionRange.IsEmpty) return null;

          // First row is always the PositionRange even if all TextRanges are deleted
          string result = string.Format("{0};{1};{2};{3}", positionRange.StartPosition.Line, positionRange.StartPosition.Character,
            positionRange.EndPosition.Line, positionRange.EndPosition.Character);

          if ((textRanges != null) && (textRanges.Count > 0)) {

            // Convert each TextRange
            StringBuilder builder = new StringBuilder(result);
            foreach (TextRange textRange in textRanges) {
              string text = FormatTextRange(textRange);
              // A deleted range formats to null, and StringBuilder appends nothing for null, so it
              // leaves an empty row that ParseTextRanges later drops.
              builder.Append('\n').Append(text);
            }

            result = builder.ToString();
          }

          return result;
        }

        /// <summary>
        /// Converts a <see cref="TextRange"/> instance to its text representation.
        /// </summary>
        /// <param name="textRange">The text range.</param>
        /// <returns>The text representation.</returns>
        private static string FormatTextRange(TextRange textRange) {
          return textRange.IsDeleted ? null : string.Format("{0};{1}", textRange.FirstOffset, textRange.EndOffset);
        }

        /// <summary>
        /// Copies the specified position range and text ranges from the source document into this instance.
        /// </summary>
        /// <param name="editorView">The <see cref="IEditorView"/>.</param>
        internal void SetTextRanges(IEditorView editorView) {
          // Both unique ids are stored alongside the ranges so a reader can tell which view and
          // document they came from.
          this.SetDataCorePortable(SyntaxEditorDataFormats.DocumentUniqueId, editorView.UniqueId.ToString(), false);
          this.SetDataCorePortable(SyntaxEditorDataFormats.SourceUniqueId, ((IParseTarget)editorView.SyntaxEditor.Document).UniqueId.ToString(), false);
          // The ranges are raw offsets and positions, so they only make sense against the source
          // identified by the ids above.
          this.SetDataCorePortable(SyntaxEditorDataFormats.TextRange, FormatTextRanges(editorView.Selection.PositionRange, editorView.Selection.GetTextRanges()), false);
        }

        /// <summary>
        /// Stores the specified <paramref name="data"/> in the data store using the specified <paramref name="format" />.
        /// </summary>
        /// <param name="format">The format for the data stored in this instance.</param>
        /// <param name="data">The data to store.</param>
        public void SetData(string format, object data) {
          this.SetDataCorePortable(format, data, false);
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string GetText() {
          // Formats are tried from richest to most basic, and an empty string also moves on to the
          // next format, so the result is null or non-empty unless every format holds an empty
          // string.
          string result = this.GetData(DataFormats.UnicodeText) as string;
          if (string.IsNullOrEmpty(result))
            result = this.GetData(DataFormats.Text) as string;
          if (string.IsNullOrEmpty(result))
            result = this.GetData(DataFormats.StringFormat) as string;

          return result;
        }

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="text">The text to set.</param>
        /// <param name="dataStoreTextKind">The <see cref="DataStoreTextKind"/> of the data that was stored.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void SetText(string text, DataStoreTextKind dataStoreTextKind) {
          try {
            // Text formats are written before the presence checks below, so any format that
            // autoConvert makes present can count when those checks run.
            this.SetDataCorePortable(DataFormats.UnicodeText, text, true);
            this.SetDataCorePortable(DataFormats.Text, text, true);
            // The string, HTML and RTF copies are replaced only when that format is already
            // present, never newly added here.
            if (this.GetDataPresent(DataFormats.StringFormat))
                this.SetDataCorePortable(typeof(string).FullName, text, false);  // Avoids LOTS of other format definitions (ex: Tab Separated Values, Link, etc.)
            if (this.GetDataPresent(DataFormats.Html)) {
                string html = HtmlContentProvider.XW3(text, false);
                this.SetDataCorePortable(DataFormats.Html, MU.c2c(html), false);
            }
            if (this.GetDataPresent(DataFormats.Rtf))
                this.SetDataCorePortable(DataFormats.Rtf, x5.P2R(text), false);

            // Default sets no marker, so TextKind falls back to Default when neither marker is
            // found.
            switch (dataStoreTextKind) {
              case DataStoreTextKind.Block:
                this.SetDataCorePortable(SyntaxEditorDataFormats.IsBlockText, true, false);
                break;
              case DataStoreTextKind.FullLine:
                this.SetDataCorePortable(SyntaxEditorDataFormats.IsFullLineText, true, false);
                break;
            }
          }
          catch {
          }
        }

        /// <summary>
        /// Gets the data kind of the stored text.
        /// </summary>
        /// <value>The <see cref="DataStoreTextKind"/>.</value>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public DataStoreTextKind TextKind {
          get {
            try {
              // Block is checked first, so if both markers are present the text reads as Block.
              if (this.GetDataPresent(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditorDataFormats.IsBlockText))
                return DataStoreTextKind.Block;
              else if (this.GetDataPresent(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditorDataFormats.IsFullLineText))
                return DataStoreTextKind.FullLine;
            }
            catch {
            }

            // Also returned if the presence checks throw.
            return DataStoreTextKind.Default;
          }
        }
    }

}
