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
	/// A text provider implementation based upon a view <see cref="TextSnapshotRange"/>.
	/// </summary>
	internal class ViewTextProvider : ITextProvider
	{
		private List<IViewMapRange> viewRanges;
		private TextRange totalRange;
		private IList<TextRange> visibleRanges;
		private ITextSnapshot snapshot;
		private int length;
		private IList<ITextSpacer> spacers;

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewTextProvider"/> class.
		/// </summary>
		/// <param name="total">The total <see cref="TextSnapshotRange"/> being represented by the view.</param>
		/// <param name="hidden">A collection of hidden <see cref="TextSnapshotRange"/> items.</param>
		/// <param name="visible">A collection of visible <see cref="TextSnapshotRange"/> items to represent within the view.</param>
		/// <param name="canvas">An <see cref="ICanvas"/> to use for measurement.</param>
		/// <param name="intraTextSpacerTags">A list of <see cref="TagSnapshotRange{IIntraTextSpacerTag}"/> items.  Can be <see langword="null"/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="visible"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="canvas"/> is <see langword="null"/>.</exception>
		public ViewTextProvider(TextSnapshotRange total, NormalizedTextSnapshotRangeCollection hidden, NormalizedTextSnapshotRangeCollection? visible, ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>>? intraTextSpacerTags)
		{
			// Setup
			if (visible == null) throw new ArgumentNullException(nameof(visible));
			if (canvas == null) throw new ArgumentNullException(nameof(canvas));

			this.snapshot = total.Snapshot;
			this.totalRange = (TextRange)total;
			// An array is taken so TranslateViewLocations can replace entries by index while the
			// caller's collection stays untouched.
			this.visibleRanges = visible.Select(r => r.TextRange).ToArray();

			// analyze must run before Length is set, since Length is read from the final view
			// range, which includes any inserted spacer characters.
			this.analyze(canvas, intraTextSpacerTags);

			// Calculate the total character count
			this.Length = this.viewRanges.Count > 0 ? this.viewRanges[this.viewRanges.Count - 1].GetEndViewOffset() : 0;

			// Special case to handle end-of-document
			if ((this.Length > 0) && (total.EndOffset == this.snapshot.Length) && (hidden?.Count > 0) && (hidden.Last().EndOffset == total.EndOffset))
			{
				// When the document ends inside a hidden range, one virtual character is appended
				// after the last view range. This gives the caret a view position that maps to the
				// real end of the snapshot. For example, with the last visible text ending at
				// source offset 80 and a snapshot of length 95, offsets 80 to 95 are covered by a
				// one-character terminator range.
				var endRange = this.viewRanges.Last();
				// The terminator is only added when source text remains past the last range, so it
				// is never added twice over the same end.
				if (endRange.EndOffset < total.EndOffset)
					this.viewRanges.Add(new ViewLineTerminatorTextSourceRange(endRange.GetEndViewOffset(), endRange.EndOffset, total.EndOffset));
			}
		}

		/// <summary>
		/// Gets the first character index within the view that represents a non-whitespace character.
		/// </summary>
		/// <value>The first character index within the view that represents a non-whitespace character.</value>
		public int FirstNonWhitespaceCharacterIndex
		{
			// The result is a view index, so spacers before the first text count toward it. An
			// empty view, or one made entirely of whitespace, returns Length.
			get
			{
				foreach (var sourceRange in this.viewRanges)
				{
					// A virtual range counts as a non-whitespace character
					if (sourceRange.IsVirtual())
						return sourceRange.GetStartViewOffset();

					// Whitespace is tested on snapshot characters by source offset, then converted
					// back to a view index relative to the range's view start.
					int cha = sourceRange.StartOffset;
					while (cha < sourceRange.EndOffset)
					{
						if (!Char.IsWhiteSpace(this.snapshot[cha]))
							return sourceRange.GetStartViewOffset() + (cha - sourceRange.StartOffset);
						cha++;
					}
				}

				return this.Length;
			}
		}

		/// <summary>
		/// Gets the substring for the specified character range.
		/// </summary>
		/// <param name="startIndex">The zero-based starting character index within the view.</param>
		/// <param name="length">The number of characters to retrieve in the substring.</param>
		/// <returns>The substring.</returns>
		public String GetSubstring(int startIndex, int length)
		{
			// Return the text of the single range if the whole view is requested
			if ((startIndex == 0) && (length == this.Length) && (this.viewRanges.Count == 1) && ((this.Spacers?.Count ?? 0) == 0))
				return this.snapshot.GetSubstring(new TextRange(this.viewRanges[0].StartOffset, this.viewRanges[0].EndOffset), default(LineTerminator));

			// endOffset is exclusive in view coordinates. For example, startIndex 4 and length 3
			// cover view indices 4, 5 and 6.
			var endOffset = startIndex + length;
			var offset = 0;
			StringBuilder? sb = null;
			for (int index = 0; index < this.viewRanges.Count; index++)
			{
				var textSourceRange = this.viewRanges[index];
				// rangeViewStart records the view index where this range begins in the running
				// count. The start offset within the source is measured from it after offset has
				// been advanced to startIndex.
				var rangeViewStart = offset;

				// Skip ranges that end before the start index
				if (offset < startIndex)
				{
					var localStartOffset = startIndex - offset;
					// A range lying wholly before startIndex is skipped, and its full width is
					// added to the running offset.
					if (localStartOffset >= textSourceRange.CharacterCount)
					{
						offset += textSourceRange.CharacterCount;
						continue;
					}
					offset += localStartOffset;
				}

				String text;
				int count;
				if (!textSourceRange.IsVirtual())
				{
					var sourceOffset = textSourceRange.StartOffset + (offset - rangeViewStart);
					// The count is clipped to both the range end and the requested end. For
					// example, a range with source offsets 10 to 20, entered at source 12 with 5
					// view characters still wanted, yields 5 characters; with 50 wanted it yields
					// 8.
					count = Math.Min(textSourceRange.EndOffset, sourceOffset + (endOffset - offset)) - sourceOffset;
					text = this.snapshot.GetSubstring(sourceOffset, count, default(LineTerminator));
				}
				else
				{
					// Each virtual range is one view character wide and adds fixed text rather
					// than snapshot text. This keeps the substring length in step with the view
					// indices.
					count = textSourceRange.CharacterCount;
					text = EncodedStrings.Get(23704);
				}

				// With a single range there is nothing to join, so the text is returned without
				// allocating a builder.
				if ((sb == null) && (this.viewRanges.Count == 1))
					return text;

				if (sb == null)
					sb = new StringBuilder();
				sb.Append(text);

				offset += count;
				if (offset >= endOffset)
					break;
			}

			// A request that starts at or beyond Length appends nothing and returns an empty
			// string.
			return sb?.ToString() ?? String.Empty;
		}

		/// <summary>
		/// Gets the number of characters in the view.
		/// </summary>
		/// <value>The number of characters in the view.</value>
		public Int32 Length
		{
			get => this.length;
			private set => this.length = value;
		}

		/// <summary>
		/// Refreshes the associated source text snapshot.
		/// </summary>
		/// <param name="snapshot">The new snapshot to set.</param>
		public void SetTextSnapshot(ITextSnapshot snapshot)
		{
			this.snapshot = snapshot;
		}

		/// <summary>
		/// Gets the collection of <see cref="ITextSpacer"/> items hosted by the view.
		/// </summary>
		/// <value>An <see cref="IList{ITextSpacer}"/> object, or <see langword="null"/>.</value>
		public IList<QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextSpacer>? Spacers
		{
			get => this.spacers;
			private set => this.spacers = value;
		}

		/// <summary>
		/// Translates the specified location between source and view offsets.
		/// </summary>
		/// <param name="location">The location to translate.</param>
		/// <param name="translateModes">The mode in which to translate.</param>
		/// <returns>The translated location.</returns>
		public Int32 Translate(Int32 location, TextProviderTranslateModes translateModes)
		{
			// Check modes
			var preferVisible = (translateModes & TextProviderTranslateModes.PreferVisible) == TextProviderTranslateModes.PreferVisible;

			// viewLength is the number of view ranges, not the number of view characters.
			var viewLength = this.viewRanges.Count;

			switch (translateModes)
			{
				// Translate from source offset to view offset
				case TextProviderTranslateModes.SourceToView:
				case TextProviderTranslateModes.SourceToView | TextProviderTranslateModes.PreferVisible:
					var sourceOffset = location;
					var visibleTranslation = false;

					// A source offset at or past the total end maps to the end of the view. That
					// case is skipped when the view ends in a terminator range, so the loop below
					// can resolve it.
					if ((sourceOffset >= this.totalRange.EndOffset) && (!this.EndsWithLineTerminator()))
					{
						location = (viewLength > 0) ? this.viewRanges[viewLength - 1].GetEndViewOffset() : 0;
						visibleTranslation = true;
					}
					else if (sourceOffset <= this.totalRange.StartOffset)
					{
						location = 0;
						visibleTranslation = (viewLength > 0) && !this.viewRanges[0].IsVirtual() && (sourceOffset == this.viewRanges[0].StartOffset) && (sourceOffset < this.viewRanges[0].EndOffset);
					}
					else
					{
						// Offsets inside a hidden gap between ranges fall back to the end view
						// offset of the last range passed, which is the nearest preceding visible
						// position.
						location = 0;

						foreach (var sourceRange in this.viewRanges)
						{
							if (!sourceRange.IsVirtual())
							{
								// The ranges are ordered by source offset, so the scan stops at
								// the first range that starts after the offset.
								if (sourceOffset < sourceRange.StartOffset)
									break;

								if (sourceOffset < sourceRange.EndOffset)
								{
									location = sourceRange.GetStartViewOffset() + (sourceOffset - sourceRange.StartOffset);
									visibleTranslation = true;
									break;
								}

								location = sourceRange.GetEndViewOffset();
							}
							else if (sourceRange.IsCollapsedRegion())
							{
								// A collapsed region maps every source offset inside it to its
								// single view character.
								if (sourceOffset < sourceRange.StartOffset)
									break;

								if (sourceOffset < sourceRange.EndOffset)
								{
									location = sourceRange.GetStartViewOffset();
									break;
								}

								location = sourceRange.GetEndViewOffset();
							}
						}
					}
					// With PreferVisible, a result that did not land on visible source text is
					// returned as its bitwise complement, so callers can tell it apart by its
					// sign. For example, view position 5 is returned as -6.
					if (preferVisible && !visibleTranslation)
						location = ~location;
					
					return location;

				// Translate from view offset to source offset
				case TextProviderTranslateModes.ViewToSource:
				case TextProviderTranslateModes.ViewToSource | TextProviderTranslateModes.PreferVisible:
					var viewOffset = location;

					// A negative result is the complement of the insertion index. It is turned
					// back into the index of the first range after the offset.
					var index = this.FindViewRangeIndex(viewOffset);
					if (index < 0)
						index = ~index;
					
					if (index < viewLength)
					{
						var viewRange = this.viewRanges[index];
						// At a range boundary the offset could belong to the previous range's end
						// or to this range's start. The checks below decide which.
						if (viewRange.GetStartViewOffset() == viewOffset)
						{
							// Perform extra logic to see if the end of a previous hidden region was requested when preferring a visible translation
							if ((viewRange.IsVirtual()) && (!viewRange.IsCollapsedRegion()))
							{
								// If the visible is preferred, search for the following source text range
								if (preferVisible)
								{
									while (++index < viewLength)
									{
										viewRange = this.viewRanges[index];
										if (!viewRange.IsVirtual())
											return viewRange.StartOffset;
									}
									return this.totalRange.EndOffset;
								}

								// Otherwise, search for the preceding source text range
								while (--index >= 0)
								{
									viewRange = this.viewRanges[index];
									if (!viewRange.IsVirtual())
										return viewRange.EndOffset;
								}
								return this.totalRange.StartOffset;
							}
							return viewRange.StartOffset;
						}

						// Here the offset falls inside the range, so it maps linearly. Past the
						// last range, the end of the view is used instead.
						viewRange = this.viewRanges[index];
						return viewRange.StartOffset + (viewOffset - viewRange.GetStartViewOffset());
					}

					if (viewLength > 0)
					{
						var viewRange = this.viewRanges[viewLength - 1];
						if (viewRange.IsSourceText())
							return Math.Min(this.totalRange.EndOffset, viewRange.StartOffset + (viewOffset - viewRange.GetStartViewOffset()));
						return viewRange.EndOffset;
					}

					return this.totalRange.EndOffset;
			}

			// Modes not handled by the switch return the location unchanged.
			return location;
		}

		/// <summary>
		/// Translates the view locations by the specifed delta.
		/// </summary>
		/// <param name="delta">The translation delta.</param>
		public void TranslateViewLocations(Int32 delta)
		{
			// Update visible spans
			for (int index = this.visibleRanges.Count - 1; index >= 0; index--)
			{
				var sourceRange = this.visibleRanges[index];
				// Only source offsets are shifted by the delta. View offsets stay as they are
				// because the layout of the view does not change.
				this.visibleRanges[index] = new TextRange(sourceRange.StartOffset + delta, sourceRange.EndOffset + delta);
			}

			// Update view ranges
			if (this.viewRanges != null)
			{
				for (int index = this.viewRanges.Count - 1; index >= 0; index--)
				{
					var viewRange = this.viewRanges[index];
					viewRange.TranslateOffsets(delta);
				}
			}

			// Update total
			this.totalRange = new TextRange(this.totalRange.StartOffset + delta, this.totalRange.EndOffset + delta);
		}

		/// <summary>
		/// Gets the list of visible <see cref="TextRange"/> spans.
		/// </summary>
		/// <returns>A list of visible <see cref="TextRange"/> spans.</returns>
		public IList<TextRange> GetVisibleTextRanges()
			=> this.visibleRanges;

		/// <summary>
		/// Analyzes the ranges comprising the view.
		/// </summary>
		/// <param name="canvas">An <see cref="ICanvas"/> to use for measurement.</param>
		/// <param name="intraTextSpacerTags">A list of <see cref="TagSnapshotRange{IIntraTextSpacerTag}"/> items, or <see langword="null"/>.</param>
		private void analyze(ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>>? intraTextSpacerTags)
		{
			// Create a view range for each visible range
			this.viewRanges = new List<IViewMapRange>();
			// current accumulates the view width of the text ranges. Before spacers are inserted,
			// view offsets are contiguous and start at 0.
			var current = 0;
			foreach (var visibleTextRange in visibleRanges)
			{
				var viewTextRange = new ViewTextSourceRange(current, visibleTextRange.StartOffset, visibleTextRange.EndOffset);
				this.viewRanges.Add(viewTextRange);
				current += viewTextRange.CharacterCount;
			}

			// Only need to do inline widget analysis if there is a spacer tag provider
			if (intraTextSpacerTags != null)
			{
				// Ensure the spacers are ordered by their start offset
				if (intraTextSpacerTags.Count > 1)
					intraTextSpacerTags.Sort((x, y) => { var xr = x.SnapshotRange; var xro = xr.StartOffset; return xro.CompareTo(y.SnapshotRange.StartOffset); });

				// Build a list of text spacer
				var textSpacers = new List<ITextSpacer>();
				foreach (var spacerTagRange in intraTextSpacerTags)
				{
					var intraTextSpacerTag = spacerTagRange.Tag;
					if (intraTextSpacerTag != null)
					{
						// Get the offset accounting for the spacers already added
						var priorSpacerCount = textSpacers.Count;
						// Translate runs on the spacer-free layout, so each earlier spacer adds
						// one view character. For example, two spacers at the same source position
						// get view indices 10 and 11.
						var offset = this.Translate(spacerTagRange.SnapshotRange.StartOffset, TextProviderTranslateModes.SourceToView) + priorSpacerCount;
						var textSpacer = canvas.CreateTextSpacer(offset, spacerTagRange, intraTextSpacerTag.Size, intraTextSpacerTag.Baseline);
						textSpacers.Add(textSpacer);
					}
				}
				this.Spacers = textSpacers;

				int virtualCharacterCount = 0;
				int viewIndex = 0;
				// virtualCharacterCount is the number of spacers inserted so far. Each text range
				// whose start is passed gets shifted right by that amount.
				foreach (var textSpacer in textSpacers)
				{
					var handled = false;

					for (; viewIndex < this.viewRanges.Count; viewIndex++)
					{
						// The cast holds because every spacer range is inserted before viewIndex.
						// Only text ranges remain at or after it.
						var textSourceRange = (ViewTextSourceRange)this.viewRanges[viewIndex];
						var viewStartOffset = textSourceRange.GetStartViewOffset();

						// Check if it falls at or before the start of the text source range
						if (textSpacer.CharacterIndex <= viewStartOffset + virtualCharacterCount)
						{
							this.viewRanges.Insert(viewIndex++, new ViewInlineWidgetTextSourceRange(textSpacer.CharacterIndex, textSpacer));
							virtualCharacterCount++;
							handled = true;
							break;
						}

						// Shift the current text source range
						textSourceRange.SetStartViewOffset(viewStartOffset + virtualCharacterCount);

						// Check if the spacer falls within the current string range
						if (textSpacer.CharacterIndex < textSourceRange.GetEndViewOffset())
						{
							// Split the current text source range
							var newTextSourceRange = textSourceRange.Split(textSpacer.CharacterIndex);

							// Decrement the new range by virtual characters
							newTextSourceRange.SetStartViewOffset(newTextSourceRange.GetStartViewOffset() - virtualCharacterCount);

							// Insert the spacer first followed by the split range
							this.viewRanges.Insert(++viewIndex, new ViewInlineWidgetTextSourceRange(textSpacer.CharacterIndex, textSpacer));
							virtualCharacterCount++;
							this.viewRanges.Insert(++viewIndex, newTextSourceRange);

							handled = true;
							break;
						}
					}

					// If it hasn't been handled, it must be at the end of the block, so just add it
					if (!handled)
					{
						// A spacer past every text range is appended. virtualCharacterCount is not
						// raised here because no text range follows it.
						this.viewRanges.Insert(viewIndex++, new ViewInlineWidgetTextSourceRange(textSpacer.CharacterIndex, textSpacer));
					}
				}

				// Shift remaining text source ranges
				while (viewIndex < this.viewRanges.Count)
				{
					var textSourceRange = (ViewTextSourceRange) this.viewRanges[viewIndex++];
					textSourceRange.SetStartViewOffset(textSourceRange.GetStartViewOffset() + virtualCharacterCount);
				}
			}
		}

		/// <summary>
		/// Finds a view range by view offset.
		/// </summary>
		/// <param name="viewOffset">The offset within the view.</param>
		/// <returns>The index of the view range, or the bitwise complement of the insertion index if none contains the offset.</returns>
		private int FindViewRangeIndex(int viewOffset)
		{
			// This is a binary search. It relies on the ranges being sorted by view offset and not
			// overlapping.
			var left = 0;
			var right = this.viewRanges.Count - 1;
			while (left <= right)
			{
				var check = (left + right) / 2;
				if (this.viewRanges[check].Contains(viewOffset))
					return check;
				if (this.viewRanges[check].GetEndViewOffset() > viewOffset)
				{
					right = check - 1;
				}
				else
				{
					left = check + 1;
				}
			}
			// When nothing contains the offset, right points to the last range before it. The
			// complement tells the caller where the next range starts, and -1 means the offset
			// comes before every range.
			if (right >= 0)
			{
				if (this.viewRanges[right].GetEndViewOffset() <= viewOffset)
					return ~(right + 1);

				return ~right;
			}
			return -1;
		}

		/// <summary>
		/// Gets a value indicating if the last view range is a line terminator.
		/// </summary>
		/// <returns><see langword="true"/> if the last view range is virtual and hosts no text spacer; otherwise, <see langword="false"/>.</returns>
		private bool EndsWithLineTerminator()
		{
			var viewRange = this.viewRanges.LastOrDefault();
			if ((viewRange == null) || (!viewRange.IsVirtual()))
				return false;
			// Spacer ranges are also virtual, so only a virtual range with no spacer counts as a
			// terminator.
			return viewRange.GetTextSpacer() == null;
		}

		/// <summary>
		/// Represents a terminator for a view.
		/// </summary>
		private class ViewLineTerminatorTextSourceRange : IViewMapRange
		{
			private int endOffset;
			private int startViewOffset;
			private int startOffset;

			/// <summary>
			/// Initializes a new instance of the <see cref="ViewLineTerminatorTextSourceRange"/> class.
			/// </summary>
			/// <param name="viewPosition">The view position.</param>
			/// <param name="startOffset">The source start offset.</param>
			/// <param name="endOffset">The source end offset.</param>
			public ViewLineTerminatorTextSourceRange(int viewPosition, int startOffset, int endOffset)
			{
				this.SetStartViewOffset(viewPosition);
				this.StartOffset = startOffset;
				this.EndOffset = endOffset;
			}

			/// <summary>
			/// Gets the number of characters the view textSourceRange consumes.
			/// </summary>
			/// <value>The number of characters the view textSourceRange consumes.</value>
			public int CharacterCount
				=> 1;

			/// <summary>
			/// Determines whether the specified view offset is contained within the current range.
			/// </summary>
			/// <param name="viewOffset">The view offset.</param>
			/// <returns>
			/// 	<see langword="true"/> if the specified view offset is contained within the current range; otherwise, <see langword="false"/>.
			/// </returns>
			public bool Contains(int viewOffset)
			{
				if (viewOffset >= this.GetStartViewOffset())
					return viewOffset < this.GetEndViewOffset();

				return false;
			}

			/// <summary>
			/// Gets the ending view offset.
			/// </summary>
			/// <returns>The ending view offset.</returns>
			public int GetEndViewOffset()
				=> this.GetStartViewOffset() + this.CharacterCount;

			/// <summary>
			/// Gets the end offset from within the source.
			/// </summary>
			/// <value>The end offset from within the source.</value>
			public int EndOffset
			{
				get => this.endOffset;
				private set => this.endOffset = value;
			}

			/// <summary>
			/// Gets a value indicating whether the textSourceRange represents a collapsed region.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange represents a collapsed region; otherwise, <see langword="false"/>.</returns>
			public bool IsCollapsedRegion()
				=> false;

			/// <summary>
			/// Gets a value indicating whether the textSourceRange is virtual, meaning not backed by source text.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange is virtual; otherwise, <see langword="false"/>.</returns>
			public bool IsVirtual()
				=> true;

			/// <summary>
			/// Gets a value indicating whether the textSourceRange maps source text.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange maps source text; otherwise, <see langword="false"/>.</returns>
			public bool IsSourceText()
				=> false;

			/// <summary>
			/// Gets the text spacer.
			/// </summary>
			/// <returns>The text spacer.</returns>
			public ITextSpacer? GetTextSpacer()
				=> null;

			/// <summary>
			/// Gets the starting view offset.
			/// </summary>
			/// <returns>The start view offset.</returns>
			public int GetStartViewOffset()
				=> this.startViewOffset;

			/// <summary>
			/// Sets the starting view offset.
			/// </summary>
			/// <param name="viewOffset">The start view offset.</param>
			public void SetStartViewOffset(int viewOffset)
			{
				this.startViewOffset = viewOffset;
			}

			/// <summary>
			/// Gets the starting offset from within the source.
			/// </summary>
			/// <value>The starting offset from within the source.</value>
			public int StartOffset
			{
				get => this.startOffset;
				private set => this.startOffset = value;
			}

			/// <summary>
			/// Translates the offsets in the current textSourceRange by the specified amount.
			/// </summary>
			/// <param name="delta">The delta by which to shift the textSourceRange.</param>
			public void TranslateOffsets(int delta)
			{
				// Shift source offsets
				this.StartOffset += delta;
				this.EndOffset += delta;
			}
		}

		/// <summary>
		/// Represents a source-to-view mapping for an inline text spacer.
		/// </summary>
		private class ViewInlineWidgetTextSourceRange : IViewMapRange
		{
			private int endOffset;
			private ITextSpacer? textSpacer;
			private int startViewOffset;
			private int startOffset;

			/// <summary>
			/// Initializes a new instance of the <see cref="ViewInlineWidgetTextSourceRange"/> class.
			/// </summary>
			/// <param name="position">The position along the textSourceRange.</param>
			/// <param name="textSpacer">An <see cref="ITextSpacer"/> associated with the <see cref="ViewInlineWidgetTextSourceRange"/>.</param>
			public ViewInlineWidgetTextSourceRange(int position, ITextSpacer? textSpacer)
			{
				this.SetStartViewOffset(position);
				this.SetTextSpacer(textSpacer);
				// A spacer whose key is not a spacer tag range leaves the source offsets at zero.
				if (this.GetTextSpacer()?.Key is TagSnapshotRange<IIntraTextSpacerTag> tagRange)
				{
					this.StartOffset = tagRange.SnapshotRange.StartOffset;
					this.EndOffset = tagRange.SnapshotRange.EndOffset;
				}
			}

			/// <summary>
			/// Gets the number of characters the view textSourceRange consumes.
			/// </summary>
			/// <value>The number of characters the view textSourceRange consumes.</value>
			public int CharacterCount
				=> 1;

			/// <summary>
			/// Determines whether the specified view offset is contained within the current <see cref="ViewInlineWidgetTextSourceRange"/>.
			/// </summary>
			/// <param name="viewOffset">The view offset.</param>
			/// <returns>
			/// 	<see langword="true"/> if the specified view offset is contained within the current textSourceRange; otherwise, <see langword="false"/>.
			/// </returns>
			public bool Contains(int viewOffset)
				=> viewOffset >= this.GetStartViewOffset() && viewOffset < this.GetEndViewOffset();

			/// <summary>
			/// Gets the ending view offset.
			/// </summary>
			/// <returns>The ending view offset.</returns>
			public int GetEndViewOffset()
				=> this.GetStartViewOffset() + this.CharacterCount;

			/// <summary>
			/// Gets the end offset from within the source.
			/// </summary>
			/// <value>The end offset from within the source.</value>
			public int EndOffset
			{
				get => this.endOffset;
				private set => this.endOffset = value;
			}

			/// <summary>
			/// Gets a value indicating whether the textSourceRange represents a collapsed region.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange represents a collapsed region; otherwise, <see langword="false"/>.</returns>
			public bool IsCollapsedRegion()
			{
				// A collapsed region is shown as a spacer whose tag is a collapsed-region tag.
				// Translate relies on this to map hidden source offsets onto the spacer's view
				// character.
				if ((this.IsVirtual()) && (this.GetTextSpacer()?.Key is TagSnapshotRange<IIntraTextSpacerTag> tagRange))
					return tagRange.Tag is ICollapsedRegionTag;
				return false;
			}

			/// <summary>
			/// Gets a value indicating whether the textSourceRange is virtual, meaning not backed by source text.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange is virtual; otherwise, <see langword="false"/>.</returns>
			public bool IsVirtual()
				=> true;

			/// <summary>
			/// Gets a value indicating whether the textSourceRange maps source text.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange maps source text; otherwise, <see langword="false"/>.</returns>
			public bool IsSourceText()
				=> false;

			/// <summary>
			/// Gets the text spacer.
			/// </summary>
			/// <returns>The text spacer.</returns>
			public ITextSpacer? GetTextSpacer()
				=> this.textSpacer;

			/// <summary>
			/// Sets the text spacer.
			/// </summary>
			/// <param name="textSpacer">The text spacer.</param>
			private void SetTextSpacer(ITextSpacer? textSpacer)
			{
				this.textSpacer = textSpacer;
			}

			/// <summary>
			/// Gets the starting view offset.
			/// </summary>
			/// <returns>The start view offset.</returns>
			public int GetStartViewOffset()
				=> this.startViewOffset;

			/// <summary>
			/// Sets the starting view offset.
			/// </summary>
			/// <param name="viewOffset">The view offset.</param>
			public void SetStartViewOffset(int viewOffset)
			{
				this.startViewOffset = viewOffset;
			}

			/// <summary>
			/// Gets the starting offset from within the source.
			/// </summary>
			/// <value>The starting offset from within the source.</value>
			public int StartOffset
			{
				get => this.startOffset;
				private set => this.startOffset = value;
			}

			/// <summary>
			/// Translates the offsets in the the textSourceRange by the specified amount.
			/// </summary>
			/// <param name="delta">The amount the textSourceRange should be translated.</param>
			public void TranslateOffsets(int delta)
			{
				this.StartOffset += delta;
				this.EndOffset += delta;
			}
		}

		/// <summary>
		/// Represents a view source-to-view mapping.
		/// </summary>
		private class ViewTextSourceRange : IViewMapRange
		{
			private int endOffset;
			private int startViewOffset;
			private int startOffset;

			/// <summary>
			/// Initializes a new instance of the <see cref="ViewTextSourceRange"/> class.
			/// </summary>
			/// <param name="viewPosition">The view position.</param>
			/// <param name="startOffset">The source start offset.</param>
			/// <param name="endOffset">The source end offset.</param>
			public ViewTextSourceRange(int viewPosition, int startOffset, int endOffset)
			{
				this.SetStartViewOffset(viewPosition);
				this.StartOffset = startOffset;
				this.EndOffset = endOffset;
			}

			/// <summary>
			/// Gets the number of characters the view textSourceRange consumes.
			/// </summary>
			/// <value>The number of characters the view textSourceRange consumes.</value>
			public int CharacterCount
				=> this.EndOffset - this.StartOffset;

			/// <summary>
			/// Determines whether the specified view offset is contained within the current range.
			/// </summary>
			/// <param name="viewOffset">The view offset.</param>
			/// <returns>
			/// 	<see langword="true"/> if the specified view offset is contained within the current range; otherwise, <see langword="false"/>.
			/// </returns>
			public bool Contains(int viewOffset)
				=> viewOffset >= this.GetStartViewOffset() && viewOffset < this.GetEndViewOffset();

			/// <summary>
			/// Gets the ending view offset.
			/// </summary>
			/// <returns>The ending view offset.</returns>
			public int GetEndViewOffset()
				=> this.GetStartViewOffset() + this.CharacterCount;

			/// <summary>
			/// Gets the end offset from within the source.
			/// </summary>
			/// <value>The end offset from within the source.</value>
			public int EndOffset
			{
				get => this.endOffset;
				private set => this.endOffset = value;
			}

			/// <summary>
			/// Gets a value indicating whether the textSourceRange represents a collapsed region.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange represents a collapsed region; otherwise, <see langword="false"/>.</returns>
			public bool IsCollapsedRegion()
				=> false;

			/// <summary>
			/// Gets a value indicating whether the textSourceRange is virtual, meaning not backed by source text.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange is virtual; otherwise, <see langword="false"/>.</returns>
			public bool IsVirtual()
				=> false;

			/// <summary>
			/// Gets a value indicating whether the textSourceRange maps source text.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange maps source text; otherwise, <see langword="false"/>.</returns>
			public bool IsSourceText()
				=> true;

			/// <summary>
			/// Gets the text spacer.
			/// </summary>
			/// <returns>The text spacer.</returns>
			public ITextSpacer? GetTextSpacer()
				=> null;

			/// <summary>
			/// Splits the current range at the specified view offset and returns the end piece.
			/// </summary>
			/// <param name="viewOffset">The view offset where the textSourceRange should be split.</param>
			/// <returns>A new <see cref="ViewTextSourceRange"/> representing the end piece beginning at <paramref name="viewOffset"/>.</returns>
			public ViewTextSourceRange Split(int viewOffset)
			{
				// Splitting at either edge would create an empty range, so only strictly interior
				// view offsets are accepted.
				if ((viewOffset <= this.GetStartViewOffset()) || (viewOffset >= this.GetEndViewOffset()))
					throw new ArgumentOutOfRangeException(EncodedStrings.Get(221136));

				// This range and the new tail share the boundary at sourceOffset, so no source
				// character is lost or duplicated.
				var sourceOffset = this.StartOffset + (viewOffset - this.GetStartViewOffset());
				var textSourceRange = new ViewTextSourceRange(viewOffset, sourceOffset, this.EndOffset);

				// Update original range
				this.EndOffset = sourceOffset;

				return textSourceRange;
			}

			/// <summary>
			/// Gets the starting view offset.
			/// </summary>
			/// <returns>The start view offset.</returns>
			public int GetStartViewOffset()
				=> this.startViewOffset;

			/// <summary>
			/// Sets the starting view offset.
			/// </summary>
			/// <param name="viewOffset">The view start offset.</param>
			public void SetStartViewOffset(int viewOffset)
			{
				this.startViewOffset = viewOffset;
			}

			/// <summary>
			/// Gets the starting offset from within the source.
			/// </summary>
			/// <value>The starting offset from within the source.</value>
			public int StartOffset
			{
				get => this.startOffset;
				private set => this.startOffset = value;
			}

			/// <summary>
			/// Translates the offsets in the current textSourceRange by the specified amount.
			/// </summary>
			/// <param name="delta">The delta by which to shift the textSourceRange.</param>
			public void TranslateOffsets(int delta)
			{
				// Shift source offsets
				this.StartOffset += delta;
				this.EndOffset += delta;
			}
		}

		/// <summary>
		/// Represents a source-to-view mapping that supports hidden ranges.
		/// </summary>
		private interface IViewMapRange
		{
			/// <summary>
			/// Gets the number of characters the view textSourceRange consumes.
			/// </summary>
			/// <value>The number of characters the view textSourceRange consumes.</value>
			int CharacterCount { get; }

			/// <summary>
			/// Determines whether the specified view offset is contained within the current <see cref="IViewMapRange"/>.
			/// </summary>
			/// <param name="viewOffset">The view offset.</param>
			/// <returns>
			/// 	<see langword="true"/> if the specified view offset is contained within the current textSourceRange; otherwise, <see langword="false"/>.
			/// </returns>
			bool Contains(int viewOffset);

			/// <summary>
			/// Gets the ending view offset.
			/// </summary>
			/// <returns>The ending view offset.</returns>
			int GetEndViewOffset();

			/// <summary>
			/// Gets the end offset from within the source.
			/// </summary>
			/// <value>The end offset from within the source.</value>
			int EndOffset { get; }

			/// <summary>
			/// Gets a value indicating whether the textSourceRange represents a collapsed region.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange represents a collapsed region; otherwise, <see langword="false"/>.</returns>
			bool IsCollapsedRegion();

			/// <summary>
			/// Gets a value indicating whether the textSourceRange is virtual, meaning not backed by source text.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange is virtual; otherwise, <see langword="false"/>.</returns>
			bool IsVirtual();

			/// <summary>
			/// Gets a value indicating whether the textSourceRange maps source text.
			/// </summary>
			/// <returns><see langword="true"/> if the textSourceRange maps source text; otherwise, <see langword="false"/>.</returns>
			bool IsSourceText();

			/// <summary>
			/// Gets the text spacer.
			/// </summary>
			/// <returns>The text spacer.</returns>
			ITextSpacer? GetTextSpacer();

			/// <summary>
			/// Gets the starting view offset.
			/// </summary>
			/// <returns>The start view offset.</returns>
			int GetStartViewOffset();

			/// <summary>
			/// Sets the starting view offset.
			/// </summary>
			/// <param name="viewOffset">The view offset.</param>
			void SetStartViewOffset(int viewOffset);

			/// <summary>
			/// Gets the starting offset from within the source.
			/// </summary>
			/// <value>The starting offset from within the source.</value>
			int StartOffset { get; }

			/// <summary>
			/// Translates the offsets in the the textSourceRange by the specified amount.
			/// </summary>
			/// <param name="delta">The amount the textSourceRange should be translated.</param>
			void TranslateOffsets(int delta);
		}
	}
}
