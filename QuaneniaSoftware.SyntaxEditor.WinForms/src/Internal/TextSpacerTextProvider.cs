using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;


namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// A text provider implementation that supports intra-text spacers.
	/// </summary>
	internal class TextSpacerTextProvider : ITextProvider {

		private List<ITextPart> textParts;
		private TextRange sourceRange;
		private IList<TextRange> sourceRanges;
		private ITextSnapshot snapshot;

		/// <summary>
		/// Initializes a new instance of the <c>TextSpacerTextProvider</c> class.
		/// </summary>
		/// <param name="textSnapshotRange">The <see cref="TextSnapshotRange"/>.</param>
		/// <param name="collapsedRanges">The collapsed ranges.</param>
		/// <param name="visibleRanges">The visible ranges.</param>
		/// <param name="canvas">The <see cref="ICanvas"/> on which the spacers are rendered.</param>
		/// <param name="spacerTagSnapshotRanges">The tag snapshot ranges that are spacers.</param>
		public TextSpacerTextProvider(TextSnapshotRange textSnapshotRange, NormalizedTextSnapshotRangeCollection collapsedRanges, NormalizedTextSnapshotRangeCollection visibleRanges, ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> spacerTagSnapshotRanges) {
			if (visibleRanges == null) {
				throw new ArgumentNullException(nameof(visibleRanges));
			}

			if (canvas == null) {
				throw new ArgumentNullException(nameof(canvas));
			}

			this.snapshot = textSnapshotRange.Snapshot;
			this.sourceRange = textSnapshotRange.TextRange;
			// This is materialized into an array so that TranslateText can replace its elements in
			// place.
			this.sourceRanges = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(visibleRanges, new Func<TextSnapshotRange, TextRange>(r => r.TextRange)));

			createTextParts(canvas, spacerTagSnapshotRanges);

			// Length is taken before any EndSpacerPart is appended, so that part never counts
			// toward Length.
			this.Length = ((textParts.Count > 0) ? textParts[textParts.Count - 1].EndCharacterIndex : 0);
			if ((this.Length > 0) && (textSnapshotRange.EndOffset == snapshot.Length) && (collapsedRanges?.Count > 0) && (Enumerable.Last(collapsedRanges).EndOffset == textSnapshotRange.EndOffset)) {
				// Add a trailing part when a collapsed range ends at the end of the snapshot
				ITextPart lastPart = textParts.Last();
				// An end spacer is added only when the visible text stops short of the range end,
				// so there is no zero-width trailing part.
				if (lastPart.EndOffset < textSnapshotRange.EndOffset)
					textParts.Add(new EndSpacerPart(lastPart.EndCharacterIndex, lastPart.EndOffset, textSnapshotRange.EndOffset));
			}
		}

		/// <summary>
		/// Returns the index of the part containing the character index. Otherwise it returns the
		/// bitwise complement of the index where that character would fall, and -1 (~0) when it
		/// lies before the first part.
		/// </summary>
		private int findPartIndexAtCharacterIndex(int characterIndex) {
			int half = -1,
				low = 0,
				high = this.textParts.Count - 1;

			while (low <= high) {
				half = (low + high) / 2;
				if (this.textParts[half].Contains(characterIndex))
					return half;

				if (this.textParts[half].CharacterIndex > characterIndex)
					high = half - 1;
				else
					// If we do not do this, it may cause infinite loop in above while loop!
					low = half + 1;
			}

			// With no part at or before the index, it falls before the first part.
			if (high < 0)
				return -1;

			// The index lies past the end of part "high", so the insertion point is the part that
			// follows it.
			if (characterIndex >= this.textParts[high].EndCharacterIndex)
				return ~(high + 1);

			return ~high;
		}

		/// <summary>
		/// Creates the text parts.
		/// </summary>
		/// <param name="canvas">The <see cref="ICanvas"/> on which the spacers are rendered.</param>
		/// <param name="spacerTagSnapshotRanges">The tag snapshot ranges that are spacers.</param>
		private void createTextParts(ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> spacerTagSnapshotRanges) {

			this.textParts = new List<ITextPart>();
			int characterIndex = 0;  // Used as a running counter of visible characters
			foreach (TextRange sourceRange in this.sourceRanges) {
				TextOnlyPart textPart = new TextOnlyPart(characterIndex, sourceRange.StartOffset, sourceRange.EndOffset);
				this.textParts.Add(textPart);
				characterIndex += textPart.CharacterCount;
			}

			if (spacerTagSnapshotRanges != null) {
				// Sort the tags in the order they need to be processed
				if (spacerTagSnapshotRanges.Count > 1)
					spacerTagSnapshotRanges.Sort((x, y) => (x.Tag.IsSpacerBefore ? x.SnapshotRange.StartOffset : x.SnapshotRange.EndOffset).CompareTo(y.Tag.IsSpacerBefore ? y.SnapshotRange.StartOffset : y.SnapshotRange.EndOffset));

				// Build a collection of text spacers for tags that are spacers
				List<ITextSpacer> textSpacers = new List<ITextSpacer>();
				foreach (TagSnapshotRange<IIntraTextSpacerTag> spacerTagSnapshotRange in spacerTagSnapshotRanges) {
					IIntraTextSpacerTag tag = spacerTagSnapshotRange.Tag;
					if (tag == null)
						continue;

					// Is the tag within the source range?
					int characterOffset = tag.IsSpacerBefore ? spacerTagSnapshotRange.SnapshotRange.StartOffset : spacerTagSnapshotRange.SnapshotRange.EndOffset;
					bool inRange = this.sourceRange.Contains(characterOffset);
					if (!inRange && !tag.IsSpacerBefore) {
						// Special case with the last line
						inRange = (characterOffset == this.snapshot.Length) && (this.sourceRange.IsZeroLength || (characterOffset > 0 && this.snapshot[characterOffset - 1] != '\n'));
					}
					if (inRange) {

						int index = textSpacers.Count;
						// The parts list holds only text parts at this point, so Translate gives
						// an index that ignores spacers; adding the number of spacers already
						// accepted moves it past them. For example, a second spacer at text index
						// 5 gets index 6.
						characterIndex = this.Translate(characterOffset, TextProviderTranslateModes.PositiveToNegative) + index;
						ITextSpacer textSpacer = canvas.CreateTextSpacer(characterIndex, spacerTagSnapshotRange, tag.Size, tag.Baseline);
						textSpacers.Add(textSpacer);
					}
				}
				this.Spacers = textSpacers;

				// Loop through the text spacers and intelligently split visible text parts into multiple parts
				int offset = 0,
					partIndex = 0;
				foreach (ITextSpacer textSpacer in textSpacers) {
					bool hasInserted = false;

					for (; partIndex < this.textParts.Count; partIndex++) {
						// This cast holds because every inserted spacer part is stepped over with
						// partIndex++, so partIndex only ever lands on a text part.
						TextOnlyPart part = (TextOnlyPart)this.textParts[partIndex];

						// Check if the text spacer is located before the part
						if (textSpacer.CharacterIndex <= part.CharacterIndex + offset) {
							this.textParts.Insert(partIndex++, new TextSpacerPart(textSpacer.CharacterIndex, textSpacer));
							offset++;
							hasInserted = true;
							break;
						}

						// Adjust the part indexes to take into account the offset of inserted spacers
						part.CharacterIndex += offset;

						// Check if the text spacer is contained within the part
						if (textSpacer.CharacterIndex < part.EndCharacterIndex) {
							// The spacer lies strictly inside the part here, because the check
							// above already handled its start, so SplitAt cannot throw.
							TextOnlyPart part2 = part.SplitAt(textSpacer.CharacterIndex);

							// Adjust the second character index of the part
							part2.CharacterIndex -= offset;

							this.textParts.Insert(++partIndex, new TextSpacerPart(textSpacer.CharacterIndex, textSpacer));
							offset++;
							this.textParts.Insert(++partIndex, part2);
							hasInserted = true;
							break;
						}
					}

					// The spacer lies beyond all text, so it is appended at the end.
					if (!hasInserted)
						this.textParts.Insert(partIndex++, new TextSpacerPart(textSpacer.CharacterIndex, textSpacer));
				}

				// Adjust the remaining parts
				while (partIndex < this.textParts.Count) {
					var tp = (TextOnlyPart)this.textParts[partIndex++];
					tp.CharacterIndex += offset;
				}
			}
		}

		/// <summary>
		/// Only EndSpacerPart is a spacer with no TextSpacer, so this is true exactly when the
		/// collapsed-range end marker is last.
		/// </summary>
		private bool HasEndSpacerBeforeEnd {
			get {
				ITextPart lastTextPart = this.textParts.LastOrDefault();
				if ((lastTextPart == null) || !lastTextPart.IsSpacer)
					return false;

				return (lastTextPart.TextSpacer == null);
			}
		}

		/// <summary>
		/// Gets the first character index on the line that contains non-whitespace characters.
		/// </summary>
		public int FirstNonWhitespaceCharacterIndex {
			get {
				foreach (ITextPart textPart in this.textParts) {
					if (textPart.IsSpacer)
						return textPart.CharacterIndex;

					for (int i = textPart.StartOffset; i < textPart.EndOffset; i++) {
						if (!char.IsWhiteSpace(this.snapshot[i]))
							return textPart.CharacterIndex + (i - textPart.StartOffset);
					}
				}

				return this.Length;
			}
		}

		/// <summary>
		/// Gets a substring of text from the source.
		/// </summary>
		/// <param name="characterIndex">The character index at which to start.</param>
		/// <param name="length">The length.</param>
		/// <returns>The substring of text from the source.</returns>
		public string GetSubstring(int characterIndex, int length) {

			// Quick path for a single part without spacers
			if ((characterIndex == 0) && (length == this.Length) && (this.textParts.Count == 1) && ((this.Spacers?.Count ?? 0) == 0))
				return this.snapshot.GetSubstring(new TextRange(this.textParts[0].StartOffset, this.textParts[0].EndOffset), LineTerminator.None);

			// Each spacer takes up one character index but adds no text.
			int currentIndex = 0;
			int endIndex = characterIndex + length;
			StringBuilder builder = null;

			for (int i = 0; i < this.textParts.Count; i++) {
				ITextPart textPart = this.textParts[i];
				int partStartIndex = currentIndex;

				// Skip the characters before the character index
				if (currentIndex < characterIndex) {
					int skipLength = characterIndex - currentIndex;
					if (skipLength >= textPart.CharacterCount) {
						currentIndex += textPart.CharacterCount;
						continue;
					}
					currentIndex += skipLength;
				}

				int takeLength;
				string subString;
				if (textPart.IsSpacer) {
					takeLength = textPart.CharacterCount;
					subString = string.Empty;
				}
				else {
					int offset = textPart.StartOffset + (currentIndex - partStartIndex);
					takeLength = Math.Min(textPart.EndOffset, offset + (endIndex - currentIndex)) - offset;
					subString = this.snapshot.GetSubstring(offset, takeLength, LineTerminator.None);
				}

				// With at most one part, the first substring is the whole answer.
				if ((builder == null) && (this.textParts.Count <= 1))
					return subString;

				if (builder == null)
					builder = new StringBuilder();
				builder.Append(subString);

				currentIndex += takeLength;
				if (currentIndex >= endIndex)
					break;
			}

			return (builder != null) ? builder.ToString() : string.Empty;
		}

		/// <summary>
		/// Gets the number of characters, including a trailing line terminator as appropriate.
		/// </summary>
		public int Length { get; private set; }

		/// <summary>
		/// Sets the snapshot that is used to retrieve actual text content.
		/// </summary>
		/// <param name="snapshot">The <see cref="QuaneniaSoftware.Text.ITextSnapshot"/>.</param>
		public void SetSnapshot(ITextSnapshot snapshot) {
			this.snapshot = snapshot;
		}

		/// <summary>
		/// Gets the text spacers that are stored internally for this instance.
		/// </summary>
		public IList<ITextSpacer> Spacers { get; private set; }

		/// <summary>
		/// Translates the source character index or positive character index into the other.
		/// </summary>
		/// <param name="characterIndex">The index of the character to translate.</param>
		/// <param name="mode">The text provider translation mode.</param>
		/// <returns>The translated character index.</returns>
		public int Translate(int characterIndex, TextProviderTranslateModes mode) {
			// The exterior modes change the result only for positions that are not on text.
			bool isExterior = ((mode == TextProviderTranslateModes.PositiveToNegativeExterior) || (mode == TextProviderTranslateModes.NegativeToPositiveExterior));
			int partCount = this.textParts.Count;
			switch (mode) {
			case TextProviderTranslateModes.PositiveToNegative:
			case TextProviderTranslateModes.PositiveToNegativeExterior: {

					int originalCharacterIndex = characterIndex;
					bool found = false;
					// Offsets at or past the range end map after the last part, unless an end
					// spacer has to be stepped through first.
					if ((originalCharacterIndex >= this.sourceRange.EndOffset) && !this.HasEndSpacerBeforeEnd) {
						// Go after the last part
						characterIndex = ((partCount > 0) ? this.textParts[partCount - 1].EndCharacterIndex : 0);
						found = true;
					}
					else if (originalCharacterIndex <= this.sourceRange.StartOffset) {
						// Go before the first part
						characterIndex = 0;
						found = (partCount > 0) && !this.textParts[0].IsSpacer && (originalCharacterIndex == this.textParts[0].StartOffset) && (originalCharacterIndex < this.textParts[0].EndOffset);
					}
					else {
						characterIndex = 0;
						foreach (ITextPart textPart in this.textParts) {
							// Handle text
							if (!textPart.IsSpacer) {
								if (originalCharacterIndex < textPart.StartOffset)
									break;
								if (originalCharacterIndex >= textPart.EndOffset) {
									characterIndex = textPart.EndCharacterIndex;
									continue;
								}

								characterIndex = textPart.CharacterIndex + originalCharacterIndex - textPart.StartOffset;
								found = true;
								break;
							}

							// Handle collapsed region
							if (textPart.IsCollapsed) {
								if (originalCharacterIndex < textPart.StartOffset)
									break;

								if (originalCharacterIndex < textPart.EndOffset) {
									characterIndex = textPart.CharacterIndex;
									break;
								}

								characterIndex = textPart.EndCharacterIndex;
								continue;
							}

							// Handle a spacer that follows the offset
							if (originalCharacterIndex == textPart.EndOffset) {
								if (!textPart.IsSpacerBefore)
									break;
							}
						}
					}

					// In the exterior modes, an offset that did not land on visible text is
					// returned as a complement, so callers can tell it apart from an exact hit.
					if (isExterior && !found)
						characterIndex = ~characterIndex;

					return characterIndex;
				}

			case TextProviderTranslateModes.NegativeToPositive:
			case TextProviderTranslateModes.NegativeToPositiveExterior: {

					int index = this.findPartIndexAtCharacterIndex(characterIndex);

					if (index < 0)
						index = ~index;

					if (index < partCount) {
						ITextPart part = this.textParts[index];
						if (part.CharacterIndex == characterIndex) {
							// A plain spacer has no text of its own. The exterior mode maps it to
							// the start of the next text, and the normal mode maps it to the end
							// of the previous text. Range bounds are used when there is none.
							if (part.IsSpacer && !part.IsCollapsed) {

								if (isExterior) {

									// search until the first text offset
									while ((index = index + 1) < partCount) {
										part = this.textParts[index];
										if (part.IsText)
											return part.StartOffset;
									}

									return this.sourceRange.EndOffset;
								}
								do {
									part = this.textParts[index];
									if (part.IsText)
										return part.EndOffset;

								}
								while ((index = index - 1) >= 0);

								return this.sourceRange.StartOffset;
							}
							else
								return part.StartOffset;
						}
						else {
							part = this.textParts[index];

							// The index lies inside a text part here, so it maps linearly onto
							// source offsets.
							return part.StartOffset + (characterIndex - part.CharacterIndex);
						}
					}
					else {
						// Get the last TextPart
						if (partCount > 0) {
							ITextPart part = this.textParts[partCount - 1];
							if (part.IsText) {
								// This needs to be Math.Min() to get the correct version for the case where a line has no characters but a spacer at the end.
								return Math.Min(this.sourceRange.EndOffset, part.StartOffset + (characterIndex - part.CharacterIndex));
							}
							else
								return part.EndOffset;
						}
						else
							return this.sourceRange.EndOffset;
					}
				}

			}
			return characterIndex;
		}

		/// <summary>
		/// Translates the text by the specified number of characters.
		/// </summary>
		/// <param name="characterCount">The positive or negative number of characters.</param>
		public void TranslateText(int characterCount) {
			int count = this.textParts.Count - 1;
			while (count >= 0) {
				this.textParts[count].Translate(characterCount);
				count -= 1;
			}

			this.sourceRange = new TextRange(this.sourceRange.StartOffset + characterCount, this.sourceRange.EndOffset + characterCount);

			count = this.sourceRanges.Count - 1;
			while (count >= 0) {
				this.sourceRanges[count] = new TextRange(this.sourceRanges[count].StartOffset + characterCount, this.sourceRanges[count].EndOffset + characterCount);
				count -= 1;
			}
		}

		/// <summary>
		/// Gets source ranges that represent the text.
		/// </summary>
		public IList<TextRange> SourceRanges {
			get {
				return this.sourceRanges;
			}
		}

		/// <summary>
		/// A part of the text, either visible text or a spacer.
		/// </summary>
		private interface ITextPart {

			int CharacterCount { get; }

			bool Contains(int characterIndex);

			int EndCharacterIndex { get; }

			int EndOffset { get; }

			bool IsCollapsed { get; }

			bool IsSpacer { get; }

			bool IsSpacerBefore { get; }

			bool IsText { get; }

			ITextSpacer TextSpacer { get; }

			int CharacterIndex { get; set; }

			int StartOffset { get; }

			void Translate(int offset);
		}

		/// <summary>
		/// A spacer part that closes a collapsed range at the end of the snapshot.
		/// </summary>
		private class EndSpacerPart : ITextPart {

			public EndSpacerPart(int characterIndex, int startOffset, int endOffset) {
				this.CharacterIndex = characterIndex;
				this.StartOffset = startOffset;
				this.EndOffset = endOffset;
			}

			public int CharacterCount {
				get {
					return 1;
				}
			}

			public int CharacterIndex { get; set; }

			public bool Contains(int characterIndex) {
				return (characterIndex >= this.CharacterIndex) && (characterIndex < this.EndCharacterIndex);
			}

			public int EndCharacterIndex {
				get {
					return this.CharacterIndex + this.CharacterCount;
				}
			}

			public int EndOffset { get; private set; }

			public bool IsCollapsed {
				get {
					return false;
				}
			}

			public bool IsSpacer {
				get {
					return true;
				}
			}

			public bool IsSpacerBefore {
				get {
					return true;
				}
			}

			public bool IsText {
				get {
					return false;
				}
			}

			public int StartOffset { get; private set; }

			public ITextSpacer TextSpacer {
				get {
					return null;
				}
			}

			public void Translate(int offset) {
				this.StartOffset += offset;
				this.EndOffset += offset;
			}
		}

		/// <summary>
		/// A part that holds a text spacer.
		/// </summary>
		private class TextSpacerPart : ITextPart {

			public TextSpacerPart(int characterIndex, ITextSpacer textSpacer) {
				this.CharacterIndex = characterIndex;
				this.TextSpacer = textSpacer;

				// A key that is not a tag range leaves both offsets at 0.
				TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange = this.TextSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
				if (tagSnapshotRange != null) {
					this.StartOffset = tagSnapshotRange.SnapshotRange.StartOffset;
					this.EndOffset = tagSnapshotRange.SnapshotRange.EndOffset;
				}
			}

			public int CharacterCount {
				get {
					return 1;
				}
			}

			public int CharacterIndex { get; set; }

			public bool Contains(int characterIndex) {
				return (characterIndex >= this.CharacterIndex) && (characterIndex < this.EndCharacterIndex);
			}

			public int EndCharacterIndex {
				get {
					return this.CharacterIndex + this.CharacterCount;
				}
			}

			public int EndOffset { get; private set; }

			public bool IsCollapsed {
				get {
					if (!this.IsSpacer)
						return false;

					TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange = this.TextSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
					if (tagSnapshotRange == null)
						return false;

					return tagSnapshotRange.Tag is ICollapsedRegionTag;
				}
			}

			public bool IsSpacer {
				get {
					return true;
				}
			}

			public bool IsSpacerBefore {
				get {
					if (!this.IsSpacer)
						return false;

					TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange = this.TextSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
					if (tagSnapshotRange == null)
						return false;

					IIntraTextSpacerTag tag = tagSnapshotRange.Tag;
					// A spacer part whose tag is null is treated as a spacer placed before.
					if (tag == null)
						return true;

					return tag.IsSpacerBefore;
				}
			}

			public bool IsText {
				get {
					return false;
				}
			}

			public int StartOffset { get; private set; }

			public ITextSpacer TextSpacer { get; private set; }

			public void Translate(int offset) {
				this.StartOffset += offset;
				this.EndOffset += offset;
			}
		}

		/// <summary>
		/// A part that holds visible text.
		/// </summary>
		private class TextOnlyPart : ITextPart {

			public TextOnlyPart(int characterIndex, int startOffset, int endOffset) {
				this.CharacterIndex = characterIndex;
				this.StartOffset = startOffset;
				this.EndOffset = endOffset;
			}

			public int CharacterCount {
				get {
					return this.EndOffset - this.StartOffset;
				}
			}

			public int CharacterIndex { get; set; }

			public bool Contains(int characterIndex) {
				return (characterIndex >= this.CharacterIndex) && (characterIndex < this.EndCharacterIndex);
			}

			public int EndCharacterIndex {
				get {
					return this.CharacterIndex + this.CharacterCount;
				}
			}

			public int EndOffset { get; private set; }

			public bool IsCollapsed {
				get {
					return false;
				}
			}

			public bool IsSpacer {
				get {
					return false;
				}
			}

			public bool IsSpacerBefore {
				get {
					return true;
				}
			}

			public bool IsText {
				get {
					return true;
				}
			}

			public int StartOffset { get; private set; }

			public ITextSpacer TextSpacer {
				get {
					return null;
				}
			}

			/// <summary>
			/// Splits the part at the specified character index and returns the second part.
			/// </summary>
			/// <param name="characterIndex">The character index at which to split.</param>
			/// <returns>The part that follows the split.</returns>
			public TextOnlyPart SplitAt(int characterIndex) {
				// The split must fall strictly inside the part, so neither half ends up empty.
				if ((characterIndex <= this.CharacterIndex) || (characterIndex >= this.EndCharacterIndex))
					throw new ArgumentOutOfRangeException(nameof(characterIndex));

				// Text parts map indexes to offsets one-to-one. Example: a part at index 2 with
				// offset 10, split at index 5, gives offset 13.
				int offset = this.StartOffset + (characterIndex - this.CharacterIndex);
				TextOnlyPart part = new TextOnlyPart(characterIndex, offset, this.EndOffset);
				this.EndOffset = offset;
				return part;
			}

			public void Translate(int offset) {
				this.StartOffset += offset;
				this.EndOffset += offset;
			}
		}
	}
}
