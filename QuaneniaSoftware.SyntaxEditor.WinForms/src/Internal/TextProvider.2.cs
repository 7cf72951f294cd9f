using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.Internal {
    /// Implements an <see cref="ITextProvider" /> based on a <see cref="TextRange" />.
    internal class TextProvider : ITextProvider {
        private List<TextProviderBlock> textProviderBlocks;
        private TextRange textRange;
        private IList<TextRange> exclusionRanges;
        private ITextSnapshot textSnapshot;

    /// Implements an <see cref="ITextProvider" /> based on a <see cref="TextSnapshotRange" />, with the caveat that
    /// characters of the range can be overwritten with <see cref="ITextSpacer" /> characters without modifying the
    /// underlying text snapshot.
    /// #param name="textSnapshotRange">The <see cref="TextSnapshotRange" /> serving as the source of text.</param>
    /// #param name="excludedRanges">A sorted, normalized <see cref="NormalizedTextSnapshotRangeCollection" />
    /// serving as the excluded ranges known explicitly from syntax parsing.</param>
    /// #param name="exclusionRanges">A sorted, normalized <see cref="NormalizedTextSnapshotRangeCollection" />
    /// serving as the exclusion ranges provided by a host.</param>
    /// #param name="canvas">The <see cref="ICanvas" /> used to create the spacers.</param>
    /// #param name="spacerTags">A sorted list of <see cref="IIntraTextSpacerTag" /> objects marking the location
    /// where spacers should be inserted.</param>
        public TextProvider(TextSnapshotRange textSnapshotRange, NormalizedTextSnapshotRangeCollection excludedRanges, NormalizedTextSnapshotRangeCollection exclusionRanges, ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> spacerTags) {
            if (exclusionRanges == null) throw new ArgumentNullException(EncodedStrings.Get(33500));
            if (canvas == null) throw new ArgumentNullException(EncodedStrings.Get(33546));

            this.textSnapshot = textSnapshotRange.Snapshot;
            this.textRange = textSnapshotRange.TextRange;

            // Extract the exclusion ranges
            this.exclusionRanges = exclusionRanges.Select(r => r.TextRange).ToArray();

            this.BuildBlocks(canvas, spacerTags);

            // Length is the result offset where the last block ends, so every spacer block counts
            // as one character. With no blocks at all, the length is zero.
            this.Length = (this.textProviderBlocks.Count > 0 ? this.textProviderBlocks[this.textProviderBlocks.Count - 1].EndResultOffset : 0);

            // Append a trailing block when excluded text reaches the end of the snapshot
            if ((this.Length > 0) && (textSnapshotRange.EndOffset == this.textSnapshot.Length) &&
                ((excludedRanges?.Count ?? 0) > 0) && (excludedRanges.Last().EndOffset == textSnapshotRange.EndOffset)) {
                var lastBlock = this.textProviderBlocks.Last();
                if (lastBlock.EndOffset < textSnapshotRange.EndOffset)
                    this.textProviderBlocks.Add(new TextProviderExclusionBlock(lastBlock.EndResultOffset, lastBlock.EndOffset, textSnapshotRange.EndOffset));
            }
        }

        /// Returns the index of the <see cref="TextProviderBlock" /> containing the specified character index
        /// in result text space, or the bitwise complement of the nearest next block if the character
        /// is not covered by any block.
        private int FindBlockByCharacterIndex(int characterIndex) {
            var lowIndex = 0;
            var highIndex = this.textProviderBlocks.Count - 1;
            while (lowIndex <= highIndex) {
                // The blocks are contiguous in result space, so a miss means the index is either
                // before the first block or at or past the last block's end.
                var medianIndex = (lowIndex + highIndex) / 2;
                var medianBlock = this.textProviderBlocks[medianIndex];
                if (medianBlock.Contains(characterIndex))
                    return medianIndex;

                if (medianBlock.EndResultOffset <= characterIndex)
                    lowIndex = medianIndex + 1;
                else
                    highIndex = medianIndex - 1;
            }

            // Return an indication of where the index would have been found at if found
            if (highIndex < 0)
                return -1;
            // When not found, the complement of the first block that ends after the index is
            // returned. Translate undoes the complement and treats a value equal to the count as
            // past the end.
            if (this.textProviderBlocks[highIndex].EndResultOffset > characterIndex)
                return ~highIndex;
            return ~(highIndex + 1);
        }

        private void BuildBlocks(ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> spacerTags) {
            this.textProviderBlocks = new List<TextProviderBlock>();

            // Exclusion ranges comprise the initial set of blocks
            var sourceDocumentOffset = 0;
            foreach (var r in this.exclusionRanges) {
                var block = new TextProviderTextBlock(sourceDocumentOffset, r.StartOffset, r.EndOffset);
                this.textProviderBlocks.Add(block);
                sourceDocumentOffset += block.CharacterCount;
            }

            if (spacerTags != null) {
                if (spacerTags.Count > 1)
                    spacerTags.Sort((x, y) => x.SnapshotRange.StartOffset.CompareTo(y.SnapshotRange.StartOffset));
                var spacers = new List<ITextSpacer>();
                foreach (var tag in spacerTags) {
                    var spacerTag = tag.Tag;
                    if (spacerTag != null) {
                        var previousSpacerCount = spacers.Count;
                        // The spacer's result index is its document position translated through
                        // the text blocks alone, because no spacer blocks exist yet, plus one for
                        // each spacer already created. Two tags at the same document offset
                        // therefore get consecutive result indices.
                        sourceDocumentOffset = this.Translate(tag.SnapshotRange.StartOffset, TextProviderTranslateModes.DocumentToResult) + previousSpacerCount;
                        var spacer = canvas.CreateTextSpacer(sourceDocumentOffset, tag, spacerTag.Size, spacerTag.Baseline);
                        spacers.Add(spacer);
                    }
                }
                this.Spacers = spacers;

                // Insert the spacers into the blocks
                var accumulatedSpacerLength = 0;
                int blockIndex = 0;
                foreach (var spacer in spacers) {
                    var spacerInserted = false;

                    // Loop until we find the block the spacer will be inserted into
                    for (; blockIndex < this.textProviderBlocks.Count; blockIndex++) {
                        // Only text blocks exist at this point, because spacer blocks are inserted
                        // behind blockIndex and skipped over. Without that, this cast would yield
                        // null.
                        var lowBlock = this.textProviderBlocks[blockIndex] as TextProviderTextBlock;

                        // If it falls right at the start of this block, insert here and advance the counter since we may have other spacers at the same location
                        if (spacer.CharacterIndex <= lowBlock.BeginResultOffset + accumulatedSpacerLength) {
                            this.textProviderBlocks.Insert(blockIndex++, new TextProviderSpacerBlock(spacer.CharacterIndex, spacer));
                            ++accumulatedSpacerLength;
                            spacerInserted = true;
                            break;
                        }

                        // Adjust the block's starting offset with the current accumulated length
                        lowBlock.BeginResultOffset = lowBlock.BeginResultOffset + accumulatedSpacerLength;

                        // If this block spans the spacer, split this block into two and insert a special spacer block between them
                        if (spacer.CharacterIndex < lowBlock.EndResultOffset) {
                            // SplitAt takes a result offset that is strictly inside the block.
                            // Because the shift has already been applied, the split point is where
                            // the spacer lands in shifted coordinates.
                            var highBlock = lowBlock.SplitAt(spacer.CharacterIndex);

                            // Adjust the new upper block's starting offset
                            highBlock.BeginResultOffset = highBlock.BeginResultOffset - accumulatedSpacerLength;

                            // Add the current spacer block
                            this.textProviderBlocks.Insert(++blockIndex, new TextProviderSpacerBlock(spacer.CharacterIndex, spacer));
                            ++accumulatedSpacerLength;

                            // Add the upper block
                            this.textProviderBlocks.Insert(++blockIndex, highBlock);

                            spacerInserted = true;
                            break;
                        }
                    }

                    // If we didn't have a chance to insert due to a series of blocks before it, we end up here
                    if (!spacerInserted)
                        this.textProviderBlocks.Insert(blockIndex++, new TextProviderSpacerBlock(spacer.CharacterIndex, spacer));
                }

                // Adjust the remaining blocks
                while (blockIndex < this.textProviderBlocks.Count) {
                    var block = (TextProviderTextBlock)this.textProviderBlocks[blockIndex++];
                    block.BeginResultOffset = block.BeginResultOffset + accumulatedSpacerLength;
                } // while
            }
        }

        private bool HasFinalSpacer {
            get {
                var lastBlock = this.textProviderBlocks.LastOrDefault();
                if ((lastBlock == null) || (!lastBlock.IsSpacer))
                    return false;

                // A spacer block always carries a spacer, so a final spacer with a null Spacer can
                // only be the trailing exclusion block.
                return lastBlock.Spacer == null;
            }
        }

        #region ITextProvider Interface Implementation

        /// Returns the specified substring from the text provider.
        /// #param name="beginIndex">The beginning index of the substring to return.</param>
        /// #param name="count">The number of characters to return.</param>
        /// #returns>The specified substring.</returns>
        public string GetSubstring(int beginIndex, int count) {
            // This fast path applies when there is a single block and no spacers and the whole
            // text is requested. It reads the snapshot range in one call and skips the block walk.
            if ((beginIndex == 0) && (count == this.Length) && (this.textProviderBlocks.Count == 1) && (this.Spacers?.Count ?? 0) == 0)
                return this.textSnapshot.GetSubstring(new TextRange(this.textProviderBlocks[0].StartOffset, this.textProviderBlocks[0].EndOffset), LineTerminator.Newline);

            var concatenatedLength = 0;
            var maxConcatenatedLength = beginIndex + count;
            StringBuilder sb = null;
            var sourceText = string.Empty;

            for (var i = 0; i < this.textProviderBlocks.Count; i++) {
                var block = this.textProviderBlocks[i];
                var beginResultOffset = concatenatedLength;

                // Check if the resulting substring might start beyond this block
                if (concatenatedLength < beginIndex) {
                    var distanceIntoBlock = beginIndex - concatenatedLength;
                    if (distanceIntoBlock >= block.CharacterCount) {
                        concatenatedLength += block.CharacterCount;
                        continue;
                    }
                    concatenatedLength += distanceIntoBlock;
                }

                int blockCount;
                if (block.IsSpacer) {
                    // A spacer block contributes its placeholder character in full, even if count
                    // would stop partway through it.
                    blockCount = block.CharacterCount;
                    sourceText = EncodedStrings.Get(23634);
                }
                else {
                    var blockBeginIndex = block.StartOffset + (concatenatedLength - beginResultOffset);
                    // The request is clamped to both the block end and the remaining count. For
                    // example, a block covering 10..20 with begin 12 and 3 characters left reads
                    // 12..15.
                    blockCount = Math.Min(block.EndOffset, (blockBeginIndex + (maxConcatenatedLength - concatenatedLength))) - blockBeginIndex;
                    sourceText = this.textSnapshot.GetSubstring(blockBeginIndex, blockCount, LineTerminator.Newline);
                }

                // If the range covers multiple blocks, we have to concat strings
                if ((sb != null) || (this.textProviderBlocks.Count > 1)) {
                    if (sb == null)
                        sb = new StringBuilder();
                    sb.Append(sourceText);
                } else
                    return sourceText;

                concatenatedLength += blockCount;
                if (concatenatedLength >= maxConcatenatedLength)
                    break;
            }

            if (sb != null)
                return sb.ToString();

            return string.Empty;
        }

        /// <summary>
        /// Gets the total length of the text represented by the <see cref="ITextProvider" /> element with any
        /// applicable <see cref="ITextSpacer" /> elements accounted for.
        /// </summary>
        /// <value>The total length of the text represented by the control.</value>
        public int Length { get; private set; }

        /// Called when the associated snapshot is updated to point to the new, updated snapshot.
        /// #param name="newSnapshot">The new snapshot.</param>
        public void OnAssociatedSnapshotUpdated(ITextSnapshot newSnapshot) {
            this.textSnapshot = newSnapshot;
        }

        /// Returns the spacers on the text provider.
        /// #returns>The spacers on the text provider.</returns>
        public IList<ITextSpacer> Spacers { get; private set; }

        /// Translates the specified character index to the index in either result text space, or document
        /// space, depending on the value of <see cref="TextProviderTranslateModes"/>.
        /// #param name="index">The index to translate.</param>
        /// #param name="translateMode">One of the <see cref="TextProviderTranslateModes"/> values indicating
        /// the translation mode to be used.</param>
        /// #returns>The resulting position.</returns>
        public int Translate(int index, TextProviderTranslateModes translateMode) {
            var isInclusive = (translateMode == TextProviderTranslateModes.DocumentToResultInclusive) ||
                (translateMode == TextProviderTranslateModes.ResultToDocumentInclusive);
            var blockCount = this.textProviderBlocks.Count;

            switch (translateMode) {
                case TextProviderTranslateModes.DocumentToResult:
                case TextProviderTranslateModes.DocumentToResultInclusive: {
                    var documentOffset = index;
                    var isExactMatch = false;

                    // Offsets at or past the range end map to the end of the result, unless the
                    // provider ends in the trailing exclusion block. In that case the offset must
                    // still go through the walk.
                    if ((documentOffset < this.textRange.EndOffset) || this.HasFinalSpacer) {
                        index = 0;
                        // Offsets at or before the range start map to result 0 and are not
                        // reported as exact matches.
                        if (documentOffset > this.textRange.StartOffset) {
                            foreach (var block in this.textProviderBlocks) {
                                if (block.IsSpacer) {
                                    // Only collapsed regions hide document text
                                    if (!block.IsExcluded)
                                        continue;
                                    if (documentOffset < block.StartOffset)
                                        break;
                                    if (documentOffset >= block.EndOffset) {
                                        index = block.EndResultOffset;
                                        continue;
                                    }
                                    index = block.BeginResultOffset;
                                    break;
                                }

                                if (documentOffset < block.StartOffset)
                                    break;
                                if (documentOffset >= block.EndOffset) {
                                    index = block.EndResultOffset;
                                    continue;
                                }

                                // Adjust the document offset by the block's begin offset
                                index = block.BeginResultOffset + (documentOffset - block.StartOffset);
                                isExactMatch = true;
                                break;
                            }
                        }
                    }
                    else {
                        // Beyond the range
                        index = (blockCount > 0 ? this.textProviderBlocks[blockCount - 1].EndResultOffset : 0);
                        isExactMatch = true;
                    }

                    // In inclusive mode, a document offset that falls outside every text block,
                    // whether hidden or before a block, is returned as the bitwise complement.
                    // This lets callers tell it apart from an exact position.
                    if (isInclusive && !isExactMatch)
                        return ~index;
                    return index;
                }

                case TextProviderTranslateModes.ResultToDocument:
                case TextProviderTranslateModes.ResultToDocumentInclusive: {
                    var blockIndex = this.FindBlockByCharacterIndex(index);
                    if (blockIndex < 0)
                        blockIndex = ~blockIndex;

                    // A result index past every block is mapped by extending the last text block
                    // and clamping to the range end. After a spacer or exclusion block, the index
                    // maps to that block's source end.
                    if (blockIndex >= blockCount) {
                        if (blockCount <= 0)
                            return this.textRange.EndOffset;

                        var lastBlock = this.textProviderBlocks[blockCount - 1];
                        if (!lastBlock.IsTextSource)
                            return lastBlock.EndOffset;
                        return Math.Min(this.textRange.EndOffset, lastBlock.StartOffset + (index - lastBlock.BeginResultOffset));
                    }

                    var block = this.textProviderBlocks[blockIndex];
                    // An index inside a block but not at its start is offset within the block's
                    // source. For a spacer, this only happens for the trailing exclusion block,
                    // which starts one past its result begin.
                    if (block.BeginResultOffset != index)
                        return block.StartOffset + (index - block.BeginResultOffset);

                    if ((!block.IsSpacer) || block.IsExcluded)
                        return block.StartOffset;

                    // At the exact position of a plain spacer, inclusive mode resolves forward to
                    // the next text block's start, and exclusive mode resolves back to the
                    // previous text block's end. If there is none, the range bounds are used.
                    if (isInclusive) {
                        // Move forward to the next text block
                        while (++blockIndex < blockCount) {
                            block = this.textProviderBlocks[blockIndex];
                            if (!block.IsSpacer)
                                return block.StartOffset;
                        }
                        return this.textRange.EndOffset;
                    }

                    // Move back to the previous text block
                    while (--blockIndex >= 0) {
                        block = this.textProviderBlocks[blockIndex];
                        if (!block.IsSpacer)
                            return block.EndOffset;
                    }
                    return this.textRange.StartOffset;
                }
            }

            return index;
        }

        #endregion

        /// Adjusts the current ranges by a specified amount.
        /// #param name="length">The difference in length to adjust by.</param>
        public void AdjustRanges(int length) {
            this.textRange = new TextRange(this.textRange.StartOffset + length, this.textRange.EndOffset + length);
            // Exclusion ranges, the range, and all source offsets shift by the same amount. Result
            // offsets stay unchanged, because only document positions move.
            for (var i = this.exclusionRanges.Count - 1; i >= 0; i--)
                this.exclusionRanges[i] = new TextRange(this.exclusionRanges[i].StartOffset + length, this.exclusionRanges[i].EndOffset + length);
            if (textProviderBlocks != null) {
                for (var i = this.textProviderBlocks.Count - 1; i >= 0; i--)
                    this.textProviderBlocks[i].AdjustOffsets(length);
            }
        }

        /// Returns the collection of exclusion <see cref="TextRange" />.
        /// #returns>The <see cref="List{TextRange}" /> containing the exclusion text ranges.</returns>
        public IList<TextRange> ExclusionRanges {
            get {
                return this.exclusionRanges;
            }
        }

        #region TextProviderBlock Class

        /// A block of text in a <see cref="TextProvider" />.
        private class TextProviderExclusionBlock : TextProviderBlock {
            private int beginResultOffset;
            private int beginOffset;
            private int endOffset;

            /// Initializes a new instance of the <see cref="TextProviderExclusionBlock" /> class.
            /// #param name="beginResultOffset">The beginning offset on the resulting document.</param>
            /// #param name="beginOffset">The source beginning offset.</param>
            /// #param name="endOffset">The source ending offset.</param>
            public TextProviderExclusionBlock(int beginResultOffset, int beginOffset, int endOffset) {
                this.BeginResultOffset = beginResultOffset;
                this.StartOffset = beginOffset;
                this.EndOffset = endOffset;
            }

            /// Gets the number of characters in this block.
            /// #value>The number of characters in this block.</value>
            public int CharacterCount {
                get {
                    return 1;
                }
            }

            /// Determines whether the text provider block contains the specified result offset.
            /// #param name="resultOffset">The resulting offset on the document.</param>
            /// #returns>
            /// <c>true</c> if the text provider block contains the specified result offset; otherwise, <c>false</c>.
            /// </returns>
            public bool Contains(int resultOffset) {
                return (resultOffset >= this.BeginResultOffset) && (resultOffset < this.EndResultOffset);
            }

            /// Gets the resulting ending offset on the document.
            public int EndResultOffset {
                get {
                    return this.BeginResultOffset + this.CharacterCount;
                }
            }

            /// Gets the source ending offset.
            public int EndOffset {
                get {
                    return this.endOffset;
                }
                private set {
                    this.endOffset = value;
                }
            }

            /// Returns a value indicating whether this block represents a collapsed region.
            /// #returns>A value indicating whether this block represents a collapsed region.</returns>
            public bool IsExcluded {
                get { return false; }
            }

            /// Returns a value indicating whether this text provider block is a spacer.
            /// #returns>A value indicating whether this text provider block is a spacer.</returns>
            public bool IsSpacer {
                get { return true; }
            }

            /// Returns a value indicating whether this block represents text from the source snapshot.
            /// #returns>A value indicating whether this block represents text from the source snapshot.</returns>
            public bool IsTextSource {
                get { return false; }
            }

            /// Returns a <see cref="ITextSpacer" /> associated with this block.
            /// #returns>A <see cref="ITextSpacer" />, or <c>null</c> if this block isn't associated with a spacer.</returns>
            public ITextSpacer Spacer {
                get { return null; }
            }

            /// Gets or sets the beginning offset on the resulting document.
            /// #value>The resulting document's beginning offset.</value>
            public int BeginResultOffset {
                get {
                    return this.beginResultOffset;
                }
                set {
                    this.beginResultOffset = value;
                }
            }

            /// Gets the source beginning offset.
            /// #value>The source beginning offset.</value>
            public int StartOffset {
                get {
                    return this.beginOffset;
                }
                private set {
                    this.beginOffset = value;
                }
            }

            /// Adjusts the offsets by a specified length.
            /// #param name="length">The length to adjust the offsets by.</param>
            public void AdjustOffsets(int length) {
                this.StartOffset += length;
                this.EndOffset += length;
            }
        }

        /// A block of text in a <see cref="TextProvider" />.
        private class TextProviderSpacerBlock : TextProviderBlock {
            private int beginResultOffset;
            private int beginOffset;
            private int endOffset;
            private ITextSpacer spacer;

            /// Initializes a new instance of the <see cref="TextProviderSpacerBlock" /> class.
            /// #param name="beginResultOffset">The resulting offset.</param>
            /// #param name="spacer">The <see cref="ITextSpacer" />.</param>
            public TextProviderSpacerBlock(int beginResultOffset, ITextSpacer spacer) {
                this.BeginResultOffset = beginResultOffset;

                this.Spacer = spacer;

                var tagKeyPair = spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
                if (tagKeyPair != null) {
                    this.StartOffset = tagKeyPair.SnapshotRange.StartOffset;
                    this.EndOffset = tagKeyPair.SnapshotRange.EndOffset;
                }
            }

            /// Gets the number of characters in the block.
            /// #value>The number of characters in the block.</value>
            public int CharacterCount {
                get {
                    return 1;
                }
            }

            /// Determines whether the text provider block contains the specified result offset.
            /// #param name="resultOffset">The resulting offset on the document.</param>
            /// #returns>
            /// <c>true</c> if the text provider block contains the specified result offset; otherwise, <c>false</c>.
            /// </returns>
            public bool Contains(int resultOffset) {
                return (resultOffset >= this.BeginResultOffset) && (resultOffset < this.EndResultOffset);
            }

            /// Gets the ending offset on the result document.
            public int EndResultOffset {
                get {
                    return this.BeginResultOffset + this.CharacterCount;
                }
            }

            /// Gets the source beginning offset.
            /// #value>The source beginning offset.</value>
            public int StartOffset {
                get {
                    return this.beginOffset;
                }
                private set {
                    this.beginOffset = value;
                }
            }

            /// Gets the source ending offset.
            public int EndOffset {
                get {
                    return this.endOffset;
                }
                private set {
                    this.endOffset = value;
                }
            }

            /// Returns a value indicating whether this text provider block is a spacer.
            /// #returns>A value indicating whether this text provider block is a spacer.</returns>
            public bool IsSpacer {
                get { return true; }
            }

            /// Returns a value indicating whether this block represents text from the source snapshot.
            /// #returns>A value indicating whether this block represents text from the source snapshot.</returns>
            public bool IsTextSource {
                get { return false; }
            }

            /// Returns a value indicating whether this block represents a collapsed region.
            /// #returns>A value indicating whether this block represents a collapsed region.</returns>
            public bool IsExcluded {
                get {
                    var tagKeyPair = this.Spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
                    // Only spacers from collapsed-region tags hide document text. Translate relies
                    // on this to map offsets inside a collapsed span.
                    return (tagKeyPair != null) && (tagKeyPair.Tag is ICollapsedRegionTag);
                }
            }

            /// Adjusts the offsets by a specified length.
            /// #param name="length">The length to adjust the offsets by.</param>
            public void AdjustOffsets(int length) {
                this.StartOffset += length;
                this.EndOffset += length;
            }

            /// Returns a <see cref="ITextSpacer" /> associated with this block.
            /// #returns>A <see cref="ITextSpacer" />, or <c>null</c> if this block isn't associated with a spacer.</returns>
            public ITextSpacer Spacer {
                get {
                    return this.spacer;
                }
                private set {
                    this.spacer = value;
                }
            }

            /// Gets or sets the beginning offset on the resulting document.
            /// #value>The resulting document's beginning offset.</value>
            public int BeginResultOffset {
                get {
                    return this.beginResultOffset;
                }
                set {
                    this.beginResultOffset = value;
                }
            }
        }

        /// A block of text in a <see cref="TextProvider" />.
        private class TextProviderTextBlock : TextProviderBlock {
            private int beginResultOffset;
            private int beginOffset;
            private int endOffset;

            /// Initializes a new instance of the <see cref="TextProviderTextBlock" /> class.
            /// #param name="beginResultOffset">The beginning offset on the resulting document.</param>
            /// #param name="beginOffset">The beginning source offset.</param>
            /// #param name="endOffset">The ending source offset.</param>
            public TextProviderTextBlock(int beginResultOffset, int beginOffset,
            int endOffset) {
                this.BeginResultOffset = beginResultOffset;
                this.StartOffset = beginOffset;
                this.EndOffset = endOffset;
            }

            /// Gets the number of characters in this block.
            /// #value>The number of characters in this block.</value>
            public int CharacterCount {
                get {
                    return (this.EndOffset - this.StartOffset);
                }
            }

            /// Determines whether the text provider block contains the specified result offset.
            /// #param name="resultOffset">The resulting offset on the document.</param>
            /// #returns>
            /// <c>true</c> if the text provider block contains the specified result offset; otherwise, <c>false</c>.
            /// </returns>
            public bool Contains(int resultOffset) {
                return (resultOffset >= this.BeginResultOffset) && (resultOffset < this.EndResultOffset);
            }

            /// Gets the resulting ending offset on the document.
            public int EndResultOffset {
                get {
                    return this.BeginResultOffset + this.CharacterCount;
                }
            }

            /// Gets the source ending offset.
            public int EndOffset {
                get {
                    return this.endOffset;
                }
                private set {
                    this.endOffset = value;
                }
            }

            /// Returns a value indicating whether this text provider block is a spacer.
            /// #returns>A value indicating whether this text provider block is a spacer.</returns>
            public bool IsSpacer {
                get { return false; }
            }

            /// Returns a value indicating whether this block represents text from the source snapshot.
            /// #returns>A value indicating whether this block represents text from the source snapshot.</returns>
            public bool IsTextSource {
                get { return true; }
            }

            /// Returns a value indicating whether this block represents a collapsed region.
            /// #returns>A value indicating whether this block represents a collapsed region.</returns>
            public bool IsExcluded {
                get { return false; }
            }

            /// Returns a <see cref="TextProviderTextBlock"/> that begins a new block.
            /// #param name="resultOffset">The resulting offset to split at.</param>
            /// #returns>The <see cref="TextProviderTextBlock"/> splitting will occur at.</returns>
            public TextProviderTextBlock SplitAt(int resultOffset) {
                // Splitting at either edge would leave an empty block, so the split point must lie
                // strictly inside the block.
                if ((resultOffset <= this.BeginResultOffset) || (resultOffset >= this.EndResultOffset))
                    throw new ArgumentOutOfRangeException(EncodedStrings.Get(36214));

                var newBlockBeginOffset = this.StartOffset + (resultOffset - this.BeginResultOffset);

                var newBlock = new TextProviderTextBlock(resultOffset, newBlockBeginOffset, this.EndOffset);

                // Adjust the end offset
                this.EndOffset = newBlockBeginOffset;

                return newBlock;
            }

            /// Returns a <see cref="ITextSpacer" /> associated with this block.
            /// #returns>A <see cref="ITextSpacer" />, or <c>null</c> if this block isn't associated with a spacer.</returns>
            public ITextSpacer Spacer {
                get { return null; }
            }

            /// Gets or sets the beginning offset on the resulting document.
            /// #value>The resulting document's beginning offset.</value>
            public int BeginResultOffset {
                get {
                    return this.beginResultOffset;
                }
                set {
                    this.beginResultOffset = value;
                }
            }

            /// Gets the source beginning offset.
            /// #value>The source beginning offset.</value>
            public int StartOffset {
                get {
                    return this.beginOffset;
                }
                private set {
                    this.beginOffset = value;
                }
            }

            /// Adjusts the offsets by a specified length.
            /// #param name="length">The length to adjust the offsets by.</param>
            public void AdjustOffsets(int length) {
                this.StartOffset += length;
                this.EndOffset += length;
            }
        }

        #endregion

        #region TextProviderTextBlock Interface

        /// <summary>
        /// Blocks are kept in ascending result order with no gaps. FindBlockByCharacterIndex's
        /// binary search depends on this order.
        /// </summary>
        private interface TextProviderBlock {
            /// Gets the number of characters in the block.
            /// #value>The number of characters in the block.</value>
            int CharacterCount { get; }

            /// Determines whether the text provider block contains the specified result offset.
            /// #param name="resultOffset">The resulting offset on the document.</param>
            /// #returns>
            /// <c>true</c> if the text provider block contains the specified result offset; otherwise, <c>false</c>.
            /// </returns>
            bool Contains(int resultOffset);

            /// Gets the resulting ending offset on the document.
            int EndResultOffset { get; }

            /// Gets the source ending offset.
            int EndOffset { get; }

            /// Returns a value indicating whether this block represents a collapsed region.
            /// #returns>A value indicating whether this block represents a collapsed region.</returns>
            bool IsExcluded { get; }

            /// Returns a value indicating whether this text provider block is a spacer.
            /// #returns>A value indicating whether this text provider block is a spacer.</returns>
            bool IsSpacer { get; }

            /// Returns a value indicating whether this block represents text from the source snapshot.
            /// #returns>A value indicating whether this block represents text from the source snapshot.</returns>
            bool IsTextSource { get; }

            /// Returns a <see cref="ITextSpacer" /> associated with this block.
            /// #returns>A <see cref="ITextSpacer" />, or <c>null</c> if this block isn't associated with a spacer.</returns>
            ITextSpacer Spacer { get; }

            /// Gets or sets the beginning offset on the resulting document.
            /// #value>The resulting document's beginning offset.</value>
            int BeginResultOffset { get; set; }

            /// Gets the source beginning offset.
            /// #value>The source beginning offset.</value>
            int StartOffset { get; }

            /// Adjusts the offsets by a specified length.
            /// #param name="length">The length to adjust the offsets by.</param>
            void AdjustOffsets(int length);
        }
        #endregion
    }
}
