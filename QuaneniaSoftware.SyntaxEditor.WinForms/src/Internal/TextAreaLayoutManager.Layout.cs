/*
 * Builds a formatted text layout for one snapshot range, usually a line expanded over collapsed
 * regions, and applies syntax highlighting to it. GetTextFormatter takes the collapsed ranges,
 * inverts them into the visible ranges, and gathers the intra-line and intra-text spacer tags that
 * touch the range. It wraps everything in a VirtualTextSource that hides collapsed text, and asks
 * the canvas for a text layout. UpdateTextFormatter then maps classification and unused-region
 * tags from snapshot offsets to buffer offsets and sets colours, fonts and decorations. Finally
 * the formatter is run inside the text batch held by the layout context.
 */
#define CODE_ANALYSIS
namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using Range = QuaneniaSoftware.Text.Utility.Range;

/// <content>
/// Provides layout logic for a <see cref="TextArea"/>.
/// </content>
internal partial class TextAreaLayoutManager {
	#region Layout

	/// <summary>
	/// Produces a formatter that has already been run; the formatter is returned to the caller and
	/// is not disposed here. With no collapsed-region manager, the whole range counts as visible.
	/// </summary>
	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    private VisibleTextFormatter GetTextFormatter(LayoutContext layoutContext, TextSnapshotRange textSnapshotRange) {

		// Create the collapsed regions
		NormalizedTextSnapshotRangeCollection collapsedRanges = (textView.CollapsedRegionManager != null ? textView.CollapsedRegionManager.GetCollapsedRanges(textSnapshotRange) : null);

		// Create the visibility organizer
		NormalizedTextSnapshotRangeCollection visibilityInverse = (collapsedRanges != null ? collapsedRanges.GetInverse(textSnapshotRange) : new NormalizedTextSnapshotRangeCollection(textSnapshotRange));

		// Create the intra-line spacers
		List<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags = GetIntraLineSpacerTags(layoutContext, textSnapshotRange, visibilityInverse);

		// Create the intra-text spacers
		List<TagSnapshotRange<IIntraTextSpacerTag>> intraTextSpacerTags = GetIntraTextSpacerTags(layoutContext, textSnapshotRange, collapsedRanges, visibilityInverse);

		// Create the virtual text source
		VirtualTextSource virtualTextSource = new VirtualTextSource(textSnapshotRange, collapsedRanges, visibilityInverse, layoutContext.CanvasControl, intraTextSpacerTags);

		// Create the text formatter
		float textWidth = Math.Max(1, layoutContext.TextAreaSize.Width - layoutContext.TextAreaPadding.Left - 1);
		// The wrap width leaves out the left padding and one more pixel, and is never below 1. For
		// example, a width of 400 with left padding 10 gives 389. Intra-line spacers go to
		// VisibleTextFormatter rather than to the canvas layout, which receives no spacers.
		var textFormatter = new VisibleTextFormatter(virtualTextSource, layoutContext.CanvasControl.CreateTextLayout(virtualTextSource, textWidth,
			layoutContext.DefaultFontFamilyName, layoutContext.DefaultFontSize, layoutContext.DefaultForegroundColor, layoutContext.DefaultFontWeight == FontWeights.Bold, layoutContext.DefaultFontStyle == FontStyles.Italic, (IEnumerable<ITextSpacer>)null), intraLineSpacerTags);
		// Tab size, wrapping and wrapped indent are copied from the layout context on every call,
		// so one formatter reflects one layout pass's settings.
		textFormatter.TabSize = layoutContext.TabSize;
		textFormatter.TextWrapping = layoutContext.TextWrapping;
		textFormatter.WrappedLineIndentAmount = layoutContext.WrappedLineIndentAmount;

		// For non-empty ranges, update the text formatter with highlighting information
		if (textSnapshotRange.IsZeroLength == false) {
			// Styling is recorded before RunTextFormatter is called below. A zero-length range has
			// no text to style, so it skips the tag queries.
			UpdateTextFormatter(layoutContext, textFormatter);
		}

		// Run the text formatter within the current text batch
		textFormatter.RunTextFormatter(layoutContext.TextBatch);

		// Return the fully prepared text formatter
		return textFormatter;
	}

    /// <summary>
    /// Returns null, not an empty list, when there is no aggregator or no tag qualifies. Tags are
    /// requested only over the visible (non-collapsed) parts of the range.
    /// </summary>
    private List<TagSnapshotRange<IIntraTextSpacerTag>> GetIntraTextSpacerTags(LayoutContext layoutContext, TextSnapshotRange textSnapshotRange, NormalizedTextSnapshotRangeCollection collapsedRanges, NormalizedTextSnapshotRangeCollection visibilityInverse) {
        List<TagSnapshotRange<IIntraTextSpacerTag>> result = null;

        // Get the IIntraTextSpacerTag tag aggregator
        ITagAggregator<IIntraTextSpacerTag> intraTextSpacerTagAggregator = layoutContext.IntraTextSpacerTagAggregator;
        if (intraTextSpacerTagAggregator != null) {
            // Try to get all intra-text spacer tags
            IEnumerable<TagSnapshotRange<IIntraTextSpacerTag>> intraTextSpacerTags = intraTextSpacerTagAggregator.GetTags(visibilityInverse, textView);
            if (intraTextSpacerTags != null) {
                foreach (TagSnapshotRange<IIntraTextSpacerTag> intraTextSpacerTagSnapshotRange in intraTextSpacerTags) {
                    // A spacer is anchored at its range start when it is a "before" spacer, and at
                    // its range end otherwise; only that anchor offset is tested against the
                    // range.
                    if (intraTextSpacerTagSnapshotRange.Tag != null) {
                        // If the range intersects, add it to tags to return
                        if (textSnapshotRange.IntersectsWith(intraTextSpacerTagSnapshotRange.Tag.IsSpacerBefore ? intraTextSpacerTagSnapshotRange.SnapshotRange.StartOffset : intraTextSpacerTagSnapshotRange.SnapshotRange.EndOffset)) {
                            // For a non-empty range, a spacer anchored at or past the range end
                            // belongs to the following text and is skipped. The +1 keeps an
                            // "after" spacer at the very end of the document. For example, with
                            // range 10–20 in a 20-character snapshot, a tag ending at 20 is kept
                            // (20 ≥ 21 is false). In a 50-character snapshot the same tag is
                            // skipped.
                            if ((textSnapshotRange.IsZeroLength == false) && ((intraTextSpacerTagSnapshotRange.Tag.IsSpacerBefore ? intraTextSpacerTagSnapshotRange.SnapshotRange.StartOffset >= textSnapshotRange.EndOffset : intraTextSpacerTagSnapshotRange.SnapshotRange.EndOffset >= textSnapshotRange.EndOffset + (textSnapshotRange.EndOffset == textSnapshotRange.Snapshot.Length ? 1 : 0)))) continue;
                            if (result == null) result = new List<TagSnapshotRange<IIntraTextSpacerTag>>();
                            // The Contains check stops a tag from being added twice within this
                            // first pass.
                            if (!result.Contains(intraTextSpacerTagSnapshotRange)) result.Add(intraTextSpacerTagSnapshotRange);
                        }
                    }
                }
            }

            // Check to include any intra-text spacers after a collapsed range
            if (collapsedRanges != null) {
                // Collapsed text is excluded from visibilityInverse, so a spacer covering a
                // collapsed region is not found by the query above. Each collapsed range is probed
                // with its first character, and the first tag whose range matches the collapsed
                // range exactly is taken.
                foreach (TextSnapshotRange collapsedRange in collapsedRanges) {
                    intraTextSpacerTags = intraTextSpacerTagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange(collapsedRange.Snapshot, collapsedRange.StartOffset, collapsedRange.StartOffset + 1)), textView);
                    if (intraTextSpacerTags != null) {
                        foreach (TagSnapshotRange<IIntraTextSpacerTag> intraTextSpacerTagSnapshotRange in intraTextSpacerTags) {
                            if ((intraTextSpacerTagSnapshotRange.Tag != null) && (intraTextSpacerTagSnapshotRange.SnapshotRange == collapsedRange)) {
                                if (result == null) result = new List<TagSnapshotRange<IIntraTextSpacerTag>>();
                                result.Add(intraTextSpacerTagSnapshotRange);
                                break;
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Collects line spacers for the range and returns null when none qualify. A tag counts only if
    /// it adds a positive top or bottom margin and its start offset lies in the range.
    /// </summary>
    private List<TagSnapshotRange<IIntraLineSpacerTag>> GetIntraLineSpacerTags(LayoutContext layoutContext, TextSnapshotRange textSnapshotRange, NormalizedTextSnapshotRangeCollection visibilityInverse) {
        List<TagSnapshotRange<IIntraLineSpacerTag>> result = null;

        // Get the IIntraLineSpacerTag tag aggregator
        ITagAggregator<IIntraLineSpacerTag> intraLineSpacerTagAggregator = layoutContext.IntraLineSpacerTagAggregator;
        if (intraLineSpacerTagAggregator != null) {
            // Try to get all intra-line spacer tags
            IEnumerable<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags = intraLineSpacerTagAggregator.GetTags(visibilityInverse, textView);
            if (intraLineSpacerTags != null) {
                foreach (TagSnapshotRange<IIntraLineSpacerTag> intraLineSpacerTagSnapshotRange in intraLineSpacerTags) {
                    if ((intraLineSpacerTagSnapshotRange.Tag != null) && ((intraLineSpacerTagSnapshotRange.Tag.TopMargin > 0) || (intraLineSpacerTagSnapshotRange.Tag.BottomMargin > 0))) {
                        // If the range intersects, add it to tags to return
                        if (textSnapshotRange.IntersectsWith(intraLineSpacerTagSnapshotRange.SnapshotRange.StartOffset)) {
							// In a non-empty range, a spacer starting at or after the end offset
							// belongs to the next line, so it is excluded.
							if ((textSnapshotRange.IsZeroLength == false) && (intraLineSpacerTagSnapshotRange.SnapshotRange.StartOffset >= textSnapshotRange.EndOffset)) continue;
                            if (result == null) result = new List<TagSnapshotRange<IIntraLineSpacerTag>>();
                            if (!result.Contains(intraLineSpacerTagSnapshotRange)) result.Add(intraLineSpacerTagSnapshotRange);
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Does nothing without both a style registry and a classification aggregator. It writes styles
    /// through the formatter's setters using buffer offsets, which differ from snapshot offsets
    /// once hidden text is removed.
    /// </summary>
    private void UpdateTextFormatter(LayoutContext layoutContext, VisibleTextFormatter textFormatter) {

		// Retrieve the highlighting style registry
		IHighlightingStyleRegistry highlightingStyleRegistry = layoutContext.HighlightingStyleRegistry;
		if (highlightingStyleRegistry == null) return;

		// Get the classification tagger
		ITagAggregator<IClassificationTag> classificationTagAggregator = layoutContext.ClassificationTagAggregator;
		if (classificationTagAggregator == null) return;

		// Get the text provider and the visible ranges
		ITextProvider textProvider = textFormatter.TextProvider;
		IList<TextRange> visibleRanges = textFormatter.GetVisibleRanges();
		// Even when nothing is visible, the last character's tags are requested so that tagging
		// still takes place. This happens only when the provider reaches the end of the snapshot.
		// For example, a 120-character snapshot queries 119–120. The call to Any() forces the tag
		// sequence to be enumerated.
		if ((visibleRanges == null) || !visibleRanges.Any()) {
			// When nothing is visible, still request the tags of the last character so that tagging takes place
			int snapshotLength = textProvider.Translate(textProvider.Length, TextProviderTranslateModes.ToSourceText);
			if ((snapshotLength > 0) && (snapshot.Length == snapshotLength)) {
				TextSnapshotRange lastCharacterRange = new TextSnapshotRange(snapshot, new TextRange(snapshotLength - 1, snapshotLength));
				classificationTagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(lastCharacterRange), lastCharacterRange).Any();
			}
			return;
		}

		// Determine the full range that is covered by the visible ranges
		TextSnapshotRange fullTextSnapshotRange = new TextSnapshotRange(snapshot, visibleRanges.First().StartOffset, visibleRanges.Last().EndOffset);

		foreach (TextRange visibleRange in visibleRanges) {
			TextSnapshotRange visibleTextSnapshotRange = new TextSnapshotRange(snapshot, visibleRange);
			NormalizedTextSnapshotRangeCollection visibleTextSnapshotRanges = new NormalizedTextSnapshotRangeCollection(visibleTextSnapshotRange);
			// Unused ranges are remembered per visible range so that classification colours
			// overlapping them can be dimmed again afterwards.
			List<Range> unusedRegionRanges = null;

			// If there are any unused regions, paint them with a dimmed default foreground
			ITagAggregator<IUnusedRegionTag> unusedRegionTagAggregator = layoutContext.UnusedRegionTagAggregator;
			if (unusedRegionTagAggregator != null) {
				foreach (TagSnapshotRange<IUnusedRegionTag> unusedRegionTagSnapshotRange in unusedRegionTagAggregator.GetTags(visibleTextSnapshotRanges, fullTextSnapshotRange)) {
					// Get the unused region buffer range
					Range unusedRegionRange = TranslateTextRange(textProvider, (TextRange)unusedRegionTagSnapshotRange.SnapshotRange);
					// Translation can collapse a range to zero length, and such ranges are
					// skipped.
					if (unusedRegionRange.IsZeroLength) continue;

					Color unusedRegionColor = layoutContext.DefaultForegroundColor;
					// Only the alpha channel is scaled, and the byte cast truncates. For example,
					// alpha 255 with opacity 0.5 gives 127.
					unusedRegionColor = Color.FromArgb((byte)(unusedRegionColor.A * highlightingStyleRegistry.UnusedRegionForegroundOpacity), unusedRegionColor.R, unusedRegionColor.G, unusedRegionColor.B);
					textFormatter.SetForeground(unusedRegionRange.Min, unusedRegionRange.Length, unusedRegionColor);

					if (unusedRegionRanges == null) unusedRegionRanges = new List<Range>();
					unusedRegionRanges.Add(unusedRegionRange);
				}
			}

			// Iterate through each tag range
			foreach (TagSnapshotRange<IClassificationTag> classificationTagSnapshotRange in classificationTagAggregator.GetTags(visibleTextSnapshotRanges, fullTextSnapshotRange)) {
				IClassificationTag classificationTag = classificationTagSnapshotRange.Tag;
				if (classificationTag == null) continue;

				// Get the classification type of the tag
				IClassificationType tagClassificationType = classificationTag.ClassificationType;
				if (tagClassificationType == null) continue;

				// Calculate the active range
				TextRange intersection = TextRange.Intersect(visibleRange, (TextRange)classificationTagSnapshotRange.SnapshotRange);
				if (intersection.IsZeroLength) continue;

				// Get the highlighting style for the tag and skip non-existent or default styles
				IHighlightingStyle tagHighlightingStyle = HighlightingStyleRegistryExtensions.GetStyle(highlightingStyleRegistry, classificationTag, tagClassificationType);
				// Styles with only default formatting would change nothing, so they are skipped.
				if ((tagHighlightingStyle == null) || tagHighlightingStyle.HasDefaultFormatting) continue;

				// Get the range in the text buffer
				Range buffer = TranslateTextRange(textProvider, intersection);
				if (buffer.Length <= 0) continue;

				// Apply the foreground, dimmed where it overlaps unused regions
				if (tagHighlightingStyle.Foreground != null) {
					// The tag colour is set on the whole range first, then the parts overlapping
					// unused regions are overwritten with a dimmed copy. This order keeps unused
					// code dimmed under classification colours.
					textFormatter.SetForeground(buffer.Min, buffer.Length, tagHighlightingStyle.Foreground.Value);
					if (unusedRegionRanges != null) {
						foreach (Range itemRange in unusedRegionRanges) {
							if (buffer.OverlapsWith(itemRange)) {
								Range subRange = Range.Intersect(buffer, itemRange);
								if (!subRange.IsZeroLength) {
									Color unusedForegroundColor = tagHighlightingStyle.Foreground.Value;
									unusedForegroundColor = Color.FromArgb((byte)(unusedForegroundColor.A * highlightingStyleRegistry.UnusedRegionForegroundOpacity), unusedForegroundColor.R, unusedForegroundColor.G, unusedForegroundColor.B);
									textFormatter.SetForeground(subRange.Min, subRange.Length, unusedForegroundColor);
								}
							}
						}
					}
				}

				// Apply formatting
				if (tagHighlightingStyle.Bold != null) textFormatter.SetFontWeight(buffer.Min, buffer.Length, tagHighlightingStyle.Bold.Equals(true) ? FontWeights.Bold : FontWeights.Normal);
				if (tagHighlightingStyle.Italic != null) textFormatter.SetFontStyle(buffer.Min, buffer.Length, tagHighlightingStyle.Italic.Equals(true) ? FontStyles.Italic : FontStyles.Normal);
				if (tagHighlightingStyle.HasFontChange) {
					if (!string.IsNullOrEmpty(tagHighlightingStyle.FontFamilyName)) textFormatter.SetFontFamily(buffer.Min, buffer.Length, tagHighlightingStyle.FontFamilyName);
					if (tagHighlightingStyle.FontSize > 0) textFormatter.SetFontSize(buffer.Min, buffer.Length, tagHighlightingStyle.FontSize);
				}
				if (tagHighlightingStyle.HasBackground || tagHighlightingStyle.HasBorder) {
					// Find-match highlights get a fixed background opacity, and other backgrounds
					// use none. The background receives the full, unclipped tag snapshot range
					// rather than the translated buffer range.
					double? backgroundOpacity = (((IKeyedObject)tagClassificationType).Key == DisplayItemClassificationTypeKeys.FindMatchHighlight ? DisplayItemClassificationTypeProvider.FindResultBackgroundOpacity : (double?)null);
					textFormatter.SetBackground((TextRange)classificationTagSnapshotRange.SnapshotRange, tagHighlightingStyle, backgroundOpacity);
				}
				if (tagHighlightingStyle.HasUnderline) {
					textFormatter.SetUnderline(buffer.Min, buffer.Length, tagHighlightingStyle.UnderlineKind, tagHighlightingStyle.UnderlineColor, tagHighlightingStyle.UnderlineWeight);
				}
				if (tagHighlightingStyle.HasStrikethrough) {
					textFormatter.SetStrikethrough(buffer.Min, buffer.Length, tagHighlightingStyle.StrikethroughKind, tagHighlightingStyle.StrikethroughColor, tagHighlightingStyle.StrikethroughWeight);
				}
			}
		}
	}

	/// <summary>
	/// Translates both ends from snapshot (source) offsets to formatter buffer offsets. When hidden
	/// text lies between the ends, the result is shorter than the input, and callers check for zero
	/// length.
	/// </summary>
	private static Range TranslateTextRange(ITextProvider textProvider, TextRange textRange) {
		return new Range(textProvider.Translate(textRange.StartOffset, TextProviderTranslateModes.FromSourceText), textProvider.Translate(textRange.EndOffset, TextProviderTranslateModes.FromSourceText));
	}

    #endregion // Layout
}
