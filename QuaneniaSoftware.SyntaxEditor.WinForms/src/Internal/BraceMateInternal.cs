using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {

	#region BraceMateProxyTextViewLayer

	/// <summary>
	/// Base for the editor's drawing layers. Each layer has a required key and an optional set of
	/// orderings, both fixed at construction, and it draws itself through Draw.
	/// </summary>
	internal abstract class BraceMateProxyTextViewLayer : BraceMateProxyDrawSequence, IOrderable, IKeyedObject {

		private string key;
		private IEnumerable<Ordering> orderings;
	
		public abstract void Draw(TextViewDrawContext drawContext);
	
	    /// <summary>
	    /// Initializes a new instance of the <see cref="BraceMateProxyTextViewLayer"/> class.
	    /// </summary>
	    protected BraceMateProxyTextViewLayer(string key, IEnumerable<Ordering> orderings) : base() {
		    // This security check runs before any validation, so it applies even when the key
		    // argument is bad.
		    DeepCoreSecurity.Ensure();

		    // Ensure the parameters are valid
		    if (key == null) {
			    // Only the key is required. The orderings may be null and are stored unchanged.
			    throw new ArgumentNullException("key");
		    }

		    // Initialize properties
		    this.Key = key;
		    this.Orderings = orderings;
	    }

		public string Key {
			get {
				return this.key;
			}
			private set {
				this.key = value;
			}
		}
		public IEnumerable<Ordering> Orderings {
			get {
				return this.orderings;
			}
			private set {
				this.orderings = value;
			}
		}
		/// <summary>
		/// By default a layer has no visual element. A layer that hosts real child controls
		/// overrides this.
		/// </summary>
		public virtual IUIElement VisualElement {
			get {
				return null;
			}
		}
	}

	#endregion
	#region BraceMateProxyOverlayLayer

	/// <summary>
	/// Layer that hosts overlay panes. Each pane is added both to the layer element's logical tree
	/// and to the owning SyntaxEditor's WinForms Controls collection.
	/// </summary>
	internal class BraceMateProxyOverlayLayer : BraceMateProxyTextViewLayer {

		private BraceMateProxyOverlayLayerElement overlayLayerElement;

		#region Methods

		public void AddOverlayPane(IOverlayPane overlayPane) {

			// A pane with no WinForms control is skipped and is never added to the logical tree.
			Control windowsFormsControl = overlayPane.VisualElement;
			if (windowsFormsControl != null) {
				// The pane is attached only when the layer element sits under a SyntaxEditor.
				// Otherwise nothing is added, so the logical tree and the control tree stay in
				// step.
				SyntaxEditor parentEditor = ((ILogicalTreeNode)this.overlayLayerElement).FindAncestor(typeof(SyntaxEditor)) as SyntaxEditor;
				if (parentEditor != null) {
					((ILogicalTreeNode)this.overlayLayerElement).Children.Add(overlayPane);
					// The control is parented to the editor itself, not to the layer element. That
					// is how it takes part in WinForms layout and painting.
					parentEditor.Controls.Add(windowsFormsControl);
				}
			}
		}

		/// <summary>
		/// Overlay panes are real child controls that paint themselves, so this layer has nothing
		/// to draw.
		/// </summary>
		public override void Draw(TextViewDrawContext drawContext) {
		  
		}

		public void RemoveOverlayPane(IOverlayPane overlayPane) {

			Control windowsFormsControl = overlayPane.VisualElement;

			// This loop runs at most once because of the break below. It acts as a guarded single
			// pass over the pane's control.
			while (windowsFormsControl != null) {
				Control parent = windowsFormsControl.Parent;
				// A control with no parent is already detached. In that case the pane is also left
				// in the logical tree.
				if (parent != null) {
					parent.Controls.Remove(windowsFormsControl);
					((ILogicalTreeNode)this.overlayLayerElement).Children.Remove(overlayPane);
				}

				break;
			}
		}
		#region VisualProperties

		public override IUIElement VisualElement {
			get {
				return this.overlayLayerElement;
			}
		}

		#endregion
		#endregion
	}

	#endregion
	#region BraceMateProxySelectionLayer

	/// <summary>
	/// Represents the selection layer for a <see cref="SyntaxEditor"/> control.
	/// </summary>
	internal class BraceMateProxySelectionLayer : BraceMateProxyTextViewLayer {

		#region Methods

		/// <summary>
		/// Draws the selection.
		/// </summary>
		/// <param name="drawContext">The context to draw the view in.</param>
		/// <param name="selectionRanges">The selection ranges.</param>
		/// <param name="startX">The x-coordinate at which drawing starts.</param>
		/// <param name="startY">The y-coordinate at which drawing starts.</param>
		/// <param name="lines">The view lines collection.</param>
		/// <param name="viewIsFocused">A value indicating whether the selection view is focused.</param>
		private static void DrawSelectionBackground(TextViewDrawContext drawContext, ITextPositionRangeCollection selectionRanges, int startX, int startY, ITextViewLineCollection lines, bool viewIsFocused) {

			// Only editor views carry a selection mode and the focus state used below. Any other
			// view draws no selection.
			IEditorView editorView = drawContext.View as IEditorView;
			if (editorView == null) return;

			// With no visible lines there is no first start position to search from.
			if (lines.Count == 0) return;

			// The ranges are searched by the first visible line's start position. A negative
			// result is the bitwise complement of the insertion point, so ~index is the first
			// range at or after that position. Ranges that end before the viewport are therefore
			// never visited.
			int index = selectionRanges.BinarySearch(lines[0].StartPosition);
			if (index < 0) {
				index = ~index;
			}

			// Every range lies before the visible lines, so there is nothing to paint.
			if (index >= selectionRanges.Count) {
				return;
			}

			// This is computed from the whole collection, not just the visible ranges. It tells
			// the highlighter when more than one selection exists.
			bool isMultiRange = selectionRanges.Count > 1;

			while (index < selectionRanges.Count) {
				// The index is advanced before the zero-length check, so a skipped empty range
				// cannot stall the loop. Normalizing makes the start come before the end whatever
				// the caret direction was.
				TextPositionRange normalizedRange = selectionRanges[index++].NormalizedTextPositionRange;
				if (normalizedRange.IsZeroLength) continue;

				bool isBlock = (editorView.Selection.Mode == SelectionModes.Block);

				// Get the selection state highlighter if there is one
				BraceMateProxySelectionStateHighlighter selectionStateHighlighter = BraceMateProxySelectionStateHighlighter.GetFromDocument(editorView, normalizedRange, isBlock, isMultiRange);

				if (selectionStateHighlighter != null) {
					// Focused and unfocused views use different brushes, so an inactive editor
					// still shows its selection in a muted color.
					Brush backgroundBrush = (viewIsFocused ? drawContext.SelectedTextBackground : drawContext.InactiveSelectedTextBackground);
					selectionStateHighlighter.Draw(drawContext, startX, startY, backgroundBrush);
				}
			}
		}
		#region VisualProperties

		#region Draw

		/// <summary>
		/// Draws the selected text.
		/// </summary>
		/// <param name="drawContext">The context to draw the view in.</param>
		public override void Draw(TextViewDrawContext drawContext) {

			if (drawContext == null) return;

			IEditorView editorView = drawContext.View as IEditorView;
			if (editorView == null) return;

			bool viewIsFocused = editorView.ContainsFocus;
			// An unfocused single-line editor shows no selection at all. An unfocused multi-line
			// editor still paints it with the inactive brush.
			if ((!viewIsFocused) && (!editorView.SyntaxEditor.IsMultiLine)) return;

			ITextViewLineCollection lines = editorView.VisibleViewLines;
			if (lines == null) return;

			Rectangle textAreaBounds = drawContext.TextAreaBounds;
			TextViewScrollState scrollState = editorView.ScrollState;

			// The horizontal scroll amount is subtracted so that drawing lines up with the
			// scrolled text. For example, a text area at X=40 scrolled by 100 pixels starts at
			// X=-60.
			int startX = textAreaBounds.X - scrollState.HorizontalAmount;
			int startY = textAreaBounds.Y;

			BraceMateProxySelectionLayer.DrawSelectionBackground(drawContext, editorView.Selection.Ranges, startX, startY, lines, viewIsFocused);

		}

		#endregion

		#endregion
		#endregion
	}

	#endregion
	#region BraceMateProxyTextLayout

	/// <summary>
	/// Provides accessibility to the <see cref="ITextLayout"/> object.
	/// </summary>
	internal class BraceMateProxyTextLayout : ITextLayout, IDisposable {

		private List<BraceMateProxyTextRangeTextStyle> textRangeTextStyles;
		private BraceMateProxyTextLayoutTextRenderStyleList textRenderStyles;
		/// <summary>
		/// One entry per layout line. It is created on the first call to GetVisibleColumnCount, and
		/// -1 marks a line that has not been computed yet.
		/// </summary>
		private int[] visibleColumnCounts;

		/// <summary>
		/// This list may be null. It is returned unchanged from GetIntraLineSpacerSnapshotRanges.
		/// </summary>
		private IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerSnapshotRangeList;

		private ITextLayout textLayout;

		/// <summary>
		/// Initializes a new instance of the <see cref="BraceMateProxyTextLayout"/> class.
		/// </summary>
		/// <param name="renderStyleManager">A <see cref="BraceMateProxyTextLayoutTextRenderStyleList"/> instance.</param>
		public BraceMateProxyTextLayout(BraceMateProxyTextLayoutTextRenderStyleList renderStyleManager, ITextLayout textLayout, IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerSnapshotRangeList) : base() {
			
			DeepCoreSecurity.Ensure();

			// Ensure all parameters are valid
			if (renderStyleManager == null) {
				throw new ArgumentNullException("renderStyleManager");
			}
			if (textLayout == null) {
				throw new ArgumentNullException("textLayout");
			}

			this.textRenderStyles = renderStyleManager;
			this.textLayout = textLayout;
			this.intraLineSpacerSnapshotRangeList = intraLineSpacerSnapshotRangeList;
		}

		#region Methods

		/// <summary>
		/// The range list is created only when the first style is added, so GetTextRangeTextStyles
		/// returns null until then.
		/// </summary>
		public void AddTextRangeStyle(TextRange textRange, IHighlightingStyle style, double? zOrder) {

			BraceMateProxyTextRangeTextStyle item = new BraceMateProxyTextRangeTextStyle(textRange, style, zOrder);
			if (this.textRangeTextStyles == null)
				this.textRangeTextStyles = new List<BraceMateProxyTextRangeTextStyle>();
			this.textRangeTextStyles.Add(item);
		}
	
		public IList<BraceMateProxyTextRangeTextStyle> GetTextRangeTextStyles() {

			return this.textRangeTextStyles;
		}
	
		/// <summary>
		/// Releases all resources used by the <see cref="BraceMateProxyTextLayout"/>.
		/// </summary>
		public void Dispose() {

			((IDisposable)this.textLayout).Dispose();
		}
	
		/// <summary>
		/// Gets the visible line length (sans spaces) for the specified line index.
		/// </summary>
		/// <param name="bufferReader">A lazy reference to an <see cref="ITextBufferReader"/> to use.</param>
		/// <param name="bufferReaderRef">The <see cref="ITextBufferReader"/> reference.</param>
		/// <param name="lineIndex">The line index.</param>
		/// <returns>The visible character count for the line at the specified index.</returns>
		public int GetVisibleColumnCount(Lazy<ITextBufferReader> bufferReader, ref ITextBufferReader bufferReaderRef, int lineIndex) {

			// Initialize array
			if (this.visibleColumnCounts == null) {
				// The cache is sized from the line count at the time of the first call, until the
				// text formatter runs again.
				this.visibleColumnCounts = new int[this.Lines.Count];
				for (int index = this.visibleColumnCounts.Length - 1; index >= 0; index--) {
					this.visibleColumnCounts[index] = -1;
				}
			}

			// Validate that the parameter is valid
			if ((lineIndex < 0) || (lineIndex >= this.visibleColumnCounts.Length)) {
				throw new ArgumentOutOfRangeException("lineIndex");
			}

			// Count the visible characters, if necessary
			if (this.visibleColumnCounts[lineIndex] == -1) {
				
				// Get the character range of the line, excluding a hard line break
				ITextLayoutLine layoutLine = this.Lines[lineIndex];
				int startCharacterIndex = layoutLine.StartCharacterIndex;
				// A trailing hard line break is left out of the range. Math.Max keeps an empty
				// line from giving a negative length, so an empty line without a break gives start
				// and end equal.
				int endCharacterIndex = startCharacterIndex + Math.Max(0, layoutLine.CharacterCount - (layoutLine.HasHardLineBreak ? 1 : 0));
				ITextProvider textProvider = this.TextProvider;
				int startOffset = textProvider.Translate(startCharacterIndex, TextProviderTranslateModes.LeadingEdge);
				int endOffset = textProvider.Translate(endCharacterIndex, TextProviderTranslateModes.LeadingEdge);
			
				// Get a reader reference, if necessary
				if (bufferReaderRef == null) {
					// The buffer reader is created only when a line actually needs scanning. It is
					// then stored through the ref parameter, so later calls and other lines reuse
					// the same reader.
					bufferReaderRef = bufferReader.Value;
				}
				
				// The shared reader is repositioned for every line, so any position it had from an
				// earlier use is overwritten.
				bufferReaderRef.Offset = startOffset;

				while ((!bufferReaderRef.IsAtEnd) && (bufferReaderRef.Offset < endOffset)) {
					char ch = bufferReaderRef.Read();

					// Ignore whitespace at the front since there may have been IME composition text
					// which would mean the real start range would be different
					switch (ch) {
						case ' ':
						case '\t':
							// Spaces and tabs are skipped. The first other character ends the
							// scan.
							continue;
					}

					// After Read, Offset points past the character, so Offset - 1 is that
					// character's own offset. For "  ab" starting at offset 0, reading 'a' leaves
					// Offset at 3, and the result is the trailing-edge character index of offset
					// 2.
					endOffset = bufferReaderRef.Offset - 1;
					this.visibleColumnCounts[lineIndex] = textProvider.Translate(endOffset, TextProviderTranslateModes.TrailingEdge);
					break;
				}

				// If the line holds only whitespace, or the reader hits the end first, the result
				// falls back to the end character index that excludes the line break.
				if (this.visibleColumnCounts[lineIndex] == -1) {
					this.visibleColumnCounts[lineIndex] = endCharacterIndex;
				}
			}

			return this.visibleColumnCounts[lineIndex];
		}
		#region VisualProperties

		/// <summary>
		/// Gets the <see cref="TagSnapshotRange{T}"/> instances that contain the <see cref="IIntraLineSpacerTag"/> objects for the layout.
		/// </summary>
		/// <returns>The <see cref="TagSnapshotRange{T}"/> instances that contain the <see cref="IIntraLineSpacerTag"/> objects for the layout.</returns>
		public IList<TagSnapshotRange<IIntraLineSpacerTag>> GetIntraLineSpacerSnapshotRanges() {
			return this.intraLineSpacerSnapshotRangeList;
		}

		/// <summary>
		/// Gets the collection of <see cref="ITextLayoutLine"/> objects for the layout.
		/// </summary>
		/// <value>The collection of <see cref="ITextLayoutLine"/> objects for the layout.</value>
		public IList<ITextLayoutLine> Lines {
			get {
				return this.textLayout.Lines;
			}
		}

		/// <summary>
		/// Runs the text formatter for the layout.
		/// </summary>
		/// <param name="textFormatter">The text formatter to run.</param>
		public void RunTextFormatter(IDisposable textFormatter) {

			this.textLayout.RunTextFormatter(textFormatter);
			this.visibleColumnCounts = null;
		}

		/// <summary>
		/// Sets the owning snapshot of the text being proxied.
		/// </summary>
		/// <param name="owningSnapshot">The <see cref="ITextSnapshot"/> that owns the text.</param>
		public void SetOwningSnapshot(ITextSnapshot owningSnapshot) {

			this.textRenderStyles.OwningSnapshot = owningSnapshot;
		}

		/// <summary>
		/// Sets the font family for a specific range.
		/// </summary>
		/// <param name="offset">The offset to set the value for.</param>
		/// <param name="length">The length of text.</param>
		/// <param name="fontFamilyName">The font family name.</param>
		public void SetFontFamily(int offset, int length, string fontFamilyName) {
			
			this.textLayout.SetFontFamily(offset, length, fontFamilyName);
		}

		/// <summary>
		/// Sets the font size for a specific range.
		/// </summary>
		/// <param name="offset">The offset to set the value for.</param>
		/// <param name="length">The length of text.</param>
		/// <param name="fontSize">The size of the font.</param>
		public void SetFontSize(int offset, int length, float fontSize) {
			
			this.textLayout.SetFontSize(offset, length, fontSize);
		}

		/// <summary>
		/// Sets the font style for a specific range.
		/// </summary>
		/// <param name="offset">The offset to set the value for.</param>
		/// <param name="length">The length of text.</param>
		/// <param name="fontStyle">A <see cref="FontStyles"/> enumeration value indicating the font style.</param>
		public void SetFontStyle(int offset, int length, FontStyles fontStyle) {
			
			this.textLayout.SetFontStyle(offset, length, fontStyle);
		}

		/// <summary>
		/// Sets the font weight for a specific range.
		/// </summary>
		/// <param name="offset">The offset to set the value for.</param>
		/// <param name="length">The length of text.</param>
		/// <param name="fontWeight">A <see cref="FontWeights"/> enumeration value indicating the font weight.</param>
		public void SetFontWeight(int offset, int length, FontWeights fontWeight) {
			
			this.textLayout.SetFontWeight(offset, length, fontWeight);
		}

		/// <summary>
		/// Sets the foreground color for a specific range.
		/// </summary>
		/// <param name="offset">The offset to set the value for.</param>
		/// <param name="length">The length of text.</param>
		/// <param name="foregroundColor">The foreground <see cref="Color"/>.</param>
		public void SetForeground(int offset, int length, Color? foregroundColor) {
			
			this.textLayout.SetForeground(offset, length, foregroundColor);
		}

		/// <summary>
		/// Sets the strikethrough for a specific range.
		/// </summary>
		/// <param name="offset">The offset to set the value for.</param>
		/// <param name="length">The length of text.</param>
		/// <param name="strikethrough">Whether the range has strikethrough line decoration.</param>
		public void SetStrikethrough(int offset, int length, bool strikethrough) {
			
			this.textLayout.SetStrikethrough(offset, length, strikethrough);
		}

		/// <summary>
		/// Sets the strikethrough for a specific range.
		/// </summary>
		/// <param name="offset">The offset to set the value for.</param>
		/// <param name="length">The length of text.</param>
		/// <param name="lineKind">A <see cref="LineKind"/> value indicating the style of the line.</param>
		/// <param name="lineColor">The color of the line.</param>
		/// <param name="lineWeight">A <see cref="TextLineWeight" /> value indicating the weight of the decoration line.</param>
		public void SetStrikethrough(int offset, int length, LineKind lineKind, Color? lineColor, TextLineWeight lineWeight = default(TextLineWeight)) {
			
			this.textLayout.SetStrikethrough(offset, length, lineKind, lineColor, lineWeight);
		}

		/// <summary>
		/// Sets the underline for a specific range.
		/// </summary>
		/// <param name="offset">The offset to set the value for.</param>
		/// <param name="length">The length of text.</param>
		/// <param name="underline">Whether to underline the range.</param>
		public void SetUnderline(int offset, int length, bool underline) {
			
			this.textLayout.SetUnderline(offset, length, underline);
		}

		/// <summary>
		/// Sets the underline for a specific range.
		/// </summary>
		/// <param name="offset">The offset to set the value for.</param>
		/// <param name="length">The length of text.</param>
		/// <param name="lineKind">A <see cref="LineKind"/> value indicating the style of the line.</param>
		/// <param name="lineColor">The color of the line.</param>
		/// <param name="lineWeight">A <see cref="TextLineWeight" /> value indicating the weight of the decoration line.</param>
		public void SetUnderline(int offset, int length, LineKind lineKind, Color? lineColor, TextLineWeight lineWeight = default(TextLineWeight)) {
			
			this.textLayout.SetUnderline(offset, length, lineKind, lineColor, lineWeight);
		}

		/// <summary>
		/// Gets a collection of spacers to use per logical line.
		/// </summary>
		/// <value>The spacers to use per logical line.</value>
		public IList<ITextSpacer> Spacers {
			get {
				return this.textLayout.Spacers;
			}
		}

		/// <summary>
		/// Gets the size of a space character.
		/// </summary>
		/// <value>The size of a space character.</value>
		public int SpaceWidth {
			get {
				return this.textLayout.SpaceWidth;
			}
		}

		/// <summary>
		/// Gets or sets the tab size.
		/// </summary>
		/// <value>The tab size.</value>
		public int TabSize {
			get {
				return this.textLayout.TabSize;
			}
			set {
				this.textLayout.TabSize = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="ITextProvider"/> for the text layout.
		/// </summary>
		/// <value>The <see cref="ITextProvider"/> for the text layout.</value>
		public ITextProvider TextProvider {
			get {
				return this.textLayout.TextProvider;
			}
		}

		/// <summary>
		/// Sets an offset to add to all text ranges added via methods such as <see cref="AddTextRangeStyle"/>.
		/// </summary>
		/// <param name="offset">The offset to add to all text ranges.</param>
		public void SetTextRangeStyleOffset(int offset) {
			
			// The shift is applied both to the render style list and to each recorded range style,
			// so the two stay aligned.
			this.textRenderStyles.SetOffset(offset);

			if (this.textRangeTextStyles != null) {
				foreach (BraceMateProxyTextRangeTextStyle textRangeTextStyle in this.textRangeTextStyles) {
					// Each call adds to the range's current offsets rather than to the offsets it
					// was created with. Calling with 5 and then 3 moves a range that started at 10
					// to 18.
					textRangeTextStyle.SetOffset(offset);
				}
			}
		}
	
		/// <summary>
		/// Gets or sets the text wrapping for the layout.
		/// </summary>
		/// <value>The text wrapping for the layout.</value>
		public TextLayoutWrapping TextWrapping {
			get {
				return this.textLayout.TextWrapping;
			}
			set {
				this.textLayout.TextWrapping = value;
			}
		}

		/// <summary>
		/// Gets the currently associated <see cref="TextRange"/> instances that are being observed.
		/// </summary>
		/// <returns>The currently associated <see cref="TextRange"/> instances that are being observed.</returns>
		public IList<TextRange> GetObservedTextRanges() {

			return this.textRenderStyles.GetTextRanges();
		}

		/// <summary>
		/// Gets or sets the indent for wrapped text lines.
		/// </summary>
		/// <value>The indent, in pixels, for wrapped text lines.</value>
		public int WrappedLineIndentAmount {
			get {
				return this.textLayout.WrappedLineIndentAmount;
			}
			set {
				this.textLayout.WrappedLineIndentAmount = value;
			}
		}
		#endregion
		#endregion
	}

	#endregion
	#region BraceMateProxyTextRangeTextStyle

	/// <summary>
	/// A text range paired with a highlighting style and an optional Z order. The style and the Z
	/// order are fixed after construction, while the range can be moved by SetOffset.
	/// </summary>
	internal class BraceMateProxyTextRangeTextStyle {
		
		/// <summary>
		/// A null Z order means the ordering of this style is left unchanged.
		/// </summary>
		private readonly double? zOrder;

		private readonly IHighlightingStyle style;
		private TextRange textRange;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BraceMateProxyTextRangeTextStyle"/> class.
		/// </summary>
		/// <param name="textRange">The text range.</param>
		/// <param name="style">The <see cref="IHighlightingStyle"/> to apply.</param>
		/// <param name="zOrder">The number used to determine the ordering of this style applied to text ranges which potentially intersect.  If null, the Z order is not changed.</param>
		public BraceMateProxyTextRangeTextStyle(TextRange textRange, IHighlightingStyle style, double? zOrder) {
			DeepCoreSecurity.Ensure();

			// Ensure the parameters are valid
			if (style == null) throw new ArgumentNullException("Style");

			this.SetTextRange(textRange);
			this.style = style;
			this.zOrder = zOrder;
		}

		#region Methods

		#region Properties

		public double? GetZOrder() {
			return this.zOrder;
		}

		public IHighlightingStyle GetStyle() {
			return this.style;
		}

		public TextRange GetTextRange() {
			return this.textRange;
		}

		/// <summary>
		/// Sets the text range.
		/// </summary>
		/// <param name="value">The new value of the text range.</param>
		private void SetTextRange(TextRange value) {
			this.textRange = value;
		}

		#endregion

		/// <summary>
		/// Sets the offset to apply to the text range.
		/// </summary>
		/// <param name="offset">The text offset.</param>
		public void SetOffset(int offset) {

			TextRange currentTextRange = this.GetTextRange();
			// A new TextRange is built from the shifted start and end, so the length is kept. For
			// example, (10, 15) with offset 4 becomes (14, 19).
			this.SetTextRange(new TextRange(currentTextRange.StartOffset + offset, currentTextRange.EndOffset + offset));
		}

		#endregion
	}

	#endregion
}
