using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Range = QuaneniaSoftware.Text.Utility.Range;

#pragma warning disable 1591

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Manages the formatting and layout of the <see cref="TextView"/>.
	/// </summary>
	internal class FormattingManager {
		private ITextSnapshot currentSnapshot;
		private Size? explicitTextAreaSize;
		private bool isSnapshotChanged;
		private bool isFormattingValid;
		private bool inLayout;
		private TextViewScrollState? oldScrollState;
		private Size? oldTextAreaSize;
		private bool isTextAreaWidthChanged;
		private TextView textView;
		private TextLayoutManager textLayoutManager;
		private LineWidthTracker lineWidthTracker;


		/// <summary>
		/// Initializes a new instance of the <see cref="FormattingManager"/> class.
		/// </summary>
		/// <param name="textView">The associated <see cref="TextView"/>.</param>
		/// <param name="snapshot">The <see cref="ITextSnapshot"/> for the text to format.</param>
		/// <param name="textAreaSize">The explicit text area size, if one should be used.</param>
		/// <exception cref="System.ArgumentNullException">
		///		<paramref name="snapshot"/> is <see langword="null"/>.
		/// </exception>
		public FormattingManager(TextView textView, ITextSnapshot snapshot, Size? textAreaSize = null) {
			if (snapshot == null)
				throw new ArgumentNullException(nameof(snapshot));
			this.textView = textView;
			this.currentSnapshot = snapshot;
			this.explicitTextAreaSize = textAreaSize;

			textLayoutManager = new TextLayoutManager();
			lineWidthTracker = new LineWidthTracker();
		}

		/// <summary>
		/// Applies the classification and unused region formatting to the text formatter.
		/// </summary>
		/// <param name="stateVariables">The layout state.</param>
		/// <param name="textFormatter">The <see cref="CanvasTextFormatter"/> to use.</param>
		private void ApplyClassificationFormatting(StateVariables stateVariables, CanvasTextFormatter textFormatter) {
			IHighlightingStyleRegistry highlightingStyleRegistry = stateVariables.HighlightingStyleRegistry;
			if (highlightingStyleRegistry == null)
				return;

			ITagAggregator<IClassificationTag> classificationTagAggregator = stateVariables.ClassificationTagAggregator;
			if (classificationTagAggregator == null)
				return;

			ITextProvider textProvider = textFormatter.TextProvider;
			IList<TextRange> formattingRanges = textFormatter.GetFormattingRanges();
			if ((formattingRanges == null) || !formattingRanges.Any()) {
				// With no formatting ranges, only the last character is queried, and its tags are
				// enumerated but not used. Any is called just to force the aggregator to
				// enumerate. This runs only when the collapse-translated end equals the snapshot
				// length and is greater than 0, so an empty document is skipped.
				int currentSnapshotEndOffset = textProvider.Translate(textProvider.Length, TextProviderTranslateModes.Collapse);
				if ((currentSnapshotEndOffset > 0) && (currentSnapshot.Length == currentSnapshotEndOffset)) {
					TextSnapshotRange lastCharacterRange = new TextSnapshotRange(currentSnapshot, new TextRange(currentSnapshotEndOffset - 1, currentSnapshotEndOffset));
					classificationTagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(lastCharacterRange), lastCharacterRange).Any();
				}

				return;
			}

			// Spans the first to the last formatting range. It is passed as the context range to
			// every tag query in the loop below.
			TextSnapshotRange range = new TextSnapshotRange(
				currentSnapshot,
				formattingRanges.First().StartOffset,
				formattingRanges.Last().EndOffset
			);

			foreach (TextRange formattingRange in formattingRanges) {
				NormalizedTextSnapshotRangeCollection snapshotRanges = new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange(currentSnapshot, formattingRange));
				List<Range> unusedRanges = null;

				// Dim unused regions
				ITagAggregator<IUnusedRegionTag> unusedRegionTagAggregator = stateVariables.UnusedRegionTagAggregator;
				if (unusedRegionTagAggregator != null) {
					foreach (TagSnapshotRange<IUnusedRegionTag> unusedTagRange in unusedRegionTagAggregator.GetTags(snapshotRanges, range)) {
						Range unusedRange = TranslateRange(textProvider, (TextRange)unusedTagRange.SnapshotRange);
						if (unusedRange.IsZeroLength)
							continue;

						Color foreground = stateVariables.Foreground;
						// Dims by scaling only the alpha channel. For example, A = 255 with an
						// opacity of 0.5 gives A = 127, since the byte cast truncates. The unused
						// ranges are also kept for the re-dim step below.
						foreground = Color.FromArgb((byte)(foreground.A * highlightingStyleRegistry.UnusedRegionForegroundOpacity), foreground.R, foreground.G, foreground.B);
						textFormatter.SetForeground(unusedRange.Min, unusedRange.Length, foreground);

						if (unusedRanges == null)
							unusedRanges = new List<Range>();
						unusedRanges.Add(unusedRange);
					}
				}

				foreach (TagSnapshotRange<IClassificationTag> tagRange in classificationTagAggregator.GetTags(snapshotRanges, range)) {
					IClassificationTag tag = tagRange.Tag;
					if (tag == null)
						continue;

					IClassificationType classificationType = tag.ClassificationType;
					if (classificationType == null)
						continue;

					TextRange intersectRange = TextRange.Intersect(formattingRange, (TextRange)tagRange.SnapshotRange);
					if (intersectRange.IsZeroLength)
						continue;

					IHighlightingStyle highlightingStyle = HighlightingStyleRegistryExtensions.GetHighlightingStyle(highlightingStyleRegistry, tag, classificationType);
					if ((highlightingStyle == null) || highlightingStyle.HasDefaultFormatting)
						continue;

					Range rangeTranslated = TranslateRange(textProvider, intersectRange);
					int startOffset = rangeTranslated.Min;
					int length = rangeTranslated.Length;
					if (length <= 0)
						continue;

					if (highlightingStyle.Foreground.HasValue) {
						textFormatter.SetForeground(startOffset, length, highlightingStyle.Foreground.Value);

						// Keep unused regions dimmed
						if (unusedRanges != null) {
							foreach (Range unusedRange in unusedRanges) {
								if (!rangeTranslated.OverlapsWith(unusedRange))
									continue;

								Range unusedIntersectRange = Range.Intersect(rangeTranslated, unusedRange);
								if (unusedIntersectRange.IsZeroLength)
									continue;

								Color foreground = highlightingStyle.Foreground.Value;
								foreground = Color.FromArgb((byte)(foreground.A * highlightingStyleRegistry.UnusedRegionForegroundOpacity), foreground.R, foreground.G, foreground.B);
								textFormatter.SetForeground(unusedIntersectRange.Min, unusedIntersectRange.Length, foreground);
							}
						}
					}

					bool? bold = highlightingStyle.Bold;
					if (bold.HasValue) {
						FontWeights fontWeight = ((bool)bold ? FontWeights.Bold : FontWeights.Normal);
						textFormatter.SetFontWeight(startOffset, length, fontWeight);
					}

					bool? italic = highlightingStyle.Italic;
					if (italic.HasValue) {
						FontStyles fontStyle = ((bool)italic ? FontStyles.Italic : FontStyles.Normal);
						textFormatter.SetFontStyle(startOffset, length, fontStyle);
					}

					if (highlightingStyle.HasFontChange) {
						if (!String.IsNullOrEmpty(highlightingStyle.FontFamilyName))
							textFormatter.SetFontFamily(startOffset, length, highlightingStyle.FontFamilyName);

						if (highlightingStyle.FontSize > 0f)
							textFormatter.SetFontSize(startOffset, length, highlightingStyle.FontSize);
					}

					if (highlightingStyle.HasBackground || highlightingStyle.HasBorder) {
						double? decorationFontSize;
						// Only comment decorations get the fixed display-item font size. The
						// decoration uses the full tag range, not the range clipped to this
						// formatting range.
						if (classificationType.Key == DefaultHighlightingStyleName.Comment)
							decorationFontSize = DisplayItemClassificationTypeProvider.DisplayItemFontSize;
						else
							decorationFontSize = null;
						textFormatter.AddDecoration((TextRange)tagRange.SnapshotRange, highlightingStyle, decorationFontSize);
					}

					if (highlightingStyle.HasUnderline)
						textFormatter.SetUnderline(startOffset, length, highlightingStyle.UnderlineKind, highlightingStyle.UnderlineColor, highlightingStyle.UnderlineWeight);

					if (highlightingStyle.HasStrikethrough)
						textFormatter.SetStrikethrough(startOffset, length, highlightingStyle.StrikethroughKind, highlightingStyle.StrikethroughColor, highlightingStyle.StrikethroughWeight);
				}
			}
		}

		/// <summary>
		/// Updates the change and visibility state of the visible lines and of the lines that are no longer visible.
		/// </summary>
		/// <param name="stateVariables">The layout state.</param>
		private void UpdateViewLineChanges(StateVariables stateVariables) {
			HashSet<ITextViewLine> outdatedViewLines = stateVariables.OutdatedViewLines;

			foreach (TextViewTextLine viewLine in textView.VisibleViewLines) {
				// A line still present from the previous layout is removed from the outdated set.
				// Whatever remains in that set after this loop is a line that is no longer
				// visible.
				bool wasVisible = outdatedViewLines.Remove(viewLine);
				if (wasVisible)
					viewLine.Change = (viewLine.TranslationY != 0 ? TextViewLineChange.Translated : TextViewLineChange.None);

				Rectangle bounds = viewLine.Bounds;
				viewLine.Visibility = ((bounds.Y >= 0) && (bounds.Bottom <= stateVariables.TextAreaSize.Height) ? TextViewLineVisibility.FullyVisible : TextViewLineVisibility.PartiallyVisible);

				if (!wasVisible)
					viewLine.Change = TextViewLineChange.AddedOrUpdated;
			}

			foreach (TextViewTextLine viewLine in outdatedViewLines) {
				viewLine.Change = TextViewLineChange.Removed;
				viewLine.Visibility = TextViewLineVisibility.Hidden;
			}
		}

		/// <summary>
		/// Moves the lines up when the last line is shown and space remains below it.
		/// </summary>
		/// <param name="viewLines">The <see cref="ObservableCollection{ITextViewLine}"/> that contains the lines.</param>
		/// <param name="stateVariables">The layout state.</param>
		/// <returns>Whether the lines were moved to remove space below the last line.</returns>
		private static bool FillBelowScrollLocation(ObservableCollection<ITextViewLine> viewLines, StateVariables stateVariables) {
			bool moved = false;
			if (viewLines.Count == 0)
				return moved;

			// Get the bottom line, check if it's already the end of the text
			ITextViewLine bottomLine = viewLines[viewLines.Count - 1];
			if (!bottomLine.IsLastLine)
				return moved;

			// Determine the max allowable scroll position
			TextViewScrollState scrollState = stateVariables.ScrollState;
			// When the view cannot scroll past the end, a negative delta means space is left under
			// the last line. Offsetting by -delta shifts every line down by that amount. For
			// example, a bottom at 400 in a 500-high area gives a delta of -100, so every line
			// moves down 100.
			if (!scrollState.CanScrollPastDocumentEnd) {
				int delta = bottomLine.Bounds.Bottom - stateVariables.TextAreaSize.Height;
				if (delta < 0) {
					foreach (TextViewTextLine viewLine in viewLines)
						viewLine.OffsetY(viewLine.AdditionalTranslateY - delta, true);
				}
				moved = (delta < 0);
			}

			// Ensure the last line doesn't end up above the text area
			int newTranslateY = bottomLine.Bounds.Y + bottomLine.BottomMargin;
			if (newTranslateY < 0) {
				foreach (TextViewTextLine viewLine in viewLines)
					viewLine.OffsetY(viewLine.AdditionalTranslateY - newTranslateY, true);
			}

			return moved;
		}

		/// <summary>
		/// Moves the lines up when the first line is shown below the top padding.
		/// </summary>
		/// <param name="viewLines">The <see cref="ObservableCollection{ITextViewLine}"/> that contains the lines.</param>
		/// <param name="stateVariables">The layout state.</param>
		private static void FillAboveScrollLocation(ObservableCollection<ITextViewLine> viewLines, StateVariables stateVariables) {
			if (viewLines.Count == 0)
				return;

			// Get the top line, check if it's already the beginning
			ITextViewLine topLine = viewLines[0];
			if (!topLine.IsFirstLine)
				return;

			// Ensure we don't end up with a blank band
			int delta = topLine.Bounds.Y - stateVariables.TextAreaPadding.Top;
			if (delta > 0) {
				foreach (TextViewTextLine viewLine in viewLines)
					viewLine.OffsetY(viewLine.AdditionalTranslateY - delta, true);
			}
		}

		/// <summary>
		/// Updates the scroll state of the text view to match the new lines.
		/// </summary>
		/// <param name="viewLines">The lines shown.</param>
		/// <param name="stateVariables">The layout state.</param>
		/// <returns>Whether the scroll state was changed.</returns>
		private bool UpdateScrollState(ObservableCollection<ITextViewLine> viewLines, StateVariables stateVariables) {
			TextViewScrollState scrollState = stateVariables.ScrollState;
			int viewLineCount = viewLines.Count;
			if (viewLineCount > 0) {
				// The anchor is the first line whose top is at or below 0. If every line starts
				// above the area, the first line is used. Storing its negated Y, shifted by the top
				// padding, as the offset lets ProcessScrollAnchor rebuild the same position.
				ITextViewLine anchorLine = viewLines.FirstOrDefault(vl => vl.Bounds.Y >= 0) ?? viewLines[0];
				scrollState.VerticalAnchorTextPosition = anchorLine.StartPosition;
				scrollState.VerticalAnchorPlacement = TextViewVerticalAnchorPlacement.Top;
				scrollState.VerticalAmountOffset = stateVariables.TextAreaPadding.Top - anchorLine.Bounds.Y;
			}

			// Horizontal scrolling is reset when there are no lines or word wrap is on. The else
			// branch applies only when the width changed, and it only ever reduces the amount,
			// never below 0.
			if ((scrollState.HorizontalAmount != 0) && ((viewLineCount == 0) || (textView.WordWrapMode != WordWrapMode.None))) {
				scrollState.HorizontalAmount = 0;
			}
			else if (isTextAreaWidthChanged) {
				int adjustment = GetHorizontalScrollAdjustment(stateVariables.TextAreaSize.Width);
				if (adjustment < 0)
					scrollState.HorizontalAmount = Math.Max(0, scrollState.HorizontalAmount + adjustment);
			}

			bool changed = textView.TrySetScrollState(scrollState);
			// The flag is cleared whether or not the scroll state changed, so a width change is
			// applied only once.
			isTextAreaWidthChanged = false;
			return changed;
		}

		/// <summary>
		/// Creates a text formatter for the given range and runs it.
		/// </summary>
		/// <param name="stateVariables">The layout state.</param>
		/// <param name="range">The range to format.</param>
		/// <returns>The <see cref="CanvasTextFormatter"/> that was run.</returns>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		private CanvasTextFormatter GetTextFormatterLayout(StateVariables stateVariables, TextSnapshotRange range) {
			ICollapsedRegionManager collapsedRegionManager = textView.CollapsedRegionManager;
			NormalizedTextSnapshotRangeCollection collapsedRanges = (collapsedRegionManager != null ? collapsedRegionManager.GetCollapsedRanges(range) : null);

			NormalizedTextSnapshotRangeCollection expandedRanges = (collapsedRanges != null ? collapsedRanges.GetInverse(range) : new NormalizedTextSnapshotRangeCollection(range));
			List<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags = GetIntraLineSpacerTags(stateVariables, range, expandedRanges);
			List<TagSnapshotRange<IIntraTextSpacerTag>> intraTextSpacerTags = GetIntraTextSpacerTags(stateVariables, range, collapsedRanges, expandedRanges);

			TextProvider textProvider = new TextProvider(range, collapsedRanges, expandedRanges, stateVariables.CanvasControl, intraTextSpacerTags);
			// The width is kept at least 1, so a tiny or zero-sized area still gives the layout a
			// positive maximum width.
			float maximumWidth = Math.Max(1, stateVariables.TextAreaSize.Width - stateVariables.TextAreaPadding.Left - 1);
			CanvasTextFormatter textFormatter = new CanvasTextFormatter(textProvider, stateVariables.CanvasControl.CreateTextLayout(textProvider, maximumWidth, stateVariables.FontFamilyName, stateVariables.FontSize, stateVariables.Foreground, stateVariables.FontWeight, stateVariables.FontStyle, null), intraLineSpacerTags);
			textFormatter.TabSize = stateVariables.TabSize;
			textFormatter.TextWrapping = stateVariables.TextWrapping;
			textFormatter.WrappedLineIndentAmount = stateVariables.WrappedLineIndentAmount;

			if (!range.IsZeroLength)
				ApplyClassificationFormatting(stateVariables, textFormatter);

			// Run the formatter
			textFormatter.RunTextFormatter(stateVariables.TextBatch);

			return textFormatter;
		}

		/// <summary>
		/// Initializes a <see cref="StateVariables"/> to store layout variable state.
		/// </summary>
		private StateVariables InitializeStateVariables() {
			// Initialize a state variable data object
			SyntaxEditor syntaxEditor = textView.SyntaxEditor;
			StateVariables stateVariables = new StateVariables();
			stateVariables.ArePartiallyVisibleViewLinesAllowed = textView.ArePartiallyVisibleViewLinesAllowed;
			stateVariables.CanvasControl = textView.CanvasControl;
			stateVariables.ClassificationTagAggregator = textView.ClassificationTagAggregator;
			stateVariables.FontFamilyName = textView.DefaultFontFamilyName;
			stateVariables.FontSize = textView.DefaultFontSize;
			stateVariables.FontStyle = textView.DefaultFontStyle;
			stateVariables.FontWeight = textView.DefaultFontWeight;
			stateVariables.Foreground = textView.DefaultForegroundColor;
			stateVariables.HighlightingStyleRegistry = textView.HighlightingStyleRegistry;
			stateVariables.IntraLineSpacerTagAggregator = textView.IntraLineSpacerTagAggregator;
			stateVariables.IntraTextSpacerTagAggregator = textView.IntraTextSpacerTagAggregator;

			IEnumerable<ITextViewLine> previousViewLines;
			// With an explicit size, the layout is separate from the visible lines, so no existing
			// lines are treated as outdated.
			if (explicitTextAreaSize.HasValue)
				previousViewLines = new ITextViewLine[0];
			else
				previousViewLines = textView.VisibleViewLines;
			stateVariables.OutdatedViewLines = new HashSet<ITextViewLine>(previousViewLines);

			stateVariables.RenderableTextRange = textView.RenderableTextRange;
			stateVariables.ScrollState = textView.ScrollState;
			stateVariables.TabSize = ((ITextDocument)syntaxEditor.Document).TabSize;
			stateVariables.TextAreaPadding = textView.TextAreaPadding;

			stateVariables.TextAreaSize = (explicitTextAreaSize ?? textView.TextAreaSize);

			stateVariables.TextWrapping = (textView.WordWrapMode == WordWrapMode.Word ? TextLayoutWrapping.WordWrap : (textView.WordWrapMode == WordWrapMode.Character ? TextLayoutWrapping.CharacterWrap : TextLayoutWrapping.None));
			stateVariables.UnusedRegionTagAggregator = textView.UnusedRegionTagAggregator;
			stateVariables.WrappedLineIndentAmount = textView.WrappedLineIndentAmount;

			return stateVariables;
		}

		/// <summary>
		/// Translates a snapshot range into a text provider range.
		/// </summary>
		/// <param name="textProvider">The text provider.</param>
		/// <param name="range">The snapshot range.</param>
		/// <returns>The translated range.</returns>
		private static Range TranslateRange(ITextProvider textProvider, TextRange range) {
			// Both ends use Expand mode, so collapsed text is mapped into provider offsets.
			return new Range(textProvider.Translate(range.StartOffset, TextProviderTranslateModes.Expand), textProvider.Translate(range.EndOffset, TextProviderTranslateModes.Expand));
		}

		/// <summary>
		/// Returns the amount by which the horizontal scroll amount should be reduced for the given text area width.
		/// </summary>
		/// <param name="textAreaWidth">The text area width.</param>
		/// <returns>A negative adjustment, or <c>0</c> if none is needed.</returns>
		private int GetHorizontalScrollAdjustment(int textAreaWidth) {
			if (textView == null)
				return 0;

			TextViewScrollState scrollState = textView.ScrollState;
			if (scrollState.HorizontalAmount <= 0)
				return 0;

			int remainingWidth = textView.VisibleViewLines.MaxWidth - scrollState.HorizontalAmount;
			// The reduction brings the remaining content width down to 85% of the area width, and
			// it is never larger than the current amount. For example, MaxWidth 1000, amount 400
			// and width 800 give 600 - 680 = -80. A result of 0 or more means no change.
			int adjustment = Math.Max(-scrollState.HorizontalAmount, remainingWidth - (int)(0.85 * textAreaWidth));
			if (adjustment >= 0)
				return 0;

			return adjustment;
		}

		/// <summary>
		/// Returns the intra-line spacer tags that apply to the given range.
		/// </summary>
		private List<TagSnapshotRange<IIntraLineSpacerTag>> GetIntraLineSpacerTags(StateVariables stateVariables, TextSnapshotRange range, NormalizedTextSnapshotRangeCollection expandedRanges) {
			List<TagSnapshotRange<IIntraLineSpacerTag>> tagRanges = null;
			ITagAggregator<IIntraLineSpacerTag> tagAggregator = stateVariables.IntraLineSpacerTagAggregator;
			if (tagAggregator != null) {
				IEnumerable<TagSnapshotRange<IIntraLineSpacerTag>> tags = tagAggregator.GetTags(expandedRanges, textView);
				if (tags != null) {
					foreach (TagSnapshotRange<IIntraLineSpacerTag> tagRange in tags) {
						// Spacers with no top or bottom margin add no height, so they are skipped.
						if ((tagRange.Tag == null) || ((tagRange.Tag.TopMargin <= 0) && (tagRange.Tag.BottomMargin <= 0)))
							continue;

						if (!range.IntersectsWith(tagRange.SnapshotRange.StartOffset))
							continue;

						// A tag starting exactly at the range end belongs to the next line, except
						// when the range has zero length.
						if (!range.IsZeroLength && (tagRange.SnapshotRange.StartOffset >= range.EndOffset))
							continue;

						if (tagRanges == null)
							tagRanges = new List<TagSnapshotRange<IIntraLineSpacerTag>>();
						if (!tagRanges.Contains(tagRange))
							tagRanges.Add(tagRange);
					}
				}
			}
			return tagRanges;
		}

		/// <summary>
		/// Returns the intra-text spacer tags that apply to the given range and its collapsed ranges.
		/// </summary>
		private List<TagSnapshotRange<IIntraTextSpacerTag>> GetIntraTextSpacerTags(StateVariables stateVariables, TextSnapshotRange range, NormalizedTextSnapshotRangeCollection collapsedRanges, NormalizedTextSnapshotRangeCollection expandedRanges) {
			List<TagSnapshotRange<IIntraTextSpacerTag>> tagRanges = null;
			ITagAggregator<IIntraTextSpacerTag> tagAggregator = stateVariables.IntraTextSpacerTagAggregator;
			if (tagAggregator != null) {
				IEnumerable<TagSnapshotRange<IIntraTextSpacerTag>> tags = tagAggregator.GetTags(expandedRanges, textView);
				if (tags != null) {
					foreach (TagSnapshotRange<IIntraTextSpacerTag> tagRange in tags) {
						if (tagRange.Tag == null)
							continue;

						bool isSpacerBefore = tagRange.Tag.IsSpacerBefore;
						if (!range.IntersectsWith(isSpacerBefore ? tagRange.SnapshotRange.StartOffset : tagRange.SnapshotRange.EndOffset))
							continue;

						if (!range.IsZeroLength) {
							bool isInRange = (isSpacerBefore
								? tagRange.SnapshotRange.StartOffset < range.EndOffset
								: tagRange.SnapshotRange.EndOffset < range.EndOffset + (range.EndOffset == range.Snapshot.Length ? 1 : 0));
							if (!isInRange)
								continue;
						}

						if (tagRanges == null)
							tagRanges = new List<TagSnapshotRange<IIntraTextSpacerTag>>();
						if (!tagRanges.Contains(tagRange))
							tagRanges.Add(tagRange);
					}
				}

				// Collapsed ranges are not part of expandedRanges, so they are queried one
				// character at a time. Only a tag that matches the whole collapsed range is added,
				// with no duplicate check.
				if (collapsedRanges != null) {
					foreach (TextSnapshotRange collapsedRange in collapsedRanges) {
						tags = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange(collapsedRange.Snapshot, collapsedRange.StartOffset, collapsedRange.StartOffset + 1)), textView);
						if (tags == null)
							continue;

						foreach (TagSnapshotRange<IIntraTextSpacerTag> tagRange in tags) {
							if ((tagRange.Tag != null) && (tagRange.SnapshotRange == collapsedRange)) {
								if (tagRanges == null)
									tagRanges = new List<TagSnapshotRange<IIntraTextSpacerTag>>();
								tagRanges.Add(tagRange);
								break;
							}
						}
					}
				}
			}
			return tagRanges;
		}

		/// <summary>
		/// Computes and returns the <see cref="TextSnapshotRange"/> required to measure the given line for.
		/// </summary>
		/// <param name="offset">The offset at which to measure text.</param>
		/// <param name="position">The position of the offset, if known.</param>
		/// <returns>The expanded line range.</returns>
		private TextSnapshotRange GetExpandedLineRange(int offset, TextPosition? position) {
			if (position == null)
				position = currentSnapshot.OffsetToPosition(offset);

			// Clamps the line index into the valid range, so a position past the end maps to the
			// last line.
			int lineIndex = Math.Max(0, Math.Min(((ICollection)currentSnapshot.Lines).Count - 1, position.Value.Line));
			// Determine the beginning of the text range needed for formatting
			ITextSnapshotLineCollection lines = currentSnapshot.Lines;
			int lineCount = ((ICollection)lines).Count;
			ITextSnapshotLine textLine = lines[lineIndex];
			int rangeStart = textLine.StartOffset;
			int rangeEnd = textLine.EndOffset;
			int rangeEndPlusTerminator = textLine.EndOffsetIncludingLineTerminator;

			// Take collapsed regions into account
			ICollapsedRegionManager collapsedRegionManager = textView.CollapsedRegionManager;
			if (collapsedRegionManager != null) {

				// Check beginning of line
				int index = lineIndex;
				// Walks the start back while a collapsed region crosses into the line from above.
				// That way a line shown after a collapsed block is formatted together with the
				// lines the block starts on.
				while (index > 0) {
					TextSnapshotRange previousCollapsedRange = collapsedRegionManager.GetCollapsedRange(new TextSnapshotOffset(currentSnapshot, rangeStart - 1));
					if (!previousCollapsedRange.IsDeleted && (previousCollapsedRange.StartOffset < rangeStart))
						rangeStart = lines[--index].StartOffset;
					else
						break;
				}

				// Check end of line
				while (lineIndex < lineCount) {
					TextSnapshotRange nextCollapsedRange = collapsedRegionManager.GetCollapsedRange(new TextSnapshotOffset(currentSnapshot, rangeEnd));
					if (!nextCollapsedRange.IsDeleted && (nextCollapsedRange.EndOffset > rangeEnd)) {
						// Re-intersect with end of line
						ITextSnapshotLine line = lines[lineIndex++];
						rangeEnd = line.EndOffset;
						rangeEndPlusTerminator = line.EndOffsetIncludingLineTerminator;
					}
					else
						break;
				}
			}

			return new TextSnapshotRange(currentSnapshot, rangeStart, rangeEndPlusTerminator);
		}

		/// <summary>
		/// Returns the <see cref="TextViewTextLine"/> that contains an offset, measuring it if needed.
		/// </summary>
		/// <param name="stateVariables">The layout state.</param>
		/// <param name="offset">The offset at which to measure text.</param>
		/// <param name="backwards">Whether the offset is inclusive to the line before or the line after it.</param>
		/// <param name="position">The position of the offset, if known.</param>
		/// <param name="translateY">The vertical location at which to anchor the line.</param>
		/// <param name="verticalAnchorPlacement">The anchor placement, if the line should be positioned.</param>
		/// <returns>The <see cref="TextViewTextLine"/> for <paramref name="offset"/>.</returns>
		private TextViewTextLine MeasureOffset(StateVariables stateVariables, int offset, bool backwards, TextPosition? position, int translateY, TextViewVerticalAnchorPlacement? verticalAnchorPlacement) {
			// Look for an existing line
			TextViewTextLine textViewLine;
			// Reuses a cached line when one exists. Otherwise the whole expanded line range is
			// formatted, and every generated line goes into the cache, though only the line
			// holding the offset is returned.
			if (!textLayoutManager.TryGetLine(offset, backwards, out textViewLine)) {
				TextSnapshotRange range = GetExpandedLineRange(offset, position);
				CanvasTextFormatter textFormatter = GetTextFormatterLayout(stateVariables, range);

				// Can't find an existing line, so generate one
				int offsetTranslated = textFormatter.TextProvider.Translate(offset, TextProviderTranslateModes.Expand);

				// Look through the lines being generated
				foreach (TextViewTextLine candidateTextLine in textLayoutManager.GenerateLines(textView, range, textFormatter)) {
					candidateTextLine.SetHorizontalBounds(stateVariables.TextAreaPadding.Left, stateVariables.TextAreaPadding.Right);

					// Check if the line is greater than where we're trying to look
					if (textViewLine == null) {
						ITextViewLineCharacterBounds characterBounds = candidateTextLine.CharacterBounds;
						int lineStartOffset = characterBounds.StartCharacterIndex;
						int lineCharCount = characterBounds.CharacterCount;
						// An offset at a line's end matches that line when the line has a hard
						// break or is the last line, or when searching forward. Otherwise the
						// offset falls to the next wrapped line.
						if ((offsetTranslated >= lineStartOffset) && 
							((offsetTranslated < (lineStartOffset + lineCharCount)) || 
							candidateTextLine.HasHardLineBreak || 
							(candidateTextLine.IsLastLine) || (!backwards && (offsetTranslated <= (lineStartOffset + lineCharCount)))))
							textViewLine = candidateTextLine;
					}
				}
			}

			// The placement turns translateY into the line's top edge. For example, Bottom with a
			// Y of 300 and a height of 20 puts the top at 280.
			if ((textViewLine != null) && verticalAnchorPlacement.HasValue) {
				switch (verticalAnchorPlacement.Value) {
					case TextViewVerticalAnchorPlacement.Bottom:
						textViewLine.OffsetY(translateY - textViewLine.Size.Height, false);
						break;

					case TextViewVerticalAnchorPlacement.Center:
						textViewLine.OffsetY(translateY - textViewLine.Size.Height / 2, false);
						break;

					case TextViewVerticalAnchorPlacement.TextBottom:
						textViewLine.OffsetY(translateY - textViewLine.TopMargin - textViewLine.TextSize.Height, false);
						break;

					case TextViewVerticalAnchorPlacement.TextCenter:
						textViewLine.OffsetY(translateY - textViewLine.TopMargin - textViewLine.TextSize.Height / 2, false);
						break;

					case TextViewVerticalAnchorPlacement.TextTop:
						textViewLine.OffsetY(translateY - textViewLine.TopMargin, false);
						break;

					default:
						textViewLine.OffsetY(translateY, false);
						break;
				}
			}

			return textViewLine;
		}

		/// <summary>
		/// Adds the lines above the scroll location.
		/// </summary>
		/// <param name="viewLines">The lines shown.</param>
		/// <param name="stateVariables">The layout state.</param>
		private void ProcessAboveScrollLocation(ObservableCollection<ITextViewLine> viewLines, StateVariables stateVariables) {
			// Ensure at least one line exists
			ITextViewLine topLine = viewLines.FirstOrDefault();
			if (topLine == null)
				return;

			int translateY = topLine.Bounds.Y;
			// Measures the character before the top line and places its bottom at the current top.
			// This repeats until the top is above 0 or the first line is reached.
			while ((translateY >= 0) && !topLine.IsFirstLine) {
				topLine = MeasureOffset(stateVariables, topLine.StartOffset - 1, true, null, translateY, TextViewVerticalAnchorPlacement.Bottom);
				if (topLine == null)
					return;

				translateY = topLine.Bounds.Y;
				viewLines.Insert(0, topLine);
			}
		}

		/// <summary>
		/// Adds the lines below the scroll location.
		/// </summary>
		/// <param name="viewLines">The lines shown.</param>
		/// <param name="stateVariables">The layout state.</param>
		private void ProcessBelowScrollLocation(ObservableCollection<ITextViewLine> viewLines, StateVariables stateVariables) {
			// Ensure at least one line exists
			ITextViewLine bottomLine = viewLines.LastOrDefault();
			if (bottomLine == null)
				return;

			int bottomY = bottomLine.Bounds.Bottom;
			Size textAreaSize = stateVariables.TextAreaSize;
			TextRange renderableRange = stateVariables.RenderableTextRange;
			while (((bottomY <= textAreaSize.Height) && !bottomLine.IsLastLine)) {
				// Stops at the end of the renderable range, unless that range is deleted.
				if (!renderableRange.IsDeleted && (bottomLine.EndOffsetIncludingLineTerminator >= renderableRange.EndOffset))
					return;

				bottomLine = MeasureOffset(stateVariables, bottomLine.EndOffsetIncludingLineTerminator, true, null, bottomY, TextViewVerticalAnchorPlacement.Top);
				if (bottomLine == null)
					return;

				bottomY = bottomLine.Bounds.Bottom;
				viewLines.Add(bottomLine);
			}
		}

		/// <summary>
		/// Measures the line at the scroll anchor and adds it to the lines.
		/// </summary>
		/// <param name="viewLines">The lines shown.</param>
		/// <param name="stateVariables">The layout state.</param>
		private void ProcessScrollAnchor(ObservableCollection<ITextViewLine> viewLines, StateVariables stateVariables) {
			ITextSnapshot snapshot = currentSnapshot;
			TextViewScrollState scrollState = stateVariables.ScrollState;
			// VerticalAmountOffset is measured from the anchor point, so it is negated and then
			// shifted by the padding or area height for the placement.
			int translateY = -scrollState.VerticalAmountOffset;
			switch (scrollState.VerticalAnchorPlacement) {
				case TextViewVerticalAnchorPlacement.Top:
				case TextViewVerticalAnchorPlacement.TextTop:
					translateY += stateVariables.TextAreaPadding.Top;
					break;

				case TextViewVerticalAnchorPlacement.Center:
				case TextViewVerticalAnchorPlacement.TextCenter:
					translateY += stateVariables.TextAreaSize.Height / 2;
					break;

				case TextViewVerticalAnchorPlacement.Bottom:
				case TextViewVerticalAnchorPlacement.TextBottom:
					translateY += stateVariables.TextAreaSize.Height - stateVariables.TextAreaPadding.Bottom;
					break;
			}

			int lastLineIndex = ((ICollection)snapshot.Lines).Count - 1;
			TextPosition endPosition = new TextPosition(lastLineIndex, snapshot.Lines[lastLineIndex].Length, false);
			// Clamps the anchor to the document end, so a stale scroll state after text is removed
			// still finds a line.
			TextPosition textPosition = TextPosition.First(scrollState.VerticalAnchorTextPosition, endPosition);	// Ensure position is not past end of document
			int textOffset = snapshot.PositionToOffset(textPosition);

			TextViewTextLine textViewLine = MeasureOffset(stateVariables, textOffset, textPosition.HasFarAffinity, textPosition, translateY, scrollState.VerticalAnchorPlacement);
			if (textViewLine != null)
				viewLines.Add(textViewLine);
		}

		/// <summary>
		/// Updates the text view bounds for each included line.
		/// </summary>
		/// <returns>The lines that are no longer visible.</returns>
		private HashSet<ITextViewLine> UpdateFormatting() {
			if (textView == null)
				return null;

			// Make sure the current snapshot is used
			HandleContentChanged(null);

			StateVariables stateVariables = InitializeStateVariables();
			ObservableCollection<ITextViewLine> viewLines = new ObservableCollection<ITextViewLine>();
			if (stateVariables.CanvasControl != null) {
				using (IDisposable textBatch = stateVariables.CanvasControl.CreateTextBatch()) {
					stateVariables.TextBatch = textBatch;
					// The order of these steps matters. The anchor line is measured first and
					// lines are added upward until the top edge is reached. The band above the
					// first line is closed, and then lines are added downward. The downward pass
					// needs the upward pass done, because it extends from the last line in the
					// collection.
					ProcessScrollAnchor(viewLines, stateVariables);
					ProcessAboveScrollLocation(viewLines, stateVariables);
					FillAboveScrollLocation(viewLines, stateVariables);
					ProcessBelowScrollLocation(viewLines, stateVariables);

					// Repeat above processing if lines were moved down to fill space after the last line
					if (FillBelowScrollLocation(viewLines, stateVariables)) {
						ProcessAboveScrollLocation(viewLines, stateVariables);
						FillAboveScrollLocation(viewLines, stateVariables);
					}
				}

				// Remove lines
				RemoveOffScreenViewLines(viewLines, stateVariables);

				textView.VisibleViewLines = new ViewLineCollection(viewLines, stateVariables.TextAreaSize, textView.DefaultLineHeight);

				RemoveOffScreenViewLines(viewLines, stateVariables);

				bool scrollStateChanged = UpdateScrollState(viewLines, stateVariables);

				if (!stateVariables.IsWordWrapEnabled)
					lineWidthTracker.Update(viewLines);

				UpdateViewLineChanges(stateVariables);
				// Marked valid only after the scroll state and line changes are updated. If the
				// canvas control is null, the flag stays false and the next HandleLayoutCleared
				// tries again.
				isFormattingValid = true;

				if (scrollStateChanged)
					textView.HostControl?.InvalidateArrange();

				stateVariables.CanvasControl.InvalidateRender();
			}

			return stateVariables.OutdatedViewLines;
		}

		/// <summary>
		/// Removes the lines that are outside of the text area.
		/// </summary>
		/// <param name="viewLines">The lines shown.</param>
		/// <param name="stateVariables">The layout state.</param>
		private static void RemoveOffScreenViewLines(ObservableCollection<ITextViewLine> viewLines, StateVariables stateVariables) {
			Size textAreaSize = stateVariables.TextAreaSize;
			for (int index = viewLines.Count - 1; index >= 0; index--) {
				Rectangle bounds = viewLines[index].Bounds;
				if ((bounds.Bottom <= 0) || (bounds.Top > textAreaSize.Height) || (!stateVariables.ArePartiallyVisibleViewLinesAllowed && (index > 0) && (bounds.Bottom > textAreaSize.Height)))
					viewLines.RemoveAt(index);
			}
		}

		/// <summary>
		/// Gets the current <see cref="ITextSnapshot"/> for the formatting manager.
		/// </summary>
		/// <value>The current snapshot.</value>
		public ITextSnapshot CurrentSnapshot {
			get {
				return currentSnapshot;
			}
		}

		/// <summary>
		/// Returns the line at the specified offset.
		/// </summary>
		/// <param name="textOffset">The offset at which to get the line.</param>
		/// <param name="backwards">
		///		Indicates whether if the position falls on a line edge, it should be returned on the current line instead of the wrapped line.
		/// </param>
		/// <returns>The <see cref="ITextViewLine"/> at the specified position.</returns>
		public ITextViewLine GetLineAtOffset(int textOffset, bool backwards) {
			StateVariables stateVariables = InitializeStateVariables();
			// Measures without positioning the line, because the placement is null.
			return MeasureOffset(stateVariables, textOffset, backwards, null, 0, null);
		}

		/// <summary>
		/// Resets the state of the manager so that a fresh text view layout is applied.
		/// </summary>
		public void ResetState() {
			textLayoutManager.Reset();
			lineWidthTracker.Reset();
			isFormattingValid = false;
		}
		
		/// <summary>
		/// Invalidates the formatting so that a new layout is applied.
		/// </summary>
		public void InvalidateFormatting() {
			isFormattingValid = false;
		}

		/// <summary>
		/// Invalidates formatting when the text area size changes.
		/// </summary>
		/// <param name="oldTextAreaSize">The old size.</param>
		/// <param name="newTextAreaSize">The new size.</param>
		public void InvalidateFormattingForTextAreaSize(Size oldTextAreaSize, Size newTextAreaSize) {
			if (textView == null)
				return;

			bool widthChanged = (oldTextAreaSize.Width != newTextAreaSize.Width);
			bool heightChanged = (oldTextAreaSize.Height != newTextAreaSize.Height);
			bool wordWrapEnabled = (textView.WordWrapMode != WordWrapMode.None);
			// A height change always invalidates. A width change invalidates only under word wrap,
			// because line breaks depend on the width. Without word wrap, a width change alone
			// keeps the layout valid.
			isFormattingValid &= !heightChanged && !(widthChanged & wordWrapEnabled);

			if (!widthChanged)
				return;

			isTextAreaWidthChanged = true;

			// When the layout is still valid and no horizontal scroll correction is needed,
			// refreshing the scroll bars is enough. If a negative adjustment is needed, a full
			// layout is forced, so UpdateScrollState can apply it.
			if (isFormattingValid) {
				if (GetHorizontalScrollAdjustment(newTextAreaSize.Width) >= 0) {
					textView.UpdateScrollBars();
					return;
				}

				isFormattingValid = false;
				return;
			}

			// Under word wrap, every cached line was broken at the old width, so none can be
			// reused.
			if (wordWrapEnabled)
				ResetState();
		}

		/// <summary>
		/// Invalidates the formatting for a <paramref name="textSnapshotRange"/> prior to a layout cycle. 
		/// </summary>
		/// <param name="textSnapshotRange">The range to invalidate.</param>
		public void InvalidateFormattingForTextChange(TextSnapshotRange textSnapshotRange) {
			// A deleted range, or one from another document, cannot be mapped onto the cached
			// lines, so the whole cache is reset instead.
			if (textSnapshotRange.IsDeleted || (textSnapshotRange.Snapshot.Document != CurrentSnapshot.Document)) {
				ResetState();
				return;
			}

			// Otherwise only invalidate the formatting for this range since all other areas have not been affected
			textLayoutManager.InvalidateRange((TextRange)textSnapshotRange);
			isFormattingValid = false;
		}

		/// <summary>
		/// Performs a layout of the text area if the formatting is not valid and raises the layout event.
		/// </summary>
		/// <returns>Whether a layout was performed.</returns>
		public bool HandleLayoutCleared() {
			if (isFormattingValid || inLayout || (textView == null))
				return false;

			try {
				inLayout = true;

				HashSet<ITextViewLine> outdatedLines = null;
				TextViewCanvasControl canvasControl = textView.CanvasControl;
				if (canvasControl != null)
					outdatedLines = canvasControl.ExecuteFunc<HashSet<ITextViewLine>>(UpdateFormatting);

				if (textView.HostControl != null)
					textView.HostControl.PrepareTextAreaLayout();

				TextViewTextAreaLayoutEventArgs eventArgs = new TextViewTextAreaLayoutEventArgs(textView, outdatedLines, isSnapshotChanged, oldTextAreaSize, oldScrollState);
				textView.OnTextAreaLayout(eventArgs);

				isSnapshotChanged = false;
				this.oldTextAreaSize = textView.TextAreaSize;
				this.oldScrollState = textView.ScrollState;

				// Rebasing on the visible lines lets the next layout reuse these lines through
				// TryGetLine instead of measuring them again.
				textLayoutManager.RebaseLines(textView.VisibleViewLines);

				return true;
			}
			finally {
				inLayout = false;
			}
		}

		/// <summary>
		/// Alerts the manager that the content has changed.
		/// </summary>
		/// <param name="textChange">The optional <see cref="ITextChange"/> associated with the content change.</param>
		public void HandleContentChanged(ITextChange textChange = null) {
			if (textView == null)
				return;

			ITextSnapshot oldSnapshot = currentSnapshot;
			currentSnapshot = ((ITextDocument)textView.SyntaxEditor.Document).CurrentSnapshot;
			if (oldSnapshot == currentSnapshot)
				return;

			isSnapshotChanged = true;

			// If the change records a text replacement operation, all cached lines are dropped.
			// Otherwise the cached lines and widths are carried across to the new snapshot.
			if ((textChange != null) && (textChange.LastTextReplacementOperationIndex != -1)) {
				ResetState();
				return;
			}

			textLayoutManager.UpdateSnapshot(oldSnapshot, currentSnapshot);
			lineWidthTracker.UpdateSnapshot(oldSnapshot, currentSnapshot);
			isFormattingValid = false;
		}

		/// <summary>
		/// Gets the tracker of the line widths.
		/// </summary>
		/// <value>The <see cref="QuaneniaSoftware.Internal.LineWidthTracker"/>.</value>
		public LineWidthTracker LineWidthTracker {
			get {
				return lineWidthTracker;
			}
		}

		/// <summary>
		/// Stores the state used during a layout.
		/// </summary>
		private class StateVariables {
			public bool ArePartiallyVisibleViewLinesAllowed { get; set; }
			public CanvasControl CanvasControl { get; set; }
			public ITagAggregator<IClassificationTag> ClassificationTagAggregator { get; set; }
			public string FontFamilyName { get; set; }
			public float FontSize { get; set; }
			public FontStyles FontStyle { get; set; }
			public FontWeights FontWeight { get; set; }
			public Color Foreground { get; set; }
			public IHighlightingStyleRegistry HighlightingStyleRegistry { get; set; }
			public ITagAggregator<IIntraLineSpacerTag> IntraLineSpacerTagAggregator { get; set; }
			public ITagAggregator<IIntraTextSpacerTag> IntraTextSpacerTagAggregator { get; set; }

			public bool IsWordWrapEnabled {
				get {
					return (TextWrapping != TextLayoutWrapping.None);
				}
			}

			public HashSet<ITextViewLine> OutdatedViewLines { get; set; }
			public TextRange RenderableTextRange { get; set; }
			public TextViewScrollState ScrollState { get; set; }
			public int TabSize { get; set; }
			public Padding TextAreaPadding { get; set; }
			public Size TextAreaSize { get; set; }

			[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
			public IDisposable TextBatch { get; set; }

			public TextLayoutWrapping TextWrapping { get; set; }
			public ITagAggregator<IUnusedRegionTag> UnusedRegionTagAggregator { get; set; }
			public int WrappedLineIndentAmount { get; set; }
		}
	}
}
