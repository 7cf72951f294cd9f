/*
 * Tracks whether and where the text caret of a SyntaxEditor is drawn, and drives its blinking
 * through a view-manager timer. Initialize reads caret settings from the editor on first use and
 * caches them until Reset. The ShowCaret and HideCaret overloads record the caret's view and
 * position and raise update-level flags so the editor repaints. Timer ticks flip IsCaretDisplayed
 * at the blink interval. GetCaretBounds turns a character's bounds into the caret rectangle for
 * the current insert or overwrite shape.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
  internal class StandardTextCaretPainter
  {
    private int blinkInterval = 500;
    private Color caretColor;
    private CaretKind insertCaretKind;
    private int insertCaretWidth = 1;
    private bool isCaretDisplayed;
    private bool isCaretInitialized;
    /// <summary>
    /// When true, the next timer tick stops the timer instead of toggling visibility.
    /// ShowCaret(bool) sets it and DoUpdateBlinkTimer clears it.
    /// </summary>
    private bool isCaretToggleTimerEnabled;
    private bool isOverwriteModeActive;
    private TextPosition? lastCaretPosition;
    private IEditorView lastCaretView;
    private CaretKind overwriteCaretKind = CaretKind.Block;
    private int overwriteCaretWidth = 1;
    private ViewManagerTimer timer;
    private SyntaxEditor editor;

    public StandardTextCaretPainter(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor)
    {
      if (editor == null)
        throw new ArgumentNullException(nameof (editor));
      this.editor = editor;
      this.timer = editor.ViewManager.AddTimer("TextCaretPainterTimer", new Action(this.DoTimerTick));
    }

    /// <summary>
    /// Reset clears isCaretInitialized, so the next property or bounds call rereads every setting.
    /// A negative blink interval is clamped to 0, which turns off blinking. The caret is black on a
    /// light view background and white otherwise.
    /// </summary>
    private void Initialize()
    {
      if (this.isCaretInitialized)
        return;
      this.blinkInterval = Math.Max(0, this.editor.CaretBlinkInterval);
      this.isOverwriteModeActive = this.editor.IsOverwriteModeActive;
      this.insertCaretWidth = this.editor.CaretInsertWidth;
      this.overwriteCaretWidth = this.editor.CaretOverwriteWidth;
      this.insertCaretKind = this.editor.CaretInsertKind;
      this.overwriteCaretKind = this.editor.CaretOverwriteKind;
      this.isCaretInitialized = true;
      this.caretColor = !this.editor.ActiveView.IsDefaultBackgroundColorLight ? Color.White : Color.Black;
    }

    /// <summary>
    /// In blinking mode, each tick inverts visibility and re-arms the timer for another interval.
    /// After ShowCaret(bool), the next tick stops the timer so the caret keeps its state.
    /// </summary>
    private void DoTimerTick()
    {
      if (this.isCaretToggleTimerEnabled)
      {
        this.isCaretToggleTimerEnabled = false;
        this.timer.Stop();
      }
      else
      {
        this.IsCaretDisplayed = !this.IsCaretDisplayed;
        if (this.blinkInterval <= 0)
          return;
        this.timer.Start(this.blinkInterval);
      }
    }

    /// <summary>
    /// Restarting the timer makes a fresh blink cycle begin here.
    /// </summary>
    private void DoUpdateBlinkTimer()
    {
      this.isCaretToggleTimerEnabled = false;
      if (this.blinkInterval <= 0)
        this.timer.Stop();
      else
        this.timer.Start(this.blinkInterval);
    }

    public Color CaretColor
    {
      get
      {
        this.Initialize();
        return this.caretColor;
      }
    }

    public Rectangle GetCaretBounds(ITextViewLine line, TextPosition position)
    {
      this.Initialize();
      // The DPI factor is rounded, and the width is clamped between that factor and eight times
      // it. For example, a factor of 1.5 rounds to 2, so a width of 1 becomes max(2, min(16, 1)) =
      // 2.
      int val1_1 = (int) Math.Round((double) this.editor.DpiScaleFactor.Width, MidpointRounding.AwayFromZero);
      TextBounds textBounds1 = line.GetCharacterBounds(position);
      CaretKind caretKind = this.isOverwriteModeActive ? this.overwriteCaretKind : this.insertCaretKind;
      int val2 = Math.Max(val1_1, Math.Min(8 * val1_1, this.isOverwriteModeActive ? this.overwriteCaretWidth : this.insertCaretWidth));
      // A one-pixel caret is widened when zoomed out, with zoom floored at 0.25. At 0.5 zoom the
      // width is ceil(1 / 0.5) = 2. At 0.1 zoom it is ceil(1 / 0.25) = 4.
      if (val2 == 1 && line.View.ZoomLevel < 1f)
      {
        double d = Math.Max(0.25, (double) line.View.ZoomLevel);
        if (d < 1.0)
          val2 = (int) Math.Ceiling((double) val2 / d);
      }
      // At a boundary where text direction changes, a block caret takes the previous character's
      // rectangle but keeps the current direction flag.
      if (caretKind == CaretKind.Block && position.Character > 0 && position <= line.EndPosition)
      {
        TextBounds characterBounds = line.GetCharacterBounds(new TextPosition(position.Line, position.Character - 1, false));
        if (characterBounds.IsYValid && textBounds1.IsRightToLeft != characterBounds.IsRightToLeft)
          textBounds1 = new TextBounds(characterBounds.Rect, textBounds1.IsRightToLeft);
      }
      // A block caret fills the character and an underline takes the bottom width pixels. Any
      // other kind is a vertical bar at the leading edge: left for left-to-right text, right for
      // right-to-left text.
      switch (caretKind)
      {
        case CaretKind.Block:
          return new Rectangle(textBounds1.X, 0, textBounds1.Width, textBounds1.Height);
        case CaretKind.HorizontalUnderline:
          return new Rectangle(textBounds1.X, textBounds1.Height - val2, textBounds1.Width, val2);
        default:
          if (textBounds1.IsLeftToRight)
            return new Rectangle(textBounds1.X, 0, val2, textBounds1.Height);
          return new Rectangle(textBounds1.Right - val2, 0, val2, textBounds1.Height);
      }
    }

    public TextPosition? GetCaretPosition(IEditorView view)
    {
      // A position is reported only for the view that last received the caret.
      if (view != null && view == this.lastCaretView)
        return this.lastCaretPosition;
      return new TextPosition?();
    }

    /// <summary>
    /// Clearing the position hides the caret and arms a stop of blinking. If requested and the
    /// active view has focus, ShowCaret() then shows it again and restarts blinking.
    /// </summary>
    public void HideCaret(bool showIfFocused)
    {
      if (this.HasCaretPosition)
      {
        this.lastCaretView = (IEditorView) null;
        this.lastCaretPosition = new TextPosition?();
        this.editor.SetUpdateLevelFlags(UpdateLevelFlags.CaretPosition);
      }
      this.ShowCaret(false);
      if (showIfFocused && this.editor.ActiveView.HasFocus)
        this.ShowCaret();
      this.editor.Invalidate();
      this.editor.ResumePainting();
    }

    public void Reset()
    {
      this.caretColor = Color.Empty;
      this.isCaretInitialized = false;
    }

    /// <summary>
    /// True only while the timer runs for blinking, not while a stop is pending.
    /// </summary>
    public bool IsCaretActive
    {
      get
      {
        if (this.isCaretToggleTimerEnabled)
          return false;
        return this.timer.IsEnabled;
      }
    }

    public bool HasCaretPosition => this.lastCaretPosition.HasValue;

    public bool IsOverwriteModeActive
    {
      get
      {
        this.Initialize();
        return this.isOverwriteModeActive;
      }
    }

    public bool IsCaretDisplayed
    {
      get => this.isCaretDisplayed;
      // A repaint is requested only when visibility actually changes.
      private set
      {
        if (this.isCaretDisplayed == value)
          return;
        this.isCaretDisplayed = value;
        this.editor.SetUpdateLevelFlags(UpdateLevelFlags.Light);
      }
    }

    public void RefreshCaret()
    {
      if (!this.IsCaretActive)
        return;
      this.ShowCaret();
    }

    public void ShowCaret()
    {
      this.IsCaretDisplayed = true;
      this.DoUpdateBlinkTimer();
    }

    public void ShowCaret(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view, TextPosition position)
    {
      // Update flags are raised only when the view or position changed. ShowCaret(true) still
      // makes the caret visible and arms a stop of blinking.
      if (this.lastCaretView != view || !this.lastCaretPosition.HasValue || this.lastCaretPosition.GetValueOrDefault() != position)
      {
        this.lastCaretView = view;
        this.lastCaretPosition = new TextPosition?(position);
        this.editor.SetUpdateLevelFlags(UpdateLevelFlags.CaretPosition);
        this.editor.SetUpdateLevelFlags(UpdateLevelFlags.Light);
      }
      this.ShowCaret(true);
      this.editor.Invalidate();
      this.editor.ResumePainting();
    }

    public void ShowCaret(bool isDisplayed)
    {
      this.isCaretToggleTimerEnabled = true;
      this.IsCaretDisplayed = isDisplayed;
    }
  }
}
