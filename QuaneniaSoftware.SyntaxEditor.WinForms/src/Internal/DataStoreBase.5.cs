using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 1591

#nullable enable

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// A store for commonly exchanged data between syntax editors.
	/// </summary>
	internal abstract class DataStoreBase : IDataStore {
		
		/// <summary>
		/// This field is shared by all editors in the process. HasNoInstance and GetInstance only
		/// read it.
		/// </summary>
		internal static DataStoreBase?	Instance;

		/// <summary>
		/// Sets a single piece of data in its native format.
		/// </summary>
		/// <param name="dataFormat">The format in which to store the data.</param>
		/// <param name="value">The data to store.</param>
		/// <param name="autoConvert">
		/// If <c>true</c>, the data will be automatically converted to other standard formats; otherwise, <c>false</c>.
		/// </param>
		protected abstract void SetDataCore(string? dataFormat, Object? value, Boolean autoConvert);

		/// <summary>
		/// Retrieves data in the specified native format.
		/// </summary>
		/// <param name="dataFormat">The format of the data to retrieve.</param>
		/// <returns>The requested data; otherwise, <see langword="null"/> if the format cannot be retrieved.</returns>
		public abstract Object? GetData(string? dataFormat);
		
		/// <summary>
		/// Returns a value indicating whether the specified data format is present in the data store.
		/// </summary>
		/// <param name="dataFormat">The data format to check.</param>
		/// <returns><c>true</c> if the specified data format is present; otherwise, <c>false</c>.</returns>
		public abstract bool GetDataPresent(string? dataFormat);

		/// <summary>
		/// Converts the store to a <see cref="IDataObject"/> instance.
		/// </summary>
		/// <returns>The <see cref="IDataObject"/> instance.</returns>
		public abstract IDataObject ToDataObject();

		internal void ExportFormattedText(SyntaxEditor syntaxEditor, ITextSnapshot snapshot, IList<TextRange> textRanges) {
			if (syntaxEditor == null) {
				throw new ArgumentNullException(EncodedStrings.Get(27590));
			}
			if (snapshot == null) {
				throw new ArgumentNullException(EncodedStrings.Get(3710));
			}
			if (textRanges == null) {
				throw new ArgumentNullException(EncodedStrings.Get(3730));
			}
			// An empty range list exports nothing, so no HTML or RTF format is added.
			if (textRanges.Count <= 0) {
				return;
			}
			TextExporterFactory textExporterFactory = new TextExporterFactory(syntaxEditor.HighlightingStyleRegistry);
			List<QuaneniaSoftware.Text.Exporters.ITextExporter?> list = new List<QuaneniaSoftware.Text.Exporters.ITextExporter?>();
			if (syntaxEditor.CanCutCopyDragWithHtml) {
				list.Add(textExporterFactory.CreateHtmlClipboard());
			}
			if (syntaxEditor.CanCutCopyDragWithRtf) {
				list.Add(textExporterFactory.CreateRtf());
			}
			// When the editor allows neither HTML nor RTF, no exporter is created and nothing is
			// written.
			if (list.Count <= 0) {
				return;
			}
			foreach (QuaneniaSoftware.Text.Exporters.ITextExporter? item in list) {
				if (item == null) {
					continue;
				}
				// An exporter without a format name, or one whose Export returns null, is skipped
				// rather than writing an unnamed or null entry.
				if (!string.IsNullOrEmpty(item.DataFormat)) {
					string text = item.Export(snapshot, textRanges);
					if (text != null) {
						SetDataCore(item.DataFormat, text, autoConvert: true);
					}
				}
			}
		}
		
		private static QuaneniaSoftware.Text.TextPositionRange ParsePositionRange(string a) {
			if (!string.IsNullOrWhiteSpace(a)) {
				string[] array = a.Split(new char[1] { ';' });
				// Exactly four semicolon-separated integers are required. Anything else, including
				// extra fields, yields Empty, which GetSelection treats as no selection.
				if (array.Length == 4 && int.TryParse(array[0], out int result) && int.TryParse(array[1], out int result2) && int.TryParse(array[2], out int result3) && int.TryParse(array[3], out int result4)) {
					return new QuaneniaSoftware.Text.TextPositionRange(result, result2, result3, result4);
				}
			}
			return QuaneniaSoftware.Text.TextPositionRange.Empty;
		}
		
		private static TextRange ParseTextRange(string a) {
			if (!string.IsNullOrWhiteSpace(a)) {
				string[] array = a.Split(new char[1] { ';' });
				// Exactly two integers are required. Anything else yields Deleted, which the
				// caller skips.
				if (array.Length == 2 && int.TryParse(array[0], out int result) && int.TryParse(array[1], out int result2)) {
					return new TextRange(result, result2);
				}
			}
			return TextRange.Deleted;
		}
		
		private static void ParseSelection(string? a, out QuaneniaSoftware.Text.TextPositionRange e, out List<TextRange>? f) {
			e = QuaneniaSoftware.Text.TextPositionRange.Empty;
			f = null;
			if (a == null) {
				return;
			}
			// The layout is the position range on the first line and one "first;end" offset pair
			// per following line. For example, "2;0;2;5\n10;15" yields the position range
			// (2,0)-(2,5) plus one text range 10-15.
			string[] array = a.Split(new char[1] { '\n' });
			e = ParsePositionRange(array[0]);
			if (array.Length <= 1) {
				return;
			}
			// The capacity is only an upper bound, because unparsable or deleted lines are
			// skipped.
			f = new List<TextRange>(array.Length - 1);
			for (int i = 1; i < array.Length; i++) {
				TextRange textRange = ParseTextRange(array[i]);
				if (!textRange.IsDeleted) {
					f.Add(textRange);
				}
			}
		}
		
		internal Tuple<QuaneniaSoftware.Text.TextPositionRange, List<TextRange>?>? GetSelection() {
			ParseSelection(GetData(EncodedStrings.Get(32406)) as string, out QuaneniaSoftware.Text.TextPositionRange e, out List<TextRange>? f);
			// An empty position range discards the whole selection, even when text ranges were
			// parsed.
			if (e.IsEmpty) {
				return null;
			}
			return new Tuple<QuaneniaSoftware.Text.TextPositionRange, List<TextRange>?>(e, f);
		}

		private static string? FormatSelection(QuaneniaSoftware.Text.TextPositionRange a, IList<TextRange> e) {
			if (a.IsEmpty) {
				return null;
			}

			string arg = string.Format(EncodedStrings.Get(32464), a.StartPosition.Line, a.StartPosition.Character, a.EndPosition.Line, a.EndPosition.Character); // "{0};{1};{2};{3}"
			// With no text ranges, only the single position-range line is stored.
			if (e == null || e.Count == 0) {
				return arg;
			}

			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(arg);
			foreach (TextRange item in e) {
				string? arg2 = FormatTextRange(item);
				// Appending a null string appends nothing, so a deleted range becomes an empty
				// line. ParseTextRange turns that line into Deleted, and ParseSelection drops it
				// on the way back.
				stringBuilder.Append('\n').Append(arg2);
			}

			return stringBuilder.ToString();
		}

		private static string? FormatTextRange(TextRange a) {
			if (a.IsDeleted) {
				return null;
			}
			// "{0};{1}"

			string text = EncodedStrings.Get(32498);
			int firstOffset = a.FirstOffset;
			int endOffset = a.EndOffset;
			return string.Format(text, firstOffset, endOffset);
		}

		internal void SetSelection(IEditorView view) {
			// The view id, document id and selection are stored as separate formats without
			// auto-conversion, so they stay private to this store and do not spill into other
			// standard formats.
			SetDataCore(EncodedStrings.Get(32516), view.UniqueId.ToString(), autoConvert: false);
			string? value = FormatSelection(view.Selection.PositionRange, view.Selection.GetTextRanges());
			SetDataCore(EncodedStrings.Get(32556), ((QuaneniaSoftware.Text.Parsing.IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString(), autoConvert: false);
			SetDataCore(EncodedStrings.Get(32406), value, autoConvert: false);
		}

		/// <summary>
		/// Sets data in its native format.
		/// </summary>
		/// <param name="dataFormat">The format in which to store the data.</param>
		/// <param name="value">The data to store.</param>
		public void SetData(string? dataFormat, Object? value) {
			SetDataCore(dataFormat, value, autoConvert: false);
		}
		
		/// <summary>
		/// Retrieves text data.
		/// </summary>
		/// <returns>The requested data; otherwise, <see langword="null"/> if the format cannot be retrieved.</returns>
		public string? GetText() {
			// Text is tried in the order UnicodeText, Text, then StringFormat. An empty string
			// counts as missing, so the result is null or empty only when all three are null or
			// empty.
			string? text = GetData(DataFormats.UnicodeText) as string;
			if (string.IsNullOrEmpty(text)) {
				text = (GetData(DataFormats.Text) as string);
			}
			if (string.IsNullOrEmpty(text)) {
				text = (GetData(DataFormats.StringFormat) as string);
			}
			return text;
		}
		
		/// <summary>
		/// Stores text data.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void SetText(string? text, DataStoreTextKind textKind) {
			// Any exception from the underlying store is swallowed, so a partly written set of
			// formats is possible and the caller is not told.
			try {
				SetDataCore(DataFormats.UnicodeText, text, autoConvert: true);
				SetDataCore(DataFormats.Text, text, autoConvert: true);
				// The string, HTML and RTF formats are rewritten only if they are already present.
				// This keeps existing richer formats in step with the new text without adding
				// formats the store did not already hold.
				if (GetDataPresent(DataFormats.StringFormat)) {
					SetDataCore(typeof(string).FullName!, text, autoConvert: false);
				}
				if (GetDataPresent(DataFormats.Html)) {
					string html = HtmlContentProvider.EncodeText(text, false);
					SetDataCore(DataFormats.Html, HtmlClipboard.Wrap(html), autoConvert: false);
				}
				if (GetDataPresent(DataFormats.Rtf)) {
					SetDataCore(DataFormats.Rtf, RtfConverter.FromText(text), autoConvert: false);
				}
				// Only FullLine and Block write a marker. Default writes nothing, and TextKind
				// reports Default when neither marker is present.
				switch (textKind) {
				case DataStoreTextKind.FullLine:
					SetDataCore(EncodedStrings.Get(32642), true, autoConvert: false);
					break;
				case DataStoreTextKind.Block:
					SetDataCore(EncodedStrings.Get(32604), true, autoConvert: false);
					break;
				}
			}
			catch {
			}
		}
		
		/// <summary>
		/// Retrieves the text kind.
		/// </summary>
		/// <returns>The requested data; otherwise, <see cref="F:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind.Default"/> if the format cannot be retrieved.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public DataStoreTextKind TextKind {
			get {
				try {
					// Block is checked before FullLine, so a store carrying both markers reads
					// back as Block. Any failure while probing falls through to Default.
					if (GetDataPresent(EncodedStrings.Get(32604))) {
						return DataStoreTextKind.Block;
					}
					if (GetDataPresent(EncodedStrings.Get(32642))) {
						return DataStoreTextKind.FullLine;
					}
				}
				catch {
				}
				return DataStoreTextKind.Default;
			}
		}

		internal static bool HasNoInstance() {
			return Instance == null;
		}

		internal static DataStoreBase? GetInstance() {
			return Instance;
		}
	}
}
