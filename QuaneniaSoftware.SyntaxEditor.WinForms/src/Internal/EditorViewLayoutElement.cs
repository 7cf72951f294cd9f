/*
 * Sizes and places an editor view's children: margins with fixed placements, a text area, two
 * scroll bars, a corner block, a splitter, two selection grippers and a canvas. The constructor
 * builds these from the view, and UpdateScrollBarVisibility turns the SyntaxEditor's scroll bar
 * settings into the hasHorizontalScrollBar and hasVerticalScrollBar flags that the size helpers
 * and MeasureOverride read. MeasureOverride walks the margins forward and subtracts their desired
 * sizes before measuring the text area and bars. ArrangeOverride walks the margins backward,
 * consuming edges of the bounds, places the remaining pieces inside what is left, and stores the
 * text area rectangle for GetTextAreaBounds. The scroll bars are also added as WinForms controls
 * to the SyntaxEditor, and Detach removes them.
 */
namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms.Controls;
	using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
	using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
	using QuaneniaSoftware.UI.WinForms.Drawing;

	internal class EditorViewLayoutElement : UIElement
	{
		private CanvasControl canvas;
		private QuaneniaSoftware.UI.WinForms.Controls.ScrollBar horizontalScrollBar;
		/// <summary>
		/// Cached copy of the SyntaxEditor setting; UpdateScrollBarVisibility compares the new
		/// value with it to decide whether to invalidate measure.
		/// </summary>
		private ScrollBarVisibility horizontalScrollBarVisibility;
		private ScrollBarSplitter splitter;
		/// <summary>
		/// Whether space is reserved for the bar, derived from settings, multi-line mode and word
		/// wrap; this differs from the bar control's own Visible state, which ArrangeOverride
		/// reads.
		/// </summary>
		private bool hasHorizontalScrollBar;
		private bool hasVerticalScrollBar;
		private zL textArea;
		/// <summary>
		/// Written only by ArrangeOverride, so GetTextAreaBounds returns an empty rectangle until
		/// the first arrange.
		/// </summary>
		private Rectangle textAreaBounds;
		private ScrollBarBlock scrollBarBlock;
		private EditorViewSelectionGripper selectionEndGripper;
		private EditorViewSelectionGripper selectionStartGripper;
		private QuaneniaSoftware.UI.WinForms.Controls.ScrollBar verticalScrollBar;
		private ScrollBarVisibility verticalScrollBarVisibility;
		private EditorView view;

		public EditorViewLayoutElement(EditorView view)
		{
			Ddn.dUG();
			// Both settings start as Visible, so the first UpdateScrollBarVisibility call
			// invalidates measure only when the editor uses a different setting.
			this.horizontalScrollBarVisibility = (this.verticalScrollBarVisibility = ScrollBarVisibility.Visible);
			this.hasHorizontalScrollBar = (this.hasVerticalScrollBar = true);
			if (view == null)
			{
				throw new ArgumentNullException(TuW.e4b(Gx.w3x(-1784486534)));
			}
			this.view = view;
			// CreateChildElements reads this.view, so the assignment above must come first.
			this.CreateChildElements();
			this.UpdateScrollBarVisibility();
		}

		/// <summary>
		/// Larger of the corner block's and the horizontal bar's desired heights, or 0 when no
		/// horizontal bar is reserved; for example a block of 17 and a bar of 15 give 17. The
		/// values come from the last measure pass.
		/// </summary>
		private int GetHorizontalScrollBarHeight()
		{
			int height = 0;
			if (this.hasHorizontalScrollBar)
			{
				height = Math.Max(height, Math.Max((this.scrollBarBlock != null) ? this.scrollBarBlock.DesiredSize.Height : 0, (this.horizontalScrollBar != null) ? this.horizontalScrollBar.DesiredSize.Height : 0));
			}
			return height;
		}

		/// <summary>
		/// A fixed 20 when a horizontal bar is reserved and exists, otherwise 0; MeasureOverride
		/// adds this to the vertical bar width so the desired width keeps room for a usable bar.
		/// </summary>
		private int GetMinimumHorizontalScrollBarWidth()
		{
			int result;
			if (this.hasHorizontalScrollBar && this.horizontalScrollBar != null)
			{
				result = 20;
			}
			else
			{
				result = 0;
			}
			return result;
		}

		private int GetMinimumVerticalScrollBarHeight()
		{
			int result;
			if (this.hasVerticalScrollBar && this.verticalScrollBar != null)
			{
				result = 20;
			}
			else
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Largest desired width among the vertical bar, the splitter and the corner block, or 0
		/// when no vertical bar is reserved.
		/// </summary>
		private int GetVerticalScrollBarWidth()
		{
			int width = 0;
			if (this.hasVerticalScrollBar)
			{
				width = Math.Max(width, Math.Max((this.verticalScrollBar != null) ? this.verticalScrollBar.DesiredSize.Width : 0, Math.Max((this.splitter != null) ? this.splitter.DesiredSize.Width : 0, (this.scrollBarBlock != null) ? this.scrollBarBlock.DesiredSize.Width : 0)));
			}
			return width;
		}

		/// <summary>
		/// Canvas and text area are added first so that InsertFixedMarginElements, which inserts
		/// from index min(count, 2), puts the margin elements right after them and before the bars
		/// and grippers.
		/// </summary>
		private void CreateChildElements()
		{
			sAS scrollBarFactory = this.view.GC0();
			IList children = MAR.jPN(this);
			this.canvas = this.view.FS5();
			if (this.canvas != null)
			{
				children.Add(this.canvas);
			}
			this.textArea = this.view.UCm();
			if (this.textArea != null)
			{
				children.Add(this.textArea);
			}
			this.InsertFixedMarginElements();
			this.scrollBarBlock = new ScrollBarBlock();
			children.Add(this.scrollBarBlock);
			this.splitter = new ScrollBarSplitter();
			// SetSplitterVisible passes its argument through this same call, and ArrangeOverride
			// arranges the splitter only while MAR.YPT reports true.
			MAR.sPp(this.splitter, false);
			children.Add(this.splitter);
			this.horizontalScrollBar = scrollBarFactory.VKU();
			children.Add(this.horizontalScrollBar);
			this.verticalScrollBar = scrollBarFactory.kKe();
			children.Add(this.verticalScrollBar);
			// Besides being layout children, the bars become child controls of the SyntaxEditor;
			// Detach undoes this.
			this.AddScrollBars(this.view.SyntaxEditor);
			// Both grippers start collapsed and are told apart only by IsForSelectionEnd.
			this.selectionStartGripper = new EditorViewSelectionGripper
			{
				IsForSelectionEnd = false,
				Visibility = Visibility.Collapsed
			};
			children.Add(this.selectionStartGripper);
			this.selectionEndGripper = new EditorViewSelectionGripper
			{
				IsForSelectionEnd = true,
				Visibility = Visibility.Collapsed
			};
			children.Add(this.selectionEndGripper);
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override Size ArrangeOverride(Size finalSize)
		{
			Rectangle bounds = new Rectangle(default(Point), finalSize);
			int verticalScrollBarWidth = this.GetVerticalScrollBarWidth();
			int horizontalScrollBarHeight = this.GetHorizontalScrollBarHeight();
			int left = 0;
			int top = 0;
			int right = 0;
			int bottom = 0;
			IEditorViewMarginCollection margins = this.view.Margins;
			// Margins are consumed from last to first, so the last margin sits at the outer edge.
			// Example: FixedLeft A (index 0, width 30) and B (index 1, width 20) put B at x 0,
			// then A at x 20, leaving left at 50.
			int i = ((ICollection<IEditorViewMargin>)margins).Count - 1;
			while (i >= 0)
			{
				IEditorViewMargin editorViewMargin = ((IList<IEditorViewMargin>)margins)[i];
				IUIElement visualElement = editorViewMargin.VisualElement;
				if (visualElement != null)
				{
					if (editorViewMargin.Visibility == Visibility.Visible)
					{
						EditorViewMarginPlacement placement = editorViewMargin.Placement;
						switch (placement)
						{
						case EditorViewMarginPlacement.FixedTop:
						{
							int height = visualElement.DesiredSize.Height;
							// A top margin spans only the width not yet taken by left and right
							// margins placed before it in this backward walk.
							visualElement.Arrange(new Rectangle(bounds.X + left, bounds.Top + top, Math.Max(0, bounds.Width - left - right), Math.Max(0, height)));
							top += height;
							break;
						}
						case EditorViewMarginPlacement.FixedBottom:
						{
							int height = visualElement.DesiredSize.Height;
							// Bottom margins stack upward from the bottom edge, each above those
							// already placed.
							visualElement.Arrange(new Rectangle(bounds.X + left, bounds.Bottom - bottom - height, Math.Max(0, bounds.Width - left - right), Math.Max(0, height)));
							bottom += height;
							break;
						}
						case EditorViewMarginPlacement.FixedLeft:
						{
							int width = visualElement.DesiredSize.Width;
							visualElement.Arrange(new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(0, width), Math.Max(0, bounds.Height - top - bottom)));
							left += width;
							break;
						}
						case EditorViewMarginPlacement.FixedRight:
						{
							int width = visualElement.DesiredSize.Width;
							visualElement.Arrange(new Rectangle(bounds.Right - right - width, bounds.Y + top, Math.Max(0, width), Math.Max(0, bounds.Height - top - bottom)));
							right += width;
							break;
						}
						}
					}
					else
					{
						// Hidden margins get an empty rectangle so they take no space and add
						// nothing to the edge offsets.
						visualElement.Arrange(default(Rectangle));
					}
				}
				i--;
			}
			// Region left after all margins; text area, bars, block and splitter are placed inside
			// it.
			Rectangle marginBounds = new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(0, bounds.Width - left - right), Math.Max(0, bounds.Height - top - bottom));
			// The bar thickness is removed unless the setting hides that bar; under Auto this
			// follows the bar control's Visible state.
			this.textAreaBounds = new Rectangle(marginBounds.X, marginBounds.Y, Math.Max(0, marginBounds.Width - (this.IsVerticalScrollBarHidden() ? 0 : verticalScrollBarWidth)), Math.Max(0, marginBounds.Height - (this.IsHorizontalScrollBarHidden() ? 0 : horizontalScrollBarHeight)));
			if (this.textArea != null)
			{
				this.textArea.Arrange(this.textAreaBounds);
			}
			// Bar placement below uses the controls' Visible state rather than the has flags.
			bool isHorizontalVisible = this.horizontalScrollBar.Visible;
			bool isVerticalVisible = this.verticalScrollBar.Visible;
			if (this.scrollBarBlock != null)
			{
				if (isHorizontalVisible && isVerticalVisible)
				{
					// The block fills the corner only when both bars show, sized by the vertical
					// bar width and horizontal bar height.
					this.scrollBarBlock.Arrange(new Rectangle(marginBounds.Right - verticalScrollBarWidth, marginBounds.Bottom - horizontalScrollBarHeight, verticalScrollBarWidth, horizontalScrollBarHeight));
				}
				else
				{
					// Otherwise it is collapsed to a zero-size rectangle at the corner.
					this.scrollBarBlock.Arrange(new Rectangle(marginBounds.Right, marginBounds.Bottom, 0, 0));
				}
			}
			int splitterHeight = 0;
			if (this.splitter != null && MAR.YPT(this.splitter))
			{
				// When the margin region is under 60 tall the splitter gets no height, and the
				// vertical bar then starts at the top of the region.
				splitterHeight = ((marginBounds.Height < 60) ? 0 : this.splitter.DesiredSize.Height);
				this.splitter.Arrange(new Rectangle(marginBounds.Right - verticalScrollBarWidth, marginBounds.Top, verticalScrollBarWidth, splitterHeight));
			}
			// The horizontal bar stops short of the vertical bar when that one shows; for example
			// a region 500 wide with a 17-wide vertical bar gives 483.
			Rectangle horizontalScrollBarBounds = new Rectangle(marginBounds.Left, marginBounds.Bottom - horizontalScrollBarHeight, Math.Max(0, marginBounds.Width - (isVerticalVisible ? verticalScrollBarWidth : 0)), horizontalScrollBarHeight);
			// The vertical bar starts below the splitter and stops above the horizontal bar when
			// that one shows.
			Rectangle verticalScrollBarBounds = new Rectangle(marginBounds.Right - verticalScrollBarWidth, marginBounds.Top + splitterHeight, verticalScrollBarWidth, Math.Max(0, marginBounds.Height - splitterHeight - (isHorizontalVisible ? horizontalScrollBarHeight : 0)));
			if (this.horizontalScrollBar != null)
			{
				this.horizontalScrollBar.Arrange(horizontalScrollBarBounds);
			}
			if (this.verticalScrollBar != null)
			{
				this.verticalScrollBar.Arrange(verticalScrollBarBounds);
			}
			if (this.selectionStartGripper != null)
			{
				// Each gripper is placed at the point from its own UFb() with its desired size,
				// independent of the margins.
				this.selectionStartGripper.Arrange(new Rectangle(this.selectionStartGripper.UFb(), this.selectionStartGripper.DesiredSize));
			}
			if (this.selectionEndGripper != null)
			{
				this.selectionEndGripper.Arrange(new Rectangle(this.selectionEndGripper.UFb(), this.selectionEndGripper.DesiredSize));
			}
			if (this.canvas != null)
			{
				// The canvas gets the whole bounds, underneath margins and bars alike.
				this.canvas.Arrange(bounds);
			}
			return finalSize;
		}

		/// <summary>
		/// Auto follows the bar control's Visible state, Visible gives false, and every other
		/// setting gives true.
		/// </summary>
		public bool IsHorizontalScrollBarHidden()
		{
			bool result;
			if (this.horizontalScrollBarVisibility == ScrollBarVisibility.Auto)
			{
				result = !this.horizontalScrollBar.Visible;
			}
			else if (this.horizontalScrollBarVisibility == ScrollBarVisibility.Visible)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		public bool IsVerticalScrollBarHidden()
		{
			bool result;
			if (this.verticalScrollBarVisibility == ScrollBarVisibility.Auto)
			{
				result = !this.verticalScrollBar.Visible;
			}
			else if (this.verticalScrollBarVisibility == ScrollBarVisibility.Visible)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Inserts every fixed-placement margin element in collection order at consecutive
		/// positions from index min(count, 2), whatever the margin's Visibility; hidden ones are
		/// later arranged to an empty rectangle. It does not check whether an element is already in
		/// the list.
		/// </summary>
		public void InsertFixedMarginElements()
		{
			IList list = MAR.jPN(this);
			int count = Math.Min(list.Count, 2);
			using (IEnumerator<IEditorViewMargin> enumerator = ((IEnumerable<IEditorViewMargin>)this.view.Margins).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IEditorViewMargin editorViewMargin = enumerator.Current;
					IUIElement visualElement = ((ITextViewMargin)editorViewMargin).VisualElement;
					if (visualElement != null)
					{
						switch (editorViewMargin.Placement)
						{
						case EditorViewMarginPlacement.FixedTop:
						case EditorViewMarginPlacement.FixedBottom:
						case EditorViewMarginPlacement.FixedLeft:
						case EditorViewMarginPlacement.FixedRight:
							list.Insert(count++, visualElement);
							break;
						}
					}
				}
			}
		}

		public bool IsSplitterVisible()
		{
			bool result;
			if (this.splitter != null)
			{
				result = MAR.YPT(this.splitter);
			}
			else
			{
				result = false;
			}
			return result;
		}

		public void SetSplitterVisible(bool isVisible)
		{
			if (this.splitter != null)
			{
				MAR.sPp(this.splitter, isVisible);
			}
		}

		/// <summary>
		/// Removes the fixed-placement margin elements that are in the list; ones already absent
		/// are skipped.
		/// </summary>
		public void RemoveFixedMarginElements()
		{
			IList list = MAR.jPN(this);
			using (IEnumerator<IEditorViewMargin> enumerator = ((IEnumerable<IEditorViewMargin>)this.view.Margins).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IEditorViewMargin editorViewMargin = enumerator.Current;
					switch (editorViewMargin.Placement)
					{
					case EditorViewMarginPlacement.FixedTop:
					case EditorViewMarginPlacement.FixedBottom:
					case EditorViewMarginPlacement.FixedLeft:
					case EditorViewMarginPlacement.FixedRight:
						IUIElement visualElement = ((ITextViewMargin)editorViewMargin).VisualElement;
						if (visualElement != null && list.Contains(visualElement))
						{
							list.Remove(visualElement);
						}
						break;
					}
				}
			}
		}

		public Rectangle GetTextAreaBounds()
		{
			return this.textAreaBounds;
		}

		public EditorViewSelectionGripper GetSelectionEndGripper()
		{
			return this.selectionEndGripper;
		}

		public EditorViewSelectionGripper GetSelectionStartGripper()
		{
			return this.selectionStartGripper;
		}

		/// <summary>
		/// In single-line mode no bar is reserved. In multi-line mode Auto reserves a horizontal
		/// bar only without word wrap, and Auto or Visible reserve a vertical bar. Measure is
		/// invalidated only when a visibility setting changed, not when only multi-line mode or
		/// word wrap changed.
		/// </summary>
		public void UpdateScrollBarVisibility()
		{
			ScrollBarVisibility oldHorizontalVisibility = this.horizontalScrollBarVisibility;
			ScrollBarVisibility oldVerticalVisibility = this.verticalScrollBarVisibility;
			this.horizontalScrollBarVisibility = this.view.SyntaxEditor.HorizontalScrollBarVisibility;
			this.verticalScrollBarVisibility = this.view.SyntaxEditor.VerticalScrollBarVisibility;
			bool isMultiLine = this.view.SyntaxEditor.IsMultiLine;
			if (isMultiLine)
			{
				if (this.horizontalScrollBarVisibility == ScrollBarVisibility.Auto)
				{
					this.hasHorizontalScrollBar = !this.view.SyntaxEditor.IsWordWrapEnabled;
				}
				else if (this.horizontalScrollBarVisibility == ScrollBarVisibility.Visible)
				{
					this.hasHorizontalScrollBar = true;
				}
				else
				{
					this.hasHorizontalScrollBar = false;
				}
			}
			else
			{
				this.hasHorizontalScrollBar = false;
			}
			if (isMultiLine)
			{
				this.hasVerticalScrollBar = (this.verticalScrollBarVisibility == ScrollBarVisibility.Auto || this.verticalScrollBarVisibility == ScrollBarVisibility.Visible);
			}
			else
			{
				this.hasVerticalScrollBar = false;
			}
			if (this.horizontalScrollBarVisibility != oldHorizontalVisibility || this.verticalScrollBarVisibility != oldVerticalVisibility)
			{
				base.InvalidateMeasure();
			}
		}

		/// <summary>
		/// Width from the last arrange, or 0 when there is no vertical bar.
		/// </summary>
		public int GetVerticalScrollBarActualWidth()
		{
			if (this.verticalScrollBar != null)
			{
				return this.verticalScrollBar.ActualWidth;
			}
			return 0;
		}

		/// <summary>
		/// Both bars take the editor's resolved renderer before being added to the parent's
		/// controls.
		/// </summary>
		private void AddScrollBars(Control parent)
		{
			ISyntaxEditorRenderer rendererResolved = this.view.SyntaxEditor.RendererResolved;
			this.horizontalScrollBar.Renderer = rendererResolved;
			this.verticalScrollBar.Renderer = rendererResolved;
			parent.Controls.Add(this.horizontalScrollBar);
			parent.Controls.Add(this.verticalScrollBar);
		}

		/// <summary>
		/// The horizontal bar's parent is used for both bars; without a parent nothing happens, so
		/// a second Detach does nothing once WinForms has cleared Parent on removal.
		/// </summary>
		private void RemoveScrollBars()
		{
			Control parent = this.horizontalScrollBar.Parent;
			if (parent != null)
			{
				this.horizontalScrollBar.Renderer = null;
				this.verticalScrollBar.Renderer = null;
				parent.Controls.Remove(this.horizontalScrollBar);
				parent.Controls.Remove(this.verticalScrollBar);
			}
		}

		protected override IList CreateChildren()
		{
			return new UIElementCollection(this);
		}

		public void Detach()
		{
			this.RemoveScrollBars();
		}

		/// <summary>
		/// Margins are measured in collection order, each against what the ones before it left.
		/// Example: 800 by 600 with a FixedLeft of 40 and a FixedTop of 20 leaves 760 by 580.
		/// </summary>
		protected override Size MeasureOverride(Graphics gConn, Size availableSize)
		{
			if (this.canvas != null)
			{
				this.canvas.Measure(gConn, availableSize);
			}
			int width = availableSize.Width;
			int height = availableSize.Height;
			using (IEnumerator<IEditorViewMargin> enumerator = ((IEnumerable<IEditorViewMargin>)this.view.Margins).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IEditorViewMargin editorViewMargin = enumerator.Current;
					IUIElement visualElement = editorViewMargin.VisualElement;
					if (visualElement != null && editorViewMargin.Visibility == Visibility.Visible)
					{
						switch (editorViewMargin.Placement)
						{
						case EditorViewMarginPlacement.FixedTop:
						{
							visualElement.Measure(gConn, new Size(width, height));
							height = Math.Max(0, height - visualElement.DesiredSize.Height);
							break;
						}
						case EditorViewMarginPlacement.FixedBottom:
						{
							visualElement.Measure(gConn, new Size(width, height));
							height = Math.Max(0, height - visualElement.DesiredSize.Height);
							break;
						}
						case EditorViewMarginPlacement.FixedLeft:
						case EditorViewMarginPlacement.FixedRight:
						{
							visualElement.Measure(gConn, new Size(width, height));
							width = Math.Max(0, width - visualElement.DesiredSize.Width);
							break;
						}
						}
					}
				}
			}
			// The bar thicknesses reserved here come from DPI-scaled system metrics, not from the
			// bars' desired sizes.
			int horizontalScrollBarHeight = this.hasHorizontalScrollBar ? DpiHelper.GetScaledSystemHorizontalScrollBarHeight(base.DpiScaleFactor) : 0;
			int verticalScrollBarWidth = this.hasVerticalScrollBar ? DpiHelper.GetScaledSystemVerticalScrollBarWidth(base.DpiScaleFactor) : 0;
			if (this.scrollBarBlock != null)
			{
				this.scrollBarBlock.Measure(gConn, new Size(width, height));
			}
			// The text area gets the remaining space minus the reserved bar thicknesses, clamped
			// at 0.
			int textAreaWidth = Math.Max(0, width - verticalScrollBarWidth);
			int textAreaHeight = Math.Max(0, height - horizontalScrollBarHeight);
			Size textAreaSize = default(Size);
			if (this.textArea != null)
			{
				this.textArea.Measure(gConn, new Size(textAreaWidth, textAreaHeight));
				textAreaSize = this.textArea.DesiredSize;
			}
			if (this.splitter != null)
			{
				this.splitter.Measure(gConn, new Size(width, height));
				// A wider splitter widens the size the vertical bar is measured with.
				verticalScrollBarWidth = Math.Max(verticalScrollBarWidth, this.splitter.DesiredSize.Width);
			}
			if (this.horizontalScrollBar != null)
			{
				this.horizontalScrollBar.Measure(gConn, new Size(Math.Max(0, textAreaWidth), horizontalScrollBarHeight));
			}
			if (this.verticalScrollBar != null)
			{
				this.verticalScrollBar.Measure(gConn, new Size(verticalScrollBarWidth, Math.Max(0, textAreaHeight)));
			}
			if (this.selectionStartGripper != null)
			{
				this.selectionStartGripper.Measure(gConn, availableSize);
			}
			if (this.selectionEndGripper != null)
			{
				this.selectionEndGripper.Measure(gConn, availableSize);
			}
			// Each dimension is the text area's desired size or the minimum bar length plus the
			// other bar's thickness, whichever is larger, plus the bar thickness again. Example:
			// text area width 10, minimum 20 and vertical width 17 give max(10, 37) + 17 = 54.
			Size result = new Size(Math.Max(textAreaSize.Width, this.GetMinimumHorizontalScrollBarWidth() + this.GetVerticalScrollBarWidth()) + this.GetVerticalScrollBarWidth(), Math.Max(textAreaSize.Height, this.GetMinimumVerticalScrollBarHeight() + this.GetHorizontalScrollBarHeight()) + this.GetHorizontalScrollBarHeight());
			// Width is always capped at the available width; height is capped only in multi-line
			// mode, so a single-line view may ask for more height than offered.
			result.Width = Math.Min(availableSize.Width, result.Width);
			if (this.view != null && this.view.SyntaxEditor.IsMultiLine)
			{
				result.Height = Math.Min(availableSize.Height, result.Height);
			}
			return result;
		}
	}
}
