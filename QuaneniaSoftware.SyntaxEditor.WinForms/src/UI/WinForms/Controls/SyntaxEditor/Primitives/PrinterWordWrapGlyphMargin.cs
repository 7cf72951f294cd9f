using System;
using System.ComponentModel;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>
/// Represents a margin for <see cref="EditorView "/> objects that displays word wrap glyphs next to wrapped lines.
/// </summary>
[ToolboxItem(false)]
public class PrinterWordWrapGlyphMargin : PrinterViewMarginBase {

	// Members
	private int targetWidth = 0;

	/// <summary>
	/// Initializes a new instance of the <see cref="PrinterWordWrapGlyphMargin"/> class: a glyph at the right of each line that
	/// wraps.
	/// </summary>
	/// <param name="view">The <see cref="IPrinterView"/> that owns the margin.</param>
	public PrinterWordWrapGlyphMargin(IPrinterView view) : base(view, Margins.EditorViewMarginKeys.WordWrapGlyph, Margins.PrinterViewMarginPlacement.Right, null) {
		targetWidth = 11;
	}
	
	/// <summary>
	/// Draws any visual content to the specified drawing context.
	/// </summary>
	/// <param name="context">The <see cref="TextViewDrawContext "/> describing the context in which to perform any drawing.</param>
	public override void Draw(TextViewDrawContext context) {
		if (context == null)
			throw new ArgumentNullException(nameof(context));
		
		Rectangle marginBounds = context.Bounds;
		// A zero-width margin paints nothing, not even its background.
		if (marginBounds.Width == 0)
			return;

		Brush backgroundBrush = context.WordWrapGlyphMarginBackground;
		if (backgroundBrush != null)
			context.FillRectangle(marginBounds, backgroundBrush);

		// The foreground falls back to the classification color, then to Empty; with no color the
		// background still paints but no glyphs are drawn.
		Color foreColor = TextViewDrawContext.GetBrushColor(context.WordWrapGlyphMarginForeground) ?? DisplayItemClassificationTypeProvider.GetForeColor(DisplayItemClassificationTypeKeys.WordWrapGlyph, false) ?? Color.Empty;
		if (!foreColor.IsEmpty) {

			// For each visual line...
			foreach (ITextViewLine viewLine in View.VisibleViewLines) {
				// If there isn't a hard line break AND its not the last line, draw a wrap glyph
				if (!viewLine.HasHardLineBreak && !viewLine.IsLastLine) {
					// Determine the text bounds
					Rectangle textBounds = viewLine.TextBounds;
				
					// Draw the glyph
					int glyphTop = marginBounds.Y + textBounds.Y;
					Rectangle glyphBounds = new Rectangle(marginBounds.X, glyphTop, marginBounds.Width, textBounds.Height);
					EditorWordWrapGlyphMargin.DrawWordWrapSymbol(context, glyphBounds, foreColor, true);
				}
			}
		}
	}

	/// <summary>
	/// Updates the visibility of this margin.
	/// </summary>
	public override void UpdateVisibility() {
		IPrintSettings printSettings = View.SyntaxEditor.PrintSettings;
		// A missing print settings object collapses the margin.
		this.Visibility = ((printSettings != null) && printSettings.IsWordWrapGlyphMarginVisible ? Visibility.Visible : Visibility.Collapsed);
	}
	
	/// <summary>
	/// Measures the element.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The measured size, if known; otherwise, <see cref="Size.Empty"/>.</returns>
	protected override Size MeasureOverride(Graphics g, Size availableSize) {
		if (this.Visibility == Visibility.Collapsed)
			return new Size(0, 0);
		
		// The width is the field value, which stays 0 as shown, so a visible margin is measured as
		// zero wide and Draw returns early.
		return new Size(targetWidth, availableSize.Height);
	}
}
