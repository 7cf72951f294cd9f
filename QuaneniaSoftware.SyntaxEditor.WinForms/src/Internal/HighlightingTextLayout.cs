/*
 * Wraps an inner ITextLayout, forwarding the layout, font and decoration calls to it, and keeps
 * extra state beside it. That state is the highlighting spans registered per range, the spacer tag
 * ranges given at construction, and a lazily filled per-line cache of first non-whitespace
 * character indexes. Snapshot selection, style shifting and whitespace ranges go to the
 * DecoratedBuffer. ShiftStyles also shifts every recorded highlighting span so the spans stay
 * aligned with the buffer's styles. RunTextFormatter clears the cache so that indexes are
 * recomputed against the reformatted lines.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal {

	/// <summary>An implementation of <see cref="ITextLayout"/>.</summary>
	internal class HighlightingTextLayout : ITextLayout, IDisposable {
		private DecoratedBuffer _decoratedBuffer;
		/// <summary>
		/// One entry per layout line, where -1 marks a line not yet computed; the array is null
		/// until first use and again after RunTextFormatter.
		/// </summary>
		private int[] _firstNonWhitespaceCharacterIndexOffsets;
		/// <summary>
		/// Created on the first AssociateHighlightingStyleToRange call; until then
		/// GetHighlightingSpans returns null.
		/// </summary>
		private List<HighlightingSpan> _highlightingSpans;
		private IList<TagSnapshotRange<IIntraLineSpacerTag>> _spacerTagRanges;
		private ITextLayout _textLayout;

		public HighlightingTextLayout(DecoratedBuffer decoratedBuffer, ITextLayout textLayout, IList<TagSnapshotRange<IIntraLineSpacerTag>> spacerTagRanges) {
			if (decoratedBuffer == null)
				throw new ArgumentNullException(EncodedStrings.Get(218322));
			if (textLayout == null)
				throw new ArgumentNullException(EncodedStrings.Get(218358));

			_decoratedBuffer = decoratedBuffer;
			_textLayout = textLayout;
			_spacerTagRanges = spacerTagRanges;
		}

		/// <summary>
		/// Each call appends a new span; ranges are not merged and not checked for overlap or
		/// duplicates.
		/// </summary>
		public void AssociateHighlightingStyleToRange(TextRange textRange, IHighlightingStyle style) {
			HighlightingSpan span = new HighlightingSpan(textRange, style);
			if (_highlightingSpans == null)
				_highlightingSpans = new List<HighlightingSpan>();
			_highlightingSpans.Add(span);
		}

		public IList<HighlightingSpan> GetHighlightingSpans() {
			return this._highlightingSpans;
		}

		public void Dispose() {
			((IDisposable)this._textLayout).Dispose();
		}

		public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> reader, ref ITextBufferReader readerInUse, int lineIndex) {
			if (_firstNonWhitespaceCharacterIndexOffsets == null) {
				// The cache is sized from the line count at the first call, and every entry starts
				// at -1.
				_firstNonWhitespaceCharacterIndexOffsets = new int[this.Lines.Count];
				for (int index = _firstNonWhitespaceCharacterIndexOffsets.Length - 1; index >= 0; index--)
					_firstNonWhitespaceCharacterIndexOffsets[index] = -1;
			}

			if ((lineIndex < 0) || (lineIndex >= _firstNonWhitespaceCharacterIndexOffsets.Length))
				throw new ArgumentOutOfRangeException(EncodedStrings.Get(218388));

			if (_firstNonWhitespaceCharacterIndexOffsets[lineIndex] == -1) {
				ITextLayoutLine line = this.Lines[lineIndex];
				int startCharacterIndex = line.StartCharacterIndex;
				// The scan stops before a hard line break, which counts as one character. For
				// example, a line starting at index 40 with 12 characters and a hard break scans
				// indexes 40 to 50, with an exclusive end of 51.
				int endCharacterIndex = startCharacterIndex + Math.Max(0, line.CharacterCount - (line.HasHardLineBreak ? 1 : 0));

				ITextProvider textProvider = this.TextProvider;
				int startOffset = textProvider.Translate(startCharacterIndex, TextProviderTranslateModes.CharacterIndexToOffset);
				int endOffset = textProvider.Translate(endCharacterIndex, TextProviderTranslateModes.CharacterIndexToOffset);

				// The reader is created from the Lazy only when a line actually needs scanning. It
				// is handed back through readerInUse so that later calls for other lines reuse it.
				if (readerInUse == null)
					readerInUse = reader.Value;

				readerInUse.Offset = startOffset;
				while ((!readerInUse.IsAtEnd) && (readerInUse.Offset < endOffset)) {
					// Tabs and spaces are skipped. Read advances the offset, so Offset - 1 below
					// is the offset of the first other character, which is translated back to a
					// character index.
					switch (readerInUse.Read()) {
						case '\t':
						case ' ':
							continue;
					}

					_firstNonWhitespaceCharacterIndexOffsets[lineIndex] = textProvider.Translate(readerInUse.Offset - 1, TextProviderTranslateModes.OffsetToCharacterIndex);
					break;
				}

				// A line that is empty or holds only tabs and spaces caches its end index, which
				// is the position just before any hard break.
				if (_firstNonWhitespaceCharacterIndexOffsets[lineIndex] == -1)
					_firstNonWhitespaceCharacterIndexOffsets[lineIndex] = endCharacterIndex;
			}

			return _firstNonWhitespaceCharacterIndexOffsets[lineIndex];
		}

		public IList<TagSnapshotRange<IIntraLineSpacerTag>> GetSpacerTagRanges() {
			return this._spacerTagRanges;
		}

		public IList<ITextLayoutLine> Lines {
			get {
				return _textLayout.Lines;
			}
		}

		public void RunTextFormatter(IDisposable textFormatterLock) {
			_textLayout.RunTextFormatter(textFormatterLock);
			// The cache is cleared after reformatting because line boundaries may have changed.
			_firstNonWhitespaceCharacterIndexOffsets = null;
		}

		public void SelectSnapshot(ITextSnapshot snapshot) {
			_decoratedBuffer.SelectSnapshot(snapshot);
		}

		public void SetFontFamily(int startPosition, int length, string fontFamily) {
			_textLayout.SetFontFamily(startPosition, length, fontFamily);
		}

		public void SetFontSize(int startPosition, int length, float size) {
			_textLayout.SetFontSize(startPosition, length, size);
		}

		public void SetFontStyle(int startPosition, int length, FontStyles style) {
			_textLayout.SetFontStyle(startPosition, length, style);
		}

		public void SetFontWeight(int startPosition, int length, FontWeights weight) {
			_textLayout.SetFontWeight(startPosition, length, weight);
		}

		public void SetForeground(int startPosition, int length, System.Drawing.Color? color) {
			_textLayout.SetForeground(startPosition, length, color);
		}

		public void SetStrikethrough(int startPosition, int length, bool isEnabled) {
			_textLayout.SetStrikethrough(startPosition, length, isEnabled);
		}

		public void SetStrikethrough(int startPosition, int length, LineKind lineKind, System.Drawing.Color? color, TextLineWeight weight = default(TextLineWeight)) {
			_textLayout.SetStrikethrough(startPosition, length, lineKind, color, weight);
		}

		public void SetUnderline(int startPosition, int length, bool isEnabled) {
			_textLayout.SetUnderline(startPosition, length, isEnabled);
		}

		public void SetUnderline(int startPosition, int length, LineKind lineKind, System.Drawing.Color? color, TextLineWeight weight = default(TextLineWeight)) {
			_textLayout.SetUnderline(startPosition, length, lineKind, color, weight);
		}

		public void ShiftStyles(int length) {
			// The buffer's styles and the highlighting spans are shifted by the same amount,
			// keeping the spans on the text they were registered for.
			_decoratedBuffer.ShiftStyles(length);

			if (_highlightingSpans != null) {
				foreach (HighlightingSpan span in _highlightingSpans)
					span.Shift(length);
			}
		}

		public IList<ITextSpacer> Spacers {
			get {
				return _textLayout.Spacers;
			}
		}

		public int SpaceWidth {
			get {
				return _textLayout.SpaceWidth;
			}
		}

		public int TabSize {
			get {
				return _textLayout.TabSize;
			}
			set {
				_textLayout.TabSize = value;
			}
		}

		public ITextProvider TextProvider {
			get {
				return _textLayout.TextProvider;
			}
		}

		public IList<TextRange> GetWhitespaceRanges() {
			return _decoratedBuffer.GetWhitespaceRanges();
		}

		public TextLayoutWrapping TextWrapping {
			get {
				return _textLayout.TextWrapping;
			}
			set {
				_textLayout.TextWrapping = value;
			}
		}

		public int WrappedLineIndentAmount {
			get {
				return _textLayout.WrappedLineIndentAmount;
			}
			set {
				_textLayout.WrappedLineIndentAmount = value;
			}
		}
	}
}
