using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives {

	/// <summary>
	/// Represents the margin of an editor view that shows the number of each document line beside its first view line.
	/// </summary>
	[ToolboxItem(false)]
	public class EditorLineNumberMargin : EditorViewMarginBase {

		private const int LeftPadding = 4;
		private const int RightPadding = 4;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorLineNumberMargin"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that owns the margin.</param>
		public EditorLineNumberMargin(IEditorView view)
			: base(view, EditorViewMarginKeys.LineNumber, EditorViewMarginPlacement.FixedLeft, new[] { new Ordering(EditorViewMarginKeys.Indicator, OrderPlacement.Before) }) {
		}

		private void GetLineNumberFontAndStyle(out string fontFamilyName, out float fontSize, out bool bold, out bool italic) {
			IEditorView view = this.View;
			IHighlightingStyle highlightingStyle = view.HighlightingStyleRegistry?[DisplayItemClassificationTypes.LineNumbers];
			fontFamilyName = highlightingStyle?.FontFamilyName;
			if (string.IsNullOrEmpty(fontFamilyName))
				fontFamilyName = view.DefaultFontFamilyName;
			fontSize = (highlightingStyle != null) ? highlightingStyle.FontSize : 0;
			if (fontSize <= 0)
				fontSize = view.DefaultFontSize;
			bold = (highlightingStyle != null) && highlightingStyle.Bold.GetValueOrDefault();
			italic = (highlightingStyle != null) && highlightingStyle.Italic.GetValueOrDefault();
		}

		/// <summary>
		/// Draws the numbers of the visible document lines, right-aligned on the baselines of their lines.
		/// </summary>
		/// <param name="context">The <see cref="TextViewDrawContext"/>.</param>
		public override void Draw(TextViewDrawContext context) {
			if (context == null)
				throw new ArgumentNullException("context");

			Rectangle contentBounds = context.Bounds;
			if (contentBounds.Width == 0)
				return;

			Brush background = context.LineNumberMarginBackground;
			if (background != null)
				context.FillRectangle(contentBounds, background);

			Color foreground = TextViewDrawContext.GetBrushColor(context.LineNumberMarginForeground) ?? Color.Gray;
			IEditorView view = this.View;
			// The number of the caret's line stands out when current line number highlighting is on in the active view.
			int currentLine = (view.IsActive && view.SyntaxEditor.IsCurrentLineNumberHighlightingEnabled) ? view.Selection.CaretPosition.Line : -1;
			Color currentForeground = view.HighlightingStyleRegistry?[DisplayItemClassificationTypes.LineNumberCurrent]?.Foreground
				?? DisplayItemClassificationTypeProvider.GetForeColor(DisplayItemClassificationTypeKeys.LineNumberCurrent) ?? foreground;

			GetLineNumberFontAndStyle(out string fontFamilyName, out float fontSize, out bool bold, out bool italic);
			ICanvas canvas = context.Canvas;
			using (canvas.CreateTextBatch()) {
				foreach (ITextViewLine viewLine in view.VisibleViewLines) {
					// Only the first view line of a document line shows its number.
					if (viewLine.IsWrapped || viewLine.IsVirtualLine)
						continue;

					int lineIndex = viewLine.StartPosition.Line;
					string text = (lineIndex + 1).ToString(CultureInfo.CurrentCulture);
					Color color = (lineIndex == currentLine) ? currentForeground : foreground;
					using (ITextLayout layout = canvas.CreateTextLayout(text, 0, fontFamilyName, fontSize, color)) {
						if (bold)
							layout.SetFontWeight(0, text.Length, true);
						if (italic)
							layout.SetFontStyle(0, text.Length, true);
						if (bold || italic)
							layout.Update();
						ITextLayoutLine line = layout.Lines[0];
						int top = contentBounds.Y + viewLine.TextBounds.Y + (int)Math.Round(viewLine.Baseline - line.Baseline, MidpointRounding.AwayFromZero);
						context.DrawText(new Point(contentBounds.Right - line.Width - RightPadding, top), line);
					}
				}
			}
		}

		/// <summary>
		/// Shows the margin when the editor's line number margin is visible.
		/// </summary>
		public override void UpdateVisibility() {
			this.Visibility = View.SyntaxEditor.IsLineNumberMarginVisible ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Measures the margin: wide enough for the largest line number, and at least the editor's minimum width.
		/// </summary>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			if (Visibility == Visibility.Collapsed)
				return new Size(0, 0);

			string largest = Math.Max(1, View.CurrentSnapshot.Lines.Count).ToString(CultureInfo.CurrentCulture);
			GetLineNumberFontAndStyle(out string fontFamilyName, out float fontSize, out bool bold, out bool italic);
			FontStyle fontStyle = (bold ? FontStyle.Bold : FontStyle.Regular) | (italic ? FontStyle.Italic : FontStyle.Regular);
			int width;
			using (Font font = new Font(fontFamilyName, fontSize, fontStyle))
				width = (int)Math.Ceiling(g.MeasureString(largest, font, new PointF(0, 0), StringFormat.GenericTypographic).Width);
			int minimumWidth = this.ScaleLogicalValue(View.SyntaxEditor.LineNumberMarginMinWidth);
			return new Size(Math.Max(minimumWidth, LeftPadding + width + RightPadding), availableSize.Height);
		}

	}

}
