namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Implementation;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.Text.Undo;
	using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Forms;

	/// <summary>
	/// Represents a line in the text view.
	/// </summary>
	internal class TextViewLine : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine, ITextRangeProvider {
		
		private Rectangle? bounds = null;
		private TextViewLineChange change = TextViewLineChange.None;
		private TextPosition endPosition = TextPosition.Empty;
		private int? firstNonWhitespaceCharacterIndex;
		private int? indentAmount;
		private IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags;
		private bool? isPureWhitespace = null;
		private TextProviderLine line;
		private ITextLayoutLine lineInternal;
		private int lineIndex;
		private Padding margin;
		private ITextSnapshot snapshot;
		private int startOffset;
		private TextPosition startPosition = TextPosition.Empty;
		private int top;
		private int translationY;
		private ITextView view;
		private TextPosition visibleStartPosition = TextPosition.Empty;
		private TextViewLineVisibility visibility = TextViewLineVisibility.Hidden;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextViewLine"/> class.
		/// </summary>
		/// <param name="view">Represents the <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView"/>.</param>
		/// <param name="textProvider">Represents the laid out line that contains this line.</param>
		/// <param name="lineIndex">The index of the line within the laid out line.</param>
		public TextViewLine(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view, TextProviderLine textProvider, int lineIndex) {
			if (view is null)
				throw new ArgumentNullException("view");
			if (textProvider is null)
				throw new ArgumentNullException("textProvider");
			// The index must address an existing entry in the parent's Lines, because the layout
			// line is read from that list on the next lines.
			if (lineIndex < 0 || lineIndex >= textProvider.Lines.Count)
				throw new ArgumentOutOfRangeException("lineIndex");

			this.view = view;
			this.line = textProvider;
			this.lineIndex = lineIndex;
			this.lineInternal = textProvider.Lines[lineIndex];
			this.snapshot = view.CurrentSnapshot;

			QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextProvider provider = textProvider.TextProvider;
			// The start is translated forward from the layout character index and the end is
			// translated backward. Both come from the layout line, so the end offset includes any
			// hard line break character.
			this.startOffset = provider.Translate(lineInternal.StartCharacterIndex, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.CharacterToChar);
			// This end is the layout line's start character index plus its full character count,
			// which counts the hard line break. EndOffset subtracts that one character again.
			this.endOffsetIncludingLineTerminator = provider.Translate(lineInternal.StartCharacterIndex + lineInternal.CharacterCount, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.CharacterToCharBackward);

			this.InitializeIntraLineSpacerTags();
		}

		/// <summary>
		/// Initializes intra-line spacer tags.
		/// </summary>
		private void InitializeIntraLineSpacerTags() {
			var tags = line.GetIntraLineSpacerTags();
			if (tags is not null) {
				var normalLineRange = this.TextRangeIncludingLineTerminator;
				foreach (var tagRange in tags) {
					var tag = tagRange?.Tag;
					if (tag is not null) {
						var tagHandled = false;
						// Vertical top margin
						if ((tag.TopMargin > 0) && normalLineRange.Contains(tagRange!.SnapshotRange.StartOffset)) {
							this.margin.Top = Math.Max(this.margin.Top, tag.TopMargin);
							tagHandled = true;
						}

						// Vertical bottom margin
						if ((tag.BottomMargin > 0) && (normalLineRange.Contains(tagRange.SnapshotRange.EndOffset) || (normalLineRange.EndOffset == tagRange.SnapshotRange.Snapshot.Length))) {
							this.margin.Bottom = Math.Max(this.margin.Bottom, tag.BottomMargin);
							tagHandled = true;
						}

						// Only tags that added a margin are kept, and the list is created lazily.
						// It stays null when no tag applies, and GetIntraLineSpacerTags then
						// yields nothing.
						if (tagHandled) {
							if (intraLineSpacerTags is null)
								intraLineSpacerTags = new List<TagSnapshotRange<IIntraLineSpacerTag>>();
							intraLineSpacerTags.Add(tagRange);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the layout elements whose text range intersects the range of this line.
		/// </summary>
		/// <returns>A collection of <see cref="LayoutElement"/> instances.</returns>
		internal IEnumerable<LayoutElement> GetLayoutElements() {
			var elements = this.line.GetLayoutElements();
			if (elements is not null) {
				foreach (var element in elements) {
					var elementRange = element.GetTextRange();
					if ((elementRange.StartOffset < this.EndOffsetIncludingLineTerminator) && (elementRange.EndOffset > this.StartOffset))
						yield return element;
				}
			}
		}

		/// <summary>
		/// Gets the laid out line that contains this line.
		/// </summary>
		internal TextProviderLine Line => this.line;

		/// <summary>
		/// Gets the layout line that this line represents.
		/// </summary>
		internal ITextLayoutLine LayoutLine => this.lineInternal;

		/// <summary>
		/// Updates the snapshot and clears cached positions.
		/// </summary>
		/// <param name="snapshot">The new snapshot.</param>
		internal void UpdateSnapshot(ITextSnapshot snapshot) {
			// The offsets are kept as they are. Only the cached positions are cleared, so they are
			// computed again against the new snapshot.
			this.snapshot = snapshot;
			this.endPosition = TextPosition.Empty;
			this.startPosition = TextPosition.Empty;
			this.visibleStartPosition = TextPosition.Empty;
			this.line.UpdateSnapshot(snapshot);
		}

		/// <summary>
		/// Sets the horizontal margins of the line.
		/// </summary>
		/// <param name="left">The left margin.</param>
		/// <param name="right">The right margin.</param>
		internal void SetHorizontalMargins(int left, int right) {
			this.margin.Left = left;
			this.margin.Right = right;
			// The margins change the width, so the cached bounds are recomputed on the next read.
			this.bounds = null;
		}

		/// <summary>
		/// Sets the top location of the line and updates the translation.
		/// </summary>
		/// <param name="top">The new top location.</param>
		/// <param name="accumulateTranslation">Whether to add the change to the existing translation.</param>
		internal void SetTop(int top, bool accumulateTranslation) {
			// The delta is measured against the previous top before that top is overwritten. With
			// accumulateTranslation the delta is added to the running translation; otherwise it
			// replaces it. For example, moving from 100 to 120 and then to 130 gives 30 when
			// accumulating and 10 when not.
			int delta = top - this.top;
			if (accumulateTranslation)
				this.translationY += delta;
			else
				this.translationY = delta;

			// With a zero delta, the top and the cached bounds are left alone. The translation is
			// still updated above, so a non-accumulating call with no move resets it to 0.
			if (delta != 0) {
				this.top = top;
				// Only Y changes here. The cached size does not depend on the top, so the cached
				// rectangle is patched instead of being rebuilt.
				if (this.bounds.HasValue) {
					var rectangle = this.bounds.Value;
					rectangle.Y = this.top;
					this.bounds = rectangle;
				}
			}
		}

		/// <summary>
		/// Shifts the offsets of the line by the specified amount.
		/// </summary>
		/// <param name="delta">The amount to shift by.</param>
		internal void ShiftOffsets(int delta) {
			this.startOffset += delta;
			this.endOffsetIncludingLineTerminator += delta;
			// Every wrapped part shifts its own offsets, but only the part at index 0 forwards the
			// shift to the shared parent line. The parent is therefore shifted once, not once per
			// wrapped part.
			if (this.lineIndex == 0)
				this.line.ShiftOffsets(delta);
		}

		/// <summary>
		/// Gets the top location of the line.
		/// </summary>
		internal int Top => this.top;

		/// <summary>
		/// Gets the baseline of the line.
		/// </summary>
		public float Baseline => this.lineInternal.Baseline;

		/// <summary>
		/// Gets the amount of margin space to the bottom of the line.
		/// </summary>
		public int BottomMargin => this.margin.Bottom;

		/// <summary>
		/// Gets the bounds of the line.
		/// </summary>
		public System.Drawing.Rectangle Bounds {
			get {
				if (bounds is not null)
					return (Rectangle)bounds;

				// The bounds are cached until SetHorizontalMargins or a non-None Change clears
				// them. X is always 0 and the size includes all four margins. For example, margins
				// of 4/2/3/1 (left/top/right/bottom) around a 100×16 layout line give 107×20.
				this.bounds = new Rectangle(0, this.Top, this.margin.Left + this.lineInternal.Width + this.margin.Right, this.margin.Top + this.lineInternal.Height + this.margin.Bottom);
				return (Rectangle)bounds;
			}
		}

		/// <summary>
		/// Gets or sets the change status of the line.
		/// </summary>
		public TextViewLineChange Change {
			get {
				return this.change;
			}
			internal set {
				this.change = value;
				// Setting None ends the pending change, so the translation from SetTop is dropped.
				// Any other change clears the cached bounds so they are measured again.
				if (this.change == TextViewLineChange.None)
					this.translationY = 0;
				else
					this.bounds = null;
			}
		}

		/// <summary>
		/// Gets the number of characters in the line not including any hard line-break character.
		/// </summary>
		public int CharacterCount => this.lineInternal.CharacterCount - (this.lineInternal.HasHardLineBreak ? 1 : 0);

		/// <summary>
		/// Gets the offset in a snapshot that corresponds to a character index in the line.
		/// </summary>
		/// <param name="index">The character index of the line.</param>
		/// <returns>An offset.</returns>
		public int CharacterIndexToOffset(int index) {
			// The index is clamped to 0..CharacterCount, so the hard line break character is never
			// addressed. For example, with 10 characters, index 15 maps to the offset of index 10
			// and index -3 maps to index 0.
			int charOffset = this.lineInternal.StartCharacterIndex + Math.Max(0, Math.Min(this.CharacterCount, index));
			return this.line.TextProvider.Translate(charOffset, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.CharacterToChar);
		}

		/// <summary>
		/// Gets the text position in the <see cref="SnapshotRange"/> that corresponds to a visible character index in the line.
		/// </summary>
		/// <param name="index">An index.</param>
		/// <returns>The <see cref="TextPosition"/> that corresponds to a character index in the line.</returns>
		public TextPosition CharacterIndexToPosition(int index) {
			// Indexes past the end are virtual space beyond the line. For example, with 10
			// characters, an end position at character 10 and index 13, the result is character 13
			// on the end line.
			if (index <= this.CharacterCount)
				return this.View.OffsetToPosition(this.CharacterIndexToOffset(index));
			else {
				var endPosition = this.EndPosition;
				int extraCharacters = index - this.CharacterCount;
				return new TextPosition(endPosition.Line, endPosition.Character + extraCharacters);
			}
		}

		/// <summary>
		/// Gets the ending offset in the document.
		/// </summary>
		/// <remarks>This affects the range returned by <see cref="SnapshotRange"/> and it is important to know that the value it is based on may not be automatically updated.
		/// This value represents the end offset of the line <i>prior</i> to any hard line break character to exclude any hard line break character from this range.</remarks>
		public int EndOffset => this.endOffsetIncludingLineTerminator - (this.lineInternal.HasHardLineBreak ? 1 : 0);

		/// <summary>
		/// Gets the ending offset in the document.
		/// </summary>
		/// <remarks>This affects the range returned by <see cref="SnapshotRange"/> and it is important to know that the value it is based on may not be automatically updated.
		/// This value represents the end offset of the line <i>after</i> any hard line break character to include any hard line break character in this range.</remarks>
		public int EndOffsetIncludingLineTerminator => this.endOffsetIncludingLineTerminator;
		int endOffsetIncludingLineTerminator;

		/// <summary>
		/// Gets the ending position in the <see cref="SnapshotRange"/>.
		/// </summary>
		/// <remarks>This is the same position as the <see cref="StartPosition"/> for an empty line.</remarks>
		public TextPosition EndPosition {
			get {
				if (this.endPosition.IsEmpty)
					this.endPosition = this.snapshot.OffsetToPosition(this.EndOffset);
				return this.endPosition;
			}
		}

		/// <summary>
		/// Gets the ending position in the <see cref="SnapshotRange"/> including any hard line break character.
		/// </summary>
		/// <remarks>This is the same position as the <see cref="ITextViewLine.StartPosition"/> for an empty line.</remarks>
		public TextPosition EndPositionIncludingLineTerminator {
			get {
				var endPosition = this.EndPosition;
				if (this.lineInternal.HasHardLineBreak)
					return new TextPosition(endPosition.Line, endPosition.Character + 1);
				return endPosition;
			}
		}

		/// <summary>
		/// Compares current instance to another instance and returns a value indicating whether they are the same.
		/// </summary>
		/// <param name="objectToCompareTo">An <see cref="object"/> to compare.</param>
		/// <returns><c>true</c> if the instances contain the same values; otherwise <c>false</c>.</returns>
		public override bool Equals(object objectToCompareTo) {
			var textViewLine = objectToCompareTo as TextViewLine;
			if (textViewLine is null)
				return false;
			// Two instances are equal only when they wrap the same layout line object at the same
			// wrap index.
			if (this.lineInternal != textViewLine.lineInternal)
				return false;
			return this.lineIndex == textViewLine.lineIndex;
		}

		/// <summary>
		/// Gets the index of the first non-whitespace character in the line.
		/// </summary>
		public int FirstNonWhitespaceCharacterIndex {
			get {
				if (!this.firstNonWhitespaceCharacterIndex.HasValue) {
					// The reader is created lazily, so no reader is opened when the parent already
					// knows the answer. The parent's value is relative to the whole laid out line,
					// and subtracting the start index makes it relative to this wrapped part.
					var textProvider = new Lazy<ITextBufferReader>(this.GetBufferReader);
					ITextBufferReader reader = null;
					this.firstNonWhitespaceCharacterIndex = this.line.ResolveFirstNonWhitespaceCharacterIndex(textProvider, ref reader, this.lineIndex) - this.lineInternal.StartCharacterIndex;
				}
				return this.firstNonWhitespaceCharacterIndex.Value;
			}
		}

		/// <summary>
		/// Gets the offset of the first non-whitespace character in the line.
		/// </summary>
		public int FirstNonWhitespaceOffset => this.CharacterIndexToOffset(this.FirstNonWhitespaceCharacterIndex);

		/// <summary>
		/// Gets the formatted text bounds for a character at the specified offset.
		/// </summary>
		/// <param name="offset">The offset to retrieve the bounds from.</param>
		/// <returns>A <see cref="TextBounds"/>.</returns>
		public TextBounds GetCharacterBounds(int offset) {
			int charIndex = this.lineInternal.StartCharacterIndex + this.OffsetToCharacterIndex(offset);
			QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextBounds lineBounds = this.lineInternal.GetCharacterBounds(charIndex, false);
			// Layout coordinates are moved into view coordinates by adding the left margin and the
			// top of the line plus its top margin.
			TextBounds bounds = new TextBounds(this.margin.Left + lineBounds.X, this.Top + this.margin.Top + lineBounds.Y, lineBounds.Width, lineBounds.Height, lineBounds.IsRightToLeft);

			// Check if it's visible
			if (this.Visibility == TextViewLineVisibility.Hidden)
				bounds.IsYValid = false;

			return bounds;
		}

		/// <summary>
		/// Gets the formatted text bounds for a specified <see cref="TextPosition"/>.
		/// </summary>
		/// <param name="position">A <see cref="TextPosition"/>.</param>
		/// <returns>A <see cref="TextBounds"/>.</returns>
		public TextBounds GetCharacterBounds(TextPosition position) {
			int charIndex = this.lineInternal.StartCharacterIndex + this.PositionToCharacterIndex(position);
			QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextBounds lineBounds = this.lineInternal.GetCharacterBounds(charIndex, true);
			TextBounds bounds = new TextBounds(this.margin.Left + lineBounds.X, this.Top + this.margin.Top + lineBounds.Y, lineBounds.Width, lineBounds.Height, lineBounds.IsRightToLeft);

			// Check if it's visible
			if (this.Visibility == TextViewLineVisibility.Hidden)
				bounds.IsYValid = false;

			return bounds;
		}

		/// <summary>
		/// Gets the number of "normal width" character columns from the left edge of the line to the specified offset.
		/// </summary>
		/// <param name="offset">The offset to retrieve the column from.</param>
		/// <returns>An integer value</returns>
		public int GetCharacterColumn(int offset) {
			var bounds = this.GetCharacterBounds(offset);
			// Columns are measured in space widths from the left text edge. Math.Max(1, ...) keeps
			// a zero space width from dividing by zero. For example, with X = 48, a left margin of
			// 8 and a space width of 8, the column is 5.
			return (int)Math.Round((bounds.X - this.margin.Left) / Math.Max(1d, (double)this.line.SpaceWidth));
		}

		/// <summary>
		/// Gets the number of "normal width" character columns from the left edge of the line to the specified <see cref="TextPosition"/>.
		/// </summary>
		/// <param name="position">A <see cref="TextPosition"/>.</param>
		/// <returns>An integer value</returns>
		public int GetCharacterColumn(TextPosition position) {
			int value = this.GetCharacterColumn(this.View.PositionToOffset(position));

			// Handle virtual space
			if (position > this.EndPosition)
				value += position.Character - this.EndPosition.Character;

			return value;
		}

		/// <summary>
		/// Resolves the index of the first non-whitespace character in the line.
		/// </summary>
		/// <param name="textProvider">Provides a reader for the snapshot text.</param>
		/// <param name="reader">A reader that may be reused across calls.</param>
		/// <returns>The index of the first non-whitespace character.</returns>
		public int ResolveFirstNonWhitespaceCharacterIndex(System.Lazy<ITextBufferReader> textProvider, ref ITextBufferReader reader) {
			if (!this.firstNonWhitespaceCharacterIndex.HasValue)
				this.firstNonWhitespaceCharacterIndex = this.line.ResolveFirstNonWhitespaceCharacterIndex(textProvider, ref reader, this.lineIndex) - this.lineInternal.StartCharacterIndex;
			return this.firstNonWhitespaceCharacterIndex.Value;
		}

		/// <summary>
		/// Returns an integer hash code for this instance.
		/// </summary>
		/// <returns>An integer hash code for this instance.</returns>
		public override int GetHashCode() => this.line.GetHashCode() ^ lineIndex.GetHashCode();

		/// <summary>
		/// Gets all tag ranges for a specified tag type that are within the range of this line.
		/// </summary>
		/// <typeparam name="TTag">The type of tag for which to retrieve tag ranges.</typeparam>
		/// <returns>A collection of <see cref="TagSnapshotRange{TTag}"/> instances.</returns>
		public IEnumerable<TagSnapshotRange<TTag>> GetIntraLineSpacerTags<TTag>() where TTag : IIntraLineSpacerTag {
			if (intraLineSpacerTags is not null) {
				foreach (var tagRange in intraLineSpacerTags) {
					if (tagRange!.Tag is TTag)
						yield return new TagSnapshotRange<TTag>(tagRange.SnapshotRange, (TTag)tagRange.Tag);
				}
			}
		}

		/// <summary>
		/// Gets the bounds for the spacer with the specified key.  Returns an empty <see cref="TextBounds"/> if not found.
		/// </summary>
		/// <param name="spacerKey">The spaceKey to retrieve the bounds for.</param>
		/// <returns>A <see cref="TextBounds"/>.</returns>
		public TextBounds GetIntraTextSpacerBounds(object spacerKey) {
			if (spacerKey is null)
				throw new ArgumentNullException(nameof(spacerKey));

			var textSpacers = line.Spacers;
			if (textSpacers is not null) {
				int startCharacterIndex = this.lineInternal.StartCharacterIndex;
				int endCharacterIndex = startCharacterIndex + this.CharacterCount;
				foreach (var spacer in textSpacers) {
					// Check if the spacer is in the line
					if ((spacer.CharacterIndex >= startCharacterIndex) && (spacer.CharacterIndex < endCharacterIndex)) {
						// Check if the spacer key is found
						if (spacer.Key is TagSnapshotRange<IIntraTextSpacerTag> tagRange) {
							var tag = tagRange.Tag;
							// The key is compared as object, so this is reference equality. An
							// equal but different key instance does not match.
							if ((tag is not null) && (tag.Key == spacerKey)) {
								// Get the spacer bounds
								QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextBounds? characterBounds = this.lineInternal.GetTextBounds(spacer.CharacterIndex, 1, false).FirstOrDefault(x => true);
								// When the layout returns no bounds for the spacer character, the
								// search stops and Empty is returned.
								if (characterBounds is null)
									break;
								var rectangle = characterBounds.Rect;
								rectangle.X += this.margin.Left;
								// Y is set to the text top of the line, not the layout's Y, so the
								// spacer lines up with the other bounds returned by this class.
								rectangle.Y = this.Top + this.margin.Top;
								return new TextBounds(rectangle, characterBounds.IsRightToLeft);
							}
						}
					}
				}
			}

			return QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds.Empty;
		}

		/// <summary>
		/// Gets the spacer tag for the character at the specified character index.  Returns <c>null</c> if not found.
		/// </summary>
		/// <param name="index">The character index in the line at which to retrieve the spacer key.</param>
		/// <returns>A <see cref="TagSnapshotRange{TTag}"/>.</returns>
		public TagSnapshotRange<IIntraTextSpacerTag>? GetIntraTextSpacerTag(int index) {
			var textSpacers = line.Spacers;
			if (textSpacers is not null) {
				var characterIndex = this.lineInternal.StartCharacterIndex + index;
				foreach (var spacer in textSpacers) {
					// Check if it's the character we're looking for;
					if (spacer.CharacterIndex == characterIndex) {
						// Check if the spacer key is found
						var tagRange = spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
						if ((tagRange is not null) && (tagRange.Tag is not null))
							return tagRange;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gets all tag ranges for a specified tag type that are within the range of this line.
		/// </summary>
		/// <typeparam name="TTag">The type of tag for which to retrieve tag ranges.</typeparam>
		/// <returns>A collection of <see cref="TagSnapshotRange{TTag}"/> instances.</returns>
		public IEnumerable<TagSnapshotRange<TTag>> GetIntraTextSpacerTags<TTag>() where TTag : IIntraTextSpacerTag {
			var textSpacers = line.Spacers;
			if (textSpacers is not null) {
				var startCharIndex = this.lineInternal.StartCharacterIndex;
				var endCharIndex = startCharIndex + this.CharacterCount;
				foreach (var spacer in textSpacers) {
					// Check if the spacer is in the line
					if ((spacer.CharacterIndex >= startCharIndex) && (spacer.CharacterIndex < endCharIndex)) {
						// Check if a tag is found
						if (spacer.Key is TagSnapshotRange<IIntraTextSpacerTag> tagRange) {
							var tag = tagRange.Tag;
							if ((tag is not null) && (tag is TTag))
								yield return new TagSnapshotRange<TTag>(tagRange.SnapshotRange, (TTag)tag);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets text bounds for the specified text range.
		/// </summary>
		/// <param name="textRange">The text range to retrieve the bounds of.</param>
		/// <returns>A collection of text bounds.</returns>
		public IEnumerable<TextBounds> GetTextBounds(TextRange textRange) {
			// Set the character index range
			int firstCharacterIndex = this.lineInternal.StartCharacterIndex + this.OffsetToCharacterIndex(textRange.FirstOffset);
			// A zero-length range yields a zero count, which asks the layout for the caret-width
			// bounds at that index.
			int lastCharacterIndex = textRange.IsZeroLength ? firstCharacterIndex : this.lineInternal.StartCharacterIndex + this.OffsetToCharacterIndex(textRange.LastOffset);

			// Include the hard line break character when the range covers it
			if (this.HasHardLineBreak && (textRange.FirstOffset <= this.EndOffset) && (textRange.LastOffset >= this.endOffsetIncludingLineTerminator))
				lastCharacterIndex++;

			// Combines bounds that are next to each other with the same RTL setting
			TextBounds? lastCombinedBounds = null;

			// Loop through the line's text bounds in the text range
			foreach (var lineBounds in this.lineInternal.GetTextBounds(firstCharacterIndex, lastCharacterIndex - firstCharacterIndex, true)) {
				// Offset the bounds to include margins
				var rectangle = lineBounds.Rect;
				rectangle.X += this.margin.Left;
				rectangle.Y = this.Top + this.margin.Top;
				TextBounds bounds = new TextBounds(rectangle, lineBounds.IsRightToLeft);

				// Check if it's visible
				if (this.Visibility == TextViewLineVisibility.Hidden) {
					bounds.IsYValid = false;
				}

				if (lastCombinedBounds.HasValue) {
					var lastBounds = lastCombinedBounds.Value;

					// Test if the bounds are not adjacent or landed on a BiDi boundary
					if ((lastBounds.X + lastBounds.Width != bounds.X) || (lastBounds.IsRightToLeft != bounds.IsRightToLeft)) {
						// Return the last that didn't combine
						yield return lastBounds;
						lastCombinedBounds = bounds;
					} else {
						var combinedRectangle = lastBounds.Rect;
						combinedRectangle.Width += bounds.Width;
						TextBounds combinedBounds = new TextBounds(combinedRectangle, bounds.IsRightToLeft);

						// Don't combine invalid Y-bounds
						if (!bounds.IsYValid)
							combinedBounds.IsYValid = false;

						lastCombinedBounds = combinedBounds;
					}
				} else
					lastCombinedBounds = bounds;
			}

			// Check if there's anything to return
			if (lastCombinedBounds.HasValue)
				yield return lastCombinedBounds.Value;
		}

		/// <summary>
		/// Gets text bounds for the specified text position range.
		/// </summary>
		/// <param name="positionRange">The text position range to retrieve the bounds of.</param>
		/// <returns>A collection of text bounds.</returns>
		public IEnumerable<TextBounds> GetTextBounds(TextPositionRange positionRange) {
			int firstCharacterIndex = this.lineInternal.StartCharacterIndex + this.PositionToCharacterIndex(positionRange.FirstPosition);
			// Virtual positions past the end give indexes beyond the text, because
			// PositionToCharacterIndex adds the extra characters.
			int lastCharacterIndex = positionRange.IsZeroLength ? firstCharacterIndex : this.lineInternal.StartCharacterIndex + this.PositionToCharacterIndex(positionRange.LastPosition);

			// Loop through the line's text bounds in the text range
			foreach (var lineBounds in this.lineInternal.GetTextBounds(firstCharacterIndex, lastCharacterIndex - firstCharacterIndex, true)) {
				// Offset the bounds to include margins
				var rectangle = lineBounds.Rect;
				rectangle.X += this.margin.Left;
				rectangle.Y = this.Top + this.margin.Top;
				TextBounds bounds = new TextBounds(rectangle, lineBounds.IsRightToLeft);

				// Check if it's visible
				if (this.Visibility == TextViewLineVisibility.Hidden) {
					bounds.IsYValid = false;
				}

				yield return bounds;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this line has a hard line break.
		/// </summary>
		public bool HasHardLineBreak => this.lineInternal.HasHardLineBreak;

		/// <summary>
		/// Gets the amount of characters of indentation in the line.
		/// </summary>
		public int IndentAmount {
			get {
				if (!this.indentAmount.HasValue) {
					var offset = this.CharacterIndexToOffset(this.FirstNonWhitespaceCharacterIndex);
					this.indentAmount = this.GetCharacterColumn(offset);
				}
				return this.indentAmount.Value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this is the first line in a view.
		/// </summary>
		public bool IsFirstLine => this.StartOffset == 0;

		/// <summary>
		/// Gets a value indicating whether this is the last line in a view.
		/// </summary>
		public bool IsLastLine => this.EndOffset == this.snapshot.Length;

		/// <summary>
		/// Gets a value indicating whether the line contains only whitespace characters.
		/// </summary>
		/// <remarks>Empty lines, those with only a line terminator, and lines containing only spaces and/or tabs return <c>true</c>.</remarks>
		public bool IsPureWhitespace {
			get {
				if (this.isPureWhitespace is null)
					this.isPureWhitespace = (this.FirstNonWhitespaceCharacterIndex >= this.CharacterCount);
				return (bool)this.isPureWhitespace;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the character at the specified column index is virtual and doesn't exist in the line or at the end of the line.
		/// </summary>
		/// <param name="columnIndex">The column index to test.</param>
		/// <param name="includeLineTerminator">A value indicating whether to consider <paramref name="columnIndex"/> as indicating a hard line break.</param>
		/// <returns><c>true</c> if the character is virtual; otherwise, <c>false</c>.</returns>
		public bool IsVirtualCharacter(int columnIndex, bool includeLineTerminator) {
			// The full layout count includes the hard line break. With includeLineTerminator, the
			// break column itself counts as virtual. For example, 11 characters with a break give
			// a threshold of 10 instead of 11.
			var comparisonValue = this.lineInternal.CharacterCount;
			if (includeLineTerminator && this.lineInternal.HasHardLineBreak)
				comparisonValue--;

			return columnIndex >= comparisonValue;
		}

		/// <summary>
		/// Gets a value indicating whether this line is a virtual line not existing in the actual snapshot.
		/// </summary>
		/// <remarks>Virtual lines typically have regular index values and must be handled according to their <see cref="PositionRange"/>.</remarks>
		public bool IsVirtualLine => false;

		/// <summary>
		/// Gets a value indicating whether this is not the first line of its parent fully-tokenized line.
		/// </summary>
		public bool IsWrapped => this.lineIndex > 0;

		/// <summary>
		/// Returns the character index from a text location, given a point and an algorithm for determining the position.
		/// </summary>
		/// <param name="locationX">The screen-relative X coordinate to retrieve the position for.</param>
		/// <param name="algorithm">The algorithm to use when interpolating the character index.</param>
		/// <returns>A character index value</returns>
		public int LocationToCharacterIndex(int locationX, LocationToPositionAlgorithm algorithm) {
			// The hit test works in layout coordinates, so the left margin is removed first. Y is
			// fixed at the baseline because only the horizontal location is tested.
			locationX -= this.margin.Left;

			// Use the wrapped line's implementation
			int charIndex = this.lineInternal.HitTest(new Point(locationX, (int)this.lineInternal.Baseline));
			if (charIndex != -1) {
				// Remove the line's char offset
				int position = charIndex - this.lineInternal.StartCharacterIndex;

				if (algorithm == LocationToPositionAlgorithm.BestFit) {
					var characterBounds = this.lineInternal.GetCharacterBounds(charIndex, true);
					bool round = false;
					// The right half of a left-to-right character, or the left half of a
					// right-to-left one, moves the caret to the next caret stop.
					if (locationX >= ((characterBounds.X + (characterBounds.Width / 2))))
						round = !characterBounds.IsRightToLeft;
					else
						round = characterBounds.IsRightToLeft;

					if (round) {
						// Advance to next position retaining granularity
						position = this.lineInternal.GetNextCaretCharacterIndex(charIndex) - this.lineInternal.StartCharacterIndex;
					}
				} else if (algorithm == LocationToPositionAlgorithm.Absolute) {
					// With Absolute, a hit on the last character of a line without a hard break
					// counts as outside the line.
					if ((!this.HasHardLineBreak) && (position >= this.CharacterCount))
						return -1;
				}

				// Return the character index
				return position;
			} else {
				// A miss is clamped to the nearest line edge for BestFit and Block. A location
				// left of the text gives 0 and anything else gives CharacterCount. Absolute
				// returns -1.
				if (algorithm == LocationToPositionAlgorithm.BestFit || algorithm == LocationToPositionAlgorithm.Block) {
					if (locationX >= 0)
						return this.CharacterCount;
					else
						return 0;
				}
			}

			return -1;
		}

		/// <summary>
		/// Returns the offset from a text view location, given a point in client coordinates and an algorithm for determining the location.
		/// </summary>
		/// <param name="locationX">The screen-relative X coordinate to retrieve the location for.</param>
		/// <param name="algorithm">The algorithm to use when interpolating the offset.</param>
		/// <returns>An offset value or -1 for locations not within the line (when the algorithm is <c>Absolute</c>).</returns>
		public int LocationToOffset(int locationX, LocationToPositionAlgorithm algorithm) {
			// Use the position
			int position = this.LocationToCharacterIndex(locationX, algorithm);
			// -1 passes through unchanged, so a miss is never translated into an offset.
			if (position != -1)
				return this.CharacterIndexToOffset(position);
			else
				return -1;
		}

		/// <summary>
		/// Returns a text position from a view location, given a point and an algorithm for determining the location.
		/// </summary>
		/// <param name="locationX">The screen-relative X coordinate to retrieve the location for.</param>
		/// <param name="algorithm">The algorithm to use when interpolating the offset.</param>
		/// <returns>The <see cref="TextPosition"/> that represents a specified point or <see cref="TextPosition.Empty"/> for points not within the line (when the algorithm is <c>Absolute</c>).</returns>
		public TextPosition LocationToPosition(int locationX, LocationToPositionAlgorithm algorithm) => LocationToPosition(locationX, algorithm, false);

		/// <summary>
		/// Returns a text position from a view location, given a point and an algorithm for determining the location.
		/// </summary>
		/// <param name="locationX">The screen-relative X coordinate to retrieve the location for.</param>
		/// <param name="algorithm">The algorithm to use when interpolating the offset.</param>
		/// <param name="retainEndofLineColumn">A value indicating whether to return a virtual column position for all points beyond the line's right edge.</param>
		/// <returns>The <see cref="TextPosition"/> that represents a specified point or <see cref="TextPosition.Empty"/> for points not within the line (when the algorithm is <c>Absolute</c>).</returns>
		public TextPosition LocationToPosition(int locationX, LocationToPositionAlgorithm algorithm, bool retainEndofLineColumn) {
			if (retainEndofLineColumn || this.view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled) {
				var bounds = this.Bounds;
				// Points right of the bounds become virtual columns after EndPosition. BestFit
				// adds half a space so the nearer column wins. For example, with a space width of
				// 8 and a point 20 past the edge, BestFit gives (20+4)/8 = 3 and other modes give
				// 2.
				if (locationX >= bounds.Right) {
					int spaceWidth = this.line.SpaceWidth;
					int roundingModifier = algorithm == LocationToPositionAlgorithm.BestFit ? spaceWidth / 2 : 0;
					int charOffset = (locationX - bounds.Right + roundingModifier) / spaceWidth;
					var endPosition = this.EndPosition;
					return new TextPosition(endPosition.Line, endPosition.Character + charOffset);
				}
			}

			int offset = this.LocationToOffset(locationX, algorithm);
			if (offset == -1)
				return TextPosition.Empty;

			var textPosition = this.View.OffsetToPosition(offset);
			// A hit at the start of the line is flagged the same way as StartPosition, which tells
			// it apart from the same position at the end of the previous wrapped part.
			if (offset == this.StartOffset)
				return new TextPosition(textPosition, true);
			return textPosition;
		}

		/// <summary>
		/// Gets the maximum position that can be returned for <see cref="LocationToPositionAlgorithm.Absolute"/> relative to this line.
		/// </summary>
		public TextPosition MaxPosition {
			get {
				if (this.HasHardLineBreak || this.IsLastLine) {
					var endPosition = this.EndPosition;
					// A line ending in a hard break, or the last line, allows any column, so
					// virtual space after it is reachable. A wrapped part without a break stops at
					// its end.
					return new TextPosition(endPosition.Line, int.MaxValue);
				}
				return this.EndPosition;
			}
		}

		/// <summary>
		/// Gets the next view line in the document or <c>null</c> if none exists.
		/// </summary>
		public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine? NextLine => this.View.GetViewLine(this, 1);

		/// <summary>
		/// Gets the character index in a line from a character offset in the snapshot.
		/// </summary>
		/// <param name="offset">The offset in the <see cref="SnapshotRange"/>.</param>
		/// <returns>A character index value</returns>
		public int OffsetToCharacterIndex(int offset) {
			// The offset is clamped to StartOffset..EndOffset, so offsets in other lines and on
			// the break character map to this line's edges.
			offset = Math.Max(this.startOffset, Math.Min(this.EndOffset, offset));
			return this.line.TextProvider.Translate(offset, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.CharToCharacter) - this.lineInternal.StartCharacterIndex;
		}

		/// <summary>
		/// Gets a text location range for the line in terms of the document snapshot.
		/// </summary>
		public TextPositionRange PositionRange => new TextPositionRange(this.StartPosition, this.EndPosition);

		/// <summary>
		/// Gets the character index in a line of a view based on a text position.
		/// </summary>
		/// <param name="position">A <see cref="TextPosition"/>.</param>
		/// <returns>A character index value.</returns>
		public int PositionToCharacterIndex(TextPosition position) {
			var endPosition = this.EndPosition;
			int extraCharacters;
			// Positions past EndPosition keep their extra columns, which are added after the
			// offset is clamped to the line end.
			if (position <= endPosition)
				extraCharacters = 0;
			else
				extraCharacters = position.Character - endPosition.Character;
			int position2 = this.View.PositionToOffset(position);

			return this.OffsetToCharacterIndex(position2) + extraCharacters;
		}

		/// <summary>
		/// Gets the previous view line in the document or <c>null</c> if none exists.
		/// </summary>
		public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine? PreviousLine => this.View.GetViewLine(this, -1);

		/// <summary>
		/// Gets a value indicating the type of save point change for the line since the last save point was created.
		/// </summary>
		public SavePointChangeType SavePointChangeType => this.View.SyntaxEditor.Document.UndoHistory.GetChangeTypeForLineRange(this.StartPosition.Line, this.EndPosition.Line);

		/// <summary>
		/// Gets the display size of the text.
		/// </summary>
		public Size Size => new Size(this.margin.Left + this.lineInternal.Width + this.margin.Right, this.margin.Top + this.lineInternal.Height + this.margin.Bottom);

		/// <summary>
		/// Gets a <see cref="TextSnapshotRange"/>, excluding any hard line break character, for the line.
		/// </summary>
		public TextSnapshotRange SnapshotRange => new TextSnapshotRange(this.snapshot, this.TextRange);

		/// <summary>
		/// Gets a <see cref="TextSnapshotRange"/>, including any hard line break character, for the line.
		/// </summary>
		public TextSnapshotRange SnapshotRangeIncludingLineTerminator => new TextSnapshotRange(this.snapshot, this.TextRangeIncludingLineTerminator);

		/// <summary>
		/// Gets the starting offset in the document.
		/// </summary>
		public int StartOffset => this.startOffset;

		/// <summary>
		/// Gets the starting text position.
		/// </summary>
		public TextPosition StartPosition {
			get {
				if (this.startPosition.IsEmpty)
					this.startPosition = new TextPosition(this.snapshot.OffsetToPosition(this.StartOffset), true);
				return this.startPosition;
			}
		}

		/// <summary>
		/// Gets or sets the tab stop level for the start of the text line.
		/// </summary>
		public int TabStopLevel {
			get {
				// Math.Max guards against a tab size of 0. For example, an indent of 8 columns
				// with a tab size of 4 gives level 2.
				int tabSize = Math.Max(1, this.View.SyntaxEditor.Document.TabSize);
				return this.IndentAmount / tabSize;
			}
			set {
				// Negative levels are treated as 0, which removes the indentation.
				value = Math.Max(0, value);

				// Determine indent string
				string indentString = this.View.SyntaxEditor.Document.AutoConvertTabsToSpaces ?
					new string(' ', this.View.SyntaxEditor.Document.TabSize * value) :
					new string('\t', value);

				// Replace text
				ITextChange textChange = this.View.CurrentSnapshot.CreateTextChange(TextChangeTypes.AutoIndent, new EditorViewTextChangeOptions(this.View) { RetainSelection = true });
				// Only the leading whitespace is replaced, from StartOffset up to the first
				// non-whitespace character. The rest of the line is kept.
				textChange.ReplaceText(new TextRange(this.StartOffset, this.FirstNonWhitespaceOffset), indentString);
				textChange.Apply();
			}
		}

		/// <summary>
		/// Gets or sets the text within the line.
		/// </summary>
		public string Text {
			// This reads the view's current snapshot, not the line's stored snapshot, using ranges
			// computed from this line's offsets.
			get => this.view.CurrentSnapshot.GetSubstring(this.TextRange, LineTerminator.CarriageReturnNewline);
			set {
				this.View.SyntaxEditor.Document.ReplaceText(TextChangeTypes.TextReplacement, this.TextRange, value);
			}
		}

		/// <summary>
		/// Gets the bounds of the text within the line.
		/// </summary>
		public System.Drawing.Rectangle TextBounds => new Rectangle(this.margin.Left, this.Top + this.margin.Top, this.lineInternal.Width, this.lineInternal.Height);

		/// <summary>
		/// Gets or sets a <see cref="TextRange"/>, excluding any hard line break character, for the line.
		/// </summary>
		/// <remarks>The setter is not supported.</remarks>
		public TextRange TextRange {
			get => new TextRange(this.StartOffset, this.EndOffset);
			// The range comes from the layout offsets and cannot be assigned.
			set => throw new NotSupportedException();
		}

		/// <summary>
		/// Gets a <see cref="TextRange"/>, including any hard line break character, for the line.
		/// </summary>
		public TextRange TextRangeIncludingLineTerminator => new TextRange(this.StartOffset, this.EndOffsetIncludingLineTerminator);

		/// <summary>
		/// Gets the display size of the <see cref="Text"/>.
		/// </summary>
		public Size TextSize => new Size(this.lineInternal.Width, this.lineInternal.Height);

		/// <summary>
		/// Gets the amount of margin space to the top of the line.
		/// </summary>
		public int TopMargin => this.margin.Top;

		/// <summary>
		/// Returns the string that represents the current instance.
		/// </summary>
		/// <returns>A string that represents the current instance.</returns>
		public override string ToString() {
			return string.Format(CultureInfo.CurrentCulture, "{{VisibleStart: {0}  TextRange: {1}}}", this.VisibleStartPosition, this.TextRangeIncludingLineTerminator);
		}

		/// <summary>
		/// Gets the adjusted display translation <i>y</i> value.
		/// </summary>
		public int TranslationY => this.translationY;

		/// <summary>
		/// Gets the <see cref="ITextView"/>.
		/// </summary>
		public ITextView View => this.view;

		/// <summary>
		/// Gets or sets the visibility of the line.
		/// </summary>
		public TextViewLineVisibility Visibility {
			get => this.visibility;
			internal set {
				visibility = value;
			}
		}

		/// <summary>
		/// Gets snapshot ranges, including any hard line break character, for the visible portions of the line.
		/// </summary>
		public IEnumerable<TextSnapshotRange> VisibleSnapshotRanges {
			get {
				var lineRange = this.TextRangeIncludingLineTerminator;
				foreach (var range in this.line.GetVisibleTextRanges()) {
					if (range.IntersectsWith(lineRange))
						yield return new TextSnapshotRange(this.snapshot, Math.Max(range.StartOffset, lineRange.StartOffset), Math.Min(range.EndOffset, lineRange.EndOffset));
				}
			}
		}

		/// <summary>
		/// Gets the visible start text position.
		/// </summary>
		/// <remarks>When the start of the line is hidden behind a zero-width intra-text spacer, <see cref="VisibleStartPosition"/> differs from <see cref="StartPosition"/>
		/// as it doesn't include the hidden positions.</remarks>
		public TextPosition VisibleStartPosition {
			get {
				if (this.visibleStartPosition.IsEmpty) {
					int offset = 0;
					var firstRange = this.line.GetVisibleTextRanges().FirstOrDefault();

					// The start is hidden only when the first visible range begins after this
					// line. Only a zero-width spacer with a key at index 0 moves the visible
					// start, and it moves it to the end of the spacer's range.
					if (this.StartOffset < firstRange.StartOffset) {
						var tagRange = this.GetIntraTextSpacerTag(0);
						if (tagRange is not null) {
							var tag = tagRange.Tag;
							if ((tag is not null) && (tag.Key is not null) && (tag.Size.Width == 0))
								offset = Math.Max(0, tagRange.SnapshotRange.EndOffset - this.StartOffset);
						}
					}

					if (offset > 0)
						this.visibleStartPosition = this.snapshot.OffsetToPosition(this.StartOffset + offset);
					else
						this.visibleStartPosition = this.StartPosition;
				}
				return this.visibleStartPosition;
			}
		}

		/// <summary>
		/// Gets the index of the wrapped line if the <see cref="IsWrapped"/> property is true.
		/// </summary>
		public int WordWrapIndex => this.lineIndex;

		/// <summary>
		/// Gets a reader for the current snapshot.
		/// </summary>
		/// <returns>An <see cref="ITextBufferReader"/>.</returns>
		private ITextBufferReader GetBufferReader() {
			// The reader starts at offset 0 of the line's snapshot.
			return this.snapshot.GetReader(0).BufferReader;
		}
	}
}
