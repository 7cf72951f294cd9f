#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
namespace QuaneniaSoftware.Internal {
  internal abstract class DataStoreBase : IDataStore {
    private static DataStoreBase instance;
    ///<summary>Sets the actual data object for an item in the data store.</summary>
    ///<param name="format">The format type of the data.</param>
    ///<param name="data">The actual data object.</param>
    ///<param name="autoConvert">Whether the data store should automatically attempt to convert the data to other formats.</param>
    protected abstract void SetDataCore (string format, object data, bool autoConvert) ;
    ///<summary>Returns the actual data object stored within the data store for the specified format.</summary>
    ///<param name="format">The format from which the data object should be retrieved.</param>
    ///<returns>The actual data object stored within the data store for the specified format.</returns>
    public abstract object GetData (string format);
    ///<summary>Returns a value indicating whether the item can be retrieved from the control using a specified format.</summary>
    ///<param name="format">The format from which the data object should be retrieved.</param>
    ///<returns>A value indicating whether the item can be retrieved from the control using a specified format.</returns>
    public abstract bool GetDataPresent (string format);
    ///<summary>Returns the control's underlying data object.</summary>
    ///<returns>The control's underlying data object.</returns>
    public abstract IDataObject ToDataObject ();
    internal void AddExportedData (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, ITextSnapshot snapshot, IList<TextRange> lineSelection) {
      if (editor == null)
        throw new ArgumentNullException (EncodedStrings.Get(27558));
      if (snapshot == null)
        throw new ArgumentNullException (EncodedStrings.Get(3710));
      if (lineSelection == null)
        throw new ArgumentNullException (EncodedStrings.Get(3730));
      // With no ranges there is nothing to export, so no HTML or RTF copies are added and only
      // formats set elsewhere remain.
      if (lineSelection.Count > 0) {
        TextExporterFactory factory = new TextExporterFactory (editor.HighlightingStyleRegistry);
        List<ITextExporter> exporters = new List<ITextExporter>();
        // HTML
        if (editor.CanCutCopyDragWithHtml)
          exporters.Add (factory.CreateHtmlClipboard ());
        // RTF
        if (editor.CanCutCopyDragWithRtf)
          exporters.Add (factory.CreateRtf ());
        if (exporters.Count > 0) {
          foreach (ITextExporter exporter in exporters) {
            // An exporter without a data format cannot be stored under a key, so it is skipped; a
            // null export result is likewise not stored.
            if ((exporter != null) && (!string.IsNullOrEmpty (exporter.DataFormat))) {
              string exportedTextData = exporter.Export (snapshot, lineSelection);
              if (exportedTextData != null)
                SetDataCore(exporter.DataFormat, exportedTextData, true);
            }
          }
        }
      }
    }
    private static TextPositionRange ParseTextPositionRange (string data) {
      if (string.IsNullOrWhiteSpace (data))
        return TextPositionRange.Empty;
      string[] components = data.Split (';');
      // Exactly four integers are required, as in "2;0;5;3"; any other count or a non-numeric part
      // yields an empty range.
      if ((components.Length == 4) && (int.TryParse (components [0], out int startLine)) && (int.TryParse (components [1], out int startCharacter)) && (int.TryParse (components [2], out int endLine)) && (int.TryParse (components [3], out int endCharacter))) {
        return new TextPositionRange (startLine, startCharacter, endLine, endCharacter);
      }
      return TextPositionRange.Empty;
    }
    private static TextRange ParseTextRange (string data) {
      if (string.IsNullOrWhiteSpace (data))
        return TextRange.Deleted;
      string[] components = data.Split (';');
      // Exactly two integers are required, as in "10;42"; anything else is treated as deleted.
      if ((components.Length == 2) && (int.TryParse (components [0], out int firstOffset)) && (int.TryParse (components [1], out int endOffset)) ) {
        return new TextRange (firstOffset, endOffset);
      }
      return TextRange.Deleted;
    }
    private static void ParseEditedRanges (string data, out TextPositionRange editedRange, out List<TextRange> editedLineOffsetRanges) {
      if (data != null) {
        string[] components = data.Split ('\n');
        // The first line always holds the position range; a malformed or blank first line gives an
        // empty range, which makes GetEditedRanges return null.
        editedRange = ParseTextPositionRange (components [0]);
        if (components.Length > 1) {
          editedLineOffsetRanges = new List<TextRange> (components.Length - 1);
          for (int i = 1; i < components.Length; i++) {
            TextRange range = ParseTextRange (components [i]);
            // Lines that fail to parse come back as a deleted range and are dropped, so the list
            // can be shorter than the number of lines, or empty.
            if (!range.IsDeleted)
              editedLineOffsetRanges.Add (range);
          }
        } else {
          // With only a position line, the offset list is null rather than empty; callers must
          // handle both.
          editedLineOffsetRanges = null;
        }
      } else {
        editedRange = TextPositionRange.Empty;
        editedLineOffsetRanges = null;
      }
    }
    internal Tuple<TextPositionRange, List<TextRange>> GetEditedRanges ()  {
      // The stored value is the output of FormatEditedRanges: a first line of four numbers for the
      // selection position range, then one line of two offsets per selected text range, all split
      // on newlines.
      ParseEditedRanges (GetData (EncodedStrings.Get(32374)) as string, out TextPositionRange editedRange, out List<TextRange> editedLineOffsetRanges);
      if (editedRange.IsEmpty)
        return null;
      return new Tuple<TextPositionRange, List<TextRange>> (editedRange, editedLineOffsetRanges);
    }
    private static string FormatEditedRanges (TextPositionRange editedRange, IList<TextRange> editedLineOffsetRanges) {
      // An empty selection range stores null, so GetEditedRanges later returns null no matter what
      // text ranges were passed.
      if (editedRange.IsEmpty)
        return null;
      string value = string.Format (EncodedStrings.Get(32432), editedRange.StartPosition.Line, editedRange.StartPosition.Character, editedRange.EndPosition.Line, editedRange.EndPosition.Character);
      if ((editedLineOffsetRanges == null) || (editedLineOffsetRanges.Count == 0))
        return value;
      StringBuilder sb = new StringBuilder (value);
      foreach (TextRange lineOffsetRange in editedLineOffsetRanges) {
        // A deleted range formats to null, which StringBuilder appends as nothing, so that entry
        // becomes a blank line that parsing later skips.
        string line = FormatTextRange (lineOffsetRange);
        sb.Append ('\n').Append (line);
      }
      return sb.ToString ();
    }
    private static string FormatTextRange (TextRange lineOffsetRange) {
      if (lineOffsetRange.IsDeleted)
        return null;
      return string.Format (EncodedStrings.Get(32466), lineOffsetRange.FirstOffset, lineOffsetRange.EndOffset);
    }
    internal void SetEditorViewData (IEditorView editorView) {
      // These identifiers are stored with autoConvert off so they stay under their own formats
      // only, letting a drop or paste tell which view and document the data came from.
      SetDataCore(EncodedStrings.Get(32484), editorView.UniqueId.ToString (), false);
      SetDataCore(EncodedStrings.Get(32524), ((IParseTarget) editorView.SyntaxEditor.Document).UniqueId.ToString (), false);
      // The position range and the per-range offsets are both stored so a reader can rebuild a
      // multi-range or block selection, not just one span.
      string edited = FormatEditedRanges (editorView.Selection.PositionRange, editorView.Selection.GetTextRanges ());
      SetDataCore(EncodedStrings.Get(32374), edited, false);
    }
    ///<summary>Sets the actual data object for an item in the data store.</summary>
    ///<param name="format">The format type of the data.</param>
    ///<param name="data">The actual data object.</param>
    public void SetData (string format, object data) {
      // Public callers always store without auto-conversion; only the internal text and export
      // paths ask for conversion.
      SetDataCore (format, data, false);
    }
    ///<summary>Gets the plain text contained within the data store.</summary>
    ///<returns>The plain text contained within the data store.</returns>
    public string GetText () {
      string text = GetData (DataFormats.UnicodeText) as string;
      if (string.IsNullOrEmpty (text))
        text = GetData (DataFormats.Text) as string;
      if (string.IsNullOrEmpty (text))
        text = GetData (DataFormats.StringFormat) as string;
      return text;
    }
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
              ///<summary>Sets the plain text contained within the data store.</summary>
              ///<param name="text">The plain text to contain within the data store.</param>
              ///<param name="kind">The <see cref="DataStoreTextKind" />.</param>
              public void SetText (string text, DataStoreTextKind kind) {
                  // NOTE: SetText can possibly fail for two reasons.  OpenClipboard failed (this can be combatted by trying several times), or
                  // SetClipboardData failed.  I'm not sure there is any way around that failure, so SetText will just fail silently.
                  // Technically, we could recursively make an attempt to paste when SetText failed, but this is too dangerous in my estimation.
                  try {
                      // Always set Unicode text
                      SetDataCore (DataFormats.UnicodeText, text, true);
                      // Plain text goes out under both the Unicode and ANSI formats so a reader
                      // that asks for either finds it; GetText tries Unicode first, then Text,
                      // then the string format.
                      SetDataCore (DataFormats.Text, text, true);

                      // Set additional text behind the scenes
                      if (GetDataPresent(DataFormats.StringFormat))
                          SetData (typeof(string).FullName, text);
                      if (GetDataPresent(DataFormats.Html))
                          SetData(DataFormats.Html, bN.UWw(HtmlContentProvider.cMR(text, false)));
                      if (GetDataPresent(DataFormats.Rtf))
                          SetData (DataFormats.Rtf, BV.qWF(text));

                      // Set relevant text kind
                      if (kind == DataStoreTextKind.Block)
                          SetData (EncodedStrings.Get(32572), true);
                      else if (kind == DataStoreTextKind.FullLine)
                          SetData (EncodedStrings.Get(32610), true);
                  } catch {
                }
              }

              ///<summary>Gets a value representing the <see cref="DataStoreTextKind" />.</summary>
              ///<value>A value representing the <see cref="DataStoreTextKind" />.</value>
              [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
              public DataStoreTextKind TextKind {
                  get {
                      // A failing presence check falls through to Default instead of throwing out
                      // of the getter.
                      try {
                          if (GetDataPresent(EncodedStrings.Get(32572)))
                              return DataStoreTextKind.Block;
                          else
                              if (GetDataPresent(EncodedStrings.Get(32610)))
                              return DataStoreTextKind.FullLine;
                      } catch {
                      }
                      return DataStoreTextKind.Default;
                  }
              }

              protected DataStoreBase () {
                  dTV.U7Ea0r();
              }

              /// <summary>
              /// The static instance is only read here, never assigned in this class, so these
              /// report whatever it holds.
              /// </summary>
              internal static bool IsInstanceNull () {
                  return instance == null;
              }

              internal static DataStoreBase GetInstance () {
                  return instance;
              }
          }
}
