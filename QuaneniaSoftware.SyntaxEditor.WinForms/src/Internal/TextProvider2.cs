using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.Internal
{
    /// <summary>Implements a TextProvider for the Quanenia SyntaxEditor</summary>
    class TextProvider2 : ITextProvider
    {
        private List<ITextProviderSpan> textProviderSpans;

        private TextRange textSnapshotRange;
        private IList<TextRange> outliningTagSnapshotRanges;
        private ITextSnapshot textSnapshot;
        private int textProviderCharacterCount = 0;
        private IList<ITextSpacer> textSpacers = null;

        /// <summary>Initializes a new instance of the TextProvider2 class.</summary>
        public TextProvider2(TextSnapshotRange textSnapshotRange, NormalizedTextSnapshotRangeCollection collapsedRegionTagSnapshotRanges, NormalizedTextSnapshotRangeCollection outliningTagSnapshotRanges, ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> intraTextSpacerTagSnapshotRanges)
        {
            // Verify the parameters
            if (outliningTagSnapshotRanges == null)
                throw new ArgumentNullException(nameof(outliningTagSnapshotRanges));
            if (canvas == null)
                throw new ArgumentNullException(nameof(canvas));

            // Read our range
            textSnapshot = textSnapshotRange.Snapshot;
            this.textSnapshotRange = textSnapshotRange.TextRange;
            this.outliningTagSnapshotRanges = outliningTagSnapshotRanges.Select(r => r.TextRange).ToArray();

            // Generate the spans
            generateSpans(canvas, intraTextSpacerTagSnapshotRanges);

            // Determine our computed character count
            textProviderCharacterCount = (textProviderSpans.Count > 0 ? textProviderSpans[textProviderSpans.Count - 1].TextProviderEndOffset : 0);
            // A one-character trailing span is added only when the range reaches the end of the
            // snapshot and the last collapsed region ends exactly there. Length was computed
            // above, before this span exists, so it does not count that character.
            if (
                (textProviderCharacterCount > 0) &&
                (textSnapshotRange.EndOffset == textSnapshot.Length) &&
                ((collapsedRegionTagSnapshotRanges?.Count ?? 0) > 0) &&
                (collapsedRegionTagSnapshotRanges.Last().EndOffset == textSnapshotRange.EndOffset)
                )
            {
                var span = textProviderSpans.Last();
                // The trailing span is added only if real text remains after the last span; if the
                // last span already reaches the range end, nothing is added.
                if (span.EndOffset < textSnapshotRange.EndOffset)
                    textProviderSpans.Add(new TrailingTextProviderSpan(span.TextProviderEndOffset, span.EndOffset, textSnapshotRange.EndOffset));
            }
        }

        /// <summary>Retrieves the span index containing the specified text provider offset.</summary>
        /// <param name="textProviderOffset">The text provider offset.</param>
        /// <returns>
        ///   <para>The positive span index if <c>textProviderOffset</c> exists within a span.</para>
        ///   <para>-1 if no span starts at or before the offset (e.g. the text provider has no spans).</para>
        ///   <para>The bitwise complement of the following span index to indicate that the offset is in between spans.</para>
        /// </returns>
        private int getSpanIndex(int textProviderOffset)
        {
            // Binary search over spans ordered by TextProviderOffset. This relies on the spans
            // being contiguous and ascending, which generateSpans maintains.
            int left = 0, right = textProviderSpans.Count - 1;
            int mid = 0;

            while (left <= right)
            {
                mid = (left + right) / 2;
                if (textProviderSpans[mid].Contains(textProviderOffset))
                    return mid;
                else if (textProviderSpans[mid].TextProviderOffset > textProviderOffset)
                    right = mid - 1;
                else
                    left = mid + 1;
            }

            // When no span contains the offset, this returns the complement of the index of the
            // next span. For example, spans at [0,3) and [5,8) with offset 4 end with right=0, so
            // the result is ~1. An offset before every span leaves right at -1, and -1 is
            // returned.
            if (right >= 0)
                return ~((textProviderSpans[right].TextProviderOffset <= textProviderOffset) ? right + 1 : right);
            else
                return -1;
        }

        /// <summary>Generates the spans from the outlining ranges and the intra-text spacers.</summary>
        private void generateSpans(ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> intraTextSpacerTagSnapshotRanges)
        {
            // Outlining spans are first laid end to end in provider space, so each span's
            // TextProviderOffset is the running sum of the visible character counts before it.
            textProviderSpans = new List<ITextProviderSpan>();

            int textProviderOffset = 0;
            foreach (var outliningTagSnapshotRange in outliningTagSnapshotRanges)
            {
                var span = new OutliningTextProviderSpan(textProviderOffset, outliningTagSnapshotRange.StartOffset, outliningTagSnapshotRange.EndOffset);
                textProviderSpans.Add(span);

                textProviderOffset += span.CharacterCount;
            }

            // Insert special outlining text spacers to cover text spacers
            if (intraTextSpacerTagSnapshotRanges != null)
            {
                // Order the spacers by their starting character offset
                if (intraTextSpacerTagSnapshotRanges.Count > 1)
                    intraTextSpacerTagSnapshotRanges.Sort((x, y) => x.SnapshotRange.StartOffset.CompareTo(y.SnapshotRange.StartOffset));

                var textSpacerList = new List<ITextSpacer>();

                foreach (var intraTextSpacerRange in intraTextSpacerTagSnapshotRanges)
                {
                    var tag = intraTextSpacerRange.Tag;
                    // Ranges without a tag produce no spacer and take no character.
                    if (tag != null)
                    {
                        // Spans are still text-only while spacer offsets are computed, so
                        // Translate ignores earlier spacers. Adding the count of spacers already
                        // created accounts for the one character each takes. Two spacers that both
                        // translate to 5 become 5 and 6.
                        int index = textSpacerList.Count;
                        textProviderOffset = Translate(intraTextSpacerRange.SnapshotRange.StartOffset, TextProviderTranslateModes.TextSpacerSnapshotToTextProvider) + index;
                        var textSpacer = canvas.CreateTextSpacer(textProviderOffset, intraTextSpacerRange, tag.Size, tag.Baseline);
                        textSpacerList.Add(textSpacer);
                    }
                }

                textSpacers = textSpacerList;

                // Insert outlining spans over each text spacer
                int index2 = 0;
                // This counts the spacers inserted so far, which is also how far every later
                // outlining span must move right in provider space.
                int stashedCharacterCount = 0;
                foreach (var textSpacer in textSpacerList)
                {
                    bool inserted = false;
                    // index2 continues from where the previous spacer stopped and never moves
                    // back. That is why the sort above is required.
                    for (; index2 < textProviderSpans.Count; index2++)
                    {
                        // This cast assumes index2 only ever lands on outlining spans. Every
                        // spacer span inserted is stepped over by the ++ on index2.
                        var outliningTextProviderSpan = (OutliningTextProviderSpan)textProviderSpans[index2];
                        // A span's offset still lacks the current shift, so the shift is added
                        // before comparing. The spacer goes in front when it falls at or before
                        // the shifted start.
                        if (textSpacer.CharacterIndex <= outliningTextProviderSpan.TextProviderOffset + stashedCharacterCount)
                        {
                            // The spacer occurs before this span so insert the spacer before the span
                            textProviderSpans.Insert(index2++, new TextSpacerTextProviderSpan(textSpacer.CharacterIndex, textSpacer));
                            // The span at index2 is not shifted here. The next spacer's pass, or
                            // the final loop, shifts it with the updated count.
                            stashedCharacterCount++;
                            inserted = true;
                            break;
                        }
                        else
                        {
                            // The spacer doesn't occur in this span, so shift it's starting text provider offset to account for grown text
                            //   and then continue with the next span
                            outliningTextProviderSpan.TextProviderOffset = outliningTextProviderSpan.TextProviderOffset + stashedCharacterCount;

                            // The span now has its shifted offset, so a spacer index strictly
                            // inside it means the text on either side of the spacer must be
                            // separated.
                            if (textSpacer.CharacterIndex < outliningTextProviderSpan.TextProviderEndOffset)
                            {
                                // The spacer occurs in the middle of this span so split the span
                                var newOutliningTextProviderSpan = outliningTextProviderSpan.Split(textSpacer.CharacterIndex);
                                // Split places the second part at the spacer index. The current
                                // shift is removed here because the next pass over this span adds
                                // the incremented count, which leaves the part one past the
                                // spacer.
                                newOutliningTextProviderSpan.TextProviderOffset -= stashedCharacterCount;

                                textProviderSpans.Insert(++index2, new TextSpacerTextProviderSpan(textSpacer.CharacterIndex, textSpacer));
                                stashedCharacterCount++;

                                // index2 stays on the second part, so the next spacer resumes
                                // inside the remaining text.
                                textProviderSpans.Insert(++index2, newOutliningTextProviderSpan);
                                inserted = true;
                                break;
                            }
                        }
                    }

                    // A spacer past all text is appended without raising the shift count, because
                    // no outlining spans follow it.
                    if (!inserted)
                    {
                        // The spacer occurs after all spans
                        textProviderSpans.Insert(index2++, new TextSpacerTextProviderSpan(textSpacer.CharacterIndex, textSpacer));
                    }
                }

                // Update text provider offsets for spans after any inserted text spacers
                while (index2 < textProviderSpans.Count)
                {
                    var outliningTextProviderSpan = (OutliningTextProviderSpan)textProviderSpans[index2];
                    outliningTextProviderSpan.TextProviderOffset = outliningTextProviderSpan.TextProviderOffset + stashedCharacterCount;
                    index2++;
                }
            }
        }

        /// <summary>Gets whether the last span is the trailing span that covers the end of the snapshot range.</summary>
        private bool HasTrailingSpan
        {
            get
            {
                var span = textProviderSpans.LastOrDefault();
                // Only the trailing span is a spacer with no ITextSpacer, which is how it is
                // recognised.
                return (span != null) && span.IsTextSpacer && (span.TextSpacer == null);
            }
        }

        /// <summary>Gets the index of the first non-whitespace character.</summary>
        /// <value>The index of the first non-whitespace character.</value>
        public int FirstNonWhitespaceCharacterIndex
        {
            get
            {
                // The first visible content wins. A spacer counts as content even when text before
                // it is whitespace.
                foreach (var oldSpan in textProviderSpans)
                {
                    // Text spacers count as non-whitespace
                    if (oldSpan.IsTextSpacer)
                        return oldSpan.TextProviderOffset;

                    // Check characters for non-whitespace
                    for (int i = oldSpan.StartOffset; i < oldSpan.EndOffset; i++)
                        if (!Char.IsWhiteSpace(textSnapshot[i]))
                            return oldSpan.TextProviderOffset + (i - oldSpan.StartOffset);
                }

                // If there are no spans, or only whitespace, the result is Length.
                return this.Length;
            }
        }

        /// <summary>Retrieves the text located at the specified offset.</summary>
        /// <param name="textProviderOffset">The text provider offset.</param>
        /// <param name="characterCount">The number of characters.</param>
        /// <returns>The text located at the specified offset.</returns>
        public string GetSubstring(int textProviderOffset, int characterCount)
        {
            // The whole text of a single span without spacers maps directly to the snapshot
            if ((textProviderOffset == 0) && (characterCount == this.Length) && (textProviderSpans.Count == 1) && ((Spacers?.Count ?? 0) == 0))
                return textSnapshot.GetSubstring(
                    new TextRange(textProviderSpans[0].StartOffset, textProviderSpans[0].EndOffset),
                    LineTerminator.Newline);

            int currentOffset = 0;
            int endOffset = textProviderOffset + characterCount;

            StringBuilder sb = null;

            for (int i = 0; i < textProviderSpans.Count; i++)
            {
                var span = textProviderSpans[i];
                // This is the provider offset where the span begins, used to find how far into the
                // span the read starts.
                int spanStartOffset = currentOffset;

                // Skip spans that lie before the requested offset
                if (currentOffset < textProviderOffset)
                {
                    int spanOffset = textProviderOffset - currentOffset;
                    // Spans that end at or before the requested offset are skipped whole.
                    if (spanOffset >= span.CharacterCount)
                    {
                        currentOffset += span.CharacterCount;
                        continue;
                    }
                    currentOffset += spanOffset;
                }

                string substring;
                int length;
                if (span.IsTextSpacer)
                {
                    length = span.CharacterCount;
                    // Each spacer shows in the text as a single ellipsis character, which matches
                    // its CharacterCount of 1.
                    substring = "…";
                }
                else
                {
                    int sourceOffset = span.StartOffset + (currentOffset - spanStartOffset);
                    // The read is clipped to the span's end, so text hidden between spans is never
                    // included.
                    length = Math.Min(span.EndOffset, sourceOffset + (endOffset - currentOffset)) - sourceOffset;
                    substring = textSnapshot.GetSubstring(sourceOffset, length, LineTerminator.Newline);
                }

                // With at most one span, the piece is returned directly without a builder.
                if ((sb == null) && (textProviderSpans.Count <= 1))
                    return substring;

                if (sb == null)
                    sb = new StringBuilder();

                sb.Append(substring);
                currentOffset += length;

                if (currentOffset >= endOffset)
                    break;
            }

            if (sb != null)
                return sb.ToString();
            // This is reached when the requested offset lies at or past every span.
            return String.Empty;
        }

        /// <summary>Gets the length of the text provider (in the text provider's coordinate space).</summary>
        /// <value>The length of the text provider (in the text provider's coordinate space).</value>
        public int Length
        {
            get { return textProviderCharacterCount; }
            private set { textProviderCharacterCount = value; }
        }

        public void UpdateTextSnapshot(ITextSnapshot textSnapshot)
        {
            this.textSnapshot = textSnapshot;
        }

        /// <summary>Gets the collection of spacers rendered in the text provider.</summary>
        /// <value>The collection of spacers rendered in the text provider.</value>
        public IList<ITextSpacer> Spacers
        {
            get { return textSpacers; }
            private set { textSpacers = value; }
        }

        /// <summary>Translates an offset between the source snapshot and the text provider offset space.</summary>
        /// <param name="offset">The offset to translate.</param>
        /// <param name="translateMode">The direction of the translation.</param>
        public int Translate(int offset, TextProviderTranslateModes translateMode)
        {
            // The negative-index request is read as a flag bit, separate from which direction case
            // is matched below.
            bool returnNegativeIndexes = ((translateMode & TextProviderTranslateModes.ReturnNegativeIndexes) == TextProviderTranslateModes.ReturnNegativeIndexes);

            int textProviderSpanCount = textProviderSpans.Count;

            switch (translateMode)
            {
                case TextProviderTranslateModes.TextSpacerSnapshotToTextProvider:
                case TextProviderTranslateModes.TextSpacerSnapshotToTextProviderWithNegativeIndexes:
                    // If we are beyond the end of the visible region, set the offset to the end (otherwise)
                    //   fall through the loop and never get set because we are actually "after" all spans
                    int originalOffset = offset;
                    bool isInsideOffsetRegion = false;
                    // Offsets at or past the range end map to the end of the last span, unless a
                    // trailing span exists, in which case they are searched like any other offset.
                    if (originalOffset >= textSnapshotRange.EndOffset && !HasTrailingSpan)
                    {
                        offset = (textProviderSpanCount > 0 ? textProviderSpans[textProviderSpanCount - 1].TextProviderEndOffset : 0);
                        // Clamping to the end counts as a hit, so it is never complemented.
                        isInsideOffsetRegion = true;
                    }
                    else if (originalOffset <= textSnapshotRange.StartOffset)
                    {
                        // Offsets at or before the range start map to 0 and, in negative mode,
                        // come back as ~0 unless the first span's text starts there.
                        offset = 0;
                        isInsideOffsetRegion = (textProviderSpanCount > 0) && !textProviderSpans[0].IsTextSpacer && (originalOffset == textProviderSpans[0].StartOffset) && (originalOffset < textProviderSpans[0].EndOffset);
                    }
                    else
                    {
                        offset = 0;
                        foreach (var span in textProviderSpans)
                        {
                            if (!span.IsTextSpacer)
                            {
                                if (originalOffset < span.StartOffset)
                                {
                                    break;
                                }
                                else if (originalOffset < span.EndOffset)
                                {
                                    offset = span.TextProviderOffset + (originalOffset - span.StartOffset);
                                    isInsideOffsetRegion = true;
                                    break;
                                }
                                else
                                {
                                    // The offset is past this text span, so it provisionally maps
                                    // to the span's end. Snapshot text hidden between two spans
                                    // therefore maps to the end of the earlier one.
                                    offset = span.TextProviderEndOffset;
                                }
                            }
                            else if (span.IsCollapsed)
                            {
                                if (originalOffset < span.StartOffset)
                                {
                                    break;
                                }
                                else if (originalOffset < span.EndOffset)
                                {
                                    // Positions inside a collapsed region are not marked as
                                    // inside, so negative mode complements them.
                                    offset = span.TextProviderOffset;
                                    break;
                                }
                                else
                                {
                                    offset = span.TextProviderEndOffset;
                                }
                            }
                        }
                    }

                    // In negative mode, a position that only maps to a boundary is complemented so
                    // the caller can tell it was not visible text.
                    if (returnNegativeIndexes && !isInsideOffsetRegion)
                        offset = ~offset;

                    return offset;

                case TextProviderTranslateModes.TextProviderToTextSpacerSnapshot:
                case TextProviderTranslateModes.TextProviderToTextSpacerSnapshotWithNegativeIndexes:
                    // Binary search for a span containing the offset (or the appropriate index)
                    int spanIndex = getSpanIndex(offset);
                    // Between spans, the complement gives the following span, and the offset is
                    // resolved against its start.
                    if (spanIndex < 0)
                        spanIndex = ~spanIndex;

                    if (spanIndex < textProviderSpanCount)
                    {
                        var span = textProviderSpans[spanIndex];
                        if (span.TextProviderOffset == offset)
                        {
                            // An offset landing on an uncollapsed spacer has no text of its own.
                            // Negative mode resolves it forward to the start of the next text, and
                            // the other mode resolves it backward to the end of the previous text.
                            // If no text exists in that direction, the range boundary is returned.
                            if (span.IsTextSpacer && !span.IsCollapsed)
                            {
                                if (returnNegativeIndexes)
                                {
                                    while (++spanIndex < textProviderSpanCount)
                                    {
                                        span = textProviderSpans[spanIndex];
                                        if (!span.IsTextSpacer)
                                            return span.StartOffset;
                                    }

                                    return textSnapshotRange.EndOffset;
                                }
                                else
                                {
                                    while (--spanIndex >= 0)
                                    {
                                        span = textProviderSpans[spanIndex];
                                        if (!span.IsTextSpacer)
                                            return span.EndOffset;
                                    }

                                    return textSnapshotRange.StartOffset;
                                }
                            }
                            else
                            {
                                // A collapsed spacer or a text span that starts at this offset
                                // maps to its snapshot start.
                                return span.StartOffset;
                            }
                        }
                        else
                        {
                            // Text spans map one to one. For a span at provider 10 starting at
                            // snapshot 40, provider 13 maps to 43.
                            return span.StartOffset + (offset - span.TextProviderOffset);
                        }
                    }
                    else
                    {
                        // If the offset is after the final span, use special logic
                        if (textProviderSpanCount > 0)
                        {
                            var span = textProviderSpans[textProviderSpanCount - 1];
                            if (span.IsOutlining)
                            {
                                // Our ending segment is not a text spacer, so it has a direct relationship of length between text sources and text providers
                                return Math.Min(textSnapshotRange.EndOffset, span.StartOffset + (offset - span.TextProviderOffset));
                            }
                            else
                            {
                                // Return the end character index of the text source start
                                return span.EndOffset;
                            }
                        }
                        else
                        {
                            return textSnapshotRange.EndOffset;
                        }
                    }

                default:
                    return offset;
            }
        }

        public void Offset(int index)
        {
            // This shifts only snapshot coordinates. Provider offsets and Length are unchanged
            // because no text appears or disappears.
            textSnapshotRange = new TextRange(textSnapshotRange.StartOffset + index, textSnapshotRange.EndOffset + index);
            for (int i = outliningTagSnapshotRanges.Count - 1; i >= 0; i--)
            {
                // Writing by index works because the constructor stored these ranges in an array.
                outliningTagSnapshotRanges[i] = new TextRange(outliningTagSnapshotRanges[i].StartOffset + index, outliningTagSnapshotRanges[i].EndOffset + index);
            }
            if (textProviderSpans != null)
            {
                for (int i = textProviderSpans.Count - 1; i >= 0; i--)
                {
                    textProviderSpans[i].Offset(index);
                }
            }
        }

        /// <summary>Gets the collection of outlining tag snapshot ranges used to compute the text provider.</summary>
        /// <value>The collection of outlining tag snapshot ranges used to compute the text provider.</value>
        public IList<TextRange> OutliningTagSnapshotRanges
        {
            get { return outliningTagSnapshotRanges; }
        }

        /// <summary>A span that covers the remaining text after the last outlining range.</summary>
        private class TrailingTextProviderSpan : ITextProviderSpan
        {
            public TrailingTextProviderSpan(int textProviderOffset, int startOffset, int endOffset)
            {
                TextProviderOffset = textProviderOffset;
                StartOffset = startOffset;
                EndOffset = endOffset;
            }

            /// <summary>
            /// The trailing span always takes one provider character but has no ITextSpacer and no
            /// text.
            /// </summary>
            public int CharacterCount
            {
                get { return 1; }
            }

            public bool Contains(int textProviderOffset)
            {
                return (textProviderOffset >= TextProviderOffset) && (textProviderOffset < TextProviderEndOffset);
            }

            public int TextProviderEndOffset
            {
                get { return TextProviderOffset + CharacterCount; }
            }

            public int EndOffset { get; private set; }

            public bool IsCollapsed
            {
                get { return false; }
            }

            public bool IsTextSpacer
            {
                get { return true; }
            }

            public bool IsOutlining
            {
                get { return false; }
            }

            public ITextSpacer TextSpacer
            {
                get { return null; }
            }

            public int TextProviderOffset { get; set; }

            public int StartOffset { get; private set; }

            public void Offset(int delta)
            {
                StartOffset += delta;
                EndOffset += delta;
            }
        }

        /// <summary>A span that represents a text spacer.</summary>
        private class TextSpacerTextProviderSpan : ITextProviderSpan
        {
            public TextSpacerTextProviderSpan(int textProviderOffset, ITextSpacer textSpacer)
            {
                TextProviderOffset = textProviderOffset;
                TextSpacer = textSpacer;

                // The snapshot range comes from the spacer's key. If the key is not a tag snapshot
                // range, the start and end stay 0.
                var tagSnapshotRange = TextSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
                if (tagSnapshotRange != null)
                {
                    StartOffset = tagSnapshotRange.SnapshotRange.StartOffset;
                    EndOffset = tagSnapshotRange.SnapshotRange.EndOffset;
                }
            }

            public int CharacterCount
            {
                get { return 1; }
            }

            public bool Contains(int textProviderOffset)
            {
                return (textProviderOffset >= TextProviderOffset) && (textProviderOffset < TextProviderEndOffset);
            }

            public int TextProviderEndOffset
            {
                get { return TextProviderOffset + CharacterCount; }
            }

            public int EndOffset { get; private set; }

            public bool IsCollapsed
            {
                get
                {
                    if (!IsTextSpacer)
                        return false;

                    var tagSnapshotRange = TextSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
                    if (tagSnapshotRange == null)
                        return false;

                    // The spacer counts as collapsed only when its tag is a collapsed-region tag.
                    // Translate treats it as covering that snapshot range.
                    return tagSnapshotRange.Tag is ICollapsedRegionTag;
                }
            }

            public bool IsTextSpacer
            {
                get { return true; }
            }

            public bool IsOutlining
            {
                get { return false; }
            }

            public ITextSpacer TextSpacer { get; private set; }

            public int TextProviderOffset { get; set; }

            public int StartOffset { get; private set; }

            public void Offset(int delta)
            {
                StartOffset += delta;
                EndOffset += delta;
            }
        }

        /// <summary>A span that maps a visible range of the source snapshot.</summary>
        private class OutliningTextProviderSpan : ITextProviderSpan
        {
            public OutliningTextProviderSpan(int textProviderOffset, int startOffset, int endOffset)
            {
                TextProviderOffset = textProviderOffset;
                StartOffset = startOffset;
                EndOffset = endOffset;
            }

            public int CharacterCount
            {
                get { return EndOffset - StartOffset; }
            }

            public bool Contains(int textProviderOffset)
            {
                return (textProviderOffset >= TextProviderOffset) && (textProviderOffset < TextProviderEndOffset);
            }

            public int TextProviderEndOffset
            {
                get { return TextProviderOffset + CharacterCount; }
            }

            public int EndOffset { get; private set; }

            public bool IsCollapsed
            {
                get { return false; }
            }

            public bool IsTextSpacer
            {
                get { return false; }
            }

            public bool IsOutlining
            {
                get { return true; }
            }

            public ITextSpacer TextSpacer
            {
                get { return null; }
            }

            /// <summary>Splits this span at the specified text provider offset and returns the second part.</summary>
            public OutliningTextProviderSpan Split(int textProviderOffset)
            {
                // Splitting at either end would leave an empty part, so only strictly interior
                // offsets are allowed.
                if ((textProviderOffset <= TextProviderOffset) || (textProviderOffset >= TextProviderEndOffset))
                    throw new ArgumentOutOfRangeException(nameof(textProviderOffset));

                int sourceOffset = StartOffset + (textProviderOffset - TextProviderOffset);
                var span = new OutliningTextProviderSpan(textProviderOffset, sourceOffset, EndOffset);
                // This part keeps the text before the split point. The returned part starts at the
                // same snapshot offset where this one now ends.
                EndOffset = sourceOffset;
                return span;
            }

            public int TextProviderOffset { get; set; }

            public int StartOffset { get; private set; }

            public void Offset(int delta)
            {
                StartOffset += delta;
                EndOffset += delta;
            }
        }

        /// <summary>A span of the text provider.</summary>
        private interface ITextProviderSpan
        {
            int CharacterCount { get; }

            bool Contains(int textProviderOffset);

            int TextProviderEndOffset { get; }

            int EndOffset { get; }

            bool IsCollapsed { get; }

            bool IsTextSpacer { get; }

            bool IsOutlining { get; }

            ITextSpacer TextSpacer { get; }

            int TextProviderOffset { get; set; }

            int StartOffset { get; }

            void Offset(int delta);
        }
    }
}
