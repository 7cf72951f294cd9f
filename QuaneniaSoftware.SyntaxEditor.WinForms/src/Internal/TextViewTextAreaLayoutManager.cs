/*
 * Lays out the lines of a text view for its current scroll state. UpdateLayout runs PerformLayout
 * through the canvas control. PerformLayout copies the view's settings into a parameter bag,
 * places the line at the scroll anchor, then vends lines upward and downward until the text area
 * is filled. It then shifts the lines to close gaps at the document's start or end, and writes
 * back the visible lines and a new scroll anchor. Each vended line is either reused from the line
 * store or cut from a freshly built text layout carrying classification, unused-region, spacer and
 * collapsed-region data. The isLayoutValid flag is the shared gate: invalidation calls, size
 * changes and snapshot changes clear it, and only a completed PerformLayout sets it again.
 * Defining CODE_ANALYSIS keeps the SuppressMessage attributes, which are conditional on that
 * symbol, in the compiled output.
 */
#define CODE_ANALYSIS
namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Tagging;
    using QuaneniaSoftware.Text.Utility;
    using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    
    /// <summary>
    /// Lays out the text contained within a <see cref="TextView"/> and returns a collection of <see cref="ITextViewLine"/> instances.
    /// </summary>
    internal class TextViewTextAreaLayoutManager {
        /// <summary>
        /// Snapshot that every offset and range in this class is measured against; it is replaced
        /// with the document's current snapshot at the start of each pass and whenever content
        /// changes are reported.
        /// </summary>
        private ITextSnapshot textSnapshot;
        /// <summary>
        /// When set, layout uses this size instead of the view's text area size, and the pass does
        /// not compare against the view's visible lines.
        /// </summary>
        private Size? textAreaSizeOverride;
        /// <summary>
        /// Set when a new snapshot is seen, handed to the next layout event, then cleared by
        /// UpdateLayout.
        /// </summary>
        private bool isTextChanged;
        /// <summary>
        /// False means the next UpdateLayout call must run a full layout pass; only PerformLayout
        /// sets it back to true.
        /// </summary>
        private bool isLayoutValid;
        /// <summary>
        /// Guards UpdateLayout against re-entry, so a layout request raised during a pass is
        /// ignored rather than nested.
        /// </summary>
        private bool isUpdatingLayout;
        /// <summary>
        /// Scroll state captured after the previous pass, passed to the layout event so handlers
        /// can compare it with the new one.
        /// </summary>
        private TextViewScrollState? previousScrollState;
        /// <summary>
        /// Text area size captured after the previous pass, passed to the layout event alongside
        /// the scroll state.
        /// </summary>
        private Size? previousTextAreaSize;
        /// <summary>
        /// Set by a width change and consumed by the next UpdateScrollState, which may pull the
        /// horizontal scroll back when lines now fit.
        /// </summary>
        private bool equalizeHorizontalAmountOnNextInvalidation;
        private TextView textView;
        /// <summary>
        /// Cache of vended view lines looked up by start offset and affinity; remapped across
        /// snapshots, trimmed to visible lines, or invalidated by range.
        /// </summary>
        private VisibleViewLineStoreManager textLineStore;
        /// <summary>
        /// Marker store exposed through Markers; its cache is cleared together with the line cache
        /// and remapped when the snapshot changes.
        /// </summary>
        private TextMarkerStoreManager textMarkerStore;

        /// <summary>
        /// Only a null snapshot is rejected here; the view argument is stored as given, and several
        /// public methods return early when it is null.
        /// </summary>
        public TextViewTextAreaLayoutManager(TextView textView, ITextSnapshot textSnapshot, Size? textAreaSizeOverride = null) {
            
            if (textSnapshot == null) throw new ArgumentNullException("textSnapshot");

            this.textView = textView;
            this.textSnapshot = textSnapshot;
            this.textAreaSizeOverride = textAreaSizeOverride;
            // Both stores start empty, so the first layout pass builds every line it needs.
            this.textLineStore = new VisibleViewLineStoreManager();
            this.textMarkerStore = new TextMarkerStoreManager();
        }

        /// <summary>
        /// Applies highlighting to a built text layout, one renderable range at a time.
        /// Unused-region tags first dim the default foreground by the registry's opacity.
        /// Classification tags then set foreground, weight, style, font, background, underline and
        /// strikethrough, and a styled foreground that overlaps a dimmed span is dimmed again so
        /// the unused look survives. Tag ranges are in snapshot offsets and are translated into
        /// text provider indices before each setter. Nothing is applied without both a style
        /// registry and a classification aggregator.
        /// </summary>
        private void AddDocumentTagsToTextLayout(TextViewTextAreaLayoutProviderParameters layoutParameters, TextViewTextLayout textLayout) {
        
            var highlightingStyleRegistry = layoutParameters.HighlightingStyleRegistry;
        
            // Adorn with tagging
            if (highlightingStyleRegistry != null) {
                var classificationTagAggregator = layoutParameters.ClassificationTagAggregator;
                if (classificationTagAggregator != null) {

                    var textProvider = textLayout.TextProvider;
                    var renderableTextRanges = textLayout.RenderableTextRanges;
                    if ((renderableTextRanges != null) && (renderableTextRanges.Any())) {
                        // Spans from the first renderable range's start to the last one's end; it
                        // is passed to GetTags as the second argument alongside each single range.
                        var fullTextRange = new TextSnapshotRange(this.textSnapshot, renderableTextRanges.First().StartOffset, renderableTextRanges.Last().EndOffset);

                        foreach (var renderableTextRange in renderableTextRanges) {
                            var snapshotRange = new TextSnapshotRange(this.textSnapshot, renderableTextRange);
                            // Each renderable range is queried on its own, so the tags returned
                            // are scoped to the range being styled.
                            var snapshotRanges = new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { snapshotRange });
                            List<Range> unusedRanges = null;

                            // Render the foreground of the unused regions with the unused region opacity
                            var unusedRegionTagAggregator = layoutParameters.UnusedRegionTagAggregator;
                            // The unused-region pass must run before the classification pass,
                            // because it builds the list that the classification pass uses to
                            // re-dim its foregrounds.
                            if (unusedRegionTagAggregator != null) {
                                foreach (var tag in unusedRegionTagAggregator.GetTags(snapshotRanges, fullTextRange)) {
                                    var range = CreateTranslatedTagRange(textProvider, (TextRange)tag.SnapshotRange);
                                    if (!range.IsZeroLength) {
                                        var color = layoutParameters.DefaultForegroundColor;
                                        // Only alpha is scaled: with opacity 0.5 an opaque color
                                        // with A of 255 becomes 127.5, which the byte cast
                                        // truncates to 127; red, green and blue are unchanged.
                                        color = Color.FromArgb((byte)(color.A * highlightingStyleRegistry.UnusedRegionForegroundOpacity), color.R, color.G, color.B);
                                        textLayout.SetForeground(range.Min, range.Length, color);

                                        if (unusedRanges == null)
                                            unusedRanges = new List<Range>();
                                        // The list is created lazily, so it stays null for ranges
                                        // without unused regions and the overlap loop below is
                                        // skipped.
                                        unusedRanges.Add(range);
                                    }
                                }
                            }

                            foreach (var tag in classificationTagAggregator.GetTags(snapshotRanges, fullTextRange)) {
                                var classificationTag = tag.Tag;
                                if (classificationTag != null) {
                                    var classificationType = classificationTag.ClassificationType;
                                    if (classificationType != null) {
                                        // Clips the tag to the current renderable range so only
                                        // the part inside it is styled in this iteration.
                                        var intersection = TextRange.Intersect(renderableTextRange, (TextRange)tag.SnapshotRange);
                                        if (!intersection.IsZeroLength) {
                                            var highlightingStyle = HighlightingStyleRegistryExtensions.GetHighlightingStyle(highlightingStyleRegistry, classificationTag, classificationType);
                                            // A null style or one with default formatting would
                                            // change nothing, so the tag is skipped before any
                                            // translation.
                                            if ((highlightingStyle != null) && (!highlightingStyle.HasDefaultFormatting)) {
                                                var range = CreateTranslatedTagRange(textProvider, intersection);
                                                // An empty translated range has no characters to
                                                // format, so every setter below is skipped.
                                                if (range.Length > 0) {
                                                    if (highlightingStyle.Foreground.HasValue) {
                                                        textLayout.SetForeground(range.Min, range.Length, highlightingStyle.Foreground.Value);

                                                        // Keep the unused region opacity where the style overlaps an unused region
                                                        if (unusedRanges != null) {
                                                            foreach (var unusedRange in unusedRanges) {
                                                                if (range.OverlapsWith(unusedRange)) {
                                                                    // Re-applies the opacity over just the overlap with
                                                                    // a dimmed span; the rest of the styled range keeps
                                                                    // the style's full color.
                                                                    var unusedIntersection = Range.Intersect(range, unusedRange);
                                                                    if (!unusedIntersection.IsZeroLength) {
                                                                        var color = highlightingStyle.Foreground.Value;
                                                                        color = Color.FromArgb((byte)(color.A * highlightingStyleRegistry.UnusedRegionForegroundOpacity), color.R, color.G, color.B);
                                                                        textLayout.SetForeground(unusedIntersection.Min, unusedIntersection.Length, color);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    if (highlightingStyle.Bold.HasValue) {
                                                        // Bold is nullable; bool.Equals(true, Bold) is true
                                                        // only when it holds true, so an explicit false maps
                                                        // to Normal weight rather than leaving the default.
                                                        textLayout.SetFontWeight(range.Min, range.Length, (bool.Equals(true, highlightingStyle.Bold)) ? FontWeights.Bold : FontWeights.Normal);
                                                    }
                                                    if (highlightingStyle.Italic.HasValue) {
                                                        textLayout.SetFontStyle(range.Min, range.Length, (bool.Equals(true, highlightingStyle.Italic)) ? FontStyles.Italic : FontStyles.Normal);
                                                    }
                                                    // Family and size are applied independently; an
                                                    // empty family name or a size of zero or less leaves
                                                    // that attribute at the layout default.
                                                    if (highlightingStyle.HasFontChange) {
                                                        if (!String.IsNullOrEmpty(highlightingStyle.FontFamilyName))
                                                            textLayout.SetFontFamily(range.Min, range.Length, highlightingStyle.FontFamilyName);
                                                        if (highlightingStyle.FontSize > 0)
                                                            textLayout.SetFontSize(range.Min, range.Length, highlightingStyle.FontSize);
                                                    }
                                                    if (highlightingStyle.HasBackground || highlightingStyle.HasBorder) {
                                                        // Search highlights get the fixed border thickness
                                                        // from the classification type provider; every other
                                                        // background or border passes null.
                                                        double? borderThickness = (classificationType.Key == PredefinedClassificationTypeNames.SearchHighlight) ? DisplayItemClassificationTypeProvider.RegularSearchHighlightBorderThickness : (double?)null;
                                                        // Unlike the other setters, the background region is
                                                        // given the tag's untranslated snapshot range, not
                                                        // the clipped and translated provider range.
                                                        textLayout.SetBackgroundRegion((TextRange)tag.SnapshotRange, highlightingStyle, borderThickness);
                                                    }
                                                    if (highlightingStyle.HasUnderline) {
                                                        textLayout.SetUnderline(range.Min, range.Length, highlightingStyle.UnderlineKind, highlightingStyle.UnderlineColor, highlightingStyle.UnderlineWeight);
                                                    }
                                                    if (highlightingStyle.HasStrikethrough) {
                                                        textLayout.SetStrikethrough(range.Min, range.Length, highlightingStyle.StrikethroughKind, highlightingStyle.StrikethroughColor, highlightingStyle.StrikethroughWeight);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    
                    }
                    else {
                        // Attempt to evaluate classification at the end of the document when there is no renderable text
                        var lastOffsetInTextProvider = textProvider.Translate(textProvider.Length, TextProviderTranslateModes.FavorEarlierOffset);
                        // Runs only when the provider ends exactly at the snapshot's end and that
                        // end is past offset 0; the query covers the final character and Any
                        // enumerates the tags, its result unused.
                        if ((lastOffsetInTextProvider > 0) && (this.textSnapshot.Length == lastOffsetInTextProvider)) {
                            var textRange = new TextSnapshotRange(this.textSnapshot, new TextRange(lastOffsetInTextProvider - 1, lastOffsetInTextProvider));
                            classificationTagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { textRange }), textRange).Any();
                        }
                    }
                }
            }
        
        }

        /// <summary>
        /// Compares the new visible lines with those visible before the pass, which arrive in
        /// ExcludedLines. Each line found there is taken out of the set and marked Translated if it
        /// moved vertically, else None; lines not found are marked AddedOrUpdated. Whatever remains
        /// in the set is marked Removed and Hidden, and that same set is what PerformLayout returns
        /// as the removed lines.
        /// </summary>
        private void UpdateViewLineChanges(TextViewTextAreaLayoutProviderParameters layoutParameters) {
            var previousLines = layoutParameters.ExcludedLines;

            foreach (TextViewLine viewLine in this.textView.VisibleViewLines) {
                // HashSet.Remove returns true only when the line was in the set, which is how a
                // line from the previous pass is recognised.
                var wasVisible = previousLines.Remove(viewLine);
                if (wasVisible)
                    viewLine.Change = (viewLine.TranslationY != 0) ? TextViewLineChange.Translated : TextViewLineChange.None;

                var bounds = viewLine.Bounds;
                // Fully visible means the line's top is at or below 0 and its bottom at or above
                // the text area height; any other line in the visible set is partially visible.
                viewLine.Visibility = ((bounds.Y >= 0) && (bounds.Bottom <= layoutParameters.TextAreaSize.Height)) ? TextViewLineVisibility.FullyVisible : TextViewLineVisibility.PartiallyVisible;

                if (!wasVisible)
                    viewLine.Change = TextViewLineChange.AddedOrUpdated;
            }

            // Lines that are no longer visible
            foreach (TextViewLine viewLine in previousLines) {
                // Lines left in the set were visible before and are not now, so they are reported
                // as removed and hidden.
                viewLine.Change = TextViewLineChange.Removed;
                viewLine.Visibility = TextViewLineVisibility.Hidden;
            }
        }
        
        /// <summary>
        /// Builds and formats a text layout for one snapshot range. Collapsed ranges are looked up
        /// and inverted so the provider receives only the visible pieces; without a
        /// collapsed-region manager the whole range is the single visible piece. Spacer tags are
        /// gathered for those pieces, defaults come from the parameters, document tags are added
        /// unless the range is empty, and the formatter runs into the shared render batch. The
        /// returned layout is not disposed here and passes to the caller.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        private TextViewTextLayout CreateTextLayout(TextViewTextAreaLayoutProviderParameters layoutParameters, TextSnapshotRange textRange) {
            var collapsedRegionManager = this.textView.CollapsedRegionManager;
            var collapsedRangesCollection = (collapsedRegionManager != null) ? collapsedRegionManager.GetCollapsedRanges(textRange) : null;
            var inverseCollapsedRangesCollection = (collapsedRangesCollection != null) ? collapsedRangesCollection.GetInverse(textRange) : new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { textRange });

            var intraLineSpacerTags = EvaluateIntraLineSpacerTagsForProvider(layoutParameters, textRange, inverseCollapsedRangesCollection);
            var intraTextSpacerTags = EvaluateIntraTextSpacerTagsForProvider(layoutParameters, textRange, collapsedRangesCollection, inverseCollapsedRangesCollection);

            var textProvider = new TextViewTextAreaLayoutProvider(textRange, collapsedRangesCollection, inverseCollapsedRangesCollection, layoutParameters.CanvasControl, intraTextSpacerTags);

            var textAreaSize = layoutParameters.TextAreaSize;
            // Wrap width is the text area width less the left padding and one more pixel, never
            // below 1: a 500 wide area with left padding 4 gives 495.
            float maxWidth = Math.Max(1, textAreaSize.Width - layoutParameters.TextAreaPadding.Left - 1);
            var textLayout = new TextViewTextLayout(textProvider, layoutParameters.CanvasControl.CreateTextLayout(textProvider, maxWidth, layoutParameters.DefaultFontFamilyName, layoutParameters.DefaultFontSize, layoutParameters.DefaultForegroundColor, layoutParameters.DefaultFontWeight, layoutParameters.DefaultFontStyle, null), intraLineSpacerTags);
            textLayout.TabSize = layoutParameters.TabSize;
            textLayout.TextWrapping = layoutParameters.TextLayoutWrapping;
            textLayout.WrappedLineIndentAmount = layoutParameters.WrappedLineIndentAmount;

            // An empty range has no text to classify, so document tagging is skipped for it.
            if (!textRange.IsZeroLength)
                AddDocumentTagsToTextLayout(layoutParameters, textLayout);

            // Runs after tab size, wrapping, indent and tags are set, drawing into the batch that
            // PerformLayout holds open for the pass.
            textLayout.RunTextFormatter(layoutParameters.TextRenderBatch);
            return textLayout;
        }
        
        /// <summary>
        /// Returns the view line containing a snapshot offset, optionally positioned against a
        /// vertical amount. A cached line is reused when the store has one for the offset and
        /// affinity. Otherwise the whole logical line, widened over collapsed regions, is laid out,
        /// every wrapped line it yields is stored, and the first one holding the offset becomes the
        /// result. The result is null when no created line matches.
        /// </summary>
        private TextViewLine CreateTextViewLineFromSnapshotMapping(TextViewTextAreaLayoutProviderParameters layoutParameters, int startOffset, bool hasFarAffinity, TextPosition? lineStartPosition, int verticalAmount, TextViewVerticalAnchorPlacement? verticalAnchorPlacement) {

            // Attempt to find the existing line in the store
            TextViewLine result;
            if (!this.textLineStore.GetTextViewLine(startOffset, hasFarAffinity, out result)) {
            
                // Get the actual text range to vend from the details
                var textRange = GetActualLineTextRange(startOffset, lineStartPosition);
    
                var textLayout = CreateTextLayout(layoutParameters, textRange);

                // Wrapped-line metrics are in provider character indices, so the snapshot offset
                // is translated before it is matched against them.
                var offsetInTextProvider = textLayout.TextProvider.Translate(startOffset, TextProviderTranslateModes.Exact);

                // Store line(s)
                foreach (TextViewLine textViewLine in this.textLineStore.CreateTextViewLines(this.textView, textRange, textLayout)) {
                    
                    // Every stored line gets the horizontal padding, not only the one returned,
                    // since the others are reused from the store later.
                    textViewLine.SetOverrideArea(layoutParameters.TextAreaPadding.Left, layoutParameters.TextAreaPadding.Right);
                    
                    if (result == null) {
                    
                        var lineCharacterIndex = textViewLine.TextLineMetrics.StartCharacterIndex;
                        var lineCharacterCount = textViewLine.TextLineMetrics.CharacterCount;
                        // A line matches when the offset lies within its characters; a hard break,
                        // the last line, or near affinity also accept offsets at its end. Example:
                        // a wrapped line at indices 0 to 9 (count 10) takes offset 10 only with
                        // near affinity; with far affinity the next wrapped line, starting at 10,
                        // takes it.
                        if ((offsetInTextProvider >= lineCharacterIndex) && (offsetInTextProvider < (lineCharacterIndex + lineCharacterCount) || textViewLine.HasHardLineBreak || textViewLine.IsLastLine || ((!hasFarAffinity) && (offsetInTextProvider <= (lineCharacterIndex + lineCharacterCount))))) {
                            result = textViewLine;
                        }
                    }
                }
            }
            
            // Places the line so its anchor point sits at verticalAmount: for Bottom with amount
            // 300 and line height 20, Y becomes 280. The text placements measure from the text box
            // below the top margin instead of the full line.
            if ((result != null) && (verticalAnchorPlacement.HasValue)) {
                switch (verticalAnchorPlacement.Value) {
                case TextViewVerticalAnchorPlacement.Bottom:
                    result.SetY(verticalAmount - result.Size.Height, false);
                    break;
                case TextViewVerticalAnchorPlacement.Center:
                    result.SetY(verticalAmount - result.Size.Height / 2, false);
                    break;
                case TextViewVerticalAnchorPlacement.TextBottom:
                    result.SetY(verticalAmount - result.TopMargin - result.TextSize.Height, false);
                    break;
                case TextViewVerticalAnchorPlacement.TextCenter:
                    result.SetY(verticalAmount - result.TopMargin - result.TextSize.Height / 2, false);
                    break;
                case TextViewVerticalAnchorPlacement.TextTop:
                    result.SetY(verticalAmount - result.TopMargin, false);
                    break;
                // Top, and any placement not listed, puts the line's top edge exactly at the
                // amount.
                default:
                    result.SetY(verticalAmount, false);
                    break;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Reads every view setting the pass needs into one parameter bag, so the pass works from
        /// values read once at its start.
        /// </summary>
        private TextViewTextAreaLayoutProviderParameters CreateTextViewTextAreaLayoutProviderParameters() {
            var syntaxEditor = this.textView.SyntaxEditor;

            // Word and character wrap map to the matching layout wrapping; any other mode leaves
            // wrapping off.
            var layoutWrapping = TextLayoutWrapping.None;
            var wordWrapMode = this.textView.WordWrapMode;
            switch (wordWrapMode) {
            case WordWrapMode.Word:
                layoutWrapping = TextLayoutWrapping.WordWrap;
                break;
            case WordWrapMode.Character:
                layoutWrapping = TextLayoutWrapping.CharacterWrap;
                break;
            }

            var parameters = new TextViewTextAreaLayoutProviderParameters();
            parameters.StackLines = this.textView.ArePartiallyVisibleViewLinesAllowed;
            parameters.CanvasControl = this.textView.CanvasControl;
            parameters.ClassificationTagAggregator = this.textView.ClassificationTagAggregator;
            parameters.DefaultFontFamilyName = this.textView.DefaultFontFamilyName;
            parameters.DefaultFontSize = this.textView.DefaultFontSize;
            parameters.DefaultFontStyle = this.textView.DefaultFontStyle;
            parameters.DefaultFontWeight = this.textView.DefaultFontWeight;
            parameters.DefaultForegroundColor = this.textView.DefaultForegroundColor;
            parameters.HighlightingStyleRegistry = this.textView.HighlightingStyleRegistry;
            parameters.IntraLineSpacerTagAggregator = this.textView.IntraLineSpacerTagAggregator;
            parameters.IntraTextSpacerTagAggregator = this.textView.IntraTextSpacerTagAggregator;

            // Track the visible lines, unless laying out for an overridden text area size
            IEnumerable<ITextViewLine> previousLines;
            if (!this.textAreaSizeOverride.HasValue)
                previousLines = this.textView.VisibleViewLines;
            else
                previousLines = new ITextViewLine[0];
            // Copied into a new set because UpdateViewLineChanges removes lines from it; with a
            // size override the set starts empty, so no line is ever reported removed.
            parameters.ExcludedLines = new HashSet<ITextViewLine>(previousLines);

            parameters.OwningTextRange = this.textView.RenderableTextRange;
            parameters.ScrollState = this.textView.ScrollState;
            parameters.TabSize = syntaxEditor.Document.TabSize;
            parameters.TextAreaPadding = this.textView.TextAreaPadding;
            // The override, when present, replaces the view's size for wrapping, fill limits and
            // visibility checks alike.
            parameters.TextAreaSize = this.textAreaSizeOverride ?? this.textView.TextAreaSize;
            parameters.TextLayoutWrapping = layoutWrapping;
            parameters.UnusedRegionTagAggregator = this.textView.UnusedRegionTagAggregator;
            parameters.WrappedLineIndentAmount = this.textView.WrappedLineIndentAmount;
        
            return parameters;
        }

        /// <summary>
        /// Converts a snapshot range into provider character indices by translating each end in
        /// exact mode.
        /// </summary>
        private static Range CreateTranslatedTagRange(ITextProvider textProvider, TextRange range) {
            var startInTextProvider = textProvider.Translate(range.StartOffset, TextProviderTranslateModes.Exact);
            var endInTextProvider = textProvider.Translate(range.EndOffset, TextProviderTranslateModes.Exact);
            return new Range(startInTextProvider, endInTextProvider);
        }
        
        private int CalculateHorizontalScrollMargin(int textAreaWidth) {
            if (this.textView == null)
                return 0;

            var scrollState = this.textView.ScrollState;
            if (scrollState.HorizontalAmount <= 0)
                return 0;

            var maximumLineWidthOfVisibleViewLines = this.textView.VisibleViewLines.MaxWidth - scrollState.HorizontalAmount;
            var margin = Math.Max(-scrollState.HorizontalAmount, maximumLineWidthOfVisibleViewLines - (int)(0.85 * textAreaWidth));
            if (margin >= 0)
                return 0;

            return margin;
        }
        
        /// <summary>
        /// Collects line spacer tags that have a positive top or bottom margin and start inside the
        /// range, querying only the visible pieces; returns null rather than an empty list when
        /// none apply.
        /// </summary>
        private List<TagSnapshotRange<IIntraLineSpacerTag>> EvaluateIntraLineSpacerTagsForProvider(TextViewTextAreaLayoutProviderParameters layoutParameters, TextSnapshotRange textRange, NormalizedTextSnapshotRangeCollection inverseCollapsedRangesCollection) {
            List<TagSnapshotRange<IIntraLineSpacerTag>> tags = null;

            var intraLineSpacerTagAggregator = layoutParameters.IntraLineSpacerTagAggregator;
            if (intraLineSpacerTagAggregator != null) {
                var allTags = intraLineSpacerTagAggregator.GetTags(inverseCollapsedRangesCollection, this.textView);
                if (allTags != null) {
                    foreach (var tag in allTags) {
                        var tagValue = tag.Tag;
                        if ((tagValue != null) && ((tagValue.TopMargin > 0) || (tagValue.BottomMargin > 0))) {
                            // The second condition drops a tag starting at or past the range's end
                            // offset unless the range is empty, so a tag on the boundary is not
                            // taken by this range.
                            if (textRange.IntersectsWith(tag.SnapshotRange.StartOffset) && ((textRange.IsZeroLength) || (tag.SnapshotRange.StartOffset < textRange.EndOffset))) {
                                if (tags == null)
                                    tags = new List<TagSnapshotRange<IIntraLineSpacerTag>>();
                                // Contains keeps a tag out when the same tag is returned more than
                                // once.
                                if (!tags.Contains(tag)) {
                                    tags.Add(tag);
                                }
                            }
                        }
                    }
                }
            }

            return tags;
        }

        /// <summary>
        /// Collects inline spacer tags anchored in the range: before-spacers by their start,
        /// after-spacers by their end. Then, for each collapsed range, it adds the first spacer tag
        /// whose range equals that collapsed range exactly. Returns null when nothing applies,
        /// which the provider receives as is.
        /// </summary>
        private List<TagSnapshotRange<IIntraTextSpacerTag>> EvaluateIntraTextSpacerTagsForProvider(TextViewTextAreaLayoutProviderParameters layoutParameters, TextSnapshotRange textRange, NormalizedTextSnapshotRangeCollection collapsedRangesCollection, NormalizedTextSnapshotRangeCollection inverseCollapsedRangesCollection) {
            List<TagSnapshotRange<IIntraTextSpacerTag>> tags = null;

            var intraTextSpacerTagAggregator = layoutParameters.IntraTextSpacerTagAggregator;
            if (intraTextSpacerTagAggregator != null) {
                var allTags = intraTextSpacerTagAggregator.GetTags(inverseCollapsedRangesCollection, this.textView);
                if (allTags != null) {
                    foreach (var tag in allTags) {
                        var tagValue = tag.Tag;
                        if (tagValue != null) {
                            
                            var tagOffset = (tagValue.IsSpacerBefore) ? tag.SnapshotRange.StartOffset : tag.SnapshotRange.EndOffset;
                            // An after-spacer at the very end of the snapshot is accepted by
                            // raising the bound by 1: with snapshot length 50 and the range ending
                            // at 50, a tag ending at 50 passes because 50 < 51.
                            if (textRange.IntersectsWith(tagOffset) && ((textRange.IsZeroLength) || (tagValue.IsSpacerBefore ? tag.SnapshotRange.StartOffset < textRange.EndOffset : tag.SnapshotRange.EndOffset < (textRange.EndOffset + ((textRange.EndOffset == textRange.Snapshot.Length) ? 1 : 0))))) {
                                if (tags == null)
                                    tags = new List<TagSnapshotRange<IIntraTextSpacerTag>>();
                                if (!tags.Contains(tag)) {
                                    tags.Add(tag);
                                }
                            }
                        }
                    }
                }

                // Add collapsed range spacers
                if (collapsedRangesCollection != null) {
                    foreach (var rangePart in collapsedRangesCollection) {

                        //  Get the IIntraTextSpacerTags in the range
                        var allPartTags = intraTextSpacerTagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { new TextSnapshotRange(rangePart.Snapshot, rangePart.StartOffset, rangePart.StartOffset + 1) }), this.textView);
                        if (allPartTags != null) {

                            // Find one that starts on the collapsed range, if any
                            foreach (var tag in allPartTags) {
                                if ((tag.Tag != null) && (tag.SnapshotRange == rangePart)) {
                                    if (tags == null)
                                        tags = new List<TagSnapshotRange<IIntraTextSpacerTag>>();

                                    // Only the first matching tag per collapsed range is taken;
                                    // the break stops the search there.
                                    tags.Add(tag);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return tags;
        }
        
        /// <summary>
        /// Resolves the offset to a position when none is given, then clamps the line index between
        /// 0 and the last line before building the range.
        /// </summary>
        private TextSnapshotRange GetActualLineTextRange(int startOffset, TextPosition? lineStartPosition) {
            if (!lineStartPosition.HasValue)
                lineStartPosition = this.textSnapshot.OffsetToPosition(startOffset);
            return GetActualLineTextRange(Math.Max(0, Math.Min(this.textSnapshot.Lines.Count - 1, lineStartPosition.Value.Line)));
        }
        
        /// <summary>
        /// Returns the line's range including its terminator, widened to whole lines across
        /// collapsed regions that cross its start or end, so a folded block is laid out as one
        /// unit.
        /// </summary>
        private TextSnapshotRange GetActualLineTextRange(int lineIndex) {
            var lines = this.textSnapshot.Lines;
            var lineCount = lines.Count;
            var line = lines[lineIndex];
            var startOffset = line.StartOffset;
            var endOffset = line.EndOffset;
            var endOffsetIncludingLineTerminator = line.EndOffsetIncludingLineTerminator;

            // Include collapsed regions
            var collapsedRegionManager = textView.CollapsedRegionManager;
            if (collapsedRegionManager != null) {
                // Track backward
                for (var index = lineIndex; index > 0; index--) {
                    var range = collapsedRegionManager.GetCollapsedRange(new TextSnapshotOffset(this.textSnapshot, startOffset - 1));
                    if ((range.IsDeleted) || (range.StartOffset >= startOffset))
                        break;
                    startOffset = lines[index - 1].StartOffset;
                }

                // Track forward
                while (lineIndex < lineCount) {
                    var range = collapsedRegionManager.GetCollapsedRange(new TextSnapshotOffset(this.textSnapshot, endOffset));
                    if ((range.IsDeleted) || (range.EndOffset <= endOffset))
                        break;
                    var lineAfter = lines[lineIndex++];
                    endOffset = lineAfter.EndOffset;
                    endOffsetIncludingLineTerminator = lineAfter.EndOffsetIncludingLineTerminator;
                }
            }

            // Ending after the terminator makes consecutive ranges abut, which the upward and
            // downward fills rely on when stepping between lines.
            return new TextSnapshotRange(this.textSnapshot, startOffset, endOffsetIncludingLineTerminator);
        }
        
        /// <summary>
        /// Runs one layout pass and returns the lines visible before but not after, or null without
        /// a view. The snapshot is refreshed, then lines are placed from the anchor, filled upward,
        /// pulled up if the first document line leaves a gap, and filled downward. If the last
        /// document line had to be pulled down, the top is filled and checked again. Results go to
        /// the view, the scroll state and line changes are updated, and a render is scheduled.
        /// </summary>
        private HashSet<ITextViewLine> PerformLayout() {
            if (this.textView != null) {

                // Picks up any pending snapshot change before parameters are read, so the pass
                // lays out the current text.
                this.OnTextViewDocumentContentChangedForLayoutCellCaching(null);

                var parameters = this.CreateTextViewTextAreaLayoutProviderParameters();
                var textLines = new ObservableCollection<ITextViewLine>();
                    
                if (parameters.CanvasControl != null) {
                    // Create a text batch for geometry grouping per text layout
                    using (var textRenderBatch = parameters.CanvasControl.CreateTextBatch()) {
                        parameters.TextRenderBatch = textRenderBatch;

                        // Place the anchor line and fill the area above and below it
                        ReflowVendedLinesToMatchScrollState(textLines, parameters);
                        ReflowVendedLinesToTheTopObservingAdditionalLineStart(textLines, parameters);
                        RemoveFirstTopElementInSpace(textLines, parameters);
                        ReflowVendedLinesToTheBottomObservingAdditionalLineStart(textLines, parameters);

                        // Pulling lines down exposes space at the top, which the second upward
                        // fill and gap check then cover.
                        if (RemoveLastBottomElementInSpace(textLines, parameters)) {
                            ReflowVendedLinesToTheTopObservingAdditionalLineStart(textLines, parameters);
                            RemoveFirstTopElementInSpace(textLines, parameters);
                        }
                    }

                    // Remove lines that are not in the area bounds
                    RemoveInvisibleElements(textLines, parameters);

                    // The view receives the new lines together with the area size and default line
                    // height used for its store.
                    this.textView.VisibleViewLines = new VisibleViewLineStore(textLines, parameters.TextAreaSize, this.textView.DefaultLineHeight);

                    // Remove lines that are not in the area bounds
                    RemoveInvisibleElements(textLines, parameters);

                    // Must follow storing the visible lines, because the horizontal margin is
                    // computed from the view's visible lines.
                    var scrollStateChanged = this.UpdateScrollState(textLines, parameters);

                    // Marker tracking by moved lines runs only when word wrap is off.
                    if (!parameters.IsWordWrapEnabled)
                        this.textMarkerStore.TrackMovedViewLines(textLines);

                    this.UpdateViewLineChanges(parameters);
                    this.isLayoutValid = true;
                    // The host is asked to rearrange only when the view reports that its scroll
                    // state changed.
                    if (scrollStateChanged)
                        this.textView.TextAreaHost?.InvalidateArrange();
                    
                    // Schedule an update
                    parameters.CanvasControl.InvalidateRender();
                }
                // After UpdateViewLineChanges this set holds only the lines that left the view.
                return parameters.ExcludedLines;
            }
            return null;

        }
        
        /// <summary>
        /// Drops lines entirely above the top or starting below the bottom; when partial lines are
        /// not allowed, also drops any line after the first that crosses the bottom. Iterating
        /// backwards keeps removals from shifting indices still to be visited.
        /// </summary>
        private static void RemoveInvisibleElements(ObservableCollection<ITextViewLine> lines, TextViewTextAreaLayoutProviderParameters layoutParameters) {
            var textAreaSize = layoutParameters.TextAreaSize;
            for (var index = lines.Count - 1; index >= 0; index--) {
                var bounds = lines[index].Bounds;
                if ((bounds.Bottom <= 0) || (bounds.Top > textAreaSize.Height) || ((!layoutParameters.StackLines) && (index > 0) && (bounds.Bottom > textAreaSize.Height)))
                    lines.RemoveAt(index);
            }
        }
        
        /// <summary>
        /// Writes the anchor found by this pass back into the scroll state and adjusts the
        /// horizontal scroll, returning whether the view accepted a change.
        /// </summary>
        private bool UpdateScrollState(ObservableCollection<ITextViewLine> textLines, TextViewTextAreaLayoutProviderParameters layoutParameters) {
            var scrollState = layoutParameters.ScrollState;
            var lineCount = textLines.Count;

            if (lineCount > 0) {
                // The anchor is the first line whose top is on screen, or the first line when
                // every line starts above the area.
                var firstLine = textLines.FirstOrDefault(p => p.Bounds.Y >= 0) ?? textLines[0];
                scrollState.VerticalAnchorTextPosition = firstLine.StartPosition;
                scrollState.VerticalAnchorPlacement = TextViewVerticalAnchorPlacement.Top;
                // Y is measured from the top padding and negated because the anchor offset is
                // subtracted when the next pass places its lines, after adding the top padding.
                scrollState.VerticalAmountOffset = layoutParameters.TextAreaPadding.Top - firstLine.Bounds.Y;
            }

            // Adjust for large horizontal scroll state
            if ((scrollState.HorizontalAmount != 0) && ((lineCount == 0) || (this.textView.WordWrapMode != WordWrapMode.None))) {
                // Horizontal scroll is reset when nothing was laid out or when any wrap mode is
                // on.
                scrollState.HorizontalAmount = 0;
            }
            else if (this.equalizeHorizontalAmountOnNextInvalidation) {
                // If the text area width changed enough, adjust the horizontal scroll
                var horizontalMargin = this.CalculateHorizontalScrollMargin(layoutParameters.TextAreaSize.Width);
                if (horizontalMargin < 0) {
                    // Reduces the scroll by the margin without letting it go below 0.
                    scrollState.HorizontalAmount = Math.Max(0, scrollState.HorizontalAmount + horizontalMargin);
                }
            }

            var scrollStateChanged = this.textView.UpdateScrollState(scrollState);
            // Cleared on every pass, so one width change adjusts the horizontal scroll at most
            // once.
            this.equalizeHorizontalAmountOnNextInvalidation = false;
            return scrollStateChanged;
        }
        
        /// <summary>
        /// Shifts the lines up so that the first document line doesn't start below the top padding.
        /// </summary>
        /// <param name="lines">The collection of text view lines to evaluate.</param>
        /// <param name="layoutParameters">The <see cref="TextViewTextAreaLayoutProviderParameters" />.</param>
        private static void RemoveFirstTopElementInSpace(ObservableCollection<ITextViewLine> lines, TextViewTextAreaLayoutProviderParameters layoutParameters) {
            // Acts only when the first laid-out line is the first document line; every line moves
            // by the same amount, so their spacing is kept: a first line at Y 30 with top padding
            // 4 moves all lines up by 26.
            if (lines.Count > 0) {
                var firstLine = lines[0];
                if (firstLine.IsFirstLine) {
                    var spaceAmount = firstLine.Bounds.Y - layoutParameters.TextAreaPadding.Top;
                    if (spaceAmount > 0) {
                        foreach (TextViewLine line in lines) {
                            line.SetY(line.Y - spaceAmount, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shifts the lines down when the last document line leaves space at the bottom of the text area.
        /// </summary>
        /// <param name="lines">The collection of text view lines to evaluate.</param>
        /// <param name="layoutParameters">The <see cref="TextViewTextAreaLayoutProviderParameters" />.</param>
        /// <returns>
        /// Returns true if the lines were shifted down to fill the bottom of the text area.
        /// </returns>
        private static bool RemoveLastBottomElementInSpace(ObservableCollection<ITextViewLine> lines, TextViewTextAreaLayoutProviderParameters layoutParameters) {
            var additionalLineStartCollapsed = false;

            if (lines.Count > 0) {
                var lastLine = lines[lines.Count - 1];
                if (lastLine.IsLastLine) {
                    // If scrolling past the document end is not allowed, move the lines down to fill the bottom space
                    var scrollState = layoutParameters.ScrollState;
                    // When scrolling past the document end is allowed, the last line may end above
                    // the bottom and nothing is moved here.
                    if (!scrollState.CanScrollPastDocumentEnd) {
                        // A negative overflow is the gap below the last line: a bottom of 380 in a
                        // 400 high area gives −20, and every line moves down by 20.
                        var overflowAmount = lastLine.Bounds.Bottom - layoutParameters.TextAreaSize.Height;
                        if (overflowAmount < 0) {
                            foreach (TextViewLine line in lines) {
                                line.SetY(line.Y - overflowAmount, true);
                            }
                        }
                        // True only when lines were moved down, which tells PerformLayout to
                        // refill above.
                        additionalLineStartCollapsed = (overflowAmount < 0);
                    }

                    // Evaluate spacer
                    var bottomSpaceAmount = lastLine.Bounds.Y + lastLine.BottomMargin;
                    if (bottomSpaceAmount < 0) {
                        foreach (TextViewLine line in lines) {
                            line.SetY(line.Y - bottomSpaceAmount, true);
                        }
                    }
                }
            }
            return additionalLineStartCollapsed;
        }

        /// <summary>
        /// Creates the anchor line. The vertical amount is the negated stored offset plus a base
        /// for the placement: top padding, half the height, or height less bottom padding. Example:
        /// Top placement, offset 12, top padding 4 gives 4 − 12 = −8, so the line's top sits 8
        /// pixels above the area; UpdateScrollState later stores 4 − (−8) = 12 again.
        /// </summary>
        private void ReflowVendedLinesToMatchScrollState(ObservableCollection<ITextViewLine> textLinesArea, TextViewTextAreaLayoutProviderParameters layoutParameters) {
            var scrollState = layoutParameters.ScrollState;

            // Get the vertical value
            var verticalAmount = -scrollState.VerticalAmountOffset;
            switch (scrollState.VerticalAnchorPlacement) {
            case TextViewVerticalAnchorPlacement.TextTop:
            case TextViewVerticalAnchorPlacement.Top:
                verticalAmount += layoutParameters.TextAreaPadding.Top;
                break;
            case TextViewVerticalAnchorPlacement.TextCenter:
            case TextViewVerticalAnchorPlacement.Center:
                verticalAmount += layoutParameters.TextAreaSize.Height / 2;
                break;
            case TextViewVerticalAnchorPlacement.TextBottom:
            case TextViewVerticalAnchorPlacement.Bottom:
                verticalAmount += layoutParameters.TextAreaSize.Height - layoutParameters.TextAreaPadding.Bottom;
                break;
            }

            // Select a start line and move forward
            var maxLineCharacterIndex = this.textSnapshot.Lines.Count - 1;
            var lineEnd = new TextPosition(maxLineCharacterIndex, this.textSnapshot.Lines[maxLineCharacterIndex].Length, false);
            var lineStartPosition = TextPosition.First(scrollState.VerticalAnchorTextPosition, lineEnd);

            var offset = this.textSnapshot.PositionToOffset(lineStartPosition);
            var firstLine = CreateTextViewLineFromSnapshotMapping(layoutParameters, offset, lineStartPosition.HasFarAffinity, lineStartPosition, verticalAmount, scrollState.VerticalAnchorPlacement);
            if (firstLine != null)
                textLinesArea.Add(firstLine);
        }
        
        /// <summary>
        /// Prepends lines above the top line until a line's top goes above the area or the first
        /// document line is reached. Each is found by the offset just before the current top line's
        /// start, with far affinity, and placed Bottom-anchored at that line's top so the two
        /// touch.
        /// </summary>
        private void ReflowVendedLinesToTheTopObservingAdditionalLineStart(ObservableCollection<ITextViewLine> textLinesArea, TextViewTextAreaLayoutProviderParameters layoutParameters) {
            var topLine = textLinesArea.FirstOrDefault();
            if (topLine == null)
                return;

            var verticalAmount = topLine.Bounds.Y;
            while ((verticalAmount >= 0) && (!topLine.IsFirstLine)) {
                topLine = CreateTextViewLineFromSnapshotMapping(layoutParameters, topLine.StartOffset - 1, true, null, verticalAmount, TextViewVerticalAnchorPlacement.Bottom);
                if (topLine == null)
                    return;

                verticalAmount = topLine.Bounds.Y;
                textLinesArea.Insert(0, topLine);
            }

        }

        /// <summary>
        /// Appends lines below until the area height is passed, the last document line is reached,
        /// or a line reaches the end of the owning range. Each starts at the previous line's end
        /// including its terminator and is placed Top-anchored at that line's bottom.
        /// </summary>
        private void ReflowVendedLinesToTheBottomObservingAdditionalLineStart(ObservableCollection<ITextViewLine> textLinesArea, TextViewTextAreaLayoutProviderParameters layoutParameters) {
            var bottomLine = textLinesArea.LastOrDefault();
            if (bottomLine == null)
                return;
        
            var verticalAmount = bottomLine.Bounds.Bottom;

            var textAreaSize = layoutParameters.TextAreaSize;
            var additionalLineStart = layoutParameters.OwningTextRange;
            while ((verticalAmount <= textAreaSize.Height) && (!bottomLine.IsLastLine)) {
                // A deleted owning range imposes no limit on how far lines are appended.
                if ((!additionalLineStart.IsDeleted) && (bottomLine.EndOffsetIncludingLineTerminator >= additionalLineStart.EndOffset)) {
                    break;
                }
                
                bottomLine = CreateTextViewLineFromSnapshotMapping(layoutParameters, bottomLine.EndOffsetIncludingLineTerminator, true, null, verticalAmount, TextViewVerticalAnchorPlacement.Top);
                if (bottomLine == null)
                    return;

                verticalAmount = bottomLine.Bounds.Bottom;
                textLinesArea.Add(bottomLine);
            }
        }
        
        /// <summary>
        /// In DEBUG builds, checks that lines run in order without overlap: each start must be past
        /// the previous end, or may equal it for a wrapped continuation. Calls are removed in other
        /// builds.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void AssertEqualCountOfAdornedLinesAndTheirOffsets(ObservableCollection<ITextViewLine> lines) {
            if (lines.Count > 0) {
                var lastEnd = lines[0].StartOffset - 1;
                foreach (var item in lines) {
                    if (item.StartOffset < lastEnd + (item.IsWrapped ? 0 : 1))
                        throw new InvalidOperationException();
                    lastEnd = item.EndOffset;
                }
            }
        }
        
        public ITextSnapshot TextSnapshot {
            get {
                return this.textSnapshot;
            }
        }
        
        /// <summary>
        /// Builds parameters on demand and vends the line for an offset without a vertical anchor,
        /// so its Y is whatever the store or the layout gave it.
        /// </summary>
        public ITextViewLine GetTextViewLineForOffset(int offset, bool hasFarAffinity) {
            var parameters = CreateTextViewTextAreaLayoutProviderParameters();
            return CreateTextViewLineFromSnapshotMapping(parameters, offset, hasFarAffinity, null, 0, null);
        }
        
        /// <summary>
        /// Clears both stores, so every line and marker is rebuilt on the next layout pass.
        /// </summary>
        public void OnInvalidateLayoutCache() {
            // Update the line vendor as well
            this.textLineStore.InvalidateCache();

            // Update the marker vendor as well
            this.textMarkerStore.InvalidateCache();

            this.isLayoutValid = false;
        }
        
        /// <summary>
        /// Forces a new pass on the next UpdateLayout while keeping cached lines for reuse.
        /// </summary>
        public void InvalidateLayout() {
            this.isLayoutValid = false;
        }
        
        /// <summary>
        /// Layout stays valid only if the height is unchanged and either the width is unchanged or
        /// wrap is off. A width change also schedules horizontal equalization; with wrap on the
        /// caches are cleared. Without wrap, a still-valid layout only refreshes scroll bars,
        /// unless lines now fit with less horizontal scroll, which invalidates it.
        /// </summary>
        public void OnTextAreaSizeChanged(Size previousSize, Size currentSize) {
            if (this.textView == null)
                return;

            var isWidthChanged = (previousSize.Width != currentSize.Width);
            var isHeightChanged = (previousSize.Height != currentSize.Height);
            var isWordWrapEnabled = (this.textView.WordWrapMode != WordWrapMode.None);

            // The compound assignment never turns an invalid layout valid; it can only clear the
            // flag.
            this.isLayoutValid &= !isHeightChanged && !(isWidthChanged & isWordWrapEnabled);

            if (!isWidthChanged)
                return;

            this.equalizeHorizontalAmountOnNextInvalidation = true;

            if (!this.isLayoutValid) {
                // Wrapped lines must be laid out again
                if (isWordWrapEnabled)
                    this.OnInvalidateLayoutCache();
                return;
            }

            if (this.CalculateHorizontalScrollMargin(currentSize.Width) >= 0) {
                this.textView.UpdateScrollBars();
                return;
            }

            this.isLayoutValid = false;
        }

        /// <summary>
        /// A deleted range or one from another document clears every cache; otherwise only lines in
        /// the range are dropped from the store.
        /// </summary>
        public void InvalidateRange(TextSnapshotRange snapshotRange) {
            if ((snapshotRange.IsDeleted) || (snapshotRange.Snapshot.Document != this.TextSnapshot.Document)) {
                this.OnInvalidateLayoutCache();
                return;
            }

            this.textLineStore.InvalidateRange((TextRange)snapshotRange);
            this.isLayoutValid = false;
        }

        /// <summary>
        /// Runs a pass through the canvas control, notifies the host and the view, then records
        /// text, size and scroll state for the next event and trims the line store to the visible
        /// lines. Returns true only when a pass ran; the finally block resets the re-entry flag
        /// even if layout throws.
        /// </summary>
        public bool UpdateLayout() {
            if ((!this.isLayoutValid) && (!this.isUpdatingLayout) && (this.textView != null)) {
                try {
                    this.isUpdatingLayout = true;

                    HashSet<ITextViewLine> removedLines = null;
                    var canvasControl = this.textView.CanvasControl;
                    if (canvasControl != null)
                        removedLines = canvasControl.ExecuteFunc<HashSet<ITextViewLine>>(this.PerformLayout);

                    if (this.textView.TextAreaHost != null)
                        this.textView.TextAreaHost.OnLayoutUpdated();

                    var eventArgs = new TextViewTextAreaLayoutEventArgs(this.textView, removedLines, this.isTextChanged, this.previousTextAreaSize, this.previousScrollState);
                    this.textView.OnTextAreaLayout(eventArgs);

                    // Cleared only after the event has been raised, so handlers see whether this
                    // pass followed a text change.
                    this.isTextChanged = false;
                    this.previousTextAreaSize = this.textView.TextAreaSize;
                    this.previousScrollState = this.textView.ScrollState;
                    this.textLineStore.RetainViewLines(this.textView.VisibleViewLines);
                    return true;
                }
                finally {
                    this.isUpdatingLayout = false;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Moves to the document's current snapshot and does nothing when it is unchanged. A change
        /// with a replacement operation index clears every cache; other changes map cached lines
        /// and markers onto the new snapshot and only mark layout invalid. PerformLayout calls it
        /// with null first, which takes the mapping branch.
        /// </summary>
        public void OnTextViewDocumentContentChangedForLayoutCellCaching(ITextChange textChange = null) {
            if (this.textView == null)
                return;

            var previousSnapshot = this.textSnapshot;

            this.textSnapshot = this.textView.SyntaxEditor.Document.CurrentSnapshot;

            if (this.textSnapshot != previousSnapshot) {
                this.isTextChanged = true;

                if ((textChange != null) && (textChange.LastTextReplacementOperationIndex != -1)) {
                    this.OnInvalidateLayoutCache();
                }
                else {
                    this.textLineStore.MapViewLines(previousSnapshot, this.textSnapshot);
                    this.textMarkerStore.EvaluateTrackingMarkers(previousSnapshot, this.textSnapshot);
                    this.isLayoutValid = false;
                }
            }
        }
        
        public TextMarkerStoreManager Markers {
            get {
                return this.textMarkerStore;
            }
        }

        /// <summary>
        /// Per-pass settings read from the view; ExcludedLines doubles as the working set of lines
        /// visible before the pass.
        /// </summary>
        private class TextViewTextAreaLayoutProviderParameters {
            /// <summary>
            /// Copied from ArePartiallyVisibleViewLinesAllowed; when false, RemoveInvisibleElements
            /// drops lines that cross the bottom edge.
            /// </summary>
            public bool StackLines { get; set; }
            public CanvasControl CanvasControl { get; set; }
            public ITagAggregator<IClassificationTag> ClassificationTagAggregator { get; set; }
            public string DefaultFontFamilyName { get; set; }
            public float DefaultFontSize { get; set; }
            public FontStyles DefaultFontStyle { get; set; }
            public FontWeights DefaultFontWeight { get; set; }
            public Color DefaultForegroundColor { get; set; }
            public IHighlightingStyleRegistry HighlightingStyleRegistry { get; set; }
            public ITagAggregator<IIntraLineSpacerTag> IntraLineSpacerTagAggregator { get; set; }
            public ITagAggregator<IIntraTextSpacerTag> IntraTextSpacerTagAggregator { get; set; }
            /// <summary>
            /// Derived from the wrapping value rather than stored, so it always agrees with it.
            /// </summary>
            public bool IsWordWrapEnabled {
                get {
                    return this.TextLayoutWrapping != TextLayoutWrapping.None;
                }
            }
            /// <summary>
            /// Starts as the previously visible lines and ends holding only those no longer
            /// visible.
            /// </summary>
            public HashSet<ITextViewLine> ExcludedLines { get; set; }
            /// <summary>
            /// Appending lines stops once they reach this range's end, unless the range is deleted.
            /// </summary>
            public TextRange OwningTextRange { get; set; }
            public TextViewScrollState ScrollState { get; set; }
            public int TabSize { get; set; }
            public Padding TextAreaPadding { get; set; }
            public Size TextAreaSize { get; set; }
            /// <summary>
            /// Set only while PerformLayout's batch is open; CreateTextLayout formats into it.
            /// </summary>
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            public IDisposable TextRenderBatch { get; set; }
            public TextLayoutWrapping TextLayoutWrapping { get; set; }
            public ITagAggregator<IUnusedRegionTag> UnusedRegionTagAggregator { get; set; }
            public int WrappedLineIndentAmount { get; set; }
        }
    }
}
