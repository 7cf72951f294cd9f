using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using ParentEntity = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents the scroll aspect of a <see cref="EditorView"/>.
	/// </summary>
	internal partial class ViewScroller : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorViewScroller {
	
		/// <summary>
		/// Created lazily on the first small increment or decrement and dropped on any other scroll
		/// type, so acceleration only builds up across a run of the same kind of click.
		/// </summary>
		private ScrollAccelerator repeatClickHelper;
		private QuaneniaSoftware.UI.WinForms.Controls.ScrollBar horizontalScrollBar;
		/// <summary>
		/// Set while UpdateScrollBars runs so ScrollToCore does not start a second scroll bar
		/// update from inside the first one.
		/// </summary>
		private bool ignoreLayout;
		/// <summary>
		/// Re-entrancy guard shared by every public scroll entry point and both Scrolled handlers;
		/// while it is set, nested scroll requests are dropped.
		/// </summary>
		private bool ignoreScroll;
		private EditorView view;
		private QuaneniaSoftware.UI.WinForms.Controls.ScrollBar verticalScrollBar;
		private Point mouseDragStartPoint;

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewScroller"/> class.
		/// </summary>
		/// <param name="view">The <see cref="EditorView"/> that is the parent of the <see cref="ViewScroller"/>.</param>
		public ViewScroller(EditorView view) : base() {
			this.View = view;
		}

		/// <summary>
		/// Captures the first visible position and the scroll state now, so a later Restore can
		/// undo a downward line scroll that ended up showing earlier text.
		/// </summary>
		private ScrollSaver BeginScrollSave() {
			return new ScrollSaver(this.view);
		}

		/// <summary>
		/// Ensures that a line is visible in the text area.
		/// </summary>
		/// <param name="textPosition">The position whose line should visible.</param>
		/// <param name="useTopDocumentLine"><see langword="true"/> if <paramref name="textPosition"/> should represent a top document-line for <see cref="ParentEntity.IsWordWrapEnabled"/> editor instance; otherwise, <see langword="false"/>.</param>
		internal void ScrollLineIntoView(TextPosition textPosition, bool useTopDocumentLine) {
			// A viewport with zero width and zero height has not been laid out yet, so there is
			// nothing to bring into view.
			Rectangle textAreaViewportArea = this.view.TransformToTextArea(this.view.TextAreaViewportBounds);
			if ((textAreaViewportArea.Width == 0) && (textAreaViewportArea.Height == 0))
				return;
			
			// Check the ViewLine
			ITextViewLine viewLine = this.view.GetViewLine(textPosition);
			Rectangle viewLineBounds = viewLine.TextBounds;
			TextViewScrollState newViewState = this.view.ScrollState;
			// A partly visible line that has margins still counts as visible when its text bounds
			// sit wholly inside the viewport; only the margin is clipped.
			bool needsScroll = (viewLine.Visibility != TextViewLineVisibility.FullyVisible);
			if ((viewLine.Visibility == TextViewLineVisibility.PartiallyVisible) && 
				((viewLine.TopMargin + viewLine.BottomMargin) > 0) && 
				(viewLineBounds.Y >= textAreaViewportArea.Y) && 
				(viewLineBounds.Bottom <= textAreaViewportArea.Bottom)) {
				needsScroll = false;
			}
			TextViewScrollState? updatedViewState = null;
			if (needsScroll) {
				// The anchor goes near the top when the target is at or above the current anchor
				// and near the bottom otherwise, so the view moves the shortest way;
				// useTopDocumentLine forces the line to the very top.
				TextViewVerticalAnchorPlacement verticalAnchorPlacement = (useTopDocumentLine ? TextViewVerticalAnchorPlacement.Top : ((textPosition <= newViewState.VerticalAnchorTextPosition) ? TextViewVerticalAnchorPlacement.NearTop : TextViewVerticalAnchorPlacement.NearBottom));
				updatedViewState = new TextViewScrollState(textPosition, verticalAnchorPlacement, 0, newViewState.HorizontalAmount)
					{
						CanScrollPastDocumentEnd = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved,
					};
			}

			// Horizontal
			if ((textAreaViewportArea.Width > 0) && (!this.view.SyntaxEditor.IsWordWrapEnabled)) {
				TextBounds tb = viewLine.GetCharacterBounds(textPosition);
				int horizontalAmount = newViewState.HorizontalAmount;
				if (this.view.SyntaxEditor.IsMultiLine) {
					if (tb.Left >= textAreaViewportArea.Right) {
						// When scrolling right, the view moves one pixel past the character if it
						// lies beyond the line end or the mouse is over the view. Otherwise it
						// adds 15% of the viewport as lookahead. Example: with a 400 px viewport
						// and a character 10 px past the right edge, the amount grows by 10 + 60 =
						// 70.
						horizontalAmount += (int)Math.Round(((tb.Left - textAreaViewportArea.Right) + (((tb.Right > viewLine.Bounds.Right) || this.view.IsMouseOver) ? 1 : 0.15 * textAreaViewportArea.Width)), MidpointRounding.AwayFromZero);
					}
					else if (tb.X < textAreaViewportArea.X) {
						// The same 15% margin applies when scrolling left, clamped so the amount
						// never goes below 0. The margin is left out while the mouse is over the
						// view so drag selection moves in small steps.
						double diff = (this.view.IsMouseOver ? 0d : (0.15 * textAreaViewportArea.Width));
						horizontalAmount = (int)Math.Round(Math.Max(0, (newViewState.HorizontalAmount - (textAreaViewportArea.X - tb.X)) - diff), MidpointRounding.AwayFromZero);
					}
				}
				else {
					// Single-line editors use no lookahead margin. After bringing the character
					// into view they pull the scroll back so no empty space shows past the end of
					// the line.
					bool ignoreScrollUntilFarLeft = false;

					if (tb.Left >= textAreaViewportArea.Right) {
						horizontalAmount += (int)Math.Round((double)((tb.Left - textAreaViewportArea.Right) + 1), MidpointRounding.AwayFromZero);
					}
					else if (tb.X < textAreaViewportArea.X) {
						double diff = 0;
						horizontalAmount = (int)Math.Round(Math.Max(0, (newViewState.HorizontalAmount - (textAreaViewportArea.X - tb.X)) - diff), MidpointRounding.AwayFromZero);
						ignoreScrollUntilFarLeft = true;
					}

					Size lineBoundsSize = viewLine.Size;

					// Check if too far to the right
					int lineWidth = lineBoundsSize.Width;
					// Once a left scroll has come within 15% of the start, or the line fits in the
					// viewport, the amount snaps to 0 instead of being trimmed.
					if ((lineWidth > textAreaViewportArea.Width) && !(ignoreScrollUntilFarLeft && (horizontalAmount < (0.15 * textAreaViewportArea.Width)))) {
						// Line width minus the horizontal offset on the left
						int availableWidthOnLeft = Math.Max(0, (lineWidth - horizontalAmount));
						// Text area width minus available space on left - 1 extra pixel at the end of line to allow caret to stick past if at end
						int availableWidthOnRight = Math.Max(0, (textAreaViewportArea.Width - availableWidthOnLeft - 1));
						// Example: line 500, amount 300, viewport 400. The left part is 200, the
						// right gap is 400 - 200 - 1 = 199, and the amount drops to 101, so the
						// line end sits one pixel from the right edge.
						horizontalAmount -= availableWidthOnRight;
					}
					else
						horizontalAmount = 0;
				}
				if (horizontalAmount != newViewState.HorizontalAmount) {
					// Only the horizontal part changed, so the current vertical anchor is kept and
					// just the horizontal amount is replaced.
					if (updatedViewState == null)
						updatedViewState = newViewState;
					updatedViewState = new TextViewScrollState(updatedViewState.Value.VerticalAnchorTextPosition, updatedViewState.Value.VerticalAnchorPlacement, updatedViewState.Value.VerticalAmountOffset, horizontalAmount)
						{ 
							CanScrollPastDocumentEnd = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved,
						};
				}
			}

			// Perform scrolling
			if (updatedViewState.HasValue)
				this.ScrollTo(updatedViewState.Value);
		}

		/// <summary>
		/// Processes a repeated scroll bar click and returns the multiplier to apply to the scroll amount.
		/// </summary>
		/// <param name="orientation">The orientation of the scroll bar.</param>
		/// <param name="type">The type of scroll event.</param>
		/// <returns>The multiplier to apply to the scroll amount.</returns>
		private int RepeatClickHelper_ProcessClick(Orientation orientation, ScrollEventType type) {
			// A click of a different orientation or type, or the first click after a clear, starts
			// a new helper, which resets acceleration. With no view there are no settings to read,
			// so the multiplier is 1.
			if ((this.repeatClickHelper == null) || !this.repeatClickHelper.Update(orientation, type)) {
				if (this.view != null) {
					ParentEntity syntaxEditor = this.view.SyntaxEditor;
					this.repeatClickHelper = new ScrollAccelerator(orientation, type, (int)syntaxEditor.ScrollBarAccelerationInterval.TotalMilliseconds, syntaxEditor.ScrollBarAccelerationMaximum);
				}
				else
					return 1;
			}

			return this.repeatClickHelper.Multiplier;
		}

		/// <summary>
		/// Gets the maximum value to which the horizontal scroll bar can scroll.
		/// </summary>
		/// <value>
		/// The maximum value to which the horizontal scroll bar can scroll.
		/// The default is 0.
		/// </value>
		/// <remarks>
		/// The value of this property represents the difference between the total amount of the content that is being
		/// inspected and the portion that is visible.
		/// </remarks>
		internal int HorizontalMaximum {
			get { 
				if (this.horizontalScrollBar != null)
					return this.horizontalScrollBar.Maximum; 
				return 0; 
			}
		}

		/// <summary>
		/// Processes <see cref="ScrollBar.Scrolled"/> events for a horizontal scroll bar.
		/// </summary>
		/// <param name="sender">An <see cref="Object"/> that contains a reference to the control/object raising the event.</param>
		/// <param name="e">A <see cref="ScrollEventArgs"/> that contains the event data.</param>
		private void OnHorizontalScrollBarScrolled(object sender, ScrollEventArgs e) {
			// Drops events raised when this class sets the scroll bar value itself, which would
			// otherwise scroll a second time.
			if (this.ignoreScroll)
				return;

			// Ignore if scroll event came from something other than the scroll bar
			if (e == null)
				return;

			this.ignoreScroll = true;
			try {
				this.ScrollToHorizontalScrollBarValue(e.NewValue);
			} finally {
				this.ignoreScroll = false;
			}

			// Force an update so that it responds quickly while scrolling
			if (this.view != null)
				this.view.SyntaxEditor.Update();

			// Give the focus back to the view
			if (!this.view.ContainsFocus && (e.Type != ScrollEventType.ThumbTrack))
				this.view.Focus(default(FocusState));
		}

		/// <summary>
		/// Processes <see cref="ScrollBar.Scrolled"/> events for a vertical scroll bar.
		/// </summary>
		/// <param name="sender">An <see cref="Object"/> that contains a reference to the control/object raising the event.</param>
		/// <param name="e">A <see cref="ScrollEventArgs"/> that contains the event data.</param>
		private void OnVerticalScrollBarScrolled(object sender, ScrollEventArgs e) {
			if (this.ignoreScroll)
				return;

			// Ignore if scroll event came from something other than the scroll bar
			if (e == null)
				return;

			this.ignoreScroll = true;
			try {
				// A small step is one default line height in pixels. It is at least 1 so the step
				// can never be zero.
				int maxOffset = Math.Max(1, this.view.DefaultLineHeight);

				switch (e.Type) {

					case ScrollEventType.SmallDecrement: {
						this.ScrollByOffset(0, -maxOffset * this.RepeatClickHelper_ProcessClick(Orientation.Vertical, ScrollEventType.SmallDecrement));
						break;
					}
					case ScrollEventType.LargeDecrement: {
						this.RepeatClickHelper_Clear();
						// A page step is the text area height, but never less than one line.
						this.ScrollByOffset(0, -Math.Max(maxOffset, this.view.TextAreaSize.Height));
						break;
					}
					case ScrollEventType.SmallIncrement: {
						this.ScrollByOffset(0, maxOffset * this.RepeatClickHelper_ProcessClick(Orientation.Vertical, ScrollEventType.SmallIncrement));
						break;
					}
					case ScrollEventType.LargeIncrement: {
						this.RepeatClickHelper_Clear();
						this.ScrollByOffset(0, Math.Max(maxOffset, this.view.TextAreaSize.Height));
						break;
					}
					default: {
						this.RepeatClickHelper_Clear();
						this.ScrollToVerticalScrollBarValue(e.NewValue);
						break;
					}

				}
			}
			finally { 
				this.ignoreScroll = false; 
			}

			// Force an update so that it responds quickly while scrolling
			if (this.view != null)
				this.view.SyntaxEditor.Update();

			// Give the focus back to the view
			if (!this.view.ContainsFocus && (e.Type != ScrollEventType.ThumbTrack))
				this.view.Focus(default(FocusState));
		}

		private void View_ScrollBarUpdateRequested(object sender, EventArgs e) {
			this.UpdateScrollBars();
		}

		/// <summary>
		/// Handles the <see cref="EditorView.TextAreaLayout"/> event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void View_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			this.UpdateScrollBars();
		}

		private void RepeatClickHelper_Clear() {
			this.repeatClickHelper = null;
		}

		/// <summary>
		/// Scrolls the specified amount of horizontal and vertical pixels.
		/// </summary>
		/// <param name="horizontalAmount">The amount of pixels to scroll horizontally.</param>
		/// <param name="verticalAmount">The amount of pixels to scroll vertically.</param>
		private void ScrollByOffset(int horizontalAmount, int verticalAmount) {
			if (this.view == null)
				return;

			TextViewScrollState newViewState = this.view.ScrollState;
			newViewState.CanScrollPastDocumentEnd = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved;
			newViewState.HorizontalAmount += horizontalAmount;
			newViewState.VerticalAmountOffset += verticalAmount;
			this.ScrollToCore(newViewState);
		}

		/// <summary>
		/// Scrolls the edit host to the specified state.
		/// </summary>
		/// <param name="newViewState">The new <see cref="TextViewScrollState"/> to which to scroll.</param>
		private void ScrollToCore(TextViewScrollState newViewState) {
			if (this.view == null)
				return;

			// Syncs the scroll bar ranges first, so the Maximum and Value set below refer to the
			// current layout.
			if (!this.ignoreLayout)
				this.UpdateScrollBars();

			// Check for negative values
			if (newViewState.HorizontalAmount < 0)
				newViewState.HorizontalAmount = 0;

			// Update horizontal scroll position
			if ((this.horizontalScrollBar != null) && (this.horizontalScrollBar.Value != newViewState.HorizontalAmount)) {
				// Raises Maximum first so that setting Value beyond the old range is accepted
				// rather than clamped or rejected.
				if (this.horizontalScrollBar.Maximum < newViewState.HorizontalAmount)
					this.horizontalScrollBar.Maximum = newViewState.HorizontalAmount;
				this.horizontalScrollBar.Value = newViewState.HorizontalAmount;
			}

			// Update vertical scroll position
			if (this.verticalScrollBar != null) {
				// Under word wrap the vertical bar is measured in character offsets, because
				// wrapped lines have no fixed count. Otherwise it is measured in document lines.
				if (this.view.SyntaxEditor.IsWordWrapEnabled) {
					// Base the scroll bar value on the offset of the vertical anchor
					int offset = this.view.CurrentSnapshot.PositionToOffset(newViewState.VerticalAnchorTextPosition);
					int newVerticalScrollBarValue = offset;  
					if (this.verticalScrollBar.Value != newVerticalScrollBarValue)
						this.verticalScrollBar.Value = newVerticalScrollBarValue;
				}
				else { // Split vertical scroll bar up evenly for each document line
					TextPosition position = newViewState.VerticalAnchorTextPosition;
					int line = position.Line;
					int newVerticalScrollBarValue = line;
					if (this.verticalScrollBar.Value != newVerticalScrollBarValue)
						this.verticalScrollBar.Value = newVerticalScrollBarValue;
				}
			}

			// Scroll the view
			if (this.view.ScrollState != newViewState)
				this.view.ScrollState = newViewState;

		}

		/// <summary>
		/// Scrolls to an absolute horizontal scroll position.
		/// </summary>
		/// <param name="amount">The horizontal amount to scroll.</param>
		private void ScrollToHorizontalScrollBarValue(int amount) {
			if (this.view == null)
				return;

			// Update horizontal scroll position
			TextViewScrollState newViewState = this.view.ScrollState;
			newViewState.CanScrollPastDocumentEnd = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved;
			newViewState.HorizontalAmount = amount;
			this.ScrollToCore(newViewState);
		}

		/// <summary>
		/// Scrolls to an absolute vertical scroll position.
		/// </summary>
		/// <param name="amount">The vertical amount to scroll.</param>
		private void ScrollToVerticalScrollBarValue(int amount) {
			if (this.view == null)
				return;

			// Update vertical scroll position
			TextPosition verticalAnchorTextPosition = this.ConvertVerticalScrollBarValueToTextPosition(amount);
			TextViewScrollState newViewState = this.view.ScrollState;
			newViewState.CanScrollPastDocumentEnd = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved;
			newViewState.VerticalAnchorTextPosition = verticalAnchorTextPosition;
			// An absolute bar position drops any pixel offset, so the anchor line sits exactly at
			// the top.
			newViewState.VerticalAmountOffset = 0;
			this.ScrollToCore(newViewState);
		}

		/// <summary>
		/// Updates the scroll bars based on the current state of the view.
		/// </summary>
		private void UpdateScrollBars() {
			if (this.view == null)
				return;

			// This flag is cleared at the end of this method. While it is set, ScrollToCore does
			// not call UpdateScrollBars again from inside this update.
			this.ignoreLayout = true;
			bool isWordWrap = this.view.SyntaxEditor.IsWordWrapEnabled;
			Size textAreaSize = this.view.TextAreaSize;
			ITextViewLineCollection visibleLines = this.view.VisibleViewLines;

			// Update the horizontal scroll bar's max value
			if (this.horizontalScrollBar != null) {

				if (isWordWrap) {
					// Word wrap leaves nothing to scroll horizontally. The bar is then shown only
					// when visibility is forced to Visible.
					this.horizontalScrollBar.Maximum = 0;
					this.horizontalScrollBar.SmallChange = 1;
					this.horizontalScrollBar.LargeChange = 1;
					this.IsHorizontalScrollBarVisible = this.view.SyntaxEditor.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible;
				}
				else {        
					int lineWidth = visibleLines.MaxWidth;
					// The widest line laid out so far counts too, so the bar keeps its range while narrower lines show.
					lineWidth = Math.Max(lineWidth, this.view.GetMaxLineWidth());
					// Leaves 15% of the viewport empty past the widest line, and never drops below
					// the current value so the thumb is not pushed back. Example: widest 1000,
					// viewport 400, so the maximum is 1000 - 340 = 660.
					int maximum = Math.Max(this.horizontalScrollBar.Value, Math.Max(0, lineWidth - (int)(0.85 * textAreaSize.Width)));
					this.horizontalScrollBar.Maximum = maximum;
		            
					int defaultCharacterWidth = Math.Max(1, this.view.DefaultCharacterWidth);
					int smallChange = Math.Max(1, defaultCharacterWidth);
					this.horizontalScrollBar.SmallChange = smallChange;
					this.horizontalScrollBar.LargeChange = Math.Max(3, textAreaSize.Width - (2 * defaultCharacterWidth));
					this.IsHorizontalScrollBarVisible = (this.view.SyntaxEditor.HorizontalScrollBarVisibility != ScrollBarVisibility.Auto) || (maximum > 0);
				}
        		
				this.horizontalScrollBar.Enabled = (this.horizontalScrollBar.Maximum > 0);
			}

			// Update the vertical scroll bar's max value
			if (this.verticalScrollBar != null) {
				int offset;

				// Update vertical values if word wrap is enable
				if (isWordWrap) {
					// Maximum = Offset of the start of the last line
					offset = Math.Max(0, this.view.CurrentSnapshot.Length - this.view.CurrentSnapshot.Lines[this.view.CurrentSnapshot.Lines.Count - 1].Length);
					// Rough count of visible characters, assuming about 300 square pixels per
					// character.
					int visibleCharacterEstimate = textAreaSize.Width * textAreaSize.Height / 300;
	                
					// Adjust for the estimated characters visible in window
					this.verticalScrollBar.LargeChange = Math.Max(1, Math.Min(offset, visibleCharacterEstimate));
				}
				else {
					// If scrolling past the end is allowed, only the last line is excluded;
					// otherwise a full screen is excluded so the last page stays filled.
					int linesToExclude = (this.view.SyntaxEditor.CanScrollPastDocumentEndResolved ? 1 : this.view.VisibleViewLines.FullyVisibleCount);
					int defaultLineHeight = Math.Max(1, this.view.DefaultLineHeight);
					offset = Math.Max(0, (this.view.CurrentSnapshot.Lines.Count) - linesToExclude);

					// Adjust for lines visible in window
					this.verticalScrollBar.LargeChange = Math.Max(1, textAreaSize.Height / defaultLineHeight);
				}

				this.verticalScrollBar.Maximum = offset;
				if (!this.ignoreScroll) {
					// Re-applies the current state, which the layout anchored where the pixels the view
					// scrolled by took it, or where the shrunk range ends, so view and bar stay aligned.
					this.ScrollTo(this.view.ScrollState);
				}
        		
				this.verticalScrollBar.Enabled = (this.verticalScrollBar.Maximum > 0);
				int initialHeight = ((this.view.SyntaxEditor.HorizontalScrollBarVisibility != ScrollBarVisibility.Auto) ? 0 : this.horizontalScrollBar.Bounds.Height);
				// In Auto mode the bar is hidden only when the first and last lines are both fully
				// shown, leaving room for a horizontal bar that may still appear.
				this.IsVerticalScrollBarVisible = ((this.view.SyntaxEditor.VerticalScrollBarVisibility != ScrollBarVisibility.Auto) || !(((visibleLines.Count > 0) && visibleLines[0].IsFirstLine && (visibleLines[0].Bounds.Y >= 0) && visibleLines[visibleLines.Count - 1].IsLastLine) && (visibleLines[visibleLines.Count - 1].Bounds.Bottom < (textAreaSize.Height - initialHeight))));
			}
			this.ignoreLayout = false;
		}

		/// <summary>
		/// Converts a value from the vertical scroll bar to a corresponding <see cref="TextPosition"/>.
		/// </summary>
		/// <param name="amount">The amount of the vertical scroll bar's value.</param>
		/// <returns>The corresponding <see cref="TextPosition"/>.</returns>
		private TextPosition ConvertVerticalScrollBarValueToTextPosition(int amount) {
			if (this.view != null) {
				if (this.view.SyntaxEditor.IsWordWrapEnabled) {
					ITextViewLine viewLine = this.view.GetViewLine(amount);
					// Returns the start of the wrapped view line that holds the offset, or the
					// document start if no view line exists there.
					return (viewLine != null) ? viewLine.StartPosition : TextPosition.Zero;
				} else {
					return new TextPosition(amount, 0, false);
				}
			}
			// With no view the value is taken directly as a line number.
			return new TextPosition(amount, 0, false);
		}

		/// <summary>
		/// Gets or sets the <see cref="EditorView"/> associated with the <see cref="ViewScroller"/>.
		/// </summary>
		/// <value>The <see cref="EditorView"/> associated with the <see cref="ViewScroller"/>.</value>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private EditorView View {
			get { return this.view; }
			// Moves both event subscriptions from the old view to the new one, so a replaced view
			// no longer drives this scroller.
			set {
				if (this.view != value) {
					if (this.view != null) {
						this.view.ScrollBarUpdateRequested -= new EventHandler(this.View_ScrollBarUpdateRequested);
						this.view.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.View_TextAreaLayout);
					}
					this.view = value;
					if (this.view != null) {
						this.view.ScrollBarUpdateRequested += new EventHandler(this.View_ScrollBarUpdateRequested);
						this.view.TextAreaLayout += new EventHandler<TextViewTextAreaLayoutEventArgs>(this.View_TextAreaLayout);
					}
				}
			}
		}

		#region Static Methods

		/// <summary>
		/// Initializes the horizontal scroll bar.
		/// </summary>
		public static QuaneniaSoftware.UI.WinForms.Controls.ScrollBar InitializeHorizontalScrollBar() {
			// These defaults are replaced by UpdateScrollBars once a view lays out.
			return new QuaneniaSoftware.UI.WinForms.Controls.ScrollBar() {
				Orientation = Orientation.Horizontal, 
				SmallChange = 10,
				LargeChange = 100, 
				AccessibleName = EncodedStrings.Get(32746)
			};
		}

		/// <summary>
		/// Initializes the vertical scroll bar.
		/// </summary>
		public static QuaneniaSoftware.UI.WinForms.Controls.ScrollBar InitializeVerticalScrollBar() {
			return new QuaneniaSoftware.UI.WinForms.Controls.ScrollBar() {
				Orientation = Orientation.Vertical,
				SmallChange = 1,
				LargeChange = 3,
				AccessibleName = EncodedStrings.Get(32788)
			};
		}

		#endregion

		#region IEditorViewScroller Interface Implementation

		/// <summary>
		/// Gets the horizontal <see cref="ScrollBar"/> associated with the <see cref="IEditorViewScroller"/>.
		/// </summary>
		/// <returns>The horizontal <see cref="ScrollBar"/> associated with the <see cref="IEditorViewScroller"/>.</returns>
		public QuaneniaSoftware.UI.WinForms.Controls.ScrollBar GetHorizontalScrollBar() {
			if (this.horizontalScrollBar == null) {
				this.horizontalScrollBar = InitializeHorizontalScrollBar();
				this.horizontalScrollBar.Scrolled += new ScrollEventHandler(this.OnHorizontalScrollBarScrolled);
			}
			return this.horizontalScrollBar; 
		}

		/// <summary>
		/// Gets the vertical <see cref="QuaneniaSoftware.UI.WinForms.Controls.ScrollBar"/> associated with the <see cref="IEditorViewScroller"/>.
		/// </summary>
		/// <returns>The vertical <see cref="QuaneniaSoftware.UI.WinForms.Controls.ScrollBar"/> associated with the <see cref="IEditorViewScroller"/>.</returns>
		public QuaneniaSoftware.UI.WinForms.Controls.ScrollBar GetVerticalScrollBar() {
			if (this.verticalScrollBar == null) {
				this.verticalScrollBar = InitializeVerticalScrollBar();
				this.verticalScrollBar.Scrolled += new ScrollEventHandler(this.OnVerticalScrollBarScrolled);
			}
			return this.verticalScrollBar; 
		}

		/// <summary>
		/// Gets or sets whether the horizontal scroll bar is visible.
		/// </summary>
		/// <value><see langword="true"/> if the horizontal scroll bar is visible; otherwise, <see langword="false"/>.</value>
		public bool IsHorizontalScrollBarVisible {
			// Throws if GetHorizontalScrollBar has not been called yet, because the bar is created
			// lazily.
			get { return this.horizontalScrollBar.Visible; }
			private set {
				// Visibility changes resize the text area, so the view is laid out again, and that
				// in turn raises TextAreaLayout.
				if (this.IsHorizontalScrollBarVisible != value) {
					this.horizontalScrollBar.Visible = value;
					if (this.view != null)
						this.view.LayoutView();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control can be scrolled horizontally.
		/// </summary>
		/// <value><see langword="true"/> if the control can be scrolled horizontally; otherwise, <see langword="false"/>.</value>
		public bool IsHorizontalScrollingEnabled {
			get { 
				if (this.view != null) {
					ScrollBarVisibility visibility = this.view.SyntaxEditor.HorizontalScrollBarVisibility;
					return (visibility == ScrollBarVisibility.Auto) || (visibility == ScrollBarVisibility.Visible);
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets whether the vertical scroll bar is visible.
		/// </summary>
		/// <value><see langword="true"/> if the vertical scroll bar is visible; otherwise, <see langword="false"/>.</value>
		public bool IsVerticalScrollBarVisible {
			// Throws if GetVerticalScrollBar has not been called yet.
			get { return this.verticalScrollBar.Visible; }
			private set {
				if (this.IsVerticalScrollBarVisible != value) {
					this.verticalScrollBar.Visible = value;
					if (this.view != null)
						this.view.LayoutView();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control can be scrolled vertically.
		/// </summary>
		/// <value><see langword="true"/> if the control can be scrolled vertically; otherwise, <see langword="false"/>.</value>
		public bool IsVerticalScrollingEnabled {
			get {
				if (this.view == null)
					return false;
				ScrollBarVisibility visibility = this.view.SyntaxEditor.VerticalScrollBarVisibility;
				return (visibility == ScrollBarVisibility.Auto) || (visibility == ScrollBarVisibility.Visible);
			}
		}

		/// <summary>
		/// Scrolls the specified number of horizontal and vertical pixels.
		/// </summary>
		/// <param name="horizontalAmount">The amount of pixels to scroll horizontally.</param>
		/// <param name="verticalAmount">The amount of pixels to scroll vertically.</param>
		/// <remarks>
		/// This method will respect the minimum and maximum scroll bar values.
		/// </remarks>
		public void ScrollByPixels(int horizontalAmount, int verticalAmount) {
			if (this.ignoreScroll)
				return;
			this.ignoreScroll = true;
			try {
				this.ScrollByOffset(horizontalAmount, verticalAmount);
			}
			finally { 
				this.ignoreScroll = false; 
			}
		}

		/// <summary>
		/// Scrolls the view down one line.
		/// </summary>
		public void ScrollDown() {
			this.ScrollDown(true);
		}

		/// <summary>
		/// Scrolls the view down one line.
		/// </summary>
		/// <param name="select"><see langword="true"/> if the text should be selected; otherwise, <see langword="false"/>.</param>
		public void ScrollDown(bool select) {
			if (select)
				this.view.ExecuteEditAction(EditorCommands.ScrollDown);
			else
				this.view.ExecuteEditAction(new ScrollDownAction(select));
		}

		/// <summary>
		/// Scrolls the specified amount of horizontal pixels horizontally.
		/// </summary>
		/// <param name="amount">The amount of pixels to scroll.</param>
		/// <remarks>
		/// This method will respect the minimum and maximum scroll bar values.
		/// </remarks>
		public void ScrollHorizontallyByPixels(int amount) {
			if (this.ignoreScroll)
				return;
			this.ignoreScroll = true;
			try {
				this.ScrollByOffset(amount, 0);
			}
			finally { 
				this.ignoreScroll = false; 
			}
		}

		/// <summary>
		/// Causes the view to ensure that the specified text position is visible.
		/// </summary>
		/// <param name="textPosition">The text position at which to scroll.</param>
		/// <param name="useTopDocumentLine"><see langword="true"/> if <paramref name="textPosition"/> should represent a top document-line for <see cref="ParentEntity.IsWordWrapEnabled"/> editor instance; otherwise, <see langword="false"/>.</param>
		public void ScrollIntoView(TextPosition textPosition, bool useTopDocumentLine) {
			this.ScrollLineIntoView(textPosition, useTopDocumentLine);
		}

		/// <summary>
		/// Scrolls the view left one column.
		/// </summary>
		public void ScrollLeft() {
			this.view.ExecuteEditAction(EditorCommands.ScrollLeft);
		}

		/// <summary>
		/// Scrolls to the specified text position and ensures the text position is shown at the 
		/// bottom edge of the view.
		/// </summary>
		public void ScrollLineToVisibleBottom() {
			this.view.ExecuteEditAction(EditorCommands.ScrollLineToVisibleBottom);
		}

		/// <summary>
		/// Scrolls to the specified text position and ensures the text position is shown in the 
		/// vertical center of the view.
		/// </summary>
		public void ScrollLineToVisibleMiddle() {
			this.view.ExecuteEditAction(EditorCommands.ScrollLineToVisibleMiddle);
		}

		/// <summary>
		/// Scrolls to the specified text position and ensures the text position is shown at the 
		/// top edge of the view.
		/// </summary>
		public void ScrollLineToVisibleTop() {
			this.view.ExecuteEditAction(EditorCommands.ScrollLineToVisibleTop);
		}

		/// <summary>
		/// Scrolls the view down one page of lines.
		/// </summary>
		public void ScrollPageDown() {
			this.view.ExecuteEditAction(EditorCommands.ScrollPageDown);
		}

		/// <summary>
		/// Scrolls the view up one page of lines.
		/// </summary>
		public void ScrollPageUp() {
			this.view.ExecuteEditAction(EditorCommands.ScrollPageUp);
		}

		/// <summary>
		/// Scrolls the view right one column.
		/// </summary>
		public void ScrollRight() {
			this.view.ExecuteEditAction(EditorCommands.ScrollRight);
		}

		/// <summary>
		/// Scrolls the <see cref="IEditorViewScroller"/> to the specified state.
		/// </summary>
		/// <param name="state">A <see cref="TextViewScrollState"/> value representing the scroll state.</param>
		public void ScrollTo(TextViewScrollState state) {
			if (this.ignoreScroll)
				return;
			this.ignoreScroll = true;
			try {
				this.ScrollToCore(state);
			}
			finally { 
				this.ignoreScroll = false; 
			}
		}

		/// <summary>
		/// Scrolls the view so that the caret is visible.
		/// </summary>
		public void ScrollToCaret() {
			this.ScrollLineIntoView(this.view.Selection.CaretPosition, false);
		}

		/// <summary>
		/// Scrolls to the end of the document.
		/// </summary>
		public void ScrollToDocumentEnd() {
			this.view.ExecuteEditAction(EditorCommands.ScrollToDocumentEnd);
		}

		/// <summary>
		/// Scrolls to the start of the document.
		/// </summary>
		public void ScrollToDocumentStart() {
			this.view.ExecuteEditAction(EditorCommands.ScrollToDocumentStart);
		}

		/// <summary>
		/// Scrolls the view up one line.
		/// </summary>
		public void ScrollUp() {
			this.ScrollUp(true);
		}

		/// <summary>
		/// Scrolls the view up one line.
		/// </summary>
		/// <param name="select"><see langword="true"/> if the text should be selected; otherwise, <see langword="false"/>.</param>
		public void ScrollUp(bool select) {
			if (select) {
				this.view.ExecuteEditAction(EditorCommands.ScrollUp);
				return;
			}

			this.view.ExecuteEditAction(new ScrollUpAction(select));
		}

		/// <summary>
		/// Scrolls the specified number of lines vertically, and sets the vertical anchor line appropriately.
		/// </summary>
		/// <param name="amount">The number of lines to scroll vertically.</param>
		public void ScrollVerticallyByLine(int amount) {
			ScrollSaver scrollSaver = this.BeginScrollSave();
			TextViewScrollState newViewState = scrollSaver.ScrollState;
			// Scrolling down never goes past the document end. Scrolling up or by zero follows the
			// editor setting.
			newViewState.CanScrollPastDocumentEnd = ((amount <= 0) && this.view.SyntaxEditor.CanScrollPastDocumentEndResolved);
			newViewState.VerticalAnchorTextPosition = this.view.PositionFinder.GetPositionForLineDelta(newViewState.VerticalAnchorTextPosition, amount);
			this.view.Scroller.ScrollTo(newViewState);

			// Scroll back if an earlier position became visible
			if (amount > 0)
				scrollSaver.Restore();
		}

		/// <summary>
		/// Scrolls the specified amount of vertical pixels vertically, and sets the vertical anchor line appropriately.
		/// </summary>
		/// <param name="amount">The amount of pixels to scroll vertically.</param>
		public void ScrollVerticallyByPixels(int amount) {
			if (this.ignoreScroll)
				return;
			this.ignoreScroll = true;
			try {
				this.ScrollByOffset(0, amount);
			}
			finally { 
				this.ignoreScroll = false; 
			}
		}

		/// <summary>
		/// Scrolls to a client point while the mouse is being dragged.
		/// </summary>
		/// <param name="clientPoint">The point where the mouse is currently located.</param>
		/// <param name="isDragStart">Whether the drag starts at the point.</param>
		/// <param name="isDragging">Whether the mouse is dragging.</param>
		public void ScrollToMouseDragPoint(Point clientPoint, bool isDragStart, bool isDragging) {
			if (isDragStart)
				this.mouseDragStartPoint = clientPoint;
			// Delta is measured from the previous call, not from the drag start, because the start
			// point moves on every call.
			Point delta = new Point(clientPoint.X - this.mouseDragStartPoint.X, clientPoint.Y - this.mouseDragStartPoint.Y);
			if (isDragging)
				this.view.Scroller.ScrollByPixels(-delta.X, -delta.Y);
			this.mouseDragStartPoint = clientPoint;
		}

		#endregion
	}
}
