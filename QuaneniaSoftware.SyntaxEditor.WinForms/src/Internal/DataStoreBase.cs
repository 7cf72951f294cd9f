using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a generic base implementation that <see cref="IDataStore"/> implementations can inherit from.
	/// </summary>
	internal abstract class DataStoreBase : IDataStore
	{
		#region Abstract Methods

		/// <summary>
		/// Returns a data object stored in this data store.
		/// </summary>
		/// <param name="format">A string that specifies the format of the data object to retrieve.</param>
		/// <returns>The data object.</returns>
		public abstract object GetData(string format);

		/// <summary>
		/// Returns a value indicating whether a specified data object type is stored in this 
		/// data store.
		/// </summary>
		/// <param name="format">The format being checked for.</param>
		/// <returns>Whether the specified data format is available.</returns>
		public abstract bool GetDataPresent(string format);

		/// <summary>
		/// Stores the specified data in this instance.
		/// </summary>
		/// <param name="format">A string that contains a format name.</param>
		/// <param name="data">The data to store.</param>
		/// <param name="autoConvert">If <see langword="true"/>, allows the data to be converted to a format other than the one specified by the format parameter.</param>
		protected abstract void SetDataCore(string format, object data, bool autoConvert);

		/// <summary>
		/// Converts this data store to an <see cref="IDataObject"/> instance.
		/// </summary>
		/// <returns>An <see cref="IDataObject"/> instance.</returns>
		public abstract System.Windows.Forms.IDataObject ToDataObject();
		#endregion

		#region Internal Methods

		/// <summary>
		/// Export in any export formats we need.
		/// </summary>
		internal void ExportFormats(SyntaxEditor editor, ITextSnapshot snapshot, IList<TextRange> textRangesList)
		{
			if (editor == null)
				throw new ArgumentNullException("editor");
			if (snapshot == null)
				throw new ArgumentNullException("snapshot");
			if (textRangesList == null)
				throw new ArgumentNullException("textRangesList");
			// An empty range list writes no HTML or RTF, so only the plain text formats set
			// elsewhere end up on the data object.
			if (textRangesList.Count > 0) {
				// Create a new exporter
				TextExporterFactory exporterFactory = new TextExporterFactory(editor.HighlightingStyleRegistry);

				// Support HTML and RTF export
				List<ITextExporter> exportersList = new List<ITextExporter>();
				if (editor.CanCutCopyDragWithHtml) 
					exportersList.Add(exporterFactory.CreateHtmlClipboard());
				if (editor.CanCutCopyDragWithRtf) 
					exportersList.Add(exporterFactory.CreateRtf());
				if (exportersList.Count > 0) {

					// Loop through each exporter
					foreach(ITextExporter exporter in exportersList) {
						// Check for non-null and a valid format name
						if ((exporter != null) && (!String.IsNullOrEmpty(exporter.DataFormat))) {
							// Each exporter renders every range, so a multi-range (block)
							// selection becomes one HTML or RTF payload per format.
							string exportedText = exporter.Export(snapshot, textRangesList);
							if (exportedText != null) 
								this.SetDataCore(exporter.DataFormat, exportedText, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Parses a text position range from the given data.
		/// </summary>
		private static TextPositionRange GetTextPositionRange(string data)
		{
			if (!String.IsNullOrWhiteSpace(data)) {
				string[] coordinates = data.Split(';');
				// Expects exactly "startLine;startChar;endLine;endChar", for example "3;0;5;12";
				// any other shape or a non-integer part gives Empty.
				if (coordinates.Length == 4)
					if (Int32.TryParse(coordinates[0], out int startLine))
						if (Int32.TryParse(coordinates[1], out int startChar))
							if (Int32.TryParse(coordinates[2], out int endLine))
								if (Int32.TryParse(coordinates[3], out int endChar))
									return new TextPositionRange(startLine, startChar, endLine, endChar);
			}
			return TextPositionRange.Empty;
		}

		/// <summary>
		/// Gets the text range from the given data.
		/// </summary>
		private static TextRange GetTextRange(string data)
		{
			if (!String.IsNullOrWhiteSpace(data)) {
				string[] offsets = data.Split(';');
				// Expects exactly "start;end", for example "10;25"; anything else gives Deleted,
				// which the caller treats as a skip marker.
				if (offsets.Length == 2)
					if (Int32.TryParse(offsets[0], out int startOffset))
						if (Int32.TryParse(offsets[1], out int endOffset))
							return new TextRange(startOffset, endOffset);
			}
			return TextRange.Deleted;
		}

		/// <summary>
		/// Gets the coordinates and text ranges from the clipboard.
		/// </summary>
		private static void GetTextPositionAndRanges(string content, out TextPositionRange textPositionRange, out List<TextRange> textRangesList)
		{
			if (content != null) {

				// Lines are separated by the \n character
				string[] lines = content.Split('\n');
				// The first line always holds the position range; the lines after it hold one
				// offset range each.
				textPositionRange = GetTextPositionRange(lines[0]);
				// When only the position line is present, the range list comes back null rather
				// than empty, so callers must check for null.
				if (lines.Length > 1) {
					textRangesList = new List<TextRange>(lines.Length - 1);
					for (int i = 1; i < lines.Length; i++) {
						// Add any valid ranges to the list
						TextRange textRange = GetTextRange(lines[i]);
						// Malformed lines are dropped, so the list can hold fewer entries than
						// there were lines, and may be empty.
						if (!textRange.IsDeleted)
							textRangesList.Add(textRange);
					}
					return;
				}
			}
			else {
				textPositionRange = TextPositionRange.Empty;
			}

			textRangesList = null;
		}

		private static string GetSerializedData(TextPositionRange textPositionRange, IList<TextRange> textRangesList)
		{
			// Returns null when there is no selection range, which leaves StringFormat with a null
			// value.
			if (textPositionRange.IsEmpty)
				return null;

			// Add position information
			string serializedData = String.Format("{0};{1};{2};{3}", textPositionRange.StartPosition.Line, textPositionRange.StartPosition.Character, textPositionRange.EndPosition.Line, textPositionRange.EndPosition.Character);

			// Add each offset range
			if ((textRangesList != null) && (textRangesList.Count > 0)) {
				StringBuilder sb = new StringBuilder(serializedData);
				foreach (TextRange textRange in textRangesList) {
					string offsetString = GetOffsetString(textRange);
					// Produces "3;0;5;12\n10;25\n40;55"; this must stay in step with
					// GetTextPositionAndRanges, which splits on '\n' and ';'.
					sb.Append('\n').Append(offsetString);
				}
				return sb.ToString();
			}

			return serializedData;
		}

		private static string GetOffsetString(TextRange textRange)
		{
			// A deleted range serializes as null, and Append adds nothing for it, leaving an empty
			// line that GetTextRange skips when parsing.
			if (textRange.IsDeleted)
				return null;
			return String.Format("{0};{1}", textRange.FirstOffset, textRange.EndOffset);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the data related to the editor's unique ID and the offset ranges.
		/// </summary>
		internal Tuple<TextPositionRange, List<TextRange>> GetUniqueIdAndTextRanges()
		{
			// Get the unique ID and offset ranges
			GetTextPositionAndRanges(this.GetData(DataFormats.StringFormat) as string, out TextPositionRange textPositionRange, out List<TextRange> textRangesList);

			// Exit if there's nothing available
			if (textPositionRange.IsEmpty)
				return null;

			// Return values back
			return new Tuple<TextPositionRange, List<TextRange>>(textPositionRange, textRangesList);
		}

		/// <summary>
		/// Adds the serialized data from the given editor.
		/// </summary>
		internal void AddSerializedData(IEditorView editorView)
		{
			// Set the editor and document's unique ID
			this.SetDataCore(SyntaxEditorConstants.EditorUniqueIdDataFormat, editorView.UniqueId.ToString(), false);
			// The editor and document IDs let a later paste decide whether the data came from the
			// same editor or document.
			this.SetDataCore(SyntaxEditorConstants.DocumentUniqueIdDataFormat, ((IParseTarget)editorView.SyntaxEditor.Document).UniqueId.ToString(), false);

			// Serialize the data and set the selection data
			string serializedData = GetSerializedData(editorView.Selection.PositionRange, editorView.Selection.GetTextRanges());
			// StringFormat carries the serialized selection, not the copied text, so GetText reads
			// it only after both text formats come back empty.
			this.SetDataCore(DataFormats.StringFormat, serializedData, false);
		}

		#endregion

		#region IDataStore Interface Members

		/// <summary>
		/// Stores the specified data in this instance.
		/// </summary>
		/// <param name="format">A string that contains a format name.</param>
		/// <param name="data">The data to store.</param>
		public void SetData(string format, object data)
			=> SetDataCore(format, data, false);

		/// <summary>
		/// Returns a text value stored in this data store.
		/// </summary>
		/// <returns>The text value.</returns>
		public string GetText() {
			string retValue;

			// Try each text format if we retrieved nothing
			retValue = this.GetData(DataFormats.UnicodeText) as string;
			// UnicodeText is tried first, then ANSI Text; StringFormat is the last resort, and
			// here it may return serialized selection data instead of text.
			if (String.IsNullOrEmpty(retValue))
				retValue = this.GetData(DataFormats.Text) as string;
			if (String.IsNullOrEmpty(retValue))
				retValue = this.GetData(DataFormats.StringFormat) as string;

			return retValue;
		}

		/// <summary>
		/// Stores the specified text value in this instance.
		/// </summary>
		/// <param name="data">The data to store.</param>
		/// <param name="textKind">A <see cref="DataStoreTextKind"/> describing the text data.</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void SetText(string data, DataStoreTextKind textKind) {
			try {
				// Both text formats are written with autoConvert set to true so that other
				// applications can read either encoding.
				this.SetDataCore(DataFormats.UnicodeText, data, true);
				this.SetDataCore(DataFormats.Text, data, true);
				// StringFormat, HTML and RTF are replaced only when already present, so
				// AddSerializedData or ExportFormats must run before this for them to be
				// overwritten with the plain text.
				if (this.GetDataPresent(DataFormats.StringFormat))
					this.SetDataCore(typeof(string).FullName, data, false);
				if (this.GetDataPresent(DataFormats.Html)) {
					string htmlFragment = HtmlContentProvider.ConvertPlainTextToHtmlFragment(data, false);
					this.SetDataCore(DataFormats.Html, HtmlClipboardHelper.CreateClipboardData(htmlFragment), false);
				}
				if (this.GetDataPresent(DataFormats.Rtf))
					this.SetDataCore(DataFormats.Rtf, RtfHelper.ConvertPlainTextToRtf(data), false);
				// Default kind writes no marker; TextKind treats the absence of both markers as
				// Default.
				switch (textKind) {
					case DataStoreTextKind.Block:
						this.SetDataCore(SyntaxEditorConstants.BlockDataFormat, true, false);
						break;
					case DataStoreTextKind.FullLine:
						this.SetDataCore(SyntaxEditorConstants.FullLineDataFormat, true, false);
						break;
				}
			}
			catch { }
		}

		/// <summary>
		/// Returns a text value kind.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public DataStoreTextKind TextKind {
			get {
				try {
					// Block is checked before FullLine, so a store carrying both markers reports
					// Block.
					if (this.GetDataPresent(SyntaxEditorConstants.BlockDataFormat))
						return DataStoreTextKind.Block;
					else if (this.GetDataPresent(SyntaxEditorConstants.FullLineDataFormat))
						return DataStoreTextKind.FullLine;
				}
				catch { }
				return DataStoreTextKind.Default;
			}
		}

		#endregion
	}
}
