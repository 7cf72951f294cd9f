/*
 * Three generic wrappers pass indicator operations for one tagger type T and tag type
 * TIndicatorTag to a shared IIndicatorManager. They differ in whether they address whole lines,
 * arbitrary text ranges or a single range. TextIndicationState reads caret settings from a
 * SyntaxEditor on demand and drives blinking through a timer callback; a flag set by FreezeCaret
 * makes the next tick stop the timer instead of toggling. Clipboard sends data to the system
 * clipboard, or to a static in-process store when clipboard permission is denied.
 * ScopeSelectionStack expands a range to its enclosing code block and keeps earlier ranges so they
 * can be restored in reverse order.
 */
#define CODE_ANALYSIS

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Security;
using System.Security.Permissions;

#pragma warning disable CS1591
#pragma warning disable 618
#pragma warning disable 1574
#pragma warning disable 436
#pragma warning disable 1573

namespace QuaneniaSoftware.Internal
{
  /// <summary>
  /// Line-based indicator facade: every member forwards to the shared manager, using the type
  /// arguments to select which tagger's indicators are affected.
  /// </summary>
  internal class LineIndicatorManager<T, TIndicatorTag> : ILineIndicatorManager<T, TIndicatorTag>
    where T : class, ICollectionTagger<TIndicatorTag>
    where TIndicatorTag : IIndicatorTag, new()
  {
    // Fields
    private IIndicatorManager indicatorManager;

    // Constructor
    public LineIndicatorManager(IIndicatorManager indicatorManager)
    {
      // Checking here makes a null manager fail at construction rather than on the first forwarded
      // call.
      if (indicatorManager == null)
        throw new ArgumentNullException(EncodedStrings.Get(217124));
      this.indicatorManager = indicatorManager;
    }

    // Properties
    public TagVersionRange<TIndicatorTag> this[TIndicatorTag instance]
    {
      get
      {
        return this.indicatorManager.GetInstance<T, TIndicatorTag>(instance);
      }
    }

    public int Count
    {
      get
      {
        return this.indicatorManager.GetCount<T, TIndicatorTag>();
      }
    }

    internal IIndicatorManager IndicatorManager
    {
      get
      {
        return this.indicatorManager;
      }
    }

    /// <summary>
    /// The new() constraint on TIndicatorTag supplies a default tag when the caller gives none;
    /// Toggle below uses the same pattern.
    /// </summary>
    public TagVersionRange<TIndicatorTag> Add(ITextSnapshotLine line)
    {
      return this.Add(line, new TIndicatorTag());
    }

    public TagVersionRange<TIndicatorTag> Add(ITextSnapshotLine line, TIndicatorTag instance)
    {
      return this.indicatorManager.Add<T, TIndicatorTag>(line, instance);
    }

    public void Clear()
    {
      this.indicatorManager.Clear<T, TIndicatorTag>();
    }

    public TagVersionRange<TIndicatorTag> FindNext(ITextSnapshotLine limit, ITagSearchOptions<TIndicatorTag> searchOptions)
    {
      return this.indicatorManager.FindNext<T, TIndicatorTag>(limit, searchOptions);
    }

    public IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances()
    {
      return this.indicatorManager.GetInstances<T, TIndicatorTag>();
    }

    public IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances(ITextSnapshotLine line)
    {
      return this.indicatorManager.GetInstances<T, TIndicatorTag>(line);
    }

    public bool Remove(TIndicatorTag instance)
    {
      return this.indicatorManager.Remove<T, TIndicatorTag>(instance);
    }

    public int RemoveAll(Predicate<TagVersionRange<TIndicatorTag>> match)
    {
      return this.indicatorManager.RemoveAll<T, TIndicatorTag>(match);
    }

    public TagVersionRange<TIndicatorTag> Toggle(ITextSnapshotLine line)
    {
      return this.Toggle(line, new TIndicatorTag());
    }

    public TagVersionRange<TIndicatorTag> Toggle(ITextSnapshotLine line, TIndicatorTag instance)
    {
      return this.indicatorManager.Toggle<T, TIndicatorTag>(line, instance);
    }
  }

  /// <summary>
  /// Facade for indicators meant to cover one text range at a time, such as a single highlighted
  /// span.
  /// </summary>
  internal class SingleTextRangeIndicatorManager<T, TIndicatorTag> : ISingleTextRangeIndicatorManager<T, TIndicatorTag>
    where T : class, ICollectionTagger<TIndicatorTag>
    where TIndicatorTag : IIndicatorTag, new()
  {
    // Fields
    private IIndicatorManager indicatorManager;

    // Constructor
    public SingleTextRangeIndicatorManager(IIndicatorManager indicatorManager)
    {
      if (indicatorManager == null)
        throw new ArgumentNullException(EncodedStrings.Get(217124));
      this.indicatorManager = indicatorManager;
    }

    // Properties
    public TagVersionRange<TIndicatorTag> this[TIndicatorTag instance]
    {
      get
      {
        return this.indicatorManager.GetInstance<T, TIndicatorTag>(instance);
      }
    }

    internal IIndicatorManager IndicatorManager
    {
      get
      {
        return this.indicatorManager;
      }
    }

    public void Clear()
    {
      this.indicatorManager.Clear<T, TIndicatorTag>();
    }

    /// <summary>
    /// Returns the first range the manager enumerates, or null when there are none; any further
    /// ranges are ignored.
    /// </summary>
    public TagVersionRange<TIndicatorTag> GetInstance()
    {
      IEnumerable<TagVersionRange<TIndicatorTag>> instances = this.indicatorManager.GetInstances<T, TIndicatorTag>();
      foreach (TagVersionRange<TIndicatorTag> value in instances)
        return value;
      return null;
    }

    public TagVersionRange<TIndicatorTag> SetInstance(TextSnapshotRange textRange)
    {
      return this.SetInstance(textRange, new TIndicatorTag());
    }

    /// <summary>
    /// Clearing first means a range set through this method replaces every existing range of this
    /// tagger type instead of being added beside them.
    /// </summary>
    public TagVersionRange<TIndicatorTag> SetInstance(TextSnapshotRange textRange, TIndicatorTag instance)
    {
      this.Clear();
      return this.indicatorManager.Add<T, TIndicatorTag>(textRange, instance);
    }
  }

  /// <summary>
  /// Range-based counterpart of LineIndicatorManager, with the same forwarding members but taking
  /// TextSnapshotRange and offset arguments.
  /// </summary>
  internal class TextRangeIndicatorManager<T, TIndicatorTag> : ITextRangeIndicatorManager<T, TIndicatorTag>
    where T : class, ICollectionTagger<TIndicatorTag>
    where TIndicatorTag : IIndicatorTag, new()
  {
    // Fields
    private IIndicatorManager indicatorManager;

    // Constructor
    public TextRangeIndicatorManager(IIndicatorManager indicatorManager)
    {
      if (indicatorManager == null)
        throw new ArgumentNullException(EncodedStrings.Get(217124));
      this.indicatorManager = indicatorManager;
    }

    // Properties
    public TagVersionRange<TIndicatorTag> this[TIndicatorTag instance]
    {
      get
      {
        return this.indicatorManager.GetInstance<T, TIndicatorTag>(instance);
      }
    }

    public int Count
    {
      get
      {
        return this.indicatorManager.GetCount<T, TIndicatorTag>();
      }
    }

    internal IIndicatorManager IndicatorManager
    {
      get
      {
        return this.indicatorManager;
      }
    }

    public TagVersionRange<TIndicatorTag> Add(TextSnapshotRange textRange)
    {
      return this.Add(textRange, new TIndicatorTag());
    }

    public TagVersionRange<TIndicatorTag> Add(TextSnapshotRange textRange, TIndicatorTag instance)
    {
      return this.indicatorManager.Add<T, TIndicatorTag>(textRange, instance);
    }

    public void Clear()
    {
      this.indicatorManager.Clear<T, TIndicatorTag>();
    }

    /// <summary>
    /// The search limit is an offset here, where the line-based manager takes a line.
    /// </summary>
    public TagVersionRange<TIndicatorTag> FindNext(TextSnapshotOffset limit, ITagSearchOptions<TIndicatorTag> searchOptions)
    {
      return this.indicatorManager.FindNext<T, TIndicatorTag>(limit, searchOptions);
    }

    public IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances()
    {
      return this.indicatorManager.GetInstances<T, TIndicatorTag>();
    }

    public IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances(TextSnapshotRange textRange)
    {
      return this.indicatorManager.GetInstances<T, TIndicatorTag>(textRange);
    }

    public bool Remove(TIndicatorTag instance)
    {
      return this.indicatorManager.Remove<T, TIndicatorTag>(instance);
    }

    public int RemoveAll(Predicate<TagVersionRange<TIndicatorTag>> match)
    {
      return this.indicatorManager.RemoveAll<T, TIndicatorTag>(match);
    }

    public TagVersionRange<TIndicatorTag> Toggle(TextSnapshotRange textRange)
    {
      return this.Toggle(textRange, new TIndicatorTag());
    }

    public TagVersionRange<TIndicatorTag> Toggle(TextSnapshotRange textRange, TIndicatorTag instance)
    {
      return this.indicatorManager.Toggle<T, TIndicatorTag>(textRange, instance);
    }
  }

  /// <summary>
  /// Caret state for one SyntaxEditor: visibility, blink timing, insert and overwrite shape, and an
  /// optional inactive caret position recorded for a specific view.
  /// </summary>
  internal class TextIndicationState
  {
    // Fields
    private int caretBlinkInterval;
    private Color caretColor;
    private CaretKind caretInsertKind;
    private int caretInsertWidth;
    private CaretKind caretOverwriteKind;
    private int caretOverwriteWidth;
    private TextPosition? indicatorPosition;
    private IEditorView indicatorView;
    private bool inOverwriteMode;
    private bool isCaretEnvironmentValid;
    private bool isCaretVisible;
    private qg0 timer;
    private bool trackStateChanged;
    private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor view;

    // Constructor
    public TextIndicationState(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor view)
    {
      // Starting values used until EnsureCaretEnvironmentIsValid copies the view's real settings
      // over them.
      this.caretBlinkInterval = 500;
      this.caretInsertWidth = 1;
      this.caretOverwriteKind = CaretKind.Block;
      this.caretOverwriteWidth = 1;
      if (view == null)
        throw new ArgumentNullException(EncodedStrings.Get(27730));
      this.view = view;
      // Each tick either honours a pending freeze or toggles visibility and reschedules itself.
      // With an interval of 0 it toggles once and is not restarted, so the caret does not blink.
      this.timer = view.vF9().rgh(EncodedStrings.Get(217142), new Action(() =>
      {
        if (this.trackStateChanged)
        {
          this.trackStateChanged = false;
          this.timer.Stop();
        }
        else
        {
          this.IsCaretVisible = !this.IsCaretVisible;
          if (this.caretBlinkInterval <= 0)
            return;
          this.timer.Start(this.caretBlinkInterval);
        }
      }));
    }

    // Properties
    public Color CaretColor
    {
      get
      {
        this.EnsureCaretEnvironmentIsValid();
        return this.caretColor;
      }
    }

    public bool IsIndicatorPositionSet
    {
      get
      {
        return this.indicatorPosition.HasValue;
      }
    }

    public bool IsOverwriteModeActive
    {
      get
      {
        this.EnsureCaretEnvironmentIsValid();
        return this.inOverwriteMode;
      }
    }

    /// <summary>
    /// Reports false once a freeze is pending, even while the timer is still enabled and waiting
    /// for the tick that will stop it.
    /// </summary>
    public bool IsTimerRunning
    {
      get
      {
        return !this.trackStateChanged && this.timer.IsEnabled;
      }
    }

    public bool IsCaretVisible
    {
      get
      {
        return this.isCaretVisible;
      }
      // A repaint is requested only on a real change, so repeated assignments of the same value
      // cost nothing.
      private set
      {
        if (this.isCaretVisible == value)
          return;
        this.isCaretVisible = value;
        this.view.cFL(QsX.CaretRepaint);
      }
    }

    // Methods
    private void RestartTimer()
    {
      // Clearing the freeze flag first makes the next tick toggle the caret instead of stopping
      // the timer.
      this.trackStateChanged = false;
      if (this.caretBlinkInterval <= 0)
        this.timer.Stop();
      else
        this.timer.Start(this.caretBlinkInterval);
    }

    /// <summary>
    /// Builds the caret rectangle inside the line from the character bounds at position. Y is
    /// relative to the line top, so 0 means the top of the line.
    /// </summary>
    public Rectangle CalculateCaretBounds(ITextViewLine viewLine, TextPosition position)
    {
      this.EnsureCaretEnvironmentIsValid();
      SizeF dpiScaleFactor = this.view.DpiScaleFactor;
      // The caret width is clamped between the rounded DPI scale and eight times that scale. At
      // scale 1.5, num1 rounds away from zero to 2, so a configured width of 1 becomes 2 and a
      // width of 30 becomes 16.
      int num1 = (int) Math.Round((double) dpiScaleFactor.Width, MidpointRounding.AwayFromZero);
      TextBounds characterBounds = viewLine.GetCharacterBounds(position);
      CaretKind caretKind = this.inOverwriteMode ? this.caretOverwriteKind : this.caretInsertKind;
      int num2 = Math.Max(num1, Math.Min(8 * num1, this.inOverwriteMode ? this.caretOverwriteWidth : this.caretInsertWidth));
      // This branch runs only when the width ends up at 1. Zooming below 100% widens the caret so
      // it stays visible: zoom 0.5 gives ceil(1/0.5)=2, and because zoom is floored at 0.25 the
      // width is at most 4.
      if (num2 == 1)
      {
        double d = Math.Max(0.25, (double) viewLine.View.ZoomLevel);
        if (d < 1.0)
          num2 = (int) Math.Ceiling((double) num2 / d);
      }
      // For a line caret after the first character, if the previous character's direction differs
      // from the current one, the previous character's rectangle is used with the current
      // direction flag.
      if (caretKind == CaretKind.VerticalLine && position.Character > 0 && position <= viewLine.EndPosition)
      {
        TextBounds characterBounds2 = viewLine.GetCharacterBounds(new TextPosition(position.Line, position.Character - 1, false));
        if (characterBounds2.IsYValid && characterBounds.IsRightToLeft != characterBounds2.IsRightToLeft)
          characterBounds = new TextBounds(characterBounds2.Rect, characterBounds.IsRightToLeft);
      }
      switch (caretKind)
      {
        // The underline sits at the bottom of the character cell and is num2 pixels tall.
        case CaretKind.HorizontalUnderline:
          return new Rectangle(characterBounds.X, characterBounds.Height - num2, characterBounds.Width, num2);
        case CaretKind.Block:
          return new Rectangle(characterBounds.X, 0, characterBounds.Width, characterBounds.Height);
        // A vertical line caret is drawn on the leading edge of the character: the left edge for
        // left-to-right text and the right edge for right-to-left text.
        default:
          if (characterBounds.IsLeftToRight)
            return new Rectangle(characterBounds.X, 0, num2, characterBounds.Height);
          return new Rectangle(characterBounds.Right - num2, 0, num2, characterBounds.Height);
      }
    }

    /// <summary>
    /// A recorded position is returned only for the same view object it was stored with; a
    /// different or null view gets no value.
    /// </summary>
    public TextPosition? GetIndicatorPosition(IEditorView view)
    {
      if (view != null && (object) view == (object) this.indicatorView)
        return this.indicatorPosition;
      return new TextPosition?();
    }

    /// <summary>
    /// Drops any inactive caret and clears the freeze-visible state; FreezeCaret(false) hides the
    /// caret and stops the timer on its next tick. ShowCaret then restarts blinking only when
    /// requested and the active view has focus.
    /// </summary>
    public void HideInactiveCaret(bool showActiveCaret)
    {
      if (this.IsIndicatorPositionSet)
      {
        this.indicatorView = null;
        this.indicatorPosition = new TextPosition?();
        this.view.cFL(QsX.CaretPosition);
      }
      this.FreezeCaret(false);
      if (showActiveCaret && this.view.ActiveView.HasFocus)
        this.ShowCaret();
      ((System.Windows.Forms.Control) this.view).Invalidate();
      this.view.ResumePainting();
    }

    /// <summary>
    /// Forces the next caret query to copy settings from the view again, so color, shape, width and
    /// mode changes take effect.
    /// </summary>
    public void ResetEnvironment()
    {
      this.caretColor = Color.Empty;
      this.isCaretEnvironmentValid = false;
    }

    private void EnsureCaretEnvironmentIsValid()
    {
      if (this.isCaretEnvironmentValid)
        return;
      // Black or white is chosen to contrast with the background, depending on whether the view's
      // default background is light.
      this.caretColor = this.view.ActiveView.IsDefaultBackgroundColorLight ? Color.Black : Color.White;
      // Negative intervals are clamped to 0, which RestartTimer and the tick callback treat as no
      // blinking.
      this.caretBlinkInterval = Math.Max(0, this.view.CaretBlinkInterval);
      this.caretInsertKind = this.view.CaretInsertKind;
      this.caretInsertWidth = this.view.CaretInsertWidth;
      this.caretOverwriteKind = this.view.CaretOverwriteKind;
      this.caretOverwriteWidth = this.view.CaretOverwriteWidth;
      this.inOverwriteMode = this.view.IsOverwriteModeActive;
      this.isCaretEnvironmentValid = true;
    }

    /// <summary>
    /// Does nothing while blinking is stopped or frozen; otherwise it makes the caret visible and
    /// restarts the full interval, so it stays solid right after an action.
    /// </summary>
    public void RestartCaretBlink()
    {
      if (!this.IsTimerRunning)
        return;
      this.ShowCaret();
    }

    /// <summary>
    /// Position-change and repaint notices are raised only when the view or position differs from
    /// what is stored. Either way the caret is frozen visible, so it stops blinking.
    /// </summary>
    public void ShowInactiveCaret(IEditorView view, TextPosition position)
    {
      bool flag = false;
      if ((object) this.indicatorView != (object) view)
        flag = true;
      else if (!this.indicatorPosition.HasValue || this.indicatorPosition.Value != position)
        flag = true;
      if (flag)
      {
        this.indicatorView = view;
        this.indicatorPosition = new TextPosition?(position);
        this.view.cFL(QsX.CaretPosition);
        this.view.cFL(QsX.CaretRepaint);
      }
      this.FreezeCaret(true);
      ((System.Windows.Forms.Control) this.view).Invalidate();
      this.view.ResumePainting();
    }

    public void ShowCaret()
    {
      this.IsCaretVisible = true;
      this.RestartTimer();
    }

    /// <summary>
    /// Visibility changes immediately, but the timer stops only when its next tick sees
    /// trackStateChanged.
    /// </summary>
    public void FreezeCaret(bool visible)
    {
      this.trackStateChanged = true;
      this.IsCaretVisible = visible;
    }
  }

  /// <summary>
  /// Static helpers that choose between the system clipboard and a private in-process store, based
  /// on a permission check.
  /// </summary>
  internal abstract class Clipboard
  {
    // Fields
    private static IDataStore dataStore;
    private static bool? hasPermissionToClipboard;

    // Methods
    public static bool HasPermissionToClipboard()
    {
      // The result is cached in a static field, so the UIPermission demand runs at most once per
      // process.
      if (Clipboard.hasPermissionToClipboard.HasValue)
        return Clipboard.hasPermissionToClipboard.Value;
      Clipboard.hasPermissionToClipboard = new bool?(true);
      try
      {
        new UIPermission(UIPermissionClipboard.AllClipboard).Demand();
      }
      catch (SecurityException)
      {
        Clipboard.hasPermissionToClipboard = new bool?(false);
      }
      return Clipboard.hasPermissionToClipboard.Value;
    }

    /// <summary>
    /// The IDataStore type returned depends on whether the clipboard permission check succeeded.
    /// </summary>
    public static IDataStore CreateDataStore()
    {
      if (Clipboard.HasPermissionToClipboard())
        return new KsU();
      return new Wgi();
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static IDataStore TryGetFromSystemClipboard()
    {
      // Without permission, callers get whatever TrySetToSystemClipboard last stored, which is
      // null if nothing has been stored.
      if (!Clipboard.HasPermissionToClipboard())
        return Clipboard.dataStore;
      try
      {
        // Clipboard access can fail, for example when another process holds the clipboard or the
        // thread is not STA. Such SystemExceptions become a null result rather than propagating.
        return new KsU(System.Windows.Forms.Clipboard.GetDataObject());
      }
      catch (SystemException)
      {
      }
      return null;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static bool TrySetToSystemClipboard(IDataStore dataStore)
    {
      if (dataStore == null)
        return false;
      if (!Clipboard.HasPermissionToClipboard())
      {
        // Without permission the store is kept only inside this process, and true still signals
        // success.
        Clipboard.dataStore = dataStore;
        return true;
      }
      // A store that cannot produce a data object reports false without touching the system
      // clipboard.
      System.Windows.Forms.IDataObject dataObject = dataStore.ToDataObject();
      if (dataObject != null)
      {
        try
        {
          // Passing true asks Windows Forms to keep the data on the clipboard after the
          // application exits.
          System.Windows.Forms.Clipboard.SetDataObject((object) dataObject, true);
        }
        catch (SystemException)
        {
          return false;
        }
      }
      return dataObject != null;
    }
  }

  /// <summary>
  /// Remembers the scopes selected before each expansion so repeated expand and shrink steps can
  /// walk back in reverse order.
  /// </summary>
  internal class ScopeSelectionStack
  {
    // Fields
    private Stack<TextSnapshotRange> stack;

    // Methods
    public void Clear()
    {
      // Dropping the stack rather than emptying it lets PushInternal recreate it on demand and
      // keeps the null-means-empty rule.
      this.stack = null;
    }

    public TextSnapshotRange Pop()
    {
      return this.PopInternal();
    }

    /// <summary>
    /// The current scope is saved only when an enclosing block was found. If expansion yields
    /// Deleted, nothing is pushed and Deleted is returned, so later pops stay matched.
    /// </summary>
    public TextSnapshotRange Push(TextSnapshotRange currentScope)
    {
      TextSnapshotRange result = ScopeSelectionStack.GetExpandedScope(currentScope);
      if (!result.IsDeleted)
      {
        this.PushInternal(currentScope);
        return result;
      }
      return result;
    }

    /// <summary>
    /// Returns TextSnapshotRange.Deleted when the input is deleted or when the document has no
    /// language or code block finder; otherwise the finder's containing range is returned.
    /// </summary>
    private static TextSnapshotRange GetExpandedScope(TextSnapshotRange currentScope)
    {
      if (!currentScope.IsDeleted)
      {
        ICodeDocument document = currentScope.Snapshot.Document as ICodeDocument;
        if (document != null && document.Language != null)
        {
          ICodeBlockFinder codeBlockFinder = document.Language.GetCodeBlockFinder();
          if (codeBlockFinder != null)
            return codeBlockFinder.FindContaining(currentScope);
        }
      }
      return TextSnapshotRange.Deleted;
    }

    private void PushInternal(TextSnapshotRange item)
    {
      if (this.stack == null)
        this.stack = new Stack<TextSnapshotRange>();
      this.stack.Push(item);
    }

    /// <summary>
    /// The stack is set to null as soon as it empties, so a non-null stack always has an item and
    /// Pop cannot throw. With nothing stored, the result is Deleted.
    /// </summary>
    private TextSnapshotRange PopInternal()
    {
      if (this.stack != null)
      {
        TextSnapshotRange textSnapshotRange = this.stack.Pop();
        if (this.stack.Count == 0)
          this.Clear();
        return textSnapshotRange;
      }
      return TextSnapshotRange.Deleted;
    }
  }

}
