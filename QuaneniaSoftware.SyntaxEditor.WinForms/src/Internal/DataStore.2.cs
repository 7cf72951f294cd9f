#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal {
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

	/// <summary>
	/// Acts as a data store for a syntax editor clipboard.
	/// </summary>
	internal abstract class DataStore : IDataStore {

		/// <summary>Puts the specified datum into the data store.</summary>
		/// <param name="fullTypeName">The full type name for data.</param>
		/// <param name="data">The actual data object.</param>
		/// <param name="autoConvert">true to automatically convert the data into other formats when requested; otherwise, false.</param>
		protected abstract void SetData(string fullTypeName, object data, bool autoConvert);

		/// <summary>
		/// Places the exported text of the specified ranges in this data store in multiple formats.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> to use.</param>
		/// <param name="snapshot">The <see cref="ITextSnapshot"/> to use.</param>
		/// <param name="ranges">A collection of <see cref="TextRange"/> instances.</param>
		internal void CaptureClipboardPackage(SyntaxEditor editor, ITextSnapshot snapshot, IList<TextRange> ranges) {

			// Validate the parameters
			if (editor == null)
				throw new ArgumentNullException("editor");
			if (snapshot == null)
				throw new ArgumentNullException("snapshot");
			if (ranges == null)
				throw new ArgumentNullException("ranges");

			// Check that there is something to copy
			if (ranges.Count > 0) {

				TextExporterFactory factory = new TextExporterFactory(editor.HighlightingStyleRegistry);
				List<ITextExporter> exporters = new List<ITextExporter>();

				// Add text formats
				if (editor.CanCutCopyDragWithHtml)
					exporters.Add(factory.CreateHtmlClipboard());
				if (editor.CanCutCopyDragWithRtf)
					exporters.Add(factory.CreateRtf());

				// Check that there is something to export
				if (exporters.Count > 0) {
					foreach (ITextExporter exporter in exporters) {
						if (exporter != null) {
							// An exporter without a format name is skipped, since its output could
							// not be keyed in the store.
							if (!string.IsNullOrEmpty(exporter.DataFormat)) {

								// Export the data
								string data = exporter.Export(snapshot, ranges);

								// Ensure valid data was captured
								if (data != null) {

									// Cache it
									this.SetData(exporter.DataFormat, data, true);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Deserializes the preamble into a <see cref="TextPositionRange"/>.
		/// </summary>
		/// <param name="preamble">The preamble to process.</param>
		/// <returns>The <see cref="TextPositionRange"/> found in the preamble.</returns>
		private static TextPositionRange DeserializeClipboardPreambleToPositionRange(string preamble) {
			if (!string.IsNullOrWhiteSpace(preamble)) {
				string[] values = preamble.Split(';');
				// Exactly four fields are required; extra or missing separators reject the whole
				// preamble.
				if (values.Length == 4) { // startLine;startChar;endLine;endChar
					int startLine;
					if (int.TryParse(values[0], out startLine)) {
						int startChar;
						int endLine;
						if ((int.TryParse(values[1], out startChar))
							&& (int.TryParse(values[2], out endLine))
						) {
							int endChar;
							if (int.TryParse(values[3], out endChar)) {
								return new TextPositionRange(startLine, startChar, endLine, endChar);
							}
						}
					}
				}
			}
			// An empty range is the failure signal; wrong field counts or any non-integer field
			// produce it rather than throwing.
			return TextPositionRange.Empty;
		}

		/// <summary>
		/// Deserializes raw data into a <see cref="TextRange"/>.
		/// </summary>
		/// <param name="rawData">The raw data to process.</param>
		/// <returns>The <see cref="TextRange"/> identified by the raw data.</returns>
		private static TextRange DeserializeRawDataToTextRange(string rawData) {
			if (!string.IsNullOrWhiteSpace(rawData)) {
				string[] values = rawData.Split(';');
				if (values.Length == 2) { // firstOffset;endOffset
					int rangeOffset;
					if (int.TryParse(values[0], out rangeOffset)) {
						int rangeLength;
						if (int.TryParse(values[1], out rangeLength)) {
							return new TextRange(rangeOffset, rangeLength);
						}
					}
				}
			}
			// Deleted serves as the "unparseable" marker so the caller can filter it out.
			return TextRange.Deleted;
		}

		/// <summary>
		/// Deserializes raw data into a <see cref="TextRange"/>.
		/// </summary>
		/// <param name="rawData">The raw data to process.</param>
		/// <param name="preambleRange">Contains the <see cref="TextPositionRange"/> which represents the preamble, or <see cref="TextPositionRange.Empty"/> if there is none.</param>
		/// <param name="ranges">The list containing <see cref="TextRange"/> objects contained within the raw data.</param>
		private static void DeserializeRawDataToTextRanges(string rawData, out TextPositionRange preambleRange, out List<TextRange> ranges) {

			// Initialize
			preambleRange = TextPositionRange.Empty;
			ranges = null;

			// Analyze the data
			if (rawData != null) {
				// The format is one preamble line followed by one line per range, for example
				// "2;0;4;7\n10;25\n40;52". A string without any newline yields a null range list
				// and an empty preamble, so data holding only a preamble cannot be read back.
				string[] rangeStrings = rawData.Split('\n');
				int rangeStringsLength = rangeStrings.Length;
				if (rangeStringsLength > 1) {
					ranges = new List<TextRange>(rangeStringsLength - 1);

					// Read the preamble containing full-line positions
					preambleRange = DataStore.DeserializeClipboardPreambleToPositionRange(rangeStrings[0]);

					// Read all ranges
					for (int i = 1; i < rangeStringsLength; i++) {
						// Lines that fail to parse are dropped silently, so the returned list may
						// be shorter than the number of ranges written.
						TextRange range = DataStore.DeserializeRawDataToTextRange(rangeStrings[i]);
						if (range.IsDeleted)
							continue;
						ranges.Add(range);
					}
				}
			}
		}

		/// <summary>
		/// Gets the clipboard data as a tuple where Item1 is the <see cref="TextPositionRange"/> and Item2 is a collection of <see cref="TextRange"/> objects.
		/// </summary>
		/// <returns>The data stored in this instance.</returns>
		internal Tuple<TextPositionRange, List<TextRange>> GetClipboadDataAsRanges() {
			TextPositionRange positionRange;
			List<TextRange> textRanges;

			// Returns null when the stored data is missing or its first line is not a parseable
			// position range, even if later lines hold valid ranges; callers must treat null as
			// "no usable range data" rather than an empty selection.
			DataStore.DeserializeRawDataToTextRanges(this.GetData(Constants.DataStoreRawRangesFormat) as string, out positionRange, out textRanges);
			if (positionRange.IsEmpty)
				return null;
			return new Tuple<TextPositionRange, List<TextRange>>(positionRange, textRanges);
		}

		/// <summary>
		/// Serializes an <see cref="TextPositionRange"/>.
		/// </summary>
		/// <param name="range">The <see cref="TextPositionRange"/>.</param>
		/// <param name="ranges">The optional collection of <see cref="TextRange"/> instances stored in the <see cref="TextPositionRange"/>.</param>
		/// <returns>The serialized value of the range.</returns>
		private static string SerializeTextPositionRange(TextPositionRange range, IList<TextRange> ranges) {
			// An empty range writes nothing, so the preamble and all its ranges are omitted
			// together.
			if (range.IsEmpty)
				return null;
			string serialized = string.Format("{0};{1};{2};{3}", range.StartPosition.Line, range.StartPosition.Character, range.EndPosition.Line, range.EndPosition.Character);
			if ((ranges == null) || (ranges.Count == 0))
				return serialized;
			StringBuilder builder = new StringBuilder(serialized);
			foreach (TextRange textRange in ranges) {
				string rangeString = DataStore.SerializeTextRange(textRange);
				builder.Append('\n').Append(rangeString);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Serializes an <see cref="TextRange"/>.
		/// </summary>
		/// <param name="range">The <see cref="TextRange"/>.</param>
		/// <returns>The serialized value of the range.</returns>
		private static string SerializeTextRange(TextRange range) {
			if (range.IsDeleted)
				return null;
			// The second value is the end offset, not a length, yet the reader passes it to the
			// TextRange constructor as its second argument; the writer and reader must agree on
			// what that argument means.
			return string.Format("{0};{1}", range.FirstOffset, range.EndOffset);
		}

		/// <summary>
		/// Sets the data in this data store based on a provided <see cref="IEditorView"/>.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to use.</param>
		internal void SetDataFromEditorView(IEditorView view) {

			// These identifiers are stored without auto-conversion so they stay in their exact
			// registered formats and are not offered as ordinary text to other applications.
			this.SetData(Constants.DataStoreEditorIDFormatZero, view.UniqueId.ToString(), false);
			this.SetData(Constants.DataStoreDocumentIDFormat, ((IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString(), false);

			// A deleted range serializes to null, which Append writes as an empty line; the reader
			// skips such lines because they parse to TextRange.Deleted.
			string serialized = DataStore.SerializeTextPositionRange(view.Selection.PositionRange, view.Selection.GetTextRanges());
			this.SetData(Constants.DataStoreRawRangesFormat, serialized, false);
		}

		/// <summary>
		/// Places data in a specified format.
		/// </summary>
		/// <param name="fullTypeName">The full type name for data.</param>
		/// <param name="data">The actual data object.</param>
		public void SetData(string fullTypeName, object data) {
			this.SetData(fullTypeName, data, false);
		}

		/// <summary>
		/// Retrieves text data from the current data store.
		/// </summary>
		/// <returns>The text in the data store. If the data in the data store is not in a recognized text format, null is returned.</returns>
		public string GetText() {
			// Falls back through the formats in order because some sources offer only ANSI text or
			// a CLR string; empty text is treated the same as missing text.
			string text = this.GetData(DataFormats.UnicodeText) as string;
			if (string.IsNullOrEmpty(text))
				text = this.GetData(DataFormats.Text) as string;
			if (string.IsNullOrEmpty(text))
				text = this.GetData(DataFormats.StringFormat) as string;
			return text;
		}

		/// <summary>
		/// Adds text data to the current data store.
		/// </summary>
		/// <param name="text">The text data to put in the data store.</param>
		/// <param name="kind">The <see cref="DataStoreTextKind"/> to use.</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void SetText(string text, DataStoreTextKind kind) {
			try {
				this.SetData(DataFormats.UnicodeText, text, true);
				this.SetData(DataFormats.Text, text, true);
				// The CLR string format is refreshed only when already present, which keeps stale
				// typed data from surviving beside new text without adding a format that was not
				// there before.
				if (this.GetDataPresent(DataFormats.StringFormat))
					this.SetData(typeof(string).FullName, text, false);

				// Update the HTML and RTF formats that are already present
				if (this.GetDataPresent(DataFormats.Html)) {
					string html = HtmlContentProvider.FormatHtmlFragment(text, false);
					this.SetData(DataFormats.Html, HtmlClipboard.Add(html), false);
				}
				if (this.GetDataPresent(DataFormats.Rtf))
					this.SetData(DataFormats.Rtf, TextRtfConverter.ConvertPlainTextToRtf(text), false);

				// Check if the clipboard contains a full-line or block
				if (kind == DataStoreTextKind.Block)
					this.SetData(Constants.DataStoreBlockFormat, true, false);
				else if (kind == DataStoreTextKind.FullLine)
					this.SetData(Constants.DataStoreFullLineFormat, true, false);
			}
			catch {
			}
		}

		/// <summary>
		/// Returns the <see cref="DataStoreTextKind"/> (if any) matching the formats in the data store.
		/// </summary>
		/// <value>The detected <see cref="DataStoreTextKind"/></value>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public DataStoreTextKind TextKind {
			get {
				try {
					// Block is checked first, so a store marked with both flags reports Block.
					if (this.GetDataPresent(Constants.DataStoreBlockFormat))
						return DataStoreTextKind.Block;
					if (this.GetDataPresent(Constants.DataStoreFullLineFormat))
						return DataStoreTextKind.FullLine;
				}
				catch {
				}
				return DataStoreTextKind.Default;
			}
		}

		/// <summary>
		/// Returns the value of the data stored within this instance, if the data is in, or can be converted to, the specified format.
		/// </summary>
		/// <param name="format">The format to retrieve the data in.</param>
		/// <returns>The <see cref="Object"/> of data stored in this instance, if the data is in, or can be converted to, the specified format; otherwise, null.</returns>
		public abstract object GetData(string format);

		/// <summary>
		/// Determines whether data is present in the <see cref="IDataStore"/> store in a specified format.
		/// </summary>
		/// <param name="format">The format the data should be in, or convertible to.</param>
		/// <returns>true if the data is in, or can be converted to, the specified format; otherwise, false.</returns>
		public abstract bool GetDataPresent(string format);

		/// <summary>
		/// Returns a data object that a <see cref="SyntaxEditor"/> control can use to transfer data by using drag-and-drop.
		/// </summary>
		/// <returns>An <see cref="IDataObject"/> that represents the current instance.</returns>
		public abstract IDataObject ToDataObject();
	}
}
