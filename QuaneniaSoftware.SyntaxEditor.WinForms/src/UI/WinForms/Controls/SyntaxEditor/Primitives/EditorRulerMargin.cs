using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives
{
	/// <summary>Represents the ruler margin.</summary>
	[ToolboxItem(false)]
	public class EditorRulerMargin : EditorViewMarginBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EditorRulerMargin"/> class, a ruler of character columns above the text.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that owns the margin.</param>
		public EditorRulerMargin(IEditorView view) : base(view, EditorViewMarginKeys.Ruler, EditorViewMarginPlacement.ScrollableTop, null)
		{
		}

		/// <summary>Draws the margin.</summary>
		/// <param name="context">The draw context.</param>
		public override void Draw(TextViewDrawContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			Rectangle bounds = context.Bounds;
			Brush? rulerMarginBackground = context.RulerMarginBackground;
			if (rulerMarginBackground != null)
			{
				context.FillRectangle(bounds, rulerMarginBackground);
			}
			IEditorView view = base.View;
			Color borderColor = view.SyntaxEditor.BorderColor;
			ICanvas canvas = context.Canvas;
			Size textAreaSize = view.TextAreaSize;
			int defaultCharacterWidth = view.DefaultCharacterWidth;
			var textAreaPadding = view.TextAreaPadding;
			int zoomLevel = view.ZoomLevel;
			Rectangle textAreaViewportBounds = view.TextAreaViewportBounds;
			Color foreground = TextViewDrawContext.GetBrushColor(context.RulerMarginForeground)
				?? DisplayItemClassificationTypeProvider.GetForeColor(DisplayItemClassificationTypeKeys.LineNumbers, null)
				?? Color.Black;
			// A one-pixel border line along the bottom edge separates the ruler from the text
			// below.
			context.FillRectangle(new Rectangle(bounds.X, bounds.Bottom - 1, bounds.Width, 1), borderColor);
			string typeface = "Arial";
			float fontSize = 7f;
			using (IDisposable textBatch = canvas.CreateTextBatch())
			{
				// Converts the viewport's left edge out of zoomed units so ticks line up with text
				// columns; a zoom level of zero would throw here.
				int offset = (textAreaViewportBounds.X - 1) / zoomLevel;
				// The first tick sits at the text area's left padding and moves left as the view
				// scrolls horizontally, so tick 0 can start off-screen.
				int x = offset + textAreaPadding.Left - view.ScrollState.HorizontalAmount;
				int right = offset + textAreaSize.Width;
				int top = bounds.Top;
				int height = bounds.Height;
				// One tick per default character width until the text area's right edge; every
				// tenth tick is tall and labelled, every fifth is medium, the rest are short.
				for (int tick = 0; x < right; tick++)
				{
					// Tick tops are fractions of the margin height, e.g. an 18-pixel margin gives
					// tops of 13, 9 and 2 for short, medium and labelled ticks.
					int tickTop = (int)(height * 0.75f);
					if (tick % 10 == 0)
					{
						tickTop = (int)(height * 0.15f);
						using (ITextLayout textLayout = canvas.CreateTextLayout(tick.ToString(CultureInfo.CurrentCulture), 0f, typeface, fontSize, foreground))
						{
							textLayout.Update();
							// The label is drawn 2 pixels right of its tick so the number does not
							// overlap the tick line.
							context.DrawText(new Point(x + 2, top), textLayout.Lines[0]);
						}
					}
					else if (tick % 5 == 0)
					{
						tickTop = (int)(height * 0.5f);
					}
					// Ticks scrolled to or past the left edge are skipped, but their labels may
					// still draw partly into view.
					if (x > 0)
					{
						context.FillRectangle(new Rectangle(x, bounds.Y + tickTop, 1, Math.Max(0, height - tickTop)), borderColor);
					}
					x += defaultCharacterWidth;
				}
			}
		}

		/// <summary>Updates the visibility of the margin.</summary>
		public override void UpdateVisibility()
		{
			base.Visibility = (base.View.SyntaxEditor.IsRulerMarginVisible ? Visibility.Visible : Visibility.Collapsed);
		}

		/// <summary>Measures the size needed by the margin.</summary>
		/// <param name="g">A <see cref="T:System.Drawing.Graphics" /> that represents the graphics surface used when drawing.</param>
		/// <param name="availableSize">The available size that can be utilized by the method.</param>
		/// <returns>The size needed by the margin.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			if (base.Visibility == Visibility.Collapsed)
			{
				return new Size(0, 0);
			}
			SizeF dpiScale = DpiHelper.GetDpiScale(base.View.SyntaxEditor);
			// The height is a fixed 18 logical pixels, scaled for the control's DPI, while the
			// width fills the available space.
			return new Size(availableSize.Width, DpiHelper.ScaleInt32(18, dpiScale));
		}
	}
}
