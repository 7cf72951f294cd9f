namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.Text.Tagging.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation;

	/// <summary>
	/// Represents a view of a <see cref="SyntaxEditor"/>'s document laid out on printed pages: the text, wrapped at the page's
	/// width, between the printer margins, one page of lines at a time.
	/// </summary>
	internal class PrinterView : TextView, IPrinterView {

		private readonly ITagAggregator<IClassificationTag> classificationTagAggregator;
		private readonly ITagAggregator<IIntraLineSpacerTag> intraLineSpacerTagAggregator;
		private readonly ITagAggregator<IIntraTextSpacerTag> intraTextSpacerTagAggregator;
		private readonly IPrinterViewMarginCollection margins;
		private readonly List<TextPosition> pageStarts = new List<TextPosition>();
		private int pageNumber = 1;
		private Rectangle scrollableContentHostBounds;
		private Rectangle textAreaViewportBounds;
		private readonly ITagAggregator<IUnusedRegionTag> unusedRegionTagAggregator;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrinterView"/> class.
		/// </summary>
		/// <param name="syntaxEditor">The <see cref="SyntaxEditor"/> whose document is printed.</param>
		public PrinterView(SyntaxEditor syntaxEditor) : base(syntaxEditor, syntaxEditor.Document.CurrentSnapshot) {
			classificationTagAggregator = CreateTagAggregator<IClassificationTag>();
			intraLineSpacerTagAggregator = CreateTagAggregator<IIntraLineSpacerTag>();
			intraTextSpacerTagAggregator = CreateTagAggregator<IIntraTextSpacerTag>();
			unusedRegionTagAggregator = CreateTagAggregator<IUnusedRegionTag>();

			// The highlighted and the plain text are printed; the selection is not
			ExtensionHost.AddLayer(new HighlightingStyleLayer());
			ExtensionHost.AddLayer(new TextLayer());
			margins = new DefaultPrinterViewMarginFactory().CreateMargins(this);
			foreach (IPrinterViewMargin margin in margins) {
				if (margin.VisualElement != null)
					CanvasControl.Children.Add(margin.VisualElement);
			}
			SquiggleAdornmentManager.Create(this);
		}

		/// <summary>
		/// Lays the view out on pages of a size, from the start of the text on, and counts the pages.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> of the printed page, which measures the margins.</param>
		/// <param name="pageSize">The size of the page's printable area.</param>
		internal void Paginate(Graphics graphics, Size pageSize) {
			pageStarts.Clear();
			TextPosition? start = TextPosition.Zero;
			while (start.HasValue) {
				pageStarts.Add(start.Value);
				pageNumber = pageStarts.Count;
				LayoutPage(graphics, pageSize, start.Value);
				// The next page starts with the view line after the last one that this page shows whole
				ITextViewLine lastLine = VisibleViewLines.LastOrDefault();
				ITextViewLine nextLine = ((lastLine != null) && !lastLine.IsLastLine) ? lastLine.NextLine : null;
				start = ((nextLine != null) && (nextLine.StartPosition > start.Value)) ? nextLine.StartPosition : (TextPosition?)null;
			}
		}

		/// <summary>
		/// Prints a page of the view.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> of the printed page.</param>
		/// <param name="bounds">The printable area of the page.</param>
		/// <param name="number">The number of the page, from one.</param>
		internal void PrintPage(Graphics graphics, Rectangle bounds, int number) {
			pageNumber = number;
			LayoutPage(graphics, bounds.Size, pageStarts[number - 1]);
			((TextViewCanvasControl)CanvasControl).Print(graphics, bounds);
		}

		/// <summary>
		/// Measures the margins on a page of a size, places them, the title and page number across the page and the others beside
		/// the text area, and lays the text area out between them, from a position on.
		/// </summary>
		private void LayoutPage(Graphics graphics, Size pageSize, TextPosition start) {
			CanvasControl.Size = pageSize;
			int top = 0, bottom = 0;
			foreach (IPrinterViewMargin margin in margins) {
				margin.UpdateVisibility();
				IUIElement element = margin.VisualElement;
				element?.Measure(graphics, pageSize);
				if (margin.Placement == PrinterViewMarginPlacement.Top)
					top += element?.DesiredSize.Height ?? 0;
				else if (margin.Placement == PrinterViewMarginPlacement.Bottom)
					bottom += element?.DesiredSize.Height ?? 0;
			}
			// As the view's renderer stacks them, the last margin is the outermost
			int left = 0, right = 0, topOffset = 0, bottomOffset = 0;
			int sideHeight = Math.Max(0, pageSize.Height - top - bottom);
			for (int index = margins.Count - 1; index >= 0; index--) {
				IUIElement element = margins[index].VisualElement;
				if (element == null)
					continue;
				Size desired = element.DesiredSize;
				switch (margins[index].Placement) {
					case PrinterViewMarginPlacement.Top:
						element.Arrange(new Rectangle(0, topOffset, pageSize.Width, desired.Height));
						topOffset += desired.Height;
						break;
					case PrinterViewMarginPlacement.Bottom:
						element.Arrange(new Rectangle(0, pageSize.Height - bottomOffset - desired.Height, pageSize.Width, desired.Height));
						bottomOffset += desired.Height;
						break;
					case PrinterViewMarginPlacement.Left:
						element.Arrange(new Rectangle(left, top, desired.Width, sideHeight));
						left += desired.Width;
						break;
					case PrinterViewMarginPlacement.Right:
						element.Arrange(new Rectangle(pageSize.Width - right - desired.Width, top, desired.Width, sideHeight));
						right += desired.Width;
						break;
				}
			}
			Size oldTextAreaSize = textAreaViewportBounds.Size;
			scrollableContentHostBounds = new Rectangle(Point.Empty, pageSize);
			textAreaViewportBounds = new Rectangle(BorderPadding.Left + left, BorderPadding.Top + top, Math.Max(1, pageSize.Width - left - right), Math.Max(1, sideHeight));
			if (oldTextAreaSize != textAreaViewportBounds.Size)
				RenderManager.OnTextAreaSizeChanged(oldTextAreaSize, textAreaViewportBounds.Size);

			SetScrollStateSilently(new TextViewScrollState(start, TextViewVerticalAnchorPlacement.Top, 0, 0));
			RenderManager.InvalidateArrange();
			ExtensionHost.ArrangeLayers(pageSize);
		}

		/// <summary>
		/// Gets whether lines that the text area cuts off at its bottom are laid out: they are not, they go on the next page.
		/// </summary>
		protected internal override bool ArePartiallyVisibleViewLinesAllowed => false;

		/// <inheritdoc/>
		public override ICollapsedRegionManager CollapsedRegionManager => null;

		/// <inheritdoc/>
		protected internal override ITagAggregator<IClassificationTag> ClassificationTagAggregator => classificationTagAggregator;

		/// <summary>
		/// Closes the view: it stops following the document.
		/// </summary>
		protected internal override void Close() {
			RaiseClosed();
			classificationTagAggregator?.Dispose();
			intraLineSpacerTagAggregator?.Dispose();
			intraTextSpacerTagAggregator?.Dispose();
			unusedRegionTagAggregator?.Dispose();
			CanvasControl.Dispose();
		}

		/// <inheritdoc/>
		public override ITagAggregator<T> CreateTagAggregator<T>() => new TagAggregator<T>(SyntaxEditor.Document);

		/// <inheritdoc/>
		public override IAdornmentLayer GetAdornmentLayer(AdornmentLayerDefinition layerDefinition) => ExtensionHost.GetAdornmentLayer(layerDefinition);

		/// <summary>
		/// Gets the registry of the highlighting styles that the pages are printed with: the print settings', or else the editor's.
		/// </summary>
		public override IHighlightingStyleRegistry HighlightingStyleRegistry => SyntaxEditor.PrintSettings?.HighlightingStyleRegistry ?? SyntaxEditor.HighlightingStyleRegistryResolved;

		/// <inheritdoc/>
		protected internal override ITagAggregator<IIntraLineSpacerTag> IntraLineSpacerTagAggregator => intraLineSpacerTagAggregator;

		/// <inheritdoc/>
		protected internal override ITagAggregator<IIntraTextSpacerTag> IntraTextSpacerTagAggregator => intraTextSpacerTagAggregator;

		/// <inheritdoc/>
		public override bool IsWhitespaceVisible => false;

		/// <inheritdoc/>
		public IPrinterViewMarginCollection Margins => margins;

		/// <inheritdoc/>
		public int PageCount => pageStarts.Count;

		/// <inheritdoc/>
		public int PageNumber => pageNumber;

		/// <inheritdoc/>
		protected internal override Rectangle ScrollableContentHostBounds => scrollableContentHostBounds;

		/// <inheritdoc/>
		public override Size TextAreaSize => textAreaViewportBounds.Size;

		/// <inheritdoc/>
		public override Rectangle TextAreaViewportBounds => textAreaViewportBounds;

		/// <inheritdoc/>
		public override Rectangle TransformFromTextArea(Rectangle bounds) => new Rectangle(TransformFromTextArea(bounds.Location), bounds.Size);

		/// <inheritdoc/>
		public override Point TransformFromTextArea(Point location) => new Point(location.X + textAreaViewportBounds.X, location.Y + textAreaViewportBounds.Y);

		/// <inheritdoc/>
		public override Rectangle TransformToTextArea(Rectangle bounds) => new Rectangle(TransformToTextArea(bounds.Location), bounds.Size);

		/// <inheritdoc/>
		public override Point TransformToTextArea(Point location) => new Point(location.X - textAreaViewportBounds.X, location.Y - textAreaViewportBounds.Y);

		/// <inheritdoc/>
		protected internal override ITagAggregator<IUnusedRegionTag> UnusedRegionTagAggregator => unusedRegionTagAggregator;

		/// <inheritdoc/>
		protected internal override bool UseSyntaxEditorDisplayItemProperties => false;

		/// <summary>
		/// Gets how the lines wrap: at words, so that a line wider than the page goes on below.
		/// </summary>
		protected internal override WordWrapMode WordWrapMode => WordWrapMode.Word;

	}

}
