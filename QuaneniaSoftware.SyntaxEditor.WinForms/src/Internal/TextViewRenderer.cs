using System;
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides rendering logic for a <see cref="TextView"/>.
	/// </summary>
	internal class TextViewRenderer {
		private TextView textView;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextViewRenderer"/> class.
		/// </summary>
		/// <param name="textView">The <see cref="TextView"/> to be rendered.</param>
		public TextViewRenderer(TextView textView) {
			this.textView = textView;
		}

		private static Rectangle GetArrangedBounds(TextViewDrawContext context, IUIElement marginContent) {
			Rectangle arranged = marginContent.Bounds;
			return new Rectangle(context.Bounds.X + arranged.X, context.Bounds.Y + arranged.Y, arranged.Width, arranged.Height);
		}

		/// <summary>
		/// Draws all the fixed <see cref="IEditorViewMargin"/> objects registered with the text view.
		/// </summary>
		/// <param name="context">The <see cref="TextViewDrawContext"/>.</param>
		private void DrawFixedMargins(TextViewDrawContext context) {
			// Only an IEditorView exposes this margin collection. Any other view draws no fixed
			// margins.
			if (this.textView is IEditorView editorView) {
				// Get the collection of margins
				IEditorViewMarginCollection margins = editorView.Margins;
				if (margins != null) {
					// These offsets record the space already taken on each edge, so each margin
					// stacks inward from the ones placed before it. The loop runs from last to
					// first, which puts the last margin outermost. For example, if the last margin
					// is FixedLeft with width 20 and the one before it is FixedLeft with width 30,
					// they occupy X..X+20 and X+20..X+50.
					int startOffset = 0, endOffset = 0, topOffset = 0, bottomOffset = 0;
					Rectangle bounds = context.Bounds;

					// Go through each margin in reverse order and draw it
					for (int index = margins.Count - 1; index >= 0; index--) {
						IEditorViewMargin margin = margins[index];
						if (margin.Visibility == Visibility.Visible) {
							IUIElement marginContent = margin.VisualElement;
							if (marginContent != null) {
								Rectangle? marginBounds = null;
								switch (margin.Placement) {
									case EditorViewMarginPlacement.FixedBottom:
										// Bottom margins stack upward from the bottom edge. Their
										// width leaves out the left and right margins placed so
										// far, and Math.Max stops the width going negative when
										// those margins together exceed the view width.
										marginBounds = new Rectangle(bounds.X + startOffset, bounds.Bottom - bottomOffset - marginContent.DesiredSize.Height, Math.Max(0, bounds.Width - startOffset - endOffset), Math.Max(0, marginContent.DesiredSize.Height));
										bottomOffset += marginContent.DesiredSize.Height;
										break;
									case EditorViewMarginPlacement.FixedLeft:
										// Side margins span only the height left between the top
										// and bottom margins placed before them.
										marginBounds = new Rectangle(bounds.X + startOffset, bounds.Y + topOffset, Math.Max(0, marginContent.DesiredSize.Width), Math.Max(0, bounds.Height - topOffset - bottomOffset));
										startOffset += marginContent.DesiredSize.Width;
										break;
									case EditorViewMarginPlacement.FixedRight:
										marginBounds = new Rectangle(bounds.Right - endOffset - marginContent.DesiredSize.Width, bounds.Y + topOffset, Math.Max(0, marginContent.DesiredSize.Width), Math.Max(0, bounds.Height - topOffset - bottomOffset));
										endOffset += marginContent.DesiredSize.Width;
										break;
									case EditorViewMarginPlacement.FixedTop:
										marginBounds = new Rectangle(bounds.X + startOffset, bounds.Y + topOffset, Math.Max(0, bounds.Width - startOffset - endOffset), Math.Max(0, marginContent.DesiredSize.Height));
										topOffset += marginContent.DesiredSize.Height;
										break;
								}

								// The view has arranged the margin where it draws it (the side margins span the text
								// area's height, so that their lines meet the text's lines)
								if (marginBounds != null)
									marginBounds = GetArrangedBounds(context, marginContent);

								// If there are margin bounds available, draw it
								if (marginBounds != null) {
									Rectangle clipBounds = marginBounds.Value;
									// The clip is the margin rectangle cut to the view bounds, so
									// a margin whose desired size exceeds the space left cannot
									// paint outside the view.
									clipBounds.Intersect(bounds);

									// Setup translation and clipping for the margin's draw method
									context.PushBounds(marginBounds.Value);
									context.PushClip(clipBounds);

									// Draw the margin
									margin.Draw(context);

									// Restore the original bounds and clipping values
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
		/// Draws all the scrollable <see cref="IEditorViewMargin"/> objects registered with the text view.
		/// </summary>
		/// <param name="context">The current <see cref="TextViewDrawContext"/>.</param>
		/// <param name="zoomLevel">The current zoom level.</param>
		private void DrawScrollableMargins(TextViewDrawContext context, int zoomLevel) {
			if (this.textView is IEditorView editorView) {
				// Get the collection of margins
				IEditorViewMarginCollection margins = editorView.Margins;
				if (margins != null) {
					int startOffset = 0, endOffset = 0, topOffset = 0, bottomOffset = 0;

					// Use scrollable bounds adjusted by the current zoom level
					Rectangle bounds = this.textView.ScrollableContentHostBounds;
					// The host bounds are divided by the zoom level, with integer truncation, and
					// then offset from the context origin. For example, a host X of 41 at zoom
					// level 2 gives context X plus 20.
					bounds = new Rectangle(context.Bounds.X + bounds.X / zoomLevel, context.Bounds.Y + bounds.Y / zoomLevel, bounds.Width / zoomLevel, bounds.Height / zoomLevel);

					// Go through each margin in reverse order and draw it
					for (int index = margins.Count - 1; index >= 0; index--) {
						IEditorViewMargin margin = margins[index];
						if (margin.Visibility == Visibility.Visible) {
							IUIElement marginContent = margin.VisualElement;
							if (marginContent != null) {
								Rectangle? marginBounds = null;
								switch (margin.Placement) {
									case EditorViewMarginPlacement.ScrollableBottom:
										marginBounds = new Rectangle(bounds.X + startOffset, bounds.Bottom - bottomOffset - marginContent.DesiredSize.Height, Math.Max(0, bounds.Width - startOffset - endOffset), Math.Max(0, marginContent.DesiredSize.Height));
										bottomOffset += marginContent.DesiredSize.Height;
										break;
									case EditorViewMarginPlacement.ScrollableLeft:
										marginBounds = new Rectangle(bounds.X + startOffset, bounds.Y + topOffset, Math.Max(0, marginContent.DesiredSize.Width), Math.Max(0, bounds.Height - topOffset - bottomOffset));
										startOffset += marginContent.DesiredSize.Width;
										break;
									case EditorViewMarginPlacement.ScrollableRight:
										marginBounds = new Rectangle(bounds.Right - endOffset - marginContent.DesiredSize.Width, bounds.Y + topOffset, Math.Max(0, marginContent.DesiredSize.Width), Math.Max(0, bounds.Height - topOffset - bottomOffset));
										endOffset += marginContent.DesiredSize.Width;
										break;
									case EditorViewMarginPlacement.ScrollableTop:
										marginBounds = new Rectangle(bounds.X + startOffset, bounds.Y + topOffset, Math.Max(0, bounds.Width - startOffset - endOffset), Math.Max(0, marginContent.DesiredSize.Height));
										topOffset += marginContent.DesiredSize.Height;
										break;
								}

								// The view has arranged the margin where it draws it (the side margins span the text
								// area's height, so that their lines meet the text's lines)
								if (marginBounds != null)
									marginBounds = GetArrangedBounds(context, marginContent);

								// If there are margin bounds available, draw it
								if (marginBounds != null) {
									Rectangle clipBounds = marginBounds.Value;
									clipBounds.Intersect(bounds);

									// Setup translation and clipping for the margin's draw method
									context.PushBounds(marginBounds.Value);
									context.PushClip(clipBounds);

									// Draw the margin
									margin.Draw(context);

									// Restore the original bounds and clipping values
									context.PopClip();
									context.PopBounds();
								}
							}
						}
					}
				}
			} else {
				// Printer views keep a separate margin collection with their own placements. No
				// visibility check applies here, so every margin that has a visual element is
				// drawn.
				IPrinterView printerView = this.textView as IPrinterView;
				if (printerView != null) {
					// Get the collection of margins
					IPrinterViewMarginCollection margins = printerView.Margins;
					if (margins != null) {
						int startOffset = 0, endOffset = 0, topOffset = 0, bottomOffset = 0;

						// Use scrollable bounds adjusted by the current zoom level
						Rectangle bounds = this.textView.ScrollableContentHostBounds;
						// This uses the same zoom-scaled host bounds as the editor branch, so
						// printed margins line up with the scaled text area.
						bounds = new Rectangle(context.Bounds.X + bounds.X / zoomLevel, context.Bounds.Y + bounds.Y / zoomLevel, bounds.Width / zoomLevel, bounds.Height / zoomLevel);

						// Go through each margin and draw it
						for (int index = margins.Count - 1; index >= 0; index--) {
							IPrinterViewMargin margin = margins[index];
							IUIElement marginContent = margin.VisualElement;
							if (marginContent != null) {
								Rectangle? marginBounds = null;
								switch (margin.Placement) {
									case PrinterViewMarginPlacement.Bottom:
										marginBounds = new Rectangle(bounds.X + startOffset, bounds.Bottom - bottomOffset - marginContent.DesiredSize.Height, Math.Max(0, bounds.Width - startOffset - endOffset), Math.Max(0, marginContent.DesiredSize.Height));
										bottomOffset += marginContent.DesiredSize.Height;
										break;
									case PrinterViewMarginPlacement.Left:
										marginBounds = new Rectangle(bounds.X + startOffset, bounds.Y + topOffset, Math.Max(0, marginContent.DesiredSize.Width), Math.Max(0, bounds.Height - topOffset - bottomOffset));
										startOffset += marginContent.DesiredSize.Width;
										break;
									case PrinterViewMarginPlacement.Right:
										marginBounds = new Rectangle(bounds.Right - endOffset - marginContent.DesiredSize.Width, bounds.Y + topOffset, Math.Max(0, marginContent.DesiredSize.Width), Math.Max(0, bounds.Height - topOffset - bottomOffset));
										endOffset += marginContent.DesiredSize.Width;
										break;
									case PrinterViewMarginPlacement.Top:
										marginBounds = new Rectangle(bounds.X + startOffset, bounds.Y + topOffset, Math.Max(0, bounds.Width - startOffset - endOffset), Math.Max(0, marginContent.DesiredSize.Height));
										topOffset += marginContent.DesiredSize.Height;
										break;
								}

								// The printer view has arranged the margin where it draws it, the side margins beside the text area
								if (marginBounds != null)
									marginBounds = GetArrangedBounds(context, marginContent);

								// If there are margin bounds available, draw it
								if (marginBounds != null) {
									Rectangle clipBounds = marginBounds.Value;
									clipBounds.Intersect(bounds);

									// Setup translation and clipping for the margin's draw method
									context.PushBounds(marginBounds.Value);
									context.PushClip(clipBounds);

									// Draw the margin
									margin.Draw(context);

									// Restore the original bounds and clipping values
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
		/// Draws all the adornments registered with the text view.
		/// </summary>
		/// <param name="context">The <see cref="TextViewDrawContext"/>.</param>
		private void DrawAdornments(TextViewDrawContext context) {
			// When this is null, no adornments are drawn.
			if (this.textView.ExtensionHost != null) {
				foreach (var adornment in this.textView.ExtensionHost.Layers)
					adornment.Draw(context);
			}
		}

		/// <summary>
		/// Renders the text view.
		/// </summary>
		/// <param name="e">A <see cref="CanvasDrawEventArgs"/> that contains the event data.</param>
		internal void Render(CanvasDrawEventArgs e) {
			// Check for required values
			if (e == null) return;

			textView.ExtensionHost.EnsureLayerOrder();

			// Calculate the TextArea's bounds
			TextViewDrawContext context = (TextViewDrawContext)e.Context;
			Rectangle viewportBounds = this.textView.TextAreaViewportBounds;
			Size textAreaSize = this.textView.TextAreaSize;
			int zoomLevel = this.textView.ZoomLevel;
			_ = this.textView.VisibleViewLines;

			// Calculate the x/y offset compensation
			int xOffset = (context.Bounds.X + ((viewportBounds.X - this.textView.BorderPadding.Left) / zoomLevel)) - viewportBounds.X;
			int yOffset = (context.Bounds.Y + ((viewportBounds.Y - this.textView.BorderPadding.Top) / zoomLevel)) - viewportBounds.Y;
			// Only the position is adjusted for zoom. The width and height are the unscaled
			// TextAreaSize.
			context.TextAreaBounds = new Rectangle(viewportBounds.X + xOffset, viewportBounds.Y + yOffset, textAreaSize.Width, textAreaSize.Height);

			// Set native rendering flag
			context.IsNativeRendering = true;

			// Fill the background
			context.FillRectangle(context.Bounds, context.PlainTextBackground);

			// Draw all the fixed margins for the editor
			this.DrawFixedMargins(context);

			// Draw all the margins that are scrollable for the editor
			this.DrawScrollableMargins(context, zoomLevel);

			// Setup clipping on the text area only
			context.PushBounds(context.TextAreaBounds);
			// Adornments are limited both to the existing clip and to the text area, so they never
			// paint over the margins.
			context.PushClip(Rectangle.Intersect(context.ClipBounds, context.TextAreaBounds));

			// Draw the adornments
			this.DrawAdornments(context);

			// Remove clipping
			context.PopClip();
			context.PopBounds();

			// Clear native rendering flag
			context.IsNativeRendering = false;

			// Notify
			this.textView.OnRendered();
		}

		internal static TextViewRenderer defaultInstance;
		internal static bool HasNoInstance() {
			return defaultInstance == null;
		}
		internal static TextViewRenderer GetInstance() {
			return defaultInstance;
		}
	}
}
