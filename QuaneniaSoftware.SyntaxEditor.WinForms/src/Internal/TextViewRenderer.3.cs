/*
 * Paints a text view onto a canvas draw context. DrawCanvas places the text area inside the
 * context from the viewport position, an offset rectangle and the zoom level, and fills the
 * background. It then draws the fixed margins, the scrollable or printer margins, and the
 * decoration layers clipped to the text area, in that order. Each margin pass walks its collection
 * from last to first and cuts strips off the edges of a shrinking rectangle, so later entries in
 * the collection sit nearer the outside. Every margin is drawn between a matching push and pop of
 * bounds and clip on the shared context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	internal class TextViewRenderer
	{
		/// <summary>
		/// View being painted; the margin passes test it against IEditorView and IPrinterView to
		/// pick which margin collection to lay out.
		/// </summary>
		private TextView view;
		private static TextViewRenderer instance;
		public TextViewRenderer(TextView a)
		{
			RuntimeInitializer.Initialize();
			this.view = a;
		}
		/// <summary>
		/// Lays out and draws only the Fixed* placements against the full context bounds; other
		/// placements leave the rectangle null and are skipped here. num, num2, num3 and num4 hold
		/// the space already taken on the left, top, right and bottom.
		/// </summary>
		private void DrawFixedMargins(TextViewDrawContext a)
		{
			IEditorView editorView = this.view as IEditorView;
			if (editorView != null)
			{
				IEditorViewMarginCollection margins = editorView.Margins;
				if (margins != null)
				{
					int num = 0;
					int num2 = 0;
					int num3 = 0;
					int num4 = 0;
					Rectangle bounds = a.Bounds;
					// Walking backwards puts the last margin outermost: with two FixedLeft margins
					// of widths 20 and 30 and bounds.X = 0, index 1 gets X 0 to 30 and index 0
					// gets X 30 to 50.
					for (int i = ((ICollection<IEditorViewMargin>)margins).Count - 1; i >= 0; i--)
					{
						IEditorViewMargin editorViewMargin = ((IList<IEditorViewMargin>)margins)[i];
						if (editorViewMargin.Visibility != Visibility.Visible)
						{
							continue;
						}
						IUIElement visualElement = editorViewMargin.VisualElement;
						if (visualElement == null)
						{
							continue;
						}
						Rectangle? rectangle = default(Rectangle?);
						switch (editorViewMargin.Placement)
						{
						case EditorViewMarginPlacement.FixedBottom:
							// Top and bottom strips span only the width left over by left and
							// right margins already placed, and side strips span only the leftover
							// height. The corners therefore go to whichever margin was placed
							// first. Math.Max keeps a size at zero instead of negative once
							// margins use up the area.
							rectangle = new Rectangle?(new Rectangle(bounds.X + num, bounds.Bottom - num4 - visualElement.DesiredSize.Height, Math.Max(0, bounds.Width - num - num3), Math.Max(0, visualElement.DesiredSize.Height)));
							num4 += visualElement.DesiredSize.Height;
							break;
						case EditorViewMarginPlacement.FixedLeft:
							rectangle = new Rectangle?(new Rectangle(bounds.X + num, bounds.Y + num2, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, bounds.Height - num2 - num4)));
							num += visualElement.DesiredSize.Width;
							break;
						case EditorViewMarginPlacement.FixedRight:
							rectangle = new Rectangle?(new Rectangle(bounds.Right - num3 - visualElement.DesiredSize.Width, bounds.Y + num2, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, bounds.Height - num2 - num4)));
							num3 += visualElement.DesiredSize.Width;
							break;
						case EditorViewMarginPlacement.FixedTop:
							rectangle = new Rectangle?(new Rectangle(bounds.X + num, bounds.Y + num2, Math.Max(0, bounds.Width - num - num3), Math.Max(0, visualElement.DesiredSize.Height)));
							num2 += visualElement.DesiredSize.Height;
							break;
						}
						if (rectangle.HasValue)
						{
							// Rectangle is a struct, so Intersect changes only this copy. The
							// margin still receives its full layout rectangle as bounds, while
							// drawing is clipped to the part inside the container.
							Rectangle value = rectangle.Value;
							value.Intersect(bounds);
							a.PushBounds(rectangle.Value);
							a.PushClip(value);
							editorViewMargin.Draw(a);
							a.PopClip();
							a.PopBounds();
						}
					}
				}
			}
		}
		/// <summary>
		/// e is the zoom divisor and must be nonzero. The scrollable host bounds are scaled by
		/// integer division and offset by the context origin: host X = 45 with e = 2 and context X
		/// = 10 gives X = 32. Only Scrollable* placements are drawn here, using the same stacking
		/// as the fixed pass.
		/// </summary>
		private void DrawScrollableMargins(TextViewDrawContext a, int e)
		{
			IEditorView editorView = this.view as IEditorView;
			if (editorView != null)
			{
				IEditorViewMarginCollection margins = editorView.Margins;
				if (margins != null)
				{
					int num = 0;
					int num2 = 0;
					int num3 = 0;
					int num4 = 0;
					Rectangle rectangle = this.view.ScrollableContentHostBounds;
					rectangle = new Rectangle(a.Bounds.X + rectangle.X / e, a.Bounds.Y + rectangle.Y / e, rectangle.Width / e, rectangle.Height / e);
					for (int num5 = ((ICollection<IEditorViewMargin>)margins).Count - 1; num5 >= 0; num5--)
					{
						IEditorViewMargin editorViewMargin = ((IList<IEditorViewMargin>)margins)[num5];
						if (editorViewMargin.Visibility != Visibility.Visible)
						{
							continue;
						}
						IUIElement visualElement = editorViewMargin.VisualElement;
						if (visualElement == null)
						{
							continue;
						}
						Rectangle? rectangle2 = default(Rectangle?);
						switch (editorViewMargin.Placement)
						{
						case EditorViewMarginPlacement.ScrollableBottom:
							rectangle2 = new Rectangle?(new Rectangle(rectangle.X + num, rectangle.Bottom - num4 - visualElement.DesiredSize.Height, Math.Max(0, rectangle.Width - num - num3), Math.Max(0, visualElement.DesiredSize.Height)));
							num4 += visualElement.DesiredSize.Height;
							break;
						case EditorViewMarginPlacement.ScrollableLeft:
							rectangle2 = new Rectangle?(new Rectangle(rectangle.X + num, rectangle.Y + num2, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, rectangle.Height - num2 - num4)));
							num += visualElement.DesiredSize.Width;
							break;
						case EditorViewMarginPlacement.ScrollableRight:
							rectangle2 = new Rectangle?(new Rectangle(rectangle.Right - num3 - visualElement.DesiredSize.Width, rectangle.Y + num2, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, rectangle.Height - num2 - num4)));
							num3 += visualElement.DesiredSize.Width;
							break;
						case EditorViewMarginPlacement.ScrollableTop:
							rectangle2 = new Rectangle?(new Rectangle(rectangle.X + num, rectangle.Y + num2, Math.Max(0, rectangle.Width - num - num3), Math.Max(0, visualElement.DesiredSize.Height)));
							num2 += visualElement.DesiredSize.Height;
							break;
						}
						if (rectangle2.HasValue)
						{
							Rectangle value = rectangle2.Value;
							value.Intersect(rectangle);
							a.PushBounds(rectangle2.Value);
							a.PushClip(value);
							editorViewMargin.Draw(a);
							a.PopClip();
							a.PopBounds();
						}
					}
					// With an editor view whose margin collection is null, the method falls
					// through and ends without trying the printer branch.
					return;
				}
			}
			else
			{
				// Reached only when the view is not an IEditorView.
				IPrinterView printerView = this.view as IPrinterView;
				if (printerView != null)
				{
					IPrinterViewMarginCollection margins2 = printerView.Margins;
					if (margins2 != null)
					{
						int num6 = 0;
						int num7 = 0;
						int num8 = 0;
						int num9 = 0;
						Rectangle rectangle3 = this.view.ScrollableContentHostBounds;
						rectangle3 = new Rectangle(a.Bounds.X + rectangle3.X / e, a.Bounds.Y + rectangle3.Y / e, rectangle3.Width / e, rectangle3.Height / e);
						for (int num10 = ((ICollection<IPrinterViewMargin>)margins2).Count - 1; num10 >= 0; num10--)
						{
							// Printer margins have no visibility check; only a null visual element
							// skips one.
							IPrinterViewMargin printerViewMargin = ((IList<IPrinterViewMargin>)margins2)[num10];
							IUIElement visualElement2 = printerViewMargin.VisualElement;
							if (visualElement2 == null)
							{
								continue;
							}
							Rectangle? rectangle4 = default(Rectangle?);
							switch (printerViewMargin.Placement)
							{
							case PrinterViewMarginPlacement.Bottom:
								rectangle4 = new Rectangle?(new Rectangle(rectangle3.X + num6, rectangle3.Bottom - num9 - visualElement2.DesiredSize.Height, Math.Max(0, rectangle3.Width - num6 - num8), Math.Max(0, visualElement2.DesiredSize.Height)));
								num9 += visualElement2.DesiredSize.Height;
								break;
							case PrinterViewMarginPlacement.Left:
								rectangle4 = new Rectangle?(new Rectangle(rectangle3.X + num6, rectangle3.Y + num7, Math.Max(0, visualElement2.DesiredSize.Width), Math.Max(0, rectangle3.Height - num7 - num9)));
								num6 += visualElement2.DesiredSize.Width;
								break;
							case PrinterViewMarginPlacement.Right:
								rectangle4 = new Rectangle?(new Rectangle(rectangle3.Right - num8 - visualElement2.DesiredSize.Width, rectangle3.Y + num7, Math.Max(0, visualElement2.DesiredSize.Width), Math.Max(0, rectangle3.Height - num7 - num9)));
								num8 += visualElement2.DesiredSize.Width;
								break;
							case PrinterViewMarginPlacement.Top:
								rectangle4 = new Rectangle?(new Rectangle(rectangle3.X + num6, rectangle3.Y + num7, Math.Max(0, rectangle3.Width - num6 - num8), Math.Max(0, visualElement2.DesiredSize.Height)));
								num7 += visualElement2.DesiredSize.Height;
								break;
							}
							if (rectangle4.HasValue)
							{
								Rectangle value2 = rectangle4.Value;
								value2.Intersect(rectangle3);
								a.PushBounds(rectangle4.Value);
								a.PushClip(value2);
								printerViewMargin.Draw(a);
								a.PopClip();
								a.PopBounds();
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Does nothing when cXg returns null. Otherwise each layer from gXY draws in turn, so
		/// later layers paint over earlier ones.
		/// </summary>
		private void DrawDecorationLayers(TextViewDrawContext a)
		{
			var layers = this.view.cXg();
			if (layers == null)
			{
				return;
			}
			foreach (var decorationLayer in layers.gXY())
			{
				decorationLayer.Draw(a);
			}
		}
		/// <summary>
		/// Null arguments are ignored. The context must be a TextViewDrawContext, or the cast
		/// throws.
		/// </summary>
		internal void DrawCanvas(CanvasDrawEventArgs a)
		{
			if (a == null)
			{
				return;
			}
			this.view.mXq().NgF();
			TextViewDrawContext textViewDrawContext = (TextViewDrawContext)a.Context;
			Rectangle textAreaViewportBounds = this.view.TextAreaViewportBounds;
			Size textAreaSize = this.view.TextAreaSize;
			int zoomLevel = this.view.ZoomLevel;
			_ = this.view.VisibleViewLines;
			Rectangle bounds = textViewDrawContext.Bounds;
			// The viewport offset relative to the wXK rectangle is divided by the zoom level, but
			// the text area size is not. Example: bounds.X = 5, viewport X = 100, Left = 20 and
			// zoom 2 give 5 + 80 / 2 = 45.
			int num3 = bounds.X + (textAreaViewportBounds.X - this.view.wXK().Left) / zoomLevel;
			int num4 = bounds.Y + (textAreaViewportBounds.Y - this.view.wXK().Top) / zoomLevel;
			textViewDrawContext.TextAreaBounds = new Rectangle(num3, num4, textAreaSize.Width, textAreaSize.Height);
			// The flag stays set for all margin and layer drawing and is cleared before OnRendered
			// runs.
			textViewDrawContext.IsNativeRendering = true;
			// The background is filled first so that margins and layers paint over it.
			textViewDrawContext.FillRectangle(textViewDrawContext.Bounds, textViewDrawContext.PlainTextBackground);
			this.DrawFixedMargins(textViewDrawContext);
			this.DrawScrollableMargins(textViewDrawContext, zoomLevel);
			// Decoration layers see the text area as their bounds and cannot draw outside it.
			// Margins are drawn before this push, so they are not limited to the text area.
			textViewDrawContext.PushBounds(textViewDrawContext.TextAreaBounds);
			textViewDrawContext.PushClip(textViewDrawContext.TextAreaBounds);
			this.DrawDecorationLayers(textViewDrawContext);
			textViewDrawContext.PopClip();
			textViewDrawContext.PopBounds();
			textViewDrawContext.IsNativeRendering = false;
			this.view.OnRendered();
		}
		/// <summary>
		/// True while the static instance field is null; GetInstance returns that same field, which
		/// may be null.
		/// </summary>
		internal static bool HasNoInstance()
		{
			return TextViewRenderer.instance == null;
		}
		internal static TextViewRenderer GetInstance()
		{
			return TextViewRenderer.instance;
		}
	}
}
