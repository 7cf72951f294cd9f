/*
 * Wraps another text layout and forwards formatting, lines, spacers, tab size, wrapping and the
 * text provider to it. On top of that it adds editor data: highlighted ranges, intra-line spacer
 * tag ranges, a text source that supplies the layout's text ranges, and a lazily built per-line
 * cache of where leading indentation ends. Offsetting passes the delta to the text source and
 * shifts every highlighted range by it. Running the text formatter clears the indent cache,
 * because the line count and line starts may differ afterwards. Disposing this object disposes the
 * inner layout.
 */
namespace QuaneniaSoftware.Internal
{
    internal class TaggedTextLayout : global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayout, global::System.IDisposable
    {
        /// <summary>
        /// Stays null until the first AddHighlightedRange call, so HighlightedRanges returns null
        /// when nothing was added.
        /// </summary>
        private global::System.Collections.Generic.List<HighlightedRange> highlightedRanges;
        private QrW textSource;
        /// <summary>
        /// Per-line indent ends in layout character indexes, where -1 marks a line not computed
        /// yet. Null means the cache has not been built since the last formatting run.
        /// </summary>
        private int[] indentEndIndexes;
        private global::System.Collections.Generic.IList<global::QuaneniaSoftware.Text.Tagging.TagSnapshotRange<global::QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>> spacerTagRanges;
        private global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayout innerLayout;
        /// <summary>
        /// Source and layout are required; spacer tags are not checked and are stored unchanged, so
        /// they may be null.
        /// </summary>
        public TaggedTextLayout(QrW source, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayout layout, global::System.Collections.Generic.IList<global::QuaneniaSoftware.Text.Tagging.TagSnapshotRange<global::QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>> spacerTags)
        {
            Ipu.OMe2Pq();
            if (source == null)
            {
                throw new global::System.ArgumentNullException(EncodedStrings.Get(218322));
            }
            if (layout == null)
            {
                throw new global::System.ArgumentNullException(EncodedStrings.Get(218358));
            }
            textSource = source;
            innerLayout = layout;
            spacerTagRanges = spacerTags;
        }
        /// <summary>
        /// A null style throws from the HighlightedRange constructor before the list is created.
        /// Ranges are kept in insertion order and duplicates are allowed.
        /// </summary>
        public void AddHighlightedRange(global::QuaneniaSoftware.Text.TextRange range, global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyle style)
        {
            HighlightedRange highlightedRange = new HighlightedRange(range, style);
            if (highlightedRanges == null)
            {
                highlightedRanges = new global::System.Collections.Generic.List<HighlightedRange>();
            }
            highlightedRanges.Add(highlightedRange);
        }
        /// <summary>
        /// Returns the backing list itself, not a copy, so changes made through it affect this
        /// layout.
        /// </summary>
        public global::System.Collections.Generic.IList<HighlightedRange> HighlightedRanges
        {
            get
            {
                return highlightedRanges;
            }
        }
        /// <summary>
        /// The inner layout must implement IDisposable, or this cast throws.
        /// </summary>
        public void Dispose()
        {
            ((global::System.IDisposable)innerLayout).Dispose();
        }
        /// <summary>
        /// Returns the layout character index of the first character on the line that is not a
        /// space or tab. A whitespace-only line returns its content end instead. The reader is
        /// created from the lazy factory only when first needed and is handed back through ref, so
        /// a caller looping over lines can reuse one reader.
        /// </summary>
        public int GetIndentEndCharacterIndex(global::System.Lazy<global::QuaneniaSoftware.Text.ITextBufferReader> readerFactory, ref global::QuaneniaSoftware.Text.ITextBufferReader reader, int lineIndex)
        {
            if (indentEndIndexes == null)
            {
                // The cache is sized to the line count at the time it is built and filled with the
                // -1 sentinel.
                indentEndIndexes = new int[Lines.Count];
                for (int index = indentEndIndexes.Length - 1; index >= 0; index--)
                {
                    indentEndIndexes[index] = -1;
                }
            }
            // Bounds are checked against the cache size, which matches Lines.Count only until the
            // next formatting run resets the cache.
            if (lineIndex < 0 || lineIndex >= indentEndIndexes.Length)
            {
                throw new global::System.ArgumentOutOfRangeException(EncodedStrings.Get(218388));
            }
            if (indentEndIndexes[lineIndex] == -1)
            {
                global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayoutLine line = Lines[lineIndex];
                int startIndex = line.StartCharacterIndex;
                // The hard line break is left out of the content. For example, a line starting at
                // index 20 with 9 characters including the break ends at 28. Math.Max stops a
                // zero-character line from giving a negative count.
                int endIndex = startIndex + global::System.Math.Max(0, line.CharacterCount - (line.HasHardLineBreak ? 1 : 0));
                global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextProvider provider = TextProvider;
                // Reverse mode turns layout character indexes into buffer offsets so the reader
                // can scan the snapshot text; None turns an offset back into an index below.
                int startOffset = provider.Translate(startIndex, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.Reverse);
                int endOffset = provider.Translate(endIndex, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.Reverse);
                if (reader == null)
                {
                    reader = readerFactory.Value;
                }
                reader.Offset = startOffset;
                // The scan stops at the content end or at the end of the buffer, whichever comes
                // first.
                while (!reader.IsAtEnd && reader.Offset < endOffset)
                {
                    char ch = reader.Read();
                    if (ch == '\t' || ch == ' ')
                    {
                        continue;
                    }
                    // Read has already moved past the character, so Offset - 1 is that character's
                    // offset. On a line at offset 100 holding "  \tx", x is read at 103, Offset
                    // becomes 104, and the cached index is translated from 103.
                    endOffset = reader.Offset - 1;
                    indentEndIndexes[lineIndex] = provider.Translate(endOffset, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.None);
                    break;
                }
                // No non-whitespace character was found, so the whole line counts as indentation
                // and its content end is cached.
                if (indentEndIndexes[lineIndex] == -1)
                {
                    indentEndIndexes[lineIndex] = endIndex;
                }
            }
            return indentEndIndexes[lineIndex];
        }
        public global::System.Collections.Generic.IList<global::QuaneniaSoftware.Text.Tagging.TagSnapshotRange<global::QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>> SpacerTagRanges
        {
            get
            {
                return spacerTagRanges;
            }
        }
        public global::System.Collections.Generic.IList<global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayoutLine> Lines
        {
            get
            {
                return innerLayout.Lines;
            }
        }
        public void RunTextFormatter(global::System.IDisposable formatter)
        {
            innerLayout.RunTextFormatter(formatter);
            // The cached indexes depend on line breaks, which the formatter can change, so the
            // cache is dropped and rebuilt on the next query.
            indentEndIndexes = null;
        }
        public void UpdateSnapshot(global::QuaneniaSoftware.Text.ITextSnapshot snapshot)
        {
            textSource.SA2(snapshot);
        }
        /// <summary>
        /// The formatting setters forward their arguments unchanged to the inner layout.
        /// </summary>
        public void SetFontFamily(int startIndex, int length, string fontFamily)
        {
            innerLayout.SetFontFamily(startIndex, length, fontFamily);
        }
        public void SetFontSize(int startIndex, int length, float fontSize)
        {
            innerLayout.SetFontSize(startIndex, length, fontSize);
        }
        public void SetFontStyle(int startIndex, int length, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.FontStyles fontStyle)
        {
            innerLayout.SetFontStyle(startIndex, length, fontStyle);
        }
        public void SetFontWeight(int startIndex, int length, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.FontWeights fontWeight)
        {
            innerLayout.SetFontWeight(startIndex, length, fontWeight);
        }
        public void SetForeground(int startIndex, int length, global::System.Nullable<global::System.Drawing.Color> color)
        {
            innerLayout.SetForeground(startIndex, length, color);
        }
        public void SetStrikethrough(int startIndex, int length, bool value)
        {
            innerLayout.SetStrikethrough(startIndex, length, value);
        }
        public void SetStrikethrough(int startIndex, int length, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind lineKind, global::System.Nullable<global::System.Drawing.Color> color, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLineWeight weight = default)
        {
            innerLayout.SetStrikethrough(startIndex, length, lineKind, color, weight);
        }
        public void SetUnderline(int startIndex, int length, bool value)
        {
            innerLayout.SetUnderline(startIndex, length, value);
        }
        public void SetUnderline(int startIndex, int length, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind lineKind, global::System.Nullable<global::System.Drawing.Color> color, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLineWeight weight = default)
        {
            innerLayout.SetUnderline(startIndex, length, lineKind, color, weight);
        }
        public global::System.Collections.Generic.IList<global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextSpacer> Spacers
        {
            get
            {
                return innerLayout.Spacers;
            }
        }
        public int SpaceWidth
        {
            get
            {
                return innerLayout.SpaceWidth;
            }
        }
        public int TabSize
        {
            get
            {
                return innerLayout.TabSize;
            }
            set
            {
                // Does not reset the indent cache, since the cache depends only on which
                // characters are spaces or tabs, not on tab width.
                innerLayout.TabSize = value;
            }
        }
        public global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextProvider TextProvider
        {
            get
            {
                return innerLayout.TextProvider;
            }
        }
        /// <summary>
        /// A delta of 5 moves a highlight at 10..15 to 15..20. Spacer tag ranges and the indent
        /// cache are left as they are.
        /// </summary>
        public void OffsetRanges(int delta)
        {
            textSource.uAD(delta);
            if (highlightedRanges != null)
            {
                foreach (HighlightedRange highlightedRange in highlightedRanges)
                {
                    highlightedRange.ShiftBy(delta);
                }
            }
        }
        public global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLayoutWrapping TextWrapping
        {
            get
            {
                return innerLayout.TextWrapping;
            }
            set
            {
                innerLayout.TextWrapping = value;
            }
        }
        public global::System.Collections.Generic.IList<global::QuaneniaSoftware.Text.TextRange> TextRanges
        {
            get
            {
                // The text ranges come from the text source, so they follow any offsets and
                // snapshot updates passed to it.
                return textSource.HAm();
            }
        }
        public int WrappedLineIndentAmount
        {
            get
            {
                return innerLayout.WrappedLineIndentAmount;
            }
            set
            {
                innerLayout.WrappedLineIndentAmount = value;
            }
        }
    }
}
