#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using ScrollBar = QuaneniaSoftware.UI.WinForms.Controls.ScrollBar;
using WinFormsPoint = System.Drawing.Point;

#nullable enable
/// <summary>
/// Owns the two scroll bars and keeps them, the view's ScrollState and the visible text in step.
/// The isSynchronizingViewElements flag guards against re-entry: while it is set, the scroll bar
/// handlers and the public scroll entry points return at once, so a change made here cannot loop
/// back through a Scrolled event.
/// </summary>
internal class ViewportController : IEditorViewScroller
{
	// Fields
	private IAW? accelerationController;
	private ScrollBar? horzScrollBar;
	private bool hasUpdatedScrollBars;
	private bool isSynchronizingViewElements;
	private EditorView view;
	private ScrollBar? vertScrollBar;
	private WinFormsPoint mousePoint;


	/// <summary>
	/// Initializes a new instance of the <see cref="ViewportController"/> class.
	/// </summary>
	/// <param name="view">The <see cref="EditorView"/> being controlled.</param>
	public ViewportController(EditorView view)
	{
		this.View = view;
	}

	private ScrollPositioner GetScrollPositioner()
	{
		return new ScrollPositioner(this.view);
	}

	/// <summary>
	/// Scrolls the <see cref="EditorView"/> to a <see cref="TextPosition"/>.
	/// </summary>
	/// <param name="position">The <see cref="TextPosition"/> to scroll to.</param>
	/// <param name="atVisibleTops">
	///	<c>true</c> to position the <see cref="TextPosition"/> at the visible top when scrolling vertically; otherwise, <c>false</c> to position the <see cref="TextPosition"/> at the visible bottom. Defaults to <c>false</c>.
	/// </param>
	internal void ScrollIntoViewCore(TextPosition position, bool atVisibleTops)
	{
		Rectangle textAreaBounds = this.view.TransformToTextArea(this.view.TextAreaViewportBounds);
		// A zero-size viewport has no layout to measure against, so nothing is scrolled.
		if ((textAreaBounds.Width == 0) && (textAreaBounds.Height == 0))
			return;
		var line = this.view.GetViewLine(position);
		var lineBounds = line.TextBounds;
		var oldScrollState = this.view.ScrollState;

		// Any line that is not fully visible causes a vertical scroll, unless the exception below
		// applies.
		bool mustScrollVertically = line.Visibility != TextViewLineVisibility.FullyVisible;
		if (line.Visibility == TextViewLineVisibility.PartiallyVisible)
		{
			// If the line has margins, only its text bounds need to be within the viewport of the view
			if ((line.TopMargin + line.BottomMargin > 0) && (lineBounds.Y >= textAreaBounds.Y) && (lineBounds.Bottom <= textAreaBounds.Bottom))
				mustScrollVertically = false;
		}

		// Check for vertical scrolling
		TextViewScrollState? scrollState = null;
		// With atVisibleTops set, the position goes to the top. Otherwise it goes to the top edge
		// when it lies at or above the current anchor, and to the bottom edge when it lies below,
		// so the view moves the least.
		if (mustScrollVertically)
		{
			// Determine vertical scroll placement
			TextViewVerticalAnchorPlacement vpos = (atVisibleTops ? TextViewVerticalAnchorPlacement.Top : (position <= oldScrollState.VerticalAnchorTextPosition ? TextViewVerticalAnchorPlacement.TopEdge : TextViewVerticalAnchorPlacement.BottomEdge));

			// Set the scroll state
			scrollState = new TextViewScrollState(
				position,
				vpos,
				0,
				oldScrollState.HorizontalAmount
			)
			{ CanScrollPastDocumentEnd = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved };
		}

		// Check for horizontal scrolling
		if (textAreaBounds.Width > 0 && !this.view.SyntaxEditor.IsWordWrapEnabled)
		{
			var oldCharBounds = line.GetCharacterBounds(position);
			int x = oldScrollState.HorizontalAmount;
			if (this.view.SyntaxEditor.IsMultiLine)
			{
				// Check for caret position beyond line right and scroll enough to force it into view
				if (oldCharBounds.Left >= textAreaBounds.Right)
				{
					// Just enough to show the last character, provided it hasn't gone beyond the view.
					double adjustment = (oldCharBounds.Right > line.Bounds.Right) || this.view.ACf() ? 1 : 0.15 * textAreaBounds.Width;

					// Moves right by the overshoot plus a margin. Example: char left 520, area
					// right 500, not past the line end and ACf false, so the margin is 0.15*500 =
					// 75 and x grows by 95. If the char lies past the line end or ACf is true, the
					// margin is 1 px.
					x += (int)Math.Round(oldCharBounds.Left - textAreaBounds.Right + adjustment, MidpointRounding.AwayFromZero);
				}

				// Check for caret position beyond left edge of view and scroll enough to show it with a margin
				else if (oldCharBounds.X < textAreaBounds.X)
				{
					double adjustment = this.view.ACf() ? 0 : 0.15 * textAreaBounds.Width;

					// Moves left by the distance the char sits before the area, plus the margin,
					// and never below 0. Example: amount 300, area X 0, char X -40, margin 75
					// gives 185.
					x = (int)Math.Round(Math.Max(0, oldScrollState.HorizontalAmount - (textAreaBounds.X - oldCharBounds.X) - adjustment), MidpointRounding.AwayFromZero);
				}
			}
			else
			{
				// Check for caret position beyond line right and scroll enough to force it into view
				bool hadScrollingToLeft = false;
				if (oldCharBounds.Left >= textAreaBounds.Right)
				{
					// Just enough to show the last character.
					double adjustment = 1;

					x += (int)Math.Round(oldCharBounds.Left - textAreaBounds.Right + adjustment, MidpointRounding.AwayFromZero);
				}

				// Check for caret position beyond left edge of view and scroll it into view
				else if (oldCharBounds.X < textAreaBounds.X)
				{
					double adjustment = 0;

					x = (int)Math.Round(Math.Max(0, oldScrollState.HorizontalAmount - (textAreaBounds.X - oldCharBounds.X) - adjustment), MidpointRounding.AwayFromZero);
					hadScrollingToLeft = true;
				}

				// Check to see if we scrolled too far right and can't fit all the text from the left
				var width = line.Size.Width;
				// Snaps to the left when the whole line fits, or when a leftward scroll lands
				// within 15% of the width from the start. Example: with a 500 px area, any x below
				// 75 becomes 0.
				if ((width <= textAreaBounds.Width) || (hadScrollingToLeft && (x < 0.15 * textAreaBounds.Width)))
				{
					// Reset to leftmost
					x = 0;
				}
				else
				{
					// Check to see if we can fit the end of the line in the viewing area
					int remainingWidth = Math.Max(0, width - x);
					// Pulls the offset back so the end of the line meets the right edge instead of
					// leaving blank space after it. Example: area 500, line 1200, x 900 gives
					// remaining 300, extra 199, x 701. The trailing "- 1" keeps the last pixel
					// column free.
					int extraWidth = Math.Max(0, textAreaBounds.Width - remainingWidth - 1);
					x -= extraWidth;
				}
			}

			// Update the scroll state if necessary
			if (x != oldScrollState.HorizontalAmount)
			{
				// When no vertical scroll was planned, the old vertical anchor is kept and only
				// the horizontal amount changes.
				if (scrollState == null)
					scrollState = oldScrollState;

				scrollState = new TextViewScrollState(scrollState.Value.VerticalAnchorTextPosition, scrollState.Value.VerticalAnchorPlacement, scrollState.Value.VerticalAmountOffset, x)
				{ CanScrollPastDocumentEnd = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved };
			}
		}

		// Perform scrolling
		if (scrollState != null)
			this.ScrollTo(scrollState.Value);
	}


	/// <summary>
	/// Returns the acceleration multiplier for a normal or accelerated scroll of the <see cref="View"/>.
	/// </summary>
	/// <param name="orientation">The orientation.</param>
	/// <param name="scrollType">The type of scroll event.</param>
	/// <returns>The multiplier to apply to the scroll amount.</returns>
	private int GetAcceleratedScrollAmount(Orientation orientation, ScrollEventType scrollType)
	{
		// The existing acceleration object is reused while qNZ accepts the same orientation and
		// event type; anything else starts a new one. Without a view the multiplier is 1.
		if ((accelerationController != null) && accelerationController.qNZ(orientation, scrollType))
			return accelerationController.ENC();

		if (this.view != null)
		{
			var syntaxEditor = view.SyntaxEditor;

			accelerationController = new IAW(orientation, scrollType, (int)syntaxEditor.ScrollBarAccelerationInterval.TotalMilliseconds, syntaxEditor.ScrollBarAccelerationMaximum);
			return accelerationController.ENC();
		}
		return 1;
	}

	/// <summary>
	/// Gets the maximum of the horizontal scroll bar, or zero if there is none.
	/// </summary>
	internal int HorizontalScrollBarMaximum
	{
		get
		{
			if (this.horzScrollBar == null)
				return 0;
			return this.horzScrollBar.Maximum;
		}
	}


	#region Events

	/// <summary>
	/// Handles the <c>Scrolled</c> event for the horizontal scroll bar.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="ScrollEventArgs"/> instance containing the event data.</param>
	private void OnHorizontalScrollBarScrolled(object? sender, ScrollEventArgs e)
	{
		if (isSynchronizingViewElements)
			return;
		if (e == null)
			return;

		this.isSynchronizingViewElements = true;

		try
		{
			this.ScrollToHorizontalAmount(e.NewValue);
		}
		finally
		{
			this.isSynchronizingViewElements = false;
		}

		// Repaints the editor right away so the new position is drawn during continuous scrolling.
		if (this.view != null)
			((Control)this.view.SyntaxEditor).Update();

		// Focus is pulled to the view only when a scroll is not a thumb drag.
		if ((!this.view.ContainsFocus) && (e.Type != ScrollEventType.ThumbTrack))
			this.view.Focus(FocusState.Programmatic);
	}


	/// <summary>
	/// Handles the <c>Scrolled</c> event for the vertical scroll bar.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="ScrollEventArgs"/> instance containing the event data.</param>
	private void OnVerticalScrollBarScrolled(object? sender, ScrollEventArgs e)
	{
		if (isSynchronizingViewElements)
			return;
		if (e == null)
			return;

		this.isSynchronizingViewElements = true;

		try
		{
			// Clamped to 1 so a zero line height does not turn line scrolling into a no-op.
			var defaultLineHeight = Math.Max(1, this.view.DefaultLineHeight);
			switch (e.Type)
			{
				case ScrollEventType.SmallDecrement:
					// Only line steps are accelerated. Page steps and thumb or position events
					// call ResetAcceleration so the next line step starts again from the base
					// rate.
					this.ScrollByPixelsCore(0, -defaultLineHeight * GetAcceleratedScrollAmount(Orientation.Vertical, ScrollEventType.SmallDecrement));
					break;

				case ScrollEventType.LargeDecrement:
					this.ResetAcceleration();
					// A page is the text area height, but at least one line, so a zero-height area
					// still moves.
					this.ScrollByPixelsCore(0, -Math.Max(defaultLineHeight, this.view.TextAreaSize.Height));
					break;

				case ScrollEventType.LargeIncrement:
					this.ResetAcceleration();
					this.ScrollByPixelsCore(0, Math.Max(defaultLineHeight, this.view.TextAreaSize.Height));
					break;

				case ScrollEventType.SmallIncrement:
					this.ScrollByPixelsCore(0, defaultLineHeight * GetAcceleratedScrollAmount(Orientation.Vertical, ScrollEventType.SmallIncrement));
					break;

				default:
					this.ResetAcceleration();
					this.ScrollToVerticalAmount(e.NewValue);
					break;
			}
		}
		finally
		{
			this.isSynchronizingViewElements = false;
		}

		if (this.view != null)
			((Control)this.view.SyntaxEditor).Update();

		if ((!this.view.ContainsFocus) && (e.Type != ScrollEventType.ThumbTrack))
			this.view.Focus(FocusState.Programmatic);
	}

	/// <summary>
	/// Handles the <see cref="EditorView.ScrollBarUpdateRequested" /> event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
	private void OnViewScrollBarUpdateRequested(object? sender, EventArgs e)
	{
		this.UpdateScrollBars();
	}

	/// <summary>
	/// Handles the <see cref="EditorView.TextAreaLayout" /> event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A <see cref="TextViewTextAreaLayoutEventArgs" /> that contains the event data.</param>
	private void OnViewTextAreaLayout(object? sender, TextViewTextAreaLayoutEventArgs e)
	{
		UpdateScrollBars();
	}
	#endregion


	private void ResetAcceleration()
	{
		this.accelerationController = null;
	}

	/// <summary>
	/// Scrolls the editor the specified number of pixels.
	/// </summary>
	/// <param name="xValue"></param>
	/// <param name="yValue"></param>
	private void ScrollByPixelsCore(int xValue, int yValue)
	{
		if (this.view == null)
			return;

		var state = this.view.ScrollState;
		state.CanScrollPastDocumentEnd = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved;
		state.HorizontalAmount += xValue;
		state.VerticalAmountOffset += yValue;
		this.SetScrollState(state);
	}

	#region SetScrollState

	/// <summary>
	/// Sets the <see cref="EditorView.ScrollState" />.
	/// </summary>
	/// <param name="state">The new <see cref="TextViewScrollState" />.</param>
	private void SetScrollState(TextViewScrollState state)
	{
		if (this.view == null)
			return;

		// The bar ranges are built lazily on first use, so the Value assignments below have valid
		// Maximum values.
		if (!this.hasUpdatedScrollBars)
			UpdateScrollBars();

		// Horizontal amounts are never negative. Pixel scrolling left past 0 stops at 0.
		if (state.HorizontalAmount < 0)
			state.HorizontalAmount = 0;

		// Update the horizontal scroll
		if ((horzScrollBar != null) && (horzScrollBar.Value != state.HorizontalAmount))
		{
			// The Maximum is raised first so that assigning Value never falls outside the bar's
			// range.
			if (horzScrollBar.Maximum < state.HorizontalAmount)
				horzScrollBar.Maximum = state.HorizontalAmount;
			horzScrollBar.Value = state.HorizontalAmount;
		}

		// Update the vertical scroll
		if (this.vertScrollBar != null)
		{
			var snapshot = this.view.DCK();
			// In word wrap mode the vertical bar value is an offset, otherwise a line number. When
			// DCK yields a snapshot, TD0 or SDL map the value to the bar's units.
			if (this.view.SyntaxEditor.IsWordWrapEnabled)
			{
				int offset = this.view.CurrentSnapshot.PositionToOffset(state.VerticalAnchorTextPosition);
				int currentPosition = snapshot != null ? snapshot.TD0(offset) : offset;
				if (this.vertScrollBar.Value != currentPosition)
					this.vertScrollBar.Value = currentPosition;
			}
			else
			{
				int line = state.VerticalAnchorTextPosition.Line;
				int currentLine = snapshot != null ? snapshot.SDL(line) : line;
				if (this.vertScrollBar.Value != currentLine)
					this.vertScrollBar.Value = currentLine;
			}
		}

		// Assigning only when the state differs avoids a needless relayout of the view.
		if (this.view.ScrollState != state)
			this.view.ScrollState = state;

		// f3V is reached only for the active view.
		if (this.view.IsActive)
			this.view.SyntaxEditor.f3V()?.B9X();
	}

	/// <summary>
	/// Sets the horizontal scrolling amount.
	/// </summary>
	/// <param name="scrollAmount">The horizontal amount to scroll.</param>
	private void ScrollToHorizontalAmount(int scrollAmount)
	{
		if (this.view == null)
			return;

		var state = this.view.ScrollState;
		state.CanScrollPastDocumentEnd = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved;
		state.HorizontalAmount = scrollAmount;
		this.SetScrollState(state);
	}

	/// <summary>
	/// Sets the vertical scrolling line.
	/// </summary>
	/// <param name="scrollAmount">The vertical line amount to scroll.</param>
	private void ScrollToVerticalAmount(int scrollAmount)
	{
		if (this.view == null)
			return;

		var position = GetPositionAtVerticalScrollAmount(scrollAmount);
		var state = this.view.ScrollState;
		state.CanScrollPastDocumentEnd = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved;
		state.VerticalAnchorTextPosition = position;
		state.VerticalAmountOffset = 0;
		this.SetScrollState(state);
	}

	/// <summary>
	/// Updates the scroll bars.
	/// </summary>
	private void UpdateScrollBars()
	{
		if (this.view == null)
			return;

		this.hasUpdatedScrollBars = true;
		var isWordWrapEnabled = view.SyntaxEditor.IsWordWrapEnabled;
		var textAreaSize = view.TextAreaSize;
		var visibleLines = view.VisibleViewLines;

		// Update the horizontal scroll bar
		var horzScrollBar = this.horzScrollBar;
		if (horzScrollBar != null)
		{
			if (isWordWrapEnabled)
			{
				// Word wrap leaves nothing to scroll sideways. The bar shows only when its
				// visibility is set to Visible.
				horzScrollBar.Maximum = 0;
				horzScrollBar.SmallChange = 1;
				horzScrollBar.LargeChange = 1;

				IsHorizontalScrollBarVisible = (this.view.SyntaxEditor.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible);
			}
			else
			{
				var maxWidth = visibleLines.MaxWidth;
				var graphics = view.QS6();
				if (graphics != null)
				{
					var textLayout = graphics.BjV();
					if (textLayout != null)
						maxWidth = Math.Max(maxWidth, textLayout.cTY());
				}

				// Set the maximum
				var maximum = Math.Max(horzScrollBar.Value, Math.Max(0, maxWidth - (int)(0.85 * textAreaSize.Width)));
				// The maximum leaves the last 15% of the area width as slack. Example: widest line
				// 1000, width 400, 1000-340 = 660. It is never set below the current Value, so the
				// thumb is not clamped back by a resize.
				horzScrollBar.Maximum = maximum;
				var charWidth = Math.Max(1, view.DefaultCharacterWidth);
				// Each small step moves one default character width, and at least 1 px.
				horzScrollBar.SmallChange = Math.Max(1, charWidth);
				// A page keeps two characters of overlap and is never less than 3.
				horzScrollBar.LargeChange = Math.Max(3, textAreaSize.Width - (2 * charWidth));

				IsHorizontalScrollBarVisible = (this.view.SyntaxEditor.HorizontalScrollBarVisibility != ScrollBarVisibility.Auto) ||
					(maximum > 0);
			}

			// Enable/Disable
			((Control)horzScrollBar).Enabled = (horzScrollBar.Maximum > 0);
		}

		// Update the vertical scroll bar
		var vertScrollBar = this.vertScrollBar;
		if (vertScrollBar != null)
		{
			var oldValue = vertScrollBar.Value;
			var snapshot = view.DCK();
			int maximum;

			if (isWordWrapEnabled)
			{
				int pageLimit;

				// Short-circuit if all lines are visible (such as after editing a single-line document)
				if (view.VisibleViewLines.SnapshotRange == view.CurrentSnapshot.SnapshotRange)
				{
					maximum = 0;
					pageLimit = 1;
				}
				else
				{
					// Calculate the maximum
					maximum = snapshot == null ? view.CurrentSnapshot.Length : snapshot.YDf();
					var lastLineLength = snapshot == null ? view.CurrentSnapshot.Lines[view.CurrentSnapshot.Lines.Count - 1].Length : snapshot.CDB();
					// In word wrap mode the bar counts character offsets. The page limit is the
					// length before the last line, or the last line's own length when that is the
					// whole maximum, so a page step stays within the text.
					pageLimit = (maximum > lastLineLength) ? (maximum - lastLineLength) : lastLineLength;
				}

				// Set the page increment (this makes the paging amount relative to the text area's size)
				var pageOffset = textAreaSize.Width * textAreaSize.Height / 300;
				// The page is scaled to the area's surface. Example: 600x400 gives 240000/300 =
				// 800 offsets, capped by pageLimit and never less than 1.
				vertScrollBar.LargeChange = Math.Max(1, Math.Min(pageLimit, pageOffset));
			}
			else
			{
				// Calculate the maximum
				var linesPerPage = this.view.SyntaxEditor.CanScrollPastDocumentEndResolved ? 1 : this.view.VisibleViewLines.FullyVisibleCount;
				var lineHeight = Math.Max(1, view.DefaultLineHeight);
				maximum = Math.Max(0, (snapshot == null ? view.CurrentSnapshot.Lines.Count : snapshot.LDm()) - linesPerPage);

				// Set the page increment (this makes the paging amount relative to the text area's height)
				vertScrollBar.LargeChange = Math.Max(1, textAreaSize.Height / lineHeight);
			}

			// When the range changes, iCE(true) is called before the new Maximum is set.
			if (maximum != vertScrollBar.Maximum)
				this.view.iCE(true);

			vertScrollBar.Maximum = maximum;
			// A shrinking maximum (or dCD) forces the scroll state to be pushed again so the bar
			// value and the view agree. This is skipped while a scroll event is being handled,
			// since ScrollTo would return at once anyway.
			if (this.isSynchronizingViewElements)
			{
				// Don't fuss over scroll state if we're being driven by the scroll events.
			}
			else if (oldValue > maximum || this.view.dCD())
			{
				// Force the scroll state to be updated if the vertical scroll bar needs to have its value adjusted due to decreased length
				this.view.iCE(false);
				this.ScrollTo(this.view.ScrollState);
			}

			// Enable/Disable
			((Control)vertScrollBar).Enabled = (vertScrollBar.Maximum > 0);

			// Update the visibility of the vertical scroll bar
			// In automatic mode, the vertical scroll bar is hidden when all lines fit within the available height
			int horizontalScrollBarHeight = (this.view.SyntaxEditor.HorizontalScrollBarVisibility == ScrollBarVisibility.Auto) ? ((Control)horzScrollBar!).Bounds.Height : 0;
			// In Auto mode the horizontal bar must already exist, because its height is read
			// through a null-forgiving access. Its height is subtracted so a last line hidden
			// under it still counts as not fitting.
			var visibleLineCount = visibleLines.Count;
			// The bar shows unless Auto mode proves that the first and last lines are both in view
			// and fully inside the height. With no view lines at all, the bar is shown.
			IsVerticalScrollBarVisible = (view.SyntaxEditor.VerticalScrollBarVisibility != ScrollBarVisibility.Auto) ||
				(visibleLineCount == 0) ||
				!visibleLines[0].IsFirstLine || (visibleLines[0].Bounds.Y < 0) || !visibleLines[visibleLineCount - 1].IsLastLine || (visibleLines[visibleLineCount - 1].Bounds.Bottom >= textAreaSize.Height - horizontalScrollBarHeight);
		}
	}

	/// <summary>
	/// Returns the <see cref="TextPosition"/> at a vertical scroll amount. When word wrap is enabled the <paramref name="amount" /> is an offset; otherwise, the <paramref name="amount" /> is a line.
	/// </summary>
	/// <param name="amount">The scroll amount.</param>
	/// <returns>The <see cref="TextPosition"/> representing the specified <paramref name="amount"/>.</returns>
	private TextPosition GetPositionAtVerticalScrollAmount(int amount)
	{
		if (view == null)
			return new TextPosition(amount, 0, false);

		var snapshot = this.view.DCK();

		// Word-wrap mode
		if (this.view.SyntaxEditor.IsWordWrapEnabled)
		{
			int offset = snapshot == null ? amount : snapshot.uDr(amount);
			var viewLine = view.GetViewLine(offset);
			// If no view line is found at the offset, the result is the document start.
			return (viewLine == null) ? TextPosition.Zero : viewLine.StartPosition;
		}

		// Source-Line mode
		else
		{
			int line = snapshot == null ? amount : snapshot.oDV(amount);
			return new TextPosition(line, 0, false);
		}
	}

	#endregion


	#region Public properties

	/// <summary>
	/// Gets or sets the <see cref="EditorView"/>.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	private EditorView View
	{
		get
		{
			return view;
		}
		// The setter guarantees that the view field is assigned for the compiler's null analysis.
		[MemberNotNull(nameof(view))]
		set
		{
			// Handlers are moved from the old view to the new one so events from a detached view
			// no longer reach this controller.
			if (this.view != value)
			{
				if (this.view != null)
				{
					this.view.ScrollBarUpdateRequested -= OnViewScrollBarUpdateRequested;
					this.view.TextAreaLayout -= OnViewTextAreaLayout;
				}

				this.view = value;

				if (this.view != null)
				{
					view.ScrollBarUpdateRequested += OnViewScrollBarUpdateRequested;
					view.TextAreaLayout += OnViewTextAreaLayout;
				}
			}
		}
	}

	/// <summary>
	/// Creates a horizontal <see cref="ScrollBar"/> control.
	/// </summary>
	/// <returns>A <see cref="ScrollBar"/> control that represents horizontal scrolling.</returns>
	public static ScrollBar CreateHorizontalScrollBar()
	{
		var scrollBar = new ScrollBar()
		{
			Orientation = Orientation.Horizontal,
			SmallChange = 10,
			LargeChange = 100,
		};
		((Control)scrollBar).AccessibleName = "Horizontal Scroll Bar";
		return scrollBar;
	}

	/// <summary>
	/// Creates a vertical <see cref="ScrollBar"/> control.
	/// </summary>
	/// <returns>A <see cref="ScrollBar"/> control that represents vertical scrolling.</returns>
	public static ScrollBar CreateVerticalScrollBar()
	{
		var scrollBar = new ScrollBar()
		{
			Orientation = Orientation.Vertical,
			SmallChange = 1,
			LargeChange = 3,
		};
		((Control)scrollBar).AccessibleName = "Vertical Scroll Bar";
		return scrollBar;
	}

	/// <summary>
	/// Gets the horizontal <see cref="ScrollBar"/> control, creating it if necessary.
	/// </summary>
	/// <returns>A <see cref="ScrollBar"/> control that represents horizontal scrolling.</returns>
	public ScrollBar GetHorizontalScrollBar()
	{
		// Created once, and the Scrolled handler is attached once, so repeated calls return the
		// same bar.
		if (this.horzScrollBar == null)
		{
			this.horzScrollBar = CreateHorizontalScrollBar();
			this.horzScrollBar.Scrolled += OnHorizontalScrollBarScrolled;
		}

		return this.horzScrollBar;
	}

	/// <summary>
	/// Gets the vertical <see cref="ScrollBar"/> control, creating it if necessary.
	/// </summary>
	/// <returns>A <see cref="ScrollBar"/> control that represents the vertical scrolling.</returns>
	public ScrollBar GetVerticalScrollBar()
	{
		if (this.vertScrollBar == null)
		{
			this.vertScrollBar = CreateVerticalScrollBar();
			this.vertScrollBar.Scrolled += OnVerticalScrollBarScrolled;
		}
		return this.vertScrollBar;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="View"/>'s horizontal scroll bar is visible.
	/// </summary>
	/// <value><c>true</c> if the horizontal scroll bar is visible; otherwise, <c>false</c>.</value>
	public bool IsHorizontalScrollBarVisible
	{
		get
		{
			// The scroll bar must have been created through GetHorizontalScrollBar before this
			// property is read.
			return ((Control)this.horzScrollBar!).Visible;
		}
		private set
		{
			// ECY runs only when the visibility actually changes.
			if (IsHorizontalScrollBarVisible != value)
			{
				((Control)this.horzScrollBar!).Visible = value;
				this.view?.ECY();
			}
		}
	}

	/// <summary>
	/// Gets a value indicating whether horizontal scrolling is appropriate for the current view's <see cref="EditorView.SyntaxEditor"/>.
	/// </summary>
	/// <value><c>true</c> if horizontal scrolling is appropriate for the current view's <see cref="EditorView.SyntaxEditor"/>; otherwise, <c>false</c>.</value>
	public bool IsHorizontalScrollingEnabled
	{
		get
		{
			if (this.view != null)
			{
				var horzScrollBarVisibility = view.SyntaxEditor.HorizontalScrollBarVisibility;
				return ((horzScrollBarVisibility == ScrollBarVisibility.Auto)
					|| (horzScrollBarVisibility == ScrollBarVisibility.Visible));
			}
			return false;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="View"/>'s vertical scroll bar is visible.
	/// </summary>
	/// <value><c>true</c> if the vertical scroll bar is visible; otherwise, <c>false</c>.</value>
	public bool IsVerticalScrollBarVisible
	{
		get
		{
			// The scroll bar must have been created through GetVerticalScrollBar before this
			// property is read.
			return ((Control)this.vertScrollBar!).Visible;
		}
		private set
		{
			if (IsVerticalScrollBarVisible != value)
			{
				((Control)this.vertScrollBar!).Visible = value;
				this.view?.ECY();
			}
		}
	}

	/// <summary>
	/// Gets a value indicating whether vertical scrolling is appropriate for the current view's <see cref="EditorView.SyntaxEditor"/>.
	/// </summary>
	/// <value><c>true</c> if vertical scrolling is appropriate for the current view's <see cref="EditorView.SyntaxEditor"/>; otherwise, <c>false</c>.</value>
	public bool IsVerticalScrollingEnabled
	{
		get
		{
			var view = this.view;
			if (view != null)
			{
				var vertScrollBarVisibility = view.SyntaxEditor.VerticalScrollBarVisibility;
				return (vertScrollBarVisibility == ScrollBarVisibility.Auto) ||
					(vertScrollBarVisibility == ScrollBarVisibility.Visible);
			}
			return false;
		}
	}
	#endregion


	#region Scrolling

	/// <summary>
	/// Scrolls the view horizontally and/or vertically by the specified amount in pixels.
	/// </summary>
	/// <param name="horizontalAmount">The horizontal scroll amount.</param>
	/// <param name="verticalAmount">The vertical scroll amount.</param>
	public void ScrollByPixels(int horizontalAmount, int verticalAmount)
	{
		// Ignored while another scroll is being synchronized.
		if (this.isSynchronizingViewElements) return;

		this.isSynchronizingViewElements = true;

		try
		{
			this.ScrollByPixelsCore(horizontalAmount, verticalAmount);
		}
		finally
		{
			this.isSynchronizingViewElements = false;
		}
	}

	/// <summary>
	/// Scrolls down one line.
	/// </summary>
	public void ScrollDown()
	{
		this.ScrollDown(true);
	}

	/// <summary>
	/// Scrolls down one line.
	/// </summary>
	public void ScrollDown(bool visibleLines)
	{
		if (!visibleLines)
			this.view.ExecuteEditAction(new EditActions.ScrollDownAction(visibleLines));
		else
			this.view.ExecuteEditAction(EditorCommands.ScrollDown);
	}

	/// <summary>
	/// Scrolls the view horizontally by the specified amount in pixels.
	/// </summary>
	/// <param name="scrollAmount">The scroll amount.</param>
	public void ScrollHorizontallyByPixels(int scrollAmount)
	{
		if (this.isSynchronizingViewElements) return;

		this.isSynchronizingViewElements = true;

		try
		{
			this.ScrollByPixelsCore(scrollAmount, 0);
		}
		finally
		{
			this.isSynchronizingViewElements = false;
		}
	}

	/// <summary>
	/// Scrolls the view to the specified <see cref="TextPosition"/>.
	/// </summary>
	/// <param name="position">The position.</param>
	/// <param name="atVisibleTops">
	///		<c>true</c> to position the <paramref name="position"/> at the visible top when scrolling vertically; otherwise, <c>false</c> to position the <paramref name="position"/> at the visible bottom.
	/// </param>
	public void ScrollIntoView(TextPosition position, bool atVisibleTops)
	{
		this.ScrollIntoViewCore(position, atVisibleTops);
	}

	/// <summary>
	/// Scrolls left one column.
	/// </summary>
	public void ScrollLeft()
	{
		this.view.ExecuteEditAction(EditorCommands.ScrollLeft);
	}

	/// <summary>
	/// Scrolls to put the selected line into view when it is at the bottom of the screen.
	/// </summary>
	public void ScrollLineToVisibleBottom()
	{
		this.view.ExecuteEditAction(EditorCommands.ScrollLineToVisibleBottom);
	}

	/// <summary>
	/// Scrolls to put the selected line into view when it is in the middle of the screen.
	/// </summary>
	public void ScrollLineToVisibleMiddle()
	{
		this.view.ExecuteEditAction(EditorCommands.ScrollLineToVisibleMiddle);
	}

	/// <summary>
	/// Scrolls to put the selected line into view when it is at the top of the screen.
	/// </summary>
	public void ScrollLineToVisibleTop()
	{
		this.view.ExecuteEditAction(EditorCommands.ScrollLineToVisibleTop);
	}

	/// <summary>
	/// Scrolls down one page.
	/// </summary>
	public void ScrollPageDown()
	{
		this.view.ExecuteEditAction(EditorCommands.ScrollPageDown);
	}

	/// <summary>
	/// Scrolls up one page.
	/// </summary>
	public void ScrollPageUp()
	{
		this.view.ExecuteEditAction(EditorCommands.ScrollPageUp);
	}

	/// <summary>
	/// Scrolls right one column.
	/// </summary>
	public void ScrollRight()
	{
		this.view.ExecuteEditAction(EditorCommands.ScrollRight);
	}

	/// <summary>
	/// Scrolls the view to the specified <see cref="TextViewScrollState"/>.
	/// </summary>
	/// <param name="state">The new <see cref="TextViewScrollState" />.</param>
	public void ScrollTo(TextViewScrollState state)
	{
		if (this.isSynchronizingViewElements) return;

		this.isSynchronizingViewElements = true;

		try
		{
			this.SetScrollState(state);
		}
		finally
		{
			this.isSynchronizingViewElements = false;
		}
	}

	/// <summary>
	/// Scrolls to the view's caret.
	/// </summary>
	public void ScrollToCaret()
	{
		this.ScrollIntoViewCore(this.view.Selection.CaretPosition, false);
	}

	/// <summary>
	/// Scrolls to the end of the document.
	/// </summary>
	public void ScrollToDocumentEnd()
	{
		view.ExecuteEditAction(EditorCommands.ScrollToDocumentEnd);
	}

	/// <summary>
	/// Scrolls to the beginning of the document.
	/// </summary>
	public void ScrollToDocumentStart()
	{
		this.view.ExecuteEditAction(EditorCommands.ScrollToDocumentStart);
	}

	/// <summary>
	/// Scrolls up one line.
	/// </summary>
	public void ScrollUp()
	{
		this.ScrollUp(true);
	}

	/// <summary>
	/// Scrolls up one line.
	/// </summary>
	public void ScrollUp(bool visibleLines)
	{
		if (!visibleLines)
			this.view.ExecuteEditAction(new EditActions.ScrollUpAction(visibleLines));
		else
			this.view.ExecuteEditAction(EditorCommands.ScrollUp);
	}

	/// <summary>
	/// Scrolls vertically by the specified number of lines.
	/// </summary>
	public void ScrollVerticallyByLine(int lineCount)
	{
		var scrollPositioner = GetScrollPositioner();

		var state = scrollPositioner.ScrollState;
		state.VerticalAnchorTextPosition = view!.PositionFinder.GetPositionForLineDelta(state.VerticalAnchorTextPosition, lineCount);
		// Scrolling past the end is allowed only for zero or backward deltas, so a forward line
		// scroll stops at the last page.
		state.CanScrollPastDocumentEnd = ((lineCount <= 0) && view.SyntaxEditor.CanScrollPastDocumentEndResolved);
		view.GC0().ScrollTo(state);

		// Only forward scrolls get the restore. It re-applies the saved state if the first visible
		// position ended up before where it started, which can happen when the move is limited by
		// the document end. The current horizontal amount is kept.
		if (lineCount > 0)
			scrollPositioner.RestoreScrollPosition();
	}

	/// <summary>
	/// Scrolls vertically by the specified number of pixels.
	/// </summary>
	/// <param name="scrollAmount">The scroll amount.</param>
	public void ScrollVerticallyByPixels(int scrollAmount)
	{
		if (this.isSynchronizingViewElements) return;

		this.isSynchronizingViewElements = true;

		try
		{
			this.ScrollByPixelsCore(0, scrollAmount);
		}
		finally
		{
			this.isSynchronizingViewElements = false;
		}
	}

	/// <summary>
	/// Pans the view by the distance the mouse moved since the last call.
	/// </summary>
	/// <param name="mousePoint">The current mouse location.</param>
	/// <param name="mouseState">The current mouse state.</param>
	public void PanByMouse(WinFormsPoint mousePoint, NativeMethods.R8Q mouseState)
	{
		if (mouseState.YAR())
			this.mousePoint = mousePoint;

		// The delta is taken from the last point seen, and it is zero on the call where YAR resets
		// the origin. It is negated so the content follows the mouse.
		var diff = new WinFormsPoint(mousePoint.X - this.mousePoint.X, mousePoint.Y - this.mousePoint.Y);

		if (mouseState.pA1())
			this.view.GC0().ScrollByPixels(-diff.X, -diff.Y);

		this.mousePoint = mousePoint;
	}
	#endregion

	#region class ScrollPositioner

	/// <summary>
	/// Provides operations for repositioning scrolling within an <see cref="EditorView"/> based on some sort of unchanging concept such as token, word, or line declaration.
	/// </summary>
	private class ScrollPositioner
	{
		// Fields
		private EditorView view;
		private TextPosition vscrollLine;
		private TextViewScrollState sps;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollPositioner"/> class.
		/// </summary>
		/// <param name="view">The <see cref="EditorView"/> to manage.</param>
		public ScrollPositioner(EditorView view)
		{
			this.view = view;
			// The first visible position and the scroll state are captured at construction and
			// serve as the reference for RestoreScrollPosition.
			this.VerticalScrollPosition = view.VisibleViewLines.FirstVisiblePosition;
			this.ScrollState = view.ScrollState;
		}


		/// <summary>
		/// Gets the position at the vertical scrolling line within the <see cref="EditorView"/>.
		/// </summary>
		public TextPosition VerticalScrollPosition
		{
			get
			{
				return this.vscrollLine;
			}
			private set
			{
				this.vscrollLine = value;
			}
		}

		/// <summary>
		/// Maintains the initial scroll position.
		/// </summary>
		public void RestoreScrollPosition()
		{
			// Nothing is done when the view is at or after the captured first position.
			if (view.VisibleViewLines.FirstVisiblePosition >= this.VerticalScrollPosition) return;

			// Restore the horizontal scroll position (it might have changed as the view scrolled)
			var state = this.ScrollState;
			state.HorizontalAmount = view.ScrollState.HorizontalAmount;
			view.GC0().ScrollTo(state);
		}

		/// <summary>
		/// Gets the saved <see cref="TextViewScrollState" /> object.
		/// </summary>
		/// <returns>The saved scroll state.</returns>
		public TextViewScrollState ScrollState
		{
			get
			{
				return this.sps;
			}
			private set
			{
				this.sps = value;
			}
		}
	}
	#endregion
}
#nullable restore
