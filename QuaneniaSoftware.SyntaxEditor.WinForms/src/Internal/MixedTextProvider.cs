/*
 * Maps a set of snapshot ranges, plus intra-text spacers, onto one continuous run of view
 * characters for a mixed view, and translates positions in both directions. The constructor turns
 * each split range into a Text block. It then lets the canvas create a spacer for each tag whose
 * anchor falls in the full range, and splices a one-character Spacer block into the Text blocks
 * for each one, shifting later view indexes by one per spacer. In every block, ModelOffset holds
 * the block's first view index, while StartOffset and EndOffset hold its snapshot offsets.
 * Translate, GetSubstring and FirstNonWhitespaceCharacterIndex all walk that ordered block list,
 * and OnTextChangedInUnderlyingView moves every snapshot offset by a delta while leaving view
 * indexes alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides a <see cref="ITextProvider"/> implementation for a mixed view.
	/// </summary>
	internal class MixedTextProvider : ITextProvider
	{
		/// <summary>
		/// One entry of the ordered block list: ModelOffset is the first view index it occupies,
		/// CharacterCount is how many view characters it takes, and StartOffset/EndOffset give the
		/// snapshot range behind it.
		/// </summary>
		private abstract class TextBlock
		{
			#region Public Methods

			public abstract int CharacterCount { get; }
			public abstract int EndOffset { get; }
			public abstract bool IsCollapsedRegion { get; }
			public abstract bool IsSpacer { get; }
			public abstract bool IsSpacerBefore { get; }
			public abstract bool IsText { get; }
			public abstract int ModelOffset { get; set; }
			public abstract int StartOffset { get; }
			public abstract ITextSpacer GetTextSpacer();

			/// <summary>
			/// Half-open test on view indexes, so a block with ModelOffset 5 and CharacterCount 1
			/// contains only 5; the binary search in AbsoluteIndexOf relies on this.
			/// </summary>
			public bool Contains(int modelOffset)
			{
				return ((modelOffset >= this.ModelOffset) && (modelOffset < this.ModelOffsetEnd));
			}

			public int ModelOffsetEnd
			{
				get { return (this.ModelOffset + this.CharacterCount); }
			}

			/// <summary>
			/// Moves only the snapshot offsets; view indexes stay as they are.
			/// </summary>
			public abstract void Shift(int delta);
			#endregion
		}

		/// <summary>
		/// A run of snapshot text shown as one view character per snapshot character, so
		/// CharacterCount is EndOffset minus StartOffset.
		/// </summary>
		private class Text : TextBlock
		{
			#region Private Fields
			private int endOffset;
			private int modelOffset;
			private int startOffset;
			#endregion

			#region Constructors/Destructor

			public Text(int modelOffset, int startOffset, int endOffset)
			{
				this.modelOffset = modelOffset;
				this.StartOffset = startOffset;
				this.EndOffset = endOffset;
			}
			#endregion

			#region Public Methods

			public override int CharacterCount
			{
				get { return this.EndOffset - this.StartOffset; }
			}

			public override int EndOffset
			{
				get { return endOffset; }
				private set { endOffset = value; }
			}

			public override bool IsCollapsedRegion
			{
				get { return false; }
			}

			public override bool IsSpacer
			{
				get { return false; }
			}

			public override bool IsSpacerBefore
			{
				get { return true; }
			}

			public override bool IsText
			{
				get { return true; }
			}

			public override int ModelOffset
			{
				get { return modelOffset; }
				set { modelOffset = value; }
			}

			public override int StartOffset
			{
				get { return startOffset; }
				private set { startOffset = value; }
			}

			public override ITextSpacer GetTextSpacer()
			{
				return null;
			}

			/// <summary>
			/// Cuts this block at a view index strictly inside it and returns the tail as a new
			/// Text, while this block keeps the head. For a block at view 0 over snapshot 10..20,
			/// splitting at 4 gives subOffset 14, a new block at view 4 over 14..20, and leaves
			/// this block over 10..14. Splitting at either edge would leave an empty block, so it
			/// throws.
			/// </summary>
			public TextBlock SplitAtModelOffset(int modelOffset)
			{
				if ((modelOffset <= this.ModelOffset) || (modelOffset >= this.ModelOffsetEnd))
					throw new ArgumentOutOfRangeException("modelOffset");

				var subOffset = this.StartOffset + (modelOffset - this.ModelOffset);
				var newBlock = new Text(modelOffset, subOffset, this.EndOffset);
				this.EndOffset = subOffset;
				return newBlock;
			}

			public override void Shift(int delta)
			{
				this.StartOffset += delta;
				this.EndOffset += delta;
			}
			#endregion
		}

		/// <summary>
		/// One view character standing for an ITextSpacer; its snapshot range is the tag's range
		/// when the spacer key is a TagSnapshotRange of IIntraTextSpacerTag, and otherwise stays
		/// 0..0.
		/// </summary>
		private class Spacer : TextBlock
		{
			#region Prviate Fields
			private int endOffset;
			private int modelOffset;
			private ITextSpacer textSpacer;
			private int startOffset;
			#endregion

			#region Constructors/Destructor

			public Spacer(int modelOffset, ITextSpacer textSpacer)
			{
				this.modelOffset = modelOffset;
				this.TextSpacer = textSpacer;

				var tag = textSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
				if (tag != null)
				{
					this.StartOffset = tag.SnapshotRange.StartOffset;
					this.EndOffset = tag.SnapshotRange.EndOffset;
				}
			}
			#endregion

			#region Public Methods

			public override int CharacterCount
			{
				get { return 1; }
			}

			public override int EndOffset
			{
				get { return endOffset; }
				private set { endOffset = value; }
			}

			/// <summary>
			/// True when the spacer's tag is an ICollapsedRegionTag; Translate then maps any
			/// snapshot offset inside the tag's range onto this single character, and the
			/// view-to-model branch returns its StartOffset instead of scanning past it.
			/// </summary>
			public override bool IsCollapsedRegion
			{
				get
				{
					if (this.IsSpacer)
					{
						var tag = this.TextSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
						if (tag != null)
							return (tag.Tag is ICollapsedRegionTag);
					}
					return false;
				}
			}

			public override bool IsSpacer
			{
				get { return true; }
			}

			/// <summary>
			/// Taken from the tag; a matching key with a null tag counts as before, and any other
			/// key counts as after.
			/// </summary>
			public override bool IsSpacerBefore
			{
				get
				{
					if (this.IsSpacer)
					{
						var tag = this.TextSpacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
						if (tag != null)
						{
							var spacerTag = tag.Tag;
							if (spacerTag != null)
								return spacerTag.IsSpacerBefore;
							else
								return true;
						}
					}
					return false;
				}
			}

			public override bool IsText
			{
				get { return false; }
			}

			public override int ModelOffset
			{
				get { return modelOffset; }
				set { modelOffset = value; }
			}

			public override int StartOffset
			{
				get { return startOffset; }
				private set { startOffset = value; }
			}

			public override ITextSpacer GetTextSpacer()
			{
				return this.TextSpacer;
			}

			private ITextSpacer TextSpacer
			{
				get { return textSpacer; }
				set { textSpacer = value; }
			}

			public override void Shift(int delta)
			{
				this.StartOffset += delta;
				this.EndOffset += delta;
			}
			#endregion
		}

		/// <summary>
		/// One view character covering the snapshot tail between the last block and the end of the
		/// full range, added by the constructor; GetTextSpacer returns null, which is how
		/// IsLastSpacerTypeBlock recognises it.
		/// </summary>
		private class EndSpacer : TextBlock
		{
			#region Private Fields
			private int endOffset;
			private int modelOffset;
			private int startOffset;
			#endregion

			#region Constructors/Destructor

			public EndSpacer(int modelOffset, int startOffset, int endOffset)
			{
				this.ModelOffset = modelOffset;
				this.StartOffset = startOffset;
				this.EndOffset = endOffset;
			}
			#endregion

			#region Public Methods

			public override int CharacterCount
			{
				get { return 1; }
			}

			public override int EndOffset
			{
				get { return endOffset; }
				private set { endOffset = value; }
			}

			public override bool IsCollapsedRegion
			{
				get { return false; }
			}

			public override bool IsSpacer
			{
				get { return true; }
			}

			public override bool IsSpacerBefore
			{
				get { return true; }
			}

			public override bool IsText
			{
				get { return false; }
			}

			public override int ModelOffset
			{
				get { return modelOffset; }
				set { modelOffset = value; }
			}

			public override int StartOffset
			{
				get { return startOffset; }
				private set { startOffset = value; }
			}

			public override ITextSpacer GetTextSpacer()
			{
				return null;
			}

			public override void Shift(int delta)
			{
				this.StartOffset += delta;
				this.EndOffset += delta;
			}
			#endregion
		}

		/// <summary>
		/// Ordered by ModelOffset; the binary search in AbsoluteIndexOf and every walk in Translate
		/// and GetSubstring depend on this order.
		/// </summary>
		private List<TextBlock> blocks;
		private TextRange fullTextRange;
		/// <summary>
		/// Stays null unless BuildBlocks gets spacer tags; after that it holds the accepted spacers
		/// in sorted order, possibly none.
		/// </summary>
		private IList<ITextSpacer> spacers = null;
		private ITextSnapshot snapshot;
		/// <summary>
		/// Array copied from the split ranges; ModelTextRanges hands it out and
		/// OnTextChangedInUnderlyingView rewrites its entries in place.
		/// </summary>
		private IList<TextRange> splitTextRanges;
		/// <summary>
		/// View length: text characters plus one per spacer block, as counted when the constructor
		/// set it.
		/// </summary>
		private int viewLength;

		/// <summary>
		/// Initializes a new instance of the <see cref="MixedTextProvider"/> class.
		/// </summary>
		/// <param name="fullTextRange">The full <see cref="TextSnapshotRange"/>.</param>
		/// <param name="collapsedTextSnapshotRanges">The normalized collection of collapsed <see cref="TextSnapshotRange"/> instances.</param>
		/// <param name="splitTextSnapshotRanges">The split <see cref="TextSnapshotRange"/> instances.</param>
		/// <param name="canvas">The <see cref="ICanvas"/>.</param>
		/// <param name="spacerTags">The list of <see cref="IIntraTextSpacerTag"/> instances that define spacers.</param>
		public MixedTextProvider(TextSnapshotRange fullTextRange, NormalizedTextSnapshotRangeCollection collapsedTextSnapshotRanges, NormalizedTextSnapshotRangeCollection splitTextSnapshotRanges, ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> spacerTags)
		{
			// Only the split ranges and the canvas are required; a null collapsed collection just
			// skips the end-spacer step.
			if (splitTextSnapshotRanges == null)
				throw new ArgumentNullException("splitTextSnapshotRanges");
			if (canvas == null)
				throw new ArgumentNullException("canvas");

			this.snapshot = fullTextRange.Snapshot;
			this.fullTextRange = (TextRange)fullTextRange;
			this.splitTextRanges = splitTextSnapshotRanges.Select(r => r.TextRange).ToArray();

			// BuildBlocks reads snapshot, fullTextRange and splitTextRanges, and calls Translate,
			// so all three must be set before this call.
			this.BuildBlocks(canvas, spacerTags);

			// Length is taken from the last block here, before any EndSpacer is appended, so that
			// block's character is not part of it.
			this.Length = (blocks.Count > 0 ? blocks[blocks.Count - 1].ModelOffsetEnd : 0);
			// When the full range reaches the snapshot end and the last collapsed range ends there
			// too, the tail after the last block can be text with no block; an EndSpacer covers it
			// as one view character.
			if ((this.Length > 0) && ((fullTextRange.EndOffset == snapshot.Length) && (collapsedTextSnapshotRanges?.Count ?? 0) > 0) && 
				(collapsedTextSnapshotRanges.Last().EndOffset == fullTextRange.EndOffset))
			{
				var lastSpacer = blocks.Last();
				if (lastSpacer.EndOffset < fullTextRange.EndOffset)
				{
					blocks.Add(new EndSpacer(lastSpacer.ModelOffsetEnd, lastSpacer.EndOffset, fullTextRange.EndOffset));
				}
			}
		}

		/// <summary>
		/// Binary search for the block whose view range contains modelOffset; returns its index, or
		/// the bitwise complement of the index where such a block would go. With blocks at view
		/// 0..5, 5 and 6..11, a query of 11 ends with hi at 2 and returns ~3, which Translate
		/// treats as past the last block.
		/// </summary>
		private int AbsoluteIndexOf(int modelOffset)
		{
			int lo = 0;
			int hi = blocks.Count - 1;

			while (lo <= hi)
			{
				int i = (lo + hi) / 2;

				if (blocks[i].Contains(modelOffset))
					return i;
				else
				{
					if (blocks[i].ModelOffset > modelOffset)
					{
						hi = i - 1;
					}
					else
						lo = i + 1;
				}
			}

			// -1 equals ~0, so a query before every block reports insertion at index 0.
			if (hi < 0)
				return -1;
			else
			{
				if (blocks[hi].ModelOffset > modelOffset)
					return ~hi;
				else
					return ~(hi + 1);
			}
		}

		/// <summary>
		/// Lays out the Text blocks for the split ranges with back-to-back view indexes, asks the
		/// canvas for a spacer at each accepted tag, then splices a Spacer block into the list for
		/// each one.
		/// </summary>
		private void BuildBlocks(ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> spacerTags)
		{
			blocks = new List<TextBlock>();

			var splitCharacterIndex = 0;
			foreach (var splitTextRange in this.splitTextRanges)
			{
				var text = new Text(splitCharacterIndex, splitTextRange.StartOffset, splitTextRange.EndOffset);
				blocks.Add(text);
				splitCharacterIndex += text.CharacterCount;
			}

			if (spacerTags != null)
			{
				if (spacerTags.Count > 1)
				{
					// Sorts the caller's list in place by anchor, using the range start for
					// before-spacers and the range end for after-spacers, so spacers are created
					// and spliced in snapshot order.
					spacerTags.Sort(
						(x, y) =>
						{
							var xOffset = (x.Tag.IsSpacerBefore ? x.SnapshotRange.StartOffset : x.SnapshotRange.EndOffset);
							var yOffset = (y.Tag.IsSpacerBefore ? y.SnapshotRange.StartOffset : y.SnapshotRange.EndOffset);
							return xOffset.CompareTo(yOffset);
						});
				}

				var newSpacers = new List<ITextSpacer>();
				foreach (var spacerTag in spacerTags)
				{
					var intraTextSpacerTag = spacerTag.Tag;
					if (intraTextSpacerTag != null)
					{
						var splitOffset = (intraTextSpacerTag.IsSpacerBefore ? spacerTag.SnapshotRange.StartOffset : spacerTag.SnapshotRange.EndOffset);
						bool isInRange = this.fullTextRange.Contains(splitOffset);
						// An after-spacer anchored at the snapshot end can fail Contains; it is
						// still accepted when the full range is empty or the last snapshot
						// character is not a line feed.
						if (!isInRange && !intraTextSpacerTag.IsSpacerBefore)
							isInRange = (splitOffset == snapshot.Length) && (this.fullTextRange.IsZeroLength || ((splitOffset > 0) && (snapshot[splitOffset - 1] != '\n')));

						if (isInRange)
						{
							// Translate still sees only Text blocks here, so it gives a text-only
							// view index; adding the count of spacers already accepted moves it
							// past their characters. Two before-spacers at snapshot offset 15 that
							// map to text index 5 get view indexes 5 and 6.
							var factor = newSpacers.Count;
							splitCharacterIndex = this.Translate(splitOffset, TextProviderTranslateModes.ModelToView) + factor;

							var spacer = canvas.CreateTextSpacer(splitCharacterIndex, spacerTag, intraTextSpacerTag.Size, intraTextSpacerTag.Baseline);
							newSpacers.Add(spacer);
						}
					}
				}

				spacers = newSpacers;

				// shift counts the spacers already spliced in; blocks not yet reached still hold
				// text-only view indexes, and each is corrected by shift as the walk passes it.
				var shift = 0;
				var textBlockIndex = 0;
				foreach (var textSpacer in newSpacers)
				{
					var wasHandled = false;

					for (; textBlockIndex < blocks.Count; textBlockIndex++)
					{
						// The cast holds because textBlockIndex is always moved past each inserted
						// Spacer, so it only lands on Text blocks.
						var textBlock = (Text)blocks[textBlockIndex];
						// When the spacer index is at or before this block's shifted start, the
						// spacer goes in front of it, and the block keeps its uncorrected offset
						// for the next spacer to compare against.
						if (textSpacer.CharacterIndex <= (textBlock.ModelOffset + shift))
						{
							blocks.Insert(textBlockIndex++, new Spacer(textSpacer.CharacterIndex, textSpacer));
							shift++;
							wasHandled = true;
							break;
						}
						else
						{
							// The spacer falls after this block's start, so the block's view index
							// is final now.
							textBlock.ModelOffset = (textBlock.ModelOffset + shift);
							if (textSpacer.CharacterIndex < textBlock.ModelOffsetEnd)
							{
								// When the spacer lands inside the block, the tail is split off
								// and its offset is taken back to text-only terms by subtracting
								// shift, so the next spacer or the final loop can correct it. For
								// a block at view 0 over snapshot 10..20 and a spacer at 5, the
								// result is Text 0..5, a Spacer at 5, and a tail that ends at view
								// 6..11.
								var newBlock = textBlock.SplitAtModelOffset(textSpacer.CharacterIndex);
								newBlock.ModelOffset = (newBlock.ModelOffset - shift);

								blocks.Insert(++textBlockIndex, new Spacer(textSpacer.CharacterIndex, textSpacer));
								shift++;

								blocks.Insert(++textBlockIndex, newBlock);
								wasHandled = true;
								break;
							}
						}
					}

					// A spacer beyond all Text blocks is appended at the end.
					if (!wasHandled)
						blocks.Insert(textBlockIndex++, new Spacer(textSpacer.CharacterIndex, textSpacer));
				}

				// Blocks after the last handled spacer still need the full shift added.
				while (textBlockIndex < blocks.Count)
				{
					var tb = blocks[textBlockIndex++];
					tb.ModelOffset = (tb.ModelOffset + shift);
				}
			}
		}

		/// <summary>
		/// True only when the last block is an EndSpacer, the one block type that is a spacer with
		/// no ITextSpacer; the model-to-view branch then does not jump straight to the end for
		/// offsets past the full range.
		/// </summary>
		private bool IsLastSpacerTypeBlock
		{
			get
			{
				var textBlock = blocks.LastOrDefault();
				return ((textBlock != null) && textBlock.IsSpacer && (textBlock.GetTextSpacer() == null));
			}
		}

		/// <summary>
		/// Gets the first non-whitespace character index.
		/// </summary>
		/// <value>The first non-whitespace character index, or the length if all characters are whitespace.</value>
		public int FirstNonWhitespaceCharacterIndex
		{
			// Scans the Text blocks' snapshot characters in view order and returns the view index
			// of the first non-whitespace one; any spacer met first counts as non-whitespace and
			// returns its own view index.
			get
			{
				foreach (var textBlock in blocks)
				{
					if (textBlock.IsText)
					{
						for (var i = textBlock.StartOffset; i < textBlock.EndOffset; i++)
						{
							if (!Char.IsWhiteSpace(snapshot[i]))
								return textBlock.ModelOffset + (i - textBlock.StartOffset);
						}
					}
					else
					{
						if (!textBlock.IsText)
							return textBlock.ModelOffset;
					}
				}

				return this.Length;
			}
		}

		/// <summary>
		/// Gets a substring defined by the starting position and length.
		/// </summary>
		/// <param name="startIndex">The start index.</param>
		/// <param name="length">The length.</param>
		/// <returns>A string that is equivalent to the substring of length length that begins at startIndex within this instance, or String.Empty if no text is covered.</returns>
		public string GetSubstring(int startIndex, int length)
		{
			// Fast path: the whole text of a single block with no spacers comes straight from the
			// snapshot.
			if ((startIndex == 0) && (length == this.Length) && (blocks.Count == 1))
			{
				var spacers = this.Spacers;
				if ((spacers != null ? spacers.Count : 0) == 0)
					return snapshot.GetSubstring(new TextRange(blocks[0].StartOffset, blocks[0].EndOffset), LineTerminator.None);
			}

			StringBuilder result = null;
			var cur = 0;
			var endIndex = startIndex + length;
			// cur tracks the view index while walking the blocks: whole blocks before startIndex
			// are skipped and a partial one is entered part way. Text is copied up to endIndex,
			// and each spacer adds one space. For Text 0..5 over snapshot 10..15, a spacer at 5
			// and Text 6..11 over 15..20, GetSubstring(3, 5) yields snapshot 13..15, a space and
			// snapshot 15..17.
			for (var i = 0; i < blocks.Count; i++)
			{
				var block = blocks[i];
				var blockStart = cur;

				if (cur < startIndex)
				{
					var skip = startIndex - cur;
					if (skip >= block.CharacterCount)
					{
						cur += block.CharacterCount;
						continue;
					}
					cur += skip;
				}

				string text;
				int textLength;
				if (!block.IsSpacer)
				{
					var offset = block.StartOffset + (cur - blockStart);
					textLength = Math.Min(block.EndOffset, offset + (endIndex - cur)) - offset;
					text = snapshot.GetSubstring(offset, textLength, LineTerminator.None);
				}
				else
				{
					textLength = block.CharacterCount;
					text = " ";
				}

				if (result == null)
				{
					// With at most one block the first piece is the whole answer, so no builder is
					// made.
					if (blocks.Count <= 1)
						return text;
					result = new StringBuilder();
				}
				result.Append(text);

				cur += textLength;
				if (cur >= endIndex)
					break;
			}

			// Empty when startIndex lies past every block.
			return result == null ? String.Empty : result.ToString();
		}

		/// <summary>
		/// Gets the length of the text represented by this <see cref="MixedTextProvider"/>.
		/// </summary>
		/// <value>The length of the text represented by this provider.</value>
		public int Length
		{
			get { return viewLength; }
			private set { viewLength = value; }
		}

		/// <summary>
		/// Updates the underlying <see cref="ITextSnapshot"/> instance.
		/// </summary>
		/// <param name="snapshot">The <see cref="ITextSnapshot"/> instance.</param>
		public void UpdateTextSnapshot(ITextSnapshot snapshot)
		{
			// Only the snapshot read by GetSubstring and FirstNonWhitespaceCharacterIndex is
			// replaced; no block offset changes.
			this.snapshot = snapshot;
		}

		/// <summary>
		/// Gets the list of spacers.
		/// </summary>
		/// <value>The list of spacers contained within the provider, or <c>null</c> if no spacers are present.</value>
		public IList<ITextSpacer> Spacers
		{
			get { return spacers; }
			private set { spacers = value; }
		}

		/// <summary>
		/// Translates the specified point to or from a contextual location.
		/// </summary>
		/// <param name="characterIndex">The character index.</param>
		/// <param name="mode">A <see cref="TextProviderTranslateModes"/> value.</param>
		/// <returns>The translated location, or unchanged location depending on the specified mode.</returns>
		public int Translate(int characterIndex, TextProviderTranslateModes mode)
		{
			// CalculateInsertPoint is a flag bit, but the switch matches exact mode values, so any
			// other combination falls through and returns characterIndex unchanged.
			var calculateInsertPoint = ((mode & TextProviderTranslateModes.CalculateInsertPoint) == TextProviderTranslateModes.CalculateInsertPoint);
			var count = blocks.Count;

			switch (mode)
			{
				case TextProviderTranslateModes.ModelToView:
				case TextProviderTranslateModes.ModelToViewCalculateInsertPoint:
					{
						var inputCharacterIndex = characterIndex;
						bool wasEndTranslated = false;

						// Here characterIndex is a snapshot offset and the result is a view index.
						// Offsets at or past the full range end map to the view length and count
						// as exact, unless an EndSpacer ends the list, in which case the block
						// walk below handles them.
						if ((inputCharacterIndex >= this.fullTextRange.EndOffset) && !this.IsLastSpacerTypeBlock)
						{
							characterIndex = (count > 0 ? blocks[count - 1].ModelOffsetEnd : 0);

							wasEndTranslated = true;
						}
						else
						if (inputCharacterIndex <= this.fullTextRange.StartOffset)
						{
							characterIndex = 0;
							// View index 0 is exact only when the first block is non-empty text
							// starting at exactly this snapshot offset.
							wasEndTranslated = (count > 0) && blocks[0].IsText && (inputCharacterIndex == blocks[0].StartOffset) && (inputCharacterIndex < blocks[0].EndOffset);
						}
						else
						{
							characterIndex = 0;
							// Walks the blocks in order; characterIndex keeps the view index just
							// after the last block the offset has passed, and the walk stops at
							// the first block that starts beyond it.
							foreach (var textBlock in blocks)
							{
								if (textBlock.IsText)
								{
									if (inputCharacterIndex < textBlock.StartOffset)
										break;

									if (inputCharacterIndex < textBlock.EndOffset)
									{
										characterIndex = textBlock.ModelOffset + (inputCharacterIndex - textBlock.StartOffset);
										wasEndTranslated = true;
										break;
									}
									else
										characterIndex = textBlock.ModelOffsetEnd;
								}
								else
								{
									if (textBlock.IsCollapsedRegion)
									{
										if (inputCharacterIndex < textBlock.StartOffset)
											break;

										// An offset hidden inside a collapsed region maps to the
										// region's one character and is not marked exact, so
										// insert-point callers get a complement.
										if (inputCharacterIndex < textBlock.EndOffset)
										{
											characterIndex = textBlock.ModelOffset;
											break;
										}
										else
											characterIndex = textBlock.ModelOffsetEnd;
									}
									else
									{
										if (!textBlock.IsText)
										{
											// An after-spacer sits at its range end, and stopping
											// here keeps an offset equal to that end on the view
											// index before the spacer. With Text 0..5 over 10..15,
											// an after-spacer at 5 and Text 6..11 over 15..20,
											// offset 15 gives 5, while a before-spacer lets the
											// walk reach the next block and give 6.
											if ((inputCharacterIndex == textBlock.EndOffset) && !textBlock.IsSpacerBefore)
												break;
										}
									}
								}
							}
						}

						if (calculateInsertPoint && !wasEndTranslated)
						{
							// Indicate insert point that's not at a model boundary
							characterIndex = ~characterIndex;
						}
						break;
					}

				case TextProviderTranslateModes.ViewToModel:
				case TextProviderTranslateModes.ViewToModelCalculateInsertPoint:
					{
						// Here characterIndex is a view index and the result is a snapshot offset;
						// a complement from the search becomes the insertion index.
						var index = AbsoluteIndexOf(characterIndex);
						if (index < 0)
							index = (~index);

						if (index < count)
						{
							TextBlock item = blocks[index];
							if (item.ModelOffset == characterIndex)
							{
								// A plain spacer has no snapshot text, so the answer is the
								// nearest text edge: forward to the next text's start in
								// insert-point mode, otherwise back to the previous text's end,
								// falling back to the full range ends.
								if (item.IsSpacer && !item.IsCollapsedRegion)
								{
									if (calculateInsertPoint)
									{
										while ((++index) < count)
										{
											item = blocks[index];
											if (!item.IsSpacer)
												return item.StartOffset;
										}
										return this.fullTextRange.EndOffset;
									}

									while ((--index) >= 0)
									{
										item = blocks[index];
										if (!item.IsSpacer)
											return item.EndOffset;
									}
									return this.fullTextRange.StartOffset;
								}
								else
									return item.StartOffset;
							}
							else
							{
								// Inside a block, the view distance from its start is added to its
								// snapshot start.
								item = blocks[index];
								return (item.StartOffset + (characterIndex - item.ModelOffset));
							}
						}
						else
						{
							// Past the last block, trailing text extends by the view distance but
							// is clamped to the full range end, a trailing spacer gives its
							// snapshot end, and an empty list gives the full range end.
							if (count > 0)
							{
								var lastTextBlock = blocks[count - 1];
								if (lastTextBlock.IsText)
									return Math.Min(this.fullTextRange.EndOffset, lastTextBlock.StartOffset + (characterIndex - lastTextBlock.ModelOffset));
								else
									return lastTextBlock.EndOffset;
							}
							return this.fullTextRange.EndOffset;
						}
					}
			}

			return characterIndex;
		}

		/// <summary>
		/// Called when a text change occurs in the underlying view.
		/// </summary>
		/// <param name="textLengthDelta">The text length delta.</param>
		public void OnTextChangedInUnderlyingView(int textLengthDelta)
		{
			// Moves every snapshot offset by the delta (split ranges, blocks and the full range),
			// while view indexes, Length and the spacers' character indexes stay unchanged.
			for (var i = splitTextRanges.Count - 1; i >= 0; i--)
				splitTextRanges[i] = new TextRange(splitTextRanges[i].StartOffset + textLengthDelta, splitTextRanges[i].EndOffset + textLengthDelta);

			if (blocks != null)
			{
				for (var i = blocks.Count - 1; i >= 0; i--)
					blocks[i].Shift(textLengthDelta);
			}

			fullTextRange = new TextRange(fullTextRange.StartOffset + textLengthDelta, fullTextRange.EndOffset + textLengthDelta);
		}

		/// <summary>
		/// Gets the text ranges of the underlying model.
		/// </summary>
		/// <value>A <see cref="IList{TextRange}"/> that represents the text ranges of the underlying model.</value>
		public IList<TextRange> ModelTextRanges
		{
			// Returns the same array this provider updates, so callers see later shifts.
			get { return splitTextRanges; }
		}
	}
}
