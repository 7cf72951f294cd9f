/*
 * Represents one visual row of a text view, which is one word-wrap segment of a document line, and
 * translates between snapshot offsets, text positions, layout character indexes and pixel
 * locations. The constructor takes the layout line at the wrap index from a shared formatting set
 * cache. It converts that line's character range into snapshot offsets through the cache's text
 * provider, then collects the intra-line spacer tags whose margins pad the row's top and bottom.
 * Offsets, positions, bounds and whitespace facts are cached in fields, and UpdateSnapshot,
 * UpdateStartOffset, UpdateTop, UpdateBounds and the Change setter shift or clear them as the view
 * scrolls or text is edited. Pixel results add the left and top margins and Top to the layout
 * line's local coordinates, and hit-tests subtract the left margin before asking the layout line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
    /// <summary>
    /// Contains information about a view line.
    /// </summary>
    internal class ViewLine : ITextViewLine, ITextRangeProvider {
        /// <summary>
        /// Null means Bounds must rebuild the rectangle on its next read. UpdateBounds and any
        /// Change other than None clear it, while UpdateTop only moves its Y.
        /// </summary>
        private Rectangle? bounds;
        /// <summary>
        /// Stored relative to the layout line's StartCharacterIndex and filled on first read by
        /// either the property or GetFirstNonWhitespaceCharacterIndex.
        /// </summary>
        private int? cachedFirstNonWhitespaceCharacterIndex;
        private int? cachedIndentAmount;
        private TextViewLineChange change;
        /// <summary>
        /// Snapshot offset just past this row including any hard line break; UpdateStartOffset
        /// shifts it by the same delta as cachedStartOffset.
        /// </summary>
        private int cachedEndOffsetIncludingLineTerminator;
        /// <summary>
        /// TextPosition.Empty marks the position as not yet computed; UpdateSnapshot resets it to
        /// Empty.
        /// </summary>
        private TextPosition cachedEndPosition = TextPosition.Empty;
        private bool? cachedIsPureWhitespace;
        private TextPosition cachedStartPosition = TextPosition.Empty;
        private TextPosition cachedVisibleStartPosition = TextPosition.Empty;
        private int cachedStartOffset;
        private ITextSnapshot currentSnapshot;
        private readonly FormattingSetCache formattingSetCache;
        /// <summary>
        /// Stays null until at least one spacer range adds a top or bottom margin to this row.
        /// </summary>
        private IList<TagSnapshotRange<IIntraLineSpacerTag>> includedIntraLineSpacerRanges;
        /// <summary>
        /// Top and Bottom come from intra-line spacer tags, Left and Right from UpdateBounds; every
        /// pixel calculation in this class adds these around the layout line.
        /// </summary>
        private Padding spacerMargins;
        private readonly ITextLayoutLine textLine;
        private int top;
        /// <summary>
        /// Accumulated or replaced vertical movement recorded by UpdateTop, reset to zero when
        /// Change is set to None.
        /// </summary>
        private int translationY;
        private readonly ITextView view;
        private IEnumerable<TextSnapshotRange> visibleTextRanges;
        /// <summary>
        /// Zero for the first row of a document line; also the index of this row's layout line in
        /// formattingSetCache.Lines.
        /// </summary>
        private readonly int wordWrapIndex;
        private TextViewLineVisibility visibility;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewLine"/> class.
        /// </summary>
        /// <param name="view">An <see cref="ITextView"/> that is the parent of the <see cref="T:ITextViewLine"/>.</param>
        /// <param name="formattingSetCache">The formatting set cache that holds the layout lines.</param>
        /// <param name="wordWrapIndex">The word wrap index (when wrapped this is a positive integer).</param>
        public ViewLine(ITextView view, FormattingSetCache formattingSetCache, int wordWrapIndex) {
            if (view == null) {
                throw new ArgumentNullException(nameof(view));
            }
            if (formattingSetCache == null) {
                throw new ArgumentNullException(nameof(formattingSetCache));
            }
            // The range check guarantees that the Lines lookup below is valid.
            if (wordWrapIndex < 0 || wordWrapIndex >= formattingSetCache.Lines.Count) {
                throw new ArgumentOutOfRangeException(nameof(wordWrapIndex));
            }

            this.view = view;
            this.formattingSetCache = formattingSetCache;
            this.wordWrapIndex = wordWrapIndex;
            this.textLine = formattingSetCache.Lines[wordWrapIndex];

            this.currentSnapshot = view.CurrentSnapshot;

            var textProvider = formattingSetCache.TextProvider;
            // Start and end are translated from layout character indexes with different modes; the
            // end index covers all CharacterCount characters, so it lands past any line
            // terminator.
            this.cachedStartOffset = textProvider.Translate(this.textLine.StartCharacterIndex, TextProviderTranslateModes.GreedyTranslation);
            this.cachedEndOffsetIncludingLineTerminator = textProvider.Translate(this.textLine.StartCharacterIndex + this.textLine.CharacterCount, (TextProviderTranslateModes)3);

            // Must run after the offsets are set, because spacer matching reads
            // TextRangeIncludingLineTerminator.
            this.ProcessIntraLineSpacerRanges();
        }

        /// <summary>
        /// Processes the intra-line spacer ranges.
        /// </summary>
        private void ProcessIntraLineSpacerRanges() {
            // A spacer range raises the top margin when its start offset falls in this row, and
            // raises the bottom margin when its end offset falls in this row or when this row ends
            // at the snapshot's length. For example, two tags with top margins 4 and 10 starting
            // in this row give Top 10, not 14. A range is added to the included list once, even if
            // it sets both margins.
            var intraLineSpacerRanges = this.formattingSetCache.IntraLineSpacerRanges;
            if (intraLineSpacerRanges != null) {
                var textRange = this.TextRangeIncludingLineTerminator;

                foreach (var spacerRange in intraLineSpacerRanges) {
                    var intraLineSpacerTag = spacerRange?.Tag;
                    if (intraLineSpacerTag != null) {
                        var included = false;

                        if (intraLineSpacerTag.TopMargin > 0) {
                            if (textRange.Contains(spacerRange.SnapshotRange.StartOffset)) {
                                // Ensure only the maximum spacer amount is taken into account
                                this.spacerMargins.Top = Math.Max(this.spacerMargins.Top, intraLineSpacerTag.TopMargin);
                                included = true;
                            }
                        }

                        if (intraLineSpacerTag.BottomMargin > 0) {
                            // The second clause lets a range also pad the bottom whenever this row
                            // reaches the end of the snapshot, whatever offset the range ends at.
                            if ((textRange.Contains(spacerRange.SnapshotRange.EndOffset)) || (textRange.EndOffset == spacerRange.SnapshotRange.Snapshot.Length)) {
                                // Ensure only the maximum spacer amount is taken into account
                                this.spacerMargins.Bottom = Math.Max(this.spacerMargins.Bottom, intraLineSpacerTag.BottomMargin);
                                included = true;
                            }
                        }

                        if (included) {
                            if (this.includedIntraLineSpacerRanges == null) {
                                this.includedIntraLineSpacerRanges = new List<TagSnapshotRange<IIntraLineSpacerTag>>();
                            }
                            this.includedIntraLineSpacerRanges.Add(spacerRange);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the layout segments of the formatting set cache that overlap the view line.
        /// </summary>
        /// <returns>The overlapping layout segments.</returns>
        internal IEnumerable<LayoutSegment> GetLayoutSegments() {
            var segments = this.formattingSetCache.GetLayoutSegments();
            if (segments != null) {
                foreach (var segment in segments) {
                    var segmentTextRange = segment.GetTextRange();
                    // Half-open overlap test: a segment that ends exactly at StartOffset or starts
                    // exactly at EndOffsetIncludingLineTerminator is skipped. Segments are yielded
                    // lazily, so the cache is scanned only as the caller iterates.
                    if ((segmentTextRange.StartOffset < this.EndOffsetIncludingLineTerminator) && (segmentTextRange.EndOffset > this.StartOffset)) {
                        yield return segment;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the formatting set cache.
        /// </summary>
        /// <value>The formatting set cache.</value>
        internal FormattingSetCache FormattingSetCache {
            get { return this.formattingSetCache; }
        }

        /// <summary>
        /// Gets the <see cref="ITextLayoutLine"/>.
        /// </summary>
        /// <value>The <see cref="ITextLayoutLine"/>.</value>
        internal ITextLayoutLine TextLine {
            get { return this.textLine; }
        }

        /// <summary>
        /// Updates the snapshot associated with the view line.
        /// </summary>
        /// <param name="snapshot">The snapshot.</param>
        internal void UpdateSnapshot(ITextSnapshot snapshot) {
            // Only position-based caches are cleared, because positions depend on the snapshot's
            // line structure; offsets are kept and are moved separately through UpdateStartOffset.
            this.currentSnapshot = snapshot;

            this.cachedEndPosition = TextPosition.Empty;
            this.cachedStartPosition = TextPosition.Empty;
            this.visibleTextRanges = null;
            this.cachedVisibleStartPosition = TextPosition.Empty;

            this.formattingSetCache.UpdateSnapshot(snapshot);
        }

        /// <summary>
        /// Updates the bounds.
        /// </summary>
        /// <param name="left">The left bounds.</param>
        /// <param name="right">The right bounds.</param>
        internal void UpdateBounds(int left, int right) {
            // Side margins are stored in the same Padding used for spacer top and bottom, and
            // bounds are cleared so the width is recomputed.
            this.spacerMargins.Left = left;
            this.spacerMargins.Right = right;
            this.bounds = null;
        }

        /// <summary>
        /// Updates the top of the view line.
        /// </summary>
        /// <param name="position">The top position.</param>
        /// <param name="translate">if set to <see langword="true"/> to translate the top; otherwise <see langword="false"/> to set to an absolute position.</param>
        internal void UpdateTop(int position, bool translate) {
            // The delta is measured from the previous top. For example, with top 100 and
            // translationY 5, UpdateTop(120, true) leaves translationY at 25, while UpdateTop(120,
            // false) sets it to 20.
            int delta = position - this.top;
            if (translate) {
                this.translationY += delta;
            } else {
                this.translationY = delta;
            }

            if (delta != 0) {
                this.top = position;
                // Only the Y of cached bounds changes with a move, so the rectangle is patched
                // instead of being rebuilt.
                if (this.bounds != null) {
                    var newBounds = this.bounds.Value;
                    newBounds.Y = this.top;
                    this.bounds = newBounds;
                }
            }
        }

        /// <summary>
        /// Updates the start offset.
        /// </summary>
        /// <param name="delta">The delta.</param>
        internal void UpdateStartOffset(int delta) {
            // Both cached offsets move together, so the row's length stays fixed.
            this.cachedStartOffset += delta;
            this.cachedEndOffsetIncludingLineTerminator += delta;
            // Only the row with wrap index zero forwards the delta, so the cache shared by all
            // rows of one document line is shifted once rather than once per row.
            if (this.wordWrapIndex == 0) {
                this.formattingSetCache.UpdateStartOffset(delta);
            }
        }

        /// <summary>
        /// Gets the top of the view line.
        /// </summary>
        /// <value>The top of the view line.</value>
        internal int Top {
            get { return this.top; }
        }

        /// <inheritdoc />
        public float Baseline => this.TextLine.Baseline;

        /// <inheritdoc />
        public int BottomMargin => spacerMargins.Bottom;

        /// <inheritdoc />
        public Rectangle Bounds {
            get {
                if (this.bounds == null) {
                    // X is always 0. Width and height wrap the layout line in the margins; for
                    // example, left 2, right 3 and layout width 100 give width 105.
                    this.bounds = new Rectangle(
                        0,
                        this.Top,
                        this.spacerMargins.Left + this.TextLine.Width + this.spacerMargins.Right,
                        this.spacerMargins.Top + this.TextLine.Height + this.spacerMargins.Bottom
                    );
                }
                return this.bounds.Value;
            }
        }

        /// <inheritdoc />
        public TextViewLineChange Change {
            get { return change; }
            internal set {
                change = value;
                // Setting None clears the recorded vertical translation; any other change discards
                // cached bounds so size and margins are read again.
                if (change == TextViewLineChange.None) {
                    translationY = 0;
                } else {
                    bounds = null;
                }
            }
        }

        /// <inheritdoc />
        public int CharacterCount => this.TextLine.CharacterCount - (this.TextLine.HasHardLineBreak ? 1 : 0);

        /// <inheritdoc />
        public int CharacterIndexToOffset(int characterIndex) {
            // The index is clamped to 0..CharacterCount, where CharacterCount is the layout count
            // minus one for a hard line break. An index past the end therefore maps to the offset
            // just before the terminator.
            int adjustedCharacterIndex = this.textLine.StartCharacterIndex + Math.Max(0, Math.Min(this.CharacterCount, characterIndex));
            return this.formattingSetCache.TextProvider.Translate(adjustedCharacterIndex, TextProviderTranslateModes.GreedyTranslation);
        }

        /// <inheritdoc />
        public TextPosition CharacterIndexToPosition(int characterIndex) {
            var lastPosition = this.EndPosition;
            int offset = this.CharacterIndexToOffset(characterIndex);

            // Caret positions can be beyond the last character...
            int charIndexOverLastCharacter = characterIndex - this.CharacterCount;
            // For a row of 10 characters whose end position is character 10, index 13 gives
            // character 13 on the same line; that virtual position has no snapshot offset, so the
            // computed offset is not used in this branch.
            if (charIndexOverLastCharacter > 0) {
                return new TextPosition(lastPosition.Line, lastPosition.Character + charIndexOverLastCharacter);
            } else {
                return this.view.OffsetToPosition(offset);
            }
        }

        /// <inheritdoc />
        public int EndOffset => this.cachedEndOffsetIncludingLineTerminator - (this.TextLine.HasHardLineBreak ? 1 : 0);

        /// <inheritdoc />
        public int EndOffsetIncludingLineTerminator => this.cachedEndOffsetIncludingLineTerminator;

        /// <inheritdoc />
        public TextPosition EndPosition {
            get {
                if (this.cachedEndPosition.IsEmpty) {
                    // EndOffset excludes a hard line break by subtracting one from the cached end,
                    // so the line terminator is counted as a single offset.
                    this.cachedEndPosition = this.currentSnapshot.OffsetToPosition(this.EndOffset);
                }
                return this.cachedEndPosition;
            }
        }

        /// <inheritdoc />
        public TextPosition EndPositionIncludingLineTerminator {
            get {
                var endPosition = this.EndPosition;
                // Adds one character for the terminator instead of converting
                // EndOffsetIncludingLineTerminator, which reuses the cached EndPosition.
                if (this.TextLine.HasHardLineBreak) {
                    return new TextPosition(endPosition.Line, endPosition.Character + 1);
                } else {
                    return endPosition;
                }
            }
        }

        public override bool Equals(object obj) {
            var otherItem = obj as ViewLine;
            if (otherItem == null) {
                return false;
            }
            // Two rows are equal when they wrap the same layout line instance and have the same
            // wrap index; snapshot, top and visibility are ignored.
            if (this.TextLine != otherItem.TextLine) {
                return false;
            }
            return (this.wordWrapIndex == otherItem.wordWrapIndex);
        }

        /// <inheritdoc />
        public int FirstNonWhitespaceCharacterIndex {
            get {
                if (!this.cachedFirstNonWhitespaceCharacterIndex.HasValue) {
                    // The snapshot reader is wrapped in Lazy so it is only created if the cache
                    // actually needs to read text; the temporary reader slot is local and
                    // discarded after the call.
                    var textReader = new Lazy<ITextBufferReader>(() => this.currentSnapshot.GetReader(0).BufferReader);
                    ITextBufferReader tempTextReader = null;
                    // The cache returns an absolute layout index, so the row's StartCharacterIndex
                    // is subtracted to make it row-relative.
                    this.cachedFirstNonWhitespaceCharacterIndex = this.formattingSetCache.GetFirstNonWhitespaceOffset(textReader, ref tempTextReader, this.wordWrapIndex) - this.TextLine.StartCharacterIndex;
                }
                return this.cachedFirstNonWhitespaceCharacterIndex.Value;
            }
        }

        /// <inheritdoc />
        public int FirstNonWhitespaceOffset => this.CharacterIndexToOffset(this.FirstNonWhitespaceCharacterIndex);

        /// <inheritdoc />
        public TextBounds GetCharacterBounds(int offset) {
            // The offset is clamped to this row by OffsetToCharacterIndex and then made absolute
            // again for the layout line.
            int characterIndex = this.TextLine.StartCharacterIndex + this.OffsetToCharacterIndex(offset);
            ITextBounds characterBounds = this.TextLine.GetCharacterBounds(characterIndex, false);
            var result = new TextBounds(
                this.spacerMargins.Left + characterBounds.X,
                this.Top + this.spacerMargins.Top + characterBounds.Y,
                characterBounds.Width,
                characterBounds.Height,
                characterBounds.IsRightToLeft
            );
            // A row that is not visible still reports X and size, but flags its Y as invalid for
            // callers.
            if (this.Visibility == TextViewLineVisibility.None) {
                result.IsYValid = false;
            }
            return result;
        }

        /// <inheritdoc />
        public TextBounds GetCharacterBounds(TextPosition position) {
            // The position overload passes true to the layout line where the offset overload
            // passes false, and it can reach virtual columns through PositionToCharacterIndex.
            int characterIndex = this.TextLine.StartCharacterIndex + this.PositionToCharacterIndex(position);
            ITextBounds characterBounds = this.TextLine.GetCharacterBounds(characterIndex, true);
            var result = new TextBounds(
                this.spacerMargins.Left + characterBounds.X,
                this.Top + this.spacerMargins.Top + characterBounds.Y,
                characterBounds.Width,
                characterBounds.Height,
                characterBounds.IsRightToLeft
            );
            if (this.Visibility == TextViewLineVisibility.None) {
                result.IsYValid = false;
            }
            return result;
        }

        /// <inheritdoc />
        public int GetCharacterColumn(int offset) {
            // The left margin is removed so the column counts from the text's edge, and the pixel
            // X is divided by the space width (at least 1) and rounded. For example, with space
            // width 7, X 35 gives column 5 and X 38 gives round(5.43) = 5.
            double x = this.GetCharacterBounds(offset).X - this.spacerMargins.Left;
            return (int)Math.Round(x / Math.Max(1d, (double)this.formattingSetCache.SpaceWidth));
        }

        /// <inheritdoc />
        public int GetCharacterColumn(TextPosition position) {
            int result = this.GetCharacterColumn(this.view.PositionToOffset(position));
            // Positions past the row end are virtual space: with EndPosition at character 10,
            // position 14 adds 4 columns to the column of the end offset.
            if (position > this.EndPosition) {
                result += position.Character - this.EndPosition.Character;
            }
            return result;
        }

        /// <summary>
        /// Gets the first non-whitespace character index in the view line.
        /// </summary>
        /// <param name="textReader">The <see cref="ITextBufferReader"/> which is owned by the snapshot.</param>
        /// <param name="tempTextReader">The temporary text reader created just for this index, if reached.</param>
        /// <returns>The first non-whitespace character index.</returns>
        public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> textReader, ref ITextBufferReader tempTextReader) {
            // Shares the same cache as FirstNonWhitespaceCharacterIndex, but uses the caller's
            // lazy reader and temporary reader so several rows can reuse them.
            if (!this.cachedFirstNonWhitespaceCharacterIndex.HasValue) {
                this.cachedFirstNonWhitespaceCharacterIndex = this.formattingSetCache.GetFirstNonWhitespaceOffset(textReader, ref tempTextReader, this.wordWrapIndex) - this.TextLine.StartCharacterIndex;
            }
            return this.cachedFirstNonWhitespaceCharacterIndex.Value;
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            // Combines the formatting set cache with the wrap index, so rows from the same cache
            // and index hash the same.
            return this.formattingSetCache.GetHashCode() ^ this.wordWrapIndex.GetHashCode();
        }

        /// <inheritdoc />
        public IEnumerable<TagSnapshotRange<TTag>> GetIntraLineSpacerTags<TTag>() where TTag : IIntraLineSpacerTag {
            var intraLineSpacerRanges = this.includedIntraLineSpacerRanges;
            if (intraLineSpacerRanges != null) {
                foreach (var spacerTagSnapshotRange in intraLineSpacerRanges) {
                    // Only ranges kept by ProcessIntraLineSpacerRanges are considered; each
                    // matching tag is rewrapped in a range typed to TTag.
                    if (spacerTagSnapshotRange.Tag is TTag) {
                        yield return new TagSnapshotRange<TTag>(spacerTagSnapshotRange.SnapshotRange, (TTag)spacerTagSnapshotRange.Tag);
                    }
                }
            }
        }

        /// <inheritdoc />
        public TextBounds GetIntraTextSpacerBounds(object key) {
            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }

            // Spacers are matched by their absolute layout character index against this row's
            // [start, end) span, and the key is compared by reference.
            var allSpacers = this.formattingSetCache.Spacers;
            if (allSpacers != null) {
                int start = this.TextLine.StartCharacterIndex;
                int end = start + this.CharacterCount;
                foreach (var spacer in allSpacers) {

                    if (spacer.CharacterIndex < start) {
                        // Not in range
                        continue;
                    } else if (spacer.CharacterIndex < end) {
                        // In range
                        var spacerRange = spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
                        if (spacerRange != null) {
                            var intraLineSpacerTag = spacerRange.Tag;
                            if (intraLineSpacerTag != null) {
                                if (intraLineSpacerTag.Key == key) {
                                    // Bounds are taken from the layout line for the spacer's
                                    // single character; if the layout returns none, the search
                                    // stops and Empty is returned.
                                    var rectangleGlyphBounds = this.TextLine.GetTextBounds(spacer.CharacterIndex, 1, false).FirstOrDefault();
                                    if (rectangleGlyphBounds == null) {
                                        break;
                                    }

                                    var rect = rectangleGlyphBounds.Rect;
                                    rect.X += this.spacerMargins.Left;
                                    // Y is set to the row's top plus the top margin rather than
                                    // the layout Y, so the bounds cover the full row height from
                                    // the text top.
                                    rect.Y = this.Top + this.spacerMargins.Top;
                                    return new TextBounds(rect, rectangleGlyphBounds.IsRightToLeft);
                                }
                            }
                        }
                    }
                }
            }
            // Also returned when the cache has no spacers or no spacer in this row carries the
            // key.
            return TextBounds.Empty;
        }

        /// <inheritdoc />
        public TagSnapshotRange<IIntraTextSpacerTag> GetIntraTextSpacerTag(int offset) {
            var allSpacers = this.formattingSetCache.Spacers;
            if (allSpacers != null) {
                // The argument is treated as a character index relative to this row, not a
                // snapshot offset; VisibleStartPosition passes 0 for the row's first character.
                int characterIndex = this.TextLine.StartCharacterIndex + offset;

                foreach (var spacer in allSpacers) {
                    // The first spacer at that index with a typed range and non-null tag wins;
                    // null is returned otherwise.
                    if (spacer.CharacterIndex == characterIndex) {
                        var spacerRange = spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
                        if ((spacerRange != null) && (spacerRange.Tag != null)) {
                            return spacerRange;
                        }
                    }
                }
            }
            return null;
        }

        /// <inheritdoc />
        public IEnumerable<TagSnapshotRange<TTag>> GetIntraTextSpacerTags<TTag>() where TTag : IIntraTextSpacerTag {
            var allSpacers = this.formattingSetCache.Spacers;
            if (allSpacers != null) {
                // Same [start, end) row filter as GetIntraTextSpacerBounds; spacers at or past end
                // are skipped but the loop keeps scanning.
                int start = this.TextLine.StartCharacterIndex;
                int end = start + this.CharacterCount;

                foreach (var spacer in allSpacers) {
                    if (spacer.CharacterIndex < start) {
                        continue;
                    } else if (spacer.CharacterIndex < end) {
                        // In range
                        var spacerRange = spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
                        if (spacerRange != null) {
                            var intraLineSpacerTag = spacerRange.Tag;
                            if ((intraLineSpacerTag != null) && (intraLineSpacerTag is TTag)) {
                                yield return new TagSnapshotRange<TTag>(spacerRange.SnapshotRange, (TTag)intraLineSpacerTag);
                            }
                        }
                    }
                }
            }
        }

        /// <inheritdoc />
        public IEnumerable<TextBounds> GetTextBounds(TextRange textRange) {
            // Both ends are clamped into this row by OffsetToCharacterIndex, so a range spanning
            // several rows yields only this row's part.
            int start = this.textLine.StartCharacterIndex + this.OffsetToCharacterIndex(textRange.FirstOffset);
            int end = textRange.IsZeroLength
              ? start
              : this.textLine.StartCharacterIndex + this.OffsetToCharacterIndex(textRange.LastOffset);

            // When the range reaches past the terminator, the end grows by one so the line break
            // itself is included. For example, with EndOffset 10 and
            // EndOffsetIncludingLineTerminator 11, the range 5..11 ends at index 10 and is raised
            // to 11.
            if ((this.HasHardLineBreak) && (textRange.FirstOffset <= this.EndOffset) && (textRange.LastOffset >= this.EndOffsetIncludingLineTerminator)) {
                end++;
            }

            TextBounds? result = null;
            // Adjacent runs are merged: when the previous rectangle's right edge equals the new X
            // and both share a direction, the width grows; otherwise the previous one is yielded.
            // Rectangles at X 0 width 7 and X 7 width 7 become one at X 0 width 14.
            foreach (var charBounds in this.textLine.GetTextBounds(start, end - start, true)) {
                var bounds = charBounds.Rect;
                bounds.X += this.spacerMargins.Left;
                bounds.Y = this.Top + this.spacerMargins.Top;
                var newTextBounds = new TextBounds(bounds, charBounds.IsRightToLeft);
                if (this.visibility == TextViewLineVisibility.None) {
                    newTextBounds.IsYValid = false;
                }

                if (result == null) {
                    result = newTextBounds;
                } else {
                    var existingResult = result.Value;

                    if (
                    (existingResult.X + existingResult.Width == newTextBounds.X) &&
                    (existingResult.IsRightToLeft == newTextBounds.IsRightToLeft)
                  ) {
                        var newTextBoundsRect = existingResult.Rect;
                        newTextBoundsRect.Width += newTextBounds.Width;
                        var mergedTextBounds = new TextBounds(newTextBoundsRect, newTextBounds.IsRightToLeft);
                        // An invalid Y on any merged piece makes the merged bounds invalid too.
                        if (!newTextBounds.IsYValid) {
                            mergedTextBounds.IsYValid = false;
                        }
                        result = mergedTextBounds;
                    } else {
                        yield return existingResult;

                        result = newTextBounds;
                    }
                }
            }

            // The last pending rectangle is yielded only after the loop; nothing is yielded when
            // the layout returns no runs.
            if (result != null) {
                yield return result.Value;
            }
        }

        /// <inheritdoc />
        public IEnumerable<TextBounds> GetTextBounds(TextPositionRange positionRange) {
            int start = this.TextLine.StartCharacterIndex + this.PositionToCharacterIndex(positionRange.FirstPosition);
            int end = positionRange.IsZeroLength
              ? start
              : this.TextLine.StartCharacterIndex + this.PositionToCharacterIndex(positionRange.LastPosition);
            // Unlike the offset overload, runs are not merged and the line break is not added;
            // virtual columns can still extend the range through PositionToCharacterIndex.
            foreach (var charBounds in this.TextLine.GetTextBounds(start, end - start, true)) {
                var bounds = charBounds.Rect;
                bounds.X += this.spacerMargins.Left;
                bounds.Y = this.Top + this.spacerMargins.Top;
                var newTextBounds = new TextBounds(bounds, charBounds.IsRightToLeft);
                if (this.visibility == TextViewLineVisibility.None) {
                    newTextBounds.IsYValid = false;
                }
                yield return newTextBounds;
            }
        }

        /// <inheritdoc />
        public bool HasHardLineBreak => this.TextLine.HasHardLineBreak;

        /// <inheritdoc />
        public int IndentAmount {
            get {
                if (!this.cachedIndentAmount.HasValue) {
                    // Indent is the pixel column of the first non-whitespace character measured in
                    // space widths, so tabs and proportional fonts are counted by their drawn
                    // width.
                    int offset = this.CharacterIndexToOffset(this.FirstNonWhitespaceCharacterIndex);
                    this.cachedIndentAmount = this.GetCharacterColumn(offset);
                }
                return this.cachedIndentAmount.Value;
            }
        }

        /// <inheritdoc />
        public bool IsFirstLine => (this.StartOffset == 0);

        /// <inheritdoc />
        public bool IsLastLine => (this.EndOffset == this.currentSnapshot.Length);

        /// <inheritdoc />
        public bool IsPureWhitespace {
            get {
                if (this.cachedIsPureWhitespace == null) {
                    // True when no non-whitespace character lies before CharacterCount; an empty
                    // row gives 0 >= 0 and is pure whitespace.
                    this.cachedIsPureWhitespace = (this.FirstNonWhitespaceCharacterIndex >= this.CharacterCount);
                }
                return this.cachedIsPureWhitespace.Value;
            }
        }

        /// <inheritdoc />
        public bool IsVirtualCharacter(int characterIndex, bool isCaret) {
            // For a caret the terminator is excluded, so it counts as virtual. With 11 layout
            // characters and a hard break, index 10 is virtual for a caret, while for other uses
            // only index 11 and beyond are.
            return characterIndex >= this.TextLine.CharacterCount - ((isCaret && this.TextLine.HasHardLineBreak) ? 1 : 0);
        }

        /// <inheritdoc />
        public bool IsVirtualLine => false;

        /// <inheritdoc />
        public bool IsWrapped => (this.wordWrapIndex > 0);

        /// <inheritdoc />
        public int LocationToCharacterIndex(int point, LocationToPositionAlgorithm algorithm) {
            // The incoming X is in view coordinates and the left margin is removed; the hit test
            // uses the baseline, so only X decides the result.
            point -= this.spacerMargins.Left;

            int characterIndex = this.TextLine.HitTest(new Point(point, (int)this.TextLine.Baseline));
            // A miss returns -1 except for BestFit and Block, which clamp to the line start or end
            // depending on the side of the click.
            if (characterIndex == -1) {
                // A miss returns -1 except for BestFit and Block, which clamp to the line start or
                // end depending on the side of the click.
                if ((algorithm != LocationToPositionAlgorithm.BestFit) && (algorithm != LocationToPositionAlgorithm.Block)) {
                    return -1;
                }
                if (point < 0) {
                    return 0;
                } else {
                    return this.CharacterCount;
                }
            } else {
                // The hit index is absolute in the layout line and is made relative to this row.
                int adjustedCharacterIndex = characterIndex - this.textLine.StartCharacterIndex;

                switch (algorithm) {
                    case LocationToPositionAlgorithm.BestFit: {
                        var charBounds = this.TextLine.GetCharacterBounds(characterIndex, true);
                        bool fullCharForward;
                        // A click on the trailing half of a character moves to the next caret
                        // stop, and the trailing side flips for right-to-left text. For example, a
                        // left-to-right character at X 70 width 10 clicked at 76 (76 >= 75)
                        // advances past it.
                        if (point < charBounds.X + (charBounds.Width / 2)) {
                            fullCharForward = charBounds.IsRightToLeft;
                        } else {
                            fullCharForward = !charBounds.IsRightToLeft;
                        }

                        if (fullCharForward) {
                            return this.TextLine.GetNextCaretCharacterIndex(characterIndex) - this.TextLine.StartCharacterIndex;
                        } else {
                            return adjustedCharacterIndex;
                        }
                    }
                    case LocationToPositionAlgorithm.Absolute:
                        // Absolute accepts the index past the last character only on rows ending
                        // with a hard break; on a soft-wrapped row that index is a miss.
                        if ((this.HasHardLineBreak) || (adjustedCharacterIndex < this.CharacterCount)) {
                            return adjustedCharacterIndex;
                        } else {
                            return -1;
                        }
                    default:
                        return adjustedCharacterIndex;
                }
            }
        }

        /// <inheritdoc />
        public int LocationToOffset(int point, LocationToPositionAlgorithm algorithm) {
            // A -1 miss is passed through unchanged instead of being translated as an index.
            int characterIndex = this.LocationToCharacterIndex(point, algorithm);
            if (characterIndex != -1) {
                return this.CharacterIndexToOffset(characterIndex);
            } else {
                return -1;
            }
        }

        /// <inheritdoc />
        public TextPosition LocationToPosition(int point, LocationToPositionAlgorithm algorithm) {
            return this.LocationToPosition(point, algorithm, false);
        }

        /// <inheritdoc />
        public TextPosition LocationToPosition(int point, LocationToPositionAlgorithm algorithm, bool allowVirtualSpace) {
            // Past the right edge, virtual space is counted in whole space widths; BestFit adds
            // half a space to round. With Right 200, space 8 and point 213, BestFit gives (13 + 4)
            // / 8 = 2 and other algorithms give 13 / 8 = 1.
            if (allowVirtualSpace || this.view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled) {
                var rect = this.Bounds;
                if (point >= rect.Right) {
                    int space = this.formattingSetCache.SpaceWidth;
                    int virtualSpaces = (point - rect.Right + (algorithm == LocationToPositionAlgorithm.BestFit ? space / 2 : 0)) / space;
                    TextPosition endPosition = this.EndPosition;
                    return new TextPosition(endPosition.Line, endPosition.Character + virtualSpaces);
                }
            }

            int offset = this.LocationToOffset(point, algorithm);
            if (offset != -1) {
                var offsetPosition = this.view.OffsetToPosition(offset);
                // A hit on the row's first offset is built with the same extra flag that
                // StartPosition uses.
                if (offset == this.StartOffset) {
                    return new TextPosition(offsetPosition, true);
                } else {
                    return offsetPosition;
                }
            }

            // Returned when the hit test misses and the algorithm does not clamp.
            return TextPosition.Empty;
        }

        /// <inheritdoc />
        public TextPosition MaxPosition {
            get {
                var endPosition = this.EndPosition;
                // Rows ending in a hard break, and the last row, allow any column through
                // int.MaxValue; a soft-wrapped row is capped at its end position so the caret
                // flows to the next row.
                return (this.HasHardLineBreak) || (this.IsLastLine)
                    ? new TextPosition(endPosition.Line, int.MaxValue)
                    : endPosition;
            }
        }

        /// <inheritdoc />
        public ITextViewLine NextLine => this.View.GetViewLine(this, 1);

        /// <inheritdoc />
        public int OffsetToCharacterIndex(int offset) {
            // The offset is clamped to StartOffset..EndOffset before translation, and a negative
            // result is raised to 0, so the index is always within this row.
            offset = Math.Max(this.StartOffset, Math.Min(this.EndOffset, offset));
            int adjustedCharacterIndex = this.formattingSetCache.TextProvider.Translate(offset, TextProviderTranslateModes.NoTranslation) - this.textLine.StartCharacterIndex;
            return Math.Max(0, adjustedCharacterIndex);
        }

        /// <inheritdoc />
        public TextPositionRange PositionRange => new TextPositionRange(this.StartPosition, this.EndPosition);

        /// <inheritdoc />
        public int PositionToCharacterIndex(TextPosition position) {
            var lastPosition = this.EndPosition;

            // Caret positions can be beyond the last character...
            int charIndexOverLastCharacter = position > lastPosition ? position.Character - lastPosition.Character : 0;

            int offset = this.view.PositionToOffset(position);
            return this.OffsetToCharacterIndex(offset) + charIndexOverLastCharacter;
        }

        /// <inheritdoc />
        public ITextViewLine PreviousLine => this.View.GetViewLine(this, -1);

        /// <inheritdoc />
        public SavePointChangeType SavePointChangeType => this.view.SyntaxEditor.Document.UndoHistory.GetChangeTypeForLineRange(this.StartPosition.Line, this.EndPosition.Line);

        /// <inheritdoc />
        public Size Size => new Size(
            this.spacerMargins.Left + this.TextLine.Width + this.spacerMargins.Right,
            this.spacerMargins.Top + this.TextLine.Height + this.spacerMargins.Bottom
        );

        /// <inheritdoc />
        public TextSnapshotRange SnapshotRange => new TextSnapshotRange(this.currentSnapshot, this.TextRange);

        /// <inheritdoc />
        public TextSnapshotRange SnapshotRangeIncludingLineTerminator => new TextSnapshotRange(this.currentSnapshot, this.TextRangeIncludingLineTerminator);

        /// <inheritdoc />
        public int StartOffset => this.cachedStartOffset;

        /// <inheritdoc />
        public TextPosition StartPosition {
            get {
                if (this.cachedStartPosition.IsEmpty) {
                    this.cachedStartPosition = new TextPosition(this.currentSnapshot.OffsetToPosition(this.StartOffset), true);
                }
                return this.cachedStartPosition;
            }
        }

        /// <inheritdoc />
        public int TabStopLevel {
            get {
                // Integer division by the tab size (at least 1): an indent of 9 columns with tab
                // size 4 gives level 2.
                int tabSize = Math.Max(1, this.View.SyntaxEditor.Document.TabSize);
                return this.IndentAmount / tabSize;
            }
            set {
                // Ensure it's not negative
                value = Math.Max(0, value);

                // Replaces the leading whitespace, from StartOffset to FirstNonWhitespaceOffset,
                // with value tabs or TabSize times value spaces; level 2 with tab size 4 and
                // spaces gives 8 spaces. The edit is applied as one AutoIndent change that keeps
                // the selection.
                string replacement = this.View.SyntaxEditor.Document.AutoConvertTabsToSpaces
                    ? new string(' ', this.View.SyntaxEditor.Document.TabSize * value)
                    : new string('\t', value);

                var textChange = this.View.CurrentSnapshot.CreateTextChange(
                    TextChangeTypes.AutoIndent,
                    new EditorViewTextChangeOptions(this.View) { RetainSelection = true }
                );
                textChange.ReplaceText(new TextRange(this.StartOffset, this.FirstNonWhitespaceOffset), replacement);
                textChange.Apply();
            }
        }

        /// <inheritdoc />
        public string Text {
            // Reads from the view's current snapshot, not the row's stored one, and leaves the
            // terminator out.
            get { return this.view.CurrentSnapshot.GetSubstring(this.TextRange, LineTerminator.Ignore); }
            set {
                // Replaces only the text between StartOffset and EndOffset, so the line terminator
                // is kept.
                this.view.SyntaxEditor.Document.ReplaceText(
                  TextChangeTypes.TextReplacement,
                  this.TextRange,
                  value
                );
            }
        }

        /// <inheritdoc />
        public Rectangle TextBounds => new Rectangle(this.spacerMargins.Left, this.Top + this.spacerMargins.Top, this.TextLine.Width, this.TextLine.Height);

        /// <inheritdoc />
        public TextRange TextRange {
            get {
                // The range stops before any hard line break; the setter always throws.
                return new TextRange(this.StartOffset, this.EndOffset);
            }
            set {
                throw new NotSupportedException();
            }
        }

        /// <inheritdoc />
        public TextRange TextRangeIncludingLineTerminator => new TextRange(this.StartOffset, this.EndOffsetIncludingLineTerminator);

        /// <inheritdoc />
        public Size TextSize => new Size(this.TextLine.Width, this.TextLine.Height);

        /// <inheritdoc />
        public int TopMargin => this.spacerMargins.Top;

        /// <inheritdoc />
        public override string ToString() {
            // Shows a marker character, the visible start position and the full range including
            // the terminator.
            return $"\x25CF {this.VisibleStartPosition} {this.TextRangeIncludingLineTerminator}";
        }

        /// <inheritdoc />
        public int TranslationY => this.translationY;

        /// <inheritdoc />
        public ITextView View => this.view;

        /// <inheritdoc />
        public TextViewLineVisibility Visibility {
            get { return this.visibility; }
            internal set { this.visibility = value; }
        }

        /// <inheritdoc />
        public IEnumerable<TextSnapshotRange> VisibleSnapshotRanges {
            get {
                // Each visible range from the cache that intersects this row is clipped to the
                // row. For example, visible 5..30 and row 20..40 give 20..30.
                if (this.visibleTextRanges == null) {
                    var lineTextRange = this.TextRangeIncludingLineTerminator;
                    foreach (var r in this.formattingSetCache.GetVisibleTextRanges()) {
                        if (r.IntersectsWith(lineTextRange)) {
                            yield return new TextSnapshotRange(
                              this.currentSnapshot,
                              Math.Max(r.StartOffset, lineTextRange.StartOffset),
                              Math.Min(r.EndOffset, lineTextRange.EndOffset)
                            );
                        }
                    }
                }
            }
        }

        /// <inheritdoc />
        public TextPosition VisibleStartPosition {
            get {
                if (this.cachedVisibleStartPosition.IsEmpty) {
                    int delta = 0;

                    var firstVisibleTextRange = this.formattingSetCache.GetVisibleTextRanges().FirstOrDefault();
                    // When hidden text starts the row and the row's first character holds a
                    // zero-width intra-text spacer with a key, the visible start skips to the end
                    // of that spacer's range. With StartOffset 100 and a spacer range ending at
                    // 112, delta is 12 and the position of offset 112 is cached.
                    if (this.StartOffset < firstVisibleTextRange.StartOffset) {
                        var intraTextSpacerTagSnapshotRange = this.GetIntraTextSpacerTag(0);
                        if (intraTextSpacerTagSnapshotRange != null) {
                            var intraTextSpacerTag = intraTextSpacerTagSnapshotRange.Tag;
                            if ((intraTextSpacerTag != null) && (intraTextSpacerTag.Key != null) && (intraTextSpacerTag.Size.Width == 0)) {
                                delta = Math.Max(0, intraTextSpacerTagSnapshotRange.SnapshotRange.EndOffset - this.StartOffset);
                            }
                        }
                    }

                    if (delta > 0) {
                        this.cachedVisibleStartPosition = this.currentSnapshot.OffsetToPosition(this.StartOffset + delta);
                    } else {
                        // Without a skip the plain StartPosition is reused, including its start
                        // flag.
                        this.cachedVisibleStartPosition = this.StartPosition;
                    }
                }

                return this.cachedVisibleStartPosition;
            }
        }

        /// <inheritdoc />
        public int WordWrapIndex => this.wordWrapIndex;
    }
}
