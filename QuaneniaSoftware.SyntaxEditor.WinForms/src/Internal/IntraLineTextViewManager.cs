using System;
namespace QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;

/// <summary>
/// Represents an <see cref="AdornmentManagerBase{ViewType}"/> that manages the caret indicators displayed at the end of each selection range.
/// </summary>
internal partial class IntraLineTextViewManager : AdornmentManagerBase<IEditorView>
{
	private List<IAdornment> adornments;
	private bool hasFocus;
	private int primarySelectionIndex;
	private int primaryIndicatorIndex;
	
	/// <summary>
	/// Creates or retrieves an existing adornment at the specified index.
	/// </summary>
	/// <param name="caretSettings">The caret settings providing the indicator color and mode.</param>
	/// <param name="index">The zero-based index.</param>
	/// <returns>The adornment at the specified index.</returns>
	private IAdornment BuildIndicator(CaretSettings caretSettings, int index)
	{
		if (this.adornments == null)
			this.adornments = new List<IAdornment>();

		// Indexes are filled in order from zero, so at most one new indicator is added per call.
		if (index >= this.adornments.Count)
		{
			UIElement visualElement = CreateIndicator(this.View, caretSettings.GetColor(), this.GetOpacity(caretSettings));
			IAdornment adornment = this.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, visualElement, new Point(0, 0), this, null);
			this.adornments.Add(adornment);
		}

		// Retrieve the adornment at the desired index
		return this.adornments[System.Math.Min(this.adornments.Count - 1, index)];
	}

	/// <summary>
	/// Gets the opacity to use for the indicators.
	/// </summary>
	private double GetOpacity(CaretSettings caretSettings)
	{
		if (!this.HasFocus)
			return 0.0;

		// Indicators are hidden without focus, and shown at 0.3 in overwrite mode, otherwise at
		// full strength.
		return (caretSettings.IsOverwriteModeActive ? 0.3 : 1.0);
	}
	
	private void OnView_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
	{
		this.UpdateIndicators();
	}
	
	/// <summary>
	/// Removes leftover adornments.
	/// </summary>
	/// <param name="start">The starting index.</param>
	private void RemoveLeftoverIndicators(int start)
	{
		if (this.adornments != null)
		{
			if (start < this.adornments.Count)
			{
				// Remove the layer visual elements
				for (int i = this.adornments.Count - 1; i >= start; i--)
					this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, this.adornments[i]);

				this.adornments.RemoveRange(start, (this.adornments.Count - start));
			}
		}
	}
	
	/// <summary>
	/// Sets the opacity of the indicators based on the primary selection.
	/// </summary>
	private void UpdateSelectionState(CaretSettings caretSettings)
	{
		if ((this.adornments != null) && (this.adornments.Count > 0))
		{
			double alpha = this.GetOpacity(caretSettings);
			for (int i = this.adornments.Count - 1; i >= 0; i--)
			{
				IndicatorVisualElement indicator = this.adornments[i].VisualElement as IndicatorVisualElement;
				if (indicator != null)
				{
					// The primary selection's caret gets full strength and the others 40%; in
					// overwrite mode that is 0.3 and 0.12.
					indicator.Opacity = ((i == this.primaryIndicatorIndex ? 1 : 0.4) * alpha);
				}
			}
		}
	}
	
	/// <summary>
	/// Updates the indicators for the visible lines.
	/// </summary>
	private void UpdateViewportVisibleLines(ITextPositionRangeCollection textRanges, ITextViewLineCollection lines)
	{
		int index = 0;
		this.primaryIndicatorIndex = -1;

		if (lines.Count > 0)
		{
			// A negative result is the complement of the insertion point, so the first range at or
			// after the first visible line is found.
			int rangeIndex = textRanges.BinarySearch(lines[0].StartPosition);
			if (rangeIndex < 0)
				rangeIndex = ~rangeIndex;

			if (rangeIndex < textRanges.Count)
			{
				TextPositionRange range = textRanges[rangeIndex];
				TextPosition textPosition = range.EndPosition;
				CaretSettings caretSettings = this.View.SyntaxEditor.GetCaretSettings();

				foreach (ITextViewLine line in lines)
				{
					TextPosition lineStartPosition = line.StartPosition;
					TextPosition lineEndPosition = line.MaxPosition;

					while (rangeIndex < textRanges.Count)
					{
						if ((textPosition >= lineStartPosition) && (textPosition <= lineEndPosition))
						{
							// A far-affinity position at a soft wrap belongs to the next visual
							// line, so it is drawn there instead.
							if (textPosition.HasFarAffinity && textPosition == lineEndPosition && !line.HasHardLineBreak && !line.IsLastLine)
								break;

							Rectangle bounds = caretSettings.GetCaretBounds(line, textPosition);
							// Indicators are reused by index across updates, and those left over
							// after the count are removed below.
							if (rangeIndex == this.primarySelectionIndex)
								this.primaryIndicatorIndex = index;
							IAdornment indicator = this.BuildIndicator(caretSettings, index++);
							indicator.Location = new Point(bounds.X, line.TextBounds.Y + bounds.Y);

							if (indicator.VisualElement is IndicatorVisualElement indicatorVisualElement)
							{
								indicatorVisualElement.Width = bounds.Width;
								indicatorVisualElement.Height = bounds.Height;
							}
						}

						// Ranges are sorted, so a range ending past this line sends the loop on to
						// the next line without moving on.
						if ((textPosition > lineEndPosition) || (++rangeIndex >= textRanges.Count))
							break;

						range = textRanges[rangeIndex];
						textPosition = range.EndPosition;
					}

					// Once every range is used, the lines that remain need no scan.
					if (rangeIndex >= textRanges.Count)
						break;
				}
			}
		}

		// Cleanup excess indicators
		this.RemoveLeftoverIndicators(index);

		// Update selection state
		this.UpdateSelectionState(this.View.SyntaxEditor.GetCaretSettings());
	}

	/// <summary>
	/// Creates a manager for the specified view.
	/// </summary>
	public static IntraLineTextViewManager Initialize(IEditorView view)
	{
		return new IntraLineTextViewManager(view);
	}

	/// <summary>
	/// Gets whether the indicators are shown.
	/// </summary>
	public bool HasFocus
	{
		get { return this.hasFocus; }
		private set
		{
			if (this.hasFocus == value)
				return;

			this.hasFocus = value;
			this.UpdateSelectionState(this.View.SyntaxEditor.GetCaretSettings());
		}
	}
	
	/// <summary>
	/// Called when the value of the <see cref="AdornmentManagerBase{VisualElementType}.IsClosed"/> property has changed to <c>true</c>.
	/// </summary>
	protected override void OnClosed()
	{
		// Unsubscribe
		this.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnView_TextAreaLayout);

		// Remove excess visual elements
		this.RemoveLeftoverIndicators(0);

		base.OnClosed();
	}

	/// <summary>
	/// Updates the opacity and color of the indicators.
	/// </summary>
	public void UpdateIndicatorColors()
	{
		if ((this.adornments == null) || (this.adornments.Count == 0))
			return;

		CaretSettings caretSettings = this.View.SyntaxEditor.GetCaretSettings();
		this.UpdateSelectionState(caretSettings);

		Color color = caretSettings.GetColor();
		foreach (IAdornment adornment in this.adornments)
		{
			if (adornment.VisualElement is IndicatorVisualElement indicator)
			{
				if (indicator.Color != color)
					indicator.Color = color;
			}
		}
	}

	/// <summary>
	/// Updates the indicators for the current selection.
	/// </summary>
	public void UpdateIndicators()
	{
		IEditorView view = this.View;
		if (view != null)
		{
			ITextViewLineCollection lines = view.VisibleViewLines;
			if (lines != null)
			{
				TextPosition? position = view.SyntaxEditor.GetCaretSettings().GetOverridePosition(view);
				
				// An override position replaces the selection with a single caret range, whose
				// primary index is 0.
				ITextPositionRangeCollection ranges = (position.HasValue ? TextPositionRange.CreateCollection(new TextPositionRange[] { new TextPositionRange(position.Value) }, 0) : view.Selection.Ranges);
				
				this.primarySelectionIndex = ranges.PrimaryIndex;
				
				this.UpdateViewportVisibleLines(ranges, lines);
			}
		}
	}

	/// <summary>
	/// Updates whether the indicators are shown.
	/// </summary>
	public void UpdateFocusState()
	{
		IEditorView view = this.View;
		CaretSettings caretSettings = view.SyntaxEditor.GetCaretSettings();
		// With an override position, focus depends on whether it resolves for this view; otherwise
		// it depends on the view being active.
		this.HasFocus = caretSettings.IsCaretVisible() && (caretSettings.HasOverridePosition() ? caretSettings.GetOverridePosition(view).HasValue : view.IsActive);
	}

	/// <summary>
	/// Creates an indicator visual element.
	/// </summary>
	private static UIElement CreateIndicator(IEditorView view, Color color, double opacity)
	{
		IndicatorVisualElement indicator = new IndicatorVisualElement();
		indicator.Color = color;
		indicator.Opacity = opacity;
		indicator.View = view;
		return indicator;
	}

	/// <summary>
	/// Represents a visual element that renders an indicator.
	/// </summary>
	private class IndicatorVisualElement : UIElement
	{
		private int height;
		private double opacity;
		private int width;
		private Color color;
		private IEditorView view;

		public override bool ContainsLocation(Point point)
		{
			// Indicators never take hit tests, so clicks pass through to the text.
			return false;
		}

		public Color Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		public int Height
		{
			get { return this.height; }
			set
			{
				if (this.height != value)
				{
					this.height = value;
					this.InvalidateMeasure();
				}
			}
		}

		protected override Size MeasureOverride(Graphics graphics, Size availableSize)
		{
			return new Size(this.Width, this.Height);
		}

		protected override void OnRender(System.Windows.Forms.PaintEventArgs e)
		{
			// Zero opacity draws nothing, not even the inverted caret.
			if (this.opacity == 0.0)
				return;

			if (this.opacity > 0.0)
			{
				bool? useInvertedCaret = this.View?.SyntaxEditor?.UseInvertedCaret;
				if (useInvertedCaret.GetValueOrDefault())
				{
					// The inverted caret inverts the pixels below instead of filling them, so
					// color and opacity are not used.
					this.AddPendingGraphicsInversion(this.Bounds);
					return;
				}
			}

			Color fillColor = this.Color;
			if (this.opacity < 1.0)
				fillColor = Color.FromArgb((int)(System.Math.Max(0.0, System.Math.Min(1.0, this.opacity)) * 255.0), fillColor);

			using (SolidBrush brush = new SolidBrush(fillColor))
				e.Graphics.FillRectangle(brush, this.Bounds);
		}

		public double Opacity
		{
			get { return this.opacity; }
			set
			{
				// Equal values are ignored to avoid needless redraws while indicators are updated
				// over and over.
				if (this.opacity == value)
					return;

				this.opacity = value;
				this.Invalidate();
			}
		}

		public IEditorView View
		{
			get { return this.view; }
			set { this.view = value; }
		}

		public int Width
		{
			get { return this.width; }
			set
			{
				if (this.width == value)
					return;

				this.width = value;
				this.InvalidateMeasure();
			}
		}
	}
}
