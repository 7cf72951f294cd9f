using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	internal class TempLayoutManager
	{
		private QuaneniaSoftware.Text.ITextSnapshot currentSnapshot;
		/// <summary>
		/// When set, this size is used for layout instead of the view's own text area size.
		/// </summary>
		private readonly global::System.Nullable<global::System.Drawing.Size> textAreaSize;
		private bool isTextChanged;
		private bool areAccurateVisibleViewLinesValid;
		private bool isAccurateVisibleViewLinesRefreshInProgress;
		private global::System.Nullable<global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewScrollState> previousScrollState;
		private global::System.Nullable<global::System.Drawing.Size> previousTextAreaSize;
		private bool requiresVisibleViewLinesArrangeUpdate;
		private readonly global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.TextView textView;
		private readonly global::QuaneniaSoftware.Internal.AccurateFormattedRangeManager accurateFormattedRangeManager;
		private readonly global::QuaneniaSoftware.Internal.VisibleLineProgressiveHostManager visibleLineProgressiveHostManager;
		#region Constructor
		public TempLayoutManager(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.TextView textView, global::QuaneniaSoftware.Text.ITextSnapshot snapshot, global::System.Nullable<global::System.Drawing.Size> textAreaSize = null)
		{
			#region Preconditions

			if (snapshot == null)
			{
				// A snapshot is required because the current snapshot is read as soon as layout
				// starts.
				throw new global::System.ArgumentNullException("snapshot");
			}

			#endregion

			this.textView = textView;
			this.currentSnapshot = snapshot;
			this.textAreaSize = textAreaSize;

			this.accurateFormattedRangeManager = new global::QuaneniaSoftware.Internal.AccurateFormattedRangeManager();
			this.visibleLineProgressiveHostManager = new global::QuaneniaSoftware.Internal.VisibleLineProgressiveHostManager();
		}
		#endregion
		#region AddAnchorLine
		/// <summary>
		/// Adds the view line that contains the vertical anchor position of the scroll state.
		/// </summary>
		/// <param name="visibleViewLines">A collection of visible view lines.</param>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance that describes the settings to use when adding lines.</param>
		private void AddAnchorLine(global::System.Collections.ObjectModel.ObservableCollection<global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine> visibleViewLines, LayoutSettings layoutSettings)
		{
			var scrollState = layoutSettings.ScrollState;
			// The anchor's y position inside the text area. A positive VerticalAmountOffset shifts
			// the anchor line up. For example, Top placement, offset 5 and top padding 2 give y =
			// -3.
			int yArrange = -scrollState.VerticalAmountOffset;
			switch (scrollState.VerticalAnchorPlacement)
			{
				case TextViewVerticalAnchorPlacement.Top:
				case TextViewVerticalAnchorPlacement.TextTop:
					yArrange += layoutSettings.TextAreaPadding.Top;
					break;

				case TextViewVerticalAnchorPlacement.Center:
				case TextViewVerticalAnchorPlacement.TextCenter:
					// Center uses half the height with no padding. For example, a height of 401
					// gives y = 200 before the offset is applied.
					yArrange += layoutSettings.TextAreaSize.Height / 2;
					break;

				case TextViewVerticalAnchorPlacement.Bottom:
				case TextViewVerticalAnchorPlacement.TextBottom:
					yArrange += layoutSettings.TextAreaSize.Height - layoutSettings.TextAreaPadding.Bottom;
					break;
			}

			// Never go beyond the end of the document
			int lastLineIndex = ((System.Collections.ICollection)this.currentSnapshot.Lines).Count - 1;
			var documentEndTextPosition = new TextPosition(lastLineIndex, this.currentSnapshot.Lines[lastLineIndex].Length, false);
			// Clamps a stale anchor position, for example one left over from text that was
			// deleted, to the end of the document so the offset conversion stays in range.
			var anchorTextPosition = TextPosition.First(scrollState.VerticalAnchorTextPosition, documentEndTextPosition);
			int anchorOffset = this.currentSnapshot.PositionToOffset(anchorTextPosition);

			// Placement tells GetViewableLine which edge of the line, or of its text, sits at
			// yArrange.
			var anchorLine = this.GetViewableLine(layoutSettings, anchorOffset, anchorTextPosition.HasFarAffinity, anchorTextPosition, yArrange, scrollState.VerticalAnchorPlacement);
			if (anchorLine != null)
			{
				visibleViewLines.Add(anchorLine);
			}
		}
		#endregion
		#region AlignFirstLineToTop
		/// <summary>
		/// Moves the visible lines up when the first line of the document is arranged below the top of the text area.
		/// </summary>
		/// <param name="visibleViewLines">A collection of visible view lines.</param>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance that describes the settings to use when adding lines.</param>
		private static void AlignFirstLineToTop(global::System.Collections.ObjectModel.ObservableCollection<global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine> visibleViewLines, LayoutSettings layoutSettings)
		{
			if (visibleViewLines.Count <= 0)
			{
				return;
			}

			var firstVisibleLine = visibleViewLines[0];
			if (firstVisibleLine.IsFirstLine)
			{
				// The distance between the first document line and the top padding. For example, Y
				// = 30 and padding 4 shift every line up by 26.
				var insertTopDelta = firstVisibleLine.Bounds.Y - layoutSettings.TextAreaPadding.Top;
				if (insertTopDelta > 0)
				{
					foreach (TempTextViewLine tempTextViewLine in visibleViewLines)
					{
						// Every line moves by the same amount, which keeps the gaps between lines
						// unchanged.
						tempTextViewLine.UpdateArrangeOffsetY(tempTextViewLine.ArrangeOffsetY - insertTopDelta, true);
					}
				}
			}
		}
		#endregion
		#region AlignLastLineToBottom
		/// <summary>
		/// Moves the visible lines down when the last line of the document is arranged above the bottom of the text area.
		/// </summary>
		/// <param name="visibleViewLines">A collection of visible view lines.</param>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance that describes the settings to use when adding lines.</param>
		/// <returns><see langword="true"/> if the lines were moved down and more lines may fit above them; otherwise, <see langword="false"/>.</returns>
		private static bool AlignLastLineToBottom(global::System.Collections.ObjectModel.ObservableCollection<global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine> visibleViewLines, LayoutSettings layoutSettings)
		{
			var returnValue = false;
			if (visibleViewLines.Count > 0)
			{
				var lastVisibleLine = visibleViewLines[visibleViewLines.Count - 1];
				if (lastVisibleLine.IsLastLine)
				{
					// If scrolling past the end of the document is not allowed, move the lines down until the last line is at the
					// bottom of the viewing area
					if (!layoutSettings.ScrollState.CanScrollPastDocumentEnd)
					{
						// A negative value means empty space below the last line. For example,
						// Bottom = 350 in a 400 px area gives -50, and all lines move down by 50.
						int delta = lastVisibleLine.Bounds.Bottom - layoutSettings.TextAreaSize.Height;
						if (delta < 0)
						{
							foreach (TempTextViewLine tempTextViewLine in visibleViewLines)
							{
								tempTextViewLine.UpdateArrangeOffsetY(tempTextViewLine.ArrangeOffsetY - delta, true);
							}
						}
						// True only when the lines moved down. That tells the caller there may now
						// be room for more lines above.
						returnValue = delta < 0;
					}

					// This check runs even when scrolling past the end is allowed. It keeps at
					// least the last line's bottom margin area from going above the top edge. For
					// example, Y = -40 and BottomMargin = 10 give -30, so the lines move down by
					// 30.
					int deltaPastEnd = lastVisibleLine.Bounds.Y + lastVisibleLine.BottomMargin;
					if (deltaPastEnd < 0)
					{
						foreach (TempTextViewLine tempTextViewLine in visibleViewLines)
						{
							tempTextViewLine.UpdateArrangeOffsetY(tempTextViewLine.ArrangeOffsetY - deltaPastEnd, true);
						}
					}
				}
			}
			return returnValue;
		}
		#endregion
		#region CalculateStartOfVisibleLines
		/// <summary>
		/// Adds view lines above the first visible line until the top of the text area is filled.
		/// </summary>
		/// <param name="visibleViewLines">A collection of visible view lines.</param>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance that describes the settings to use when adding lines.</param>
		private void CalculateStartOfVisibleLines(global::System.Collections.ObjectModel.ObservableCollection<global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine> visibleViewLines, LayoutSettings layoutSettings)
		{
			var firstVisibleLine = visibleViewLines.FirstOrDefault();
			if (firstVisibleLine == null)
			{
				return;
			}

			var yTop = firstVisibleLine.Bounds.Y;
			// Keeps adding lines while the current top line starts at or below the text area's top
			// edge. It stops at the first document line.
			while (yTop >= 0 && !firstVisibleLine.IsFirstLine)
			{
				// Asks for the line that ends just before the current top line, with its bottom
				// placed at the current top y.
				firstVisibleLine = this.GetViewableLine(layoutSettings, firstVisibleLine.StartOffset - 1, true, null, yTop, global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewVerticalAnchorPlacement.Bottom);
				// A null result means the offset rendered no line. Filling stops rather than
				// looping.
				if (firstVisibleLine == null) break;

				yTop = firstVisibleLine.Bounds.Y;
				visibleViewLines.Insert(0, firstVisibleLine);
			}
		}
		#endregion
		#region CalculateEndOfVisibleLines
		/// <summary>
		/// Adds view lines below the last visible line until the bottom of the text area is filled.
		/// </summary>
		/// <param name="visibleViewLines">A collection of visible view lines.</param>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance that describes the settings to use when adding lines.</param>
		private void CalculateEndOfVisibleLines(global::System.Collections.ObjectModel.ObservableCollection<global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine> visibleViewLines, LayoutSettings layoutSettings)
		{
			var lastVisibleLine = visibleViewLines.LastOrDefault();
			if (lastVisibleLine == null)
			{
				return;
			}

			var yBottom = lastVisibleLine.Bounds.Bottom;
			var viewportSize = layoutSettings.TextAreaSize;
			var renderableTextRange = layoutSettings.RenderableTextRange;
			// Keeps adding lines while the current bottom edge is still inside the text area,
			// stopping at the last document line.
			while (yBottom <= viewportSize.Height && !lastVisibleLine.IsLastLine)
			{
				// Stop at the end of the renderable text range
				if (!renderableTextRange.IsDeleted && lastVisibleLine.EndOffsetIncludingLineTerminator >= renderableTextRange.EndOffset)
				{
					return;
				}

				// The next line starts at the previous line's end, including its line terminator,
				// with its top placed at the previous bottom.
				lastVisibleLine = this.GetViewableLine(layoutSettings, lastVisibleLine.EndOffsetIncludingLineTerminator, true, null, yBottom, global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewVerticalAnchorPlacement.Top);
				if (lastVisibleLine == null) break;

				yBottom = lastVisibleLine.Bounds.Bottom;
				visibleViewLines.Add(lastVisibleLine);
			}
		}
		#endregion
		#region GetActualRenderedRange
		/// <summary>
		/// Gets the range of the text provider that renders the specified range.
		/// </summary>
		/// <param name="provider">The <see cref="ITextProvider"/> being rendered.</param>
		/// <param name="range">The range in the snapshot.</param>
		/// <returns>The actual rendered range.</returns>
		private static global::QuaneniaSoftware.Text.Utility.Range GetActualRenderedRange(global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextProvider provider, global::QuaneniaSoftware.Text.TextRange range)
		{
			// Both ends are mapped with ForwardClusters, so the result is in the provider's
			// rendered coordinates, which can differ from snapshot offsets where text is collapsed
			// or spacers are inserted.
			return new global::QuaneniaSoftware.Text.Utility.Range(provider.Translate(range.StartOffset, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.ForwardClusters), provider.Translate(range.EndOffset, global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.ForwardClusters));
		}
		#endregion
		#region GetHorizontalScrollDelta
		/// <summary>
		/// Returns the negative amount to scroll horizontally when the view is scrolled too far to the right.
		/// </summary>
		/// <param name="viewportWidth">The width of the viewport that should not be exceeded.</param>
		/// <returns>The negative amount of horizontal scroll; otherwise zero.</returns>
		private int GetHorizontalScrollDelta(int viewportWidth)
		{
			if (this.textView != null)
			{
				var scrollState = this.textView.ScrollState;
				// No horizontal scroll means there is nothing to correct.
				if (scrollState.HorizontalAmount > 0)
				{
					int maxRight = this.textView.VisibleViewLines.MaxWidth - scrollState.HorizontalAmount;
					// Keeps the right end of the widest line at or beyond 85% of the viewport
					// width, and never scrolls left past zero. For example, MaxWidth 500,
					// HorizontalAmount 300 and width 800 give maxRight 200, so 200 - 680 = -480,
					// capped at -300.
					int delta = global::System.Math.Max(-scrollState.HorizontalAmount, maxRight - (int)(0.85 * viewportWidth));
					if (delta < 0)
					{
						return delta;
					}
				}
			}

			return 0;
		}
		#endregion
		#region GetIntraLineSpacerTags
		/// <summary>
		/// Gets the valid <see cref="IIntraLineSpacerTag"/> instances in the specified range.
		/// </summary>
		/// <param name="layoutSettings">The <see cref="LayoutSettings"/>.</param>
		/// <param name="textSnapshotRange">The <see cref="TextSnapshotRange"/> to find tags within.</param>
		/// <param name="range">The range of the tag targets.</param>
		/// <returns>The <see cref="IIntraLineSpacerTag"/> instances.</returns>
		private global::System.Collections.Generic.List<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>> GetIntraLineSpacerTags(LayoutSettings layoutSettings, global::QuaneniaSoftware.Text.TextSnapshotRange textSnapshotRange, global::QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection range)
		{
			global::System.Collections.Generic.List<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>> returnValue = null;

			global::QuaneniaSoftware.Text.Tagging.ITagAggregator<global::QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag> intraLineSpacerTagAggregator = layoutSettings.IntraLineSpacerTagAggregator;
			if (intraLineSpacerTagAggregator != null)
			{
				global::System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>> tagSnapshotRanges = intraLineSpacerTagAggregator.GetTags(range, this.textView);
				if (tagSnapshotRanges != null)
				{
					foreach (global::QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag> tagSnapshotRange in tagSnapshotRanges)
					{
						var tag = tagSnapshotRange.Tag;
						// Keeps only spacers with a positive top or bottom margin whose start lies
						// in the range. The start must also be before the range end, unless the
						// range is zero-length, so a tag starting exactly at the next line's
						// offset is not taken.
						if (tag != null && (tag.TopMargin > 0 || tag.BottomMargin > 0) && textSnapshotRange.IntersectsWith(tagSnapshotRange.SnapshotRange.StartOffset) && (textSnapshotRange.IsZeroLength || tagSnapshotRange.SnapshotRange.StartOffset < textSnapshotRange.EndOffset))
						{
							if (returnValue == null)
							{
								returnValue = new global::System.Collections.Generic.List<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>>();
							}
	
							// The aggregator may report the same tag more than once. Duplicates
							// are dropped.
							if (!returnValue.Contains(tagSnapshotRange))
							{
								returnValue.Add(tagSnapshotRange);
							}
						}
					}
				}
			}

			return returnValue;
		}
		#endregion	
		#region GetIntraTextSpacerTags
		/// <summary>
		/// Gets the valid <see cref="IIntraTextSpacerTag"/> instances in the specified range.
		/// </summary>
		/// <param name="layoutSettings">The <see cref="LayoutSettings"/>.</param>
		/// <param name="textSnapshotRange">The <see cref="TextSnapshotRange"/> to find tags within.</param>
		/// <param name="trimmedRange">The collapsed ranges of the tag targets.</param>
		/// <param name="inverseCollapsedRange">The collapsed inverse range of the tag targets.</param>
		/// <returns>The <see cref="IIntraTextSpacerTag"/> instances.</returns>
		private global::System.Collections.Generic.List<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag>> GetIntraTextSpacerTags(LayoutSettings layoutSettings, global::QuaneniaSoftware.Text.TextSnapshotRange textSnapshotRange, global::QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection trimmedRange, global::QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection inverseCollapsedRange)
		{
			global::System.Collections.Generic.List<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag>> returnValue = null;

			global::QuaneniaSoftware.Text.Tagging.ITagAggregator<global::QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag> intraTextSpacerTagAggregator = layoutSettings.IntraTextSpacerTagAggregator;
			if (intraTextSpacerTagAggregator != null)
			{
				// Tags are queried only over the visible, not collapsed, parts of the range.
				global::System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag>> tagSnapshotRanges = intraTextSpacerTagAggregator.GetTags(inverseCollapsedRange, this.textView);
				if (tagSnapshotRanges != null)
				{
					foreach (global::QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag> tagSnapshotRange in tagSnapshotRanges)
					{
						var tag = tagSnapshotRange.Tag;
						if (tag != null && textSnapshotRange.IntersectsWith(tagSnapshotRange.SnapshotRange.StartOffset) && (textSnapshotRange.IsZeroLength || tagSnapshotRange.SnapshotRange.StartOffset < textSnapshotRange.EndOffset))
						{
							if (returnValue == null)
							{
								returnValue = new global::System.Collections.Generic.List<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag>>();
							}

							if (!returnValue.Contains(tagSnapshotRange))
							{
								returnValue.Add(tagSnapshotRange);
							}
						}
					}
				}

				if (trimmedRange != null)
				{
					foreach (var range in trimmedRange)
					{
						// Look for a spacer tag that exactly covers the collapsed range
						tagSnapshotRanges = intraTextSpacerTagAggregator.GetTags(new global::QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection(new[] { new global::QuaneniaSoftware.Text.TextSnapshotRange(range.Snapshot, range.StartOffset, range.StartOffset + 1) }), this.textView);
						if (tagSnapshotRanges != null)
							foreach (global::QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag> tagSnapshotRange in tagSnapshotRanges)
							{
								if (tagSnapshotRange.Tag != null && tagSnapshotRange.SnapshotRange == range)
								{
									if (returnValue == null)
									{
										returnValue = new global::System.Collections.Generic.List<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag>>();
									}
	
									returnValue.Add(tagSnapshotRange);
									break;
								}
							}
					}
				}
			}

			return returnValue;
		}
		#endregion					
		#region GetLinePosition
		/// <summary>
		/// Returns a <see cref="TextSnapshotRange"/> that represents a visible line in the snapshot that will yield an accurate height and contents.
		/// </summary>
		/// <param name="offset">The offset.</param>
		/// <param name="textPosition">An optional pre-provided <see cref="TextPosition"/>.</param>
		/// <returns>A <see cref="TextSnapshotRange"/> that represents a visible line from the snapshot.</returns>
		private global::QuaneniaSoftware.Text.TextSnapshotRange GetLinePosition(int offset, global::System.Nullable<QuaneniaSoftware.Text.TextPosition> textPosition)
		{
			if (textPosition == null)
			{
				textPosition = this.currentSnapshot.OffsetToPosition(offset);
			}

			// Clamps the line index to the snapshot's lines, so a position past the end maps to
			// the last line.
			var lineIndex = global::System.Math.Max(0, global::System.Math.Min(((System.Collections.ICollection)this.currentSnapshot.Lines).Count - 1, textPosition.Value.Line));
			var lines = this.currentSnapshot.Lines;
			var lineCount = ((System.Collections.ICollection)lines).Count;
			var line = lines[lineIndex];
			var lineStartOffset = line.StartOffset;
			var lineEndOffset = line.EndOffset;
			var lineEndOffsetIncludingLineTerminator = line.EndOffsetIncludingLineTerminator;

			var collapsedRegionManager = this.textView.CollapsedRegionManager;
			if (collapsedRegionManager != null)
			{
				// Expand back up earlier in the document if a collapsed region is hiding text above this line.  This prevents backwards scrolling from
				// landing in the middle of a collapsed region.
				int lineIndexTemp = lineIndex;
				// Walks the start upward while the character before the line start is inside a
				// collapsed range that begins earlier, so the returned range starts where the
				// collapsed region starts.
				while (lineIndexTemp > 0)
				{
					var collapsedRange = collapsedRegionManager.GetCollapsedRange(new QuaneniaSoftware.Text.TextSnapshotOffset(this.currentSnapshot, lineStartOffset - 1));
					if (collapsedRange.IsDeleted || collapsedRange.StartOffset >= lineStartOffset)
					{
						break;
					}
	
					lineStartOffset = lines[--lineIndexTemp].StartOffset;
				}
				
				// Walks the end downward while a collapsed range that continues past the line end
				// covers that end, so a collapsed region is never split across formatted ranges.
				while (lineIndex < lineCount)
				{
					// Expand down later in the document if a collapsed region is hiding text below this line.
					var collapsedRange = collapsedRegionManager.GetCollapsedRange(new QuaneniaSoftware.Text.TextSnapshotOffset(this.currentSnapshot, lineEndOffset));
					if (collapsedRange.IsDeleted || collapsedRange.EndOffset <= lineEndOffset)
					{
						break;
					}
	
					var nextLine = lines[lineIndex++];
					lineEndOffset = nextLine.EndOffset;
					lineEndOffsetIncludingLineTerminator = nextLine.EndOffsetIncludingLineTerminator;
				}
			}

			// The range includes the line terminator, so the next line can start at its end
			// offset.
			var linePosition = new QuaneniaSoftware.Text.TextSnapshotRange(this.currentSnapshot, lineStartOffset, lineEndOffsetIncludingLineTerminator);
			return linePosition;
		}
		#endregion
		#region GetViewableLine
		/// <summary>
		/// Returns a view line if the offset point somewhere within the received line shows rendered text in the view area.
		/// </summary>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance.</param>
		/// <param name="offset">The line to process.</param>
		/// <param name="offsetIsFarAffinity">Whether the <paramref name="offset"/> is considered to have far affinity (i.e. it's the start offset of a line).</param>
		/// <param name="textPosition">An optional pre-provided <see cref="TextPosition"/>.</param>
		/// <param name="yArrange">The vertical arrangement position to use.</param>
		/// <param name="yArrangeAnchorPlacement">The placement relative to <paramref name="yArrange"/>.</param>
		/// <returns>A view line if the offset is rendered; otherwise <see langword="null"/>.</returns>
		private TempTextViewLine GetViewableLine(LayoutSettings layoutSettings, int offset, bool offsetIsFarAffinity, global::System.Nullable<QuaneniaSoftware.Text.TextPosition> textPosition, int yArrange, global::System.Nullable<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewVerticalAnchorPlacement> yArrangeAnchorPlacement)
		{
			TempTextViewLine returnValue;
			// Lines already formatted for this offset are reused from the range manager. Only on a
			// miss is the whole range formatted.
			if (!this.accurateFormattedRangeManager.TryGetViewLine(offset, offsetIsFarAffinity, out returnValue))
			{
				var linePosition = this.GetLinePosition(offset, textPosition);
				var rendererManager = this.GetRendererManager(layoutSettings, linePosition);

				var actualOffset = rendererManager.TextProvider.Translate(offset, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.ForwardClusters);

				// Every line from the formatted range gets its horizontal padding, even the lines
				// that are not returned, because the manager may hand them out later.
				foreach (var viewLine in this.accurateFormattedRangeManager.GetViewLines(this.textView, linePosition, rendererManager))
				{
					viewLine.UpdateArrangeOffsetX(layoutSettings.TextAreaPadding.Left, layoutSettings.TextAreaPadding.Right);

					if (returnValue == null)
					{
						var characterIndex = viewLine.Info.StartCharacterIndex;
						var characterCount = viewLine.Info.CharacterCount;
						// The offset belongs to a line when it falls inside that line's
						// characters. It also belongs there when the line ends with a hard break
						// or is the last line. With near affinity, an offset exactly at the line's
						// end also stays on that line instead of moving to the next wrapped line.
						if (actualOffset >= characterIndex && (actualOffset < characterIndex + characterCount || viewLine.HasHardLineBreak || viewLine.IsLastLine || (!offsetIsFarAffinity && actualOffset <= characterIndex + characterCount)))
						{
							returnValue = viewLine;
						}
					}
				}
			}
			
			// Update the vertical arrangement
			if (returnValue != null && yArrangeAnchorPlacement != null)
			{
				switch (yArrangeAnchorPlacement.Value)
				{
					case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewVerticalAnchorPlacement.Bottom:
						returnValue.UpdateArrangeOffsetY(yArrange - returnValue.Size.Height, false);
						break;
	
					case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewVerticalAnchorPlacement.Center:
						returnValue.UpdateArrangeOffsetY(yArrange - returnValue.Size.Height / 2, false);
						break;
	
					case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewVerticalAnchorPlacement.TextBottom:
						// Text placements align to the text itself and ignore the line's top
						// margin. For example, y = 100, TopMargin 6 and text height 14 put the
						// line's top at 80.
						returnValue.UpdateArrangeOffsetY(yArrange - returnValue.TopMargin - returnValue.TextSize.Height, false);
						break;
	
					case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewVerticalAnchorPlacement.TextCenter:
						returnValue.UpdateArrangeOffsetY(yArrange - returnValue.TopMargin - (returnValue.TextSize.Height / 2), false);
						break;

					case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewVerticalAnchorPlacement.TextTop:
						returnValue.UpdateArrangeOffsetY(yArrange - returnValue.TopMargin, false);
						break;

					default:
						returnValue.UpdateArrangeOffsetY(yArrange, false);
						break;
				}
			}

			return returnValue;
		}
		#endregion
		#region GetRendererManager
		/// <summary>
		/// Returns a <see cref="TextViewLineRendererManager"/>.
		/// </summary>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance.</param>
		/// <param name="range">The range to render.</param>
		/// <returns>A <see cref="TextViewLineRendererManager"/>.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		private TextViewLineRendererManager GetRendererManager(LayoutSettings layoutSettings, QuaneniaSoftware.Text.TextSnapshotRange range)
		{
			var collapsedRegionManager = this.textView.CollapsedRegionManager;

			QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection trimmedRange = null;
			if (collapsedRegionManager != null)
			{
				trimmedRange = collapsedRegionManager.GetCollapsedRanges(range);
			}

			// With no collapsed regions, the inverse is the whole range.
			var inverseCollapsedRange = new QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection(new[] { range });
			if (trimmedRange != null)
			{
				inverseCollapsedRange = trimmedRange.GetInverse(range);
			}

			var intraLineSpacers = this.GetIntraLineSpacerTags(layoutSettings, range, inverseCollapsedRange);
			var intraTextSpacers = this.GetIntraTextSpacerTags(layoutSettings, range, trimmedRange, inverseCollapsedRange);

			var textProvider = new TempTextProvider(range, trimmedRange, inverseCollapsedRange, layoutSettings.Canvas, intraTextSpacers);

			// The width leaves out the left padding and one extra pixel, and is never below 1. For
			// example, width 300 and padding 20 give 279.
			float layoutWidth = Math.Max(1, layoutSettings.TextAreaSize.Width - layoutSettings.TextAreaPadding.Left - 1);
			var returnValue = new TextViewLineRendererManager(textProvider, layoutSettings.Canvas.CreateTextLayout(textProvider, layoutWidth, layoutSettings.DefaultFontFamilyName, layoutSettings.DefaultFontSize, layoutSettings.DefaultForegroundColor, layoutSettings.DefaultFontWeight, layoutSettings.DefaultFontStyle, (IEnumerable<QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextSpacer>)null), intraLineSpacers);

			returnValue.TabSize = layoutSettings.TabSize;
			returnValue.TextWrapping = layoutSettings.TextWrapping;
			returnValue.WrappedLineIndentAmount = layoutSettings.WrappedLineIndentAmount;

			// A zero-length range gets no highlighting, only default formatting.
			if (!range.IsZeroLength)
			{
				this.ApplyForeground(layoutSettings, returnValue);
			}

			// Formatting runs in the shared text batch that GetVisibleLinesInCurrentSnapshot
			// opened. When called from the public GetViewableLine, this TextBatch is null.
			returnValue.RunTextFormatter(layoutSettings.TextBatch);
			return returnValue;
		}
		#endregion
		#region GetLayoutSettings
		/// <summary>
		/// Returns the <see cref="LayoutSettings" /> to use for the refresh.
		/// </summary>
		/// <returns>The <see cref="LayoutSettings" />.</returns>
		private LayoutSettings GetLayoutSettings()
		{
			var syntaxEditor = this.textView.SyntaxEditor;

			var textWrapping = this.textView.WordWrapMode switch
			{
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.WordWrapMode.Word => QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLayoutWrapping.Word,
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.WordWrapMode.Character => QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLayoutWrapping.Character,
				_ => QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLayoutWrapping.None,
			};

			var returnValue = new LayoutSettings();
			returnValue.ArePartiallyVisibleViewLinesAllowed = this.textView.ArePartiallyVisibleViewLinesAllowed;
			returnValue.Canvas = this.textView.GetCanvas();
			returnValue.ClassificationTagAggregator = this.textView.ClassificationTagAggregator;
			returnValue.DefaultFontFamilyName = this.textView.DefaultFontFamilyName;
			returnValue.DefaultFontSize = this.textView.DefaultFontSize;
			returnValue.DefaultFontStyle = this.textView.DefaultFontStyle;
			returnValue.DefaultFontWeight = this.textView.DefaultFontWeight;
			returnValue.DefaultForegroundColor = this.textView.DefaultForegroundColor;
			returnValue.HighlightingStyleRegistry = this.textView.HighlightingStyleRegistry;
			returnValue.IntraLineSpacerTagAggregator = this.textView.IntraLineSpacerTagAggregator;
			returnValue.IntraTextSpacerTagAggregator = this.textView.IntraTextSpacerTagAggregator;
			// When a fixed text area size was given, the set of previous lines starts empty, so
			// every line is reported as added and none as removed.
			returnValue.PreviousViewLines = new HashSet<ITextViewLine>(this.textAreaSize.HasValue ? new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine[0] : (IEnumerable<ITextViewLine>)this.textView.VisibleViewLines);
			returnValue.RenderableTextRange = this.textView.RenderableTextRange;
			returnValue.ScrollState = this.textView.ScrollState;
			returnValue.TabSize = ((ITextDocument)syntaxEditor.Document).TabSize;
			returnValue.TextAreaPadding = this.textView.TextAreaPadding;
			// A fixed size passed to the constructor overrides the view's current size.
			returnValue.TextAreaSize = this.textAreaSize.GetValueOrDefault(this.textView.TextAreaSize);
			returnValue.TextWrapping = textWrapping;
			returnValue.UnusedRegionTagAggregator = this.textView.UnusedRegionTagAggregator;
			returnValue.WrappedLineIndentAmount = this.textView.WrappedLineIndentAmount;

			return returnValue;
		}
		#endregion
		#region GetVisibleLinesInCurrentSnapshot
		/// <summary>
		/// Lays out the visible view lines starting from the scroll state.
		/// </summary>
		/// <returns>The previously visible view lines that are no longer visible.</returns>
		private global::System.Collections.Generic.HashSet<ITextViewLine> GetVisibleLinesInCurrentSnapshot()
		{
			if (this.textView == null)
			{
				return null;
			}

			// Picks up the document's current snapshot first, so the whole layout below works
			// against one snapshot.
			this.NotifyTextChange(null);

			// Get the layout settings, and prepare to render visible lines
			var layoutSettings = this.GetLayoutSettings();
			var visibleViewLines = new global::System.Collections.ObjectModel.ObservableCollection<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine>();
			if (layoutSettings.Canvas != null)
			{
				using (var textBatch = layoutSettings.Canvas.CreateTextBatch())
				{
					layoutSettings.TextBatch = textBatch;
					// The order matters. Lay out the anchor line, fill upward, pin the document
					// start to the top, then fill downward.
					this.AddAnchorLine(visibleViewLines, layoutSettings);
					this.CalculateStartOfVisibleLines(visibleViewLines, layoutSettings);
					AlignFirstLineToTop(visibleViewLines, layoutSettings);
					this.CalculateEndOfVisibleLines(visibleViewLines, layoutSettings);
					// When the last line was pulled down to the bottom, space may open above the
					// first line, so the top is filled and aligned again. The top alignment runs
					// last, so it wins if the document is shorter than the text area.
					if (AlignLastLineToBottom(visibleViewLines, layoutSettings))
					{
						this.CalculateStartOfVisibleLines(visibleViewLines, layoutSettings);
						AlignFirstLineToTop(visibleViewLines, layoutSettings);
					}
				}

				// Remove any view lines that are clearly outside of visible range
				RemoveViewableAreaViewLines(visibleViewLines, layoutSettings);

				// Set the view
				this.textView.VisibleViewLines = new TextViewLineCollection(visibleViewLines, layoutSettings.TextAreaSize, this.textView.DefaultLineHeight);

				RemoveViewableAreaViewLines(visibleViewLines, layoutSettings);

				// Update the scroll state based on the visible lines
				var updateHorizontalAmount = this.AdjustScrollState(visibleViewLines, layoutSettings);

				// Progressive host tracking is kept only without word wrap.
				if (!layoutSettings.IsWordWrapEnabled)
				{
					this.visibleLineProgressiveHostManager.Update(visibleViewLines);
				}

				this.UpdateViewLineChanges(layoutSettings);
		
				// Flag the layout as complete
				this.areAccurateVisibleViewLinesValid = true;
				if (updateHorizontalAmount)
				{
					this.textView.GetScrollInfoProvider()?.InvalidateArrange();
				}
				
				// Invalidate the render for the canvas control to ensure the text draws
				layoutSettings.Canvas.InvalidateRender();
			}

			// After UpdateViewLineChanges has run, this set holds only the lines that were visible
			// before and are not visible now.
			return layoutSettings.PreviousViewLines;
		}
		#endregion
		#region RemoveViewableAreaViewLines
		/// <summary>
		/// Removes <see cref="ITextViewLine"/> instances that are out of the viewable area.
		/// </summary>
		/// <param name="visibleViewLines">The collection of visible <see cref="ITextViewLine"/> instances to remove lines from.</param>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance.</param>
		private static void RemoveViewableAreaViewLines(global::System.Collections.ObjectModel.ObservableCollection<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine> visibleViewLines, LayoutSettings layoutSettings)
		{
			var textArea = layoutSettings.TextAreaSize;
			for (int index = visibleViewLines.Count - 1; index >= 0; --index)
			{
				var bounds = visibleViewLines[index].Bounds;
				// Removes lines that are completely above or below the area. When partially
				// visible lines are not allowed, lines that stick out below the bottom are removed
				// too, but index 0 is always kept so a line taller than the area can still show.
				if (bounds.Bottom <= 0 || bounds.Top > textArea.Height || (!layoutSettings.ArePartiallyVisibleViewLinesAllowed && index > 0 && bounds.Bottom > textArea.Height))
				{
					visibleViewLines.RemoveAt(index);
				}
			}
		}
		#endregion
		#region UpdateViewLineChanges
		/// <summary>
		/// Updates the change and visibility state of the visible view lines and of the view lines that are no longer visible.
		/// </summary>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance.</param>
		private void UpdateViewLineChanges(LayoutSettings layoutSettings)
		{
			var previousViewLines = layoutSettings.PreviousViewLines;

			foreach (TempTextViewLine viewLine in this.textView.VisibleViewLines)
			{
				// Remove both tests whether the line was visible before and takes it out of the
				// set, so only lines that disappeared are left in the set.
				bool wasVisible = previousViewLines.Remove(viewLine);
				if (wasVisible)
				{
					// A line that was already visible is reported as Translated only when it moved
					// vertically.
					viewLine.Change = (viewLine.TranslationY != 0 ? TextViewLineChange.Translated : TextViewLineChange.None);
				}

				var bounds = viewLine.Bounds;
				// Fully visible means the line lies between 0 and the area's height, both
				// inclusive.
				viewLine.Visibility = (bounds.Y >= 0 && bounds.Bottom <= layoutSettings.TextAreaSize.Height ? TextViewLineVisibility.FullyVisible : TextViewLineVisibility.PartiallyVisible);

				if (!wasVisible)
				{
					viewLine.Change = TextViewLineChange.AddedOrUpdated;
				}
			}

			// Lines that remain were removed
			foreach (TempTextViewLine viewLine in previousViewLines)
			{
				viewLine.Change = TextViewLineChange.Removed;
				viewLine.Visibility = TextViewLineVisibility.Hidden;
			}
		}
		#endregion
		#region VerifyArrangementSanity
		/// <summary>
		/// Performs sanity checks to ensure the collection of visible lines is correct.
		/// </summary>
		/// <param name="visibleViewLines">A collection of visible view lines.</param>
		[System.Diagnostics.Conditional("DEBUG")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		private void VerifyArrangementSanity(global::System.Collections.ObjectModel.ObservableCollection<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine> visibleViewLines)
		{
			if (visibleViewLines.Count > 0)
			{
				// Starts one before the first line so the first line passes. A wrapped line may
				// start at the previous line's end offset, while other lines must start strictly
				// after it.
				var previousEndOffset = visibleViewLines[0].StartOffset - 1;
				foreach (var viewLine in visibleViewLines)
				{
					if (viewLine.StartOffset < previousEndOffset + (viewLine.IsWrapped ? 0 : 1))
					{
						throw new global::System.InvalidOperationException();
					}

					previousEndOffset = viewLine.EndOffset;
				}
			}
		}
		#endregion
		#region Properties
		#region CurrentSnapshot
		/// <summary>
		/// Gets the current snapshot.
		/// </summary>
		/// <value>The current <see cref="ITextSnapshot"/>.</value>
		public QuaneniaSoftware.Text.ITextSnapshot CurrentSnapshot
		{
			get { return this.currentSnapshot; }
		}
		#endregion
		#region VisibleLineProgressiveHostManager
		/// <summary>
		/// Gets the manager that tracks the visible lines.
		/// </summary>
		public global::QuaneniaSoftware.Internal.VisibleLineProgressiveHostManager VisibleLineProgressiveHostManager
		{
			get { return this.visibleLineProgressiveHostManager; }
		}
		#endregion
		#endregion
		#region Methods
		#region GetViewableLine
		/// <summary>
		/// Returns a <see cref="ITextViewLine"/> if the offset point somewhere within the received line shows rendered text in the view area.
		/// </summary>
		/// <param name="offset">The offset to get a line for.</param>
		/// <param name="offsetIsFarAffinity">Whether the <paramref name="offset"/> is considered to have far affinity (i.e. it's the start offset of a line).</param>
		/// <returns>A <see cref="ITextViewLine"/> if the offset is rendered; otherwise <see langword="null"/>.</returns>
		public global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine GetViewableLine(int offset, bool offsetIsFarAffinity)
		{
			var layoutSettings = this.GetLayoutSettings();
			return this.GetViewableLine(layoutSettings, offset, offsetIsFarAffinity, null, 0, null);
		}
		#endregion
		#region InvalidateAccurateVisibleViewLines
		/// <summary>
		/// Invalidates accurate line data for the visible view lines.
		/// </summary>
		public void InvalidateAccurateVisibleViewLines()
		{
			this.accurateFormattedRangeManager.Clear();
			this.visibleLineProgressiveHostManager.Reset();
			this.areAccurateVisibleViewLinesValid = false;
		}
		#endregion
		#region InvalidateAccurateRange
		/// <summary>
		/// Invalidates accurate line data for the specified range.
		/// </summary>
		/// <param name="range">The range to invalidate.</param>
		public void InvalidateAccurateRange(QuaneniaSoftware.Text.TextSnapshotRange range)
		{
			// A deleted range, or a range from another document, cannot be mapped, so all cached
			// lines are dropped.
			if (range.IsDeleted || range.Snapshot.Document != this.CurrentSnapshot.Document)
			{
				this.InvalidateAccurateVisibleViewLines();
				return;
			}

			this.accurateFormattedRangeManager.InvalidateRange((QuaneniaSoftware.Text.TextRange)range);
			this.areAccurateVisibleViewLinesValid = false;
		}
		#endregion
		#region NotifyAccurateVisibleViewLinesChange
		/// <summary>
		/// Flags the visible view lines so that they are laid out again on the next refresh.
		/// </summary>
		public void NotifyAccurateVisibleViewLinesChange()
		{
			this.areAccurateVisibleViewLinesValid = false;
		}
		#endregion
		#region NotifyTextAreaSizeChange
		/// <summary>
		/// Notifies the text view's layout manager that the size of the text view has changed.
		/// </summary>
		/// <param name="oldTextAreaSize">The old size of the text view.</param>
		/// <param name="newTextAreaSize">The new size of the text view.</param>
		public void NotifyTextAreaSizeChange(global::System.Drawing.Size oldTextAreaSize, global::System.Drawing.Size newTextAreaSize)
		{
			if (this.textView == null)
				return;

			bool horizontalResize = oldTextAreaSize.Width != newTextAreaSize.Width;
			bool verticalResize = oldTextAreaSize.Height != newTextAreaSize.Height;
			bool wordWrapMode = this.textView.WordWrapMode != QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.WordWrapMode.None;
			// Cached lines stay valid only when the height did not change, and, with word wrap on,
			// the width did not change either.
			this.areAccurateVisibleViewLinesValid &= !verticalResize && !(horizontalResize && wordWrapMode);

			if (horizontalResize)
			{
				this.requiresVisibleViewLinesArrangeUpdate = true;
				if (this.areAccurateVisibleViewLinesValid)
				{
					// Check whether horizontal amount is valid, need to refresh if not
					if (this.GetHorizontalScrollDelta(newTextAreaSize.Width) >= 0)
					{
						this.textView.UpdateTextAreaArrange();
					}
					else
					{
						this.areAccurateVisibleViewLinesValid = false;
					}
				}
				else if (wordWrapMode)
				{
					// With wrap on, a width change alters where lines break, so all cached
					// formatting is dropped.
					this.InvalidateAccurateVisibleViewLines();
				}
			}
		}
		#endregion
		#region NotifyTextChange
		/// <summary>
		/// Notifies the text view's layout manager that the text has changed.
		/// </summary>
		/// <param name="change">An <see cref="ITextChange"/> representing the change text change; or <see langword="null"/> if not tracking a text change.</param>
		public void NotifyTextChange(QuaneniaSoftware.Text.ITextChange change = null)
		{
			if (this.textView == null)
				return;

			// Update the snapshot
			var oldSnapshot = this.currentSnapshot;
			this.currentSnapshot = ((ITextDocument)this.textView.SyntaxEditor.Document).CurrentSnapshot;
			// Repeated calls for the same snapshot do nothing, including the call at the start of
			// every layout.
			if (this.currentSnapshot == oldSnapshot)
				return;

			this.isTextChanged = true;

			// A change that includes text replacement operations invalidates all cached lines
			// instead of adjusting them offset by offset.
			if (change != null && change.LastTextReplacementOperationIndex != -1)
			{
				this.InvalidateAccurateVisibleViewLines();
				return;
			}

			// Otherwise cached lines are shifted to the new snapshot and kept.
			this.accurateFormattedRangeManager.AdjustForSnapshotChange(oldSnapshot, this.currentSnapshot);
			this.visibleLineProgressiveHostManager.AdjustForSnapshotChange(oldSnapshot, this.currentSnapshot);

			// Ensure the next render refreshes the layout
			this.areAccurateVisibleViewLinesValid = false;
		}
		#endregion
		#region RefreshAccurateVisibleViewLines
		/// <summary>
		/// Lays out the visible view lines if they are not valid and raises the text area layout notification.
		/// </summary>
		/// <returns><see langword="true"/> if a layout was performed; otherwise, <see langword="false"/>.</returns>
		public bool RefreshAccurateVisibleViewLines()
		{
			// Returns early when the lines are already valid, when the view is gone, or when a
			// refresh is already running. The last check stops a re-entrant call from the canvas
			// or a layout handler from starting a second layout in the middle of the first.
			if (this.areAccurateVisibleViewLinesValid || this.isAccurateVisibleViewLinesRefreshInProgress || this.textView == null)
			{
				return false;
			}

			try
			{
				this.isAccurateVisibleViewLinesRefreshInProgress = true;

				HashSet<ITextViewLine> removedViewLines = null;
				var canvas = this.textView.GetCanvas();
				if (canvas != null)
				{
					// The layout runs through the canvas, which hands back the previously visible
					// lines that are no longer shown.
					removedViewLines = canvas.ExecuteFunc<HashSet<ITextViewLine>>(this.GetVisibleLinesInCurrentSnapshot);
				}

				if (this.textView.GetScrollInfoProvider() != null)
				{
					this.textView.GetScrollInfoProvider().UpdateScrollBars();
				}

				// Raised with the size and scroll state from the last completed layout, so
				// handlers can compare old and new.
				var eventArgs = new TextViewTextAreaLayoutEventArgs(this.textView, removedViewLines, this.isTextChanged, this.previousTextAreaSize, this.previousScrollState);
				this.textView.OnTextAreaLayout(eventArgs);

				this.isTextChanged = false;
				// These are stored only after the event, so the next event still reports this
				// layout's values as the previous ones.
				this.previousTextAreaSize = this.textView.TextAreaSize;
				this.previousScrollState = this.textView.ScrollState;
				// Gives the range manager the final lines, which later GetViewableLine calls can
				// look up before formatting again.
				this.accurateFormattedRangeManager.SetVisibleViewLines(this.textView.VisibleViewLines);
				return true;
			}
			finally
			{
				// Cleared in finally so that an exception during layout does not block every later
				// refresh.
				this.isAccurateVisibleViewLinesRefreshInProgress = false;
			}
		}
		#endregion
		#region AdjustScrollState
		/// <summary>
		/// Sets the vertical anchor position and offset for the scroll state based on the visible view lines.
		/// </summary>
		/// <param name="visibleViewLines">A collection of visible view lines.</param>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance.</param>
		/// <returns>Whether the scroll state of the text view changed.</returns>
		private bool AdjustScrollState(global::System.Collections.ObjectModel.ObservableCollection<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine> visibleViewLines, LayoutSettings layoutSettings)
		{
			var scrollState = layoutSettings.ScrollState;
			var count = visibleViewLines.Count;

			if (count > 0)
			{
				// Update the scroll state based on the new realized offset position
				var firstLine = visibleViewLines.FirstOrDefault(vl => vl.Bounds.Y >= 0) ?? visibleViewLines[0];
				scrollState.VerticalAnchorTextPosition = firstLine.StartPosition;
				scrollState.VerticalAnchorPlacement = global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewVerticalAnchorPlacement.Top;
				scrollState.VerticalAmountOffset = layoutSettings.TextAreaPadding.Top - firstLine.Bounds.Y;
			}

			// Horizontal scroll is reset to zero when no lines are visible or when word wrap is
			// on.
			if (scrollState.HorizontalAmount != 0 && (count == 0 || this.textView.WordWrapMode != QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.WordWrapMode.None))
			{
				scrollState.HorizontalAmount = 0;
			}
			else if (this.requiresVisibleViewLinesArrangeUpdate)
			{
				// Update horizontal offset, in case the text view had scrolled too far to the right
				int maxNegativeScrollAmount = this.GetHorizontalScrollDelta(layoutSettings.TextAreaSize.Width);
				if (maxNegativeScrollAmount < 0)
				{
					// The scroll is reduced but never below zero. For example, 300 + (-120) gives
					// 180.
					scrollState.HorizontalAmount = global::System.Math.Max(0, scrollState.HorizontalAmount + maxNegativeScrollAmount);
				}
			}

			// Change the scroll state property and flag for updates
			var returnValue = this.textView.SetScrollState(scrollState);
			// Cleared after each adjustment, so the width check runs only on the layout that
			// follows a width change.
			this.requiresVisibleViewLinesArrangeUpdate = false;

			return returnValue;
		}
		#endregion
		#region ApplyForeground
		/// <summary>
		/// Applies the highlighting styles to the <see cref="TextViewLineRendererManager"/>.
		/// </summary>
		/// <param name="layoutSettings">A <see cref="LayoutSettings"/> instance.</param>
		/// <param name="textProvider">The <see cref="TextViewLineRendererManager"/> to apply formatting to.</param>
		private void ApplyForeground(LayoutSettings layoutSettings, TextViewLineRendererManager textProvider)
		{
			var highlightingStyleRegistry = layoutSettings.HighlightingStyleRegistry;
			if (highlightingStyleRegistry == null)
			{
				return;
			}

			var classificationTags = layoutSettings.ClassificationTagAggregator;
			if (classificationTags != null)
			{
				var provider = textProvider.TextProvider;
				// Highlighting runs only on the read-only ranges the renderer reports, and all tag
				// queries are limited to the span from the first such range to the last.
				if (textProvider.ReadonlyRangesList != null && textProvider.ReadonlyRangesList.Any())
				{
					var totalRange = new QuaneniaSoftware.Text.TextSnapshotRange(this.currentSnapshot, textProvider.ReadonlyRangesList.First().StartOffset, textProvider.ReadonlyRangesList.Last().EndOffset);
					foreach (var readonlyRangeRelativeToCurrentSnapshot in textProvider.ReadonlyRangesList)
					{
						var readonlyRangeInCurrentSnapshot = new QuaneniaSoftware.Text.TextSnapshotRange(this.currentSnapshot, readonlyRangeRelativeToCurrentSnapshot);
						var trimmedRange = new global::QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection(new[] { readonlyRangeInCurrentSnapshot });

						List<QuaneniaSoftware.Text.Utility.Range> appliedForegrounds = null;

						var unusedRegionTags = layoutSettings.UnusedRegionTagAggregator;
						if (unusedRegionTags != null)
						{
							foreach (var tagSnapshotRange in unusedRegionTags.GetTags(trimmedRange, totalRange))
							{
								var renderedUnusedRange = GetActualRenderedRange(provider, (QuaneniaSoftware.Text.TextRange)tagSnapshotRange.SnapshotRange);
								if (!renderedUnusedRange.IsZeroLength)
								{
									var foreground = layoutSettings.DefaultForegroundColor;
									// Unused-region text keeps the default color with its alpha
									// scaled. For example, alpha 255 with an opacity of 0.5 gives
									// 127. The cast drops the fraction.
									foreground = Color.FromArgb((byte)(foreground.A * highlightingStyleRegistry.UnusedRegionForegroundOpacity), foreground.R, foreground.G, foreground.B);

									textProvider.SetForeground(renderedUnusedRange.Min, renderedUnusedRange.Length, foreground);

									// The dimmed ranges are recorded so that a classification
									// color applied later can be dimmed again where it overlaps
									// them.
									appliedForegrounds ??= new List<QuaneniaSoftware.Text.Utility.Range>();
									appliedForegrounds.Add(renderedUnusedRange);
								}
							}
						}

						foreach (var tagSnapshotRange in classificationTags.GetTags(trimmedRange, totalRange))
						{
							var tag = tagSnapshotRange.Tag;
							if (tag != null)
							{
								var classificationType = tag.ClassificationType;
								if (classificationType != null)
								{
									// Styles are applied only where the tag overlaps the current
									// read-only range, so a tag that spans several ranges is
									// styled piece by piece.
									var intersectRange = global::QuaneniaSoftware.Text.TextRange.Intersect(readonlyRangeRelativeToCurrentSnapshot, (QuaneniaSoftware.Text.TextRange)tagSnapshotRange.SnapshotRange);
									if (!intersectRange.IsZeroLength)
									{
										var highlightingStyle = HighlightingStyleResolver.GetStyle(highlightingStyleRegistry, tag, classificationType);
										if (highlightingStyle != null && !highlightingStyle.HasDefaultFormatting)
										{
											var renderedIntersectRange = GetActualRenderedRange(provider, intersectRange);
											if (renderedIntersectRange.Length > 0)
											{
												if (highlightingStyle.Foreground != null)
												{
													textProvider.SetForeground(renderedIntersectRange.Min, renderedIntersectRange.Length, highlightingStyle.Foreground.Value);

													if (appliedForegrounds != null)
													{
														foreach (var appliedForeground in appliedForegrounds)
														{
															if (renderedIntersectRange.OverlapsWith(appliedForeground))
															{
																var rangeIntersect = QuaneniaSoftware.Text.Utility.Range.Intersect(renderedIntersectRange, appliedForeground);
																if (!rangeIntersect.IsZeroLength)
																{
																	var foreground = highlightingStyle.Foreground.Value;
																	// Where a classified span falls inside an unused
																	// region, its own color is reapplied with the same
																	// opacity scaling, so classification does not undo
																	// the dimming.
																	foreground = Color.FromArgb((byte)(foreground.A * highlightingStyleRegistry.UnusedRegionForegroundOpacity), foreground.R, foreground.G, foreground.B);

																	textProvider.SetForeground(rangeIntersect.Min, rangeIntersect.Length, foreground);
																}
															}
														}
													}
												}

												if (highlightingStyle.Bold != null)
												{
													textProvider.SetFontWeight(renderedIntersectRange.Min, renderedIntersectRange.Length, (highlightingStyle.Bold.Equals(true) ? QuaneniaSoftware.UI.WinForms.Controls.Rendering.FontWeights.Bold : QuaneniaSoftware.UI.WinForms.Controls.Rendering.FontWeights.Normal));
												}
												
												if (highlightingStyle.Italic != null)
												{
													textProvider.SetFontStyle(renderedIntersectRange.Min, renderedIntersectRange.Length, (highlightingStyle.Italic.Equals(true) ? QuaneniaSoftware.UI.WinForms.Controls.Rendering.FontStyles.Italic : QuaneniaSoftware.UI.WinForms.Controls.Rendering.FontStyles.Normal));
												}
												
												if (highlightingStyle.HasFontChange)
												{
													if (!string.IsNullOrEmpty(highlightingStyle.FontFamilyName))
													{
														textProvider.SetFontFamily(renderedIntersectRange.Min, renderedIntersectRange.Length, highlightingStyle.FontFamilyName);
													}
					
													if (highlightingStyle.FontSize > 0)
													{
														textProvider.SetFontSize(renderedIntersectRange.Min, renderedIntersectRange.Length, highlightingStyle.FontSize);
													}
												}
												
												if (highlightingStyle.HasBackground || highlightingStyle.HasBorder)
												{
													// Background and border use the tag's full snapshot
													// range, not the clipped, translated range.
													textProvider.ApplyTextSpacer((QuaneniaSoftware.Text.TextRange)tagSnapshotRange.SnapshotRange, highlightingStyle);
												}
												
												if (highlightingStyle.HasUnderline)
												{
													textProvider.SetUnderline(renderedIntersectRange.Min, renderedIntersectRange.Length, highlightingStyle.UnderlineKind, highlightingStyle.UnderlineColor, highlightingStyle.UnderlineWeight);
												}
												
												if (highlightingStyle.HasStrikethrough)
												{
													textProvider.SetStrikethrough(renderedIntersectRange.Min, renderedIntersectRange.Length, highlightingStyle.StrikethroughKind, highlightingStyle.StrikethroughColor, highlightingStyle.StrikethroughWeight);
												}
											}
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// With no read-only ranges, the tags for the document's last character are
					// still enumerated when this range reaches the end of the snapshot. The result
					// is discarded.
					var translatedOffset = provider.Translate(provider.Length, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.BestFit);
					if (translatedOffset > 0 && this.currentSnapshot.Length == translatedOffset)
					{
						var range = new QuaneniaSoftware.Text.TextSnapshotRange(this.currentSnapshot, new QuaneniaSoftware.Text.TextRange(translatedOffset - 1, translatedOffset));

						classificationTags.GetTags(new global::QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection(new[] { range }), range).Any();
					}
				}
			}
		}
		#endregion
		#endregion
		#region LayoutSettings
		/// <summary>
		/// Holds the settings used while laying out the visible view lines.
		/// </summary>
		private class LayoutSettings
		{
			public bool ArePartiallyVisibleViewLinesAllowed { get; set; }

			public QuaneniaSoftware.UI.WinForms.Controls.Rendering.CanvasControl Canvas { get; set; }

			public ITagAggregator<IClassificationTag> ClassificationTagAggregator { get; set; }

			public string DefaultFontFamilyName { get; set; }

			public float DefaultFontSize { get; set; }

			public QuaneniaSoftware.UI.WinForms.Controls.Rendering.FontStyles DefaultFontStyle { get; set; }

			public QuaneniaSoftware.UI.WinForms.Controls.Rendering.FontWeights DefaultFontWeight { get; set; }

			public Color DefaultForegroundColor { get; set; }

			public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyleRegistry HighlightingStyleRegistry { get; set; }

			public ITagAggregator<IIntraLineSpacerTag> IntraLineSpacerTagAggregator { get; set; }

			public ITagAggregator<IIntraTextSpacerTag> IntraTextSpacerTagAggregator { get; set; }

			/// <summary>
			/// True for any wrapping mode other than None.
			/// </summary>
			public bool IsWordWrapEnabled
			{
				get { return this.TextWrapping != QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLayoutWrapping.None; }
			}

			public HashSet<ITextViewLine> PreviousViewLines { get; set; }

			public QuaneniaSoftware.Text.TextRange RenderableTextRange { get; set; }

			public TextViewScrollState ScrollState { get; set; }

			public int TabSize { get; set; }

			public System.Windows.Forms.Padding TextAreaPadding { get; set; }

			public Size TextAreaSize { get; set; }

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
			public IDisposable TextBatch { get; set; }

			public QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLayoutWrapping TextWrapping { get; set; }

			public ITagAggregator<IUnusedRegionTag> UnusedRegionTagAggregator { get; set; }

			public int WrappedLineIndentAmount { get; set; }
		}
		#endregion
	}
}
