using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {
	
	/// <summary>
	/// Provides data transfer using a System.Windows.Forms.IDataObject.
	/// </summary>
	internal class DataObjectDataStore : DataStoreBase {
	
		/// <summary>
		/// The data object.
		/// </summary>
		private readonly IDataObject dataObject;
	
		/// <summary>
		/// Initializes a new instance of the DataObjectDataStore class over a new, empty data object.
		/// </summary>
		internal DataObjectDataStore() : this(new DataObject()) {
		}

		/// <summary>
		/// Initializes a new instance of the DataObjectDataStore class.
		/// </summary>
		internal DataObjectDataStore(IDataObject dataObject) {
			// A null data object is rejected here, so the other members can use it without null
			// checks.
			this.dataObject = dataObject ?? throw new ArgumentNullException("dataObject");
		}

		/// <summary>
		/// Returns the data associated with the specified data format.
		/// </summary>
		/// <param name="format">The <see cref="String"/> representing the format for which to retrieve the data.</param>
		/// <returns>An <see cref="Object"/> representing the data associated with format, or a null reference (Nothing
		/// in Visual Basic) if data in format is not available.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override Object GetData(String format) {
			// Stays null when the format is absent or every attempt fails; callers only ever see
			// null, never an exception.
			Object result = null;
			
			// Attempt to retrieve the data
			try {
				// GetDataPresent does its own single retry and reports failure as false, so a
				// failed check skips retrieval.
				if (this.GetDataPresent(format)) {
					// OutOfMemoryException derives from SystemException, so its catch must stay
					// ahead of the general one. It gets no retry.
					try {
						// With autoConvert false, only data stored under exactly this format name
						// is returned.
						result = this.dataObject.GetData(format, false);
					}
					
					// Don't retry when out of memory
					catch (System.OutOfMemoryException) {}
					
					// Try again on certain exceptions
					catch (System.SystemException) {
						try {
							// Blocks the calling thread for 100 ms before the single retry. A
							// clipboard held open by another process typically surfaces as an
							// ExternalException, which is a SystemException.
							System.Threading.Thread.Sleep(100);
							result = this.dataObject.GetData(format, false);
						}
						catch (System.SystemException) {}
					}
				}
			}
			
			// Suppress any other exceptions
			catch {}

			// Any other exception is swallowed by the outer catch and also ends as null.
			return result;
		}

		/// <summary>
		/// Determines whether data stored in this instance is associated with, or can be converted to, the specified format.
		/// </summary>
		/// <param name="format">A format to check for.</param>
		/// <returns><strong>true</strong> if data stored in this instance is associated with, or can be converted to, the 
		/// specified format; otherwise, <strong>false</strong>.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override Boolean GetDataPresent(String format) {
			try {
				// With autoConvert false, a format counts as present only when stored under
				// exactly this name.
				return this.dataObject.GetDataPresent(format, false);
			}
			catch (System.SystemException) {
				try {
					System.Threading.Thread.Sleep(100);
					return this.dataObject.GetDataPresent(format, false);
				}
				catch (System.SystemException) {
					// A second failure is reported as absence rather than thrown.
					return false;
				}
			}
		}
		
		/// <summary>
		/// Sets the specified data and its associated format into this instance.
		/// </summary>
		/// <param name="format">The format associated with the data.</param>
		/// <param name="data">The data to add.</param>
		/// <param name="autoConvert">
		/// <para>
		/// <strong>true</strong> if the data should be converted to the most "meaningful" other format 
		/// when retrieved; otherwise, <strong>false</strong>.
		/// </para>
		/// <para>Example: A <see cref="String"/> added with a format of <see cref="DataFormats.StringFormat"/> would also be placed in
		/// <see cref="DataFormats.Text"/> and <see cref="DataFormats.UnicodeText"/> formats.</para>
		/// </param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		protected override void SetDataInner(String format, Object data, Boolean autoConvert) {
			try {
				// The argument order of this SetData overload is format, autoConvert, data.
				this.dataObject.SetData(format, autoConvert, data);
			}
			catch (System.SystemException) {
				
				// Wait 100ms and try again
				try {
					System.Threading.Thread.Sleep(100);
					// If this retry fails too, the data is dropped with no signal to the caller.
					this.dataObject.SetData(format, autoConvert, data);
				}
				catch (System.SystemException) {
					// We're pretty desperate at this point, so let's just let it not succeed without explosion
				}
			}
		}
		
		/// <summary>
		/// Returns the underlying data object (only if already a data object).
		/// </summary>
		/// <returns>A <see cref="IDataObject"/> that represents the underlying data object.</returns>
		public override IDataObject ToDataObject() {
			// Returns the wrapped object itself.
			return this.dataObject;
		}
	}
	
	/// <summary>
	/// Provides a base class for working with data transfer operations.
	/// </summary>
	internal abstract class DataStoreBase : IDataStore {
		
		/// <summary>
		/// Returns the data associated with the specified data format.
		/// </summary>
		/// <param name="format">The <see cref="String"/> representing the format for which to retrieve the data.</param>
		/// <returns>An <see cref="Object"/> representing the data associated with format, or a null reference (Nothing
		/// in Visual Basic) if data in format is not available.</returns>
		public abstract Object GetData(String format);

		/// <summary>
		/// Determines whether data stored in this instance is associated with, or can be converted to, the specified format.
		/// </summary>
		/// <param name="format">A format to check for.</param>
		/// <returns><strong>true</strong> if data stored in this instance is associated with, or can be converted to, the 
		/// specified format; otherwise, <strong>false</strong>.</returns>
		public abstract Boolean GetDataPresent(String format);
		
		/// <summary>
		/// Returns the underlying data object (only if already a data object).
		/// </summary>
		/// <returns>A <see cref="IDataObject"/> that represents the underlying data object.</returns>
		public abstract IDataObject ToDataObject();
		
		/// <summary>
		/// Sets the specified data and its associated format into this instance.
		/// </summary>
		/// <param name="format">The format associated with the data.</param>
		/// <param name="data">The data to add.</param>
		/// <param name="autoConvert">
		/// <para>
		/// <strong>true</strong> if the data should be converted to the most "meaningful" other format 
		/// when retrieved; otherwise, <strong>false</strong>.
		/// </para>
		/// <para>Example: A <see cref="String"/> added with a format of <see cref="DataFormats.StringFormat"/> would also be placed in
		/// <see cref="DataFormats.Text"/> and <see cref="DataFormats.UnicodeText"/> formats.</para>
		/// </param>
		protected abstract void SetDataInner(String format, Object data, Boolean autoConvert);
		
		/// <summary>
		/// Adds export data to the data store.
		/// </summary>
		/// <param name="editor">A <see cref="SyntaxEditor"/>.</param>
		/// <param name="sourceSnapshot">The text snapshot of the source document.</param>
		/// <param name="textRanges">The text ranges to store.</param>
		internal void AddExportData(SyntaxEditor editor, ITextSnapshot sourceSnapshot, IList<TextRange> textRanges) {
			// All three arguments are required, even when the range list turns out to be empty.
			if (editor == null) throw new ArgumentNullException("editor");
			if (sourceSnapshot == null) throw new ArgumentNullException("sourceSnapshot");
			if (textRanges == null) throw new ArgumentNullException("textRanges");

			// With no ranges, nothing is stored. Plain text is not written here; SetText writes
			// it.
			if (textRanges.Count > 0) {
				
				// Prepare formats to export
				TextExporterFactory exporterFactory = new TextExporterFactory(editor.HighlightingStyleRegistry);
				List<ITextExporter> exporters = new List<ITextExporter>();
				// HTML and RTF are each added only when the editor allows that format.
				if (editor.CanCutCopyDragWithHtml)
					exporters.Add(exporterFactory.CreateHtmlClipboard());
				if (editor.CanCutCopyDragWithRtf)
					exporters.Add(exporterFactory.CreateRtf());

				// Add formats
				if (exporters.Count > 0) {
					foreach (ITextExporter exporter in exporters) {
						// Exporters without a format name are skipped, because SetDataInner stores
						// data under that name.
						if ((exporter != null) && !String.IsNullOrEmpty(exporter.DataFormat)) {
							// A null export result is skipped. Stored exports use autoConvert
							// true.
							String exportedText = exporter.Export(sourceSnapshot, textRanges);
							if (exportedText != null)
								this.SetDataInner(exporter.DataFormat, exportedText, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns a <see cref="TextRange"/> based on the specified string that represents the text range.
		/// </summary>
		/// <param name="stringValue">The <see cref="String"/> value to convert into a text range.</param>
		/// <returns>A <see cref="TextRange"/>.</returns>
		private static TextRange ConvertStringToTextRange(String stringValue) {
			// Expects exactly "first;end", e.g. "12;30" gives TextRange(12, 30). Whitespace, extra
			// fields or non-integers yield TextRange.Deleted.
			if (!String.IsNullOrWhiteSpace(stringValue)) {
				String[] values = stringValue.Split(';');
				if (values.Length == 2) {
					Int32 column1, column2;
					if (Int32.TryParse(values[0], out column1)) {
						if (Int32.TryParse(values[1], out column2))
							return new TextRange(column1, column2);
					}
				}
			}
			// Deleted is the failure marker; ConvertStringToTextRanges drops such entries.
			return TextRange.Deleted;
		}
		
		/// <summary>
		/// Returns a range that represents the text range (in primary line offsets) of what was cut.
		/// </summary>
		/// <param name="stringValue">A <see cref="String"/> representation of a text range from a cut action.</param>
		/// <returns>A <see cref="TextPositionRange"/>.</returns>
		private static TextPositionRange ConvertStringToTextPositionRange(String stringValue) {
			// Expects exactly four integers, "line1;char1;line2;char2". For example, "2;4;5;0"
			// gives a range from line 2, character 4 to line 5, character 0. Anything else yields
			// Empty.
			if (!String.IsNullOrWhiteSpace(stringValue)) {
				String[] values = stringValue.Split(';');
				if (values.Length == 4) {
					Int32 line1, column1, line2, column2;
					if (Int32.TryParse(values[0], out line1)) {
						if (Int32.TryParse(values[1], out column1)) {
							if (Int32.TryParse(values[2], out line2)) {
								if (Int32.TryParse(values[3], out column2))
									return new TextPositionRange(line1, column1, line2, column2);
							}
						}
					}
				}
			}
			return TextPositionRange.Empty;
		}
		
		/// <summary>
		/// Loads the cut text ranges.
		/// </summary>
		/// <param name="textRanges">A <see cref="String"/> representing the cut text ranges.</param>
		/// <param name="lineRange">The <see cref="TextPositionRange"/> of the primary line range.</param>
		/// <param name="overflowTextRanges">A <see cref="List&lt;TextRange&gt;"/> with overflow information.</param>
		private static void ConvertStringToTextRanges(String textRanges, out TextPositionRange lineRange, out List<TextRange> overflowTextRanges) {

			// Default results
			lineRange = TextPositionRange.Empty;
			overflowTextRanges = null;
			
			if (textRanges != null) {
				// The first line is the primary range and each further line is one overflow range.
				// For example, "0;0;1;3\n10;15\n20;25" gives primary (0,0)-(1,3) and overflow
				// ranges 10;15 and 20;25.
				String[] lines = textRanges.Split('\n');
				if (lines.Length > 0) {
					lineRange = ConvertStringToTextPositionRange(lines[0]);
					if (lines.Length > 1) {
						// The overflow list stays null for single-line input. Unparsable lines are
						// dropped, so the list can be empty but not null.
						overflowTextRanges = new List<TextRange>(lines.Length - 1);
						for (Int32 index = 1; index < lines.Length; index++) {
							TextRange textRange = ConvertStringToTextRange(lines[index]);
							if (!textRange.IsDeleted)
								overflowTextRanges.Add(textRange);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Gets information about the last cut or copied editor range.
		/// </summary>
		/// <returns>A tuple containing the cut or copied range and overflow text ranges.</returns>
		internal Tuple<TextPositionRange, List<TextRange>> GetCutOrCopyRange() {
			TextPositionRange lineRange;
			List<TextRange> overflowTextRanges;

			// This format name must match the one written in AddCopyData. Missing or non-string
			// data leaves the primary range Empty, so the method returns null.
			ConvertStringToTextRanges(this.GetData("QuaneniaSoftware.SyntaxEditorCopy") as String, out lineRange, out overflowTextRanges);

			// Quit if there is no primary range
			if (lineRange.IsEmpty)
				return null;

			// The second item is null when only a primary range was stored.
			return new Tuple<TextPositionRange, List<TextRange>>(lineRange, overflowTextRanges);
		}

		/// <summary>
		/// Converts a series of text ranges into a string value.
		/// </summary>
		/// <param name="lineRange">The <see cref="TextPositionRange"/> representing the primary line range.</param>
		/// <param name="overflowTextRanges">A collection of <see cref="TextRange"/> objects representing the overflow text ranges.</param>
		private static String ConvertTextRangesToString(TextPositionRange lineRange, IList<TextRange> overflowTextRanges) {
		
			// Empty primary line not allowed
			if (lineRange.IsEmpty)
				return null;
	
			// Build a string value: StartLine; StartColumn; EndLine; EndColumn (\nStartColumn; EndColumn)*
			String result = String.Format("{0};{1};{2};{3}", lineRange.StartPosition.Line, lineRange.StartPosition.Character, lineRange.EndPosition.Line, lineRange.EndPosition.Character);
			if ((overflowTextRanges != null) && (overflowTextRanges.Count > 0)) {
				StringBuilder sb = new StringBuilder(result);
				foreach (TextRange textRange in overflowTextRanges) {
					// A deleted range converts to null, and appending null adds nothing. The
					// result is an empty line, which the reader parses as Deleted and skips.
					String text = ConvertTextRangeToString(textRange);
					sb.Append('\n').Append(text);
				}
				result = sb.ToString();
			}
			return result;
		}
	
		/// <summary>
		/// Converts a text range into a string value.
		/// </summary>
		/// <param name="textRange">The <see cref="TextRange"/> to convert.</param>
		private static String ConvertTextRangeToString(TextRange textRange) {
			if (textRange.IsDeleted)
				return null;

			// For example, a range from offset 10 to 15 is written as "10;15".
			return String.Format("{0};{1}", textRange.FirstOffset, textRange.EndOffset);
		}

		/// <summary>
		/// Adds copied data to the data store as data formats and default text.
		/// </summary>
		/// <param name="editorView">The <see cref="IEditorView"/> to add copy data from.</param>
		internal void AddCopyData(IEditorView editorView) {
			// StringFormat receives the view's unique id, not the text. SetText replaces it with
			// the text whenever this format is present.
			this.SetDataInner(DataFormats.StringFormat, editorView.UniqueId.ToString(), false);
			// Records the unique id of the document the data came from.
			this.SetDataInner("SyntaxEditorSource", editorView.SyntaxEditor.Document.UniqueId.ToString(), false);
			// When the selection's position range is empty, the converter returns null and null is
			// what gets stored.
			this.SetDataInner("QuaneniaSoftware.SyntaxEditorCopy", ConvertTextRangesToString(editorView.Selection.PositionRange, editorView.Selection.GetTextRanges()), false);
		}
		
		/// <summary>
		/// Sets the specified data and its associated format into this instance.
		/// </summary>
		/// <param name="format">The format associated with the data.</param>
		/// <param name="data">The data to add.</param>
		public void SetData(String format, Object data) {
			// Public callers always store without auto-conversion.
			this.SetDataInner(format, data, false);
		}

		/// <summary>
		/// Gets the text stored in the data store.
		/// </summary>
		/// <returns>The text stored in the data store.</returns>
		public String GetText() {

			// Get the unicode text
			String result = this.GetData(DataFormats.UnicodeText) as String;
			
			// If no unicode text, attempt Ansi text
			if (String.IsNullOrEmpty(result))
				result = this.GetData(DataFormats.Text) as String;

			// Another attempt
			if (String.IsNullOrEmpty(result))
				result = this.GetData(DataFormats.StringFormat) as String;
			
			// Tries Unicode, then ANSI text, then the System.String format. An empty string counts
			// as missing, and null is returned if all three fail.
			return result;
		}
		
		/// <summary>
		/// Sets the specified text in the data store.
		/// </summary>
		/// <param name="text">The text to put in the data store.</param>
		/// <param name="textKind">The kind of text pasted (<see cref="DataStoreTextKind"/>, Block or FullLine).</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void SetText(String text, DataStoreTextKind textKind) {
			// Every failure in this method is swallowed, so a partial update can remain.
			try {
				
				// Fill the text formats
				this.SetDataInner(DataFormats.UnicodeText, text, true);
				// Both plain formats are always written. The System.String write below uses
				// typeof(String).FullName, the same name as DataFormats.StringFormat.
				this.SetDataInner(DataFormats.Text, text, true);

				// Update the string format if present, because callers may interrogate GetDataPresent for it
				if (this.GetDataPresent(DataFormats.StringFormat))
					this.SetDataInner(typeof(String).FullName, text, false);

				// Update rich formats that are present
				if (this.GetDataPresent(DataFormats.Html))
					this.SetDataInner(DataFormats.Html, ClipboardHtmlTextExporter.FormatClipboardHtmlFragment(HtmlContentProvider.GetEscapedText(text, false)), false);
				// HTML and RTF are regenerated from the plain text only when they are already
				// present; neither is added otherwise.
				if (this.GetDataPresent(DataFormats.Rtf))
					this.SetDataInner(DataFormats.Rtf, RtfHelper.ConvertTextToRtf(text), false);

				// Set the text kind
				if (textKind == DataStoreTextKind.Block)
					this.SetDataInner("Block", true, false);
				else if (textKind == DataStoreTextKind.FullLine)
					this.SetDataInner("Full_Line", true, false);
			}
			catch { }
		}
		
		/// <summary>
		/// Gets the kind of text pasted (Block or FullLine).
		/// </summary>
		/// <returns>A <see cref="DataStoreTextKind"/>.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public DataStoreTextKind TextKind { get {
			try {
				// Only the presence of each marker is read, not its value. Block is checked first,
				// so it wins if both markers exist.
				if (this.GetDataPresent("Block"))
					return DataStoreTextKind.Block;
				if (this.GetDataPresent("Full_Line"))
					return DataStoreTextKind.FullLine;
			}
			catch { }
			// Default is returned when neither marker is present or when the check fails.
			return DataStoreTextKind.Default;
		} }

	}
}
