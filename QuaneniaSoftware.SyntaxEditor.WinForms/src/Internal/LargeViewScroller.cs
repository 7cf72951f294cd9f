#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal {

	using System;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms;
	using QuaneniaSoftware.UI.WinForms.Controls;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
	using Drawing = System.Drawing;
	using Diagnostics = System.Diagnostics;
	using Forms = System.Windows.Forms;

	/// <summary>
	/// Provides support for scrolling an <see cref="EditorView"/>.
	/// </summary>
	internal class LargeViewScroller : IEditorViewScroller {

		/// <summary>
		/// Captures the scroll state of a view so that it can be restored if the view ends up above its initial position.
		/// </summary>
		private class ScrollStateRestorer {
			private EditorView View;
			private TextPosition initialVerticalAnchorTextPosition;
			private TextViewScrollState scrollState;
			
			/// <summary>
			/// Initializes a new instance of the <see cref="ScrollStateRestorer"/> class.
			/// </summary>
			/// <param name="view">The associated <see cref="EditorView"/>.</param>
			public ScrollStateRestorer(EditorView view) {
				View = view;
				InitialVerticalAnchorTextPosition = view.VisibleViewLines.FirstVisiblePosition;
				ScrollState = view.ScrollState;
			}
			
			/// <summary>
			/// Gets the first visible <see cref="TextPosition"/> at the time the instance was created.
			/// </summary>
			public TextPosition InitialVerticalAnchorTextPosition {
				get { return initialVerticalAnchorTextPosition; }
				private set { initialVerticalAnchorTextPosition = value; }
			}
			
			/// <summary>
			/// Gets the captured <see cref="TextViewScrollState"/>.
			/// </summary>
			public TextViewScrollState ScrollState {
				get { return scrollState; }
				private set { scrollState = value; }
			}
			
			/// <summary>
			/// Scrolls back to the captured <see cref="TextViewScrollState"/> if the first visible position moved above the initial one.
			/// </summary>
			public void Restore() {
				// Only an upward net movement is undone, so a downward scroll that ends level with
				// or below its starting point is kept.
				if (View.VisibleViewLines.FirstVisiblePosition < InitialVerticalAnchorTextPosition) {
					TextViewScrollState scrollState = ScrollState;
					// The captured state is a copy; it takes the current horizontal amount so that
					// restoring moves the view only vertically.
					scrollState.HorizontalAmount = View.ScrollState.HorizontalAmount;
					View.C66().ScrollTo(scrollState);
				}
			}
		}

		private zn5 scrollSpeedManager;
		private ScrollBar horzScrollBar;
		private bool hasUpdatedScrollBars;
		private bool isUpdatingScrollState;
		private EditorView EditorView;
		private ScrollBar VertScrollBar;
		private Drawing.Point dragSelectionMouseLocation;

		#region Properties

		/// <summary>
		/// Gets or sets the associated <see cref="EditorView"/>.
		/// </summary>
		/// <value>The associated <see cref="EditorView"/>.</value>
		[Diagnostics::CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private EditorView View {
			get { return EditorView; }
			set {
				// Setting the same view again is a no-op, so handlers are never added twice. The
				// old view is unsubscribed before the new one is subscribed.
				if (EditorView != value) {
					if (EditorView != null) {
						EditorView.ScrollBarUpdateRequested -= new EventHandler(EditorView_ScrollBarUpdateRequested);
						EditorView.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(EditorView_TextAreaLayout);
					}

					EditorView = value;

					if (EditorView != null) {
						EditorView.ScrollBarUpdateRequested += new EventHandler(EditorView_ScrollBarUpdateRequested);
						EditorView.TextAreaLayout += new EventHandler<TextViewTextAreaLayoutEventArgs>(EditorView_TextAreaLayout);
					}
				}
			}
		}

		/// <summary>
		/// Gets the maximum value of the horizontal scroll bar.
		/// </summary>
		/// <value>The maximum value of the horizontal scroll bar, or <c>0</c> if there is none.</value>
		internal int HorizontalScrollBarMaximum {
			get {
				if (horzScrollBar != null)
					return horzScrollBar.Maximum;
				return 0;
			}
		}

		/// <summary>
		/// Creates a new horizontal <see cref="ScrollBar"/> instance.
		/// </summary>
		/// <returns>A new <see cref="ScrollBar"/> instance.</returns>
		public static ScrollBar m79() {
			return new ScrollBar {
				Orientation = Forms::Orientation.Horizontal,
				SmallChange = 10,
				LargeChange = 100,
				AccessibleName = EncodedStrings.Get(32362),
			};
		}

		/// <summary>
		/// Creates a new vertical <see cref="ScrollBar"/> instance.
		/// </summary>
		/// <returns>A new <see cref="ScrollBar"/> instance.</returns>
		public static ScrollBar z7v() {
			return new ScrollBar {
				Orientation = Forms::Orientation.Vertical,
				SmallChange = 1,
				LargeChange = 3,
				AccessibleName = EncodedStrings.Get(32404),
			};
		}

		#endregion  // Properties

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="LargeViewScroller"/> class.
		/// </summary>
		/// <param name="view">The associated <see cref="EditorView"/>.</param>
		public LargeViewScroller(EditorView view) {
			View = view;
		}

		#endregion  // Constructor

		#region Methods

		/// <summary>
		/// Creates a new <see cref="ScrollStateRestorer"/> instance.
		/// </summary>
		/// <returns>A new <see cref="ScrollStateRestorer"/> instance.</returns>
		private ScrollStateRestorer CreateScrollStateRestorer() {
			return new ScrollStateRestorer(EditorView);
		}

		/// <summary>
		/// Ensures a position is scrolled into view.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/> to ensure is scrolled into view.</param>
		/// <param name="alignWithViewBottom">Whether to align with the bottom of the view if scrolling is required; otherwise <see langword="false"/>.</param>
		internal void ScrollIntoViewCore(TextPosition position, bool alignWithViewBottom) {
			Drawing::Rectangle viewBounds = EditorView.TransformToTextArea(EditorView.TextAreaViewportBounds);
			// A viewport with no size yet cannot be measured, so nothing is scrolled.
			if ((viewBounds.Width == 0) && (viewBounds.Height == 0))
				 return;

			ITextViewLine viewLine = EditorView.GetViewLine(position);
			Drawing::Rectangle lineBounds = viewLine.TextBounds;

			TextViewScrollState state = EditorView.ScrollState;
			// A partially visible line needs a scroll unless the check below finds that only its
			// margins are clipped.
			bool isUpdateRequired = viewLine.Visibility != TextViewLineVisibility.FullyVisible;
			if ((viewLine.Visibility == TextViewLineVisibility.PartiallyVisible) && ((viewLine.TopMargin + viewLine.BottomMargin) > 0d)) {
				// If the line's text is fully within the view and only its margins are cut off, no scrolling is needed
				if ((lineBounds.Y >= viewBounds.Y) && (lineBounds.Bottom <= viewBounds.Bottom))
					isUpdateRequired = false;
			}

			TextViewScrollState? newState = null;
			if (isUpdateRequired) {
				// Bottom placement wins when requested. Otherwise a position after the current
				// anchor becomes the Next placement and an earlier one becomes Top, with no
				// vertical offset.
				newState = new TextViewScrollState(position, ((alignWithViewBottom) ? TextViewVerticalAnchorPlacement.Bottom : (position > state.VerticalAnchorTextPosition) ? TextViewVerticalAnchorPlacement.Next : TextViewVerticalAnchorPlacement.Top), 0, state.HorizontalAmount) { CanScrollPastDocumentEnd = EditorView.SyntaxEditor.CanScrollPastDocumentEnd };
			}

			// Ensure horizontal scroll amount is set (as best we can) to view character at position
			if ((viewBounds.Width > 0) && (!EditorView.SyntaxEditor.IsWordWrapEnabled)) {
				TextBounds characterBounds = viewLine.GetCharacterBounds(position);
				int horizontalAmount = state.HorizontalAmount;
				if (EditorView.SyntaxEditor.IsMultiLine) {
					if (characterBounds.Left >= viewBounds.Right)
						horizontalAmount += (int)Math.Round(characterBounds.Left - viewBounds.Right + (((characterBounds.Right > viewLine.Bounds.Right) || (EditorView.F6N())) ? 1d : 0.15 * viewBounds.Width), MidpointRounding.AwayFromZero);
					else if (characterBounds.X < viewBounds.X)
						horizontalAmount = (int)Math.Round(Math.Max(0d, state.HorizontalAmount - (viewBounds.X - characterBounds.X) - ((EditorView.F6N()) ? 0d : 0.15 * viewBounds.Width)), MidpointRounding.AwayFromZero);
				}
				else {
					// Always scroll into view
					bool startOfLineRequiresScroll = false;
					// A single-line editor always scrolls just enough to reveal the character,
					// with a 1 pixel margin on the right and none on the left.
					if (characterBounds.Left >= viewBounds.Right)
						horizontalAmount += (int)Math.Round(characterBounds.Left - viewBounds.Right + 1d, MidpointRounding.AwayFromZero);
					else if (characterBounds.X < viewBounds.X) {
						horizontalAmount = (int)Math.Round(Math.Max(0d, state.HorizontalAmount - (viewBounds.X - characterBounds.X) - 0d), MidpointRounding.AwayFromZero);
						startOfLineRequiresScroll = true;
					}

					// Align with start of line (or something close to the start based on viewable width)
					Drawing::Size viewLineSize = viewLine.Size;
					int lineWidth = viewLineSize.Width;
					// The line is shown from its start when it fits. It is also shown from its
					// start when a leftward scroll would land within 15% of the view width of the
					// start.
					if ((lineWidth <= viewBounds.Width) || ((startOfLineRequiresScroll) && (horizontalAmount < 0.15 * viewBounds.Width))) {
						// If the line fits entirely or if the character to scroll to is essentially within start-of-line-range, show from beginning
						horizontalAmount = 0;
					}
					else {
						// If the line doesn't fit entirely, avoid showing empty space past the end of the line
						int fromRight = Math.Max(0, lineWidth - horizontalAmount);
						int shortenBy = Math.Max(0, viewBounds.Width - fromRight - 1);
						horizontalAmount -= shortenBy;
					}
				}

				// A horizontal change goes on top of any vertical change already computed, or on
				// the current state when none was needed.
				if (horizontalAmount != state.HorizontalAmount) {
					if (!newState.HasValue)
						newState = state;
					TextViewScrollState baseState = newState.Value;
					newState = new TextViewScrollState(baseState.VerticalAnchorTextPosition, baseState.VerticalAnchorPlacement, baseState.VerticalAmountOffset, horizontalAmount) { CanScrollPastDocumentEnd = EditorView.SyntaxEditor.CanScrollPastDocumentEnd };
				}
			}

			if (newState.HasValue)
				ScrollTo(newState.Value);
		}

		/// <summary>
		/// Updates the ranges and visibility of the scroll bars.
		/// </summary>
		private void UpdateScrollBars() {
			if (EditorView == null)
				return;

			// Set before any work so that ApplyScrollState does not start its own first update.
			hasUpdatedScrollBars = true;

			bool isWordWrapEnabled = EditorView.SyntaxEditor.IsWordWrapEnabled;
			Drawing::Size textAreaSize = EditorView.TextAreaSize;
			ITextViewLineCollection viewLines = EditorView.VisibleViewLines;

			if (horzScrollBar != null) {
				if (isWordWrapEnabled) {
					// With word wrap there is nothing to scroll horizontally. The bar stays only
					// when visibility is forced to Visible.
					horzScrollBar.Maximum = 0;
					horzScrollBar.SmallChange = 1;
					horzScrollBar.LargeChange = 1;
					IsHorizontalScrollBarVisible = (EditorView.SyntaxEditor.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible);
				}
				else {
					int maxWidth = viewLines.MaxWidth;
					pnq widthSource = EditorView.vpS();
					if (widthSource != null) {
						SnW widthInfo = widthSource.sYo();
						if (widthInfo != null)
							maxWidth = Math.Max(maxWidth, widthInfo.gVH());
					}
					// Stays at least the current Value, so shrinking the range never clamps the
					// bar's position. Subtracting 85% of the width lets the longest line scroll
					// until its end sits 15% of the width from the left edge. With max width 1200
					// and area 400: 1200 - 340 = 860.
					int maximum = Math.Max(horzScrollBar.Value, Math.Max(0, maxWidth - (int)(0.85 * textAreaSize.Width)));
					horzScrollBar.Maximum = maximum;
					int characterWidth = Math.Max(1, EditorView.DefaultCharacterWidth);
					horzScrollBar.SmallChange = Math.Max(1, characterWidth);
					// A page leaves two characters of overlap and is at least 3 pixels.
					horzScrollBar.LargeChange = Math.Max(3, textAreaSize.Width - 2 * characterWidth);
					IsHorizontalScrollBarVisible = (EditorView.SyntaxEditor.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible) || ((EditorView.SyntaxEditor.HorizontalScrollBarVisibility == ScrollBarVisibility.Auto) && (maximum > 0));
				}
				((Forms.Control)horzScrollBar).Enabled = (horzScrollBar.Maximum > 0);
			}

			if (VertScrollBar != null) {
				if (isWordWrapEnabled) {
					// Offset-based range
					int maximum = Math.Max(0, EditorView.CurrentSnapshot.Length);
					// A page is roughly one character per 300 square pixels, between 1 and the
					// document length. A 600x300 area gives 600.
					VertScrollBar.LargeChange = Math.Max(1, Math.Min(maximum, textAreaSize.Width * textAreaSize.Height / 300));
					VertScrollBar.Maximum = maximum;
				}
				else {
					// Line-based range
					int lineHeight = EditorView.DefaultLineHeight;
					// When no line height is known yet, the previous range is left alone.
					if (lineHeight > 0) {
						// With scrolling past the end the last line may reach the top. Otherwise
						// the range stops where the last page fills the view.
						int reservedLineCount = (EditorView.SyntaxEditor.CanScrollPastDocumentEnd) ? 1 : EditorView.VisibleViewLines.FullyVisibleCount;
						int maximum = Math.Max(0, ((System.Collections.ICollection)EditorView.CurrentSnapshot.Lines).Count - reservedLineCount);
						VertScrollBar.LargeChange = Math.Max(1, (textAreaSize.Height - lineHeight) / lineHeight);
						VertScrollBar.Maximum = maximum;
					}
				}
				((Forms.Control)VertScrollBar).Enabled = (VertScrollBar.Maximum > 0);

				// In Auto mode the horizontal bar's height is set aside, because that bar may
				// appear and cover the bottom of the text area.
				int horzScrollBarHeight = (EditorView.SyntaxEditor.HorizontalScrollBarVisibility != ScrollBarVisibility.Auto) ? 0 : ((Forms.Control)horzScrollBar).Bounds.Height;

				bool isVisible = true;
				if (EditorView.SyntaxEditor.VerticalScrollBarVisibility == ScrollBarVisibility.Auto) {
					// Hide the scroll bar only when the whole document fits in the view
					if ((viewLines.Count > 0) && (viewLines[0].IsFirstLine) && (viewLines[0].Bounds.Y >= 0) && (viewLines[viewLines.Count - 1].IsLastLine))
						isVisible = (viewLines[viewLines.Count - 1].Bounds.Bottom >= textAreaSize.Height - horzScrollBarHeight);
				}
				IsVerticalScrollBarVisible = isVisible;
			}
		}

		/// <summary>
		/// Gets the <see cref="TextPosition"/> that corresponds to a vertical scroll bar value.
		/// </summary>
		/// <param name="value">The vertical scroll bar value.</param>
		/// <returns>The corresponding <see cref="TextPosition"/>.</returns>
		private TextPosition GetVerticalAnchorPosition(int value) {
			// Without word wrap the value is a line number and maps to column 0 of that line. With
			// word wrap it is an offset and maps to the start of its view line, or to Zero when
			// none is found.
			if ((EditorView == null) || (!EditorView.SyntaxEditor.IsWordWrapEnabled))
				return new TextPosition(value, 0, false);

			ITextViewLine viewLine = EditorView.GetViewLine(value);
			if (viewLine != null)
				return viewLine.StartPosition;

			return TextPosition.Zero;
		}

		#endregion  // Methods

		#region Event Handlers

		/// <summary>
		/// Handles the EditorView.ScrollBarUpdateRequested event.
		/// </summary>
		/// <param name="o">The source of the event.</param>
		/// <param name="e">An EventArgs that contains the event data.</param>
		private void EditorView_ScrollBarUpdateRequested(object o, object e) {
			UpdateScrollBars();
		}

		/// <summary>
		/// Handles the EditorView.TextAreaLayout event.
		/// </summary>
		/// <param name="o">The source of the event.</param>
		/// <param name="e">The <see cref="TextViewTextAreaLayoutEventArgs"/> instance containing the event data.</param>
		private void EditorView_TextAreaLayout(object o, TextViewTextAreaLayoutEventArgs e) {
			UpdateScrollBars();
		}

		/// <summary>
		/// Handles the scroll event of the horizontal scroll bar.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Forms.ScrollEventArgs"/> instance containing the event data.</param>
		private void HorzScrollBar_Scroll(object sender, Forms.ScrollEventArgs e) {
			// Calls made while a scroll state is being applied are ignored, which prevents
			// reentrant updates.
			if ((isUpdatingScrollState) || (e == null))
				return;

			isUpdatingScrollState = true;
			try {
				ScrollHorizontallyTo(e.NewValue);
			}
			finally {
				isUpdatingScrollState = false;
			}

			if (EditorView != null)
				((Forms.Control)EditorView.SyntaxEditor).Update();

			// Focus returns to the view after a click, but not while the thumb is being dragged.
			if ((!EditorView.ContainsFocus) && (e.Type != Forms.ScrollEventType.ThumbTrack))
				EditorView.Focus(FocusState.Programmatic);
		}

		/// <summary>
		/// Handles the scroll event of the vertical scroll bar.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Forms.ScrollEventArgs"/> instance containing the event data.</param>
		private void VertScrollBar_Scroll(object sender, Forms.ScrollEventArgs e) {
			if ((isUpdatingScrollState) || (e == null))
				return;

			isUpdatingScrollState = true;
			try {
				int lineHeight = Math.Max(1, EditorView.DefaultLineHeight);
				switch (e.Type) {
					case Forms.ScrollEventType.LargeDecrement:
						// Page scrolls move by the text area height, at least one line, and
						// restart acceleration.
						ResetScrollSpeedManager();
						ScrollByPixelsCore(0, -Math.Max(lineHeight, EditorView.TextAreaSize.Height));
						break;
					case Forms.ScrollEventType.LargeIncrement:
						ResetScrollSpeedManager();
						ScrollByPixelsCore(0, Math.Max(lineHeight, EditorView.TextAreaSize.Height));
						break;
					case Forms.ScrollEventType.SmallDecrement:
						// Arrow scrolls move by the accelerated line count times the line height.
						ScrollByPixelsCore(0, -lineHeight * GetScrollIncrement(Forms.Orientation.Vertical, Forms.ScrollEventType.SmallDecrement));
						break;
					case Forms.ScrollEventType.SmallIncrement:
						ScrollByPixelsCore(0, lineHeight * GetScrollIncrement(Forms.Orientation.Vertical, Forms.ScrollEventType.SmallIncrement));
						break;
					default:
						// Thumb, first and last moves jump straight to the value and restart
						// acceleration.
						ResetScrollSpeedManager();
						ScrollVerticallyTo(e.NewValue);
						break;
				}
			}
			finally {
				isUpdatingScrollState = false;
			}

			if (EditorView != null)
				((Forms.Control)EditorView.SyntaxEditor).Update();

			if ((!EditorView.ContainsFocus) && (e.Type != Forms.ScrollEventType.ThumbTrack))
				EditorView.Focus(FocusState.Programmatic);
		}

		/// <summary>
		/// Resets the scroll speed manager.
		/// </summary>
		private void ResetScrollSpeedManager() {
			scrollSpeedManager = null;
		}

		/// <summary>
		/// Performs scrolling by a specified number of pixels.
		/// </summary>
		/// <param name="horzAmount">The horizontal amount to scroll in pixels.</param>
		/// <param name="vertAmount">The vertical amount to scroll in pixels.</param>
		private void ScrollByPixelsCore(int horzAmount, int vertAmount) {
			EditorView editorView = EditorView;
			if (editorView == null)
				return;

			// The state is a value copy; edits take effect only through ApplyScrollState. The
			// vertical amount is an offset from the anchor position.
			TextViewScrollState state = EditorView.ScrollState;
			state.CanScrollPastDocumentEnd = editorView.SyntaxEditor.CanScrollPastDocumentEnd;

			state.HorizontalAmount += horzAmount;
			state.VerticalAmountOffset += vertAmount;

			ApplyScrollState(state);
		}

		/// <summary>
		/// Applies a specified <see cref="TextViewScrollState"/> to the view and the scroll bars.
		/// </summary>
		/// <param name="state">The <see cref="TextViewScrollState"/> to which to scroll.</param>
		private void ApplyScrollState(TextViewScrollState state) {
			if (EditorView == null)
				return;

			// The first scroll before any layout sets the bar ranges so the values below have a
			// range to fit in.
			if (!hasUpdatedScrollBars)
				UpdateScrollBars();

			// Negative horizontal amounts are clamped to zero.
			if (state.HorizontalAmount < 0)
				state.HorizontalAmount = 0;

			// Update the horizontal scroll bar
			if ((horzScrollBar != null) && (horzScrollBar.Value != state.HorizontalAmount)) {
				// The maximum grows before Value is set so that the new value is never out of
				// range.
				if (horzScrollBar.Maximum < state.HorizontalAmount)
					horzScrollBar.Maximum = state.HorizontalAmount;
				horzScrollBar.Value = state.HorizontalAmount;
			}

			// Update the vertical scroll bar
			if (VertScrollBar != null) {
				// The bar value is a line number or an offset, matching the range chosen in
				// UpdateScrollBars.
				if (!EditorView.SyntaxEditor.IsWordWrapEnabled) {
					int line = state.VerticalAnchorTextPosition.Line;
					if (VertScrollBar.Value != line)
						VertScrollBar.Value = line;
				}
				else {
					int offset = EditorView.CurrentSnapshot.PositionToOffset(state.VerticalAnchorTextPosition);
					if (VertScrollBar.Value != offset)
						VertScrollBar.Value = offset;
				}
			}

			// Update the view state
			if (EditorView.ScrollState != state)
				EditorView.ScrollState = state;

			// Only an active view notifies the editor's active item.
			if (!EditorView.IsActive)
				return;

			jbe activeItem = EditorView.SyntaxEditor.E8I();
			if (activeItem != null)
				activeItem.nwj();
		}

		/// <summary>
		/// Scrolls horizontally to a specified amount.
		/// </summary>
		/// <param name="horizontalAmount">The horizontal amount in pixels.</param>
		private void ScrollHorizontallyTo(int horizontalAmount) {
			if (EditorView == null)
				return;

			TextViewScrollState state = EditorView.ScrollState;
			state.CanScrollPastDocumentEnd = EditorView.SyntaxEditor.CanScrollPastDocumentEnd;

			state.HorizontalAmount = horizontalAmount;

			ApplyScrollState(state);
		}

		/// <summary>
		/// Scrolls vertically to a specified vertical scroll bar value.
		/// </summary>
		/// <param name="value">The vertical scroll bar value.</param>
		private void ScrollVerticallyTo(int value) {
			if (EditorView == null)
				return;

			TextPosition position = GetVerticalAnchorPosition(value);
			TextViewScrollState state = EditorView.ScrollState;
			state.CanScrollPastDocumentEnd = EditorView.SyntaxEditor.CanScrollPastDocumentEnd;

			state.VerticalAnchorTextPosition = position;
			state.VerticalAmountOffset = 0;

			ApplyScrollState(state);
		}

		/// <summary>
		/// Gets the movement increment for a scroll event of a specified orientation.
		/// </summary>
		/// <param name="orientation">The <see cref="Forms.Orientation"/> of the scroll event.</param>
		/// <param name="scrollEventType">The type of scroll event.</param>
		/// <returns>The movement increment.</returns>
		private int GetScrollIncrement(Forms.Orientation orientation, Forms.ScrollEventType scrollEventType) {
			// The current accelerator is reused while it accepts this orientation and event type.
			// Otherwise a new one starts, configured from the editor's acceleration interval and
			// maximum.
			if ((scrollSpeedManager != null) && (scrollSpeedManager.OlA(orientation, scrollEventType)))
				return scrollSpeedManager.vlz();

			// With no view there is no acceleration setting, so one line is used.
			if (EditorView == null)
				return 1;

			SyntaxEditor syntaxEditor = EditorView.SyntaxEditor;
			scrollSpeedManager = new zn5(orientation, scrollEventType, (int)syntaxEditor.ScrollBarAccelerationInterval.TotalMilliseconds, syntaxEditor.ScrollBarAccelerationMaximum);
			return scrollSpeedManager.vlz();
		}

		#endregion  // Event Handlers
		#region IEditorViewScroller Members

		/// <summary>
		/// Gets the horizontal <see cref="ScrollBar"/> associated with the view, creating it if necessary.
		/// </summary>
		/// <returns>The horizontal <see cref="ScrollBar"/> associated with the view.</returns>
		public ScrollBar h7c() {
			// Created lazily and subscribed once; the same bar is returned afterwards.
			if (horzScrollBar == null) {
				horzScrollBar = m79();
				horzScrollBar.Scrolled += new Forms.ScrollEventHandler(HorzScrollBar_Scroll);
			}
			return horzScrollBar;
		}

		/// <summary>
		/// Gets the vertical <see cref="ScrollBar"/> associated with the view, creating it if necessary.
		/// </summary>
		/// <returns>The vertical <see cref="ScrollBar"/> associated with the view.</returns>
		public ScrollBar w7A() {
			if (VertScrollBar == null) {
				VertScrollBar = z7v();
				VertScrollBar.Scrolled += new Forms.ScrollEventHandler(VertScrollBar_Scroll);
			}
			return VertScrollBar;
		}

		/// <summary>
		/// Gets or sets whether the horizontal scroll bar is visible.
		/// </summary>
		/// <value><see langword="true"/> if the horizontal scroll bar is visible; otherwise, <see langword="false"/>.</value>
		public bool IsHorizontalScrollBarVisible {
			get { return ((Forms.Control)horzScrollBar).Visible; }
			private set {
				// A change in visibility calls bOY() on the view, since the text area size depends
				// on the bars.
				if (IsHorizontalScrollBarVisible != value) {
					((Forms.Control)horzScrollBar).Visible = value;

					if (EditorView != null)
						EditorView.bOY();
				}
			}
		}

		/// <summary>
		/// Gets whether horizontal scrolling is currently enabled.
		/// </summary>
		/// <value><see langword="true"/> if horizontal scrolling is currently enabled; otherwise, <see langword="false"/>.</value>
		public bool IsHorizontalScrollingEnabled {
			get {
				if (EditorView != null) {
					switch (EditorView.SyntaxEditor.HorizontalScrollBarVisibility) {
						case ScrollBarVisibility.Auto:
						case ScrollBarVisibility.Visible:
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets whether the vertical scroll bar is visible.
		/// </summary>
		/// <value><see langword="true"/> if the vertical scroll bar is visible; otherwise, <see langword="false"/>.</value>
		public bool IsVerticalScrollBarVisible {
			get { return ((Forms.Control)VertScrollBar).Visible; }
			private set {
				if (IsVerticalScrollBarVisible != value) {
					((Forms.Control)VertScrollBar).Visible = value;

					if (EditorView != null)
						EditorView.bOY();
				}
			}
		}

		/// <summary>
		/// Gets whether vertical scrolling is currently enabled.
		/// </summary>
		/// <value><see langword="true"/> if vertical scrolling is currently enabled; otherwise, <see langword="false"/>.</value>
		public bool IsVerticalScrollingEnabled {
			get {
				if (EditorView != null) {
					switch (EditorView.SyntaxEditor.VerticalScrollBarVisibility) {
						case ScrollBarVisibility.Auto:
						case ScrollBarVisibility.Visible:
							return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Scrolls based on a given number of pixels.
		/// </summary>
		/// <param name="x">The horizontal scroll amount in pixels.</param>
		/// <param name="y">The vertical scroll amount in pixels.</param>
		public void ScrollByPixels(int x, int y) {
			if (isUpdatingScrollState)
				return;

			isUpdatingScrollState = true;
			try {
				ScrollByPixelsCore(x, y);
			}
			finally {
				isUpdatingScrollState = false;
			}
		}
		
		/// <summary>
		/// Scrolls the view down.
		/// </summary>
		public void ScrollDown() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollDown);
		}

		/// <summary>
		/// Scrolls based on a given number of pixels horizontally.
		/// </summary>
		/// <param name="x">The horizontal scroll amount in pixels.</param>
		public void ScrollHorizontallyByPixels(int x) {
			if (isUpdatingScrollState)
				return;

			isUpdatingScrollState = true;
			try {
				ScrollByPixelsCore(x, 0);
			}
			finally {
				isUpdatingScrollState = false;
			}
		}
		
		/// <summary>
		/// Ensures a specified <see cref="TextPosition"/> is scrolled into view.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/> to ensure is scrolled into view.</param>
		/// <param name="alignWithViewBottom">Whether to align with the bottom of the view if scrolling is required; otherwise <see langword="false"/>.</param>
		public void ScrollIntoView(TextPosition position, bool alignWithViewBottom) {
			ScrollIntoViewCore(position, alignWithViewBottom);
		}
		
		/// <summary>
		/// Scrolls the view left.
		/// </summary>
		public void ScrollLeft() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollLeft);
		}

		/// <summary>
		/// Scrolls the view so that the line of the caret is scrolled into view at the bottom of the display.
		/// </summary>
		public void ScrollLineToVisibleBottom() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollLineToVisibleBottom);
		}

		/// <summary>
		/// Scrolls the view so that the line of the caret scrolled into view in the middle of the display.
		/// </summary>
		public void ScrollLineToVisibleMiddle() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollLineToVisibleMiddle);
		}

		/// <summary>
		/// Scrolls the view up so that the line of the caret scrolled into view at the top of the display.
		/// </summary>
		public void ScrollLineToVisibleTop() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollLineToVisibleTop);
		}

		/// <summary>
		/// Scrolls down a page.
		/// </summary>
		public void ScrollPageDown() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollPageDown);
		}

		/// <summary>
		/// Scrolls up a page.
		/// </summary>
		public void ScrollPageUp() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollPageUp);
		}

		/// <summary>
		/// Scrolls the view right.
		/// </summary>
		public void ScrollRight() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollRight);
		}

		/// <summary>
		/// Scrolls to the specified <see cref="TextViewScrollState"/>.
		/// </summary>
		/// <param name="state">The <see cref="TextViewScrollState"/> to which to scroll.</param>
		public void ScrollTo(TextViewScrollState state) {
			if (isUpdatingScrollState)
				return;

			isUpdatingScrollState = true;
			try {
				ApplyScrollState(state);
			}
			finally {
				isUpdatingScrollState = false;
			}
		}
		
		/// <summary>
		/// Ensures the view is scrolled to the caret.
		/// </summary>
		public void ScrollToCaret() {
			// The caret is brought into view without bottom alignment.
			ScrollIntoViewCore(EditorView.Selection.CaretPosition, false);
		}
		
		/// <summary>
		/// Scrolls to the end of the document.
		/// </summary>
		public void ScrollToDocumentEnd() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollToDocumentEnd);
		}

		/// <summary>
		/// Scrolls to the start of the document.
		/// </summary>
		public void ScrollToDocumentStart() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollToDocumentStart);
		}

		/// <summary>
		/// Scrolls the view up.
		/// </summary>
		public void ScrollUp() {
			EditorView.ExecuteEditAction(EditorCommands.ScrollUp);
		}

		/// <summary>
		/// Scrolls the view vertically a specific number of lines.
		/// </summary>
		/// <param name="lineCount">The line count by which to scroll.</param>
		public void ScrollVerticallyByLine(int lineCount) {
			ScrollStateRestorer restorer = CreateScrollStateRestorer();

			TextViewScrollState state = restorer.ScrollState;
			// Scrolling down may not run past the document end, so the view stops at the last full
			// page. Scrolling up or by zero keeps the editor's own setting.
			state.CanScrollPastDocumentEnd = (lineCount <= 0) && (EditorView.SyntaxEditor.CanScrollPastDocumentEnd);
			state.VerticalAnchorTextPosition = EditorView.PositionFinder.GetPositionForLineDelta(state.VerticalAnchorTextPosition, lineCount, null, false);
			EditorView.C66().ScrollTo(state);

			// Clamping at the document end can leave the view above where it started. Only a
			// downward scroll is restored, so scrolling down never moves the view up.
			if (lineCount > 0)
				restorer.Restore();
		}

		/// <summary>
		/// Scrolls based on a given number of pixels vertically.
		/// </summary>
		/// <param name="y">The vertical scroll amount in pixels.</param>
		public void ScrollVerticallyByPixels(int y) {
			if (isUpdatingScrollState)
				return;

			isUpdatingScrollState = true;
			try {
				ScrollByPixelsCore(0, y);
			}
			finally {
				isUpdatingScrollState = false;
			}
		}

		/// <summary>
		/// Handles a mouse selection move.
		/// </summary>
		/// <param name="location">The <see cref="Drawing::Point"/> location where the mouse is currently located.</param>
		/// <param name="direction">The drag state of the selection.</param>
		public void Q7z(Drawing::Point location, rb.Inz direction) {
			// When Kmy() is true the stored point is reset, so the first move gives a zero
			// difference.
			if (direction.Kmy())
				dragSelectionMouseLocation = location;

			Drawing::Point diff = new Drawing::Point(location.X - dragSelectionMouseLocation.X, location.Y - dragSelectionMouseLocation.Y);
			if (direction.DmT()) {
				// The view scrolls opposite to the mouse's movement, by the same number of pixels.
				// The location is stored on every call, so each difference is measured from the
				// previous call.
				EditorView.C66().ScrollByPixels(-diff.X, -diff.Y);
			}
			dragSelectionMouseLocation = location;
		}
		#endregion  // IEditorViewScroller Members
	}
}
