namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

/// <summary>
/// Represents an object to store data within the <b>SyntaxEditor</b>.
/// </summary>
internal abstract class DataStore : IDataStore
{
	/// <summary>
	/// These custom format names are the contract between copy and paste. Renaming one breaks
	/// pasting data written under the old name.
	/// </summary>
	private const string SelectionInfoFormat = "SyntaxEditorSelectionInfo";
	private const string ViewIdFormat = "SyntaxEditorViewId";
	private const string DocumentIdFormat = "SyntaxEditorDocumentId";
	private const string BlockModeFormat = "SyntaxEditorBlockMode";
	private const string FullLineFormat = "SyntaxEditorFullLine";

	/// <summary>
	/// Sets the specified data type to the data store using the specified format.
	/// </summary>
	/// <param name="format">The format to apply the data in.</param>
	/// <param name="data">The data to store.</param>
	/// <param name="autoConvert">A value indicating whether the data should be converted to the specified format when it's retrieved.</param>
	protected abstract void SetData(
		string format,
		object data,
		bool autoConvert);

	/// <summary>
	/// Gets stored data in the specified data format.
	/// </summary>
	/// <param name="format">The format of the data to return.</param>
	/// <returns>Stored data in the specified data format, or <see langword="null"/> if it couldn't be retrieved.</returns>
	public abstract object? GetData(string format);

	/// <summary>
	/// Determines whether the clipboard contains data in the specified data format.
	/// </summary>
	/// <param name="format">The format to check for.</param>
	/// <returns><see langword="true"/> if the clipboard contains data with the format specified by <paramref name="format"/>; otherwise, <see langword="false"/>.</returns>
	public abstract bool GetDataPresent(string format);

	/// <summary>
	/// Returns the underlying <see cref="IDataObject"/>.
	/// </summary>
	/// <returns>The underlying <see cref="IDataObject"/>.</returns>
	public abstract IDataObject ToDataObject();

	/// <summary>
	/// Stores the specified text ranges in the rich text formats that the editor allows.
	/// </summary>
	/// <param name="editor">The editor whose settings and highlighting styles are used.</param>
	/// <param name="snapshot">The snapshot holding the text.</param>
	/// <param name="textRanges">The text ranges to export.</param>
	internal void exportText(
		SyntaxEditor editor,
		ITextSnapshot snapshot,
		IList<TextRange> textRanges)
	{
		if (editor == null)
		{
			throw new ArgumentNullException(nameof(editor));
		}

		if (snapshot == null)
		{
			throw new ArgumentNullException(nameof(snapshot));
		}

		if (textRanges == null)
		{
			throw new ArgumentNullException(nameof(textRanges));
		}

		// With no ranges, nothing is exported and no rich formats are added.
		if (textRanges.Count > 0)
		{
			var factory = new TextExporterFactory(editor.HighlightingStyleRegistry);
			var exporters = new List<ITextExporter>();

			if (editor.CanCutCopyDragWithHtml)
			{
				exporters.Add(factory.CreateHtmlClipboard());
			}

			if (editor.CanCutCopyDragWithRtf)
			{
				exporters.Add(factory.CreateRtf());
			}

			if (exporters.Count > 0)
			{
				foreach (var exporter in exporters)
				{
					// An exporter with no data format name could not be stored under a key, so it
					// is skipped, as is a null export.
					if ((exporter != null) && !string.IsNullOrEmpty(exporter.DataFormat))
					{
						var exportedText = exporter.Export(snapshot, textRanges);
						if (exportedText != null)
						{
							// autoConvert is true so readers that ask for a compatible format can
							// still get the HTML or RTF.
							this.SetData(exporter.DataFormat, exportedText, true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Gets information about the selection.
	/// </summary>
	internal Tuple<TextPositionRange, List<TextRange>>? getSelectionInfo()
	{
		getSelectionInfoFromString(this.GetData(SelectionInfoFormat) as string, out var positionRange, out var textRanges);
		// An empty position range means the selection info was missing or unreadable. The ranges
		// are dropped with it, so callers see either both or null.
		return positionRange.IsEmpty ?
			null :
			new Tuple<TextPositionRange, List<TextRange>>(positionRange, textRanges!);
	}

	/// <summary>
	/// Adds data in the specified data format to the clipboard.
	/// </summary>
	/// <param name="format">The format of the specified data.</param>
	/// <param name="data">The data to add to the clipboard.</param>
	public void SetData(
		string format,
		object data)
	{
		this.SetData(format, data, false);
	}

	/// <summary>
	/// Returns the plain text that's currently stored in the data store.
	/// </summary>
	/// <returns>A string of text or <see langword="null"/>.</returns>
	public string? GetText()
	{
		// Try unicode text
		var result = this.GetData(DataFormats.UnicodeText) as string;

		// An empty string counts as missing, so a blank UnicodeText entry falls through to the
		// next format.
		if (string.IsNullOrEmpty(result))
		{
			// Try standard text
			result = this.GetData(DataFormats.Text) as string;
		}

		if (string.IsNullOrEmpty(result))
		{
			// Try compatibility for VB6
			result = this.GetData(DataFormats.StringFormat) as string;
		}

		return result;
	}

	/// <summary>
	/// Constructs a <see cref="TextPositionRange"/> instance from the specified string.
	/// </summary>
	/// <param name="value">The string value to convert.</param>
	/// <returns>A <see cref="TextPositionRange"/>.</returns>
	private static TextPositionRange textPositionRangeFromString(string? value)
	{
		if (!string.IsNullOrWhiteSpace(value))
		{
			var parts = value.Split(';');
			// Exactly four fields are expected: start line;start character;end line;end character.
			// For example "3;0;5;12". Anything else, including one bad number, gives Empty.
			if (parts.Length == 4)
			{
				if (int.TryParse(parts[0], out var startLine))
				{
					if (int.TryParse(parts[1], out var startCharacter))
					{
						if (int.TryParse(parts[2], out var endLine))
						{
							if (int.TryParse(parts[3], out var endCharacter))
							{
								return new TextPositionRange(
									startLine,
									startCharacter,
									endLine,
									endCharacter);
							}
						}
					}
				}
			}
		}

		return TextPositionRange.Empty;
	}

	/// <summary>
	/// Constructs a <see cref="TextRange"/> instance from the specified string.
	/// </summary>
	/// <param name="value">The string value to convert.</param>
	/// <returns>A <see cref="TextRange"/>.</returns>
	private static TextRange textRangeFromString(string? value)
	{
		if (!string.IsNullOrWhiteSpace(value))
		{
			var parts = value.Split(';');
			// The expected form is "first;end", for example "10;25". Bad input maps to Deleted,
			// which the caller filters out.
			if (parts.Length == 2)
			{
				if (int.TryParse(parts[0], out var firstOffset))
				{
					if (int.TryParse(parts[1], out var endOffset))
					{
						return new TextRange(firstOffset, endOffset);
					}
				}
			}
		}

		return TextRange.Deleted;
	}

	/// <summary>
	/// Populates information about the selection from the specified string.
	/// </summary>
	/// <param name="value">The string value to convert.</param>
	/// <param name="positionRange">The <see cref="TextPositionRange"/> to populate.</param>
	/// <param name="textRanges">The <see cref="List&lt;TextRange&gt;"/> to populate.</param>
	private static void getSelectionInfoFromString(
		string? value,
		out TextPositionRange positionRange,
		out List<TextRange>? textRanges)
	{
		positionRange = TextPositionRange.Empty;
		textRanges = null;

		if (value != null)
		{
			// The first line holds the position range, and each further line holds one text range.
			// "3;0;5;12\n10;25\n40;55" gives one position range and two ranges.
			var parts = value.Split('\n');
			positionRange = textPositionRangeFromString(parts[0]);
			if (parts.Length > 1)
			{
				// When only the first line is present, textRanges stays null instead of becoming
				// an empty list.
				textRanges = new List<TextRange>(parts.Length - 1);
				for (var index = 1; index < parts.Length; index++)
				{
					var textRange = textRangeFromString(parts[index]);
					if (!textRange.IsDeleted)
					{
						textRanges.Add(textRange);
					}
				}
			}
		}
	}

	/// <summary>
	/// Constructs a string representation of the specified information about the selection.
	/// </summary>
	/// <param name="positionRange">The <see cref="TextPositionRange"/> to convert.</param>
	/// <param name="textRanges">The <see cref="IList&lt;TextRange&gt;"/> to convert.</param>
	/// <returns>A string value, or <see langword="null"/> if no conversion can be completed.</returns>
	private static string? getSelectionInfoAsString(
		TextPositionRange positionRange,
		IList<TextRange>? textRanges)
	{
		if (positionRange.IsEmpty)
		{
			return null;
		}

		// The layout must match what textPositionRangeFromString parses: semicolon fields, newline
		// separated.
		var result = $"{positionRange.StartPosition.Line};{positionRange.StartPosition.Character};{positionRange.EndPosition.Line};{positionRange.EndPosition.Character}";
		if ((textRanges != null) && (textRanges.Count > 0))
		{
			var builder = new System.Text.StringBuilder(result);
			foreach (var item in textRanges)
			{
				// A deleted range becomes null and appends as an empty line. The reader drops it,
				// so the counts on both sides may differ.
				var item2 = getTextRangeAsString(item);
				builder.Append('\n').Append(item2);
			}

			result = builder.ToString();
		}

		return result;
	}

	/// <summary>
	/// Constructs a string representation of the specified text range.
	/// </summary>
	/// <param name="textRange">The <see cref="TextRange"/> to convert.</param>
	/// <returns>A string value, or <see langword="null"/> if no conversion can be completed.</returns>
	private static string? getTextRangeAsString(TextRange textRange)
	{
		return textRange.IsDeleted ?
			null :
			$"{textRange.FirstOffset};{textRange.EndOffset}";
	}

	/// <summary>
	/// Stores information about the selection.
	/// </summary>
	/// <param name="view">The view to get selection information from.</param>
	internal void setSelectionInfo(IEditorView view)
	{
		// The view and document ids let a paste tell whether the data came from this same view or
		// document.
		this.SetData(
			ViewIdFormat,
			view.UniqueId.ToString(),
			false);

		this.SetData(
			DocumentIdFormat,
			((IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString(),
			false);

		this.SetData(
			SelectionInfoFormat,
			getSelectionInfoAsString(
				view.Selection.PositionRange,
				view.Selection.GetTextRanges())!,
			false);
	}

	/// <summary>
	/// Sets text in a format appropriate for the editor to use.
	/// </summary>
	/// <param name="text">The text to apply.</param>
	/// <param name="textKind">The kind of text.</param>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.Design",
		"CA1031:DoNotCatchGeneralExceptionTypes")]
#pragma warning disable CA1061
	public void SetText(
		string? text,
		DataStoreTextKind textKind)
	{
		try
		{
			// Set the standard format
			this.SetData(DataFormats.UnicodeText, text!, true);
			this.SetData(DataFormats.Text, text!, true);

			// StringFormat, HTML and RTF are only rewritten when already present. The plain text
			// then replaces any richer content, so all formats stay consistent.
			if (this.GetDataPresent(DataFormats.StringFormat))
			{
				this.SetData(typeof(string).FullName!, text!, false);
			}

			// If the HTML text exists, then set it
			if (this.GetDataPresent(DataFormats.Html))
			{
				var htmlCode = HtmlContentProvider.GetHtmlCodeFromText(text!, false);
				var html = HtmlClipboardFormat.GetHtmlDataStringFromHtmlCode(htmlCode);
				this.SetData(DataFormats.Html, html!, false);
			}

			// If the RTF text exists, then set it
			if (this.GetDataPresent(DataFormats.Rtf))
			{
				this.SetData(DataFormats.Rtf, RtfConverter.ConvertToRtf(text!)!, false);
			}

			// Only Block or FullLine write a marker. Default writes none, so TextKind reports
			// Default when neither marker is present.
			if (textKind == DataStoreTextKind.Block)
			{
				this.SetData(BlockModeFormat, true, false);
			}
			else if (textKind == DataStoreTextKind.FullLine)
			{
				this.SetData(FullLineFormat, true, false);
			}
		}
		catch
		{
			// We don't expect errors necessarily, but just in case they happen, we don't want anything to blow up
		}
	}
#pragma warning restore CA1061

	/// <summary>
	/// Gets a value indicating the <see cref="DataStoreTextKind"/> representing the text that's in the clipboard.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.Design",
		"CA1031:DoNotCatchGeneralExceptionTypes")]
	public DataStoreTextKind TextKind
	{
		get
		{
			try
			{
				// Block is checked first, so if both markers are present the data counts as Block.
				if (this.GetDataPresent(BlockModeFormat))
				{
					return DataStoreTextKind.Block;
				}
				else if (this.GetDataPresent(FullLineFormat))
				{
					return DataStoreTextKind.FullLine;
				}
			}
			catch {}

			return DataStoreTextKind.Default;
		}
	}
}
