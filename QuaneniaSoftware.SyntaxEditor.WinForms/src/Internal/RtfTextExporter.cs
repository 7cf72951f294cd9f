/*
 * Turns one or more ranges of a text snapshot into a single RTF string, with the classification
 * tags from the document's token tagger turned into style groups. Export walks each range and
 * writes escaped text, placing the output of AppendStyleChange wherever the resolved highlighting
 * style changes. A color list is shared across those calls, so the color indexes written in the
 * body match the color table that is built afterwards. The font table, color table and body are
 * then joined through a format string, and line endings are adjusted to the LineTerminator
 * setting. FontFamily and FontSizeInPoints are plain settable state that is read only during
 * Export.
 */
#pragma warning disable 1591

namespace QuaneniaSoftware.Internal {

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.Text;
	using System.Windows.Forms;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Exporters;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

	/// <summary>
	/// Exports text in RTF format.
	/// </summary>
	internal class RtfTextExporter : TextExporterBase, IRtfTextExporter {

		/// <summary>
		/// Optional font name. When it is non-empty, its trimmed and escaped form goes into a font
		/// table; when it is non-null, an extra header piece is written.
		/// </summary>
		private string? fontFamily;

		/// <summary>
		/// Size in points. Values above 0.1 are rounded and doubled before being written, so 10.6
		/// becomes 11 and then 22.
		/// </summary>
		private double fontSizeInPoints;

		/// <summary>
		/// Escapes a string one character at a time. Backslash and braces become encoded sequences,
		/// '\n' becomes its own sequence, and characters under 0x80 are copied as they are. Every
		/// other character is written as its decimal code between two encoded strings, so 'é' is
		/// written as prefix, then "233", then suffix.
		/// </summary>
		private static void AppendEscapedText(StringBuilder builder, string text) {
			for (int index = 0; index < text.Length; ++index) {
				char ch = text[index];
				switch (ch) {
					case '\r':
						// Carriage returns are dropped so that a CRLF pair produces only one line
						// break.
						continue;
					case '\n':
						builder.Append(EncodedStrings.Get(4468));
						break;
					case '\\':
						builder.Append(EncodedStrings.Get(4444));
						break;
					case '{':
						builder.Append(EncodedStrings.Get(4452));
						break;
					case '}':
						builder.Append(EncodedStrings.Get(4460));
						break;
					default:
						if (ch < '\x0080') {
							builder.Append(ch);
							break;
						}
						builder.Append(EncodedStrings.Get(4484));
						builder.Append(((int)ch).ToString(CultureInfo.InvariantCulture));
						builder.Append(EncodedStrings.Get(4492));
						break;
				}
			}
		}

		/// <summary>
		/// Emits the change from the previous style to the style resolved for a tag, and returns
		/// the new style so the caller can pass it back as the previous style on its next call. The
		/// two styles are compared by reference, and when they are equal nothing is written, so
		/// neighbouring runs with the same style share one group. A null tag resolves to a null
		/// style, which closes any open group and returns the text to plain.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static IHighlightingStyle AppendStyleChange(StringBuilder builder, IHighlightingStyleRegistry registry, IHighlightingStyle previousHighlightingStyle, IClassificationTag tag, List<Color> colors) {
			IClassificationType classificationType = tag?.ClassificationType;
			IHighlightingStyle highlightingStyle = ((classificationType != null) ? registry.GetHighlightingStyle(tag, classificationType) : null);

			if (previousHighlightingStyle != highlightingStyle) {
				IHighlightingStyle previousStyle = previousHighlightingStyle;
				// Styles with default formatting are never opened, so there is nothing to close
				// for them.
				if ((previousStyle != null) && !previousStyle.HasDefaultFormatting) {
					// Close tag
					if (previousStyle.Background.HasValue && (previousStyle.Background.Value.A > 0))
						builder.Append(EncodedStrings.Get(4498));
					if (previousStyle.Bold == true)
						builder.Append(EncodedStrings.Get(4546));
					if (previousStyle.Italic == true)
						builder.Append(EncodedStrings.Get(4556));
					if (previousStyle.UnderlineKind != LineKind.None)
						builder.Append(EncodedStrings.Get(4566));
					builder.Append(EncodedStrings.Get(4578));
					builder.Append(EncodedStrings.Get(4492));
				}
				if ((highlightingStyle != null) && !highlightingStyle.HasDefaultFormatting) {
					// Write foreground color escape sequence
					Color foreColor = highlightingStyle.Foreground.HasValue && (highlightingStyle.Foreground.Value.A > 0) ? highlightingStyle.Foreground.Value : Color.Black;
					// IndexOf returns -1 for a missing color, so adding 1 gives 0 as the not-found
					// marker and otherwise a 1-based index. For example, with the list [black,
					// blue], red is not found, gets appended, and receives index 3.
					int foreColorIndex = colors.IndexOf(foreColor) + 1;
					if (foreColorIndex == 0) {
						colors.Add(foreColor);
						foreColorIndex = colors.Count;
					}
					builder.Append(EncodedStrings.Get(4590) + foreColorIndex.ToString());

					// Write background color escape sequence
					if (highlightingStyle.Background.HasValue && (highlightingStyle.Background.Value.A > 0)) {
						Color backColor = highlightingStyle.Background.Value;
						int backColorIndex = colors.IndexOf(backColor) + 1;
						if (backColorIndex == 0) {
							colors.Add(backColor);
							backColorIndex = colors.Count;
						}
						// The same background index is written twice, each time after a different
						// encoded prefix.
						builder.Append(EncodedStrings.Get(4600) + backColorIndex.ToString() + EncodedStrings.Get(4638) + backColorIndex.ToString());
					}

					// Write other escape sequences
					if (highlightingStyle.Bold == true)
						builder.Append(EncodedStrings.Get(4648));
					if (highlightingStyle.Italic == true)
						builder.Append(EncodedStrings.Get(4656));
					if (highlightingStyle.UnderlineKind != LineKind.None)
						builder.Append(EncodedStrings.Get(4664));
					builder.Append(EncodedStrings.Get(4492));
				}
			}
			return highlightingStyle;
		}

		/// <summary>
		/// Applies the same escaping to a single string for callers outside this class.
		/// </summary>
		internal static string EscapeText(string text) {
			StringBuilder builder = new StringBuilder();
			AppendEscapedText(builder, text);
			return builder.ToString();
		}

		/// <summary>
		/// Specifies the <see cref="DataFormats.Format"/> value associated with this exporter.
		/// </summary>
		public override string DataFormat {
			get {
				return DataFormats.Rtf;
			}
		}

		/// <summary>
		/// Exports the text in the specified range as a string.
		/// </summary>
		/// <param name="snapshot">
		/// The <see cref="ITextSnapshot"/> containing the text that will be exported.
		/// </param>
		/// <param name="ranges">
		/// A <see cref="TextRange"/> collection indicating the ranges to copy.  In the case that
		/// multiple ranges are specified, the ranges are output sequentially with a newline between
		/// each.
		/// </param>
		/// <returns>
		/// A string that contains the exported text.
		/// </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		public override string? Export(ITextSnapshot snapshot, ICollection<TextRange> ranges) {
			// Null arguments throw, and an empty collection of ranges returns null instead of an
			// empty document.
			if (snapshot == null)
				throw new ArgumentNullException(EncodedStrings.Get(3900));
			if (ranges == null)
				throw new ArgumentNullException(EncodedStrings.Get(3920));
			if (ranges.Count == 0)
				return null;

			// Falls back to the ambient registry when no registry is set on this exporter.
			var registry = this.HighlightingStyleRegistry ?? AmbientHighlightingStyleRegistry.Instance;

			StringBuilder bodyBuilder = new StringBuilder();
			var plainTextHighlightingStyle = registry[DisplayItemClassificationTypes.PlainText];

			List<Color> colors = new List<Color>();
			// The list is seeded with the plain-text foreground, or black, so that this color is
			// table entry 1.
			colors.Add(plainTextHighlightingStyle?.Foreground ?? Color.Black);

			// Tags are used only when the snapshot's document is an ICodeDocument whose properties
			// hold a token tagger that is also a classification tagger; otherwise each range is
			// exported unstyled.
			ICodeDocument? document = snapshot.Document as ICodeDocument;
			ITagger<QuaneniaSoftware.Text.Tagging.ITokenTag>? tokenTagger = null;
			document?.Properties.TryGetValue(typeof(ITagger<QuaneniaSoftware.Text.Tagging.ITokenTag>), out tokenTagger);
			ITagger<IClassificationTag>? tagger = tokenTagger as ITagger<IClassificationTag>;

			foreach (TextRange textRange in ranges) {
				var normalizedTextRange = textRange.NormalizedTextRange;
				// The separator goes between ranges and is decided by the body length, so a
				// leading range that produced no text adds no separator.
				if (bodyBuilder.Length > 0)
					AppendEscapedText(bodyBuilder, EncodedStrings.Get(3944));

				IEnumerable<TagSnapshotRange<IClassificationTag>>? tags = null;
				if (tagger != null)
					tags = tagger.GetTags(new NormalizedTextSnapshotRangeCollection(new[] { new TextSnapshotRange(snapshot, normalizedTextRange) }), null);
				if (tags != null) {
					// Tracks the end of the text already written for this range.
					int lastPosition = normalizedTextRange.StartOffset;
					IHighlightingStyle ? lastHighlightingStyle = null;
					foreach (var tr in tags) {
						// Tags lying entirely outside the range are skipped.
						if ((tr.SnapshotRange.EndOffset <= normalizedTextRange.StartOffset) || (tr.SnapshotRange.StartOffset >= normalizedTextRange.EndOffset))
							continue;

						// Any gap before the tag is written in the plain style.
						if (lastPosition < tr.SnapshotRange.StartOffset) {
							lastHighlightingStyle = AppendStyleChange(bodyBuilder, registry, lastHighlightingStyle, null, colors);
							AppendEscapedText(bodyBuilder, snapshot.GetSubstring(new TextRange(lastPosition, tr.SnapshotRange.StartOffset), LineTerminator.Newline));
							lastPosition = tr.SnapshotRange.StartOffset;
						}

						lastHighlightingStyle = AppendStyleChange(bodyBuilder, registry, lastHighlightingStyle, tr.Tag, colors);

						// The tag's text is clipped to the range end. For a range 0..10 and a tag
						// 8..14 with lastPosition 8, only 8..10 is written.
						AppendEscapedText(bodyBuilder, snapshot.GetSubstring(new TextRange(lastPosition, Math.Min(tr.SnapshotRange.EndOffset, normalizedTextRange.EndOffset)), LineTerminator.Newline));
						// Set to the tag's unclipped end, which is 14 in the example above, so the
						// trailing check below fails once a tag runs past the range.
						lastPosition = tr.SnapshotRange.EndOffset;
					}

					// Closes the last open style before any trailing text is written.
					lastHighlightingStyle = AppendStyleChange(bodyBuilder, registry, lastHighlightingStyle, null, colors);

					// Any remaining text after the last tag, up to LastOffset, is written
					// unstyled.
					if (lastPosition < normalizedTextRange.LastOffset)
						AppendEscapedText(bodyBuilder, snapshot.GetSubstring(new TextRange(lastPosition, normalizedTextRange.LastOffset), LineTerminator.Newline));
				} else
					AppendEscapedText(bodyBuilder, snapshot.GetSubstring(normalizedTextRange, LineTerminator.Newline));
			}

			// The font table is written only when FontFamily is non-empty.
			StringBuilder fontTableBuilder = new StringBuilder();
			if (!string.IsNullOrEmpty(FontFamily)) {
				fontTableBuilder.Append(EncodedStrings.Get(4674));
				AppendEscapedText(fontTableBuilder, FontFamily.Trim());
				fontTableBuilder.Append(EncodedStrings.Get(4706));
			}

			// One entry is written per collected color, in list order, as invariant R, G and B
			// values; building the table after the body keeps it in step with the indexes the body
			// used.
			StringBuilder colorTableBuilder = new StringBuilder();
			colorTableBuilder.Append(EncodedStrings.Get(4716));
			foreach (var color in colors)
				colorTableBuilder.AppendFormat(CultureInfo.InvariantCulture, EncodedStrings.Get(4742), color.R, color.G, color.B);
			colorTableBuilder.Append(EncodedStrings.Get(4796));

			// Joins a header piece, the font table, the color table, a font selection piece when
			// FontFamily is non-null, the doubled size piece, the body and a closing piece.
			string result = string.Format(CultureInfo.InvariantCulture, EncodedStrings.Get(4802), EncodedStrings.Get(4870), fontTableBuilder, colorTableBuilder, (FontFamily != null ? EncodedStrings.Get(4894) : string.Empty), ((FontSizeInPoints > 0.1) ? EncodedStrings.Get(4904) + (Math.Round(FontSizeInPoints) * 2).ToString() : string.Empty), bodyBuilder, EncodedStrings.Get(4796));

			// While the hidden line ending is empty there is nothing to replace (String.Replace refuses an empty value).
			if (string.IsNullOrEmpty(EncodedStrings.Get(4430)))
				return result;

			// CarriageReturnNewline leaves the result unchanged, while CarriageReturn and every
			// other terminator replace each occurrence with a different encoded string.
			switch (LineTerminator) {
				case LineTerminator.CarriageReturn:
					return result.Replace(EncodedStrings.Get(4430), EncodedStrings.Get(4438));
				case LineTerminator.CarriageReturnNewline:
					return result;
			}
			return result.Replace(EncodedStrings.Get(4430), EncodedStrings.Get(3944));
		}

		/// <summary>
		/// Gets or sets the font family name used to assist with highlighting.
		/// </summary>
		/// <value>The font family name used to assist with highlighting.</value>
		public string? FontFamily {
			get {
				return this.fontFamily;
			}
			set {
				this.fontFamily = value;
			}
		}

		/// <summary>
		/// Gets or sets the font size in points used to assist with highlighting.
		/// </summary>
		/// <value>The font size in points used to assist with highlighting.</value>
		public double FontSizeInPoints {
			get {
				return this.fontSizeInPoints;
			}
			set {
				this.fontSizeInPoints = value;
			}
		}
	}
}
