using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Products;
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;

#pragma warning disable 1591

#region QuaneniaSoftware.Windows.Forms.SyntaxEditor.Adornments.CaretAdornmentManager

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides functionality to support rendering a caret at the end of each selection range.
	/// </summary>
	/// <remarks>
	/// <p>An instance of this class is created automatically and should not be created manually.</p>
	/// </remarks>
	internal partial class CaretAdornmentManager : AdornmentManagerBase<IEditorView> {

		// Fields
		private List<IAdornment> lastAdornments;
		private bool isShowing;
		private int lastPrimaryAdornmentIndex;

		#region GetAdornment

		/// <summary>
		/// Gets the specified adornment instance.
		/// </summary>
		/// <param name="parentView">The caret layer.</param>
		/// <param name="index">The index of the adornment.</param>
		/// <returns>An <see cref="IAdornment"/> instance.</returns>
		private IAdornment GetAdornment(PcV parentView, int index) {
			// Adornments are created lazily and reused across updates, so the list only grows here
			// and shrinks in InternalCleanAdornments; index n maps to the nth caret drawn in a
			// pass.
			if (lastAdornments == null) lastAdornments = new List<IAdornment>();
			// Callers ask for indexes in order 0, 1, 2, ..., so at most one new adornment is
			// needed per call and a single Add keeps index equal to the new last slot.
			if (index >= lastAdornments.Count) {
				var container = CreateElement(this.View, parentView.dpe(), this.GetOpacity(parentView));
				var adornment = AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, container, new Point(0, 0), this, null);
				lastAdornments.Add(adornment);
			}
			// The Math.Min clamp only matters if a caller skips ahead; with sequential indexes it
			// always returns lastAdornments[index].
			return lastAdornments[Math.Min(lastAdornments.Count - 1, index)];
		}
		#endregion
		#region GetOpacity
		/// <summary>
		/// Gets the opacity value used for adornment elements.
		/// </summary>
		/// <param name="parentView">The caret layer.</param>
		/// <returns>A <see cref="double"/> value between 0 and 1.</returns>
		private double GetOpacity(PcV parentView) {
			// Hidden carets get opacity 0 rather than being removed, so their adornments and
			// positions survive a blink or focus change.
			if (this.IsShowing == false)
				return 0;

			if (parentView.IsOverwriteModeActive == false)
				return 1d;

			// In overwrite mode the caret covers a whole character cell, so it is drawn partly
			// transparent to keep the glyph under it readable.
			return 0.3d;
		}
		#endregion

		#region HandleView_TextAreaLayout
		/// <summary>
		/// Handles the <see cref="ITextView.TextAreaLayout"/> event.
		/// </summary>
		private void HandleView_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			this.UpdatePrimaryRange();
		}
		#endregion

		#region InternalCleanAdornments
		/// <summary>
		/// Removes the adornments beyond the specified count without updating the display.
		/// </summary>
		/// <param name="clearCount">The number of adornments to keep.</param>
		private void InternalCleanAdornments(int clearCount) {
			// A clearCount equal to or above the current count leaves everything in place; 0
			// removes every adornment, as OnClosed relies on.
			if ((lastAdornments != null) && (clearCount < lastAdornments.Count)) {

				// Remove unused root adornments
				for (int index = lastAdornments.Count - 1; index >= 0; index--) {
					// Walking down from the end and stopping below clearCount removes only the
					// surplus from the layer; e.g. with 5 adornments and clearCount 2, indexes 4,
					// 3 and 2 are removed.
					if (index < clearCount)
						break;

					AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, lastAdornments[index]);
				}
				// The list is trimmed after the layer removals so that it never holds adornments
				// the layer no longer has.
				lastAdornments.RemoveRange(clearCount, lastAdornments.Count - clearCount);
			}
		}
		#endregion

		#region InternalUpdateDisplay
		/// <summary>
		/// Updates the opacity of the known adornments.
		/// </summary>
		private void InternalUpdateDisplay(PcV parentView) {

			// Update fill for known adornments
			if (lastAdornments != null) {
				// The primary range gets full strength and every secondary caret 40 percent, both
				// scaled by the shared opacity; e.g. in overwrite mode a secondary caret gets 0.4
				// * 0.3 = 0.12.
				for (int index = lastAdornments.Count - 1; index >= 0; index--) {
					var element = lastAdornments[index].VisualElement as CaretAdornmentManager.CaretElement;
					if (element != null)
						element.Opacity = ((index == this.lastPrimaryAdornmentIndex ? 1d : 0.4d) * this.GetOpacity(parentView));
				}
			}
		}
		#endregion

		#region IsShowing
		/// <summary>
		/// Gets a value indicating whether the carets are showing.
		/// </summary>
		/// <value><c>true</c> if the carets are showing; otherwise, <c>false</c>.</value>
		public bool IsShowing {
			get {
				return isShowing;
			}
			private set {
				// Only a real change refreshes the display, so repeated UpdateIsShowing calls with
				// the same result cost nothing.
				if (isShowing != value) {
					isShowing = value;
					this.InternalUpdateDisplay(this.View.SyntaxEditor.T89());
				}
			}
		}
		#endregion

		#region OnClosed
		/// <summary>
		/// Occurs when the manager is closed.
		/// </summary>
		protected override void OnClosed() {
			// Unhook events
			this.View.TextAreaLayout -= this.HandleView_TextAreaLayout;

			// Cleanup
			this.InternalCleanAdornments(0);
			base.OnClosed();
		}
		#endregion

		#region UpdateAppearance
		/// <summary>
		/// Updates the opacity and the fill color of the adornments.
		/// </summary>
		public void UpdateAppearance() {
			// With no adornments there is nothing to recolor, and the caret layer is not queried.
			if ((lastAdornments != null) && (lastAdornments.Count > 0)) {
				PcV parentView = this.View.SyntaxEditor.T89();
				this.InternalUpdateDisplay(parentView);

				Color caretColor = parentView.dpe();
				foreach (IAdornment adornment in lastAdornments) {
					var element = adornment.VisualElement as CaretAdornmentManager.CaretElement;
					// The color comparison avoids touching elements whose fill already matches.
					if ((element != null) && (element.Fill != caretColor))
						element.Fill = caretColor;
				}
			}
		}
		#endregion

		#region UpdateDisplay(ITextPositionRangeCollection rangeCollection, ITextViewLineCollection visibleLineCollection)
		/// <summary>
		/// Updates the carets.
		/// </summary>
		/// <param name="rangeCollection">The <see cref="ITextPositionRangeCollection"/>.</param>
		/// <param name="visibleViewLineCollection">The <see cref="ITextViewLineCollection"/>.</param>
		private void UpdateDisplay(ITextPositionRangeCollection rangeCollection, ITextViewLineCollection visibleViewLineCollection) {
			// Counts the carets placed in this pass; every adornment at or above this count is
			// removed at the end.
			int adornmentCount = 0;
			int primaryAdornmentIndex = -1;

			// Determine the first range that has an end greater than the start of the first visible view line
			if (visibleViewLineCollection.Count > 0) {
				// BinarySearch returns the bitwise complement of the insertion point when there is
				// no exact match, so ~rangeIndex gives the first range at or after the first
				// visible line's start.
				int rangeIndex = rangeCollection.BinarySearch(visibleViewLineCollection[0].StartPosition);
				if (rangeIndex < 0)
					rangeIndex = ~rangeIndex;

				// Ensure the range was found (since we're doing start positions, this will almost always be the case, but it's possible to not have shown any
				// and then a range is selected in an outlining region)
				if (rangeIndex < rangeCollection.Count) {
					TextPosition normalizedRangePosition = rangeCollection[rangeIndex].EndPosition;
					PcV caretLayer = this.View.SyntaxEditor.T89();

					// Ranges and view lines are both in ascending order, so one forward pass over
					// each places every visible caret without rescanning.
					foreach (ITextViewLine viewLine in visibleViewLineCollection) {
						TextPosition viewLineStartPosition = viewLine.StartPosition;
						TextPosition viewLineEndPosition = viewLine.MaxPosition;

						while (rangeIndex < rangeCollection.Count) {
							// If the range is in the current view line, draw it...this will advance to the next range
							if ((normalizedRangePosition >= viewLineStartPosition) && (normalizedRangePosition <= viewLineEndPosition)) {
								// Skip this range if it starts at the end of a view line because it will get picked up by subsequent view lines anyway
								if ((normalizedRangePosition.HasFarAffinity) && (normalizedRangePosition == viewLineEndPosition) && (!viewLine.HasHardLineBreak) && (!viewLine.IsLastLine))
									break;

								Rectangle columnBounds = caretLayer.Np1(viewLine, normalizedRangePosition);
								if (rangeIndex == rangeCollection.PrimaryIndex)
									primaryAdornmentIndex = adornmentCount;
								var adornment = this.GetAdornment(caretLayer, adornmentCount++);
								// Np1 gives bounds relative to the view line, so the line's text Y
								// offset is added to place the caret in text-area coordinates.
								adornment.Location = new Point(columnBounds.X, (viewLine.TextBounds.Y + columnBounds.Y));
								var element = adornment.VisualElement as CaretAdornmentManager.CaretElement;
								if (element != null) {
									element.Width = columnBounds.Width;
									element.Height = columnBounds.Height;
								}
							}

							// Break out of the range collection loop as soon as the range in question has an end greater than the current view line's end
							if (normalizedRangePosition > viewLineEndPosition)
								break;

							// Advance to the next range index
							if (++rangeIndex >= rangeCollection.Count)
								break;
							normalizedRangePosition = rangeCollection[rangeIndex].EndPosition;
						}

						// Break out of the view line loop as soon as the range index has incremented to the last index
						if (rangeIndex >= rangeCollection.Count)
							break;
					}
				}
			}

			// Cleanup runs before the opacity update so that only adornments still in use are
			// refreshed, including the primary one at lastPrimaryAdornmentIndex.
			this.InternalCleanAdornments(adornmentCount);
			this.lastPrimaryAdornmentIndex = primaryAdornmentIndex;
			this.InternalUpdateDisplay(this.View.SyntaxEditor.T89());
		}
		#endregion

		#region UpdateIsShowing
		/// <summary>
		/// Updates the <see cref="IsShowing"/> property.
		/// </summary>
		public void UpdateIsShowing() {
			IEditorView view = this.View;
			PcV caretLayer = view.SyntaxEditor.T89();

			bool show;
			// Carets are hidden outright when Hpb is false; otherwise either the view's active
			// state or whether BpA yields a position decides visibility.
			if (!caretLayer.Hpb())
				show = false;
			else if (!caretLayer.BpN())
				show = view.IsActive;
			else
				show = caretLayer.BpA(view).HasValue;

			this.IsShowing = show;
		}
		#endregion

		#region UpdatePrimaryRange
		/// <summary>
		/// Updates the primary range index and the carets for the current selection.
		/// </summary>
		public void UpdatePrimaryRange() {
			IEditorView view = this.View;
			if (view == null)
				return;

			ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
			if (visibleViewLines == null)
				return;

			// When BpA returns a position it replaces the selection with one empty range at that
			// position, which is then the primary range at index 0.
			TextPosition? caretPosition = view.SyntaxEditor.T89().BpA(view);
			ITextPositionRangeCollection ranges = (caretPosition.HasValue
				? TextPositionRange.CreateCollection(new TextPositionRange[] { new TextPositionRange(caretPosition.Value) }, 0)
				: view.Selection.Ranges);

			this.UpdateDisplay(ranges, visibleViewLines);
		}
		#endregion

		#region Static Members

		#region Create
		/// <summary>
		/// Creates an instance of the manager.
		/// </summary>
		/// <param name="editorView">The <see cref="IEditorView"/> the manager should be attached to.</param>
		/// <returns>A new <see cref="CaretAdornmentManager"/> instance.</returns>
		public static CaretAdornmentManager Create(IEditorView editorView) {
			return new CaretAdornmentManager(editorView);
		}
		#endregion

		#region CreateElement
		/// <summary>
		/// Creates an adornment element that represents a caret.
		/// </summary>
		/// <param name="view">The editor view.</param>
		/// <param name="color">The <see cref="Color"/> to use for initializing the fill.</param>
		/// <param name="opacity">The initial opacity value.</param>
		/// <returns>A <see cref="UIElement"/> instance.</returns>
		private static UIElement CreateElement(IEditorView view, System.Drawing.Color color, double opacity) {
			var res = new CaretElement();
			res.Fill = color;
			res.Opacity = opacity;
			res.OverlayLayer = view;
			return res;
		}
		#endregion

		#endregion

		#region CaretElement (Class)

		private class CaretElement : UIElement {

			// Fields
			private int height;
			private double opacity;
			private int width;

			private Color fill;
			private IEditorView overlayLayer;
			#region ContainsLocation
			/// <summary>
			/// Returns a value indicating whether the element contains the coordinate.
			/// </summary>
			/// <param name="location">The coordinate.</param>
			/// <returns><c>true</c> if the element contains the coordinate; otherwise, <c>false</c>.</returns>
			public override bool ContainsLocation(Point location) {
				// Always returning false keeps the caret from taking mouse hits, so clicks reach
				// the text beneath it.
				return false;
			}
			#endregion

			#region Fill
			/// <summary>
			/// Gets or sets the fill.
			/// </summary>
			/// <value>A <see cref="Color"/>.</value>
			public Color Fill {
				get {
					return fill;
				}
				set {
					// Fill changes do not invalidate; UpdateAppearance calls InternalUpdateDisplay
					// first, which invalidates elements whose opacity changes.
					if (fill != value)
						fill = value;
				}
			}
			#endregion

			#region Height
			/// <summary>
			/// Gets or sets the height.
			/// </summary>
			/// <value>An <see cref="int"/> value specifying the height in pixels.</value>
			public int Height {
				get {
					return height;
				}
				set {
					if (height != value) {
						height = value;
						// A size change needs a new measure because MeasureOverride returns
						// exactly Width by Height.
						this.InvalidateMeasure();
					}
				}
			}
			#endregion

			#region MeasureOverride
			/// <summary>
			/// Provides the behavior for the Measure pass of layout.
			/// </summary>
			/// <param name="graphics">The <see cref="Graphics"/> surface.</param>
			/// <param name="availableSize">The available size that was given by the parent.</param>
			/// <returns>The size that the element determines it needs during layout, based on its calculations of the parent's size.</returns>
			protected override Size MeasureOverride(Graphics graphics, Size availableSize) {
				return new Size(this.Width, this.Height);
			}
			#endregion
			#region OnRender
			protected override void OnRender(System.Windows.Forms.PaintEventArgs e) {
				// Zero opacity draws nothing, which is how a hidden caret keeps its adornment
				// without appearing.
				if (this.Opacity == 0)
					return;

				if (this.opacity > 0) {
					// In inverted-caret mode the bounds are queued for inversion instead of being
					// filled, so fill color and partial opacity do not apply.
					if (this.OverlayLayer?.SyntaxEditor?.UseInvertedCaret == true) {
						this.AddPendingGraphicsInversion(this.Bounds);
						return;
					}
				}

				var fill = this.Fill;
				if (this.opacity < 1)
					fill = Color.FromArgb((int)(Math.Max(0, Math.Min(1, this.Opacity)) * 255), fill);
				using (var lastBrush = new SolidBrush(fill))
					e.Graphics.FillRectangle(lastBrush, this.Bounds);
			}
			#endregion

			#region Opacity
			/// <summary>
			/// Gets or sets a value indicating the opacity of the adornment.
			/// </summary>
			/// <value>A <see cref="double"/> value between 0 and 1 where 0 is completely transparent and 1 is completely opaque.</value>
			public double Opacity {
				get {
					return opacity;
				}
				set {
					if (opacity != value) {
						opacity = value;
						// Invalidate redraws with the new alpha; unchanged values skip the
						// repaint.
						this.Invalidate();
					}
				}
			}
			#endregion

			#region OverlayLayer
			/// <summary>
			/// Gets or sets the parent view.
			/// </summary>
			/// <value>An <see cref="IEditorView"/>.</value>
			public IEditorView OverlayLayer {
				get {
					return overlayLayer;
				}
				set {
					if (overlayLayer != value)
						overlayLayer = value;
				}
			}
			#endregion

			#region Width
			/// <summary>
			/// Gets or sets the width.
			/// </summary>
			/// <value>An <see cref="int"/> value specifying the width in pixels.</value>
			public int Width {
				get {
					return width;
				}
				set {
					if (width != value) {
						width = value;
						this.InvalidateMeasure();
					}
				}
			}
			#endregion
		}
		#endregion
	}

}

#endregion
