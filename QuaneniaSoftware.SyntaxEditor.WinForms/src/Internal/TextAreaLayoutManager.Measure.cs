#define CODE_ANALYSIS
namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

/// <content>
/// Provides layout logic for a <see cref="TextArea"/>.
/// </content>
internal partial class TextAreaLayoutManager {
	#region Fields

	private ITextSnapshot snapshot;
	/// <summary>
	/// When set, layout uses this size and starts with no initial view lines, so nothing is
	/// reported as removed.
	/// </summary>
	private readonly Size? textAreaSizeOverride;
	private bool hasSnapshotChanged;
	private bool isLayoutValid;
	/// <summary>
	/// Guards against a layout pass starting again from inside itself, for example from the layout
	/// event handlers.
	/// </summary>
	private bool isLayoutInProgress;
	private TextViewScrollState? previousScrollState;
	private Size? previousTextAreaSize;
	/// <summary>
	/// Set when the width changes, and consumed by the next scroll state update, which may pull
	/// back the horizontal scroll.
	/// </summary>
	private bool isHorizontalAdjustmentPending;
	private readonly TextView textView;
	private readonly ViewLineGenerator viewLineGenerator;
	private readonly TextAreaInformationCalculator textAreaInformationCalculator;

	#endregion // Fields

	/// <summary>
	/// Initializes a new instance of the <see cref="TextAreaLayoutManager"/> class.
	/// </summary>
	/// <param name="textView">The text view to lay out.</param>
	/// <param name="snapshot">The initial text snapshot.</param>
	/// <param name="textAreaSizeOverride">An optional size to use instead of the text area size.</param>
	public TextAreaLayoutManager(TextView textView, ITextSnapshot snapshot, Size? textAreaSizeOverride = null) {
		if (snapshot == null)
			throw new ArgumentNullException(nameof(snapshot));

		this.textView = textView;
		this.snapshot = snapshot;
		this.textAreaSizeOverride = textAreaSizeOverride;
		viewLineGenerator = new ViewLineGenerator();
		textAreaInformationCalculator = new TextAreaInformationCalculator();
	}

	/// <summary>
	/// Gets the text snapshot that is laid out.
	/// </summary>
	public ITextSnapshot Snapshot {
		get { return snapshot; }
	}

	/// <summary>
	/// Gets the text area information calculator.
	/// </summary>
	public TextAreaInformationCalculator InformationCalculator {
		get { return textAreaInformationCalculator; }
	}

	#region Measurement and Arrangement

    private LayoutContext CreateLayoutContext() {

		// Determine the text wrapping
		WordWrapMode wordWrapMode = textView.WordWrapMode;
		TextLayoutWrapping textWrapping = TextLayoutWrapping.None;
		if (wordWrapMode == WordWrapMode.Word)
			textWrapping = TextLayoutWrapping.Word;
		else if (wordWrapMode == WordWrapMode.Character)
			textWrapping = TextLayoutWrapping.Character;

		// Create the layout context to use for one pass
		LayoutContext layoutContext = new LayoutContext();
		layoutContext.PartiallyVisibleViewLinesAllowed = textView.ArePartiallyVisibleViewLinesAllowed;
		layoutContext.CanvasControl = textView.CanvasControl;
		layoutContext.ClassificationTagAggregator = textView.ClassificationTagAggregator;
		layoutContext.DefaultFontFamilyName = textView.DefaultFontFamilyName;
		layoutContext.DefaultFontSize = textView.DefaultFontSize;
		layoutContext.DefaultFontStyle = textView.DefaultFontStyle;
		layoutContext.DefaultFontWeight = textView.DefaultFontWeight;
		layoutContext.DefaultForegroundColor = textView.DefaultForegroundColor;
		layoutContext.HighlightingStyleRegistry = textView.HighlightingStyleRegistry;
		layoutContext.IntraLineSpacerTagAggregator = textView.IntraLineSpacerTagAggregator;
		layoutContext.IntraTextSpacerTagAggregator = textView.IntraTextSpacerTagAggregator;
		// Copied into a new set because UpdateViewLineStates removes entries from it while marking
		// changes.
		layoutContext.InitialViewLines = new HashSet<ITextViewLine>(textAreaSizeOverride != null ? new ITextViewLine[0] : (IEnumerable<ITextViewLine>)textView.VisibleViewLines);
		layoutContext.RenderableTextRange = textView.RenderableTextRange;
		layoutContext.ScrollState = textView.ScrollState;
		layoutContext.TabSize = ((ITextDocument)textView.SyntaxEditor.Document).TabSize;
		layoutContext.TextAreaPadding = textView.TextAreaPadding;
		layoutContext.TextAreaSize = (textAreaSizeOverride != null ? textAreaSizeOverride.GetValueOrDefault() : textView.TextAreaSize);
		layoutContext.TextWrapping = textWrapping;
		layoutContext.UnusedRegionTagAggregator = textView.UnusedRegionTagAggregator;
		layoutContext.WrappedLineIndentAmount = textView.WrappedLineIndentAmount;

		return layoutContext;
	}

	/// <summary>
	/// Returns an <see cref="ITextViewLine"/> for the specified offset in the document.
	/// </summary>
	/// <param name="offset">The offset of the position.</param>
	/// <param name="farAffinity"><see langword="true"/> for far affinity; otherwise, <see langword="false"/>.</param>
	/// <returns>An <see cref="ITextViewLine"/> or <see langword="null"/> if the offset is out of range.</returns>
	public ITextViewLine MoveToViewLine(int offset, bool farAffinity) {
		LayoutContext layoutContext = CreateLayoutContext();
		return GetViewLine(layoutContext, offset, farAffinity, null, 0, null);
	}

	/// <summary>
	/// Notifies the layout manager to invalidate the measurement phase.
	/// </summary>
	public void InvalidateMeasure() {
		// Cached view lines and line metrics depend on fonts, width and text, so both are dropped
		// together.
		viewLineGenerator.Clear();
		textAreaInformationCalculator.Clear();
		isLayoutValid = false;
	}

	/// <summary>
	/// Notifies the layout manager to invalidate the arrangement phase.
	/// </summary>
	public void InvalidateArrange() {
		isLayoutValid = false;
	}

	/// <summary>
	/// Called when the size of the text area changed.
	/// </summary>
	/// <param name="oldSize">The old size.</param>
	/// <param name="newSize">The new size.</param>
	public void OnTextAreaSizeChanged(Size oldSize, Size newSize) {
		if (textView == null)
			return;

		bool isWidthChanged = (oldSize.Width != newSize.Width);
		bool isHeightChanged = (oldSize.Height != newSize.Height);
		bool isWordWrapped = (textView.WordWrapMode != WordWrapMode.None);
		// A height change always invalidates layout. A width change invalidates it only when lines
		// wrap, since wrapping positions depend on the width.
		isLayoutValid &= !isHeightChanged && !(isWidthChanged && isWordWrapped);
		if (!isWidthChanged)
			return;

		isHorizontalAdjustmentPending = true;
		if (!isLayoutValid) {
			if (isWordWrapped)
				InvalidateMeasure();
			return;
		}

		// A negative amount means the scroll has gone past the widest line for the new width, so
		// layout must run to pull it back; otherwise only the scroll bars need refreshing.
		if (GetHorizontalAmount(newSize.Width) >= 0)
			textView.RaiseScrollBarUpdateRequested();
		else
			isLayoutValid = false;
	}

    /// <summary>
    /// Called when the specified range text changed.
    /// </summary>
    /// <param name="textSnapshotRange">The text snapshot range.</param>
    public void OnTextChanged(TextSnapshotRange textSnapshotRange) {
		// Incremental updates apply only to live ranges of the same document; otherwise all cached
		// lines are discarded.
		if ((textSnapshotRange.IsDeleted == false) && (textSnapshotRange.Snapshot.Document == Snapshot.Document))
			viewLineGenerator.OnTextChanged((TextRange)textSnapshotRange);
		else
			InvalidateMeasure();

		isLayoutValid = false;
	}

	/// <summary>
	/// Performs the measurement phase of layout.
	/// </summary>
	/// <returns><c>true</c> if a layout pass was performed; otherwise, <c>false</c>.</returns>
	public bool PerformMeasure() {
		// Returns false without work when layout is already valid, a pass is running, or there is
		// no view.
		if (isLayoutValid || isLayoutInProgress || (textView == null))
			return false;

		try {
			isLayoutInProgress = true;

			// Measure the view lines on the canvas control
			HashSet<ITextViewLine> initialViewLines = null;
			var canvasControl = textView.CanvasControl;
			if (canvasControl != null)
				initialViewLines = MeasureViewLines();

			textView.OnBeforeLayout();

			// Raise the event and permit parties to perform content layout updates
			var eventArgs = new TextViewTextAreaLayoutEventArgs(textView, initialViewLines, hasSnapshotChanged, previousTextAreaSize.GetValueOrDefault(), previousScrollState);
			textView.RaiseTextAreaLayout(eventArgs);

			// Remember the state of this pass
			hasSnapshotChanged = false;
			// These values are captured after the event so the next pass reports changes relative
			// to this one.
			previousTextAreaSize = textView.TextAreaSize;
			previousScrollState = textView.ScrollState;
			// Lines no longer visible are handed back to the generator's cache.
			viewLineGenerator.ReleaseUnusedViewLines(textView.VisibleViewLines);

			return true;
		}
		finally {
			isLayoutInProgress = false;
		}
	}

	/// <summary>
	/// Updates the text snapshot from the document.
	/// </summary>
	/// <param name="textChange">The text change that caused the update, if any.</param>
	public void UpdateTextSnapshot(ITextChange textChange = null) {
		if (textView == null)
			return;

		ITextSnapshot oldSnapshot = snapshot;
		snapshot = ((ITextDocument)textView.SyntaxEditor.Document).CurrentSnapshot;
		if (snapshot == oldSnapshot)
			return;

		hasSnapshotChanged = true;
		// Without a replacement operation the caches can be translated to the new snapshot;
		// replacements force a full re-measure.
		if ((textChange == null) || (textChange.LastTextReplacementOperationIndex == -1)) {
			viewLineGenerator.OnSnapshotChanged(oldSnapshot, snapshot);
			textAreaInformationCalculator.OnSnapshotChanged(oldSnapshot, snapshot);
			isLayoutValid = false;
		}
		else {
			InvalidateMeasure();
		}
	}

    private HashSet<ITextViewLine> MeasureViewLines() {
		if (textView == null)
			return null;

		// Picks up the latest snapshot first so lines are never measured against stale text.
		UpdateTextSnapshot(null);
		LayoutContext layoutContext = CreateLayoutContext();
		var viewLines = new ObservableCollection<ITextViewLine>();
		if (layoutContext.CanvasControl != null) {
			using (IDisposable textBatch = layoutContext.CanvasControl.CreateTextBatch()) {
				layoutContext.TextBatch = textBatch;

				// Build the view lines around the vertical anchor
				InsertAnchorViewLine(viewLines, layoutContext);
				InsertPreviousViewLines(viewLines, layoutContext);
				AlignFirstViewLine(viewLines, layoutContext);
				InsertSubsequentViewLines(viewLines, layoutContext);
				if (AlignLastViewLine(viewLines, layoutContext)) {
					InsertPreviousViewLines(viewLines, layoutContext);
					AlignFirstViewLine(viewLines, layoutContext);
				}
			}

			// Lines are trimmed both before and after building the visible collection, since that
			// constructor may reposition them.
			RemoveInactiveViewLines(viewLines, layoutContext);
			textView.VisibleViewLines = new ViewLineCollection(viewLines, layoutContext.TextAreaSize, textView.DefaultLineHeight);
			RemoveInactiveViewLines(viewLines, layoutContext);

			bool isScrollStateChanged = UpdateScrollState(viewLines, layoutContext);
			// Line width metrics are kept only without wrapping, since wrapped lines never exceed
			// the area width.
			if (!layoutContext.IsWordWrapEnabled)
				textAreaInformationCalculator.Update(viewLines);

			UpdateViewLineStates(layoutContext);
			isLayoutValid = true;
			if (isScrollStateChanged)
				textView.InvalidateArrange();

			layoutContext.CanvasControl.InvalidateRender();
		}

		return layoutContext.InitialViewLines;
	}

	private void UpdateViewLineStates(LayoutContext layoutContext) {
		// The initial view lines that are no longer visible are left over
		HashSet<ITextViewLine> removedViewLines = layoutContext.InitialViewLines;

		foreach (ViewLine viewLine in textView.VisibleViewLines) {
			// What remains in the set afterwards is exactly the lines that left the view.
			bool wasVisible = removedViewLines.Remove(viewLine);
			if (wasVisible)
				viewLine.Change = (viewLine.TranslationY != 0 ? TextViewLineChange.Translated : TextViewLineChange.None);

			Rectangle bounds = viewLine.Bounds;
			viewLine.Visibility = ((bounds.Y >= 0) && (bounds.Bottom <= layoutContext.TextAreaSize.Height) ? TextViewLineVisibility.FullyVisible : TextViewLineVisibility.PartiallyVisible);

			if (!wasVisible)
				viewLine.Change = TextViewLineChange.AddedOrUpdated;
		}

		foreach (ViewLine viewLine in removedViewLines) {
			viewLine.Change = TextViewLineChange.Removed;
			viewLine.Visibility = TextViewLineVisibility.Hidden;
		}
	}

	private bool UpdateScrollState(ObservableCollection<ITextViewLine> viewLines, LayoutContext layoutContext) {
		TextViewScrollState scrollState = layoutContext.ScrollState;
		int count = viewLines.Count;

		// Anchor to the first view line that starts within the text area
		if (count > 0) {
			// Anchors to the first line whose top is on screen, or to the first line when all
			// start above, so the next pass rebuilds from the same text position.
			ITextViewLine anchorViewLine = viewLines.FirstOrDefault(viewLine => viewLine.Bounds.Y >= 0) ?? viewLines[0];
			scrollState.VerticalAnchorTextPosition = anchorViewLine.StartPosition;
			scrollState.VerticalAnchorPlacement = TextViewVerticalAnchorPlacement.Top;
			scrollState.VerticalAmountOffset = layoutContext.TextAreaPadding.Top - anchorViewLine.Bounds.Y;
		}

		// The horizontal scroll resets when there are no lines or lines wrap; otherwise a pending
		// resize may pull it back, never below zero.
		if ((scrollState.HorizontalAmount != 0) && ((count == 0) || (textView.WordWrapMode != WordWrapMode.None))) {
			scrollState.HorizontalAmount = 0;
		}
		else if (isHorizontalAdjustmentPending) {
			int horizontalAmount = GetHorizontalAmount(layoutContext.TextAreaSize.Width);
			if (horizontalAmount < 0)
				scrollState.HorizontalAmount = Math.Max(0, scrollState.HorizontalAmount + horizontalAmount);
		}

		bool isChanged = textView.SetScrollStateSilently(scrollState);
		isHorizontalAdjustmentPending = false;
		return isChanged;
	}
	#endregion // Measurement and Arrangement

	#region Nested Types

	/// <summary>
	/// Holds the settings that are captured for one layout pass.
	/// </summary>
	private class LayoutContext {
		public bool PartiallyVisibleViewLinesAllowed { get; set; }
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
		public bool IsWordWrapEnabled {
			get { return TextWrapping != TextLayoutWrapping.None; }
		}
		public HashSet<ITextViewLine> InitialViewLines { get; set; }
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

	#endregion // Nested Types
}
