using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.Internal {

    /// <summary>
    /// Provides a text provider that wraps a snapshot range and inserts intra-text spacers.
    /// </summary>
    internal class TextProviderWrapper : ITextProvider {
        private List<ISegment> segments;
        private TextRange textRange;
        private IList<TextRange> lineRanges;
        private QuaneniaSoftware.Text.ITextSnapshot snapshot;
        private int textLength;
        private IList<ITextSpacer> spacers;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextProviderWrapper"/> class using the specified snapshot.
        /// </summary>
        /// <param name="range">A <see cref="TextSnapshotRange"/> indicating the range of text being wrapped.</param>
        /// <param name="spacerStartPoints">A <see cref="NormalizedTextSnapshotRangeCollection"/> indicating the start points to insert spacers.</param>
        /// <param name="lineRanges">A <see cref="NormalizedTextSnapshotRangeCollection"/> indicating the line ranges to wrap.</param>
        /// <param name="canvas">The current <see cref="ICanvas"/> instance.</param>
        /// <param name="intraTextSpacerTags">A <see cref="List{T}"/> indicating a collection of intra-text spacer tags to insert.</param>
        /// <exception cref="ArgumentNullException"><c>lineRanges</c> or <c>canvas</c> is a null reference.</exception>
        public TextProviderWrapper(TextSnapshotRange range, NormalizedTextSnapshotRangeCollection spacerStartPoints, NormalizedTextSnapshotRangeCollection lineRanges, ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> intraTextSpacerTags) {
            // Validate
            if ((object)lineRanges == null) {
                throw new ArgumentNullException("lineRanges");
            }
            if ((object)canvas == null) {
                throw new ArgumentNullException("canvas");
            }

            // Initialize
            this.snapshot = range.Snapshot;
            this.textRange = (TextRange)range;
            // Copied into an array so Shift can rewrite entries in place without touching the
            // caller's collection.
            this.lineRanges = lineRanges.Select(r => r.TextRange).ToArray();

            // Update text providers
            this.InitializeSegments(canvas, intraTextSpacerTags);
            // The last segment's end index is the total display length, spacers included; with no
            // segments the length is zero.
            this.Length = (this.segments.Count > 0) ? this.segments[this.segments.Count - 1].GetEndIndex() : 0;

            // Add trailing line break if necessary
            if (this.Length > 0) {
                // Only when the wrapped range reaches the snapshot end and the last spacer start
                // point sits exactly there is a one-character terminator added to cover the gap
                // after the last text segment.
                if (range.EndOffset == this.snapshot.Length) {
                    if (spacerStartPoints?.Count > 0) {
                        if (spacerStartPoints.Last().EndOffset == range.EndOffset) {
                            ISegment lastSegment = this.segments.Last<ISegment>();
                            if (lastSegment.EndOffset < range.EndOffset) {
                                this.segments.Add(new TerminatorSegment(lastSegment.GetEndIndex(), lastSegment.EndOffset, range.EndOffset));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binary search over segments ordered by display index. Returns the containing segment's
        /// position, or the bitwise complement of the position of the segment that would follow the
        /// index, or -1 when the index falls before every segment.
        /// </summary>
        private int FindSegmentIndex(int index) {
            int low = 0;
            int high = this.segments.Count - 1;
            while (low <= high) {
                int middle = (low + high) / 2;
                if (this.segments[middle].Contains(index)) {
                    return middle;
                }
                if (this.segments[middle].GetEndIndex() > index) {
                    high = middle - 1;
                } else {
                    low = middle + 1;
                }
            }
            // On a miss, high is the last segment that ends at or before the index, unless its end
            // index is past the index, in which case the index falls inside it.
            if (high >= 0) {
                if (this.segments[high].GetEndIndex() > index) {
                    return ~high;
                }
                return ~(high + 1);
            }
            return -1;
        }

        /// <summary> Initializes the wrapped text provider.</summary>
        private void InitializeSegments(ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> tagRanges) {
            // Create the original text providers
            this.segments = new List<ISegment>();
            // First pass: one text segment per line, with display indices packed back to back and
            // no spacers yet. For example, lines of 5 and 3 characters get indices 0 and 5.
            int index = 0;
            foreach (var lineRange in this.lineRanges) {
                TextSegment lineSegment = new TextSegment(index, lineRange.StartOffset, lineRange.EndOffset);
                this.segments.Add(lineSegment);
                index += lineSegment.CharacterCount;
            }

            // Create spacers
            if (tagRanges != null) {
                if (tagRanges.Count > 1) {
                    // Spacers must be processed in snapshot order, because each spacer's index
                    // counts the spacers created before it.
                    tagRanges.Sort((x, y) => x.SnapshotRange.StartOffset.CompareTo(y.SnapshotRange.StartOffset));
                }

                List<ITextSpacer> newSpacers = new List<ITextSpacer>();
                foreach (TagSnapshotRange<IIntraTextSpacerTag> tagRange in tagRanges) {
                    IIntraTextSpacerTag tag = tagRange.Tag;
                    if (tag != null) {
                        int spacerCount = newSpacers.Count;
                        // Each earlier spacer occupies one display character, so the translated
                        // text index is pushed right by the number of spacers already created.
                        index = this.Translate(tagRange.SnapshotRange.StartOffset, TextProviderTranslateModes.None) + spacerCount;
                        ITextSpacer newSpacer = canvas.CreateTextSpacer(index, (object)tagRange, tag.Size, tag.Baseline);
                        newSpacers.Add(newSpacer);
                    }
                }
                this.Spacers = newSpacers;

                // Add TextProviders
                int insertedCount = 0, position = 0;
                // Second pass: merges the spacers into the segment list. insertedCount is how far
                // the text segments still to be visited must move right, and position only moves
                // forward because the spacers are sorted.
                foreach (ITextSpacer spacer in newSpacers) {
                    bool inserted = false;
                    for (; position < this.segments.Count; position++) {
                        TextSegment segment = (TextSegment)this.segments[position];
                        // A spacer at or before the segment's shifted start goes in front of it
                        // and the segment is left unchanged; its index is adjusted when the loop
                        // comes back to it.
                        if (spacer.CharacterIndex <= segment.GetIndex() + insertedCount) {
                            this.segments.Insert(position++, new SpacerSegment(spacer.CharacterIndex, spacer));
                            ++insertedCount;
                            inserted = true;
                            break;
                        }

                        // The segment now lies before the spacer, so it takes the shift from all
                        // the spacers inserted so far.
                        segment.SetIndex(segment.GetIndex() + insertedCount);
                        if (spacer.CharacterIndex < segment.GetEndIndex()) {
                            var remainder = segment.Split(spacer.CharacterIndex);
                            // The remainder was split with shifted indices, so the shift is
                            // removed here; the remainder is shifted again when the loop reaches
                            // it.
                            remainder.SetIndex(remainder.GetIndex() - insertedCount); // Restore
                            this.segments.Insert(++position, new SpacerSegment(spacer.CharacterIndex, spacer)); ++insertedCount;
                            this.segments.Insert(++position, remainder);
                            inserted = true;
                            break;
                        }
                    }
                    // A spacer past every text segment is appended after them.
                    if (!inserted) {
                        this.segments.Insert(position++, new SpacerSegment(spacer.CharacterIndex, spacer));
                    }
                }

                // Text segments after the last spacer still need the full shift.
                while (position < this.segments.Count) {
                    TextSegment trailingSegment = (TextSegment)this.segments[position++];
                    trailingSegment.SetIndex(trailingSegment.GetIndex() + insertedCount);
                }
            }
        }

        /// <summary>
        /// Only TerminatorSegment is a spacer segment with no ITextSpacer, so this checks whether
        /// the constructor appended one.
        /// </summary>
        private bool HasTrailingTerminator() {
            var lastSegment = this.segments.LastOrDefault<ISegment>();
            if (lastSegment != null) {
                if (lastSegment.IsSpacer()) {
                    return (lastSegment.GetSpacer() == null);
                }
            }
            return false;
        }

        /// <summary> Gets the first character index that isn't a whitespace character.</summary>
        public int FirstNonWhitespaceCharacterIndex {
            get {
                foreach (ISegment segment in this.segments) {
                    // A spacer counts as non-whitespace, so its index is returned.
                    if (segment.IsSpacer()) {
                        return segment.GetIndex();
                    }
                    int offset = segment.StartOffset;
                    while (offset < segment.EndOffset) {
                        if (!char.IsWhiteSpace(this.snapshot[offset])) {
                            return segment.GetIndex() + (offset - segment.StartOffset);
                        }
                        ++offset;
                    }
                }
                // Returns Length when every character is whitespace or there are no segments.
                return this.Length;
            }
        }

        /// <summary> Gets the substring within the snapshot specified by the absolute character bounds. </summary>
        /// <param name="startIndex">The index of the first character to return.</param>
        /// <param name="length">The maximum number of characters to return.</param>
        /// <returns>A <see cref="string" />.</returns>
        public string GetSubstring(int startIndex, int length) {
            // Fast path: a single text segment with no spacers, with the whole text requested, is
            // read straight from the snapshot.
            if ((startIndex == 0) && (length == this.Length) && this.segments.Count == 1) {
                if ((this.Spacers?.Count ?? 0) == 0) {
                    return this.snapshot.GetSubstring(new TextRange(this.segments[0].StartOffset, this.segments[0].EndOffset), LineTerminator.Native);
                }
            }

            int index = 0;
            int endIndex = startIndex + length;
            StringBuilder stringBuilder = null;
            for (int segmentPosition = 0; segmentPosition < this.segments.Count; ++segmentPosition) {
                var segment = this.segments[segmentPosition];
                int segmentIndex = index;
                string text;
                if (index < startIndex) {
                    int skipCount = startIndex - index;
                    if (skipCount >= segment.CharacterCount) {
                        index += segment.CharacterCount;
                        continue;
                    }
                    index += skipCount;
                }
                int count;
                if (segment.IsSpacer()) {
                    count = segment.CharacterCount;
                    // Spacer and terminator positions come back as one dot per display character,
                    // so the result length matches display indices.
                    text = new string('.', count);
                } else {
                    int offset = segment.StartOffset + (index - segmentIndex);
                    // The count is clipped to the segment end and to the characters still
                    // requested before endIndex.
                    count = Math.Min(segment.EndOffset, offset + (endIndex - index)) - offset;
                    text = this.snapshot.GetSubstring(offset, count, LineTerminator.Native);
                }

                // With a single segment the text is returned directly without a builder.
                if ((stringBuilder != null) || (this.segments.Count > 1)) {
                    if (stringBuilder == null) {
                        stringBuilder = new StringBuilder();
                    }

                    stringBuilder.Append(text);
                } else {
                    return text;
                }
                index += count;
                if (index >= endIndex) {
                    break;
                }
            }

            return stringBuilder == null ? string.Empty : stringBuilder.ToString();
        }

        /// <summary> Gets the number of characters provided by this instance.</summary>
        public int Length {
            get {
                return textLength;
            }
            private set {
                textLength = value;
            }
        }

        public void SetSnapshot(QuaneniaSoftware.Text.ITextSnapshot value) {
            this.snapshot = value;
        }

        /// <summary> Gets the spacers for this instance in the order they are in the text.</summary>
        public IList<ITextSpacer> Spacers {
            get {
                return spacers;
            }
            private set {
                spacers = value;
            }
        }

        /// <summary>
        /// Translates between an offset in the underlying snapshot and an absolute character index for this provider.
        /// </summary>
        /// <param name="offset">The offset or index to translate. </param>
        /// <param name="mode">The <see cref="TextProviderTranslateModes" /> indicating how to perform the translation. </param>
        /// <returns>The translated value. </returns>
        public int Translate(int offset, TextProviderTranslateModes mode) {
            bool isWordBoundary = (mode & TextProviderTranslateModes.WordBoundary) == TextProviderTranslateModes.WordBoundary;
            // The mode is matched exactly; any other combination of flags returns the offset
            // unchanged.
            switch (mode) {
                case TextProviderTranslateModes.None:
                case TextProviderTranslateModes.WordBoundary: {
                    int snapshotOffset = offset;
                    bool found = false;
                    // An offset at or past the range end maps to the end of the last segment,
                    // unless a trailing terminator is present, in which case the segments are
                    // searched.
                    if ((snapshotOffset >= this.textRange.EndOffset) && !this.HasTrailingTerminator()) {
                        offset = (this.segments.Count > 0) ? this.segments[this.segments.Count - 1].GetEndIndex() : 0;
                        found = true;
                    } else if (snapshotOffset <= this.textRange.StartOffset) {
                        offset = 0;
                        found = (this.segments.Count > 0) && !this.segments[0].IsSpacer() && (snapshotOffset == this.segments[0].StartOffset) && (snapshotOffset < this.segments[0].EndOffset);
                    } else {
                        offset = 0;
                        foreach (ISegment item in this.segments) {
                            if (!item.IsSpacer()) {
                                if (snapshotOffset < item.StartOffset) {
                                    break;
                                }
                                if (snapshotOffset < item.EndOffset) {
                                    offset = item.GetIndex() + (snapshotOffset - item.StartOffset);
                                    found = true;
                                    break;
                                } else {
                                    offset = item.GetEndIndex();
                                }
                            } else if (item.CanSplit()) {
                                if (snapshotOffset < item.StartOffset) {
                                    break;
                                }
                                if (snapshotOffset < item.EndOffset) {
                                    offset = item.GetIndex();
                                    break;
                                } else {
                                    offset = item.GetEndIndex();
                                }
                            }
                        }
                    }
                    if (isWordBoundary && !found) {
                        // In word boundary mode a position that is not inside text comes back
                        // complemented, so the caller can tell it apart from an exact hit.
                        offset = ~offset;
                    }
                    return offset;
                }
                case TextProviderTranslateModes.EnableSpacerBreak:
                case TextProviderTranslateModes.WordBoundary | TextProviderTranslateModes.EnableSpacerBreak: {
                    int segmentCount = this.segments.Count;
                    int index = this.FindSegmentIndex(offset);
                    if (index < 0) {
                        index = ~index;
                    }

                    ISegment target;
                    if (index < segmentCount) {
                        target = this.segments[index];
                        // At the exact start of a spacer that cannot split there is no snapshot
                        // text. Word boundary mode moves forward to the next text segment;
                        // otherwise it moves back to the end of the previous one.
                        if (target.GetIndex() == offset) {
                            if (target.IsSpacer() && !target.CanSplit()) {
                                ISegment neighbor;
                                if (isWordBoundary) {
                                    do {
                                        if (++index >= segmentCount) {
                                            return this.textRange.EndOffset;
                                        }

                                        neighbor = this.segments[index];
                                    } while (neighbor.IsSpacer());
                                    return neighbor.StartOffset;
                                }

                                do {
                                    if (--index < 0) {
                                        return this.textRange.StartOffset;
                                    }
                                    neighbor = this.segments[index];
                                } while (neighbor.IsSpacer());
                                return neighbor.EndOffset;

                            }
                            return target.StartOffset;
                        }
                        target = this.segments[index];
                        // Inside a segment the offset moves by its distance from the segment's
                        // display start. For example, a segment at index 10 starting at offset 40
                        // maps index 13 to offset 43.
                        return target.StartOffset + (offset - target.GetIndex());
                    }
                    if (segmentCount > 0) {
                        target = this.segments[segmentCount - 1];
                        if (target.IsText()) {
                            // Past the last segment, a text tail is extended and then clamped to
                            // the range end.
                            return System.Math.Min(this.textRange.EndOffset, target.StartOffset + (offset - target.GetIndex()));
                        }
                        return target.EndOffset;
                    }
                    return this.textRange.EndOffset;
                }
                default:
                    return offset;
            }
        }

        /// <summary>
        /// Moves every range and segment by delta after an edit before the wrapped text. Display
        /// indices are unchanged because segment lengths stay the same.
        /// </summary>
        public void Shift(int delta) {
            textRange = new TextRange(textRange.StartOffset + delta, textRange.EndOffset + delta);
            for (int lineIndex = lineRanges.Count - 1; lineIndex >= 0; --lineIndex) {
                lineRanges[lineIndex] = new TextRange(lineRanges[lineIndex].StartOffset + delta, lineRanges[lineIndex].EndOffset + delta);
            }
            if (this.segments != null) {
                for (int segmentIndex = this.segments.Count - 1; segmentIndex >= 0; --segmentIndex) {
                    this.segments[segmentIndex].Shift(delta);
                }
            }
        }

        public IList<TextRange> GetLineRanges() {
            return lineRanges;
        }

        /// <summary>
        /// A one-character end segment with no ITextSpacer. It reports itself as a spacer so
        /// Translate and GetSubstring treat it as non-text.
        /// </summary>
        private class TerminatorSegment : ISegment {

            private int endOffset;
            private int index;
            private int startOffset;

            public TerminatorSegment(int index, int startOffset, int endOffset) {
                this.SetIndex(index);
                this.StartOffset = startOffset;
                this.EndOffset = endOffset;
            }

            /// <summary> Gets the number of characters. </summary>
            public int CharacterCount => 1;

            /// <summary> Gets whether the specified index is contained by this instance. </summary>
            /// <param name="index">The absolute index.</param>
            /// <returns><c>true</c> if the specified index is contained by this instance; otherwise, <c>false</c>. </returns>
            public bool Contains(int index) {
                return (index >= this.GetIndex() && index < this.GetEndIndex());
            }

            /// <summary>Gets the index of the first character after the text provider.</summary>
            /// <returns>An <see cref="Int32" />.</returns>
            public int GetEndIndex() {
                return this.GetIndex() + this.CharacterCount;
            }

            /// <summary> Gets the index of one position past the last character. </summary>
            public int EndOffset {
                get {
                    return endOffset;
                }
                private set {
                    endOffset = value;
                }
            }

            /// <summary>Gets whether the text provider can be split into multiple providers if requested. </summary>
            public bool CanSplit() {
                return false;
            }

            /// <summary> Gets whether the text provider is a spacer provider. </summary>
            public bool IsSpacer() {
                return true;
            }

            /// <summary>Gets whether the text provider is a text provider.</summary>
            public bool IsText() {
                return false;
            }

            /// <summary> Gets the <see cref="ITextSpacer" /> instance for this provider. </summary>
            public ITextSpacer GetSpacer() {
                return null;
            }

            /// <summary> The absolute index for the text provider. </summary>
            /// <returns>The index for this instance. </returns>
            public int GetIndex() {
                return index;
            }

            /// <summary> Sets the absolute index for the text provider. </summary>
            /// <param name="value">The value of the index to set for this instance. </param>
            public void SetIndex(int value) {
                index = value;
            }

            /// <summary> Gets the index of the first character. </summary>
            public int StartOffset {
                get {
                    return startOffset;
                }
                private set {
                    startOffset = value;
                }
            }

            /// <summary>
            /// Adds the specified amount to the start and end offsets.
            /// </summary>
            /// <param name="delta">The amount to add.</param>
            public void Shift(int delta) {
                this.StartOffset += delta;
                this.EndOffset += delta;
            }
        }

        private class SpacerSegment : ISegment {

            private int endOffset;
            private ITextSpacer spacer;
            private int index;
            private int startOffset;

            public SpacerSegment(int index, ITextSpacer spacer) {
                this.SetIndex(index);
                this.SetSpacer(spacer);
                // A spacer whose key is not a spacer tag range keeps zero offsets.
                if (this.GetSpacer().Key is TagSnapshotRange<IIntraTextSpacerTag> tagRange) {
                    this.StartOffset = tagRange.SnapshotRange.StartOffset;
                    this.EndOffset = tagRange.SnapshotRange.EndOffset;
                }
            }

            /// <summary> Gets the number of characters.</summary>
            public int CharacterCount => 1;

            /// <summary>Gets whether the specified index is contained by this instance. </summary>
            /// <param name="index">The absolute index.</param>
            /// <returns><c>true</c> if the specified index is contained by this instance; otherwise, <c>false</c>.</returns>
            public bool Contains(int index) {
                return ((index >= this.GetIndex()) && (index < this.GetEndIndex()));
            }

            /// <summary>Gets the index of the first character after the text provider.</summary>
            /// <returns>An <see cref="Int32" />.</returns>
            public int GetEndIndex() {
                return this.GetIndex() + this.CharacterCount;
            }

            /// <summary>Gets the index of one position past the last character.</summary>
            public int EndOffset {
                get {
                    return endOffset;
                }
                private set {
                    endOffset = value;
                }
            }

            /// <summary>Gets whether the text provider can be split into multiple providers if requested.</summary>
            public bool CanSplit() {
                if (this.IsSpacer()) {
                    if (this.GetSpacer().Key is TagSnapshotRange<IIntraTextSpacerTag> tagRange) {
                        // Only collapsed regions can be split, which lets Translate map offsets
                        // hidden under them.
                        return (tagRange.Tag is ICollapsedRegionTag);
                    }
                }
                return false;
            }

            /// <summary>Gets whether the text provider is a spacer provider.</summary>
            public bool IsSpacer() {
                return true;
            }

            /// <summary>Gets whether the text provider is a text provider.</summary>
            public bool IsText() {
                return false;
            }

            /// <summary>Gets the <see cref="ITextSpacer" /> instance for this provider.</summary>
            public ITextSpacer GetSpacer() {
                return spacer;
            }

            private void SetSpacer(ITextSpacer value) {
                spacer = value;
            }

            /// <summary>The absolute index for the text provider.</summary>
            /// <returns>The index for this instance.</returns>
            public int GetIndex() {
                return index;
            }

            /// <summary>Sets the absolute index for the text provider.</summary>
            /// <param name="value">The value of the index to set for this instance.</param>
            public void SetIndex(int value) {
                index = value;
            }

            /// <summary>Gets the index of the first character.</summary>
            public int StartOffset {
                get {
                    return startOffset;
                }
                private set {
                    startOffset = value;
                }
            }

            /// <summary> Adds the specified amount to the start and end offsets.</summary>
            /// <param name="delta">The amount to add.</param> 
            public void Shift(int delta) {
                this.StartOffset += delta;
                this.EndOffset += delta;
            }
        }

        private class TextSegment : ISegment {

            private int endOffset;
            private int index;
            private int startOffset;

            /// <summary> Initializes a new instance of the <see cref="TextSegment" /> class.</summary>
            /// <param name="index">The absolute index.</param>
            /// <param name="startOffset">The offset of the first character in the snapshot.</param>
            /// <param name="endOffset">The offset one position past the last character in the snapshot.</param>
            public TextSegment(int index, int startOffset, int endOffset) {
                this.SetIndex(index);
                this.StartOffset = startOffset;
                this.EndOffset = endOffset;
            }

            /// <summary> Gets the number of characters.</summary>
            public int CharacterCount => this.EndOffset - this.StartOffset;

            /// <summary>Gets whether the specified index is contained by this instance. </summary>
            /// <param name="index">The absolute index.</param>
            /// <returns><c>true</c> if the specified index is contained by this instance; otherwise, <c>false</c>.</returns>
            public bool Contains(int index) {
                return ((index >= this.GetIndex()) && (index < this.GetEndIndex()));
            }

            /// <summary>Gets the index of the first character after the text provider.</summary>
            /// <returns>An <see cref="Int32" />.</returns>
            public int GetEndIndex() {
                return this.GetIndex() + this.CharacterCount;
            }

            /// <summary>Gets the index of one position past the last character.</summary>
            public int EndOffset {
                get {
                    return endOffset;
                }
                private set {
                    endOffset = value;
                }
            }

            /// <summary>Gets whether the text provider can be split into multiple providers if requested.</summary>
            public bool CanSplit() {
                return false;
            }

            /// <summary>Gets whether the text provider is a spacer provider.</summary>
            public bool IsSpacer() {
                return false;
            }

            /// <summary>Gets whether the text provider is a text provider.</summary>
            public bool IsText() {
                return true;
            }

            /// <summary>Gets the <see cref="ITextSpacer" /> instance for this provider.</summary>
            public ITextSpacer GetSpacer() {
                return null;
            }

            /// <summary>Splits the <see cref="TextSegment" /> at the requested index.</summary>
            /// <param name="splitIndex">The index at which to split, which is the first index of the new <see cref="TextSegment"/>.</param>
            /// <returns>A <see cref="TextSegment" />.</returns>
            /// <exception cref="T:System.ArgumentOutOfRangeException">Occurs if <paramref name="splitIndex" /> is not after <see cref="GetIndex" /> and before <see cref="GetEndIndex" />.</exception>
            public TextProviderWrapper.TextSegment Split(int splitIndex) {
                // The split point must lie strictly inside, so neither part is empty.
                if ((splitIndex <= this.GetIndex()) || (splitIndex >= this.GetEndIndex())) {
                    throw new ArgumentOutOfRangeException("index");
                }
                int splitOffset = this.StartOffset + (splitIndex - this.GetIndex());
                TextProviderWrapper.TextSegment remainder = new TextProviderWrapper.TextSegment(splitIndex, splitOffset, this.EndOffset);
                this.EndOffset = splitOffset;
                return remainder;
            }

            /// <summary>The absolute index for the text provider.</summary>
            /// <returns>The index for this instance.</returns>
            public int GetIndex() {
                return index;
            }

            /// <summary>Sets the absolute index for the text provider.</summary>
            /// <param name="value">The value of the index to set for this instance.</param>
            public void SetIndex(int value) {
                index = value;
            }

            /// <summary>Gets the index of the first character.</summary>
            public int StartOffset {
                get {
                    return startOffset;
                }
                private set {
                    startOffset = value;
                }
            }

            /// <summary>Adds the specified amount to the start and end offsets.</summary>
            /// <param name="delta">The amount to add.</param> 
            public void Shift(int delta) {
                this.StartOffset += delta;
                this.EndOffset += delta;
            }
        }
        
        private interface ISegment {
            /// <summary> Gets the number of characters.</summary>
            int CharacterCount {
                get;
            }

            /// <summary>Gets whether the specified index is contained by this instance. </summary>
            /// <param name="index">The absolute index.</param>
            /// <returns><c>true</c> if the specified index is contained by this instance; otherwise, <c>false</c>.</returns>
            bool Contains(int index);

            /// <summary>Gets the index of the first character after the text provider.</summary>
            /// <returns>An Int32.</returns>
            int GetEndIndex();

            /// <summary>Gets the index of one position past the last character.</summary>
            int EndOffset {
                get;
            }

            /// <summary>Gets whether the text provider can be split into multiple providers if requested.</summary>
            bool CanSplit();

            /// <summary>Gets whether the text provider is a spacer provider.</summary>
            bool IsSpacer();

            /// <summary>Gets whether the text provider is a text provider.</summary>
            bool IsText();

            /// <summary>Gets the <see cref="ITextSpacer"/> instance for this provider.</summary>
            ITextSpacer GetSpacer();

            /// <summary>The absolute index for the text provider.</summary>
            /// <returns>The index for this instance.</returns>
            int GetIndex();

            /// <summary>Sets the absolute index for the text provider.</summary>
            /// <param name="value">The value of the index to set for this instance.</param>
            void SetIndex(int value);

            /// <summary>Gets the index of the first character.</summary>
            int StartOffset {
                get;
            }

            /// <summary> Adds the specified amount to the start and end offsets.</summary>
            /// <param name="delta">The amount to add.</param>
            void Shift(int delta);
        }
    }
} //namespace
