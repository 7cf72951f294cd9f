using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents an <see cref="ITextLayout"/> that allows snapshot tags to specify highlighting for ranges of text.
	/// </summary>
	internal class HighlightRangeTextLayout : ITextLayout, IDisposable {

		/// <summary>
		/// This list stays null until the first range is added, so HighlightRangeCollection returns
		/// null when no ranges were added.
		/// </summary>
		private System.Collections.Generic.List<HighlightRangeInfo> highlightingTags;
		private DefaultTextFormatterSnapshot textFormatterSnapshot; // The snapshot used for calculating display lines.
		/// <summary>
		/// This is a lazy per-line cache where -1 means not yet computed.
		/// </summary>
		private int[] optimalWhitespaceEndOffsets = null;
		private System.Collections.Generic.IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags;

		private ITextLayout textLayout;

		/// <summary>
		/// Initializes a new instance of the <see cref="HighlightRangeTextLayout"/> class.
		/// </summary>
		/// <param name="textFormatterSnapshot">The snapshot used for calculating display lines.</param>
		/// <param name="textLayout">The inner <see cref="ITextLayout"/> to wrap.</param>
		/// <param name="intraLineSpacerTags">An <see cref="System.Collections.Generic.IList{T}"/> of <see cref="IIntraLineSpacerTag"/> instances.</param>
		public HighlightRangeTextLayout(DefaultTextFormatterSnapshot textFormatterSnapshot, ITextLayout textLayout, System.Collections.Generic.IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags) {
			if (textFormatterSnapshot == null)
				throw new ArgumentNullException("textFormatterSnapshot");

			if (textLayout == null)
				throw new ArgumentNullException("textLayout");

			this.textFormatterSnapshot = textFormatterSnapshot;
			this.textLayout = textLayout;
			this.intraLineSpacerTags = intraLineSpacerTags;
		}

		/// <summary>
		/// Adds range-based highlighting to wrap.
		/// </summary>
		/// <param name="range">The range of text to highlight.</param>
		/// <param name="highlightingStyle">The <see cref="IHighlightingStyle"/> used to determine how to apply highlighting to the range of text.</param>
		/// <param name="opacity">The opacity modifier applied to the offset highlighting color.</param>
		public void AddHighlightingRange(TextRange range, IHighlightingStyle highlightingStyle, double? opacity) {
			HighlightRangeInfo highlightRangeInfo = new HighlightRangeInfo(range, highlightingStyle, opacity);
			// The list is created on first use, so layouts with no highlights do not allocate it.
			if (this.highlightingTags == null)
				this.highlightingTags = new System.Collections.Generic.List<HighlightRangeInfo>();
			this.highlightingTags.Add(highlightRangeInfo);
		}

		/// <summary>
		/// Gets the range-based highlighting being wrapeed.
		/// </summary>
		/// <value>The range-based highlighting being wrapeed.</value>
		public System.Collections.Generic.IList<HighlightRangeInfo> HighlightRangeCollection {
			get { return this.highlightingTags; }
		}

		/// <summary>
		/// Disposes resources prior to garbage collection.
		/// </summary>
		public void Dispose() {
			// Only the wrapped layout is disposed; the formatter snapshot is not.
			this.textLayout.Dispose();
		}

		/// <summary>
		/// Finds the optimal offset within whitespace for rendering, where if the offset precedes, its background will not cause visiual highlighting.
		/// </summary>
		/// <param name="textReader">A <see cref="Lazy{T}"/> that provides a <see cref="ITextBufferReader"/> for the textFormatterSnapshot.SnapshotRange.Snapshot.</param>
		/// <param name="bufferReader">The <see cref="ITextBufferReader"/> used to determine the state of the whitespace.</param>
		/// <param name="lineIndex">The line index to examine.</param>
		/// <returns>A caret display column offset.</returns>
		public int GetOptimalWhitespaceEndOffset(Lazy<ITextBufferReader> textReader, ref ITextBufferReader bufferReader, int lineIndex) {
			// The cache is sized from Lines.Count on the first call and stays at that size
			// until the text formatter runs again.
			if (this.optimalWhitespaceEndOffsets == null) {
				this.optimalWhitespaceEndOffsets = new int[this.Lines.Count];
				for (var i = this.optimalWhitespaceEndOffsets.Length - 1; i >= 0; i--)
					this.optimalWhitespaceEndOffsets[i] = -1;
			}
			// Indexes are checked against the cache length, which is the line count at the first
			// call.
			if ((lineIndex < 0) || (lineIndex >= this.optimalWhitespaceEndOffsets.Length))
				throw new ArgumentOutOfRangeException("lineIndex");

			if (this.optimalWhitespaceEndOffsets[lineIndex] == -1) {
				var line = this.Lines[lineIndex];
				int startOffset = line.StartCharacterIndex;
				// A trailing hard break is not counted. Math.Max keeps the length at 0 when
				// CharacterCount is 0.
				int endOffset = startOffset + Math.Max(0, line.CharacterCount - (line.HasHardLineBreak ? 1 : 0));
				var textProvider = this.TextProvider;
				// The reader works on buffer offsets, so the document offsets are translated
				// before the scan and translated back afterwards.
				int startBufferOffset = textProvider.Translate(startOffset, TextProviderTranslateModes.DocumentToBuffer);
				int endBufferOffset = textProvider.Translate(endOffset, TextProviderTranslateModes.DocumentToBuffer);
				// The caller's reader is created lazily and handed back by ref, so it can be
				// reused on later calls.
				if (bufferReader == null)
					bufferReader = textReader.Value;

				// Find the non-whitespace offset prior to the line end
				bufferReader.Offset = startBufferOffset;
				while (!(bufferReader.IsAtEnd) && (bufferReader.Offset < endBufferOffset)) {
					char ch = bufferReader.Read();
					switch (ch) {
						case '\t':
						case ' ':
							// Inside the switch, `continue` moves on to the next character of the
							// while loop and skips the break below.
							continue;
						default:
							// Read has already moved past the character, so subtracting one gives
							// that character's own offset. For a line "  x" the result is the line
							// start + 2.
							endBufferOffset = bufferReader.Offset - 1;
							this.optimalWhitespaceEndOffsets[lineIndex] = textProvider.Translate(endBufferOffset, TextProviderTranslateModes.BufferToDocument);
							break;
					}
					// The loop stops at the first character that is not a space or tab.
					break;
				}

				// Only whitespace
				if (this.optimalWhitespaceEndOffsets[lineIndex] == -1)
					this.optimalWhitespaceEndOffsets[lineIndex] = endOffset;
			}
			return this.optimalWhitespaceEndOffsets[lineIndex];
		}

		/// <summary>
		/// Returns the <see cref="IIntraLineSpacerTag"/> instances being wrapped.
		/// </summary>
		/// <value>An <see cref="System.Collections.Generic.IList{T}"/> of <see cref="IIntraLineSpacerTag"/> instances.</value>
		public System.Collections.Generic.IList<TagSnapshotRange<IIntraLineSpacerTag>> IntraLineSpacerTagCollection {
			get { return this.intraLineSpacerTags; }
		}

		/// <summary>
		/// Gets the display lines in the text layout.
		/// </summary>
		/// <value>The <see cref="System.Collections.Generic.IList{T}"/> of <see cref="ITextLayoutLine"/> objects.</value>
		public System.Collections.Generic.IList<ITextLayoutLine> Lines {
			get { return this.textLayout.Lines; }
		}

		/// <summary>
		/// Runs the text formatter using the specified text snapshot.
		/// </summary>
		/// <param name="textFormatterSnapshot">The text formatter snapshot.</param>
		public void RunTextFormatter(IDisposable textFormatterSnapshot) {
			this.textLayout.RunTextFormatter(textFormatterSnapshot);
			this.optimalWhitespaceEndOffsets = null;
		}

		/// <summary>
		/// Performs necessary updates for the specified text buffer change snapshot.
		/// </summary>
		/// <param name="changeSnapshot">A <see cref="ITextSnapshot"/> representing the changed text.</param>
		public void UpdateForTextBufferChange(ITextSnapshot changeSnapshot) {
			this.textFormatterSnapshot.UpdateForTextViewLineShift(changeSnapshot);
		}

		/// <summary>
		/// Sets the font family for a range of text.
		/// </summary>
		/// <param name="startIndex">The zero-based index of the first character in the range.</param>
		/// <param name="length">The number of characters in the range.</param>
		/// <param name="fontFamilyName">The font fimily name.</param>
		public void SetFontFamily(int startIndex, int length, string fontFamilyName) {
			this.textLayout.SetFontFamily(startIndex, length, fontFamilyName);
		}

		/// <summary>
		/// Sets the font size for a range of text.
		/// </summary>
		/// <param name="startIndex">The zero-based index of the first character in the range.</param>
		/// <param name="length">The number of characters in the range.</param>
		/// <param name="size">The text size, in points.</param>
		public void SetFontSize(int startIndex, int length, float size) {
			this.textLayout.SetFontSize(startIndex, length, size);
		}

		/// <summary>
		/// Sets the <see cref="FontStyles"/> property for a range of text.
		/// </summary>
		/// <param name="startIndex">The zero-based index of the first character in the range.</param>
		/// <param name="length">The number of characters in the range.</param>
		/// <param name="fontStyles">The <see cref="FontStyles"/> value.</param>
		public void SetFontStyle(int startIndex, int length, FontStyles fontStyles) {
			this.textLayout.SetFontStyle(startIndex, length, fontStyles);
		}

		/// <summary>
		/// Sets the <see cref="FontWeights"/> property for a range of text.
		/// </summary>
		/// <param name="startIndex">The zero-based index of the first character in the range.</param>
		/// <param name="length">The number of characters in the range.</param>
		/// <param name="fontWeight">The <see cref="FontWeights"/> value.</param>
		public void SetFontWeight(int startIndex, int length, FontWeights fontWeight) {
			this.textLayout.SetFontWeight(startIndex, length, fontWeight);
		}

		/// <summary>
		/// Sets the foreground color for a range of text.
		/// </summary>
		/// <param name="startIndex">The zero-based index of the first character in the range.</param>
		/// <param name="length">The number of characters in the range.</param>
		/// <param name="color">The foreground color.</param>
		public void SetForeground(int startIndex, int length, System.Drawing.Color? color) {
			this.textLayout.SetForeground(startIndex, length, color);
		}

		/// <summary>
		/// Sets the whether strike-through is painted for a range of text.
		/// </summary>
		/// <param name="startIndex">The zero-based index of the first character in the range.</param>
		/// <param name="length">The number of characters in the range.</param>
		/// <param name="isStruckthrough">A value indicating whether strike-through is displayed.</param>
		public void SetStrikethrough(int startIndex, int length, bool isStruckthrough) {
			this.textLayout.SetStrikethrough(startIndex, length, isStruckthrough);
		}

		/// <summary>
		/// Sets the strike-through style for a range of text.
		/// </summary>
		/// <param name="startIndex">The zero-based index of the first character in the range.</param>
		/// <param name="length">The number of characters in the range.</param>
		/// <param name="kind">The strikethrough <see cref="LineKind"/>.</param>
		/// <param name="color">The strikethrough color.</param>
		/// <param name="weight">The strikethrough <see cref="TextLineWeight"/>.</param>
		public void SetStrikethrough(int startIndex, int length, LineKind kind, System.Drawing.Color? color, TextLineWeight weight = TextLineWeight.Unspecified) {
			this.textLayout.SetStrikethrough(startIndex, length, kind, color, weight);
		}

		/// <summary>
		/// Sets the whether underlining is painted for a range of text.
		/// </summary>
		/// <param name="startIndex">The zero-based index of the first character in the range.</param>
		/// <param name="length">The number of characters in the range.</param>
		/// <param name="isUnderlined">A value indicating whether underlining is displayed.</param>
		public void SetUnderline(int startIndex, int length, bool isUnderlined) {
			this.textLayout.SetUnderline(startIndex, length, isUnderlined);
		}

		/// <summary>
		/// Sets the underline style for a range of text.
		/// </summary>
		/// <param name="startIndex">The zero-based index of the first character in the range.</param>
		/// <param name="length">The number of characters in the range.</param>
		/// <param name="kind">The underline <see cref="LineKind"/>.</param>
		/// <param name="color">The underline color.</param>
		/// <param name="weight">The underline <see cref="TextLineWeight"/>.</param>
		public void SetUnderline(int startIndex, int length, LineKind kind, System.Drawing.Color? color, TextLineWeight weight = TextLineWeight.Unspecified) {
			this.textLayout.SetUnderline(startIndex, length, kind, color, weight);
		}

		/// <summary>
		/// Gets the <see cref="ITextSpacer"/> instances attached to the <see cref="ITextLayout"/>.
		/// </summary>
		/// <value>An <see cref="System.Collections.Generic.List`1"/> of <see cref="ITextSpacer"/> instances.</value>
		public System.Collections.Generic.IList<ITextSpacer> Spacers {
			get { return this.textLayout.Spacers; }
		}

		/// <summary>
		/// Gets the width of a single space face in this instance.
		/// </summary>
		/// <value>The width of a single space face, in pixels.</value>
		public int SpaceWidth {
			get { return this.textLayout.SpaceWidth; }
		}

		/// <summary>
		/// Gets or sets the tab size.
		/// </summary>
		/// <value>The tab size, in characters.</value>
		public int TabSize {
			get { return this.textLayout.TabSize; }
			set { this.textLayout.TabSize = value; }
		}

		/// <summary>
		/// Gets the <see cref="ITextProvider" /> that is providing the text.
		/// </summary>
		/// <value>A <see cref="ITextProvider" /> that is used to provide text.</value>
		public ITextProvider TextProvider {
			get { return this.textLayout.TextProvider; }
		}

		/// <summary>
		/// Called by the highlight representation builder to translate ranges for tags that fall
		/// past the word wrap indend amount that were clipped from the view.
		/// </summary>
		/// <param name="wrappedLayoutIndentAmount">The number of columns wrapped lines are indented.</param>
		public void TranslateHighlightingRangesForWordWrap(int wrappedLayoutIndentAmount) {
			// The formatter snapshot's ranges and the custom ranges are both shifted by the same
			// indent amount, so they stay aligned.
			this.textFormatterSnapshot.TranslateRangesForWordWrap(wrappedLayoutIndentAmount);

			// Translate all custom ranges
			if (this.highlightingTags != null) {
				foreach (var highlightRangeInfo in this.highlightingTags)
					highlightRangeInfo.TranslateForWordWrap(wrappedLayoutIndentAmount);
			}
		}

		/// <summary>
		/// Gets the <see cref="TextRange" /> instances that have been modified.
		/// </summary>
		/// <value>An <see cref="System.Collections.Generic.List`1" /> of <see cref="TextRange" /> instances.</value>
		public System.Collections.Generic.IList<TextRange> ModifiedRangeCollection {
			get { return this.textFormatterSnapshot.ModifiedRangeCollection; }
		}

		/// <summary>
		/// Gets or sets the column number at which wrapped lines are indented.
		/// </summary>
		/// <value>The column number at which text is wrapped, or negative to relayout wrapped lines at their indend.</value>
		/// <remarks>This is useful for having wrapped lines after the first line be indented.</remarks>
		public int WrappedLineIndentAmount {
			get { return this.textLayout.WrappedLineIndentAmount; }
			set { this.textLayout.WrappedLineIndentAmount = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="TextLayoutWrapping" />.
		/// </summary>
		/// <value>A <see cref="TextLayoutWrapping" />.</value>
		public TextLayoutWrapping TextWrapping {
			get { return this.textLayout.TextWrapping; }
			set { this.textLayout.TextWrapping = value; }
		}
	}

	/// <summary>
	/// Represents complete information about a highlight range.
	/// </summary>
	internal class HighlightRangeInfo {
		private readonly double? opacity;
		private readonly IHighlightingStyle highlightingStyle;
		private TextRange range;

		/// <summary>
		/// Initializes a new instance of the <see cref="HighlightRangeInfo"/> class.
		/// </summary>
		/// <param name="range">The range of text to highlight.</param>
		/// <param name="highlightingStyle">The <see cref="IHighlightingStyle"/> used to determine how to apply highlighting to the range of text.</param>
		/// <param name="opacity">The opacity modifier applied to the offset highlighting color.</param>
		public HighlightRangeInfo(TextRange range, IHighlightingStyle highlightingStyle, double? opacity) {
			if (highlightingStyle == null)
				throw new ArgumentNullException("highlightingStyle");

			this.SetRange(range);
			this.highlightingStyle = highlightingStyle;
			this.opacity = opacity;
		}

		/// <summary>
		/// Gets the opacity modifier applied to the offset highlighting color.
		/// </summary>
		/// <value>The opacity modifier applied to the offset highlighting color.</value>
		/// <remarks>A <b>null</b> value indicates that the opacity specified in the <see cref="IHighlightingStyle"/> will be used. </remarks>
		public double? Opacity {
			get { return this.opacity; }
		}

		/// <summary>
		/// Gets the associated <see cref="IHighlightingStyle"/>.
		/// </summary>
		/// <value>The associated<see cref="IHighlightingStyle"/>.</value>
		public IHighlightingStyle HighlightingStyle {
			get { return this.highlightingStyle; }
		}

		/// <summary>
		/// Gets the range being highlighted.
		/// </summary>
		/// <value>The range being highlighted.</value>
		public TextRange Range {
			get { return this.range; }
		}

		/// <summary>
		/// Sets the range being highlighted.
		/// </summary>
		/// <param name="value">A <see cref="TextRange"/>.</param>
		private void SetRange(TextRange value) {
			this.range = value;
		}

		/// <summary>
		/// Shifts the range for word wrap.
		/// </summary>
		/// <param name="wrappedLayoutIndentAmount">The number of columns wrapped lines are indented.</param>
		public void TranslateForWordWrap(int wrappedLayoutIndentAmount) {
			// Both ends move by the indent amount, so the length does not change. For example,
			// 10..15 with an indent of 4 becomes 14..19.
			this.SetRange(new TextRange(this.range.StartOffset + wrappedLayoutIndentAmount, this.range.EndOffset + wrappedLayoutIndentAmount));
		}
	}

}
