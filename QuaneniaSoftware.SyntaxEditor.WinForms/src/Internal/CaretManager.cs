/*
 * Tracks where the caret is, in which view, whether it is currently drawn and whether it is
 * blinking, and computes the rectangle it occupies on a view line. Colors, caret kinds, widths,
 * blink interval and overwrite mode are read lazily from the editor and its highlighting style
 * registry on first use and cached until InvalidateSettings clears the loaded flag. One timer
 * flips visibility each interval. SetPosition and PauseBlink mark blinking paused, so the next
 * tick stops the timer instead of toggling, and Show restarts it. Position and visibility changes
 * queue invalidation flags on the editor so the views repaint.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using System;
using System.Drawing;
using System.Windows.Forms;

    internal class CaretManager
    {
    /// <summary>
    /// Milliseconds between visibility flips. EnsureSettings clamps it to zero or more, and zero
    /// means the timer is never rearmed, so there is no blinking.
    /// </summary>
    private int blinkInterval;
    private Color defaultColor;
    private Color primaryColor;
    private Color secondaryColor;
    private CaretKind insertKind;
    private int insertWidth;
    private CaretKind overwriteKind;
    private int overwriteWidth;
    /// <summary>
    /// Null when there is no caret. It is paired with view: GetPosition hands it only to that same
    /// view.
    /// </summary>
    private TextPosition? position;
    private IEditorView view;
    private bool isOverwriteModeActive;
    /// <summary>
    /// Guards EnsureSettings so the editor and registry are read once per InvalidateSettings cycle.
    /// </summary>
    private bool isSettingsLoaded;
    private bool isVisible;
    private readonly IEditorTimer blinkTimer;
    /// <summary>
    /// Set by PauseBlink and consumed by the next timer tick, which then stops the timer instead of
    /// toggling.
    /// </summary>
    private bool isBlinkPaused;
    private readonly SyntaxEditor editor;

    public CaretManager(SyntaxEditor editor)
    {
        // These defaults apply only until EnsureSettings overwrites them with the editor's values.
        this.blinkInterval = 500;
        this.insertWidth = 1;
        this.overwriteKind = CaretKind.Block;
        this.overwriteWidth = 1;
        this.editor = editor ?? throw new ArgumentNullException("editor");
        // OnBlinkTimerTick starts the timer again after each flip, using the current interval.
        this.blinkTimer = editor.GetTimerService().CreateTimer("CaretBlinkTimer", new Action(this.OnBlinkTimerTick));
    }
    private void EnsureSettings()
    {
        if (this.isSettingsLoaded)
            return;
        // The fallback caret color contrasts with the background: black on a light background,
        // white on a dark one.
        this.defaultColor = this.editor.ActiveView.IsDefaultBackgroundColorLight ? Color.Black : Color.White;
        IHighlightingStyleRegistry highlightingStyleRegistry = this.editor.ActiveView.HighlightingStyleRegistry;
        // A reference comparison of palettes decides whether the dark or the light built-in
        // defaults are requested below.
        bool useDark = (object) highlightingStyleRegistry.CurrentColorPalette == (object) highlightingStyleRegistry.DarkColorPalette;
        Color? foreground;
        Color? paletteForeground;
        Color? primary;
        Color? secondary;
        // Each caret color is resolved in order: the registry style's foreground, then the current
        // palette's named foreground, then the provider's default for the light or dark theme.
        foreground = highlightingStyleRegistry[PredefinedHighlightingStyle.CaretPrimary]?.Foreground;
        if (!foreground.HasValue)
        {
            paletteForeground = highlightingStyleRegistry.CurrentColorPalette.GetForeground("CaretPrimary");
            primary = paletteForeground.HasValue ? paletteForeground : DisplayItemClassificationTypeProvider.GetDefaultForeground("CaretPrimary", new bool?(useDark));
        }
        else
            primary = foreground;
        foreground = highlightingStyleRegistry[PredefinedHighlightingStyle.CaretSecondary]?.Foreground;
        if (!foreground.HasValue)
        {
            paletteForeground = highlightingStyleRegistry.CurrentColorPalette.GetForeground("CaretSecondary");
            secondary = paletteForeground.HasValue ? paletteForeground : DisplayItemClassificationTypeProvider.GetDefaultForeground("CaretSecondary", new bool?(useDark));
        }
        else
            secondary = foreground;
        // Only when both colors resolve are they stored and HasCustomColors set.
        if (primary.HasValue && secondary.HasValue)
        {
            this.HasCustomColors = true;
            this.primaryColor = primary.Value;
            this.secondaryColor = secondary.Value;
        }
        // A negative editor value becomes 0, which disables blinking.
        this.blinkInterval = Math.Max(0, this.editor.CaretBlinkInterval);
        this.insertKind = this.editor.CaretInsertKind;
        this.insertWidth = this.editor.CaretInsertWidth;
        this.overwriteKind = this.editor.CaretOverwriteKind;
        this.overwriteWidth = this.editor.CaretOverwriteWidth;
        this.isOverwriteModeActive = this.editor.IsOverwriteModeActive;
        this.isSettingsLoaded = true;
    }
    private void OnBlinkTimerTick()
    {
        // A pending pause consumes exactly one tick: visibility is left unchanged and the timer
        // stops until Show restarts it.
        if (this.isBlinkPaused)
        {
            this.isBlinkPaused = false;
            this.blinkTimer.Stop();
            return;
        }
        // Assigning through the property queues a viewport repaint.
        this.IsVisible = !this.IsVisible;
        if (this.blinkInterval > 0)
            this.blinkTimer.Start(this.blinkInterval);
    }
    private void RestartBlinkTimer()
    {
        // The pause is cleared first so the next tick toggles instead of stopping the timer.
        this.isBlinkPaused = false;
        if (this.blinkInterval > 0)
            this.blinkTimer.Start(this.blinkInterval);
        else
            this.blinkTimer.Stop();
    }
    public Color DefaultColor
    {
        get
        {
            this.EnsureSettings();
            return this.defaultColor;
        }
    }
    public Color PrimaryColor
    {
        get
        {
            this.EnsureSettings();
            return this.primaryColor;
        }
    }
    public Color SecondaryColor
    {
        get
        {
            this.EnsureSettings();
            return this.secondaryColor;
        }
    }
    public Rectangle GetCaretBounds(ITextViewLine viewLine, TextPosition position)
    {
        this.EnsureSettings();
        // Horizontal DPI scale rounded to whole pixels, for example 1.5 gives 2 and 1.25 gives 1.
        int dpiWidth = (int) Math.Round((double) this.editor.DpiScaleFactor.Width, MidpointRounding.AwayFromZero);
        TextBounds characterBounds = viewLine.GetCharacterBounds(position);
        CaretKind caretKind = this.isOverwriteModeActive ? this.overwriteKind : this.insertKind;
        // The configured width is clamped to the range from dpiWidth to 8 × dpiWidth. With
        // dpiWidth 2, a width of 1 becomes 2 and a width of 20 becomes 16.
        int width = Math.Max(dpiWidth, Math.Min(8 * dpiWidth, this.isOverwriteModeActive ? this.overwriteWidth : this.insertWidth));
        // Only a one-pixel caret is widened when zoomed out, and zoom is floored at 0.25. At zoom
        // 0.5 the width becomes ceil(1/0.5) = 2, and at zoom 0.1 it becomes 4.
        if (width == 1)
        {
            double zoomLevel = Math.Max(0.25, (double) viewLine.View.ZoomLevel);
            if (zoomLevel < 1.0)
                width = (int) Math.Ceiling(width / zoomLevel);
        }
        // At a boundary where the previous character's text direction differs, a vertical-line
        // caret takes the previous character's rectangle but keeps the current character's
        // direction flag.
        if (caretKind == CaretKind.VerticalLine && position.Character > 0 && position <= viewLine.EndPosition)
        {
            TextBounds previousBounds = viewLine.GetCharacterBounds(new TextPosition(position.Line, position.Character - 1, false));
            if (previousBounds.IsYValid && characterBounds.IsRightToLeft != previousBounds.IsRightToLeft)
                characterBounds = new TextBounds(previousBounds.Rect, characterBounds.IsRightToLeft);
        }
        // Y values are relative to the line. The underline occupies the bottom `width` pixels of
        // the character cell.
        if (caretKind == CaretKind.HorizontalUnderline)
            return new Rectangle(characterBounds.X, characterBounds.Height - width, characterBounds.Width, width);
        if (caretKind == CaretKind.Block)
            return new Rectangle(characterBounds.X, 0, characterBounds.Width, characterBounds.Height);
        // In right-to-left text the line sits against the right edge of the character.
        if (!characterBounds.IsLeftToRight)
            return new Rectangle(characterBounds.Right - width, 0, width, characterBounds.Height);
        return new Rectangle(characterBounds.X, 0, width, characterBounds.Height);
    }
    public TextPosition? GetPosition(IEditorView view)
    {
        // The position is reported only to the view that set it. Null or any other view gets no
        // caret.
        if (view == null || (object) view != (object) this.view)
            return new TextPosition?();
        return this.position;
    }
    public bool HasCustomColors { get; private set; }
    public void ClearPosition(bool showIfFocused)
    {
        // Repaint of the text views is queued only if a position actually existed.
        if (this.HasPosition)
        {
            this.view = (IEditorView) null;
            this.position = new TextPosition?();
            this.editor.QueueInvalidate(InvalidateMessageFlags.TextViews);
        }
        // Hides the caret and marks blinking paused. If showIfFocused is set and the active view
        // is focused, Show then makes it visible again and restarts blinking.
        this.PauseBlink(false);
        if (showIfFocused && this.editor.ActiveView.HasFocus)
            this.Show();
        ((Control) this.editor).Invalidate();
        this.editor.ResumePainting();
    }
    public void InvalidateSettings()
    {
        // The next read of any setting-backed property reloads everything through EnsureSettings.
        this.defaultColor = new Color();
        this.isSettingsLoaded = false;
    }
    public bool IsBlinking
    {
        get
        {
            // A pending pause counts as not blinking even while the timer is still enabled, so
            // ResetBlink does nothing after a pause.
            return !this.isBlinkPaused ? this.blinkTimer.IsEnabled : false;
        }
    }
    public bool HasPosition
    {
        get
        {
            return this.position.HasValue;
        }
    }
    public bool IsOverwriteModeActive
    {
        get
        {
            this.EnsureSettings();
            return this.isOverwriteModeActive;
        }
    }
    public bool IsVisible
    {
        get
        {
            return this.isVisible;
        }
        private set
        {
            // Assigning the current value queues no repaint.
            if (this.isVisible == value)
                return;
            this.isVisible = value;
            this.editor.QueueInvalidate(InvalidateMessageFlags.DisplayElementsInViewport);
        }
    }
    public void Show()
    {
        this.IsVisible = true;
        this.RestartBlinkTimer();
    }
    public void ResetBlink()
    {
        // Restarts the interval only while blinking, so the caret shows for a full interval before
        // it next hides.
        if (!this.IsBlinking)
            return;
        this.Show();
    }
    public void SetPosition(IEditorView view, TextPosition position)
    {
        TextPosition? currentPosition = this.position;
        // The view is compared by reference. Repaints are queued only when the view or the
        // position changes.
        if ((object) this.view != (object) view || !currentPosition.HasValue || currentPosition.GetValueOrDefault() != position)
        {
            this.view = view;
            this.position = new TextPosition?(position);
            this.editor.QueueInvalidate(InvalidateMessageFlags.TextViews);
            this.editor.QueueInvalidate(InvalidateMessageFlags.DisplayElementsInViewport);
        }
        // The caret stays visible and blinking is paused. The next tick stops the timer, so
        // blinking resumes only after Show.
        this.PauseBlink(true);
        ((Control) this.editor).Invalidate();
        this.editor.ResumePainting();
    }
    public void PauseBlink(bool visible)
    {
        this.isBlinkPaused = true;
        this.IsVisible = visible;
    }
}
