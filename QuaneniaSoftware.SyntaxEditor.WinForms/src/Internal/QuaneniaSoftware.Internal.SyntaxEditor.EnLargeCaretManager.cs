namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware;
using QuaneniaSoftware.Text;
using System;
using System.Drawing;
using System.Windows.Forms;
using UI.WinForms.Controls.SyntaxEditor;

/// <summary>
/// Provides implementation for the <c>CaretManager</c> class.
/// </summary>
/// <remarks>PLEASE NOTE: This API is designed for internal use and is subject to change, JIT optimization, and even removal between service releases.</remarks>
internal class CaretManager {
	// Fields

	private int caretBlinkInterval = 500;
	private Color caretColor;
	private CaretKind caretInsertKind;
	private int caretInsertWidth = 1;
	private CaretKind caretOverwriteKind = CaretKind.Block;
	private int caretOverwriteWidth = 1;
	private TextPosition? draggingCaretPosition;
	private IEditorView draggingCaretViewReference;
	private bool isEnLargeCaretKind;
	private bool isOverwriteModeActive;
	private bool isVisible;
	private EditorTimer lastCaretBlinkTimer;
	private bool isCaretBlinkStopPending;

	private SyntaxEditor syntaxEditor;

	// Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="CaretManager"/> class.
	/// </summary>
	public CaretManager(SyntaxEditor syntaxEditor) {
		if (syntaxEditor == null)
			throw new ArgumentNullException(nameof(syntaxEditor));

		this.syntaxEditor = syntaxEditor;

		// Registers the tick handler once, and the timer is only started on demand; the returned
		// timer is kept for Start and Stop calls.
		this.lastCaretBlinkTimer = syntaxEditor.TimerManager().RegisterHandler(nameof(OnCaretBlinkTimerTick), this.OnCaretBlinkTimerTick);
	}

	/// <summary>
	/// Updates the <see cref="CaretManager" /> with the latest property values from the <see cref="SyntaxEditor" />.
	/// </summary>
	/// <remarks>This method caches properties of the <see cref="SyntaxEditor" /> to improve runtime performance.  It 
	/// should only be called within the context of a method that can be expected to get called before the properties
	/// are required.</remarks>
	private void UpdatePropertyCache() {
		// Quit if the properties are already cached
		if (this.isEnLargeCaretKind)
			return;

		// Black on light backgrounds and white on dark ones, so the caret always contrasts with
		// the view's default background.
		this.caretColor = (this.syntaxEditor.ActiveView.IsDefaultBackgroundColorLight ? Color.Black : Color.White); // Default to a contrasting color of the editor view's default background color
		// Negative intervals are clamped to zero, and zero disables blinking.
		this.caretBlinkInterval = Math.Max(0, this.syntaxEditor.CaretBlinkInterval); // Will initialize based upon SyntaxEditor.CaretBlinkInterval
		this.caretInsertKind = this.syntaxEditor.CaretInsertKind; // Will initialize based upon SyntaxEditor.CaretInsertKind
		this.caretInsertWidth = this.syntaxEditor.CaretInsertWidth; // Will initialize based upon SyntaxEditor.CaretInsertWidth
		this.caretOverwriteKind = this.syntaxEditor.CaretOverwriteKind; // Will initialize based upon SyntaxEditor.CaretOverwriteKind
		this.caretOverwriteWidth = this.syntaxEditor.CaretOverwriteWidth; // Will initialize based upon SyntaxEditor.CaretOverwriteWidth

		this.isOverwriteModeActive = this.syntaxEditor.IsOverwriteModeActive;

		// Marks the cache as filled; it stays in use until InvalidatePropertyCache clears this
		// flag.
		this.isEnLargeCaretKind = true;
	}

	/// <summary>
	/// Discards the cached property values so that they are reloaded from the <see cref="SyntaxEditor" /> when next needed.
	/// </summary>
	public void InvalidatePropertyCache() {
		// Only the flag matters for the reload; the color is simply reset along with it.
		this.caretColor = default;
		this.isEnLargeCaretKind = false;
	}

    #region CaretColor Property

    /// <summary>
    /// Gets the color of the caret.
    /// </summary>
    /// <value>A <see cref="Color" /> value that specifies the color of the caret.</value>
    public Color CaretColor {
		get {
			this.UpdatePropertyCache();

			return this.caretColor;
		}
	}

	#endregion

	/// <summary>
	/// Processes a tick of the caret blink timer.
	/// </summary>
	private void OnCaretBlinkTimerTick() {
		// A stop request is honored on the next tick, so the caret keeps the visibility
		// StopCaretBlink set.
		if (this.isCaretBlinkStopPending) {
			// A stop was requested, so halt the timer
			this.isCaretBlinkStopPending = false;
			this.lastCaretBlinkTimer.Stop();
			return;
		}

		// Toggle the visibility of the caret
		this.IsVisible = !this.IsVisible;

		// Timer is restarted for each tick; with a zero interval it is not restarted and blinking
		// ends after this toggle.
		if (this.caretBlinkInterval > 0)
			this.lastCaretBlinkTimer.Start(this.caretBlinkInterval);
	}

    #region StartCaretBlinkTimer Method

    /// <summary>
    /// Starts the caret blink timer, or stops it when blinking is disabled.
    /// </summary>
    private void StartCaretBlinkTimer() {
		// Clears any pending stop so the next tick toggles rather than halting.
		this.isCaretBlinkStopPending = false;
		if (this.caretBlinkInterval > 0)
			this.lastCaretBlinkTimer.Start(this.caretBlinkInterval);
		else
			this.lastCaretBlinkTimer.Stop();
	}

    #endregion

    /// <summary>
    /// Gets the bounds of the editor view's caret within the specified <see cref="ITextViewLine" /> and at the specified
    /// <see cref="TextPosition" />.
    /// </summary>
    /// <param name="line">The <see cref="ITextViewLine" /> containing the caret.</param>
    /// <param name="position">The <see cref="TextPosition" /> to get caret bounds for.</param>
    /// <returns>The bounds of the editor view's caret within the specified <see cref="ITextViewLine" /> and
    /// at the specified <see cref="TextPosition" />.</returns>
    public Rectangle GetEnLargeCaretBounds(ITextViewLine line, TextPosition position) {
        this.UpdatePropertyCache();

        Rectangle rectangle1;
        // One device pixel scaled by DPI, rounded away from zero: a 1.5 factor gives 2.
        int num = (int)Math.Round((double)this.syntaxEditor.DpiScaleFactor.Width, MidpointRounding.AwayFromZero);
        TextBounds characterBounds = line.GetCharacterBounds(position);
        CaretKind CaretKind = this.isOverwriteModeActive ? this.caretOverwriteKind : this.caretInsertKind;

        // Width is clamped to at least one scaled pixel and at most eight: with a factor of 2 a
        // configured width of 20 becomes 16.
        int num2 = Math.Max(num, Math.Min(8 * num, this.isOverwriteModeActive ? this.caretOverwriteWidth : this.caretInsertWidth));
		// Only a width of exactly 1 is widened, which can happen only at a DPI factor that rounds
		// to 1.
		if (num2 == 1) {
			// Add a compensation not to have a thin caret when zooming out
			double zoomLevel = Math.Max(0.25, line.View.ZoomLevel);
			// Zoom is floored at 0.25, so a 1-pixel caret grows to at most 4: at 0.5 zoom it
			// becomes 2.
			if (zoomLevel < 1)
				num2 = (int)Math.Ceiling(num2 / zoomLevel);
		}

        // At a change in text direction the vertical caret is drawn using the previous character's
        // bounds, so it stays next to the text just typed.
        if ((CaretKind == CaretKind.VerticalLine) && (position.Character > 0) && (position <= line.EndPosition)) {
			TextBounds textBounds2 = line.GetCharacterBounds(new TextPosition(position.Line, position.Character - 1, false));
            if (textBounds2.IsYValid && characterBounds.IsRightToLeft != textBounds2.IsRightToLeft) {
                characterBounds = new TextBounds(textBounds2.Rect, characterBounds.IsRightToLeft);
            }
        }

		switch (CaretKind) {
			case CaretKind.HorizontalUnderline:
				// Underline sits at the bottom of the line, num2 pixels tall.
				rectangle1 = new Rectangle(characterBounds.X, characterBounds.Height - num2, characterBounds.Width, num2);
				break;
			case CaretKind.Block:
				// Block covers the whole character cell and ignores the computed width.
				rectangle1 = new Rectangle(characterBounds.X, 0, characterBounds.Width, characterBounds.Height);
				break;
			default:
				// In right-to-left text the bar is placed against the character's right edge.
				if (characterBounds.IsLeftToRight)
					rectangle1 = new Rectangle(characterBounds.X, 0, num2, characterBounds.Height);
				else
					rectangle1 = new Rectangle(characterBounds.Right - num2, 0, num2, characterBounds.Height);
				break;
		}

		return rectangle1;
	}

	/// <summary>
	/// Gets the position of whatever is being dragged over the view or <see langword="null" />.
	/// </summary>
	/// <param name="view">The <see cref="IEditorView" /> to get the position for.</param>
	/// <returns>A <see cref="TextPosition" /> or <see langword="null" />.</returns>
	public TextPosition? GetDraggingIndicatorPosition(IEditorView view) {
		// The position is only reported for the view that set it; other views get null.
		if ((view == null) || (view != this.draggingCaretViewReference))
			return null;
		return this.draggingCaretPosition;
	}

	/// <summary>
	/// Hides a dragging indicator.
	/// </summary>
	/// <param name="restoreCaret">if set to <see langword="true" /> the caret is made visible again when the active view has focus.</param>
	public void HideDraggingIndicator(bool restoreCaret) {
		// An invalidate is posted only when an indicator was actually shown.
		if (this.IsDraggingIndicatorActive) {
			this.draggingCaretViewReference = null;
			this.draggingCaretPosition = null;
			this.syntaxEditor.PostCommand(SyntaxEditorCommandId.InvalidateDraggingIndicator);
		}

		// Leaves the caret hidden; it comes back only through restoreCaret below.
		this.StopCaretBlink(false);

		if (restoreCaret && this.syntaxEditor.ActiveView.HasFocus)
			this.ResetCaretVisibility();

		((Control)this.syntaxEditor).Invalidate();
		// Painting is resumed here, so painting is expected to have been suspended before this
		// call.
		this.syntaxEditor.ResumePainting();
	}

	/// <summary>
	/// Gets whether the dragging indicator is active.
	/// </summary>
	/// <value><see langword="true" /> if the dragging indicator is active; otherwise, <see langword="false" />.</value>
	public bool IsDraggingIndicatorActive {
		// Only the position decides whether the indicator is active; the view reference is cleared
		// alongside it.
		get { return draggingCaretPosition.HasValue; }
	}

	/// <summary>
	/// Gets whether the editor is in overwrite mode with <see cref="Keys.Insert" />, if enabled.
	/// </summary>
	/// <value><see langword="true" /> if the editor is in overwrite mode with <see cref="Keys.Insert" />; otherwise, <see langword="false" />.</value>
	public bool IsOverwriteModeActive {
		get {
			this.UpdatePropertyCache();

			return this.isOverwriteModeActive;
		}
	}

	/// <summary>
	/// Gets whether the visible state of the caret is toggling.
	/// </summary>
	/// <value><see langword="true" /> if the visible state of the caret is toggling; otherwise, <see langword="false" />.</value>
	public bool IsVisibleStateToggling {
		// A pending stop counts as not toggling, even while the timer is still enabled.
		get { return !this.isCaretBlinkStopPending && this.lastCaretBlinkTimer.IsEnabled; }
	}

	/// <summary>
	/// Gets whether the caret is visible.
	/// </summary>
	/// <value><see langword="true" /> if the caret is visible; otherwise, <see langword="false" />.</value>
	public bool IsVisible {
		get {
			return this.isVisible;
		}
		private set {
			// Repaints are posted only on a real change, so repeated sets cost nothing.
			if (this.isVisible != value) {
				this.isVisible = value;
				this.syntaxEditor.PostCommand(SyntaxEditorCommandId.InvalidateCaret);
			}
		}
	}

	/// <summary>
	/// Resets the caret's visibility and restarts the caret blink timer.
	/// </summary>
	public void ResetCaretVisibility() {
		this.IsVisible = true;
		this.StartCaretBlinkTimer();
	}

	/// <summary>
	/// Resets the caret's visibility when the visible state of the caret is toggling.
	/// </summary>
	public void ResetCaretVisibilityIfToggling() {
		if (this.IsVisibleStateToggling)
			this.ResetCaretVisibility();
	}

	/// <summary>
	/// Sets the position to use for an active dragging indicator.
	/// </summary>
	/// <param name="view">The <see cref="IEditorView" /> containing the drag indicator.</param>
	/// <param name="position">A <see cref="TextPosition" />.</param>
	public void SetDraggingIndicatorPosition(IEditorView view, TextPosition position) {
		// Both the indicator and the caret are invalidated only when the view or position changed.
		if ((this.draggingCaretViewReference != view) || (this.draggingCaretPosition != position)) {
			this.draggingCaretViewReference = view;
			this.draggingCaretPosition = position;
			this.syntaxEditor.PostCommand(SyntaxEditorCommandId.InvalidateDraggingIndicator);
			this.syntaxEditor.PostCommand(SyntaxEditorCommandId.InvalidateCaret);
		}

		// Keeps the caret visible and stops it blinking while dragging.
		this.StopCaretBlink(true);
		((Control)this.syntaxEditor).Invalidate();
		this.syntaxEditor.ResumePainting();
	}

	/// <summary>
	/// Requests that toggling the visible state of the caret stops at the next timer tick.
	/// </summary>
	/// <param name="isVisible">if set to <see langword="true" /> the caret is left visible; otherwise, it is hidden.</param>
	public void StopCaretBlink(bool isVisible) {
		// The timer is halted on its next tick rather than here; ResetCaretVisibility clears the
		// request.
		this.isCaretBlinkStopPending = true;
		this.IsVisible = isVisible;
	}
}
