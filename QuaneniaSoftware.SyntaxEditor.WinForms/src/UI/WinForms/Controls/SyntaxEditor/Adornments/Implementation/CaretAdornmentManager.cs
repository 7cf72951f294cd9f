using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation
{
	/// <summary>
	/// A layer adornment manager for the carets of the selection ranges.
	/// </summary>
	internal partial class CaretAdornmentManager : AdornmentManagerBase<IEditorView>
	{
		private List<IAdornment> caretAdornments;
		private bool isCaretVisible;
		/// <summary>
		/// Index of the primary range's caret adornment among the carets placed (-1 if not shown);
		/// it picks the full-strength caret.
		/// </summary>
		private int primaryIndex;

		/// <summary>
		/// Creates a new instance of the <see cref="CaretAdornmentManager"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to manage.</param>
		/// <returns>The new manager.</returns>
		public static CaretAdornmentManager New(IEditorView view)
		{
			return new CaretAdornmentManager(view);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CaretAdornmentManager"/> class, which places the carets after each
		/// layout of the view's text area.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to manage.</param>
		public CaretAdornmentManager(IEditorView view) : base(view, AdornmentLayerDefinitions.Caret, false)
		{
			view.TextAreaLayout += new EventHandler<TextViewTextAreaLayoutEventArgs>(View_TextAreaLayout);
			this.UpdateIsCaretVisible();
		}

		/// <summary>
		/// Gets whether the carets are visible.
		/// </summary>
		public bool IsCaretVisible
		{
			get
			{
				return isCaretVisible;
			}
			private set
			{
				if (isCaretVisible == value)
					return;

				isCaretVisible = value;
				// Only opacity changes with visibility; adornments stay in place so showing them
				// again does not rebuild them.
				UpdateCaretOpacities(View.SyntaxEditor.GetCaretController());
			}
		}

		/// <summary>
		/// Called when the <see cref="IIsClosable.Close"/> method is called.
		/// </summary>
		protected override void OnClosed()
		{
			View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(View_TextAreaLayout);
			// Starting at 0 removes every caret adornment from the layer.
			RemoveCaretAdornments(0);
			base.OnClosed();
		}

		/// <summary>
		/// Creates the visual element of a caret.
		/// </summary>
		/// <param name="view">The view that hosts the caret.</param>
		/// <param name="color">The caret color.</param>
		/// <param name="opacity">The caret opacity.</param>
		/// <returns>The new element.</returns>
		private static UIElement CreateCaretElement(IEditorView view, Color color, double opacity)
		{
			CaretElement element = new CaretElement();
			element.CaretColor = color;
			element.CaretOpacity = opacity;
			element.EditorView = view;
			return element;
		}

		/// <summary>
		/// Returns the caret adornment at the specified index, creating one if needed.
		/// </summary>
		/// <param name="caretInfo">The caret information of the editor.</param>
		/// <param name="index">The index of the caret.</param>
		/// <returns>The caret adornment.</returns>
		private IAdornment GetCaretAdornment(CaretController caretInfo, int index)
		{
			if (caretAdornments == null)
				caretAdornments = new List<IAdornment>();

			if (index >= caretAdornments.Count)
			{
				UIElement element = CreateCaretElement(View, caretInfo.CaretColor, GetCaretOpacity(caretInfo));
				// New carets start at the origin; the caller moves them right after.
				IAdornment adornment = AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, element, new Point(0, 0), this, null);
				caretAdornments.Add(adornment);
			}

			// Math.Min keeps the index in range, though the adds above already make the list long
			// enough.
			return caretAdornments[Math.Min(caretAdornments.Count - 1, index)];
		}

		/// <summary>
		/// Returns the opacity of the carets.
		/// </summary>
		/// <param name="caretInfo">The caret information of the editor.</param>
		/// <returns>The opacity.</returns>
		private double GetCaretOpacity(CaretController caretInfo)
		{
			if (!this.IsCaretVisible)
				return 0.0;

			// Overwrite mode dims the caret to 30 percent; a hidden caret is fully transparent
			// rather than removed.
			return (caretInfo.IsOverwriteModeActive ? 0.3 : 1.0);
		}

		/// <summary>
		/// Removes the caret adornments starting at the specified index.
		/// </summary>
		/// <param name="startIndex">The index of the first caret adornment to remove.</param>
		private void RemoveCaretAdornments(int startIndex)
		{
			if ((caretAdornments != null) && (startIndex < caretAdornments.Count))
			{
				// Removed from the last toward startIndex so the list still holds each adornment
				// while it leaves the layer.
				for (int index = caretAdornments.Count - 1; index >= startIndex; index--)
					AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, caretAdornments[index]);

				caretAdornments.RemoveRange(startIndex, caretAdornments.Count - startIndex);
			}
		}

		/// <summary>
		/// Positions a caret adornment for each range whose end lies on a visible line.
		/// </summary>
		/// <param name="ranges">The ranges whose end positions get a caret.</param>
		/// <param name="viewLines">The visible view lines.</param>
		private void UpdateCaretAdornments(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines)
		{
			int caretIndex = 0;
			int primaryCaretIndex = -1;

			if (viewLines.Count > 0)
			{
				// Finds the first range at or after the first visible line; a negative result is
				// the bitwise complement of the insertion point.
				int rangeIndex = ranges.BinarySearch(viewLines[0].StartPosition);
				if (rangeIndex < 0)
					rangeIndex = ~rangeIndex;

				if (rangeIndex < ranges.Count)
				{
					TextPosition position = ranges[rangeIndex].EndPosition;
					// Ranges are assumed sorted, so one forward walk over ranges and lines places
					// every caret.
					CaretController caretInfo = View.SyntaxEditor.GetCaretController();

					foreach (ITextViewLine viewLine in viewLines)
					{
						TextPosition startPosition = viewLine.StartPosition;
						TextPosition maxPosition = viewLine.MaxPosition;

						while (rangeIndex < ranges.Count)
						{
							// One line can hold several carets, so the inner loop keeps taking
							// ranges until one passes this line.
							if ((position >= startPosition) && (position <= maxPosition))
							{
								// A position at the end of a wrapped line belongs to the next line
								if ((position.HasFarAffinity) && (position == maxPosition) && (!viewLine.HasHardLineBreak) && (!viewLine.IsLastLine))
									break;

								Rectangle caretBounds = caretInfo.GetCaretBounds(viewLine, position);
								if (rangeIndex == ranges.PrimaryIndex)
									primaryCaretIndex = caretIndex;
								IAdornment adornment = GetCaretAdornment(caretInfo, caretIndex++);
								// Caret bounds are relative to the line, so the line's top is
								// added to place the caret in the text area.
								adornment.Location = new Point(caretBounds.X, viewLine.TextBounds.Y + caretBounds.Y);

								CaretElement element = adornment.VisualElement as CaretElement;
								if (element != null)
								{
									element.CaretWidth = caretBounds.Width;
									element.CaretHeight = caretBounds.Height;
								}
							}

							// A range past this line stays current and is retried on the next
							// line.
							if (position > maxPosition)
								break;

							if (++rangeIndex < ranges.Count)
								position = ranges[rangeIndex].EndPosition;
						}

						// No ranges left, so the rest of the lines need no scan.
						if (rangeIndex >= ranges.Count)
							break;
					}
				}
			}

			// Adornments beyond the number of carets placed are dropped, so carets scrolled out of
			// view disappear.
			primaryIndex = primaryCaretIndex;
			RemoveCaretAdornments(caretIndex);
			UpdateCaretOpacities(View.SyntaxEditor.GetCaretController());
		}

		/// <summary>
		/// Updates the opacity of each caret adornment.
		/// </summary>
		/// <param name="caretInfo">The caret information of the editor.</param>
		private void UpdateCaretOpacities(CaretController caretInfo)
		{
			if ((caretAdornments != null) && (caretAdornments.Count > 0))
			{
				double opacity = GetCaretOpacity(caretInfo);
				for (int index = caretAdornments.Count - 1; index >= 0; index--)
				{
					CaretElement element = caretAdornments[index].VisualElement as CaretElement;
					if (element != null)
						element.CaretOpacity = (index == primaryIndex ? 1.0 : 0.4) * opacity;
				}
			}
		}

		/// <summary>
		/// Updates the color of each caret adornment.
		/// </summary>
		public void UpdateCaretColors()
		{
			if ((caretAdornments == null) || (caretAdornments.Count <= 0))
				return;

			CaretController caretInfo = View.SyntaxEditor.GetCaretController();
			UpdateCaretOpacities(caretInfo);
			// The color is only set where it differs, so unchanged carets are left alone.

			foreach (IAdornment adornment in caretAdornments)
			{
				CaretElement element = adornment.VisualElement as CaretElement;
				if ((element != null) && (element.CaretColor != caretInfo.CaretColor))
					element.CaretColor = caretInfo.CaretColor;
			}
		}

		/// <summary>
		/// Updates the caret adornments for the visible lines of the view.
		/// </summary>
		public void UpdateCarets()
		{
			IEditorView view = this.View;
			if (view != null)
			{
				ITextViewLineCollection viewLines = view.VisibleViewLines;
				if (viewLines != null)
				{
					TextPosition? position = view.SyntaxEditor.GetCaretController().GetFixedPosition(view);
					ITextPositionRangeCollection ranges = (position.HasValue)
						? TextPositionRange.CreateCollection(new TextPositionRange[] { new TextPositionRange(position.Value) }, 0)
						: view.Selection.Ranges;
					UpdateCaretAdornments(ranges, viewLines);
				}
			}
		}

		/// <summary>
		/// Updates the <see cref="IsCaretVisible"/> property.
		/// </summary>
		public void UpdateIsCaretVisible()
		{
			IEditorView view = this.View;
			CaretController caretInfo = view.SyntaxEditor.GetCaretController();

			bool isVisible;
			// Carets show only when the editor allows it; then either that reported position or
			// the view being active decides.
			if (caretInfo.IsVisible)
			{
				if (caretInfo.HasFixedPosition)
					isVisible = caretInfo.GetFixedPosition(view).HasValue;
				else
					isVisible = view.IsActive;
			}
			else
				isVisible = false;

			this.IsCaretVisible = isVisible;
		}

		/// <summary>
		/// Handles the <see cref="IEditorView.TextAreaLayout"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="TextViewTextAreaLayoutEventArgs"/> that describes the event.</param>
		private void View_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateCarets();
		}

		/// <summary>
		/// Represents the visual element of a caret.
		/// </summary>
		private class CaretElement : UIElement
		{
			private int caretHeight;
			private double caretOpacity;
			private int caretWidth;
			private Color caretColor;
			private IEditorView editorView;

			/// <summary>
			/// Gets or sets the caret color.
			/// </summary>
			public Color CaretColor
			{
				get
				{
					return caretColor;
				}
				set
				{
					caretColor = value;
				}
			}

			/// <summary>
			/// Gets or sets the caret height.
			/// </summary>
			public int CaretHeight
			{
				get
				{
					return caretHeight;
				}
				set
				{
					if (caretHeight == value)
						return;

					caretHeight = value;
					// Size changes go through measurement because MeasureOverride reports the
					// caret size.
					this.InvalidateMeasure();
				}
			}

			/// <summary>
			/// Gets or sets the caret opacity.
			/// </summary>
			public double CaretOpacity
			{
				get
				{
					return caretOpacity;
				}
				set
				{
					if (caretOpacity == value)
						return;

					caretOpacity = value;
					this.Invalidate();
				}
			}

			/// <summary>
			/// Gets or sets the caret width.
			/// </summary>
			public int CaretWidth
			{
				get
				{
					return caretWidth;
				}
				set
				{
					if (caretWidth == value)
						return;

					caretWidth = value;
					this.InvalidateMeasure();
				}
			}

			/// <summary>
			/// Gets or sets the view that hosts the caret.
			/// </summary>
			public IEditorView EditorView
			{
				get
				{
					return editorView;
				}
				set
				{
					editorView = value;
				}
			}

			/// <summary>
			/// Returns whether the element contains the specified location.
			/// </summary>
			/// <param name="location">The location to examine.</param>
			/// <returns>Always <c>false</c>.</returns>
			public override bool ContainsLocation(Point location)
			{
				// Always false so carets never take mouse hits from the text under them.
				return false;
			}

			/// <summary>
			/// Measures the element.
			/// </summary>
			/// <param name="graphics">The graphics to measure with.</param>
			/// <param name="availableSize">The available size.</param>
			/// <returns>The desired size.</returns>
			protected override Size MeasureOverride(Graphics graphics, Size availableSize)
			{
				return new Size(this.CaretWidth, this.CaretHeight);
			}

			/// <summary>
			/// Renders the caret.
			/// </summary>
			/// <param name="e">A <see cref="PaintEventArgs"/> that describes the paint operation.</param>
			protected override void OnRender(PaintEventArgs e)
			{
				// Opacity 0 draws nothing, which is how hidden carets blink off.
				if (caretOpacity == 0.0)
					return;

				if (caretOpacity > 0.0)
				{
					IEditorView view = this.EditorView;
					bool? useInvertedCaret = view?.SyntaxEditor?.UseInvertedCaret;
					if (useInvertedCaret.GetValueOrDefault())
					{
						// Inverted carets invert the pixels underneath instead of painting a
						// color, and ignore opacity.
						this.AddPendingGraphicsInversion(this.Bounds);
						return;
					}
				}

				Color color = this.CaretColor;
				if (caretOpacity < 1.0)
					color = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, caretOpacity)) * 255.0), color);

				using (SolidBrush brush = new SolidBrush(color))
					e.Graphics.FillRectangle(brush, this.Bounds);
			}
		}
	}
}
