namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Analysis;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.Text.Tagging.Implementation;
	using QuaneniaSoftware.Text.Utility;
	using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
	using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation;
	using QuaneniaSoftware.UI.WinForms.Input;
	using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;
	using Range = QuaneniaSoftware.Text.Utility.Range;

	/// <summary>
	/// Represents a view of a <see cref="SyntaxEditor"/>'s document: its margins, text area, adornments and scroll bars. The
	/// text area and margins are drawn on a canvas control, and the scroll bars are controls, that the view places in the editor.
	/// </summary>
	public class EditorView : TextView, IEditorView {

		private CaretAdornmentManager caretAdornmentManager;
		private bool canSplitHorizontally;
		private ITagAggregator<IClassificationTag> classificationTagAggregator;
		private CollapsedRegionManager collapsedRegionManager;
		private IEditorDocument document;
		private EditorViewGestureHandler gestureHandler;
		private IEditorSearchOptions highlightedResultSearchOptions;
		private EditorViewImeHandler imeHandler;
		private ITagAggregator<IIntraLineSpacerTag> intraLineSpacerTagAggregator;
		private ITagAggregator<IIntraTextSpacerTag> intraTextSpacerTagAggregator;
		private bool isActive;
		private bool isClosed;
		private bool isPointerSelecting;

		/// <summary>
		/// Whether a press in the selection may start a drag of its text, and where it was.
		/// </summary>
		private bool isDragPending;
		private Point dragStartLocation;
		private EditorViewMarginCollection margins;
		private readonly OverlayPaneCollection overlayPanes;
		private EditorViewPlacement placement;
		private readonly TextPositionFinder positionFinder;
		private Rectangle scrollableContentHostBounds;
		private readonly ScrollBarBlock scrollBarBlock;
		private readonly ScrollBarSplitter scrollBarSplitter;
		private readonly ViewScroller scroller;
		private readonly EditorViewSelection selection;
		private Rectangle textAreaViewportBounds;
		private ITagAggregator<IUnusedRegionTag> unusedRegionTagAggregator;

		/// <summary>
		/// Occurs when the value of <see cref="HighlightedResultSearchOptions"/> changes.
		/// </summary>
		public event EventHandler HighlightedResultSearchOptionsChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorView"/> class.
		/// </summary>
		/// <param name="syntaxEditor">The <see cref="SyntaxEditor"/> that owns the view.</param>
		/// <param name="placement">Where the view sits in the editor.</param>
		public EditorView(SyntaxEditor syntaxEditor, EditorViewPlacement placement) : base(syntaxEditor, syntaxEditor.Document.CurrentSnapshot) {
			this.placement = placement;
			selection = new EditorViewSelection(this);
			positionFinder = new TextPositionFinder(this);
			scroller = new ViewScroller(this);
			overlayPanes = new OverlayPaneCollection(this);

			// The scroll bar block and the split button sit beside the scroll bars, drawn by the editor.
			scrollBarBlock = new ScrollBarBlock();
			scrollBarSplitter = new ScrollBarSplitter();
			Children.Add(scrollBarBlock);
			Children.Add(scrollBarSplitter);

			// The layers of the text area, bottom up, and the canvas's own children: margins and adornments
			ExtensionHost.AddLayer(new SelectionLayer());
			ExtensionHost.AddLayer(new HighlightingStyleLayer());
			ExtensionHost.AddLayer(new TextLayer());
			CanvasControl.Cursor = Cursors.IBeam;
			CanvasControl.MouseDown += OnCanvasMouseDown;
			CanvasControl.MouseMove += OnCanvasMouseMove;
			CanvasControl.MouseUp += OnCanvasMouseUp;
			CanvasControl.MouseLeave += OnCanvasMouseLeave;
			CanvasControl.MouseDoubleClick += OnCanvasMouseDoubleClick;

			syntaxEditor.ViewSelectionChanged += OnSyntaxEditorViewSelectionChanged;

			RecreateMargins();
			CreateCollapsedRegionManager();
			CollapsedMarkerIntraTextAdornmentManager.New(this);
			SquiggleAdornmentManager.Create(this);
			new DelimiterHighlightAdornmentManager(this);
			// At a new document, the managers above follow it before the view, which lays it out, and the view's taggers after
			syntaxEditor.DocumentChanged += OnSyntaxEditorDocumentChanged;
			AttachToDocument(syntaxEditor.Document);
			caretAdornmentManager = CaretAdornmentManager.New(this);
			CurrentLineHighlightManager.New(this);
			new ColumnGuidesLayerAdornmentManager(this);
			new IndentationGuideAdornmentManager(this);
		}

		#region Document

		private void AttachToDocument(IEditorDocument newDocument) {
			document = newDocument;
			if (document != null) {
				document.EditorViews.Add(this);
				classificationTagAggregator = CreateTagAggregator<IClassificationTag>();
				classificationTagAggregator.TagsChanged += OnClassificationTagsChanged;
				intraLineSpacerTagAggregator = CreateTagAggregator<IIntraLineSpacerTag>();
				intraTextSpacerTagAggregator = CreateTagAggregator<IIntraTextSpacerTag>();
				unusedRegionTagAggregator = CreateTagAggregator<IUnusedRegionTag>();
			}
		}

		/// <summary>
		/// Makes the manager of the collapsed regions that the view hides, which follows the tags of the editor's document.
		/// </summary>
		private void CreateCollapsedRegionManager() {
			if (collapsedRegionManager != null) {
				collapsedRegionManager.RegionsChanged -= OnCollapsedRegionsChanged;
				collapsedRegionManager.Close();
			}
			collapsedRegionManager = new CollapsedRegionManager(this);
			collapsedRegionManager.RegionsChanged += OnCollapsedRegionsChanged;
		}

		private void OnCollapsedRegionsChanged(object sender, TextSnapshotRangeEventArgs e) {
			RenderManager.OnTextChanged(e.SnapshotRange);
			InvalidateRender();
		}

		private void OnClassificationTagsChanged(object sender, TagsChangedEventArgs e) {
			RenderManager.InvalidateMeasure();
			InvalidateRender();
		}

		private void DetachFromDocument() {
			if (classificationTagAggregator != null)
				classificationTagAggregator.TagsChanged -= OnClassificationTagsChanged;
			if (document != null)
				document.EditorViews.Remove(this);
			document = null;
			classificationTagAggregator = null;
			intraLineSpacerTagAggregator = null;
			intraTextSpacerTagAggregator = null;
			unusedRegionTagAggregator = null;
		}

		private void OnSyntaxEditorDocumentChanged(object sender, EditorDocumentChangedEventArgs e) {
			DetachFromDocument();
			AttachToDocument(SyntaxEditor.Document);
			// The view shows the new document's snapshot before its collapsed-region manager reads its first ranges from it
			RenderManager.UpdateTextSnapshot();
			CreateCollapsedRegionManager();
			RenderManager.InvalidateMeasure();
			selection.SelectRange(TextPosition.Zero, TextPosition.Zero, SelectionModes.ContinuousStream);
			SetScrollStateSilently(default(TextViewScrollState));
			InvalidateRender();
		}

		/// <summary>
		/// Follows a change of the document's text: the lines that changed are laid out again and the selection moves with the text.
		/// </summary>
		/// <param name="e">The data of the change.</param>
		internal void NotifySnapshotChanged(EditorSnapshotChangedEventArgs e) {
			if (isClosed || (e == null))
				return;
			RenderManager.UpdateTextSnapshot(e.TextChange);
			collapsedRegionManager?.OnEditorSnapshotChanged(e);
			if (e.NewSnapshot != null)
				RenderManager.OnTextChanged(new TextSnapshotRange(e.NewSnapshot, 0, e.NewSnapshot.Length));
			selection.OnDocumentTextChanged(e);
			InvalidateRender();
		}

		#endregion

		#region Layout

		/// <summary>
		/// Creates the collection of the view's children.
		/// </summary>
		/// <returns>A <see cref="UIElementCollection"/>.</returns>
		protected override IList CreateChildren() => new UIElementCollection(this);

		/// <summary>
		/// Measures the view: it takes the whole size it is given.
		/// </summary>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			scrollBarBlock.Measure(g, availableSize);
			scrollBarSplitter.Measure(g, availableSize);
			return availableSize;
		}

		/// <summary>
		/// Places the scroll bars, the canvas and the margins, and the elements beside the scroll bars.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize) {
			LayoutView(finalSize);
			return finalSize;
		}

		/// <summary>
		/// Lays the view out again in its current size.
		/// </summary>
		internal void LayoutView() {
			LayoutView(Bounds.Size);
			InvalidateRender();
		}

		private void LayoutView(Size size) {
			SyntaxEditor editor = SyntaxEditor;
			if ((editor == null) || isClosed)
				return;

			QuaneniaSoftware.UI.WinForms.Controls.ScrollBar verticalScrollBar = scroller.GetVerticalScrollBar();
			QuaneniaSoftware.UI.WinForms.Controls.ScrollBar horizontalScrollBar = scroller.GetHorizontalScrollBar();
			EnsureChildControl(verticalScrollBar);
			EnsureChildControl(horizontalScrollBar);
			EnsureChildControl(CanvasControl);
			verticalScrollBar.Renderer = editor.RendererResolved;
			horizontalScrollBar.Renderer = editor.RendererResolved;

			Rectangle bounds = Bounds;
			Padding border = BorderPadding;
			// The scroller shows or hides the bars as the editor's scroll bar visibility says.
			bool isVerticalVisible = editor.IsMultiLine && scroller.IsVerticalScrollBarVisible;
			bool isHorizontalVisible = scroller.IsHorizontalScrollBarVisible;
			int verticalWidth = isVerticalVisible ? scrollBarBlock.DesiredSize.Width : 0;
			int horizontalHeight = isHorizontalVisible ? scrollBarBlock.DesiredSize.Height : 0;
			bool isSplitterVisible = isVerticalVisible && canSplitHorizontally;
			int splitterHeight = isSplitterVisible ? Math.Min(scrollBarSplitter.DesiredSize.Height / 2 + 1, size.Height) : 0;

			Rectangle inner = new Rectangle(bounds.X + border.Left, bounds.Y + border.Top, Math.Max(0, size.Width - border.Left - border.Right), Math.Max(0, size.Height - border.Top - border.Bottom));
			Rectangle canvasBounds = new Rectangle(inner.X, inner.Y, Math.Max(0, inner.Width - verticalWidth), Math.Max(0, inner.Height - horizontalHeight));
			CanvasControl.Bounds = canvasBounds;
			verticalScrollBar.Bounds = new Rectangle(inner.Right - verticalWidth, inner.Y + splitterHeight, verticalWidth, Math.Max(0, inner.Height - horizontalHeight - splitterHeight));
			horizontalScrollBar.Bounds = new Rectangle(inner.X, inner.Bottom - horizontalHeight, canvasBounds.Width, horizontalHeight);

			scrollBarSplitter.Visibility = isSplitterVisible ? Visibility.Visible : Visibility.Collapsed;
			scrollBarSplitter.Arrange(new Rectangle(inner.Right - verticalWidth - bounds.X, inner.Y - bounds.Y, verticalWidth, splitterHeight));
			scrollBarBlock.Visibility = (isVerticalVisible && isHorizontalVisible) ? Visibility.Visible : Visibility.Collapsed;
			scrollBarBlock.Arrange(new Rectangle(inner.Right - verticalWidth - bounds.X, inner.Bottom - horizontalHeight - bounds.Y, verticalWidth, horizontalHeight));

			LayoutMargins(canvasBounds.Size);
		}

		/// <summary>
		/// Draws the view's border, in the editor's border color, or in the text's background where the editor has no border.
		/// </summary>
		/// <param name="e">The paint data.</param>
		protected override void OnRender(PaintEventArgs e) {
			SyntaxEditor editor = SyntaxEditor;
			if ((editor == null) || isClosed)
				return;
			Rectangle bounds = Bounds;
			if ((bounds.Width <= 0) || (bounds.Height <= 0))
				return;
			Color color = (editor.BorderStyle != BorderStyle.None) ? editor.BorderColor : DefaultBackgroundColor;
			using (var pen = new Pen(color))
				e.Graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		}

		private void EnsureChildControl(Control control) {
			SyntaxEditor editor = SyntaxEditor;
			if (control.Parent != editor)
				editor.Controls.Add(control);
		}

		/// <summary>
		/// Measures the visible margins and places them around the text area of the canvas, as the view's renderer draws them.
		/// </summary>
		private void LayoutMargins(Size canvasSize) {
			Size oldTextAreaSize = textAreaViewportBounds.Size;
			int left = 0, right = 0, top = 0, bottom = 0;
			var placed = new List<KeyValuePair<IEditorViewMargin, Rectangle>>();
			if (margins != null) {
				using (Graphics g = CanvasControl.CreateGraphics()) {
					// Fixed margins stack inward from the edges of the canvas, the last margin outermost.
					for (int index = margins.Count - 1; index >= 0; index--) {
						IEditorViewMargin margin = margins[index];
						margin.UpdateVisibility();
						IUIElement element = margin.VisualElement;
						if ((element == null) || (margin.Visibility != Visibility.Visible))
							continue;
						element.Measure(g, canvasSize);
						Size desired = element.DesiredSize;
						Rectangle? marginBounds = null;
						switch (margin.Placement) {
							case EditorViewMarginPlacement.FixedLeft:
								marginBounds = new Rectangle(left, top, desired.Width, Math.Max(0, canvasSize.Height - top - bottom));
								left += desired.Width;
								break;
							case EditorViewMarginPlacement.FixedRight:
								marginBounds = new Rectangle(canvasSize.Width - right - desired.Width, top, desired.Width, Math.Max(0, canvasSize.Height - top - bottom));
								right += desired.Width;
								break;
							case EditorViewMarginPlacement.FixedTop:
								marginBounds = new Rectangle(left, top, Math.Max(0, canvasSize.Width - left - right), desired.Height);
								top += desired.Height;
								break;
							case EditorViewMarginPlacement.FixedBottom:
								marginBounds = new Rectangle(left, canvasSize.Height - bottom - desired.Height, Math.Max(0, canvasSize.Width - left - right), desired.Height);
								bottom += desired.Height;
								break;
						}
						if (marginBounds.HasValue)
							placed.Add(new KeyValuePair<IEditorViewMargin, Rectangle>(margin, marginBounds.Value));
					}
					scrollableContentHostBounds = new Rectangle(left, top, Math.Max(0, canvasSize.Width - left - right), Math.Max(0, canvasSize.Height - top - bottom));

					// Scrollable margins stack inward from the edges of the scrollable content
					Rectangle host = scrollableContentHostBounds;
					left = top = right = bottom = 0;
					for (int index = margins.Count - 1; index >= 0; index--) {
						IEditorViewMargin margin = margins[index];
						IUIElement element = margin.VisualElement;
						if ((element == null) || (margin.Visibility != Visibility.Visible))
							continue;
						Size desired = element.DesiredSize;
						Rectangle? marginBounds = null;
						switch (margin.Placement) {
							case EditorViewMarginPlacement.ScrollableLeft:
								marginBounds = new Rectangle(host.X + left, host.Y + top, desired.Width, Math.Max(0, host.Height - top - bottom));
								left += desired.Width;
								break;
							case EditorViewMarginPlacement.ScrollableRight:
								marginBounds = new Rectangle(host.Right - right - desired.Width, host.Y + top, desired.Width, Math.Max(0, host.Height - top - bottom));
								right += desired.Width;
								break;
							case EditorViewMarginPlacement.ScrollableTop:
								marginBounds = new Rectangle(host.X + left, host.Y + top, Math.Max(0, host.Width - left - right), desired.Height);
								top += desired.Height;
								break;
							case EditorViewMarginPlacement.ScrollableBottom:
								marginBounds = new Rectangle(host.X + left, host.Bottom - bottom - desired.Height, Math.Max(0, host.Width - left - right), desired.Height);
								bottom += desired.Height;
								break;
						}
						if (marginBounds.HasValue)
							placed.Add(new KeyValuePair<IEditorViewMargin, Rectangle>(margin, marginBounds.Value));
					}
					Padding border = BorderPadding;
					textAreaViewportBounds = new Rectangle(border.Left + host.X + left, border.Top + host.Y + top, Math.Max(0, host.Width - left - right), Math.Max(0, host.Height - top - bottom));

					// The side margins draw their lines at the lines' text-area tops, so they span the text area's height
					// (beside the ruler and other top or bottom margins is empty space).
					for (int index = 0; index < placed.Count; index++) {
						switch (placed[index].Key.Placement) {
							case EditorViewMarginPlacement.FixedLeft:
							case EditorViewMarginPlacement.FixedRight:
							case EditorViewMarginPlacement.ScrollableLeft:
							case EditorViewMarginPlacement.ScrollableRight:
								Rectangle sideBounds = placed[index].Value;
								placed[index] = new KeyValuePair<IEditorViewMargin, Rectangle>(placed[index].Key, new Rectangle(sideBounds.X, textAreaViewportBounds.Y - border.Top, sideBounds.Width, textAreaViewportBounds.Height));
								break;
						}
					}
				}
				foreach (IEditorViewMargin margin in margins) {
					IUIElement element = margin.VisualElement;
					if (element == null)
						continue;
					Rectangle marginBounds = placed.Where(pair => pair.Key == margin).Select(pair => pair.Value).FirstOrDefault();
					element.Arrange(marginBounds);
				}
			}
			else {
				scrollableContentHostBounds = new Rectangle(Point.Empty, canvasSize);
				textAreaViewportBounds = new Rectangle(BorderPadding.Left, BorderPadding.Top, canvasSize.Width, canvasSize.Height);
			}

			if (oldTextAreaSize != textAreaViewportBounds.Size)
				RenderManager.OnTextAreaSizeChanged(oldTextAreaSize, textAreaViewportBounds.Size);
			ExtensionHost.ArrangeLayers(CanvasControl.ClientSize);
		}

		/// <summary>
		/// Creates the margins again, from the editor's margin factories.
		/// </summary>
		internal void RecreateMargins() {
			if (margins != null) {
				foreach (IEditorViewMargin margin in margins) {
					if (margin.VisualElement is IUIElement element)
						CanvasControl.Children.Remove(element);
					(margin.VisualElement as IDisposable)?.Dispose();
				}
				RaiseMarginsDestroyed();
			}
			// The margins are sorted by their orderings, which place them outward from the text area.
			var created = new List<IEditorViewMargin>();
			foreach (IEditorViewMarginFactory factory in SyntaxEditor.ViewMarginFactories) {
				IEditorViewMarginCollection factoryMargins = factory.CreateMargins(this);
				if (factoryMargins != null)
					created.AddRange(factoryMargins);
			}
			margins = new EditorViewMarginCollection();
			foreach (IEditorViewMargin margin in OrderableHelper.Sort(created))
				margins.Add(margin);
			foreach (IEditorViewMargin margin in margins) {
				if (margin.VisualElement != null)
					CanvasControl.Children.Add(margin.VisualElement);
			}
			InvalidateMeasure();
		}

		/// <summary>
		/// Updates the view after a setting of its editor changed.
		/// </summary>
		/// <param name="changes">What changed.</param>
		internal void Invalidate(EditorViewChangeKind changes) {
			if (isClosed)
				return;
			if ((changes & (EditorViewChangeKind.RenderData | EditorViewChangeKind.WordWrap)) != 0)
				ResetDefaults();
			if ((changes & (EditorViewChangeKind.RenderData | EditorViewChangeKind.WordWrap | EditorViewChangeKind.Layout)) != 0)
				RenderManager.InvalidateMeasure();
			if ((changes & (EditorViewChangeKind.Caret | EditorViewChangeKind.CaretBounds | EditorViewChangeKind.CaretVisibility)) != 0) {
				if ((changes & EditorViewChangeKind.Caret) != 0)
					SyntaxEditor.GetCaretController().Reset();
				caretAdornmentManager?.UpdateIsCaretVisible();
				caretAdornmentManager?.UpdateCarets();
				caretAdornmentManager?.UpdateCaretColors();
			}
			if ((changes & (EditorViewChangeKind.Layout | EditorViewChangeKind.ScrollExtent | EditorViewChangeKind.WordWrap)) != 0) {
				InvalidateArrange();
				LayoutView();
			}
			InvalidateRender();
		}

		/// <summary>
		/// Called when the registry of highlighting styles changed.
		/// </summary>
		internal void OnHighlightingStyleRegistryChanged() {
			Invalidate(EditorViewChangeKind.RenderData);
		}

		/// <summary>
		/// Called before a layout pass of the text area.
		/// </summary>
		protected internal override void OnBeforeLayout() {
		}

		/// <summary>
		/// Gets whether lines that the text area cuts off at its bottom are laid out.
		/// </summary>
		protected internal override bool ArePartiallyVisibleViewLinesAllowed => true;

		/// <summary>
		/// Gets the bounds of the content that scrolls, the text area with its scrollable margins, relative to the canvas.
		/// </summary>
		protected internal override Rectangle ScrollableContentHostBounds => scrollableContentHostBounds;

		/// <summary>
		/// Gets the size of the text area.
		/// </summary>
		public override Size TextAreaSize => textAreaViewportBounds.Size;

		/// <summary>
		/// Gets the padding of the text area.
		/// </summary>
		public override Padding TextAreaPadding => new Padding(2, 0, 0, 0);

		/// <summary>
		/// Gets the bounds of the text area, relative to the view.
		/// </summary>
		public override Rectangle TextAreaViewportBounds => textAreaViewportBounds;

		/// <inheritdoc/>
		public override Rectangle TransformFromTextArea(Rectangle bounds) => new Rectangle(TransformFromTextArea(bounds.Location), bounds.Size);

		/// <inheritdoc/>
		public override Point TransformFromTextArea(Point location) => new Point(location.X + textAreaViewportBounds.X - ScrollState.HorizontalAmount, location.Y + textAreaViewportBounds.Y);

		/// <inheritdoc/>
		public override Rectangle TransformToTextArea(Rectangle bounds) => new Rectangle(TransformToTextArea(bounds.Location), bounds.Size);

		/// <inheritdoc/>
		public override Point TransformToTextArea(Point location) => new Point(location.X - textAreaViewportBounds.X + ScrollState.HorizontalAmount, location.Y - textAreaViewportBounds.Y);

		/// <summary>
		/// Returns the width of the widest line that the text area has laid out.
		/// </summary>
		internal int GetMaxLineWidth() => RenderManager.InformationCalculator.MaxWidth;

		#endregion

		#region Pointer

		private bool IsInTextArea(Point canvasLocation) {
			Rectangle textArea = textAreaViewportBounds;
			textArea.Offset(-BorderPadding.Left, -BorderPadding.Top);
			return textArea.Contains(canvasLocation);
		}

		/// <inheritdoc/>
		public ITextViewLine GetViewLine(int location, LocationToPositionAlgorithm locationToPositionAlgorithm) {
			ITextViewLineCollection lines = VisibleViewLines;
			if (lines.Count == 0)
				return null;
			foreach (ITextViewLine line in lines) {
				if ((location >= line.Bounds.Y) && (location < line.Bounds.Bottom))
					return line;
			}
			// A location above or below the lines gives the nearest line, unless only the line at the location is wanted.
			if (locationToPositionAlgorithm == LocationToPositionAlgorithm.Absolute)
				return null;
			return (location < lines[0].Bounds.Y) ? lines[0] : lines[lines.Count - 1];
		}

		/// <inheritdoc/>
		public TextPosition LocationToPosition(Point location, LocationToPositionAlgorithm locationToPositionAlgorithm) {
			ITextViewLine line = GetViewLine(location.Y, locationToPositionAlgorithm);
			if (line == null)
				return TextPosition.Empty;
			TextPosition position = line.LocationToPosition(location.X, locationToPositionAlgorithm);
			if (position.IsEmpty && (locationToPositionAlgorithm != LocationToPositionAlgorithm.Absolute))
				position = (location.X < line.TextBounds.X) ? line.StartPosition : line.EndPosition;
			return position;
		}

		/// <summary>
		/// Returns the position nearest a location of the canvas.
		/// </summary>
		private TextPosition CanvasLocationToPosition(Point canvasLocation) =>
			LocationToPosition(TransformToTextArea(CanvasToView(canvasLocation)), LocationToPositionAlgorithm.BestFit);

		internal Point CanvasToView(Point canvasLocation) => new Point(canvasLocation.X + BorderPadding.Left, canvasLocation.Y + BorderPadding.Top);

		private void OnCanvasMouseDown(object sender, MouseEventArgs e) {
			SyntaxEditor editor = SyntaxEditor;
			if (!editor.Focused)
				editor.Focus();
			Activate();
			editor.OnViewCanvasMouseEvent(CanvasControl, e, ViewMouseEventKind.Down);
			if (!IsInTextArea(e.Location))
				return;
			if (e.Button == MouseButtons.Right) {
				// A secondary press outside the selection moves the caret there first, where the editor allows it
				TextPosition pressed = CanvasLocationToPosition(e.Location);
				int pressedOffset = CurrentSnapshot.PositionToOffset(pressed);
				if (editor.CanMoveCaretForSecondaryPointerButton && !selection.GetTextRanges().Any(range => range.Contains(pressedOffset)))
					selection.SelectRange(pressed, pressed, SelectionModes.ContinuousStream);
				return;
			}
			if (e.Button != MouseButtons.Left)
				return;

			TextPosition position = CanvasLocationToPosition(e.Location);

			// A press in a single selected range, which the editor lets be dragged, waits to see whether the pointer drags it
			int offset = CurrentSnapshot.PositionToOffset(position);
			if ((e.Clicks == 1) && ((Control.ModifierKeys & Keys.Shift) == 0) && editor.AllowDrag && (selection.Ranges.Count == 1) && !selection.IsZeroLength
				&& (offset > selection.FirstOffset) && (offset < selection.LastOffset)) {
				isDragPending = true;
				dragStartLocation = e.Location;
				return;
			}

			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				selection.SelectRange(selection.StartPosition, position, selection.Mode);
			else if (((Control.ModifierKeys & Keys.Control) == Keys.Control) && editor.AreMultipleSelectionRangesEnabled) {
				// Ctrl+click adds a caret there, or removes the range it is in
				selection.AddRange(selection.Ranges.Where(range => range.Contains(position)).DefaultIfEmpty(new TextPositionRange(position, position)).First(), true);
				return;
			}
			else
				selection.SelectRange(position, position, (((Control.ModifierKeys & Keys.Alt) == Keys.Alt) && editor.IsSelectionModeAllowed(SelectionModes.Block)) ? SelectionModes.Block : SelectionModes.ContinuousStream);
			isPointerSelecting = true;
			CanvasControl.Capture = true;
		}

		private void OnCanvasMouseDoubleClick(object sender, MouseEventArgs e) {
			if ((e.Button == MouseButtons.Left) && IsInTextArea(e.Location))
				selection.SelectWord();
			SyntaxEditor.OnViewCanvasMouseEvent(CanvasControl, e, ViewMouseEventKind.DoubleClick);
		}

		private void OnCanvasMouseMove(object sender, MouseEventArgs e) {
			SyntaxEditor.OnViewCanvasMouseEvent(CanvasControl, e, ViewMouseEventKind.Move);
			if (isDragPending && (e.Button == MouseButtons.Left)) {
				Size dragSize = SystemInformation.DragSize;
				if ((Math.Abs(e.X - dragStartLocation.X) > dragSize.Width / 2) || (Math.Abs(e.Y - dragStartLocation.Y) > dragSize.Height / 2)) {
					isDragPending = false;
					SyntaxEditor.GetDragDropManager().HandlePointerDrag(this, null);
				}
				return;
			}
			if (!isPointerSelecting || (e.Button != MouseButtons.Left))
				return;
			TextPosition position = CanvasLocationToPosition(e.Location);
			selection.SelectRange(selection.StartPosition, position, selection.Mode);
		}

		private void OnCanvasMouseUp(object sender, MouseEventArgs e) {
			isPointerSelecting = false;
			CanvasControl.Capture = false;
			SyntaxEditor.OnViewCanvasMouseEvent(CanvasControl, e, ViewMouseEventKind.Up);

			// A press in the selection that dragged nothing puts the caret there
			if (isDragPending) {
				isDragPending = false;
				TextPosition position = CanvasLocationToPosition(e.Location);
				selection.SelectRange(position, position, SelectionModes.ContinuousStream);
			}

			// A secondary release opens the context menu at the pointer
			if (e.Button == MouseButtons.Right) {
				SyntaxEditor editor = SyntaxEditor;
				Point location = editor.PointToClient(CanvasControl.PointToScreen(e.Location));
				editor.OnContextMenuInternal(new SyntaxEditorMenuEventArgs(SyntaxEditorMenuKind.DefaultContextMenu, editor.HitTest(location)));
			}
		}

		private void OnCanvasMouseLeave(object sender, EventArgs e) {
			SyntaxEditor.OnViewCanvasMouseLeave();
		}

		/// <summary>
		/// Scrolls the view by the lines that a turn of the pointer wheel stands for.
		/// </summary>
		/// <param name="delta">The wheel's turn, 120 for each notch, positive away from the user.</param>
		internal void ScrollByPointerWheel(int delta) {
			if (!SyntaxEditor.IsMultiLine || (delta == 0))
				return;
			int lines = Math.Max(1, SystemInformation.MouseWheelScrollLines) * Math.Abs(delta) / 120;
			scroller.ScrollVerticallyByLine(delta > 0 ? -Math.Max(1, lines) : Math.Max(1, lines));
		}

		/// <inheritdoc/>
		public void StartPointerSelection(InputPointerButtonEventArgs e) {
			if (e == null)
				return;
			SyntaxEditor editor = SyntaxEditor;
			if (!editor.Focused)
				editor.Focus();
			Activate();
			// A press in a margin selects the whole line beside it.
			Point location = e.GetPosition(CanvasControl);
			TextPosition position = CanvasLocationToPosition(new Point(textAreaViewportBounds.X - BorderPadding.Left, location.Y));
			ITextViewLine line = GetViewLine(position);
			if (line == null)
				return;
			TextPosition end = line.IsLastLine ? line.EndPosition : line.EndPositionIncludingLineTerminator;
			if (line.HasHardLineBreak && !line.IsLastLine)
				end = new TextPosition(line.EndPosition.Line + 1, 0);
			selection.SelectRange(line.StartPosition, end, SelectionModes.ContinuousStream);
		}

		#endregion

		#region Focus and keys

		/// <inheritdoc/>
		public void Activate() {
			SyntaxEditor.LayoutManager?.ActivateView(this, SyntaxEditor.ContainsFocus);
		}

		/// <summary>
		/// Gets whether the view's editor has the focus.
		/// </summary>
		public bool ContainsFocus => (SyntaxEditor != null) && SyntaxEditor.ContainsFocus;

		/// <inheritdoc/>
		public bool Focus(FocusState state) {
			SyntaxEditor editor = SyntaxEditor;
			if ((editor == null) || !editor.CanFocus)
				return false;
			Activate();
			return editor.Focused || editor.Focus();
		}

		/// <summary>
		/// Returns the handler that keeps the input method editor's composition window at the caret.
		/// </summary>
		/// <returns>The <see cref="EditorViewImeHandler"/>.</returns>
		internal EditorViewImeHandler GetImeHandler() => imeHandler ?? (imeHandler = new EditorViewImeHandler(this));

		/// <summary>
		/// Returns the handler that scrolls the view as touch gestures move over it.
		/// </summary>
		/// <returns>The <see cref="EditorViewGestureHandler"/>.</returns>
		internal EditorViewGestureHandler GetGestureHandler() => gestureHandler ?? (gestureHandler = new EditorViewGestureHandler(this));

		/// <summary>
		/// Called when the editor got the focus while the view is active.
		/// </summary>
		internal void HandleFocusGot() {
			SyntaxEditor.GetCaretController().Show();
			caretAdornmentManager?.UpdateIsCaretVisible();
			InvalidateRender();
		}

		/// <summary>
		/// Called when the editor lost the focus while the view is active.
		/// </summary>
		internal void HandleFocusLost() {
			SyntaxEditor.GetCaretController().SuspendBlinking(false);
			caretAdornmentManager?.UpdateIsCaretVisible();
			InvalidateRender();
		}

		/// <inheritdoc/>
		public bool HasFocus => isActive && ContainsFocus;

		/// <summary>
		/// Called when a key is pressed while the view is active.
		/// </summary>
		/// <param name="e">The key data.</param>
		internal void OnViewKeyDownInternal(KeyEventArgs e) {
			SyntaxEditor.ElementTransparencyManager?.ProcessKey(e);
		}

		/// <summary>
		/// Called when a key is released while the view is active.
		/// </summary>
		/// <param name="e">The key data.</param>
		internal void OnViewKeyUpInternal(KeyEventArgs e) {
			SyntaxEditor.ElementTransparencyManager?.ProcessKey(e);
		}

		/// <summary>
		/// Types text at the selection: the text replaces the selected text (of every range), or in overwrite mode the characters
		/// after the caret; while an incremental search runs, the text goes to the search instead.
		/// </summary>
		/// <param name="e">The typed text.</param>
		internal void OnPreviewTextComposition(TextCompositionEventArgs e) {
			if ((e == null) || e.Handled || string.IsNullOrEmpty(e.Text))
				return;

			// While an incremental search runs, typed text is its find text
			if (((EditorViewSearcher)Searcher).ProcessIncrementalSearchText(e.Text)) {
				e.Handled = true;
				return;
			}

			// Typing runs as an edit action, which the editor reports as it runs (a macro records it)
			ExecuteEditAction(new EditActions.TypingAction(e.Text));
			e.Handled = true;
		}

		/// <inheritdoc/>
		public void ExecuteEditAction(IEditAction action) {
			if (action == null)
				throw new ArgumentNullException(nameof(action));
			var e = new EditActionEventArgs(this, action);
			SyntaxEditor.SendViewActionExecuting(e);
			if (e.Cancel || !action.CanExecute(this))
				return;
			action.Execute(this);
		}

		#endregion

		#region Text changes

		/// <inheritdoc/>
		public bool DeleteSelectedText(ITextChangeType type, EditorViewTextChangeOptions options) {
			options ??= new EditorViewTextChangeOptions(this);
			// The edits below are given in the offsets of the current snapshot
			options.OffsetDelta = TextChangeOffsetDelta.SequentialOnly;
			var snapshot = CurrentSnapshot;
			var deletions = new List<TextRange>();
			var carets = new List<int>();

			if (selection.Mode == SelectionModes.Block) {
				// Each line of the block loses the characters the block covers on it; virtual space has none to lose
				var viewLine = GetViewLine(selection.PositionRange.FirstPosition);
				foreach (var characterRange in GetCharacterIndexRanges(selection.PositionRange)) {
					if (viewLine == null)
						break;
					var range = (options.BlockEditRangeAdjustFunc != null) ? options.BlockEditRangeAdjustFunc(viewLine, characterRange) : characterRange;
					deletions.Add(new TextRange(viewLine.CharacterIndexToOffset(range.Min), viewLine.CharacterIndexToOffset(range.Max)));
					viewLine = viewLine.NextLine;
				}
			}
			else {
				var ranges = options.CanApplyToMultipleSelections ? selection.Ranges.ToArray() : new[] { selection.PositionRange };
				foreach (var range in ranges) {
					var editRange = (range.IsZeroLength && (options.ZeroLengthEditRangeAdjustFunc != null)) ? options.ZeroLengthEditRangeAdjustFunc(range.EndPosition) : range;
					deletions.Add(snapshot.PositionRangeToTextRange(editRange).NormalizedTextRange);
				}
			}

			var change = snapshot.CreateTextChange(type, options);
			var shift = 0;
			foreach (var deletion in deletions.OrderBy(r => r.StartOffset)) {
				carets.Add(deletion.StartOffset + shift);
				if (!deletion.IsZeroLength) {
					change.DeleteText(deletion);
					shift -= deletion.Length;
				}
			}
			if (change.Operations.Count == 0)
				return false;

			using (selection.CreateBatch()) {
				if (!change.Apply())
					return false;
				snapshot = CurrentSnapshot;
				if (selection.Mode == SelectionModes.Block) {
					// The block becomes a zero-width block at its left edge
					var lastCaret = snapshot.OffsetToPosition(carets[carets.Count - 1]);
					selection.SelectRange(new TextPositionRange(snapshot.OffsetToPosition(carets[0]), lastCaret), SelectionModes.Block);
				}
				else
					selection.SelectRanges(carets.Select(offset => new TextPositionRange(snapshot.OffsetToPosition(offset))).ToArray(), selection.Ranges.PrimaryIndex);
				change.PostSelectionPositionRanges = TextPositionRange.CreateCollection(selection.Ranges, selection.Ranges.PrimaryIndex);
			}
			return true;
		}

		/// <inheritdoc/>
		public bool ReplaceSelectedText(ITextChangeType type, string text, EditorViewTextChangeOptions options) {
			options ??= new EditorViewTextChangeOptions(this);
			// The edits below are given in the offsets of the current snapshot
			options.OffsetDelta = TextChangeOffsetDelta.SequentialOnly;
			text = (text ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n');
			var snapshot = CurrentSnapshot;
			var isOverwrite = (type == TextChangeTypes.Typing) && SyntaxEditor.IsOverwriteModeActive;

			// The edits: the range each replaces, the text that goes in (virtual space filled first), and what is selected after
			var edits = new List<Tuple<TextRange, string>>();
			var isBlockResult = false;
			if ((selection.Mode == SelectionModes.Block) && !text.Contains('\n')) {
				// Typing in a block puts the text on each of its lines, in place of what the block covers there
				var viewLine = GetViewLine(selection.PositionRange.FirstPosition);
				foreach (var characterRange in GetCharacterIndexRanges(selection.PositionRange)) {
					if (viewLine == null)
						break;
					var start = viewLine.CharacterIndexToPosition(characterRange.Min);
					var fill = options.VirtualCharacterFill ? GetVirtualCharacterFillString(start, true) : string.Empty;
					edits.Add(Tuple.Create(new TextRange(viewLine.CharacterIndexToOffset(characterRange.Min), viewLine.CharacterIndexToOffset(characterRange.Max)), fill + text));
					viewLine = viewLine.NextLine;
				}
				isBlockResult = true;
			}
			else if (options.IsBlock) {
				// A block of text goes in line by line at the caret's column, from the caret's line down, in place of the
				// selection
				if (!selection.IsZeroLength) {
					DeleteSelectedText(type, new EditorViewTextChangeOptions(this) { CheckReadOnly = options.CheckReadOnly, VirtualCharacterFill = false });
					snapshot = CurrentSnapshot;
				}
				var caret = selection.FirstPosition;
				var location = GetCharacterBounds(caret).Left;
				var blockLines = text.Split('\n');
				var lines = snapshot.Lines;
				for (var index = 0; index < blockLines.Length; index++) {
					var lineIndex = caret.Line + index;
					if (lineIndex >= lines.Count) {
						// Lines past the end of the document are added, filled to the column with spaces
						var padding = new string(' ', Math.Max(0, GetCharacterColumn(caret) ));
						edits.Add(Tuple.Create(new TextRange(snapshot.Length), "\n" + padding + blockLines[index]));
						continue;
					}
					var position = (index == 0) ? caret : GetViewLine(new TextPosition(lineIndex, 0)).LocationToPosition(location, LocationToPositionAlgorithm.Block, true);
					var fill = options.VirtualCharacterFill ? GetVirtualCharacterFillString(position, true) : string.Empty;
					edits.Add(Tuple.Create(new TextRange(snapshot.PositionToOffset(position)), fill + blockLines[index]));
				}
			}
			else {
				var ranges = options.CanApplyToMultipleSelections ? selection.Ranges.ToArray() : new[] { selection.PositionRange };
				foreach (var range in ranges) {
					var textRange = snapshot.PositionRangeToTextRange(range).NormalizedTextRange;

					// Overwrite mode types over the characters after the caret, up to the line end
					if (isOverwrite && textRange.IsZeroLength && !IsVirtualCharacter(range.FirstPosition, true)) {
						var line = snapshot.Lines[range.FirstPosition.Line];
						textRange = new TextRange(textRange.StartOffset, Math.Min(line.EndOffset, textRange.StartOffset + text.Length));
					}
					var fill = (options.VirtualCharacterFill && !string.IsNullOrEmpty(text)) ? GetVirtualCharacterFillString(range.FirstPosition, true) : string.Empty;
					var indent = (type == TextChangeTypes.Enter) ? GetLineBreakIndentText(snapshot, textRange.StartOffset) : string.Empty;
					edits.Add(Tuple.Create(textRange, fill + text + indent));
				}
			}

			var change = snapshot.CreateTextChange(type, options);
			var shift = 0;
			var resultRanges = new List<TextRange>();
			foreach (var edit in edits.OrderBy(e => e.Item1.StartOffset)) {
				change.ReplaceText(edit.Item1, edit.Item2);
				var start = edit.Item1.StartOffset + shift;
				var end = start + edit.Item2.Length;
				resultRanges.Add(options.SelectInsertedText ? new TextRange(start, end) : new TextRange(end));
				shift += edit.Item2.Length - edit.Item1.Length;
			}
			if (change.Operations.Count == 0)
				return false;

			using (selection.CreateBatch()) {
				var appliedSnapshot = snapshot;
				if (!change.Apply())
					return false;
				snapshot = CurrentSnapshot;
				// The language's services told of the change may have changed the text since (an indent, a closing delimiter
				// after the caret), so the ranges follow those changes and stay before text inserted at them
				if ((appliedSnapshot.Version.Next != null) && (appliedSnapshot.Version.Next != snapshot.Version))
					resultRanges = resultRanges.Select(range => range.Translate(appliedSnapshot.Version.Next, snapshot.Version, TextRangeTrackingModes.ExpandFirstEdge)).ToList();
				if (isBlockResult && (resultRanges.Count > 0)) {
					// The caret stays a zero-width block, after the typed text on each line
					selection.SelectRange(new TextPositionRange(snapshot.OffsetToPosition(resultRanges[0].EndOffset), snapshot.OffsetToPosition(resultRanges[resultRanges.Count - 1].EndOffset)), SelectionModes.Block);
				}
				else if (options.IsBlock) {
					var last = resultRanges[resultRanges.Count - 1];
					selection.SelectRange(snapshot.OffsetToPosition(last.EndOffset), snapshot.OffsetToPosition(last.EndOffset), SelectionModes.ContinuousStream);
				}
				else
					selection.SelectRanges(resultRanges.Select(range => snapshot.TextRangeToPositionRange(range)).ToArray(), selection.Ranges.PrimaryIndex);
				change.PostSelectionPositionRanges = (selection.Mode == SelectionModes.Block)
					? TextPositionRange.CreateCollection(selection.PositionRange, true)
					: TextPositionRange.CreateCollection(selection.Ranges, selection.Ranges.PrimaryIndex);
			}

			// Typing a character that ends a word, or a line break, auto-corrects the text before it on its line, such as the case
			// of the language's keywords
			if (((type == TextChangeTypes.Typing) || (type == TextChangeTypes.Enter)) && SyntaxEditor.IsAutoCorrectEnabled && (text.Length > 0)
				&& !char.IsLetterOrDigit(text[text.Length - 1]) && (text[text.Length - 1] != '_')) {
				IAutoCorrector autoCorrector = SyntaxEditor.Document.Language?.GetAutoCorrector();
				foreach (var range in (autoCorrector != null) ? resultRanges : new List<TextRange>()) {
					// After a line break the typed text ends where the new line's indent starts
					var end = (type == TextChangeTypes.Enter) ? snapshot.Lines[snapshot.Lines.IndexOf(range.EndOffset)].StartOffset : range.EndOffset;
					var offset = Math.Max(0, end - text.Length);
					var line = snapshot.Lines[snapshot.Lines.IndexOf(offset)];
					autoCorrector.AutoCorrect(new TextSnapshotRange(snapshot, line.StartOffset, offset).TranslateTo(CurrentSnapshot, TextRangeTrackingModes.Default));
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the indent of the line that a line break at an offset begins, as the open-line actions indent theirs: none
		/// where the language's indent provider indents nothing, else the indent before the offset on its line, or the amount
		/// that a smart indent provider gives.
		/// </summary>
		private string GetLineBreakIndentText(ITextSnapshot snapshot, int offset) {
			var document = SyntaxEditor.Document;
			var indentProvider = document.Language?.GetIndentProvider();
			if ((indentProvider != null) && (indentProvider.Mode == IndentMode.None))
				return string.Empty;
			var line = snapshot.Lines[snapshot.Lines.IndexOf(offset)];
			var indentAmount = line.GetIndentAmountBefore(Math.Min(offset, line.FirstNonWhitespaceCharacterOffset));
			if ((indentProvider != null) && (indentProvider.Mode == IndentMode.Smart))
				indentAmount = Math.Max(0, indentProvider.GetIndentAmount(new TextSnapshotOffset(snapshot, offset), indentAmount));
			return StringHelper.GetIndentText(document.AutoConvertTabsToSpaces, document.TabSize, indentAmount);
		}

		#endregion

		#region Positions and characters

		/// <inheritdoc/>
		public ITextViewLine CurrentViewLine => GetViewLine(selection.CaretPosition);

		/// <inheritdoc/>
		public int FindNextWordStart() {
			ITextSnapshot snapshot = CurrentSnapshot;
			int offset = selection.EndOffset;
			string text = snapshot.Text;
			if (offset >= text.Length)
				return text.Length;
			// A word start follows the end of the current run of word or punctuation characters and the white space after it.
			int kind = GetCharacterKind(text[offset]);
			while ((offset < text.Length) && (GetCharacterKind(text[offset]) == kind) && (text[offset] != '\n'))
				offset++;
			while ((offset < text.Length) && char.IsWhiteSpace(text[offset]) && (text[offset] != '\n'))
				offset++;
			return offset;
		}

		/// <inheritdoc/>
		public int FindPreviousWordStart() {
			ITextSnapshot snapshot = CurrentSnapshot;
			int offset = selection.EndOffset;
			string text = snapshot.Text;
			if (offset <= 0)
				return 0;
			offset--;
			while ((offset > 0) && char.IsWhiteSpace(text[offset]) && (text[offset] != '\n'))
				offset--;
			int kind = GetCharacterKind(text[offset]);
			while ((offset > 0) && (GetCharacterKind(text[offset - 1]) == kind) && (text[offset - 1] != '\n') && (kind != 0))
				offset--;
			return offset;
		}

		private static int GetCharacterKind(char ch) {
			if (char.IsWhiteSpace(ch))
				return 0;
			return (char.IsLetterOrDigit(ch) || (ch == '_')) ? 1 : 2;
		}

		/// <inheritdoc/>
		public TextBounds GetCharacterBounds(TextPosition position) {
			ITextViewLine line = GetViewLine(position);
			return (line != null) ? line.GetCharacterBounds(position) : TextBounds.Empty;
		}

		/// <inheritdoc/>
		public int GetCharacterColumn(TextPosition position) {
			ITextViewLine line = GetViewLine(position);
			return (line != null) ? line.GetCharacterColumn(position) : position.Character;
		}

		/// <inheritdoc/>
		public IList<Range> GetCharacterIndexRanges(TextPositionRange positionRange) {
			var result = new List<Range>();
			int startColumn = GetCharacterColumn(positionRange.StartPosition);
			int endColumn = GetCharacterColumn(positionRange.EndPosition);
			int firstColumn = Math.Min(startColumn, endColumn), lastColumn = Math.Max(startColumn, endColumn);
			int spaceWidth = Math.Max(1, DefaultSpaceWidth);
			// Each line of a block takes the characters between the block's columns.
			for (int lineIndex = positionRange.FirstPosition.Line; lineIndex <= positionRange.LastPosition.Line; lineIndex++) {
				ITextViewLine line = GetViewLine(new TextPosition(lineIndex, 0));
				if (line == null) {
					result.Add(new Range(firstColumn, lastColumn));
					continue;
				}
				TextPosition first = line.LocationToPosition(line.TextBounds.X + firstColumn * spaceWidth, LocationToPositionAlgorithm.BestFit, true);
				TextPosition last = line.LocationToPosition(line.TextBounds.X + lastColumn * spaceWidth, LocationToPositionAlgorithm.BestFit, true);
				result.Add(new Range(first.Character, last.Character));
			}
			return result;
		}

		/// <inheritdoc/>
		public TextRange GetCurrentWordTextRange() {
			string text = CurrentSnapshot.Text;
			int offset = Math.Min(selection.EndOffset, text.Length);
			int start = offset, end = offset;
			while ((start > 0) && (char.IsLetterOrDigit(text[start - 1]) || (text[start - 1] == '_')))
				start--;
			while ((end < text.Length) && (char.IsLetterOrDigit(text[end]) || (text[end] == '_')))
				end++;
			return new TextRange(start, end);
		}

		/// <inheritdoc/>
		public ITextSnapshotReader GetReader() => CurrentSnapshot.GetReader(selection.EndOffset);

		/// <inheritdoc/>
		public string GetVirtualCharacterFillString(TextPosition position, bool allowTabs) {
			ITextSnapshotLine line = CurrentSnapshot.Lines[Math.Min(position.Line, CurrentSnapshot.Lines.Count - 1)];
			int count = Math.Max(0, position.Character - line.Length);
			if (count == 0)
				return string.Empty;
			int tabSize = Math.Max(1, SyntaxEditor.Document.TabSize);
			if (!allowTabs || SyntaxEditor.Document.AutoConvertTabsToSpaces)
				return new string(' ', count);
			int startColumn = GetCharacterColumn(new TextPosition(position.Line, line.Length));
			int endColumn = startColumn + count;
			var builder = new StringBuilder();
			int column = startColumn;
			while (((column / tabSize) + 1) * tabSize <= endColumn) {
				builder.Append('\t');
				column = ((column / tabSize) + 1) * tabSize;
			}
			builder.Append(' ', endColumn - column);
			return builder.ToString();
		}

		/// <inheritdoc/>
		public bool IsVirtualCharacter(TextPosition position, bool includeLineBreak) {
			ITextSnapshotLine line = CurrentSnapshot.Lines[Math.Min(position.Line, CurrentSnapshot.Lines.Count - 1)];
			return (position.Line >= CurrentSnapshot.Lines.Count) || (position.Character > line.Length) || (includeLineBreak && (position.Character == line.Length));
		}

		/// <inheritdoc/>
		public bool IsVirtualLine(int lineIndex) => lineIndex >= CurrentSnapshot.Lines.Count;

		/// <inheritdoc/>
		public bool IsVirtualLine(TextPosition position) => IsVirtualLine(position.Line);

		/// <inheritdoc/>
		public string SelectedText {
			get {
				ITextSnapshot snapshot = CurrentSnapshot;
				return string.Join("\n", selection.GetTextRanges().Select(range => snapshot.GetSubstring(range.NormalizedTextRange)));
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets whether the view offers its split button.
		/// </summary>
		public bool CanSplitHorizontally {
			get { return canSplitHorizontally; }
			internal set {
				if (canSplitHorizontally == value)
					return;
				canSplitHorizontally = value;
				InvalidateArrange();
				LayoutView();
			}
		}

		/// <inheritdoc/>
		public override ICollapsedRegionManager CollapsedRegionManager => collapsedRegionManager;

		/// <inheritdoc/>
		public IEditorSearchOptions HighlightedResultSearchOptions {
			get { return highlightedResultSearchOptions; }
			set {
				if (highlightedResultSearchOptions == value)
					return;
				highlightedResultSearchOptions = value;
				HighlightedResultSearchOptionsChanged?.Invoke(this, EventArgs.Empty);
				InvalidateRender();
			}
		}

		/// <summary>
		/// Gets the registry of the highlighting styles that the view draws with.
		/// </summary>
		public override IHighlightingStyleRegistry HighlightingStyleRegistry => SyntaxEditor.HighlightingStyleRegistryResolved;

		/// <inheritdoc/>
		public bool IsActive {
			get { return isActive; }
			internal set {
				if (isActive == value)
					return;
				isActive = value;
				caretAdornmentManager?.UpdateIsCaretVisible();
				InvalidateRender();
			}
		}

		/// <inheritdoc/>
		public bool IsIncrementalSearchActive => (searcher != null) && searcher.IsIncrementalSearchActive;

		/// <inheritdoc/>
		public override bool IsWhitespaceVisible => SyntaxEditor.IsWhitespaceVisible;

		/// <inheritdoc/>
		public IEditorViewMarginCollection Margins => margins;

		/// <inheritdoc/>
		public IEditorViewOverlayPaneCollection OverlayPanes => overlayPanes;

		/// <summary>
		/// Gets or sets where the view sits in the editor.
		/// </summary>
		public EditorViewPlacement Placement {
			get { return placement; }
			internal set { placement = value; }
		}

		/// <inheritdoc/>
		public ITextPositionFinder PositionFinder => positionFinder;

		/// <inheritdoc/>
		public IEditorViewScroller Scroller => scroller;

		/// <inheritdoc/>
		public IEditorViewSearcher Searcher => searcher ??= new EditorViewSearcher(this);

		/// <summary>
		/// The searcher, made on first use.
		/// </summary>
		private EditorViewSearcher searcher;

		/// <summary>
		/// Returns the range of the current snapshot that a search with a scope covers.
		/// </summary>
		/// <param name="scope">The <see cref="EditorSearchScope"/>.</param>
		/// <returns>The <see cref="TextSnapshotRange"/>.</returns>
		internal TextSnapshotRange GetEditorSearchRange(EditorSearchScope scope) => ((EditorViewSearcher)Searcher).GetEditorSearchRange(scope);

		/// <inheritdoc/>
		public IEditorViewSelection Selection => selection;

		/// <inheritdoc/>
		protected internal override bool UseSyntaxEditorDisplayItemProperties => true;

		/// <inheritdoc/>
		protected internal override WordWrapMode WordWrapMode => SyntaxEditor.IsMultiLine ? SyntaxEditor.WordWrapMode : WordWrapMode.None;

		#endregion

		#region Tags and adornments

		/// <inheritdoc/>
		protected internal override ITagAggregator<IClassificationTag> ClassificationTagAggregator => classificationTagAggregator;

		/// <inheritdoc/>
		protected internal override ITagAggregator<IIntraLineSpacerTag> IntraLineSpacerTagAggregator => intraLineSpacerTagAggregator;

		/// <inheritdoc/>
		protected internal override ITagAggregator<IIntraTextSpacerTag> IntraTextSpacerTagAggregator => intraTextSpacerTagAggregator;

		/// <inheritdoc/>
		protected internal override ITagAggregator<IUnusedRegionTag> UnusedRegionTagAggregator => unusedRegionTagAggregator;

		/// <inheritdoc/>
		public override ITagAggregator<T> CreateTagAggregator<T>() {
			IEditorDocument editorDocument = SyntaxEditor.Document;
			if (editorDocument == null)
				return null;
			return new TagAggregator<T>(editorDocument, language => GetViewTaggers<T>(editorDocument, language));
		}

		/// <summary>
		/// Makes the search result highlight tagger of each view, whatever the document's language.
		/// </summary>
		private static readonly TextViewTaggerProvider<SearchResultHighlightTagger> searchResultHighlightTaggerProvider = new TextViewTaggerProvider<SearchResultHighlightTagger>(typeof(SearchResultHighlightTagger));

		/// <summary>
		/// Returns the taggers that the document's outlining manager, the search result highlight, the code snippet fields and
		/// the language's view tagger providers make for the view.
		/// </summary>
		private IEnumerable<ITagger<T>> GetViewTaggers<T>(IEditorDocument editorDocument, ISyntaxLanguage language) where T : ITag {
			var providers = new List<object> { editorDocument.OutliningManager, searchResultHighlightTaggerProvider, IntelliPrompt.Implementation.CodeSnippetTemplateSession.FieldTaggerProvider };
			if (language != null)
				providers.AddRange(language.GetAllServiceTypes().Select(language.GetService));
			return providers.OfType<ITextViewTaggerProvider>().Select(provider => provider.GetTagger<T>(this)).Where(tagger => tagger != null).ToList();
		}

		/// <inheritdoc/>
		public override IAdornmentLayer GetAdornmentLayer(AdornmentLayerDefinition layerDefinition) => ExtensionHost.GetAdornmentLayer(layerDefinition);

		#endregion

		#region Caret and selection

		private void OnSyntaxEditorViewSelectionChanged(object sender, EditorViewSelectionEventArgs e) {
			if (e.View != this)
				return;
			caretAdornmentManager?.UpdateCarets();
			SyntaxEditor.GetCaretController().RestartBlinking();
			InvalidateRender();
		}

		#endregion

		#region Close

		/// <summary>
		/// Closes the view: its controls leave the editor and it stops following the document.
		/// </summary>
		protected internal override void Close() {
			if (isClosed)
				return;
			overlayPanes.Clear();
			RaiseClosed();
			isClosed = true;
			SyntaxEditor editor = SyntaxEditor;
			editor.DocumentChanged -= OnSyntaxEditorDocumentChanged;
			editor.ViewSelectionChanged -= OnSyntaxEditorViewSelectionChanged;
			DetachFromDocument();
			editor.Controls.Remove(CanvasControl);
			editor.Controls.Remove(scroller.GetVerticalScrollBar());
			editor.Controls.Remove(scroller.GetHorizontalScrollBar());
			editor.SendViewClosed(new TextViewEventArgs(this));
		}

		/// <summary>
		/// Gets whether the view is closed.
		/// </summary>
		internal bool IsClosed => isClosed;

		#endregion

	}

}
