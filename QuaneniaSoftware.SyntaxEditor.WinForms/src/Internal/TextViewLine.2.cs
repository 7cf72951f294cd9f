using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a visible line of text in an <c>ITextView</c>.
	/// </summary>
	internal class TextViewLine : ITextViewLine, ITextRangeProvider {

		private Rectangle? bounds = null;
		private TextViewLineChange change;
		private TextViewChunkProviderBase chunkProvider;
		private int endOffsetIncludingLineTerminator;
		private TextPosition endPosition = TextPosition.Empty;
		private int? firstNonWhitespaceCharacterIndex;
		private int? indentAmount = null;
		private IList<TagSnapshotRange<IIntraLineSpacerTag>>? intraLineSpacers;
		private bool? isPureWhitespace = null;
		private ITextLayoutLine layoutLine;
		private Padding padding;
		private ITextSnapshot snapshot;
		private int startOffset;
		private TextPosition startPosition = TextPosition.Empty;
		private int top;
		private int translationY;
		private ITextView view;
		private int wordWrapIndex;
		private IEnumerable<TextSnapshotRange>? visibleSnapshotRanges;
		private TextViewLineVisibility visibility;
		private TextPosition visibleStartPosition = TextPosition.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextViewLine"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> owning this line.</param>
		/// <param name="chunkProvider">The chunk provider that owns the layout line at <paramref name="lineIndex"/>.</param>
		/// <param name="lineIndex">The index of the layout line within the chunk provider.</param>
		/// <exception cref="ArgumentNullException"><paramref name="view"/> or <paramref name="chunkProvider"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="lineIndex"/> is not valid.</exception>
		public TextViewLine(ITextView view, TextViewChunkProviderBase chunkProvider, int lineIndex) {
			if (view == null)
				throw new ArgumentNullException(nameof(view));
			if (chunkProvider == null)
				throw new ArgumentNullException(nameof(chunkProvider));
			if ((lineIndex < 0) || (lineIndex >= chunkProvider.Lines.Count))
				throw new ArgumentOutOfRangeException(nameof(lineIndex));

			this.view = view;
			this.chunkProvider = chunkProvider;
			this.layoutLine = chunkProvider.Lines[lineIndex];
			this.snapshot = view.CurrentSnapshot;
			var textProvider = chunkProvider.TextProvider;
			// The start character index is translated to the next buffer offset, so a layout index
			// that falls inside a non-text element such as a spacer resolves forward to real text.
			this.startOffset = textProvider.Translate(this.layoutLine.StartCharacterIndex, TextProviderTranslateModes.NextOffset);
			// The end index is translated to the previous offset, so a trailing spacer or inserted
			// element resolves back to the last real text offset and the range never overshoots.
			this.endOffsetIncludingLineTerminator = textProvider.Translate(this.layoutLine.StartCharacterIndex + this.layoutLine.CharacterCount, TextProviderTranslateModes.PreviousOffset);
			// The layout line index within the chunk provider is used as the word wrap index, so
			// index 0 is the first segment of the document line and greater values are wrapped
			// continuations.
			this.wordWrapIndex = lineIndex;

			// Get space intra-line tags that start or end on this line
			var intraLineSpacerTags = this.ChunkProviderBase.GetIntraLineSpacerTags();
			if (intraLineSpacerTags != null) {
				TextRange thisLine = this.TextRangeIncludingLineTerminator;
				foreach (TagSnapshotRange<IIntraLineSpacerTag> intraLineSpacerTag in intraLineSpacerTags) {
					IIntraLineSpacerTag? intraLineSpacerTagValue = intraLineSpacerTag?.Tag;
					if (intraLineSpacerTagValue != null) {
						bool addSpacer = false;
						// A top margin applies only to the line that holds the tag's start offset;
						// when several tags qualify, the largest margin wins instead of the
						// margins adding up.
						if ((intraLineSpacerTagValue.TopMargin > 0) && (thisLine.Contains(intraLineSpacerTag.SnapshotRange.StartOffset))) {
							padding.Top = Math.Max(padding.Top, intraLineSpacerTagValue.TopMargin);
							addSpacer = true;
						}
						// A bottom margin applies to the line that holds the tag's end offset, or
						// to any line ending at the snapshot length, so a tag ending at the very
						// end of the document still gets a line.
						if ((intraLineSpacerTagValue.BottomMargin > 0) && 
							((thisLine.Contains(intraLineSpacerTag.SnapshotRange.EndOffset)) || (thisLine.EndOffset == intraLineSpacerTag.SnapshotRange.Snapshot.Length))) {
							padding.Bottom = Math.Max(padding.Bottom, intraLineSpacerTagValue.BottomMargin);
							addSpacer = true;
						}
						// Only tags that gave this line a margin are kept, so
						// GetIntraLineSpacerTags lists just the spacers that start or end here.
						if (addSpacer) {
							// The list is created lazily, so a line without spacers keeps a null
							// list and allocates nothing.
							if (this.intraLineSpacers == null)
								this.intraLineSpacers = new List<TagSnapshotRange<IIntraLineSpacerTag>>();
							this.intraLineSpacers.Add(intraLineSpacerTag);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Enumerates the character spans that overlap the line.
		/// </summary>
		/// <returns>The character spans that overlap the line.</returns>
		internal IEnumerable<VisualTaggerCharacterSpan> GetCharacterSpans() {
			var characterSpans = this.ChunkProviderBase.GetCharacterSpans();
			if (characterSpans != null) {
				foreach (var characterSpan in characterSpans) {
					var textRange = characterSpan.TextRange;
					// This is a half-open overlap test: a span that ends exactly at StartOffset or
					// starts exactly at the terminator end is left out, while a span covering the
					// terminator is kept.
					if ((textRange.StartOffset < EndOffsetIncludingLineTerminator) && (textRange.EndOffset > StartOffset))
						yield return characterSpan;
				}
			}
		}

		/// <summary>
		/// Gets the chunk provider that owns this line.
		/// </summary>
		internal TextViewChunkProviderBase ChunkProviderBase {
			get { return chunkProvider; }
		}

		/// <summary>
		/// Gets the text layout line.
		/// </summary>
		internal ITextLayoutLine TextLayoutLine {
			get { return layoutLine; }
		}

		/// <summary>
		/// Notifies the view line of a new snapshot.
		/// </summary>
		/// <param name="newSnapshot">The new snapshot.</param>
		internal void NewSnapshot(ITextSnapshot newSnapshot) {
			// Cached positions depend on the snapshot, so they are reset here and rebuilt lazily;
			// offsets, bounds and the whitespace and indent caches are left as they are.
			snapshot = newSnapshot;
			startPosition = TextPosition.Empty;
			endPosition = TextPosition.Empty;
			visibleSnapshotRanges = null;
			visibleStartPosition = TextPosition.Empty;
			// The chunk provider is told last, after this line's snapshot-based caches have been
			// cleared.
			this.ChunkProviderBase.TextViewLine_NewSnapshot(newSnapshot);
		}

		/// <summary>
		/// Sets the left and right margins of the view line.
		/// </summary>
		/// <param name="leftMargin">The amount that the left margin is indented.</param>
		/// <param name="rightMargin">The amount that the right margin is indented.</param>
		internal void SetMargins(int leftMargin, int rightMargin) {
			padding.Left = leftMargin;
			padding.Right = rightMargin;
			// Bounds width includes the left and right padding, so the cached rectangle is dropped
			// and rebuilt on the next Bounds read.
			bounds = null;
		}

		/// <summary>
		/// Sets the top location of the line.
		/// </summary>
		/// <param name="top">The top location in pixels.</param>
		/// <param name="accumulateTranslation">A value indicating whether the change in top location is added to the current translation amount instead of replacing it.</param>
		internal void SetTop(int top, bool accumulateTranslation) {
			// The delta is taken before the top is stored; with accumulateTranslation, successive
			// moves add up, for example 20 then -5 gives a TranslationY of 15.
			var delta = top - this.top;
			if (accumulateTranslation)
				translationY += delta;
			else
				translationY = delta;

			// The translation is still updated when the delta is zero, so a non-accumulating call
			// with an unchanged top resets TranslationY to 0.
			if (delta == 0)
				return;

			this.top = top;

			// Ensure cached bounds are updated
			if (bounds != null) {
				// Only Y depends on the top, so the cached rectangle is moved instead of rebuilt;
				// its size stays valid.
				var rect = bounds.Value;
				rect.Y = this.top;
				this.bounds = rect;
			}
		}

		/// <summary>
		/// Shifts the start and end offsets of the view line.
		/// </summary>
		/// <param name="delta">The number of characters to shift by.</param>
		internal void ShiftOffsets(int delta) {
			this.startOffset += delta;
			this.endOffsetIncludingLineTerminator += delta;
			// Only the first wrap segment forwards the shift, so a chunk provider with several
			// wrapped lines is shifted once rather than once per segment.
			if (wordWrapIndex == 0)
				this.ChunkProviderBase.ShiftOffsets(delta);
		}

		/// <summary>
		/// Gets the top location of the view line.
		/// </summary>
		internal int ActualPaddedTop {
			get { return top; }
		}

		/// <summary>
		/// Gets the view line's baseline measured in pixels.
		/// </summary>
		public float Baseline {
			get { return layoutLine.Baseline; }
		}

		/// <summary>
		/// Gets the height of the view line bottom margin.
		/// </summary>
		public int BottomMargin {
			get { return padding.Bottom; }
		}

		/// <summary>
		/// Gets the view line bounds.
		/// </summary>
		public Rectangle Bounds {
			get {
				if (bounds == null)
					bounds = new Rectangle(0, this.ActualPaddedTop, padding.Left + layoutLine.Width + padding.Right, padding.Top + layoutLine.Height + padding.Bottom);
				return bounds.Value;
			}
		}

		/// <summary>
		/// Gets the change that occurred relative to the previous <see cref="ITextSnapshot"/>.
		/// </summary>
		public TextViewLineChange Change {
			get { return change; }
			internal set {
				change = value;
				// With no change the line did not move, so the translation is cleared; any other
				// change may affect the size, so the cached bounds are dropped.
				if (change == TextViewLineChange.None)
					translationY = 0;
				else
					bounds = null;
			}
		}

		/// <summary>
		/// Gets the number of characters in the line, excluding a hard line break.
		/// </summary>
		public int CharacterCount => layoutLine.CharacterCount - (layoutLine.HasHardLineBreak ? 1 : 0);

		/// <summary>
		/// Gets the buffer offset for a given character index.
		/// </summary>
		/// <param name="characterIndex">The index of the character within the line (implementing <see cref="ITextLayoutLine"/>).</param>
		/// <returns>The offset in the text buffer for the character at <paramref name="characterIndex"/>.</returns>
		public int CharacterIndexToOffset(int characterIndex) {
			// The index is clamped to 0 through CharacterCount, so values past the end map to the
			// end of the line text and never into the line break.
			characterIndex = layoutLine.StartCharacterIndex + Math.Max(0, Math.Min(this.CharacterCount, characterIndex));
			return this.ChunkProviderBase.TextProvider.Translate(characterIndex, TextProviderTranslateModes.NextOffset);
		}

		/// <summary>
		/// Gets the buffer position for a given character index.
		/// </summary>
		/// <param name="characterIndex">The index of the character within the line (implementing <see cref="ITextLayoutLine"/>).</param>
		/// <returns>The position in the text buffer for the character at <paramref name="characterIndex"/>, which is in virtual space past the end of the line if the index is beyond the line's characters.</returns>
		public TextPosition CharacterIndexToPosition(int characterIndex) {
			var endPosition = this.EndPosition;
			// An index beyond the line's characters maps into virtual space; for example with 10
			// characters and an end at column 10, index 13 gives column 13 on the same line.
			var virtualCharacterCount = characterIndex - this.CharacterCount;
			if (virtualCharacterCount > 0)
				return new TextPosition(endPosition.Line, endPosition.Character + virtualCharacterCount, false);
			return view.OffsetToPosition(CharacterIndexToOffset(characterIndex));
		}
		
		/// <summary>
		/// Gets the end offset of the line, excluding a line terminator.
		/// </summary>
		public int EndOffset => endOffsetIncludingLineTerminator - (layoutLine.HasHardLineBreak ? 1 : 0);

		/// <summary>
		/// Gets the end offset of the line including a line terminator, if present.
		/// </summary>
		public int EndOffsetIncludingLineTerminator {
			get { return endOffsetIncludingLineTerminator; }
		}

		/// <summary>
		/// Gets the position at the end of the line, excluding a line terminator.
		/// </summary>
		public TextPosition EndPosition {
			get {
				if (endPosition.IsEmpty)
					endPosition = snapshot.OffsetToPosition(this.EndOffset);
				return endPosition;
			}
		}

		/// <summary>
		/// Gets the position at the end of the line, including a line terminator if present.
		/// </summary>
		public TextPosition EndPositionIncludingLineTerminator {
			get {
				var position = this.EndPosition;
				if (layoutLine.HasHardLineBreak)
					return new TextPosition(position.Line, position.Character + 1, false);
				return position;
			}
		}

		/// <summary>
		/// Returns a value which indicates whether this object instance is equal to another object.
		/// </summary>
		/// <param name="obj">An object to compare with this instance or <see langword="null"/>.</param>
		/// <returns><see langword="true"/> if this object instance is equal to the <paramref name="obj"/> argument; otherwise, <see langword="false"/>.</returns>
		public override bool Equals(object? obj) {
			var match = obj as TextViewLine;
			// Equality needs the same layout line and wrap index, while GetHashCode combines the
			// chunk provider with the wrap index, so equal lines must share a chunk provider for
			// the hash to match.
			if ((match != null) && (layoutLine == match.layoutLine))
				return (wordWrapIndex == match.wordWrapIndex);
			return false;
		}

		/// <summary>
		/// Gets the first non-whitespace character index (all prior chars are whitespace).
		/// </summary>
		public int FirstNonWhitespaceCharacterIndex {
			get {
				if (firstNonWhitespaceCharacterIndex == null) {
					// The reader is created only if the chunk provider actually needs it, so a
					// cached answer in the provider reads no text.
					Lazy<ITextBufferReader> lazyTextStream = new Lazy<ITextBufferReader>(() => { return this.snapshot.GetReader(0).BufferReader; });
					ITextBufferReader? textStream = null;
					// The provider returns an index within the whole chunk, so the line's start
					// index is subtracted to make it relative to this line.
					firstNonWhitespaceCharacterIndex = this.ChunkProviderBase.FindFirstNonWhitespaceCharacterIndex(lazyTextStream, ref textStream, wordWrapIndex) - layoutLine.StartCharacterIndex;
				}
				return firstNonWhitespaceCharacterIndex.Value;
			}
		}

		/// <summary>
		/// Gets the offset of the first non-whitespace character.
		/// </summary>
		public int FirstNonWhitespaceOffset {
			get { return this.CharacterIndexToOffset(this.FirstNonWhitespaceCharacterIndex); }
		}

		/// <summary>
		/// Returns the bounds for the character at the specified buffer offset.
		/// </summary>
		/// <param name="offset">The position in the text buffer.</param>
		/// <returns>The visual character bounds.</returns>
		public TextBounds GetCharacterBounds(int offset) {
			var characterIndex = layoutLine.StartCharacterIndex + this.OffsetToCharacterIndex(offset);
			var rawBounds = layoutLine.GetCharacterBounds(characterIndex, false);
			// Raw layout bounds are relative to the text, so the left padding and the padded top
			// are added to place them in view coordinates.
			var result = new TextBounds(padding.Left + rawBounds.X, this.ActualPaddedTop + padding.Top + rawBounds.Y, rawBounds.Width, rawBounds.Height, rawBounds.IsRightToLeft);
			// Hidden lines still return an X position, but Y is marked invalid because the line
			// has no real vertical place.
			if (this.Visibility == TextViewLineVisibility.Hidden)
				result.IsYValid = false;
			return result;
		}
		
		/// <summary>
		/// Returns the bounds for the character at the specified line position.
		/// </summary>
		/// <param name="position">The line position.</param>
		/// <returns>The visual character bounds.</returns>
		public TextBounds GetCharacterBounds(TextPosition position) {
			var characterIndex = layoutLine.StartCharacterIndex + this.PositionToCharacterIndex(position);
			// The position overload passes true to the layout call, unlike the offset overload,
			// which passes false; the flag comes from the layout line API and the two overloads
			// differ only there.
			var rawBounds = layoutLine.GetCharacterBounds(characterIndex, true);
			var result = new TextBounds(padding.Left + rawBounds.X, this.ActualPaddedTop + padding.Top + rawBounds.Y, rawBounds.Width, rawBounds.Height, rawBounds.IsRightToLeft);
			if (this.Visibility == TextViewLineVisibility.Hidden)
				result.IsYValid = false;
			return result;
		}

		/// <summary>
		/// Gets the column measured in character widths in which the specified buffer offset is located in the line.
		/// </summary>
		/// <param name="offset">The buffer offset to find.</param>
		/// <returns>The zero-based column containing <paramref name="offset"/>.</returns>
		public int GetCharacterColumn(int offset) {
			// The X offset is divided by the space width and rounded, so with a space width of 8
			// an X of 20 past the padding gives column 3 (2.5 rounded to even is 2, 20/8 is 2.5 so
			// the result is 2). The width is floored at 1 to avoid dividing by zero.
			return (int)Math.Round((this.GetCharacterBounds(offset).X - padding.Left) / Math.Max(1d, (double)this.ChunkProviderBase.SpaceWidth));
		}

		/// <summary>
		/// Gets the column measured in character widths in which the specified line position is located in the line.
		/// </summary>
		/// <param name="position">The line position to find.</param>
		/// <returns>The zero-based column containing <paramref name="position"/>.</returns>
		public int GetCharacterColumn(TextPosition position) {
			var result = this.GetCharacterColumn(view.PositionToOffset(position));
			// A position in virtual space past the end adds its extra columns, one column per
			// virtual character, to the column of the end offset.
			if (position > this.EndPosition)
				result += position.Character - this.EndPosition.Character;
			return result;
		}
		
		/// <summary>
		/// Returns the first non-whitespace character index (all prior chars are whitespace).
		/// </summary>
		/// <param name="textStreamLazy">The lazy text stream to use if one isn't already created.</param>
		/// <param name="textStream">A reference to the cached text stream.</param>
		public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> textStreamLazy, ref ITextBufferReader? textStream) {
			if (firstNonWhitespaceCharacterIndex == null) {
				// This shares the cache with FirstNonWhitespaceCharacterIndex and lets callers
				// reuse a reader across lines.
				firstNonWhitespaceCharacterIndex = this.ChunkProviderBase.FindFirstNonWhitespaceCharacterIndex(textStreamLazy, ref textStream, wordWrapIndex) - layoutLine.StartCharacterIndex;
			}
			return firstNonWhitespaceCharacterIndex.Value;
		}

		/// <summary>
		/// Gets a hash code for this object instance.
		/// </summary>
		public override int GetHashCode() {
			return chunkProvider.GetHashCode() ^ wordWrapIndex.GetHashCode();
		}

		/// <summary>
		/// Enumerates the <see cref="ITag"/> of the requested type in this text view line.
		/// </summary>
		/// <typeparam name="T">The <see cref="ITag"/> to match.</typeparam>
		/// <returns>The requested intra-line spacer tags.</returns>
		public IEnumerable<TagSnapshotRange<T>> GetIntraLineSpacerTags<T>() where T : IIntraLineSpacerTag {
			if (intraLineSpacers != null) {
				foreach (TagSnapshotRange<IIntraLineSpacerTag> tagSnapshotRange in intraLineSpacers) {
					if (tagSnapshotRange.Tag is T) {
						yield return new TagSnapshotRange<T>(tagSnapshotRange.SnapshotRange, (T)tagSnapshotRange.Tag);
					}
				}
			}
		}

		/// <summary>
		/// Returns the bounds for the specified intra-text spacer.
		/// </summary>
		/// <param name="intraTextSpacer">The spacer.</param>
		/// <returns>The visual bounds.</returns>
		public TextBounds GetIntraTextSpacerBounds(object intraTextSpacer) {
			if (intraTextSpacer == null)
				throw new ArgumentNullException(nameof(intraTextSpacer));

			var spacers = this.ChunkProviderBase.Spacers;
			if (spacers != null) {
				var firstOffset = layoutLine.StartCharacterIndex;
				var lastOffset = firstOffset + this.CharacterCount;
				foreach (var spacer in spacers) {
					// Only spacers whose index lies inside this line's text are checked; a spacer
					// at the hard line break index is excluded.
					if ((spacer.CharacterIndex >= firstOffset) &&
						(spacer.CharacterIndex < lastOffset)) {
						var intraTextSpacerTag = spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
						if (intraTextSpacerTag != null) {
							var tag = intraTextSpacerTag.Tag;
							// The spacer is matched by reference to its tag key.
							if ((tag != null) && (tag.Key == intraTextSpacer)) {
								var characterBounds = layoutLine.GetTextBounds(spacer.CharacterIndex, 1, false).FirstOrDefault();
								// When the layout returns no bounds for the matched spacer, the
								// search stops and an empty result is returned.
								if (characterBounds == null)
									break;

								var rect = characterBounds.Rect;
								rect.X += padding.Left;
								// Y is set to the padded top instead of the raw layout Y, so the
								// result spans the line's text area from the top.
								rect.Y = this.ActualPaddedTop + padding.Top;
								return new TextBounds(rect, characterBounds.IsRightToLeft);
							}
						}
					}
				}
			}

			return QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds.Empty;
		}

		/// <summary>
		/// Returns the <see cref="TagSnapshotRange{T}"/> that matches the specified character index.
		/// </summary>
		/// <param name="characterIndex">The character index.</param>
		public TagSnapshotRange<IIntraTextSpacerTag>? GetIntraTextSpacerTag(int characterIndex) {
			var spacers = this.ChunkProviderBase.Spacers;
			if (spacers != null) {
				var matchingCharacterIndex = layoutLine.StartCharacterIndex + characterIndex;
				foreach (var spacer in spacers) {
					// The character index is relative to this line but is not range-checked, so an
					// index past the line can match a spacer of a later line in the same chunk.
					if (spacer.CharacterIndex == matchingCharacterIndex) {
						var intraTextSpacerTag = spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
						if ((intraTextSpacerTag != null) && (intraTextSpacerTag.Tag != null))
							return intraTextSpacerTag;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Enumerates the <see cref="ITag"/> of the requested type in this text view line.
		/// </summary>
		/// <typeparam name="T">The <see cref="ITag"/> to match.</typeparam>
		/// <returns>The requested intra-text spacer tags.</returns>
		public IEnumerable<TagSnapshotRange<T>> GetIntraTextSpacerTags<T>() where T : IIntraTextSpacerTag {
			var spacers = this.ChunkProviderBase.Spacers;
			if (spacers != null) {
				var firstOffset = layoutLine.StartCharacterIndex;
				var lastOffset = firstOffset + this.CharacterCount;
				foreach (var spacer in spacers) {
					if ((spacer.CharacterIndex >= firstOffset) &&
						(spacer.CharacterIndex < lastOffset)) {
						var intraTextSpacerTag = spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
						if (intraTextSpacerTag != null) {
							var tag = intraTextSpacerTag.Tag;
							if ((tag != null) && (tag is T))
								yield return new TagSnapshotRange<T>(intraTextSpacerTag.SnapshotRange, (T)tag);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the bounds of text in the specified <see cref="TextRange" />.
		/// </summary>
		/// <param name="textRange">The range for which to get the bounds.</param>
		/// <returns>The bounds for the specified range as a one or more discrete rectangles for contiguous spans.</returns>
		/// <remarks>If the text starts or ends on this line but spans multiple lines, only the bounds of the text on this view line is returned.</remarks>
		public IEnumerable<TextBounds> GetTextBounds(TextRange textRange) {
			int characterIndex = layoutLine.StartCharacterIndex + this.OffsetToCharacterIndex(textRange.FirstOffset);
			int endRangeCharacterIndex;
			// For a zero-length range the end equals the start, so the layout is asked for a
			// zero-width span at the caret.
			if (!textRange.IsZeroLength)
				endRangeCharacterIndex = layoutLine.StartCharacterIndex + this.OffsetToCharacterIndex(textRange.LastOffset);
			else
				endRangeCharacterIndex = characterIndex;

			// Detect if range spans over the line terminator
			if ((this.HasHardLineBreak) && (textRange.FirstOffset <= this.EndOffset) && (textRange.LastOffset >= this.EndOffsetIncludingLineTerminator))
				endRangeCharacterIndex++;

			TextBounds? joinTextBounds = null;
			foreach (var rawTextBounds in layoutLine.GetTextBounds(characterIndex, endRangeCharacterIndex - characterIndex, true)) {
				var rect = rawTextBounds.Rect;
				rect.X += padding.Left;
				rect.Y = this.ActualPaddedTop + padding.Top;
				var textBounds = new TextBounds(rect, rawTextBounds.IsRightToLeft);
				if (this.Visibility == TextViewLineVisibility.Hidden)
					textBounds.IsYValid = false;

				// Join runs
				if (joinTextBounds != null) {
					// Runs are merged only when they touch exactly and share a direction, so a
					// bidirectional line yields a separate rectangle for each direction change.
					if ((joinTextBounds.Value.X + joinTextBounds.Value.Width == textBounds.X) &&
						(joinTextBounds.Value.IsRightToLeft == textBounds.IsRightToLeft)) {
						// Can join, so enlarge the rect
						var r = joinTextBounds.Value.Rect;
						r.Width += textBounds.Width;
						var tr = new TextBounds(r, textBounds.IsRightToLeft);
						// An invalid Y in either part makes the merged run invalid.
						if (!textBounds.IsYValid)
							tr.IsYValid = false;
						joinTextBounds = tr;
					} else {
						// Cannot join, so return current run
						yield return joinTextBounds.Value;

						// Reset join to point to next run
						joinTextBounds = textBounds;
					}
				} else {
					// Set join to point to next run
					joinTextBounds = textBounds;
				}
			}

			// Return any remaining run
			if (joinTextBounds != null)
				yield return joinTextBounds.Value;
		}

		/// <summary>
		/// Returns the bounds of text in the specified <see cref="TextPositionRange" />.
		/// </summary>
		/// <param name="positionRange">The range for which to get the bounds.</param>
		/// <returns>The bounds for the specified range as a one or more discrete rectangles for contiguous spans.</returns>
		/// <remarks>If the text starts or ends on this line but spans multiple lines, only the bounds of the text on this view line is returned.</remarks>
		public IEnumerable<TextBounds> GetTextBounds(TextPositionRange positionRange) {
			int characterIndex = layoutLine.StartCharacterIndex + this.PositionToCharacterIndex(positionRange.FirstPosition);
			int endRangeCharacterIndex;
			if (!positionRange.IsZeroLength)
				endRangeCharacterIndex = layoutLine.StartCharacterIndex + this.PositionToCharacterIndex(positionRange.LastPosition);
			else
				endRangeCharacterIndex = characterIndex;

			// Unlike the offset overload, runs here are neither merged nor extended over the line
			// terminator.
			foreach (var rawTextBounds in layoutLine.GetTextBounds(characterIndex, endRangeCharacterIndex - characterIndex, true)) {
				var rect = rawTextBounds.Rect;
				rect.X += padding.Left;
				rect.Y = this.ActualPaddedTop + padding.Top;
				var textBounds = new TextBounds(rect, rawTextBounds.IsRightToLeft);
				if (this.Visibility == TextViewLineVisibility.Hidden)
					textBounds.IsYValid = false;

				// Return the full bounds
				yield return textBounds;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the view line contains a hard line break.
		/// </summary>
		/// <value><see langword="true"/> if the view line contains a hard break; otherwise, <see langword="false"/>.</value>
		public bool HasHardLineBreak {
			get { return layoutLine.HasHardLineBreak; }
		}

		/// <summary>
		/// Gets the indentation level of the line measured in columns.
		/// </summary>
		public int IndentAmount {
			get {
				if (indentAmount != null)
					return indentAmount.Value;
				// The result is a buffer offset even though it is stored in a variable named as an
				// index.
				int characterIndex = this.CharacterIndexToOffset(this.FirstNonWhitespaceCharacterIndex);
				// The indent is measured in space-width columns from pixel positions, so a tab
				// counts as however many columns it is drawn across.
				indentAmount = this.GetCharacterColumn(characterIndex);
				return indentAmount.Value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this view line is part of the first line of the document.
		/// </summary>
		/// <value><see langword="true"/> if this view line is part of the first line of the document; otherwise, <see langword="false" />.</value>
		public bool IsFirstLine {
			get { return (this.StartOffset == 0); }
		}

		/// <summary>
		/// Gets a value indicating whether this view line is part of the last line of the document.
		/// </summary>
		/// <value><see langword="true" /> if this view line is part of the last line of the document; otherwise, <see langword="false" />.</value>
		public bool IsLastLine {
			get { return (this.EndOffset == snapshot.Length); }
		}

		/// <summary>
		/// Gets whether the line only contains whitespace.
		/// </summary>
		public bool IsPureWhitespace {
			get {
				if (isPureWhitespace == null)
					isPureWhitespace = this.FirstNonWhitespaceCharacterIndex >= this.CharacterCount;
				return isPureWhitespace.Value;
			}
		}

		/// <summary>
		/// Indicates whether the character at the specified index is virtual.
		/// </summary>
		/// <param name="characterIndex">The index of the character within the line, as returned by <c>LocationToCharacterIndex</c>.</param>
		/// <param name="includeHardLineBreak">Whether a hard line break counts as virtual.</param>
		/// <returns><see langword="true"/> if the character at <paramref name="characterIndex" /> is virtual; otherwise, <see langword="false" />.</returns>
		public bool IsVirtualCharacter(int characterIndex, bool includeHardLineBreak) {
			// With includeHardLineBreak set, the break character itself counts as virtual; without
			// it, only indexes past the break do.
			return (characterIndex >= layoutLine.CharacterCount - ((includeHardLineBreak && layoutLine.HasHardLineBreak) ? 1 : 0));
		}

		/// <summary>
		/// Gets a value indicating whether the view line is a virtual line, not based on the document text.
		/// </summary>
		public bool IsVirtualLine {
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the view line is a word wrapped line segment.
		/// </summary>
		/// <value><see langword="true" /> if the view line is a word wrapped line segment; otherwise, <see langword="false" />.</value>
		public bool IsWrapped {
			get { return (wordWrapIndex > 0); }
		}

		/// <summary>
		/// Returns the character index where a given bounds position is located within the line.
		/// </summary>
		/// <param name="x">A horizontal bounds location.</param>
		/// <param name="algorithm">Which x-coordinate location algorithm to apply when finding which character that is closest to the given <paramref name="x"/> coordinate.</param>
		/// <returns>The index of the character within the line (implementing <see cref="ITextLayoutLine"/>), or <c>-1</c> if no character could be found.</returns>
		public int LocationToCharacterIndex(int x, LocationToPositionAlgorithm algorithm) {
			// Padding is removed first because layout hit testing uses coordinates relative to the
			// text.
			x -= padding.Left;
			// The hit test uses the baseline as Y so that only the horizontal position decides the
			// character.
			var characterIndex = layoutLine.HitTest(new Point(x, (int)layoutLine.Baseline));
			if (characterIndex == -1) {
				// Hit-testing failed, so use the nearest end of the line when the algorithm allows it
				if ((algorithm != LocationToPositionAlgorithm.BestFit) && (algorithm != LocationToPositionAlgorithm.Block))
					return -1;
				return (x < 0) ? 0 : this.CharacterCount;
			}

			var result = characterIndex - layoutLine.StartCharacterIndex;

			switch (algorithm) {
				case LocationToPositionAlgorithm.BestFit: {
					var bounds = layoutLine.GetCharacterBounds(characterIndex, true);
					// Clicking in the trailing half of a left-to-right character, or the leading
					// half of a right-to-left one, moves to the next caret stop.
					var useNextCaretStop = (x < bounds.X + bounds.Width / 2) ? bounds.IsRightToLeft : !bounds.IsRightToLeft;
					if (useNextCaretStop)
						result = layoutLine.GetNextCaretCharacterIndex(characterIndex) - layoutLine.StartCharacterIndex;
					return result;
				}
				case LocationToPositionAlgorithm.Absolute:
					// Absolute gives -1 past the text of a line without a hard break, such as a
					// wrapped segment or the last line, so a click there is not a hit.
					if (!this.HasHardLineBreak && (result >= this.CharacterCount))
						return -1;
					return result;
				default:
					return result;
			}
		}

		/// <summary>
		/// Returns the offset closest to a given bounds position within the line.
		/// </summary>
		/// <param name="x">A horizontal bounds location.</param>
		/// <param name="algorithm">Which x-coordinate location algorithm to apply when finding which character the x-coordinate belongs to.</param>
		/// <returns>A buffer offset or <c>-1</c> if no character could be found.</returns>
		public int LocationToOffset(int x, LocationToPositionAlgorithm algorithm) {
			var characterIndex = this.LocationToCharacterIndex(x, algorithm);
			if (characterIndex != -1)
				return this.CharacterIndexToOffset(characterIndex);
			return -1;
		}

		/// <summary>
		/// Returns the buffer position closest to a given bounds position within the line.
		/// </summary>
		/// <param name="x">A horizontal bounds location.</param>
		/// <param name="algorithm">Which x-coordinate location algorithm to apply when finding which character the x-coordinate belongs to.</param>
		/// <returns>The character position closest to a location, or an empty position if no character could be found.</returns>
		public TextPosition LocationToPosition(int x, LocationToPositionAlgorithm algorithm) {
			return this.LocationToPosition(x, algorithm, false);
		}

		/// <summary>
		/// Returns the buffer position closest to a given bounds position within the line.
		/// </summary>
		/// <param name="x">A horizontal bounds location.</param>
		/// <param name="algorithm">Which x-coordinate location algorithm to apply when finding which character the x-coordinate belongs to.</param>
		/// <param name="hotTrack">A value indicating whether this is for hot track, which allows positions in virtual space past the end of the line.</param>
		/// <returns>The character position closest to a location, or an empty position if no character could be found.</returns>
		public TextPosition LocationToPosition(int x, LocationToPositionAlgorithm algorithm, bool hotTrack) {
			// Check for virtual space past the end of the line
			if (hotTrack || view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled) {
				var bounds = this.Bounds;
				if (x >= bounds.Right) {
					var characterSize = this.ChunkProviderBase.SpaceWidth;
					// BestFit adds half a space width to round to the nearest column; for example
					// with a width of 8, x 13 past the right edge gives (13+4)/8 = 2 columns.
					var result = ((x - bounds.Right + ((algorithm == LocationToPositionAlgorithm.BestFit) ? characterSize / 2 : 0)) / characterSize);
					var position = this.EndPosition;
					return new TextPosition(position.Line, position.Character + result, false);
				}
			}
			
			int offset = this.LocationToOffset(x, algorithm);

			if (offset == -1)
				return TextPosition.Empty;

			var result2 = view.OffsetToPosition(offset);
			// At the start offset the position is marked as lying at the start of this line, so a
			// wrapped segment does not resolve to the end of the previous segment.
			if (offset == this.StartOffset)
				// Keep the position at the start of this line
				return new TextPosition(result2, true);
			return result2;
		}

		/// <summary>
		/// Gets the greatest position that a point on the line could refer to.
		/// </summary>
		/// <value>The <see cref="EndPosition"/>, with its character maximized if the line has a hard line break or is the last line in the document.</value>
		public TextPosition MaxPosition {
			get {
				var position = this.EndPosition;
				// Only a line that ends its document line can take any column on that line; a
				// wrapped segment stops at its own end.
				if (this.HasHardLineBreak || this.IsLastLine)
					return new TextPosition(position.Line, int.MaxValue, false);
				return position;
			}
		}

		/// <summary>
		/// Gets the <see cref="ITextViewLine" /> after this one, or <see langword="null" /> if it is the last view line in the document.
		/// </summary>
		public ITextViewLine? NextLine {
			get { return view.GetViewLine(this, 1); }
		}

		/// <summary>
		/// Returns the character index within the line for the specified buffer offset.
		/// </summary>
		/// <param name="offset">The buffer offset to find.</param>
		/// <returns>The model (<see cref="ITextLayoutLine" />) index of the character.</returns>
		public int OffsetToCharacterIndex(int offset) {
			// The offset is clamped to the line's text before translation, so offsets in the
			// terminator or outside the line map to its ends.
			offset = Math.Max(this.StartOffset, Math.Min(this.EndOffset, offset));
			return this.ChunkProviderBase.TextProvider.Translate(offset, TextProviderTranslateModes.PreviousCharacterIndex) - layoutLine.StartCharacterIndex;
		}
		
		/// <summary>
		/// Gets the <see cref="TextPositionRange"/> of the view line.
		/// </summary>
		/// <value>The range from <see cref="StartPosition"/> to <see cref="EndPosition"/>.</value>
		public TextPositionRange PositionRange {
			get { return new TextPositionRange(this.StartPosition, this.EndPosition); }
		}

		/// <summary>
		/// Returns the line character index for the specified line position.
		/// </summary>
		/// <param name="position">The line position to find.</param>
		/// <returns>The model (<see cref="ITextLayoutLine" />) index of the character, extended into virtual space if <paramref name="position"/> is past the end of the line.</returns>
		public int PositionToCharacterIndex(TextPosition position) {
			var endPosition = this.EndPosition;
			// Virtual columns past the end are added to the index of the end offset, mirroring
			// CharacterIndexToPosition.
			var characterIndexOffset = position > endPosition ? position.Character - endPosition.Character : 0;
			var offset = view.PositionToOffset(position);
			return this.OffsetToCharacterIndex(offset) + characterIndexOffset;
		}

		/// <summary>
		/// Gets the <see cref="ITextViewLine" /> before this one, or <see langword="null" /> if it is the first view line in the document.
		/// </summary>
		public ITextViewLine? PreviousLine {
			get { return view.GetViewLine(this, -1); }
		}

		/// <summary>
		/// Gets the <see cref="SavePointChangeType" /> for the line;
		/// </summary>
		/// <value>The combined save <see cref="SavePointChangeType" /> for all text changes that affected the line.</value>
		public SavePointChangeType SavePointChangeType
		{
			get { return view.SyntaxEditor.Document.UndoHistory.GetChangeTypeForLineRange(this.StartPosition.Line, this.EndPosition.Line); }
		}
		
		/// <summary>
		/// Gets the view line size.
		/// </summary>
		/// <value>The rectangular bounds size.</value>
		public Size Size {
			get { return new Size(padding.Left + layoutLine.Width + padding.Right, padding.Top + layoutLine.Height + padding.Bottom); }
		}

		/// <summary>
		/// Gets a <see cref="TextSnapshotRange" /> for the view line.
		/// </summary>
		public TextSnapshotRange SnapshotRange {
			get { return new TextSnapshotRange(snapshot, this.TextRange); }
		}

		/// <summary>
		/// Gets a <see cref="TextSnapshotRange" /> for the view line, including the line terminator if present.
		/// </summary>
		public TextSnapshotRange SnapshotRangeIncludingLineTerminator {
			get { return new TextSnapshotRange(snapshot, this.TextRangeIncludingLineTerminator); }
		}

		/// <summary>
		/// Gets the start offset of the line.
		/// </summary>
		/// <value>The buffer offset at the start of the line.</value>
		public int StartOffset {
			get { return startOffset; }
		}

		/// <summary>
		/// Gets the position at the start of the line.
		/// </summary>
		/// <value>The buffer position at the start of the line.</value>
		/// <remarks>May differ from <see cref="VisibleStartPosition"/>.</remarks>
		public TextPosition StartPosition {
			get {
				if (startPosition.IsEmpty)
					startPosition = new TextPosition(snapshot.OffsetToPosition(this.StartOffset), true);
				return startPosition;
			}
		}

		/// <summary>
		/// Gets or sets the tab stop level of the line.
		/// </summary>
		public int TabStopLevel {
			get {
				// The tab size is floored at 1 to avoid dividing by zero; the level is the indent
				// divided by the tab size and rounded down.
				var tabSize = Math.Max(1, view.SyntaxEditor.Document.TabSize);
				return this.IndentAmount / tabSize;
			}
			set {
				// Negative levels are clamped to 0, which removes the indentation.
				var level = Math.Max(0, value);
				var newIndent = view.SyntaxEditor.Document.AutoConvertTabsToSpaces
					? new string(' ', view.SyntaxEditor.Document.TabSize * level)
					: new string('\t', level);

				var textChange = view.CurrentSnapshot.CreateTextChange(TextChangeTypes.AutoIndent, new EditorViewTextChangeOptions(view){ RetainSelection = true});
				// The replaced range runs from the line start to the first non-whitespace
				// character, so all leading whitespace is rewritten and the text after it is kept.
				textChange.ReplaceText(new TextRange(this.StartOffset, this.FirstNonWhitespaceOffset), newIndent);
				textChange.Apply();
			}
		}

		/// <summary>
		/// Gets or sets the text of the line.
		/// </summary>
		/// <value>The text of the line, excluding the line terminator.</value>
		public string Text {
			get { return view.SyntaxEditor.CurrentSnapshot.GetSubstring(this.TextRange); }
			set { view.SyntaxEditor.Document.ReplaceText(TextChangeTypes.TextReplacement, this.TextRange, value); }
		}

		/// <summary>
		/// Gets the text bounds.
		/// </summary>
		/// <value>The text bounds.</value>
		public Rectangle TextBounds {
			get { return new Rectangle(padding.Left, this.ActualPaddedTop + padding.Top, layoutLine.Width, layoutLine.Height); }
		}

		/// <summary>
		/// Gets the offset range spanned by this view line.
		/// </summary>
		/// <value>The <see cref="TextRange" /> of the line.</value>
		public TextRange TextRange {
			get { return new TextRange(this.StartOffset, this.EndOffset); }
		}

		/// <summary>
		/// Gets the offset range spanned by this view line, including the line terminator if present.
		/// </summary>
		/// <value>The <see cref="TextRange" /> of the line, including the line terminator.</value>
		public TextRange TextRangeIncludingLineTerminator {
			get { return new TextRange(this.StartOffset, this.EndOffsetIncludingLineTerminator); }
		}

		/// <summary>
		/// Gets the text size.
		/// </summary>
		/// <value>The text only bounds.</value>
		public Size TextSize {
			get { return new Size(layoutLine.Width, layoutLine.Height); }
		}

		/// <summary>
		/// Gets the height of the line top margin.
		/// </summary>
		public int TopMargin {
			get { return padding.Top; }
		}

		/// <summary>
		/// Returns the text of the view line for debugging purposes.
		/// </summary>
		/// <returns>The text for debugging purposes.</returns>
		public override string ToString() {
			return string.Format(CultureInfo.CurrentCulture, "{0} => {1}", this.VisibleStartPosition, this.TextRangeIncludingLineTerminator);
		}

		/// <summary>
		/// Gets the translation amount.
		/// </summary>
		public int TranslationY {
			get { return translationY; }
		}

		/// <summary>
		/// Gets the owning view.
		/// </summary>
		/// <value>The <see cref="ITextView" /> owning this line.</value>
		public ITextView View {
			get { return view; }
		}

		/// <summary>
		/// Gets the current visibility options for the line.
		/// </summary>
		/// <value>The visibility.</value>
		public TextViewLineVisibility Visibility {
			get { return visibility; }
			internal set { visibility = value; }
		}

		/// <summary>
		/// Enumerates the visible snapshot ranges in the view line. Enumeration of more than one range indicates there are hidden regions in the line.
		/// </summary>
		/// <value>The visible <see cref="ITextSnapshot"/> ranges of the line.</value>
		public IEnumerable<TextSnapshotRange> VisibleSnapshotRanges {
			get {
				// The field is never set here, so the ranges are recomputed on each enumeration.
				if (visibleSnapshotRanges == null) {
					var lineRange = this.TextRangeIncludingLineTerminator;
					foreach (var visibleRange in this.ChunkProviderBase.GetVisibleTextRanges()) {
						if (visibleRange.IntersectsWith(lineRange))
							yield return new TextSnapshotRange(snapshot, Math.Max(visibleRange.StartOffset, lineRange.StartOffset), Math.Min(visibleRange.EndOffset, lineRange.EndOffset));
					}
				}
			}
		}

		/// <summary>
		/// Gets the start position excluding a collapsed region hidden at the start of the line.
		/// </summary>
		/// <value>The start position of the visible region.</value>
		/// <remarks>May differ from <see cref="StartPosition"/>.</remarks>
		public TextPosition VisibleStartPosition {
			get {
				if (visibleStartPosition.IsEmpty) {
					
					// Check for left-side hidden collapsed region
					int hiddenCharCount = 0;
					var firstVisibleRange = this.ChunkProviderBase.GetVisibleTextRanges().FirstOrDefault();
					// The left side is hidden only when the first visible range starts after this
					// line's start.
					if (startOffset < firstVisibleRange.StartOffset) {
						var r = this.GetIntraTextSpacerTag(0);
						if ((r != null) && (r.Tag != null) && (r.Tag.Key != null)) {
							bool isCollapsedRegion = false;
							// A spacer of zero width at the line start is treated as a collapsed
							// region, and the characters it covers up to its end are skipped.
							if (r.Tag.Size.Width == 0)
								isCollapsedRegion = true;

							if (isCollapsedRegion)
								hiddenCharCount = Math.Max(0, r.SnapshotRange.EndOffset - startOffset);
						}
					}

					if (hiddenCharCount > 0)
						visibleStartPosition = snapshot.OffsetToPosition(startOffset + hiddenCharCount);
					else
						visibleStartPosition = this.StartPosition;
				}
				return visibleStartPosition;
			}
		}
		/// <summary>
		/// Gets the index of the line among the word wrapped segments of its document line.
		/// </summary>
		/// <value>A zero-based index of the wrapped line segment.</value>
		public int WordWrapIndex {
			get { return wordWrapIndex; }
		}
	}
}
