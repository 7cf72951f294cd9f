using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
namespace QuaneniaSoftware.Internal {
		
		/// <summary>
		/// Represents a line of text in an <see cref="EditorView"/>.
		/// </summary>
		internal class EditorViewLine : ITextViewLine, ITextRangeProvider {
			private Rectangle? bounds;
			private TextViewLineChange change;
			private ITextSnapshot currentSnapshot;
			private int endOffset;
			private TextPosition  endPosition = TextPosition.Empty;
			private int? firstNonWhitespaceCharacterIndex;
			private int? indentAmount;
			private IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags;
			private bool? isPureWhitespace;
			private ITextLayoutLine layoutLine;
			private System.Windows.Forms.Padding margin;
			private ITextView owner;
			private int startBounds;
			private int startOffset;
			private TextPosition  startPosition = TextPosition.Empty;
			private int translationY;
			private TextPosition  visibleStartPosition = TextPosition.Empty;
			private IEnumerable<TextSnapshotRange>  visibleSnapshotRanges;
			private TextViewLineVisibility visibility;
			private EditorViewLines viewLines;
			private int wordWrapIndex;
			
			
			/// <summary>
			/// Initializes a new instance of the <see cref="EditorViewLine" /> class.
			/// </summary>
			/// <param name="owner">The owning <see cref="EditorView" />.</param>
			/// <param name="viewLines">The owning <see cref="EditorViewLines" />.</param>
			/// <param name="index">The index of the layout line.</param>
			/// <exception cref="ArgumentNullException"><paramref name="owner" /> or <paramref name="viewLines" /> is <see langword="null" />.</exception>
			public EditorViewLine(ITextView owner, EditorViewLines viewLines, int index) {
				// Validate the arguments
				if (owner == null)
					throw new ArgumentNullException("owner");
				if (viewLines == null)
					throw new ArgumentNullException("viewLines");
				if (index < 0)
					throw new ArgumentOutOfRangeException("index");
				
				if (index >= viewLines.Lines.Count)
					throw new ArgumentOutOfRangeException("index");
				
				this.owner = owner;
				this.viewLines = viewLines;
				wordWrapIndex = index;
				layoutLine = viewLines.Lines[index];
				currentSnapshot = owner.CurrentSnapshot;
				ITextProvider textProvider = viewLines.TextProvider;
				// The start offset maps the first character of the layout line without the hard
				// line break flag, while the end offset passes IncludeHardLineBreak so that
				// endOffset covers the line terminator; EndOffset later subtracts one to exclude
				// it again.
				startOffset = textProvider.Translate(layoutLine.StartCharacterIndex, TextProviderTranslateModes.CharacterIndexToOffset);
				// endOffset is the offset including the line terminator, so a line whose layout
				// holds "ab" plus a hard break at offsets 10 to 12 stores 13 here and EndOffset
				// reports 12.
				endOffset = textProvider.Translate(layoutLine.StartCharacterIndex + layoutLine.CharacterCount, TextProviderTranslateModes.CharacterIndexToOffset | TextProviderTranslateModes.IncludeHardLineBreak);
				// Spacer margins must be applied after the offsets are set, because
				// UpdateIntraLineSpacers reads TextRangeIncludingLineTerminator.
				UpdateIntraLineSpacers();
			}
			
			
			/// <summary>
			/// Applies the margins of the intra-line spacer tags that touch the line and remembers those tags.
			/// </summary>
			private void UpdateIntraLineSpacers() {
				IList<TagSnapshotRange<IIntraLineSpacerTag>> tagRanges = viewLines.IntraLineSpacerTags;
				if (tagRanges == null)
					return;
				
				TextRange lineRange = TextRangeIncludingLineTerminator;
				foreach (TagSnapshotRange<IIntraLineSpacerTag> tagRange in tagRanges) {
					IIntraLineSpacerTag tag = (tagRange != null ? tagRange.Tag : null);
					if (tag == null)
						continue;
					
					bool isOnLine = false;
					// A top margin applies only to the line holding the tag's start offset, and
					// the largest top margin among such tags wins rather than margins adding up.
					if ((tag.TopMargin > 0) && (lineRange.Contains(tagRange.SnapshotRange.StartOffset))) {
						margin.Top = Math.Max(margin.Top, tag.TopMargin);
						isOnLine = true;
					}
					// A bottom margin applies to the line holding the tag's end offset, or to the
					// line that ends at the snapshot length, so a tag that ends at the very end of
					// the document still lands on the last line.
					if ((tag.BottomMargin > 0) && ((lineRange.Contains(tagRange.SnapshotRange.EndOffset)) || (lineRange.EndOffset == tagRange.SnapshotRange.Snapshot.Length))) {
						margin.Bottom = Math.Max(margin.Bottom, tag.BottomMargin);
						isOnLine = true;
					}
					
					// Tags with zero margins, or whose ends fall on other lines, are not
					// remembered, so GetIntraLineSpacerTags only yields tags that affected this
					// line's margins.
					if (isOnLine) {
						if (intraLineSpacerTags == null)
							intraLineSpacerTags = new List<TagSnapshotRange<IIntraLineSpacerTag>>();
						intraLineSpacerTags.Add(tagRange);
					}
				}
			}
			
			
			/// <summary>
			/// Returns the regions of the owning view lines that overlap the line.
			/// </summary>
			/// <returns>The regions of the owning view lines that overlap the line.</returns>
			internal IEnumerable<EditorViewRegion> GetRegions() {
				IList<EditorViewRegion> regions = viewLines.Regions;
				if (regions != null) {
					foreach (EditorViewRegion region in regions) {
						TextRange regionRange = region.TextRange;
						// Overlap test with exclusive ends: a region that ends exactly at
						// StartOffset or starts exactly at the end including the terminator is not
						// returned.
						if ((regionRange.StartOffset < EndOffsetIncludingLineTerminator) && (regionRange.EndOffset > StartOffset))
							yield return region;
					}
				}
			}
			
			
			/// <summary>
			/// Gets the owning <see cref="EditorViewLines" />.
			/// </summary>
			/// <value>The owning <see cref="EditorViewLines" />.</value>
			internal EditorViewLines ViewLines {
				get { return viewLines; }
			}
			
			
			/// <summary>
			/// Gets the layout line that contains the line.
			/// </summary>
			/// <value>The layout line that contains the line.</value>
			internal ITextLayoutLine LayoutLine {
				get { return layoutLine; }
			}
			
			
			/// <summary>
			/// Moves the line to the specified snapshot and clears the cached positions.
			/// </summary>
			/// <param name="snapshot">The new <see cref="ITextSnapshot" />.</param>
			internal void ClearSnapshot(ITextSnapshot snapshot) {
				currentSnapshot = snapshot;
				endPosition = TextPosition.Empty;
				startPosition = TextPosition.Empty;
				visibleSnapshotRanges = null;
				visibleStartPosition = TextPosition.Empty;
				// The owning view lines are moved to the same snapshot so their cached data stays
				// consistent with this line's cleared positions.
				viewLines.ClearSnapshot(snapshot);
			}
			
			
			/// <summary>
			/// Sets the left and right margins of the line.
			/// </summary>
			/// <param name="left">The left margin.</param>
			/// <param name="right">The right margin.</param>
			internal void SetHorizontalMargins(int left, int right) {
				margin.Left = left;
				margin.Right = right;
				// The left and right margins feed the cached width, so the cached bounds are
				// dropped and rebuilt on the next read of Bounds.
				bounds = null;
			}
			
			
			/// <summary>
			/// Sets the top of the line within the view.
			/// </summary>
			/// <param name="value">The new top of the line.</param>
			/// <param name="isTranslation">Whether the move adds to the existing vertical translation.</param>
			internal void SetStartBounds(int value, bool isTranslation) {
				// translationY records how far the line has moved; with isTranslation the moves
				// accumulate, for example tops 100 to 120 then 120 to 130 give 30, otherwise only
				// the latest move of 10 is kept.
				int delta = value - startBounds;
				if (isTranslation)
					translationY += delta;
				else
					translationY = delta;
				
				// The translation is updated before this check so a zero move without
				// isTranslation still resets translationY to 0.
				if (delta == 0)
					return;
				
				startBounds = value;
				// Only the Y of a cached rectangle changes on a move; width and height stay valid,
				// so the cache is patched instead of cleared.
				if (bounds.HasValue) {
					Rectangle rect = bounds.Value;
					rect.Y = startBounds;
					bounds = rect;
				}
			}
			
			
			/// <summary>
			/// Shifts the offsets of the line by the specified amount.
			/// </summary>
			/// <param name="delta">The number of characters to shift by.</param>
			internal void TranslateOffsets(int delta) {
				startOffset += delta;
				endOffset += delta;
				// Only the first row of a wrapped layout line shifts the shared view lines, so a
				// layout line wrapped into several rows is not shifted once per row.
				if (wordWrapIndex == 0)
					viewLines.TranslateOffsets(delta);
			}
			
			
			/// <summary>
			/// Gets the top of the line within the view.
			/// </summary>
			/// <value>The top of the line within the view.</value>
			internal int StartBounds {
				get { return startBounds; }
			}
			
			
			/// <summary>
			/// Returns the baseline pixel offset from the top of the layout line for the first row.
			/// </summary>
			/// <value>
			/// The baseline pixel offset from the top of the layout line for the first row.
			/// </value>
			public float Baseline {
				get { return layoutLine.Baseline; }
			}
			
			
			/// <summary>
			/// Gets the number of pixels margin that exist between the bottom of the text line and
			/// the top of the following text line.
			/// </summary>
			/// <value>
			/// The number of pixels that exist between the bottom of the text line and the top of
			/// the following text line; or 0 if no margin exists.
			/// </value>
			public int BottomMargin {
				get { return margin.Bottom; }
			}
			
			
			/// <summary>
			/// Returns the boundary rectangle for the line.
			/// </summary>
			/// <value>The boundary rectangle for the line.</value>
			public Rectangle Bounds {
				get {
					if (bounds != null)
						return bounds.Value;
					
					// The width and height include all four margins, for example left 20, text 300
					// and right 0 give a width of 320; X is always 0.
					bounds = new Rectangle(0, StartBounds, margin.Left + layoutLine.Width + margin.Right, margin.Top + layoutLine.Height + margin.Bottom);
					return bounds.Value;
				}
			}
			
			
			/// <summary>
			/// Gets the type of change that affected the line.
			/// </summary>
			/// <value>
			/// One of the <see cref="TextViewLineChange"/> values.
			/// </value>
			public TextViewLineChange Change {
				get { return change; }
				internal set {
					change = value;
					// Clearing the change resets the translation, while any other change
					// invalidates the cached bounds so they are recomputed.
					if (change == TextViewLineChange.None)
						translationY = 0;
					else
						bounds = null;
				}
			}
			
			
			/// <summary>
			/// Returns the number of characters provided to the text provider.
			/// </summary>
			/// <value>
			/// The number of characters provided to the text provider.
			/// </value>
			public int CharacterCount {
				// The hard line break character is counted by the layout line but excluded here,
				// so a layout line of five characters plus a break reports 4.
				get { return layoutLine.CharacterCount - (layoutLine.HasHardLineBreak ? 1 : 0); }
			}
			
			
			/// <summary>
			/// Translates a character index into a relative offset.
			/// </summary>
			/// <param name="characterIndex">The relative character index to translate.</param>
			/// <returns>The translated relative character offset.</returns>
			public int CharacterIndexToOffset(int characterIndex) {
				// The index is clamped to 0 through CharacterCount, so out-of-range indexes map to
				// the line start or to just before the hard line break.
				int testAbsoluteCharacterIndex = layoutLine.StartCharacterIndex + Math.Max(0, Math.Min(CharacterCount, characterIndex));
				return viewLines.TextProvider.Translate(testAbsoluteCharacterIndex, TextProviderTranslateModes.CharacterIndexToOffset);
			}
			
			
			/// <summary>
			/// Returns the <see cref="TextPosition" /> that represents the specified character index.
			/// </summary>
			/// <param name="characterIndex">The character index for which to retrieve a position.</param>
			/// <returns>A <see cref="TextPosition" /> instance representing the specified character index.</returns>
			public TextPosition CharacterIndexToPosition(int characterIndex) {
				TextPosition testEndPosition = EndPosition;
				int testColumnOffset = characterIndex - CharacterCount;
				// Indexes past the end give a virtual position in the same document line; with
				// CharacterCount 4 and index 7 the result is three characters past EndPosition.
				if (testColumnOffset > 0)
					return new TextPosition(testEndPosition.Line, testEndPosition.Character + testColumnOffset);
				
				int testOffset = CharacterIndexToOffset(characterIndex);
				return owner.OffsetToPosition(testOffset);
			}
			
			
			/// <summary>
			/// Returns the relative end offset within the text document of the visual line represented
			/// by this <see cref="ITextViewLine" />, excluding the line terminator characters that may exist.
			/// </summary>
			/// <value>The relative end offset within the text document of the visual line represented
			/// by this <see cref="ITextViewLine" />, excluding the line terminator characters that may exist.</value>
			public int EndOffset {
				get { return endOffset - (layoutLine.HasHardLineBreak ? 1 : 0); }
			}
			
			
			/// <summary>
			/// Returns the relative end offset within the text document of the visual line represented
			/// by this <see cref="ITextViewLine" />, including the line terminator characters that may exist.
			/// </summary>
			/// <value>The relative end offset within the text document of the visual line represented
			/// by this <see cref="ITextViewLine" />, including the line terminator characters that may exist.</value>
			public int EndOffsetIncludingLineTerminator {
				get { return endOffset; }
			}
			
			
			/// <summary>
			/// Returns the visible end position of the line.
			/// </summary>
			/// <value>A <see cref="TextPosition"/> representing the visible end position of the line.</value>
			public TextPosition EndPosition {
				get {
					if (!endPosition.IsEmpty)
						return endPosition;
					
					// Cached until ClearSnapshot resets it, so reads after the snapshot changes
					// without that call return the old position.
					endPosition = currentSnapshot.OffsetToPosition(EndOffset);
					return endPosition;
				}
			}
			
			
			/// <summary>
			/// Returns the visible end position of the line (including the line terminator characters that may exist).
			/// </summary>
			/// <value>A <see cref="TextPosition"/> representing the visible end position of the line (including the line terminator characters that may exist).</value>
			public TextPosition EndPositionIncludingLineTerminator {
				get { 
					TextPosition testPosition = EndPosition;
					// Adds one character for the hard line break, matching how EndOffset subtracts
					// one.
					if (layoutLine.HasHardLineBreak)
						return new TextPosition(testPosition.Line, testPosition.Character + 1);
					return testPosition;
				}
			}
			
			
			/// <summary>
			/// Determines whether this instance of <see cref="EditorViewLine" /> is equal to the specified object.
			/// </summary>
			/// <param name="obj">The <see cref="object" /> to compare to this instance of <see cref="EditorViewLine" />.</param>
			/// <returns>
			/// <see langword="true" /> if <paramref name="obj" /> is an <see cref="EditorViewLine" /> and refers to the same object as this
			/// instance; otherwise, <see langword="false" />.
			/// </returns>
			public override bool Equals(object obj) {
				EditorViewLine viewLine = obj as EditorViewLine;
				// Two view lines are equal when they wrap the same layout line at the same row
				// index; GetHashCode uses the view lines and row index instead, which stay the
				// same for equal lines.
				return ((viewLine != null) && (layoutLine == viewLine.layoutLine) && (wordWrapIndex == viewLine.wordWrapIndex));
			}
			
			
			/// <summary>
			/// Returns the first non-whitespace character index of the line.
			/// </summary>
			/// <value>The first non-whitespace character index of the line.</value>
			public int FirstNonWhitespaceCharacterIndex {
				get {
					if (!firstNonWhitespaceCharacterIndex.HasValue) {
						
						// Create a lazy buffer reader so it isn't created unless needed
						Lazy<ITextBufferReader> lazyBufferReader = new Lazy<ITextBufferReader>(
							delegate () { return currentSnapshot.GetReader(0).BufferReader; }
							);
						
						// Get the first non-whitespace character index
						ITextBufferReader cachedBufferReader = null;
						// The owning view lines return an absolute character index, so the layout
						// line start is subtracted to make it relative to this line.
						firstNonWhitespaceCharacterIndex = viewLines.AcquireFirstNonWhitespaceCharacterIndex(lazyBufferReader, 
							ref cachedBufferReader, wordWrapIndex) - layoutLine.StartCharacterIndex;
						
					}
					return firstNonWhitespaceCharacterIndex.Value;
				}
			}
			
			
			/// <summary>
			/// Returns the first non-whitespace offset of the line.
			/// </summary>
			/// <value>The first non-whitespace offset of the line.</value>
			public int FirstNonWhitespaceOffset {
				get { return CharacterIndexToOffset(FirstNonWhitespaceCharacterIndex); }
			}
			
			
			/// <summary>
			/// Returns the bounds of the specified relative character offset on the visual line represented
			/// by this <see cref="ITextViewLine" />.
			/// </summary>
			/// <param name="offset">The relative character offset for which to return the boundary for.</param>
			/// <returns>The bounds of the specified relative character offset on the visual line represented
			/// by this <see cref="ITextViewLine" />.</returns>
			public TextBounds GetCharacterBounds(int offset) {
				int absoluteCharacterIndex = layoutLine.StartCharacterIndex + OffsetToCharacterIndex(offset);
				ITextBounds textBounds = layoutLine.GetCharacterBounds(absoluteCharacterIndex, false);
				
				TextBounds tb = new TextBounds(margin.Left + textBounds.X, StartBounds + margin.Top + textBounds.Y, textBounds.Width, textBounds.Height, textBounds.IsRightToLeft);
				// Bounds of a hidden line keep their X but are flagged as having no valid Y.
				if (Visibility == TextViewLineVisibility.Hidden)
					tb.IsYValid = false;
				return tb;
			}
			
			
			/// <summary>
			/// Returns the bounds of the specified visual character position on the visual line represented
			/// by this <see cref="ITextViewLine" />.
			/// </summary>
			/// <param name="position">The possible visual character position for which to return the
			/// boundary for.</param>
			/// <returns>The bounds of the specified visual character position on the visual line represented
			/// by this <see cref="ITextViewLine" />.</returns>
			public TextBounds GetCharacterBounds(TextPosition position) {
				int absoluteCharacterIndex = layoutLine.StartCharacterIndex + PositionToCharacterIndex(position);
				ITextBounds textBounds = layoutLine.GetCharacterBounds(absoluteCharacterIndex, true);
				
				TextBounds tb = new TextBounds(margin.Left + textBounds.X, StartBounds + margin.Top + textBounds.Y, textBounds.Width, textBounds.Height, textBounds.IsRightToLeft);
				if (Visibility == TextViewLineVisibility.Hidden)
					tb.IsYValid = false;
				return tb;
			}
			
			
			/// <summary>
			/// Returns the column for the specified relative character offset on the visual line represented
			/// by this <see cref="ITextViewLine" />.
			/// </summary>
			/// <param name="offset">The relative character offset for which to return the column for.</param>
			/// <returns>The column for the specified relative character offset on the visual line represented
			/// by this <see cref="ITextViewLine" />.</returns>
			public int GetCharacterColumn(int offset) {
				// Columns are measured in space widths with rounding, and the divisor is at least
				// 1 so a zero space width cannot divide by zero; X 52 with margin 20 and space
				// width 8 gives column 4.
				return (int)Math.Round((GetCharacterBounds(offset).X - margin.Left) / Math.Max(1d, viewLines.SpaceWidth));
			}
			
			
			/// <summary>
			/// Returns the column for the specified visual character position on the visual line represented
			/// by this <see cref="ITextViewLine" />.
			/// </summary>
			/// <param name="position">The visual character position for which to return the column for.</param>
			/// <returns>The column for the specified visual character position on the visual line represented
			/// by this <see cref="ITextViewLine" />.</returns>
			public int GetCharacterColumn(TextPosition position) {
				int result = GetCharacterColumn(owner.PositionToOffset(position));
				// Positions past the end of the line add one column per virtual character beyond
				// EndPosition.
				if (position <= EndPosition)
					return result;
				return result + position.Character - EndPosition.Character;
			}
			
			
			/// <summary>
			/// Returns the first non-whitespace character index of the line.
			/// </summary>
			/// <param name="lazyBufferReader">The lazily created buffer reader.</param>
			/// <param name="cachedBufferReader">The buffer reader that may be reused between lines.</param>
			/// <returns>An <see cref="Int32" /> representing the first non-whitespace character index of the line.</returns>
			public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> lazyBufferReader, ref ITextBufferReader cachedBufferReader) {
				if (firstNonWhitespaceCharacterIndex == null)
					firstNonWhitespaceCharacterIndex = viewLines.AcquireFirstNonWhitespaceCharacterIndex(lazyBufferReader, 
						ref cachedBufferReader, wordWrapIndex) - layoutLine.StartCharacterIndex;
				return firstNonWhitespaceCharacterIndex.Value;
			}
			
			
			/// <summary>
			/// Serves as a hash function for a particular type.
			/// </summary>
			/// <returns>A hash code for the current <see cref="Object" />.</returns>
			public override int GetHashCode() {
				return viewLines.GetHashCode() ^ wordWrapIndex.GetHashCode();
			}
			
			
			/// <summary>
			/// Returns the bounds for the specified <see cref="IIntraTextSpacerTag" />.
			/// </summary>
			/// <param name="key">The <see cref="IIntraTextSpacerTag" /> key for which to return the boundary for.</param>
			/// <returns>The bounds for the specified <see cref="IIntraTextSpacerTag" />.</returns>
			/// <exception cref="ArgumentNullException">
			/// 	<para><paramref name="key" /> is <see langword="null" />.</para>
			/// </exception>
			public TextBounds GetIntraTextSpacerBounds(object key) {
				if (key == null) throw new ArgumentNullException("key");
				
				IList<ITextSpacer> textSpacers = viewLines.Spacers;
				if (textSpacers != null) {
					int start = layoutLine.StartCharacterIndex;
					int end = start + CharacterCount;
					
					foreach (ITextSpacer textSpacer in textSpacers) {
						// Only spacers on this row's real characters qualify; the end excludes the
						// hard line break.
						if ((textSpacer.CharacterIndex >= start) && (textSpacer.CharacterIndex < end)) {
							TagSnapshotRange<IIntraTextSpacerTag> spacerTag = textSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
							// The key is compared by reference, so only the same key object
							// matches.
							if ((spacerTag != null) && (spacerTag.Tag != null) && (spacerTag.Tag.Key == key)) {
								
								// Get the character bounds
								ITextBounds characterBounds = layoutLine.GetTextBounds(textSpacer.CharacterIndex, 1, false).FirstOrDefault();
								// A matching spacer with no bounds ends the search and returns
								// empty bounds.
								if (characterBounds == null)
									break;
								
								// Place the bounds at the top of the line's text
								Rectangle characterRect = characterBounds.Rect;
								characterRect.X += margin.Left;
								// The spacer rectangle is placed at the top of the text area below
								// the top margin rather than at the layout's Y.
								characterRect.Y = StartBounds + margin.Top;
								return new TextBounds(characterRect, characterBounds.IsRightToLeft);
							}
						}
					}
				}
				
				return QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds.Empty;
			}
			
			
			/// <summary>
			/// Gets the <see cref="TagSnapshotRange{TTag}" /> located at the specified <see cref="IIntraTextSpacerTag" />.
			/// </summary>
			/// <param name="characterIndex">The character index for which to retrieve a <see cref="IIntraTextSpacerTag" />.</param>
			/// <returns>The <see cref="TagSnapshotRange{TTag}" /> located at the specified <see cref="IIntraTextSpacerTag" />.</returns>
			public TagSnapshotRange<IIntraTextSpacerTag> GetIntraTextSpacerTag(int characterIndex) {
				IList<ITextSpacer> textSpacers = viewLines.Spacers;
				if (textSpacers != null) {
					int index = layoutLine.StartCharacterIndex + characterIndex;
					foreach (ITextSpacer textSpacer in textSpacers) {
						if (textSpacer.CharacterIndex == index) {
							TagSnapshotRange<IIntraTextSpacerTag> spacerTag = textSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
							if ((spacerTag != null) && (spacerTag.Tag != null))
								return spacerTag;
						}
					}
				}
				
				return null;
			}
			
			
			/// <summary>
			/// Translates a relative character offset on this line into a relative character index.
			/// </summary>
			/// <param name="offset">The relative character offset to translate.</param>
			/// <returns>The relative character index.</returns>
			public int OffsetToCharacterIndex(int offset) {
				// The offset is clamped to the line without its terminator, so offsets outside the
				// line map to the first or last character index.
				offset = Math.Max(StartOffset, Math.Min(EndOffset, offset));
				return viewLines.TextProvider.Translate(offset, TextProviderTranslateModes.OffsetToCharacterIndex) - layoutLine.StartCharacterIndex;
			}
			
			
			/// <summary>
			/// Translates a <see cref="TextPosition" /> within this line into a relative character index.
			/// </summary>
			/// <param name="position">The <see cref="TextPosition" /> to translate.</param>
			/// <returns>The relative character index.</returns>
			public int PositionToCharacterIndex(TextPosition position) {
				// Positions beyond the end of the line add virtual columns
				TextPosition testEndPosition = EndPosition;
				// Virtual columns past the end are added on top of the clamped index, so a
				// position three characters past EndPosition yields CharacterCount plus 3.
				int testColumnOffset = ((position <= testEndPosition) ? 0 : position.Character - testEndPosition.Character);
				
				int testOffset = owner.PositionToOffset(position);
				return OffsetToCharacterIndex(testOffset) + testColumnOffset;
			}
			
			
			/// <summary>
			/// Returns a <see cref="TextPositionRange" /> that represents the range of the line.
			/// </summary>
			/// <value>A <see cref="TextPositionRange" /> that represents the range of the line.</value>
			public TextPositionRange PositionRange {
				get { return new TextPositionRange(StartPosition, EndPosition); }
			}
			
			
			/// <summary>
			/// Computes the hit index into the line for the given location.
			/// </summary>
			/// <param name="x">The <see cref="Int32"/> X-coordinate relative to <see cref="EditorView" />.</param>
			/// <param name="algorithm">A <see cref="LocationToPositionAlgorithm" /> value.</param>
			/// <returns>The computed <see cref="Int32" />, or -1 if there is no hit.</returns>
			public int LocationToCharacterIndex(int x, LocationToPositionAlgorithm algorithm) {
				// Trim off the left margin
				x -= margin.Left;
				
				// Resolve index for horizontal hit
				int hitIndex = layoutLine.HitTest(new Point(x, (int)layoutLine.Baseline));
				
				// Resolve for miss
				if (hitIndex == -1) {
					// Only BestFit and Block resolve a miss to an edge of the line; other
					// algorithms report no hit with -1.
					if ((algorithm != LocationToPositionAlgorithm.BestFit) && (algorithm != LocationToPositionAlgorithm.Block))
						return -1;
					
					// Return start of layout for miss before layout bounds
					if (x < 0)
						return 0;
					
					// Return end of layout for miss beyond layout bounds
					return CharacterCount;
				}
				
				int characterIndex = hitIndex - layoutLine.StartCharacterIndex;
				if (algorithm == LocationToPositionAlgorithm.BestFit) {
					// Move past the character when the location is within its trailing half
					ITextBounds textBounds = layoutLine.GetCharacterBounds(hitIndex, true);
					// Which half counts as trailing flips for right-to-left text, so a hit in the
					// left half of a right-to-left character moves past it.
					bool isTrailingHalf = (x < (textBounds.X + textBounds.Width / 2)) ? textBounds.IsRightToLeft : !textBounds.IsRightToLeft;
					if (isTrailingHalf)
						characterIndex = layoutLine.GetNextCaretCharacterIndex(hitIndex) - layoutLine.StartCharacterIndex;
					return characterIndex;
				}
				
				// An absolute hit must be on a real character
				if ((algorithm == LocationToPositionAlgorithm.Absolute) && (!HasHardLineBreak) && (characterIndex >= CharacterCount))
					return -1;
				return characterIndex;
			}
			
			
			/// <summary>
			/// Computes the hit value into the line for the given location.
			/// </summary>
			/// <param name="x">The <see cref="Int32" /> X-coordinate relative to <see cref="EditorView" />.</param>
			/// <param name="algorithm">A <see cref="LocationToPositionAlgorithm" /> value.</param>
			/// <returns>The computed <see cref="Int32" />.</returns>
			public int LocationToOffset(int x, LocationToPositionAlgorithm algorithm) {
				int testCharacterIndex = LocationToCharacterIndex(x, algorithm);
				if (testCharacterIndex == -1)
					return -1;
				return CharacterIndexToOffset(testCharacterIndex);
			}
			
			
			/// <summary>
			/// Computes the hit value into the layout line for the given location.
			/// </summary>
			/// <param name="x">The <see cref="Int32" /> X-coordinate relative to <see cref="EditorView" />.</param>
			/// <param name="algorithm">A <see cref="LocationToPositionAlgorithm" /> value.</param>
			/// <returns>The computed <see cref="TextPosition" />.</returns>
			public TextPosition LocationToPosition(int x, LocationToPositionAlgorithm algorithm) {
				return LocationToPosition(x, algorithm, false);
			}
			
			
			/// <summary>
			/// Computes the hit value into the layout line for the given location.
			/// </summary>
			/// <param name="x">The <see cref="Int32" /> X-coordinate relative to <see cref="EditorView" />.</param>
			/// <param name="algorithm">A <see cref="LocationToPositionAlgorithm" /> value.</param>
			/// <param name="allowVirtualSpace">Whether locations beyond the right edge of the line resolve to virtual positions even when the editor does not allow virtual space at line ends.</param>
			/// <returns>The computed <see cref="TextPosition" />.</returns>
			public TextPosition LocationToPosition(int x, LocationToPositionAlgorithm algorithm, bool allowVirtualSpace) {
				// Locations right of the line bounds become virtual positions when virtual space
				// is requested or enabled in the editor.
				if ((allowVirtualSpace) || (owner.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled)) {
					Rectangle bounds = Bounds;
					if (x >= bounds.Right) {
						// Return a virtual position beyond the end of the line
						int testCharacterWidth = viewLines.SpaceWidth;
						// Virtual columns are whole space widths past the right edge, and BestFit
						// adds half a space to round; with width 8, 12 pixels past the edge give 1
						// for BestFit and 1 otherwise, while 3 pixels give 0 either way.
						int testDelta = (x - bounds.Right + ((algorithm == LocationToPositionAlgorithm.BestFit) ? testCharacterWidth / 2 : 0)) / testCharacterWidth;
						TextPosition testEndPosition = EndPosition;
						return new TextPosition(testEndPosition.Line, testEndPosition.Character + testDelta);
					}
				}
				
				// Try to resolve the character index
				int testOffset = LocationToOffset(x, algorithm);
				if (testOffset == -1)
					return TextPosition.Empty;
				
				// Handle the special word-wrap case
				TextPosition testPosition = owner.OffsetToPosition(testOffset);
				// A hit at the row start is marked so a wrapped row's start stays on this row
				// instead of the end of the previous row.
				if (testOffset == StartOffset)
					return new TextPosition(testPosition, true);
				return testPosition;
			}
			
			
			/// <summary>
			/// Returns the maximum visible <see cref="TextPosition" />.
			/// </summary>
			/// <value>A <see cref="TextPosition" /> representing the maximum visible position of the line.</value>
			public TextPosition MaxPosition {
				get {
					TextPosition testEndPosition = EndPosition;
					// Rows that end with a hard break, or the last line, accept any character so
					// virtual positions are allowed past their end; wrapped rows stop at their
					// end.
					if (!IsLastLine && !HasHardLineBreak)
						return testEndPosition;
					return new TextPosition(testEndPosition.Line, int.MaxValue);
				}
			}
			
			
			/// <summary>
			/// Returns the next <see cref="ITextViewLine" />.
			/// </summary>
			/// <value>The next <see cref="ITextViewLine" />.</value>
			public ITextViewLine NextLine {
				get { return owner.GetViewLine(this, 1); }
			}
			
			
			/// <summary>
			/// Returns the <see cref="SavePointChangeType" /> value indicating whether the line has been modified or modified undone since the last save point.
			/// </summary>
			/// <value>A <see cref="SavePointChangeType" /> value indicating whether the line has been modified or modified undone since the last save point.</value>
			public SavePointChangeType SavePointChangeType {
				get { return owner.SyntaxEditor.Document.UndoHistory.GetChangeTypeForLineRange(StartPosition.Line, EndPosition.Line); }
			}
			
			
			/// <summary>
			/// Gets a <see cref="IEnumerable{T}" /> of <see cref="TagSnapshotRange{IIntraLineSpacerTag}" />.
			/// </summary>
			/// <typeparam name="TTag">The <see cref="IIntraLineSpacerTag" /> type.</typeparam>
			/// <returns>A <see cref="IEnumerable{T}" /> of <see cref="TagSnapshotRange{IIntraLineSpacerTag}" />.</returns>
			public IEnumerable<TagSnapshotRange<TTag>> GetIntraLineSpacerTags<TTag>() where TTag: IIntraLineSpacerTag {
				if (intraLineSpacerTags != null) {
					foreach (TagSnapshotRange<IIntraLineSpacerTag> taggedRange in intraLineSpacerTags) {
						if (taggedRange.Tag is TTag)
							yield return new TagSnapshotRange<TTag>(taggedRange.SnapshotRange, (TTag)taggedRange.Tag);
					}
				}
			}

			
			/// <summary>
			/// Gets a <see cref="IEnumerable{T}" /> of <see cref="TagSnapshotRange{IIntraTextSpacerTag}" />.
			/// </summary>
			/// <returns>A <see cref="IEnumerable{T}" /> of <see cref="TagSnapshotRange{IIntraTextSpacerTag}" />.</returns>
			/// <typeparam name="TTag">The <see cref="IIntraTextSpacerTag" /> type.</typeparam>
			public IEnumerable<TagSnapshotRange<TTag>> GetIntraTextSpacerTags<TTag>() where TTag: IIntraTextSpacerTag {
				IList<ITextSpacer> textSpacers = viewLines.Spacers;
				if (textSpacers != null) {
					int start = layoutLine.StartCharacterIndex;
					int end = start + CharacterCount;
					
					foreach (ITextSpacer textSpacer in textSpacers) {
						if ((textSpacer.CharacterIndex >= start) && (textSpacer.CharacterIndex < end)) {
							TagSnapshotRange<IIntraTextSpacerTag> spacerTag = textSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
							if ((spacerTag != null) && (spacerTag.Tag != null) && (spacerTag.Tag is TTag))
								yield return new TagSnapshotRange<TTag>(spacerTag.SnapshotRange, (TTag)spacerTag.Tag);
						}
					}
				}
			}
			
			
			/// <summary>
			/// Gets a <see cref="IEnumerable{T}" /> of <see cref="TextBounds" /> for the specified <see cref="TextRange" />.
			/// </summary>
			/// <param name="textRange">The <see cref="TextRange" /> to check for.</param>
			/// <returns>A <see cref="IEnumerable{T}" /> of <see cref="TextBounds" /> for the specified <see cref="TextRange" />.</returns>
			public IEnumerable<TextBounds> GetTextBounds(TextRange textRange) {
				int tstart = layoutLine.StartCharacterIndex + OffsetToCharacterIndex(textRange.FirstOffset);
				// A zero-length range measures a single point rather than reading LastOffset.
				int tend = (textRange.IsZeroLength ? tstart : layoutLine.StartCharacterIndex + OffsetToCharacterIndex(textRange.LastOffset));
				
				// Include the hard line break when the range covers it
				if ((HasHardLineBreak) && (textRange.FirstOffset <= EndOffset) && (textRange.LastOffset >= EndOffsetIncludingLineTerminator))
					tend++;
				
				TextBounds? lastTB = null;
				foreach (ITextBounds tb in layoutLine.GetTextBounds(tstart, tend - tstart, true)) {
					Rectangle rect = tb.Rect;
					rect.X += margin.Left;
					rect.Y = StartBounds + margin.Top;
					TextBounds nextTB = new TextBounds(rect, tb.IsRightToLeft);
					if (Visibility == TextViewLineVisibility.Hidden)
						nextTB.IsYValid = false;
					
					if (!lastTB.HasValue) {
						lastTB = nextTB;
						continue;
					}
					
					// Adjacent pieces with the same direction are merged into one rectangle, so a
					// run split by the layout yields one bounds value.
					if ((lastTB.Value.X + lastTB.Value.Width == nextTB.X) && (lastTB.Value.IsRightToLeft == nextTB.IsRightToLeft)) {
						// Combine with last bounds since there was a wrap/optimization
						Rectangle lastTBRect = lastTB.Value.Rect;
						lastTBRect.Width += nextTB.Width;
						TextBounds combinedTB = new TextBounds(lastTBRect, nextTB.IsRightToLeft);
						// A merged rectangle is invalid in Y if either piece is.
						if (!nextTB.IsYValid)
							combinedTB.IsYValid = false;
						lastTB = combinedTB;
						continue;
					}
					
					yield return lastTB.Value;
					lastTB = nextTB;
				}
				
				if (lastTB.HasValue)
					yield return lastTB.Value;
			}
			
			
			/// <summary>
			/// Gets a <see cref="IEnumerable{T}" /> of <see cref="TextBounds" /> for the specified <see cref="TextPositionRange" />.
			/// </summary>
			/// <param name="positionRange">The <see cref="TextPositionRange" /> to check for.</param>
			/// <returns>A <see cref="IEnumerable{T}" /> of <see cref="TextBounds" /> for the specified <see cref="TextPositionRange" />.</returns>
			public IEnumerable<TextBounds> GetTextBounds(TextPositionRange positionRange) {
				int tstart = layoutLine.StartCharacterIndex + this.PositionToCharacterIndex(positionRange.FirstPosition);
				int tend = tstart;
				if (!positionRange.IsZeroLength)
					tend = layoutLine.StartCharacterIndex + this.PositionToCharacterIndex(positionRange.LastPosition);
				
				foreach (ITextBounds tb in layoutLine.GetTextBounds(tstart, tend - tstart, true)) {
					Rectangle rect = tb.Rect;
					rect.X += margin.Left;
					rect.Y = StartBounds + margin.Top;
					TextBounds newBounds = new TextBounds(rect, tb.IsRightToLeft);
					if (Visibility == TextViewLineVisibility.Hidden)
						newBounds.IsYValid = false;
					yield return newBounds;
				}
			}
			
			
			/// <summary>
			/// Returns a value indicating whether the line contains a hard line break.
			/// </summary>
			/// <value><see langword="true" /> if the line a hard line break; otherwise, <see langword="false" />.</value>
			public bool HasHardLineBreak {
				get { return layoutLine.HasHardLineBreak; }
			}
			
			
			/// <summary>
			/// Gets the indent amount in columns.
			/// </summary>
			/// <value>
			/// The indent amount in columns.
			/// </value>
			public int IndentAmount {
				get {
					if (!indentAmount.HasValue) {
						// The indent is the column of the first non-whitespace character, so tabs
						// count by their drawn width rather than as one character.
						int testOffset = CharacterIndexToOffset(FirstNonWhitespaceCharacterIndex);
						indentAmount = GetCharacterColumn(testOffset);
					}
					return indentAmount.Value;
				}
			}
			
			
			/// <summary>
			/// Returns whether this is the first line.
			/// </summary>
			/// <value>
			/// <see langword="true" /> if this is the first line; otherwise, <see langword="false" />.
			/// </value>
			public bool IsFirstLine {
				get { return StartOffset == 0; }
			}
			
			
			/// <summary>
			/// Returns whether this is the last line.
			/// </summary>
			/// <value>
			/// <see langword="true" /> if this is the last line; otherwise, <see langword="false" />.
			/// </value>
			public bool IsLastLine {
				// Compares the offset without the terminator, so a row ending in a line break is
				// the last line only if nothing follows it.
				get { return EndOffset == currentSnapshot.Length; }
			}
			
			
			/// <summary>
			/// Returns a value indicating whether the line contains nothing but whitespace.
			/// </summary>
			/// <value><see langword="true" /> if the line contains nothing but whitespace; otherwise, <see langword="false" />.</value>
			public bool IsPureWhitespace {
				get {
					if (isPureWhitespace == null)
						isPureWhitespace = (FirstNonWhitespaceCharacterIndex >= CharacterCount);
					return isPureWhitespace.Value;
				}
			}
			
			
			/// <summary>
			/// Returns a value indicating whether the specified character index is a virtual character.
			/// </summary>
			/// <param name="characterIndex">The character index to test.</param>
			/// <param name="withHardLineBreak">Whether the hard line break character counts as virtual.</param>
			/// <returns><see langword="true" /> if the specified character index is a virtual character; otherwise, <see langword="false" />.</returns>
			public bool IsVirtualCharacter(int characterIndex, bool withHardLineBreak) {
				// With withHardLineBreak the break character itself counts as virtual; otherwise
				// only indexes past the break do.
				return (characterIndex >= (layoutLine.CharacterCount - (((withHardLineBreak) && (layoutLine.HasHardLineBreak)) ? 1 : 0)));
			}
			
			
			/// <summary>
			/// Returns a value indicating whether the layout line is virtual (e.g. does not exist).
			/// </summary>
			/// <value><see langword="true" /> if the layout line is virtual (e.g. does not exist); otherwise, <see langword="false" />.</value>
			public bool IsVirtualLine {
				get { return false; }
			}
			
			
			/// <summary>
			/// Returns a value indicating whether the layout line is wrapped, meaning that it continues
			/// a layout line that started on a previous view line.
			/// </summary>
			/// <value><see langword="true" /> if the layout line is wrapped; otherwise, <see langword="false" />.</value>
			public bool IsWrapped {
				get { return (wordWrapIndex > 0); }
			}
			
			
			/// <summary>
			/// Returns the previous <see cref="ITextViewLine" />.
			/// </summary>
			/// <value>The previous <see cref="ITextViewLine" />.</value>
			public ITextViewLine PreviousLine {
				get { return owner.GetViewLine(this, -1); }
			}
			
			
			/// <summary>
			/// Gets the processed size of the line, including any margins.
			/// </summary>
			/// <value>The <see cref="Size" /> instance for the processed line.</value>
			public Size Size {
				get {
					return new Size(margin.Left + layoutLine.Width + margin.Right, margin.Top + layoutLine.Height + margin.Bottom);
				}
			}
			
			
			/// <summary>
			/// Returns a <see cref="TextSnapshotRange" /> that represents the range of the line.
			/// </summary>
			/// <value>A <see cref="TextSnapshotRange" /> that represents the range of the line.</value>
			public TextSnapshotRange SnapshotRange {
				get { return new TextSnapshotRange(currentSnapshot, TextRange); }
			}
			
			
			/// <summary>
			/// Returns a <see cref="TextSnapshotRange" /> that represents the range of the line, including the line terminator characters.
			/// </summary>
			/// <value>A <see cref="TextSnapshotRange" /> that represents the range of the line, including the line terminator characters.</value>
			public TextSnapshotRange SnapshotRangeIncludingLineTerminator {
				get { return new TextSnapshotRange(currentSnapshot, TextRangeIncludingLineTerminator); }
			}
			
			
			/// <summary>
			/// Returns the start offset of all text on the line.
			/// </summary>
			/// <value>The start offset of all text on the line.</value>
			public int StartOffset {
				get { return startOffset; }
			}
			
			
			/// <summary>
			/// Returns the start position of the line.
			/// </summary>
			/// <value>A <see cref="TextPosition" /> representing the start position of the line.</value>
			/// <remarks>
			/// As an optimization, the start position is cached when calculated and can be cleared by calling
			/// <see cref="ClearSnapshot" />.
			/// </remarks>
			public TextPosition StartPosition {
				get {
					if (!startPosition.IsEmpty)
						return startPosition;
					
					// The start position is marked the same way as a hit at the row start in
					// LocationToPosition.
					startPosition = new TextPosition(currentSnapshot.OffsetToPosition(StartOffset), true);
					return startPosition;
				}
			}
			
			
			
			/// <summary>
			/// Gets or sets the tab stop level, where 0 equals no indentation.
			/// </summary>
			/// <value>
			/// The tab stop level, where 0 equals no indentation.
			/// </value>
			public int TabStopLevel {
				get {
					// The indent is divided by the tab size, at least 1, and truncated; an indent
					// of 10 with tab size 4 gives level 2.
					return IndentAmount / Math.Max(1, owner.SyntaxEditor.Document.TabSize);
				}
				set {
					// Negative levels are treated as 0, which removes all indentation.
					value = Math.Max(0, value);
					
					// A level of 2 with tab size 4 becomes eight spaces when tabs convert to
					// spaces, otherwise two tab characters.
					string indentCharacters = owner.SyntaxEditor.Document.AutoConvertTabsToSpaces ? new string(' ', owner.SyntaxEditor.Document.TabSize * value) : new string('\t', value);
					
					// The existing leading whitespace is replaced as one auto-indent change that
					// keeps the current selection.
					ITextChange tc = owner.CurrentSnapshot.CreateTextChange(TextChangeTypes.AutoIndent, new EditorViewTextChangeOptions(owner) { RetainSelection = true });
					tc.ReplaceText(new TextRange(StartOffset, FirstNonWhitespaceOffset), indentCharacters);
					tc.Apply();
				}
			}
			
			
			/// <summary>
			/// Gets or sets the <see cref="String" /> of text displayed on the line.
			/// </summary>
			/// <value>The <see cref="String" /> of text displayed on the line.</value>
			public string Text {
				get {
					return owner.CurrentSnapshot.GetSubstring(TextRange);
				}
				set {
					owner.SyntaxEditor.Document.ReplaceText(TextChangeTypes.TextReplacement, TextRange, value);
				}
			}
			
			
			/// <summary>
			/// Gets a <see cref="Rectangle" /> that contains the bounds of the text in the row.
			/// </summary>
			/// <value>A <see cref="Rectangle" /> that contains the bounds of the text in the row.</value>
			public Rectangle TextBounds {
				get {
					return new Rectangle(margin.Left, StartBounds + margin.Top, layoutLine.Width, layoutLine.Height);
				}
			}
			
			
			/// <summary>
			/// Returns a value indicating the <see cref="TextRange" /> value that identifies the line's offsets relative to the document.
			/// </summary>
			/// <value>
			/// A <see cref="TextRange" /> value that identifies the line's offsets relative to the document.
			/// </value>
			/// <exception cref="NotSupportedException">The range of a line cannot be set.</exception>
			public TextRange TextRange {
				get {
					return new TextRange(StartOffset, EndOffset);
				}
				set {
					throw new NotSupportedException();
				}
			}
			
			
			/// <summary>
			/// Returns a value indicating the <see cref="TextRange" /> value that identifies the line's offsets relative to the document,
			/// including any hard line break characters.
			/// </summary>
			/// <value>
			/// A <see cref="TextRange" /> value that identifies the line's offsets relative to the document,
			/// including any hard line break characters.
			/// </value>
			public TextRange TextRangeIncludingLineTerminator {
				get {
					return new TextRange(StartOffset, EndOffsetIncludingLineTerminator);
				}
			}
			
			
			/// <summary>
			/// Gets a <see cref="Size" /> instance that contains the size of the text in the line.
			/// </summary>
			/// <value>
			/// A <see cref="Size" /> instance that contains the size of the text in the line.
			/// </value>
			public Size TextSize {
				get { return new Size(layoutLine.Width, layoutLine.Height); }
			}
			
			
			/// <summary>
			/// Gets the number of pixels margin that exist between the top of the text line and
			/// the bottom of the preceding text line.
			/// </summary>
			/// <value>
			/// The number of pixels that exist between top of the text line and the bottom of
			/// the preceding text line; or 0 if no margin exists.
			/// </value>
			public int TopMargin {
				get { return margin.Top; }
			}
			
			/// <summary>
			/// Returns a <see cref="String" /> that represents the current <see cref="Object" />.
			/// </summary>
			/// <returns>A <see cref="String" /> that represents the current <see cref="Object" />.</returns>
			public override string ToString() {
				return String.Format(System.Globalization.CultureInfo.CurrentCulture, "Start = {0}, End = {1}", VisibleStartPosition, TextRangeIncludingLineTerminator);
			}
			
			
			/// <summary>
			/// Returns the vertical translation of the line from its original position in pixels.
			/// </summary>
			/// <value>
			/// An <see cref="Int32" /> value indicating the vertical translation of the line from its original position in pixels.
			/// </value>
			public int TranslationY {
				get { return translationY; }
			}
			
			
			/// <summary>
			/// Returns the owning view.
			/// </summary>
			/// <value>The owning view.</value>
			public ITextView View {
				get { return owner; }
			}
			
			
			/// <summary>
			/// Returns the visibility of the line.
			/// </summary>
			/// <value>
			/// One of the <see cref="TextViewLineVisibility" /> values indicating the visibility of the line.
			/// </value>
			public TextViewLineVisibility Visibility {
				get { return visibility; }
				internal set {
					// Update the visibility
					if (visibility == value)
						return;
					
					visibility = value;
				}
			}
			
			
			/// <summary>
			/// Returns an enumerable of <see cref="TextSnapshotRange" /> values for the visible ranges.
			/// </summary>
			/// <value>An enumerable of <see cref="TextSnapshotRange" /> values for the visible ranges.</value>
			public IEnumerable<TextSnapshotRange> VisibleSnapshotRanges {
				get {
					// Ranges are built lazily on each enumeration and are not stored in the cached
					// field, so each read enumerates the visible ranges again.
					if (visibleSnapshotRanges == null) {
						TextRange lineRange = TextRangeIncludingLineTerminator;
						foreach (TextRange visibleRange in viewLines.VisibleRanges) {
							if (visibleRange.IntersectsWith(lineRange))
								yield return new TextSnapshotRange(currentSnapshot, Math.Max(visibleRange.StartOffset, lineRange.StartOffset), Math.Min(visibleRange.EndOffset, lineRange.EndOffset));
						}
					}
				}
			}
			
			
			/// <summary>
			/// Returns the visible start position of the line.
			/// </summary>
			/// <value>A <see cref="TextPosition" /> representing the visible start position of the line.</value>
			/// <remarks>
			/// As an optimization, the visible start position is cached when calculated and can be cleared by calling
			/// <see cref="ClearSnapshot" />.
			/// </remarks>
			public TextPosition VisibleStartPosition {
				get {
					if (!visibleStartPosition.IsEmpty)
						return visibleStartPosition;
					
					int charOffset = 0;
					TextRange withinRange = viewLines.VisibleRanges.FirstOrDefault();
					// Only when the line starts before the first visible range is a zero-width
					// spacer at the row start used to move the visible start past the text it
					// hides.
					if (StartOffset < withinRange.StartOffset) {
						TagSnapshotRange<IIntraTextSpacerTag> spacerTagRange = GetIntraTextSpacerTag(0);
						if (spacerTagRange != null) {
							IIntraTextSpacerTag spacerTag = spacerTagRange.Tag;
							if ((spacerTag != null) && (spacerTag.Key != null)) {
								Size size = spacerTag.Size;
								if (size.Width == 0) {
									// The hidden span runs from the line start to the spacer's
									// end, for example a spacer ending at 25 on a line starting at
									// 20 moves the visible start to offset 25.
									charOffset = Math.Max(0, spacerTagRange.SnapshotRange.EndOffset - this.StartOffset);
								}
							}
						}
					}
					
					if (charOffset > 0)
						visibleStartPosition = currentSnapshot.OffsetToPosition(StartOffset + charOffset);
					else
						visibleStartPosition = StartPosition;
					return visibleStartPosition;
				}
			}
			
			
			/// <summary>
			/// Gets the word wrap index relative to the owning layout line.
			/// </summary>
			/// <value>
			/// The word wrap index relative to the owning layout line.
			/// </value>
			public int WordWrapIndex {
				get { return wordWrapIndex; }
			}
		}
}
