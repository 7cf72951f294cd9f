/*
 * Paints a text view onto a canvas. The canvas control creates a TextViewDrawContext tied to the
 * view, and TextViewRenderer.Render uses that context to fill the background, draw the margins,
 * then draw the text layers clipped to the text area. Fixed margins are laid out inside the full
 * draw bounds. Scrollable or printer margins are laid out inside the scrollable content host
 * bounds, divided by the zoom level. Every margin and layer pass wraps its drawing in matching
 * PushBounds/PushClip and PopClip/PopBounds calls, so the context's stacks end where they started.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Canvas control hosting one TextView; the base class is told whether that view is a printer
	/// view.
	/// </summary>
	internal class TextViewCanvas : CanvasControl
	{
		private TextView textView;

		/// <summary>
		/// The `is` test yields false for a null view, so the base constructor runs before the
		/// ArgumentNullException is thrown.
		/// </summary>
		public TextViewCanvas(TextView textView) : base(textView is IPrinterView)
		{
			if (textView == null)
			{
				throw new ArgumentNullException("textView");
			}
			this.textView = textView;
		}

		/// <summary>
		/// Forwards straight to the base printer rendering, using the given graphics and page
		/// bounds.
		/// </summary>
		internal void RenderPrinterPage(Graphics graphics, Rectangle bounds)
		{
			base.RenderToPrinter(graphics, bounds);
		}

		/// <summary>
		/// Each draw gets a context carrying the text view, which is how margins and layers drawn
		/// through it reach the view.
		/// </summary>
		protected override CanvasDrawContext CreateDrawContext(ICanvas canvas, Graphics graphics, Rectangle bounds)
		{
			return new TextViewDrawContext(textView, canvas, graphics, bounds);
		}

		/// <summary>
		/// The base class applies the new scale first; the view's Otc().K05() is called afterwards,
		/// and only when the field is non-null.
		/// </summary>
		public override void DpiScaleChanged(SizeF dpiScale)
		{
			base.DpiScaleChanged(dpiScale);
			TextView view = textView;
			if (view != null)
			{
				view.Otc().K05();
			}
		}
	}

	/// <summary>
	/// Draws one TextView through a TextViewDrawContext; Render is the entry point and the other
	/// methods are its steps.
	/// </summary>
	internal class TextViewRenderer
	{
		private TextView textView;

		public TextViewRenderer(TextView textView)
		{
			this.textView = textView;
		}

		/// <summary>
		/// Only editor views have fixed margins; any other view, or a null margin collection, draws
		/// nothing here.
		/// </summary>
		private void DrawFixedMargins(TextViewDrawContext drawContext)
		{
			IEditorView editorView = textView as IEditorView;
			if (editorView == null)
			{
				return;
			}
			IEditorViewMarginCollection margins = editorView.Margins;
			if (margins == null)
			{
				return;
			}
			// Running thickness already used on each side, so each margin is inset by those drawn
			// before it.
			int left = 0;
			int top = 0;
			int right = 0;
			int bottom = 0;
			Rectangle bounds = drawContext.Bounds;
			// Walks the collection from last to first, so the last margin sits outermost on its
			// side. Example: two visible FixedTop margins of height 20 (last) and 15 (earlier) in
			// bounds with Y 0 land at Y 0 and Y 20.
			for (int index = ((ICollection<IEditorViewMargin>)margins).Count - 1; index >= 0; index--)
			{
				IEditorViewMargin margin = ((IList<IEditorViewMargin>)margins)[index];
				if (margin.Visibility != Visibility.Visible)
				{
					continue;
				}
				IUIElement visualElement = ((ITextViewMargin)margin).VisualElement;
				if (visualElement == null)
				{
					continue;
				}
				// Placements outside the four fixed ones leave this null, so scrollable margins
				// are skipped here.
				Rectangle? marginBounds = null;
				switch (margin.Placement)
				{
				case EditorViewMarginPlacement.FixedBottom:
					// Width and height are clamped to zero when earlier margins use up more than
					// the available span.
					marginBounds = new Rectangle(bounds.X + left, bounds.Bottom - bottom - visualElement.DesiredSize.Height, Math.Max(0, bounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
					bottom += visualElement.DesiredSize.Height;
					break;
				case EditorViewMarginPlacement.FixedTop:
					marginBounds = new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(0, bounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
					top += visualElement.DesiredSize.Height;
					break;
				case EditorViewMarginPlacement.FixedLeft:
					marginBounds = new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, bounds.Height - top - bottom));
					left += visualElement.DesiredSize.Width;
					break;
				case EditorViewMarginPlacement.FixedRight:
					// Right margins grow inward from the right edge. Example: Right 500, right 30,
					// width 40 gives X 430.
					marginBounds = new Rectangle(bounds.Right - right - visualElement.DesiredSize.Width, bounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, bounds.Height - top - bottom));
					right += visualElement.DesiredSize.Width;
					break;
				}
				if (marginBounds.HasValue)
				{
					// Bounds keep the margin's full desired size for layout, while the clip stops
					// it from painting outside the view bounds.
					Rectangle clip = marginBounds.Value;
					clip.Intersect(bounds);
					drawContext.PushBounds(marginBounds.Value);
					drawContext.PushClip(clip);
					((ITextViewMargin)margin).Draw(drawContext);
					drawContext.PopClip();
					drawContext.PopBounds();
				}
			}
		}

		/// <summary>
		/// Scale is the zoom level passed in by Render. Host bounds are divided by it with integer
		/// division, so it must be nonzero and results truncate.
		/// </summary>
		private void DrawScrollableMargins(TextViewDrawContext drawContext, int scale)
		{
			IEditorView editorView = textView as IEditorView;
			if (editorView != null)
			{
				IEditorViewMarginCollection margins = editorView.Margins;
				if (margins != null)
				{
					int left = 0;
					int top = 0;
					int right = 0;
					int bottom = 0;
					Rectangle scrollableContentHostBounds = textView.ScrollableContentHostBounds;
					// Example: host X 200, scale 2 and draw bounds X 10 give X 110; host width 301
					// becomes 150.
					scrollableContentHostBounds = new Rectangle(drawContext.Bounds.X + scrollableContentHostBounds.X / scale, drawContext.Bounds.Y + scrollableContentHostBounds.Y / scale, scrollableContentHostBounds.Width / scale, scrollableContentHostBounds.Height / scale);
					for (int index = ((ICollection<IEditorViewMargin>)margins).Count - 1; index >= 0; index--)
					{
						IEditorViewMargin margin = ((IList<IEditorViewMargin>)margins)[index];
						if (margin.Visibility != Visibility.Visible)
						{
							continue;
						}
						IUIElement visualElement = ((ITextViewMargin)margin).VisualElement;
						if (visualElement == null)
						{
							continue;
						}
						Rectangle? marginBounds = null;
						switch (margin.Placement)
						{
						case EditorViewMarginPlacement.ScrollableBottom:
							marginBounds = new Rectangle(scrollableContentHostBounds.X + left, scrollableContentHostBounds.Bottom - bottom - visualElement.DesiredSize.Height, Math.Max(0, scrollableContentHostBounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
							bottom += visualElement.DesiredSize.Height;
							break;
						case EditorViewMarginPlacement.ScrollableLeft:
							marginBounds = new Rectangle(scrollableContentHostBounds.X + left, scrollableContentHostBounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds.Height - top - bottom));
							left += visualElement.DesiredSize.Width;
							break;
						case EditorViewMarginPlacement.ScrollableRight:
							marginBounds = new Rectangle(scrollableContentHostBounds.Right - right - visualElement.DesiredSize.Width, scrollableContentHostBounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds.Height - top - bottom));
							right += visualElement.DesiredSize.Width;
							break;
						case EditorViewMarginPlacement.ScrollableTop:
							marginBounds = new Rectangle(scrollableContentHostBounds.X + left, scrollableContentHostBounds.Y + top, Math.Max(0, scrollableContentHostBounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
							top += visualElement.DesiredSize.Height;
							break;
						}
						if (marginBounds.HasValue)
						{
							Rectangle clip = marginBounds.Value;
							clip.Intersect(scrollableContentHostBounds);
							drawContext.PushBounds(marginBounds.Value);
							drawContext.PushClip(clip);
							((ITextViewMargin)margin).Draw(drawContext);
							drawContext.PopClip();
							drawContext.PopBounds();
						}
					}
					// Returns after the editor path; a non-null editor view never falls through to
					// the printer branch.
					return;
				}
			}
			else
			{
				// Printer path: there is no Visibility check, so every printer margin with a
				// visual element is drawn.
				IPrinterView printerView = textView as IPrinterView;
				if (printerView == null)
				{
					return;
				}
				IPrinterViewMarginCollection printerMargins = printerView.Margins;
				if (printerMargins == null)
				{
					return;
				}
				int left = 0;
				int top = 0;
				int right = 0;
				int bottom = 0;
				// Printer margins are placed inside the same scaled content host rectangle as
				// editor scrollable margins.
				Rectangle contentBounds = textView.ScrollableContentHostBounds;
				contentBounds = new Rectangle(drawContext.Bounds.X + contentBounds.X / scale, drawContext.Bounds.Y + contentBounds.Y / scale, contentBounds.Width / scale, contentBounds.Height / scale);
				for (int index = ((ICollection<IPrinterViewMargin>)printerMargins).Count - 1; index >= 0; index--)
				{
					IPrinterViewMargin printerMargin = ((IList<IPrinterViewMargin>)printerMargins)[index];
					IUIElement visualElement = ((ITextViewMargin)printerMargin).VisualElement;
					if (visualElement == null)
					{
						continue;
					}
					Rectangle? marginBounds = null;
					switch (printerMargin.Placement)
					{
					case PrinterViewMarginPlacement.Bottom:
						marginBounds = new Rectangle(contentBounds.X + left, contentBounds.Bottom - bottom - visualElement.DesiredSize.Height, Math.Max(0, contentBounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
						bottom += visualElement.DesiredSize.Height;
						break;
					case PrinterViewMarginPlacement.Left:
						marginBounds = new Rectangle(contentBounds.X + left, contentBounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, contentBounds.Height - top - bottom));
						left += visualElement.DesiredSize.Width;
						break;
					case PrinterViewMarginPlacement.Right:
						marginBounds = new Rectangle(contentBounds.Right - right - visualElement.DesiredSize.Width, contentBounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, contentBounds.Height - top - bottom));
						right += visualElement.DesiredSize.Width;
						break;
					case PrinterViewMarginPlacement.Top:
						marginBounds = new Rectangle(contentBounds.X + left, contentBounds.Y + top, Math.Max(0, contentBounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
						top += visualElement.DesiredSize.Height;
						break;
					}
					if (marginBounds.HasValue)
					{
						Rectangle clip = marginBounds.Value;
						clip.Intersect(contentBounds);
						drawContext.PushBounds(marginBounds.Value);
						drawContext.PushClip(clip);
						((ITextViewMargin)printerMargin).Draw(drawContext);
						drawContext.PopClip();
						drawContext.PopBounds();
					}
				}
			}
		}

		/// <summary>
		/// Draws each item yielded by miJ() in enumeration order; nothing is drawn when NtC()
		/// returns null.
		/// </summary>
		private void DrawTextLayers(TextViewDrawContext drawContext)
		{
			var layers = textView.NtC();
			if (layers != null)
			{
				foreach (var item in layers.miJ())
				{
					item.Draw(drawContext);
				}
			}
		}

		/// <summary>
		/// A null argument is ignored; otherwise e.Context must be a TextViewDrawContext, or the
		/// cast throws.
		/// </summary>
		internal void Render(CanvasDrawEventArgs e)
		{
			if (e == null)
			{
				return;
			}
			// Otc().y0B() is called before any layout value below is read.
			textView.Otc().y0B();
			TextViewDrawContext textViewDrawContext = (TextViewDrawContext)e.Context;
			Rectangle textAreaViewportBounds = textView.TextAreaViewportBounds;
			Size textAreaSize = textView.TextAreaSize;
			int zoomLevel = textView.ZoomLevel;
			_ = textView.VisibleViewLines;
			// Text area origin is the viewport offset minus ktt() Left/Top, divided by zoom and
			// added to the draw origin; its size stays unscaled. Example: viewport X 120, Left 20,
			// zoom 1 and Bounds.X 0 give X 100.
			textViewDrawContext.TextAreaBounds = new Rectangle(textViewDrawContext.Bounds.X + (textAreaViewportBounds.X - textView.ktt().Left) / zoomLevel, textViewDrawContext.Bounds.Y + (textAreaViewportBounds.Y - textView.ktt().Top) / zoomLevel, textAreaSize.Width, textAreaSize.Height);
			// The native-rendering flag is on only while this pass draws and is cleared before
			// OnRendered.
			textViewDrawContext.IsNativeRendering = true;
			// Background goes first so that margins and layers paint over it.
			textViewDrawContext.FillRectangle(textViewDrawContext.Bounds, textViewDrawContext.PlainTextBackground);
			DrawFixedMargins(textViewDrawContext);
			DrawScrollableMargins(textViewDrawContext, zoomLevel);
			// Text layers are confined to the text area, so they cannot overwrite the margins
			// drawn just before.
			textViewDrawContext.PushBounds(textViewDrawContext.TextAreaBounds);
			textViewDrawContext.PushClip(textViewDrawContext.TextAreaBounds);
			DrawTextLayers(textViewDrawContext);
			textViewDrawContext.PopClip();
			textViewDrawContext.PopBounds();
			textViewDrawContext.IsNativeRendering = false;
			// Called last, after the context's bounds and clip stacks have been restored.
			textView.OnRendered();
		}
	}
}
