using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Paints the caret (<see cref="SyntaxEditor.Caret"/>).
/// </summary>
internal class CaretPainter
{
  /// <summary>
  /// 500 means the caret shows for 500 ms and hides for 500 ms, a full blink of one second.
  /// </summary>
  private int                 blinkInterval = 500;    // The time, in milliseconds, between flashes (half a blink)
  private Color               secondaryColor;
  private Color               primaryColor;
  private Color               backgroundColor;
  private CaretKind           insertKind;
  /// <summary>
  /// Starting values only; Initialize overwrites them from editor settings on first use.
  /// </summary>
  private int                 insertWidth = 1;
  private CaretKind           overwriteKind = CaretKind.Block;
  private int                 overwriteWidth = 1;
  /// <summary>
  /// Null when no position is tracked; read together with view, since a position only counts for
  /// its own view.
  /// </summary>
  private TextPosition?       position;
  private IEditorView         view;
  private bool                isOverwriteModeActive;
  private bool                isInitialized;
  private bool                isVisible;
  /// <summary>
  /// Set by StopBlinking and read on the next tick, so the timer halts asynchronously instead of
  /// being stopped on the spot.
  /// </summary>
  private bool                isBlinkStopped;

  private readonly PlatformAbstractionLayerTimer blinkTimer;  // The blink timer
  private readonly SyntaxEditor   parentEditor;            // The parent syntax editor

  /// <summary>
  /// Initializes a new instance of the <see cref="CaretPainter"/> class.
  /// </summary>
  /// <param name="parentEditor">The parent <see cref="SyntaxEditor"/>.</param>
  public CaretPainter(SyntaxEditor parentEditor)
  {
    if (parentEditor == null)
      throw new ArgumentNullException("parentEditor");
    this.parentEditor = parentEditor;
    // The tick callback is bound once here; every later Start reuses this timer.
    this.blinkTimer = parentEditor.PlatformAbstractionLayer.CreateTimer("CaretPainter.BlinkTimer", new Action(OnTimerTick));
  }

  /// <summary>
  /// Initializes the paint-related members based on current settings.
  /// </summary>
  private void Initialize()
  {
    // Settings are read lazily and cached until Reset clears this flag, so editor setting changes
    // only show after Reset.
    if (this.isInitialized)
      return;

    // Picks a contrast colour against the view background: black on a light background, white on a
    // dark one.
    this.backgroundColor = this.parentEditor.ActiveView.IsDefaultBackgroundColorLight ? Color.Black : Color.White;

    // Get colors
    IHighlightingStyleRegistry styleRegistry = this.parentEditor.ActiveView.HighlightingStyleRegistry;
    // Dark mode is inferred by comparing palette instances, so a copy of the dark palette would
    // not count as dark.
    bool isInDarkMode = styleRegistry.CurrentColorPalette == styleRegistry.DarkColorPalette;

    // Lookup order is the registry style, then the current palette, then the built-in default for
    // the dark or light theme.
    Color? primary = styleRegistry[DisplayClassificationTypes.CaretPrimary]?.Foreground ?? styleRegistry.CurrentColorPalette.GetForeground(SyntaxEditor.HighlightingStyleCaretPrimary) ?? DisplayItemClassificationTypeProvider.GetClassificationTypeForeground(SyntaxEditor.HighlightingStyleCaretPrimary, isInDarkMode);
    Color? secondary = styleRegistry[DisplayClassificationTypes.CaretSecondary]?.Foreground ?? styleRegistry.CurrentColorPalette.GetForeground(SyntaxEditor.HighlightingStyleCaretSecondary) ?? DisplayItemClassificationTypeProvider.GetClassificationTypeForeground(SyntaxEditor.HighlightingStyleCaretSecondary, isInDarkMode);

    // Custom colours only apply when both are found; if one is missing the earlier colours stay
    // and HasCustomColors is left unchanged.
    if (primary.HasValue && secondary.HasValue)
    {
      this.HasCustomColors = true;
      this.primaryColor = primary.Value;
      this.secondaryColor = secondary.Value;
    }

    // Blink
    this.blinkInterval = Math.Max(0, this.parentEditor.CaretBlinkInterval);

    // Settings
    this.insertKind = this.parentEditor.CaretInsertKind;
    // Widths are stored raw; GetRectangle clamps them to the DPI-scaled range.
    this.insertWidth = this.parentEditor.CaretInsertWidth;
    this.overwriteKind = this.parentEditor.CaretOverwriteKind;
    this.overwriteWidth = this.parentEditor.CaretOverwriteWidth;

    // Cached like the other settings, so an overwrite toggle is only seen after Reset.
    this.isOverwriteModeActive = this.parentEditor.IsOverwriteModeActive;

    // Track initialized state
    this.isInitialized = true;
  }

  /// <summary>
  /// Occurs each time the blink timer ticks.
  /// </summary>
  private void OnTimerTick()
  {
    // One-shot stop requested by StopBlinking; the flag is cleared so a later start works.
    if (this.isBlinkStopped)
    {
      // Blinking was stopped, so halt the timer
      this.isBlinkStopped = false;
      // The visibility set by StopBlinking is kept because this tick does not toggle it.
      this.blinkTimer.Stop();
      return;
    }

    // Toggle the visible phase
    this.IsVisible = !this.IsVisible;

    // Restarted on each tick, so a zero interval ends blinking after this toggle.
    if (this.blinkInterval > 0)
      this.blinkTimer.Start(this.blinkInterval);
  }

  /// <summary>
  /// Starts the caret blink timer.
  /// </summary>
  private void StartBlinkTimer()
  {
    // Clears a pending stop so a queued tick does not halt the new cycle.
    this.isBlinkStopped = false;

    // Negative intervals are already clamped to 0 in Initialize; 0 means no blinking and a steady
    // caret.
    if (this.blinkInterval <= 0)          // If disabled...
      this.blinkTimer.Stop();             // then stop timer
    else
      this.blinkTimer.Start(this.blinkInterval);
  }

  /// <summary>
  /// Gets the background color used to paint the <see cref="CaretPainter"/>.
  /// </summary>
  /// <value>A <see cref="Color"/> that represents the paint color.</value>
  public Color BackgroundColor
  {
    get
    {
      Initialize();
      return this.backgroundColor;
    }
  }

  /// <summary>
  /// Gets the primary color used to paint the <see cref="CaretPainter"/>.
  /// </summary>
  /// <value>A <see cref="Color"/> that represents the paint color.</value>
  public Color PrimaryColor
  {
    get
    {
      Initialize();
      return this.primaryColor;
    }
  }

  /// <summary>
  /// Gets the secondary color used to paint the <see cref="CaretPainter"/>.
  /// </summary>
  /// <value>A <see cref="Color"/> that represents the paint color.</value>
  public Color SecondaryColor
  {
    get
    {
      Initialize();
      return this.secondaryColor;
    }
  }

  /// <summary>
  /// Gets the physical caret rectangle.
  /// </summary>
  /// <returns>The <see cref="Rectangle"/> of the physical caret rectangle.</returns>
  public Rectangle GetRectangle(ITextViewLine textViewLine, TextPosition position)
  {
    // May read editor settings on first call, so the active view must exist by then.
    Initialize();

    // Get the dpi factor and calculate the width of the caret in pixels
    int dpiScaleFactor = (int)Math.Round(this.parentEditor.DpiScaleFactor.Width, MidpointRounding.AwayFromZero);
    // Bounds are relative to the line, which is why Y is 0 in the results below.
    TextBounds charBounds = textViewLine.GetCharacterBounds(position);

    // Overwrite mode uses the overwrite kind and width; insert mode uses the insert ones.
    CaretKind caretKind = (this.isOverwriteModeActive ? this.overwriteKind : this.insertKind);
    // Clamped to one to eight device units; e.g. at 150% the factor rounds to 2, so a width of 1
    // becomes 2 and 20 becomes 16.
    int caretWidth = Math.Max(dpiScaleFactor, Math.Min(8 * dpiScaleFactor, (this.isOverwriteModeActive ? this.overwriteWidth : this.insertWidth)));

    // When zoomed out, adjust the caret width to prevent it from appearing to disappear
    if (caretWidth == 1)
    {
      // Avoid going near zero since it may overflow while caret width is set to 1
      double zoomLevel = Math.Max(0.25, (double)textViewLine.View.ZoomLevel);

      // Only adjust when zoomed out
      if (zoomLevel < 1d)
        caretWidth = (int)Math.Ceiling(caretWidth / zoomLevel);
    }

    // Check if should use the start of the character to the right...when the position is the end of a line and the primary text direction
    //   is right-to-left, the character to the left (the last character in the line) is actually on the right, so we get those bounds instead
    if ((caretKind == default(CaretKind)) && (position.Character > 0) && (position <= textViewLine.EndPosition))
    {
      // Bounds of the previous character, built with a false flag, used when direction changes at
      // this position.
      TextBounds preCharBounds = textViewLine.GetCharacterBounds(new TextPosition(position.Line, position.Character - 1, false));
      // Only taken when the previous bounds are valid and direction differs, so the caret sits
      // beside the visually adjacent character.
      if ((preCharBounds.IsYValid) && (charBounds.IsRightToLeft != preCharBounds.IsRightToLeft))
        charBounds = new TextBounds(preCharBounds.Rect, charBounds.IsRightToLeft);
    }

    // Paint caret
    switch (caretKind)
    {
      // A bar of caretWidth along the bottom of the character cell.
      case CaretKind.HorizontalUnderline:
        return new Rectangle(charBounds.X, charBounds.Height - caretWidth, charBounds.Width, caretWidth);

      // Covers the whole character cell and ignores width.
      case CaretKind.Block:
        return new Rectangle(charBounds.X, 0, charBounds.Width, charBounds.Height);

      // Vertical bar on the leading edge: left for left-to-right text, right edge for
      // right-to-left.
      default:
        if (charBounds.IsLeftToRight)
          return new Rectangle(charBounds.X, 0, caretWidth, charBounds.Height);
        else
          return new Rectangle(charBounds.Right - caretWidth, 0, caretWidth, charBounds.Height);
    }
  }

  /// <summary>
  /// Gets the tracked <see cref="TextPosition"/> for the specified view.
  /// </summary>
  public TextPosition? GetPosition(IEditorView view)
  {
    // A position tracked for one view is never reported for another view or for null.
    return ((view != null) && (view == this.view)) ? this.position : null;
  }

  /// <summary>
  /// Gets a value indicating whether both the primary and secondary caret colors are defined.
  /// </summary>
  /// <value><see langword="true"/> if both colors are defined; otherwise, <see langword="false"/>.</value>
  public bool HasCustomColors { get; private set; }

  /// <summary>
  /// Stops blinking, clears the tracked position and optionally restarts blinking when the active view has focus.
  /// </summary>
  /// <param name="startBlinking">If <see langword="true"/>, blinking is restarted when the active view has focus.</param>
  public void Refresh(bool startBlinking)
  {
    // Dropping the tracked position invalidates the old caret spot so it is repainted without a
    // caret.
    if (this.HasPosition)
    {
      this.view = null;
      this.position = null;
      this.parentEditor.InvalidateEditor(SyntaxEditorInvalidate.CaretPosition);
    }

    // Hides the caret and asks the timer to halt on its next tick.
    this.StopBlinking(false);

    // Blinking only restarts when the active view has focus, so an unfocused editor shows no
    // caret.
    if (startBlinking && this.parentEditor.ActiveView.HasFocus)
      this.GotoVisible();

    this.parentEditor.Invalidate();
    // Each call ends with ResumePainting, so callers are expected to have suspended painting
    // first.
    this.parentEditor.ResumePainting();
  }

  /// <summary>
  /// Performs additional custom processing when resetting painter to its initial state
  /// </summary>
  public void Reset()
  {
    // Only colours and the flag are reset; position and blink state are kept, and the next
    // property read loads settings again.
    this.backgroundColor = default(Color);
    this.isInitialized = false;
  }

  /// <summary>
  /// Gets an indication of if timer is enabled.
  /// </summary>
  /// <value><see langword="true"/> if the timer is enabled; otherwise, <see langword="false"/>.</value>
  public bool TimerIsEnabled
  {
    get
    {
      // A pending stop counts as disabled even while the timer is still running until its next
      // tick.
      if (this.isBlinkStopped)
        return false;
      return this.blinkTimer.IsEnabled;
    }
  }

  /// <summary>
  /// Gets an indication of if a caret position is tracked.
  /// </summary>
  /// <value><see langword="true"/> if a position is tracked; otherwise, <see langword="false"/>.</value>
  public bool HasPosition
  {
    get { return this.position.HasValue; }
  }

  /// <summary>
  /// Gets a value indicating if overwrite mode is active.
  /// </summary>
  /// <value><see langword="true"/> if overwrite mode; otherwise, <see langword="false"/>.</value>
  public bool IsOverwriteModeActive
  {
    get
    {
      Initialize();
      return this.isOverwriteModeActive;
    }
  }

  /// <summary>
  /// Gets a value indicating if the visible phase of the cursor is being drawn.
  /// </summary>
  /// <value><see langword="true"/> if the caret is visible; otherwise, <see langword="false"/>.</value>
  public bool IsVisible
  {
    get { return this.isVisible; }
    private set
    {
      // Invalidates only on a real change, so repeated sets with the same value cost nothing.
      if (this.isVisible != value)
      {
        this.isVisible = value;

        // Best if InvalidateBounds() is not used since that will be too slow when the caret becomes visible
        this.parentEditor.InvalidateEditor(SyntaxEditorInvalidate.Caret);
      }
    }
  }

  /// <summary>
  /// Makes the caret go to a visible state and restarts blinking.
  /// </summary>
  public void GotoVisible()
  {
    // Visible first, then the timer starts, so the first tick hides the caret one interval later.
    this.IsVisible = true;
    this.StartBlinkTimer();
  }

  /// <summary>
  /// Restarts the blink cycle in the visible state if the timer is enabled.
  /// </summary>
  public void RestartBlink()
  {
    // Only restarts when blinking is active, so a stopped caret is not made visible again.
    if (this.TimerIsEnabled)
      this.GotoVisible();
  }

  /// <summary>
  /// Occurs after the editor's view's <see cref="EditorView.CaretPosition"/> property has changed.
  /// </summary>
  /// <param name="view">The <see cref="IEditorView"/> that has changed its position.</param>
  /// <param name="position">The new <see cref="TextPosition"/>.</param>
  public void OnViewChangedPosition(IEditorView view, TextPosition position)
  {
    // Repaints only when view or position changed; blinking is still reset below either way.
    if ((this.view != view) || (this.position != position))
    {
      this.view = view;
      this.position = position;
      this.parentEditor.InvalidateEditor(SyntaxEditorInvalidate.CaretPosition);
      this.parentEditor.InvalidateEditor(SyntaxEditorInvalidate.Caret);
    }

    // After a move the caret shows steadily and the current timer is stopped on its next tick.
    this.StopBlinking(true);

    this.parentEditor.Invalidate();
    // Like Refresh, it pairs with a suspend done by the caller.
    this.parentEditor.ResumePainting();
  }

  /// <summary>
  /// Stops blinking at the next timer tick and sets the caret visibility.
  /// </summary>
  /// <param name="visible">Whether the caret should be visible.</param>
  public void StopBlinking(bool visible)
  {
    // The timer is not stopped here; OnTimerTick sees the flag and stops itself.
    this.isBlinkStopped = true;
    this.IsVisible = visible;
  }
}
