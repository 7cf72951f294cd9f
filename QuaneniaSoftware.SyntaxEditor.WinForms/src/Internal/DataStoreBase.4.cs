/*
 * Builds clipboard and drag/drop payloads on top of a few abstract storage primitives that derived
 * stores implement. Plain text is written under several text formats, and an optional marker
 * records whether it is a block or full-line copy. Styled HTML and RTF exports come from the
 * editor's highlighting styles, each exporter filling its own format. The editor view's identity
 * and selection are encoded as a newline-separated string that GetTextPositionRanges later parses
 * back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Provides the base implementation of a data store used for clipboard and drag/drop operations.
	/// </summary>
	internal abstract class DataStoreBase : IDataStore {

		/// <summary>
		/// Single write path for every setter here; callers pass true to overwrite text and
		/// exported formats, and false for view metadata, markers and optional formats.
		/// </summary>
		protected abstract void SetDataCore(string format, object data, bool replace);


		public abstract object GetData(string format);

		public abstract bool GetDataPresent(string format);

		public abstract IDataObject ToDataObject();

		/// <summary>
		/// Does nothing when there are no ranges or neither HTML nor RTF export is enabled on the
		/// editor; otherwise HTML is written before RTF.
		/// </summary>
		internal void SetExportedData(SyntaxEditor editor, Text.ITextSnapshot snapshot, IList<Text.TextRange> textRanges) {

			if (editor == null) {
				throw new ArgumentNullException(nameof(editor));
			}
			if (snapshot == null) {
				throw new ArgumentNullException(nameof(snapshot));
			}
			if (textRanges == null) {
				throw new ArgumentNullException(nameof(textRanges));
			}

			if (textRanges.Count > 0) {

				var factory = new TextExporterFactory(editor.HighlightingStyleRegistry);
				var exporters = new List<ITextExporter>();

				if (editor.CanCutCopyDragWithHtml) {
					exporters.Add(factory.CreateHtmlClipboard());
				}

				if (editor.CanCutCopyDragWithRtf) {
					exporters.Add(factory.CreateRtf());
				}

				if (exporters.Count > 0) {
					foreach (var textExporter in exporters) {
						// An exporter that is null or reports no data format is skipped, as is any
						// export that returns null.
						if (textExporter != null && !string.IsNullOrEmpty(textExporter.DataFormat)) {
							var exportedText = textExporter.Export(snapshot, textRanges);
							if (exportedText != null) {
								SetDataCore(textExporter.DataFormat, exportedText, true);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Expects exactly four semicolon-separated integers (start line, start character, end
		/// line, end character), e.g. "2;4;3;0"; any other shape yields Empty.
		/// </summary>
		private static Text.TextPositionRange ParsePositionRange(string selectionRange) {
			if (!string.IsNullOrWhiteSpace(selectionRange)) {
				var parts = selectionRange.Split(';');
				Text.TextPositionRange r;
				if (parts.Length == 4 && int.TryParse(parts[0], out var startLine) &&
					int.TryParse(parts[1], out var startCharacter) && int.TryParse(parts[2], out var endLine) &&
					int.TryParse(parts[3], out var endCharacter)) {
					r = new Text.TextPositionRange(
						startLine,
						startCharacter,
						endLine,
						endCharacter
					);
					return r;
				}
			}
			return Text.TextPositionRange.Empty;
		}

		/// <summary>
		/// Expects "first;end" offsets such as "10;25"; anything else, including an empty line,
		/// yields Deleted so the caller can drop it.
		/// </summary>
		private static Text.TextRange ParseTextRange(string r) {
			if (!string.IsNullOrWhiteSpace(r)) {
				var parts = r.Split(';');
				Text.TextRange tRange;
				if (parts.Length == 2 && int.TryParse(parts[0], out var firstOffset) &&
					int.TryParse(parts[1], out var endOffset)) {
					tRange = new Text.TextRange(
						firstOffset,
						endOffset
					);
					return tRange;
				}
			}
			return Text.TextRange.Deleted;
		}

		private static void ParseTextPositionRangesData(string text, out Text.TextPositionRange positionRange, out List<Text.TextRange> textRanges) {

			positionRange = Text.TextPositionRange.Empty;
			textRanges = null;

			if (text != null) {
				// Split always returns at least one element, so parts[0] exists even for an empty
				// string; textRanges stays null when there is only the first line.
				var parts = text.Split('\n');

				// Parse position range
				positionRange = ParsePositionRange(parts[0]);
				if (parts.Length > 1) {
					textRanges = new List<Text.TextRange>(parts.Length - 1);
					for (var i = 1; i < parts.Length; i++) {
						var textRange = ParseTextRange(parts[i]);
						if (!textRange.IsDeleted) {
							textRanges.Add(textRange);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the data is missing or its first line does not parse; otherwise the
		/// tuple's range list may still be null.
		/// </summary>
		internal Tuple<Text.TextPositionRange, List<Text.TextRange>> GetTextPositionRanges() {

			// Read text data
			ParseTextPositionRangesData(GetData("QuaneniaTextPositionRangesData") as string, out var positionRange, out var textRanges);

			// Validate
			if (positionRange.IsEmpty) {
				return null;
			}
			return new Tuple<Text.TextPositionRange, List<Text.TextRange>>(positionRange, textRanges);
		}

		private static string FormatTextPositionRanges(Text.TextPositionRange positionRange, IList<Text.TextRange> textRanges) {

			if (positionRange.IsEmpty) {
				return null;
			}

			var result = $@"{positionRange.StartPosition.Line};{positionRange.StartPosition.Character};{positionRange.EndPosition.Line};{positionRange.EndPosition.Character}";

			if (textRanges == null || textRanges.Count == 0) {
				return result;
			}

			var textData = new System.Text.StringBuilder(result);
			foreach (var tRange in textRanges) {
				// A deleted range formats to null, which appends nothing and leaves an empty line
				// that ParseTextRange later turns into Deleted, so it is skipped on the way back.
				var part = FormatTextRange(tRange);
				textData.Append('\n').Append(part);
			}
			return textData.ToString();
		}

		private static string FormatTextRange(Text.TextRange tRange) {
			if (tRange.IsDeleted) {
				return null;
			}
			return $@"{tRange.FirstOffset};{tRange.EndOffset}";
		}

		/// <summary>
		/// Records the view's id, its document's id and its selection, so GetTextPositionRanges can
		/// later recover the selection.
		/// </summary>
		internal void SetEditorViewData(IEditorView view) {

			// QuaneniaTabLocationIDData
			SetDataCore("QuaneniaTabLocationIDData", view.UniqueId.ToString(), false);

			// QuaneniaLinkedTargetIDData
			SetDataCore("QuaneniaLinkedTargetIDData", ((IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString(), false);

			// QuaneniaTextPositionRangesData
			var textData = FormatTextPositionRanges(view.Selection.PositionRange, view.Selection.GetTextRanges());
			SetDataCore("QuaneniaTextPositionRangesData", textData, false);
		}

		public void SetData(string format, object data) {

			SetDataCore(format, data, false);
		}

		/// <summary>
		/// Tries Unicode text, then ANSI text, then the string format; an empty string counts as
		/// missing and moves on to the next format.
		/// </summary>
		public string GetText() {

			string result = GetData(DataFormats.UnicodeText) as string; // Prefer format that supports Unicode
			if (string.IsNullOrEmpty(result)) {
				result = GetData(DataFormats.Text) as string; // Or at least ANSI
				if (string.IsNullOrEmpty(result)) {
					result = GetData(DataFormats.StringFormat) as string; // Or even look for a String
				}
			}

			return result;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void SetText(string value, DataStoreTextKind kind) {

			// An exception at any step ends the remaining steps and is discarded, so formats
			// already written stay in place.
			try {

				SetDataCore(DataFormats.UnicodeText, value, true);

				SetDataCore(DataFormats.Text, value, true); // All applications are ANSI by default, so always set this format

				// Set String format optionally
				if (GetDataPresent(DataFormats.StringFormat)) {
					SetDataCore(typeof(string).FullName, value, false);
				}

				// Set HTML format optionally
				if (GetDataPresent(DataFormats.Html)) {
					string htmlContent = HtmlContentProvider.aHB(value, false);
					SetDataCore(DataFormats.Html, VS.V3a(htmlContent), false);
				}

				// Set RTF format optionally
				if (GetDataPresent(DataFormats.Rtf)) {
					SetDataCore(DataFormats.Rtf, Internal.Oh.G34(value), false);
				}

				// Set data kind
				switch (kind) {
					case DataStoreTextKind.Block:
						SetDataCore("QuaneniaBlock", true, false);
						break;
					case DataStoreTextKind.FullLine:
						SetDataCore("QuaneniaFullLine", true, false);
						break;
				}
			} catch {
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public DataStoreTextKind TextKind {
			get {
				try {

					// Determine if it's a special paste
					if (GetDataPresent("QuaneniaBlock")) {
						return DataStoreTextKind.Block;
					}
					else if (GetDataPresent("QuaneniaFullLine")) {
						return DataStoreTextKind.FullLine;
					}
				} catch {
				}

				// Default to default
				return DataStoreTextKind.Default;
			}
		}
	}
}
