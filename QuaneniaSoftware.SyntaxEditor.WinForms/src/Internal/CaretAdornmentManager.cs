/*
 * Draws one caret rectangle per selection range whose end position falls in the visible view
 * lines, as adornments on the manager's layer. UpdateAdornments picks the ranges,
 * UpdateCaretAdornments walks them against the lines and reuses or trims the adornment list, and
 * UpdateColors then reapplies opacity and color. The adornments list and primaryIndex are shared
 * by these steps, so the color and opacity passes must run after placement has set primaryIndex.
 * OnClosed unsubscribes from layout and removes every adornment.
 */
namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;

internal partial class CaretAdornmentManager : AdornmentManagerBase<IEditorView>
{
	/// <summary>
	/// Created on first use; entry i is the i-th caret placed in the last pass, and entries are
	/// reused across passes rather than recreated.
	/// </summary>
	private List<IAdornment> adornments;

	private bool isCaretVisible;

	/// <summary>
	/// Position in adornments of the primary range's caret, or -1 when that range placed no caret
	/// in the last pass.
	/// </summary>
	private int primaryIndex;

	/// <summary>
	/// Callers ask for indexes 0, 1, 2… in order, so a miss always appends exactly one new element,
	/// built with the current lD4 color and opacity and added at the origin.
	/// </summary>
	private IAdornment GetAdornment(gUr editor, int index)
	{
		if (this.adornments == null)
		{
			this.adornments = new List<IAdornment>();
		}
		if (index < this.adornments.Count)
		{
			return this.adornments[Math.Min(this.adornments.Count - 1, index)];
		}
		UIElement uIElement = CaretAdornmentManager.CreateElement(base.View, editor.lD4(), this.GetOpacity(editor));
		IAdornment adornment = base.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, uIElement, new Point(0, 0), this, null);
		this.adornments.Add(adornment);
		return adornment;
	}

	/// <summary>
	/// Hidden carets get 0, overwrite mode gets 0.3, and otherwise 1.
	/// </summary>
	private double GetOpacity(gUr editor)
	{
		if (!this.IsCaretVisible)
		{
			return 0.0;
		}
		if (editor.IsOverwriteModeActive)
		{
			return 0.3;
		}
		return 1.0;
	}

	private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
	{
		this.UpdateAdornments();
	}

	/// <summary>
	/// Removes from the layer back to front, then trims the list; a startIndex at or past Count
	/// changes nothing, and 0 clears all.
	/// </summary>
	private void RemoveAdornments(int startIndex)
	{
		if (this.adornments != null)
		{
			for (int i = this.adornments.Count - 1; i >= startIndex; i--)
			{
				base.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, this.adornments[i]);
			}
			if (startIndex < this.adornments.Count)
			{
				this.adornments.RemoveRange(startIndex, this.adornments.Count - startIndex);
			}
		}
	}

	/// <summary>
	/// When IDa() is false, secondary carets are dimmed: in overwrite mode a secondary caret gets
	/// 0.4 × 0.3 = 0.12, while the primary keeps 0.3.
	/// </summary>
	private void UpdateOpacities(gUr editor)
	{
		if (this.adornments != null && this.adornments.Count > 0)
		{
			double opacity = this.GetOpacity(editor);
			for (int index = this.adornments.Count - 1; index >= 0; index--)
			{
				CaretElement element = this.adornments[index].VisualElement as CaretElement;
				if (element != null)
				{
					if (editor.IDa())
					{
						element.CaretOpacity = opacity;
					}
					else
					{
						element.CaretOpacity = ((index == this.primaryIndex) ? 1.0 : 0.4) * opacity;
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks ranges and lines together in one forward pass, so both must be in document order;
	/// count ends as the number of carets placed, and any leftover adornments are removed.
	/// </summary>
	private void UpdateCaretAdornments(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines)
	{
		int count = 0;
		if (viewLines.Count > 0)
		{
			// A negative result is complemented to give the first range at or after the top
			// visible line.
			int index = ranges.BinarySearch(viewLines[0].StartPosition);
			if (index < 0)
			{
				index = ~index;
			}
			if (index < ranges.Count)
			{
				// Each caret sits at its range's EndPosition.
				TextPosition position = ranges[index].EndPosition;
				gUr editor = base.View.SyntaxEditor.f3V();
				foreach (ITextViewLine viewLine in viewLines)
				{
					TextPosition lineStartPosition = viewLine.StartPosition;
					TextPosition lineMaxPosition = viewLine.MaxPosition;
					while (index < ranges.Count)
					{
						if (position >= lineStartPosition && position <= lineMaxPosition)
						{
							// An end position with far affinity at a soft-wrapped line's end is
							// drawn on the next line, so the loop breaks without advancing index
							// and the next line sees the same range again.
							if (position.HasFarAffinity && position == lineMaxPosition && !viewLine.HasHardLineBreak && !viewLine.IsLastLine)
							{
								break;
							}
							Rectangle bounds = editor.I9V(viewLine, position);
							if (index == ranges.PrimaryIndex)
							{
								this.primaryIndex = count;
							}
							IAdornment adornment = this.GetAdornment(editor, count++);
							// bounds.Y is relative to the line, so it is offset by the line's text
							// top.
							adornment.Location = new Point(bounds.X, viewLine.TextBounds.Y + bounds.Y);
							CaretElement element = adornment.VisualElement as CaretElement;
							if (element != null)
							{
								element.CaretWidth = bounds.Width;
								element.CaretHeight = bounds.Height;
							}
						}
						// A range past this line is kept for the next line.
						if (position > lineMaxPosition)
						{
							break;
						}
						index++;
						if (index < ranges.Count)
						{
							position = ranges[index].EndPosition;
						}
					}
					// Stops scanning lines once every range is consumed.
					if (index >= ranges.Count)
					{
						break;
					}
				}
			}
		}
		this.RemoveAdornments(count);
		this.UpdateColors();
	}

	public static CaretAdornmentManager Create(IEditorView view)
	{
		return new CaretAdornmentManager(view);
	}

	public bool IsCaretVisible
	{
		get
		{
			return this.isCaretVisible;
		}
		private set
		{
			if (this.isCaretVisible != value)
			{
				this.isCaretVisible = value;
				this.UpdateOpacities(base.View.SyntaxEditor.f3V());
			}
		}
	}

	protected override void OnClosed()
	{
		base.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnViewTextAreaLayout);
		this.RemoveAdornments(0);
		base.OnClosed();
	}

	/// <summary>
	/// Only with two or more carets and IDa() true do the primary and secondary carets get separate
	/// colors (tDU and sDM); otherwise all use lD4. Opacities are refreshed first because
	/// primaryIndex may have changed.
	/// </summary>
	public void UpdateColors()
	{
		if (this.adornments != null && this.adornments.Count > 0)
		{
			gUr editor = base.View.SyntaxEditor.f3V();
			this.UpdateOpacities(editor);
			Color caretColor = editor.lD4();
			bool hasMultipleCarets = this.adornments.Count > 1;
			for (int index = this.adornments.Count - 1; index >= 0; index--)
			{
				CaretElement element = this.adornments[index].VisualElement as CaretElement;
				if (element != null)
				{
					Color color;
					if (hasMultipleCarets && editor.IDa())
					{
						color = (index == this.primaryIndex) ? editor.tDU() : editor.sDM();
					}
					else
					{
						color = caretColor;
					}
					if (element.CaretColor != color)
					{
						element.CaretColor = color;
					}
				}
			}
		}
	}

	public void UpdateAdornments()
	{
		IEditorView editorView = base.View;
		if (editorView != null)
		{
			ITextViewLineCollection visibleViewLines = editorView.VisibleViewLines;
			if (visibleViewLines != null)
			{
				// When g9r yields a position, a single range there replaces the selection ranges,
				// so exactly one caret is drawn.
				TextPosition? textPosition = editorView.SyntaxEditor.f3V().g9r(editorView);
				ITextPositionRangeCollection ranges = textPosition.HasValue ? ((ITextPositionRangeCollection)TextPositionRange.CreateCollection(new TextPositionRange[]
				{
					new TextPositionRange(textPosition.Value)
				}, 0)) : editorView.Selection.Ranges;
				this.primaryIndex = -1;
				this.UpdateCaretAdornments(ranges, visibleViewLines);
			}
		}
	}

	public void UpdateIsCaretVisible()
	{
		IEditorView view = base.View;
		gUr editor = view.SyntaxEditor.f3V();
		// The setter reapplies opacities only when the value actually changes.
		this.IsCaretVisible = editor.bDZ() && (editor.tDQ() ? editor.g9r(view).HasValue : view.IsActive);
	}

	private static UIElement CreateElement(IEditorView view, Color color, double opacity)
	{
		return new CaretElement
		{
			CaretColor = color,
			CaretOpacity = opacity,
			EditorView = view
		};
	}

	/// <summary>
	/// Fills its measured CaretWidth × CaretHeight bounds and never reports a hit, so it takes no
	/// mouse input.
	/// </summary>
	private class CaretElement : UIElement
	{
		private int caretHeight;

		private double caretOpacity;

		private int caretWidth;

		private Color caretColor;

		private IEditorView editorView;

		public override bool ContainsLocation(Point location)
		{
			return false;
		}

		public Color CaretColor
		{
			get
			{
				return this.caretColor;
			}
			set
			{
				this.caretColor = value;
			}
		}

		public int CaretHeight
		{
			get
			{
				return this.caretHeight;
			}
			set
			{
				if (this.caretHeight != value)
				{
					this.caretHeight = value;
					base.InvalidateMeasure();
				}
			}
		}

		protected override Size MeasureOverride(Graphics graphics, Size availableSize)
		{
			return new Size(this.CaretWidth, this.CaretHeight);
		}

		protected override void OnRender(PaintEventArgs e)
		{
			// Zero opacity draws nothing; with UseInvertedCaret set and positive opacity, the
			// bounds are queued for inversion instead of filled.
			if (this.caretOpacity != 0.0)
			{
				if (this.caretOpacity > 0.0)
				{
					IEditorView editorView = this.EditorView;
					bool? flag = null;
					if (editorView != null)
					{
						SyntaxEditor syntaxEditor = editorView.SyntaxEditor;
						if (syntaxEditor != null)
						{
							var isInvertedCaret = syntaxEditor.UseInvertedCaret;
							flag = isInvertedCaret;
						}
					}
					if (flag.GetValueOrDefault())
					{
						base.AddPendingGraphicsInversion(base.Bounds);
						return;
					}
				}
				Color color;
				if (this.caretOpacity < 1.0)
				{
					// Opacity is clamped to 0–1 and scaled to alpha, so 0.3 gives (int)76.5 = 76.
					color = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, this.caretOpacity)) * 255.0), this.CaretColor);
				}
				else
				{
					color = this.CaretColor;
				}
				SolidBrush solidBrush = new SolidBrush(color);
				try
				{
					e.Graphics.FillRectangle(solidBrush, base.Bounds);
				}
				finally
				{
					if (solidBrush != null)
					{
						solidBrush.Dispose();
					}
				}
			}
		}

		public double CaretOpacity
		{
			get
			{
				return this.caretOpacity;
			}
			set
			{
				// Opacity changes only repaint, while width and height changes also invalidate
				// measurement.
				if (this.caretOpacity != value)
				{
					this.caretOpacity = value;
					base.Invalidate();
				}
			}
		}

		public IEditorView EditorView
		{
			get
			{
				return this.editorView;
			}
			set
			{
				this.editorView = value;
			}
		}

		public int CaretWidth
		{
			get
			{
				return this.caretWidth;
			}
			set
			{
				if (this.caretWidth != value)
				{
					this.caretWidth = value;
					base.InvalidateMeasure();
				}
			}
		}
	}
}
