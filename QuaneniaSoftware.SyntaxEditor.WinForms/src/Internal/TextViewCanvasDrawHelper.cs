/*
 * Paints a text view onto a canvas in a fixed order: a plain-text background over the whole
 * canvas, then fixed margins against the canvas edges, then scrollable margins against the
 * zoom-scaled scrollable host area, then overlays clipped to the text area. Each margin group is
 * laid out by walking the margin collection from the last item to the first and stacking each
 * visible margin inward from its edge, with running left/top/right/bottom offsets that shrink the
 * space left for later margins. Every margin or overlay draws through the shared context, inside
 * pushed bounds and clip that are popped again afterwards.
 */
namespace QuaneniaSoftware.Internal;

using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>
/// Helps render <see cref="TextView"/> instances.
/// </summary>
internal class TextViewCanvasDrawHelper
{
	/// <summary>
	/// The view whose margins, overlays and geometry are read on every draw; it is set once by the
	/// constructor.
	/// </summary>
	private TextView textView;

	/// <summary>
	/// Initializes a new instance of the <see cref="TextViewCanvasDrawHelper"/> class.
	/// </summary>
	/// <param name="textView">The <see cref="TextView"/> to draw.</param>
	public TextViewCanvasDrawHelper(TextView textView)
	{
		this.textView = textView;
	}

	/// <summary>
	/// Draws fixed views.
	/// </summary>
	/// <param name="context">The <see cref="TextViewDrawContext"/> with which to draw.</param>
	private void DrawFixedViews(TextViewDrawContext context)
	{
		// Views that are not IEditorView get no fixed margins at all.
		if (textView is IEditorView editorView)
		{
			if (editorView.Margins is IEditorViewMarginCollection margins)
			{
				// Running thicknesses already taken from each edge; a margin placed later sits
				// inside those placed before it.
				var left = 0;
				var top = 0;
				var right = 0;
				var bottom = 0;
				var canvasBounds = context.Bounds;
				// Walking backwards puts the last margin in the collection outermost. Example with
				// a canvas of 0,0,800,600: a last FixedLeft margin 40 wide gets 0,0,40,600 and
				// left becomes 40; a FixedTop margin 20 high after it gets 40,0,760,20.
				for (var index = margins.Count - 1; index >= 0; index--)
				{
					var margin = margins[index];
					// Hidden margins, and margins whose visual is not an IUIElement, are skipped
					// and take up no space.
					if (margin.Visibility == Visibility.Visible)
					{
						if (margin.VisualElement is IUIElement element)
						{
							// Placements other than the four fixed ones leave this null, so
							// scrollable margins are not drawn here.
							Rectangle? bounds = null;
							switch (margin.Placement)
							{
								case EditorViewMarginPlacement.FixedBottom:
									// Bottom margins grow upward: with a canvas bottom of 600 and
									// no bottom offset yet, a margin 20 high starts at Y 580.
									bounds = new Rectangle(
										canvasBounds.X + left,
										canvasBounds.Bottom - bottom - element.DesiredSize.Height,
										Math.Max(0, canvasBounds.Width - left - right),
										Math.Max(0, element.DesiredSize.Height)
									);
									bottom += element.DesiredSize.Height;
									break;
								case EditorViewMarginPlacement.FixedLeft:
									bounds = new Rectangle(
										canvasBounds.X + left,
										canvasBounds.Y + top,
										Math.Max(0, element.DesiredSize.Width),
										Math.Max(0, canvasBounds.Height - top - bottom)
									);
									left += element.DesiredSize.Width;
									break;
								case EditorViewMarginPlacement.FixedRight:
									// Right margins grow leftward from the canvas right edge,
									// minus the width already taken on that side.
									bounds = new Rectangle(
										canvasBounds.Right - right - element.DesiredSize.Width,
										canvasBounds.Y + top,
										Math.Max(0, element.DesiredSize.Width),
										Math.Max(0, canvasBounds.Height - top - bottom)
									);
									right += element.DesiredSize.Width;
									break;
								case EditorViewMarginPlacement.FixedTop:
									bounds = new Rectangle(
										canvasBounds.X + left,
										canvasBounds.Y + top,
										Math.Max(0, canvasBounds.Width - left - right),
										Math.Max(0, element.DesiredSize.Height)
									);
									top += element.DesiredSize.Height;
									break;
							}
							if (bounds != null)
							{
								// The clip is the margin rectangle cut down to the canvas, so a
								// margin that overruns the canvas cannot paint outside it.
								var clip = bounds.Value;
								clip.Intersect(canvasBounds);
								// Bounds and clip are pushed before the margin draws and popped in
								// reverse order afterwards, so the context is left as it was
								// found.
								context.PushBounds(bounds.Value);
								context.PushClip(clip);
								margin.Draw(context);
								context.PopClip();
								context.PopBounds();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws scrollable views.
	/// </summary>
	/// <param name="context">The <see cref="TextViewDrawContext"/> with which to draw.</param>
	/// <param name="zoom">The zoom level.</param>
	private void DrawScrollableViews(TextViewDrawContext context, int zoom)
	{
		if (textView is IEditorView editorView)
		{
			if (editorView.Margins is IEditorViewMarginCollection margins)
			{
				var left = 0;
				var top = 0;
				var right = 0;
				var bottom = 0;
				// The host rectangle is divided by the zoom level with integer division and then
				// offset by the canvas origin; for example, X 300 at zoom 2 becomes canvas X plus
				// 150.
				var scrollableBounds = textView.ScrollableContentHostBounds;
				scrollableBounds = new Rectangle(
					context.Bounds.X + scrollableBounds.X / zoom,
					context.Bounds.Y + scrollableBounds.Y / zoom,
					scrollableBounds.Width / zoom,
					scrollableBounds.Height / zoom
				);
				// The same inward stacking as the fixed margins, but against the scaled scrollable
				// rectangle and only for the scrollable placements.
				for (var index = margins.Count - 1; index >= 0; index--)
				{
					var margin = margins[index];
					if (margin.Visibility == Visibility.Visible)
					{
						if (margin.VisualElement is IUIElement element)
						{
							Rectangle? bounds = null;
							switch (margin.Placement)
							{
								case EditorViewMarginPlacement.ScrollableBottom:
									bounds = new Rectangle(
										scrollableBounds.X + left,
										scrollableBounds.Bottom - bottom - element.DesiredSize.Height,
										Math.Max(0, scrollableBounds.Width - left - right),
										Math.Max(0, element.DesiredSize.Height)
									);
									bottom += element.DesiredSize.Height;
									break;
								case EditorViewMarginPlacement.ScrollableLeft:
									bounds = new Rectangle(
										scrollableBounds.X + left,
										scrollableBounds.Y + top,
										Math.Max(0, element.DesiredSize.Width),
										Math.Max(0, scrollableBounds.Height - top - bottom)
									);
									left += element.DesiredSize.Width;
									break;
								case EditorViewMarginPlacement.ScrollableRight:
									bounds = new Rectangle(
										scrollableBounds.Right - right - element.DesiredSize.Width,
										scrollableBounds.Y + top,
										Math.Max(0, element.DesiredSize.Width),
										Math.Max(0, scrollableBounds.Height - top - bottom)
									);
									right += element.DesiredSize.Width;
									break;
								case EditorViewMarginPlacement.ScrollableTop:
									bounds = new Rectangle(
										scrollableBounds.X + left,
										scrollableBounds.Y + top,
										Math.Max(0, scrollableBounds.Width - left - right),
										Math.Max(0, element.DesiredSize.Height)
									);
									top += element.DesiredSize.Height;
									break;
							}
							if (bounds != null)
							{
								var scrollableAreaClip = bounds.Value;
								// Clipping is to the scrollable rectangle, not to the whole
								// canvas.
								scrollableAreaClip.Intersect(scrollableBounds);
								context.PushBounds(bounds.Value);
								context.PushClip(scrollableAreaClip);
								margin.Draw(context);
								context.PopClip();
								context.PopBounds();
							}
						}
					}
				}
			}
		}
		else if (textView is IPrinterView printerView)
		{
			// Printer views use their own margin collection and the four plain placements.
			if (printerView.Margins is IPrinterViewMarginCollection margins)
			{
				var left = 0;
				var top = 0;
				var right = 0;
				var bottom = 0;
				var scrollableBounds = new Rectangle(
					context.Bounds.X + textView.ScrollableContentHostBounds.X / zoom,
					context.Bounds.Y + textView.ScrollableContentHostBounds.Y / zoom,
					textView.ScrollableContentHostBounds.Width / zoom,
					textView.ScrollableContentHostBounds.Height / zoom
				);
				for (var index = margins.Count - 1; index >= 0; index--)
				{
					var margin = margins[index];
					// Printer margins are drawn whenever their visual element is not null; there
					// is no visibility check here.
					var element = margin.VisualElement;
					if (element != null)
					{
						Rectangle? bounds = null;
						switch (margin.Placement)
						{
							case PrinterViewMarginPlacement.Bottom:
								bounds = new Rectangle(
									scrollableBounds.X + left,
									scrollableBounds.Bottom - bottom - element.DesiredSize.Height,
									Math.Max(0, scrollableBounds.Width - left - right),
									Math.Max(0, element.DesiredSize.Height)
								);
								bottom += element.DesiredSize.Height;
								break;
							case PrinterViewMarginPlacement.Left:
								bounds = new Rectangle(
									scrollableBounds.X + left,
									scrollableBounds.Y + top,
									Math.Max(0, element.DesiredSize.Width),
									Math.Max(0, scrollableBounds.Height - top - bottom)
								);
								left += element.DesiredSize.Width;
								break;
							case PrinterViewMarginPlacement.Right:
								bounds = new Rectangle(
									scrollableBounds.Right - right - element.DesiredSize.Width,
									scrollableBounds.Y + top,
									Math.Max(0, element.DesiredSize.Width),
									Math.Max(0, scrollableBounds.Height - top - bottom)
								);
								right += element.DesiredSize.Width;
								break;
							case PrinterViewMarginPlacement.Top:
								bounds = new Rectangle(
									scrollableBounds.X + left,
									scrollableBounds.Y + top,
									Math.Max(0, scrollableBounds.Width - left - right),
									Math.Max(0, element.DesiredSize.Height)
								);
								top += element.DesiredSize.Height;
								break;
						}
						if (bounds != null)
						{
							var clip = bounds.Value;
							// Clip the margin to the scaled scrollable rectangle before drawing.
							clip.Intersect(scrollableBounds);
							context.PushBounds(bounds.Value);
							context.PushClip(clip);
							margin.Draw(context);
							context.PopClip();
							context.PopBounds();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws the overlays.
	/// </summary>
	/// <param name="context">The <see cref="TextViewDrawContext"/> with which to draw.</param>
	private void DrawOverlays(TextViewDrawContext context)
	{
		// If this returns null, no overlays are drawn.
		var overlays = textView.MgF();
		if (overlays != null)
		{
			// Each item is drawn in enumeration order, so later overlays paint over earlier ones.
			foreach (var overlay in overlays.Qgd())
				overlay.Draw(context);
		}
	}

	/// <summary>
	/// Draws the <see cref="TextView"/>.
	/// </summary>
	/// <param name="e">The <see cref="CanvasDrawEventArgs"/> that contains the event data.</param>
	internal void Draw(CanvasDrawEventArgs e)
	{
		// A null argument draws nothing, and the view is not notified.
		if (e is null) return;

		textView.kgk().Hc3();

		// The cast throws InvalidCastException if the event carries any other kind of draw
		// context.
		var context = (TextViewDrawContext)e.Context;
		var viewportBounds = textView.TextAreaViewportBounds;
		var textAreaSize = textView.TextAreaSize;
		var zoom = textView.ZoomLevel;

		_ = textView.VisibleViewLines; // Force the load

		var canvasBounds = context.Bounds;
		// The offset between the viewport origin and the Left value is divided by zoom and added
		// to the canvas X; for example, canvas X 0, viewport X 100, Left 20 and zoom 1 give 80.
		var x = canvasBounds.X + (viewportBounds.X - textView.jgR().Left) / zoom;
		canvasBounds = context.Bounds;
		var y = canvasBounds.Y + (viewportBounds.Y - textView.jgR().Top) / zoom;

		// The width and height come straight from TextAreaSize, without the zoom division that is
		// applied to the origin.
		context.TextAreaBounds = new Rectangle(
			x,
			y,
			textAreaSize.Width,
			textAreaSize.Height
		);

		// This flag stays set for the whole paint and is cleared just before the view is notified.
		context.IsNativeRendering = true;

		// The whole canvas is filled first so that the margins and overlays painted next sit on
		// top of the background.
		context.FillRectangle(
			context.Bounds,
			context.PlainTextBackground
		);

		// Draw the fixed views
		DrawFixedViews(context);

		// Draw the scrollable views
		DrawScrollableViews(context, zoom);

		// Overlays get the text area as both their bounds and their clip, so they cannot paint
		// over the margins.
		context.PushBounds(context.TextAreaBounds);
		context.PushClip(context.TextAreaBounds);

		// Draw overlays
		DrawOverlays(context);

		context.PopClip();
		context.PopBounds();

		// This is reset before OnRendered runs, so code reacting to that call sees the flag
		// cleared.
		context.IsNativeRendering = false;

		// Notify the view that drawing has completed
		textView.OnRendered();
	}
}
