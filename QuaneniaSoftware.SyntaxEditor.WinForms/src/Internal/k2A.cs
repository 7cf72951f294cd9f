using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides an adornment manager that paints a caret at the end of each selection range.
	/// </summary>
	internal partial class k2A : AdornmentManagerBase<IEditorView>
	{
		// Nested Types
		private class MatchingBracketAdornment : QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIElement
		{
			// Fields
			private int cachedHeight;
			private double opacity;
			private int desiredWidth;
			private Color renderColor;
			private IEditorView view;

			// Methods
			public override bool ContainsLocation(Point p)
			{
				return false;
			}

			public Color GetRenderColor()
			{
				return this.renderColor;
			}

			public void SetRenderColor(Color value)
			{
				this.renderColor = value;
			}

			public int GetCachedHeight()
			{
				return this.cachedHeight;
			}
			public void SetCachedHeight(int value)
			{
				if (this.cachedHeight != value)
				{
					this.cachedHeight = value;
					this.InvalidateMeasure();
				}
			}

			protected override System.Drawing.Size MeasureOverride(System.Drawing.Graphics graphics, System.Drawing.Size availableSize)
			{
				return new System.Drawing.Size(this.GetDesiredWidth(), this.GetCachedHeight());
			}

			protected override void OnRender(System.Windows.Forms.PaintEventArgs e)
			{
				// Zero opacity draws nothing, including no inversion.
				if (this.opacity == 0.0)
					return;

				if (this.opacity > 0.0)
				{
					IEditorView owner = this.GetView();
					// In inverted-caret mode the area is queued for inversion instead of filled,
					// so the colour and partial opacity are ignored.
					if (owner?.SyntaxEditor?.UseInvertedCaret == true)
					{
						this.AddPendingGraphicsInversion(this.Bounds);
						return;
					}
				}

				Color backgroundColor = this.GetRenderColor();
				if (this.opacity < 1.0)
					backgroundColor = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, this.opacity)) * 255.0), backgroundColor);

				using (SolidBrush backgroundBrush = new SolidBrush(backgroundColor))
					e.Graphics.FillRectangle(backgroundBrush, this.Bounds);
			}

			public double GetOpacity()
			{
				return this.opacity;
			}

			public void SetOpacity(double value)
			{
				if (this.opacity == value)
					return;
				this.opacity = value;
				this.Invalidate();
			}

			public IEditorView GetView()
			{
				return this.view;
			}

			public void SetView(IEditorView value)
			{
				this.view = value;
			}

			public int GetDesiredWidth()
			{
				return this.desiredWidth;
			}
			public void SetDesiredWidth(int value)
			{
				if (this.desiredWidth != value)
				{
					this.desiredWidth = value;
					this.InvalidateMeasure();
				}
			}
			public MatchingBracketAdornment()
			{
			}
		}

		// Fields
		private List<IAdornment> cachedIAdornments;
		private bool isAdorning;
		/// <summary>
		/// Index among the cached carets of the primary selection range's caret (-1 when it is not
		/// shown), used to give the primary caret full opacity and its own colour.
		/// </summary>
		private int offsetPrimaryIndex;

		// Properties
		/// <summary>
		/// Gets whether adorners are applied.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if adorners are currently being applied; otherwise, <see langword="false"/>.
		/// </returns>
		public bool IsAdorning
		{
			get
			{
				return this.isAdorning;
			}
			private set
			{
				if (this.isAdorning == value)
					return;
				this.isAdorning = value;
				// Changing visibility refreshes opacity of every existing caret at once, so hidden
				// carets keep their layout and positions.
				this.UpdateAdornmentOpacity(this.View.SyntaxEditor.Q1I());
			}
		}

		// Methods
		private IAdornment CreateCachedAdorner(EHn editorSettings, int index)
		{
			// Ensure the adornment list has been created
			if (this.cachedIAdornments == null)
				this.cachedIAdornments = new List<IAdornment>();

			// The list only grows by one per call, because callers ask for indexes in increasing
			// order starting at 0.
			if (index >= this.cachedIAdornments.Count)
			{
				UIElement visualElement = CreateVisualElement(this.View, editorSettings.Ttc(), this.GetVisualOpacity(editorSettings));
				IAdornment adornment = this.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, visualElement, new Point(0, 0), this, null);
				this.cachedIAdornments.Add(adornment);
			}

			// The Min guard keeps a larger index from throwing by reusing the last caret.
			return this.cachedIAdornments[Math.Min(this.cachedIAdornments.Count - 1, index)];
		}

		public void CheckSelectionRanges()
		{
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view = this.View;
			EHn settings = view.SyntaxEditor.Q1I();
			// When ttO yields a position only that position decides visibility; otherwise carets
			// show only while the view is active.
			this.IsAdorning = settings.jY2() && ((settings.SYC() ? settings.ttO(view).HasValue : view.IsActive));
		}

		private double GetVisualOpacity(EHn editorSettings)
		{
			if (!this.IsAdorning)
				return 0.0;

			// Overwrite mode dims carets to 0.3 instead of changing their shape.
			return editorSettings.IsOverwriteModeActive ? 0.3 : 1.0;
		}
		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			this.UpdateAdorningForCurrentSelectionRanges();
		}

		private void RemoveCachedAdornments(int startIndex)
		{
			if (this.cachedIAdornments == null)
				return;
			if (startIndex >= this.cachedIAdornments.Count)
				return;

			// Removes from the end so the indexes of the carets still in use stay valid.
			for (int i = this.cachedIAdornments.Count - 1; i >= startIndex; i--)
				this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, this.cachedIAdornments[i]);
			this.cachedIAdornments.RemoveRange(startIndex, this.cachedIAdornments.Count - startIndex);
		}

		private void UpdateAdornmentOpacity(EHn editorSettings)
		{
			if (this.cachedIAdornments == null)
				return;
			if (this.cachedIAdornments.Count <= 0)
				return;

			double renderOpacity = this.GetVisualOpacity(editorSettings);
			for (int i = this.cachedIAdornments.Count - 1; i >= 0; i--)
				if (this.cachedIAdornments[i].VisualElement is MatchingBracketAdornment visualElement)
					visualElement.SetOpacity(editorSettings.Wtz() ? renderOpacity : (i == offsetPrimaryIndex ? 1.0 : 0.4) * renderOpacity);
		}

		private void UpdateAdorning(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines)
		{
			int cachedIAdornmentsCount = 0;
			if (viewLines.Count > 0) {
				// A negative BinarySearch result is the complement of the insertion point, giving
				// the first range at or after the top visible line.
				int rangeIndex = ranges.BinarySearch(viewLines[0].StartPosition);
				if (rangeIndex < 0)
					rangeIndex = ~rangeIndex;

				if (rangeIndex < ranges.Count) {
					// Carets go at range end positions, which assumes the end positions are
					// ordered the same way as the ranges.
					TextPosition rangeStart = ranges[rangeIndex].EndPosition;
					EHn editorSettings = this.View.SyntaxEditor.Q1I();
					foreach (ITextViewLine viewLine in viewLines) {
						TextPosition lineStart = viewLine.StartPosition;
						TextPosition lineEnd = viewLine.MaxPosition;

						// Find matching range/line occurances
						while (rangeIndex < ranges.Count) {
							// Check for a match
							if (rangeStart >= lineStart && rangeStart <= lineEnd) {
								// Ignore far affinity selection ranges at incomplete view line ends
								if (rangeStart.HasFarAffinity && rangeStart == lineEnd && !viewLine.HasHardLineBreak && !viewLine.IsLastLine)
									break;

								Rectangle rectangle = editorSettings.qtK(viewLine, rangeStart);
								if (rangeIndex == ranges.PrimaryIndex)
									this.offsetPrimaryIndex = cachedIAdornmentsCount;
								IAdornment adornment = this.CreateCachedAdorner(editorSettings, cachedIAdornmentsCount++);
								// qtK returns a rectangle relative to the line's text, so only its
								// Y is offset by the line's top.
								adornment.Location = new Point(rectangle.X, viewLine.TextBounds.Y + rectangle.Y);

								if (adornment.VisualElement is MatchingBracketAdornment visualElement) {
									visualElement.SetDesiredWidth(rectangle.Width);
									visualElement.SetCachedHeight(rectangle.Height);
								}
							}

							// Go onto the next line if necessary
							if (rangeStart > lineEnd)
								break;

							// Advance the search further
							if (++rangeIndex >= ranges.Count)
								break;
							rangeStart = ranges[rangeIndex].EndPosition;
						}

						// Break early if there's no more ranges to check
						if (rangeIndex >= ranges.Count)
							break;

					}
				}

			}

			// Trim off any remaining cached adornment we don't need
			this.RemoveCachedAdornments(cachedIAdornmentsCount);

			// Adjust the opacity and color for all cached adornments based on the new range index
			this.UpdateVisualElementOpacity();
		}

		public void UpdateVisualElementOpacity()
		{
			// Adjust the opacity and color of the adornments to match the range index
			if (this.cachedIAdornments != null && this.cachedIAdornments.Count > 0)
			{
				IEditorView view = this.View;
				EHn editorSettings = view.SyntaxEditor.Q1I();

				this.UpdateAdornmentOpacity(editorSettings);

				Color renderColor = editorSettings.Ttc();

				// Primary and secondary colours are used only when more than one caret is visible
				// and Wtz is set; a lone caret keeps the normal colour.
				bool hasMultipleSelectionRanges = this.cachedIAdornments.Count > 1;

				for (int i = this.cachedIAdornments.Count - 1; i >= 0; i--)
				{
					if (this.cachedIAdornments[i].VisualElement is MatchingBracketAdornment visualElement)
					{
						Color actualRenderColor = hasMultipleSelectionRanges && editorSettings.Wtz() ? (i == offsetPrimaryIndex ? editorSettings.JtQ() : editorSettings.mtk()) : renderColor;

						if (visualElement.GetRenderColor() != actualRenderColor)
							visualElement.SetRenderColor(actualRenderColor);
					}
				}
			}
		}

		public void UpdateAdorningForCurrentSelectionRanges()
		{
			if ((!(View is IEditorView view)))
				return;

			ITextViewLineCollection viewLines = view.VisibleViewLines;
			if (viewLines == null)
				return;

			TextPosition? visibleIndentGuidesCaretPosition = view.SyntaxEditor.Q1I().ttO(view);
			// When ttO yields a position it replaces the selection with a single caret there, with
			// index 0 as primary.
			ITextPositionRangeCollection selectionRanges = (visibleIndentGuidesCaretPosition.HasValue ? TextPositionRange.CreateCollection(new TextPositionRange[] { new TextPositionRange(visibleIndentGuidesCaretPosition.Value) }, 0) : view.Selection.Ranges);
			this.offsetPrimaryIndex = -1;
			this.UpdateAdorning(selectionRanges, viewLines);
		}

		/// <summary>
		/// Creates the visual element that will be used as the caret adornment.
		/// </summary>
		/// <param name="view">An <see cref="IEditorView"/> that will contain the adornment.</param>
		/// <param name="renderColor">The render color used by the adornment.</param>
		/// <param name="opacity">The starting opacity.</param>
		/// <returns>A <see cref="UIElement"/> that will be used as the caret adornment.</returns>
		private static UIElement CreateVisualElement(IEditorView view, Color renderColor, double opacity)
		{
			MatchingBracketAdornment visualElement = new MatchingBracketAdornment();
			visualElement.SetRenderColor(renderColor);
			visualElement.SetOpacity(opacity);
			visualElement.SetView(view);
			return visualElement;
		}

		public static k2A CreateForView(IEditorView view)
		{
			return new k2A(view);
		}

		/// <summary>
		/// Called when the manager has been closed.
		/// </summary>
		protected override void OnClosed()
		{
			// The layout handler is detached before the carets are removed so no late layout
			// rebuilds them on a closed manager.
			this.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnTextAreaLayout);
			this.RemoveCachedAdornments(0);
			base.OnClosed();
		}
	}

}
