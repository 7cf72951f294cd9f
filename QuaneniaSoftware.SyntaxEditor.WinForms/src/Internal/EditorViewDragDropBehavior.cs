namespace QuaneniaSoftware.Internal;
 
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Input;
using QuaneniaSoftware.Text;
 
/// <summary>
/// Provides default support for drag-and-drop operations.
/// </summary>
internal class EditorViewDragDropBehavior {
  
  private bool isDragActive;
  private readonly SyntaxEditor syntaxEditor;
  /// <summary>
  /// The temporary <see cref="EditorView"/> that was last drag-entered.
  /// </summary>
  private EditorView? tempView;
  
  /// <summary>
  /// Initializes a new instance of the <see cref="EditorViewDragDropBehavior"/> class.
  /// </summary>
  /// <param name="syntaxEditor">The target <see cref="SyntaxEditor"/> instance.</param>
  public EditorViewDragDropBehavior(SyntaxEditor syntaxEditor) {
    this.syntaxEditor = syntaxEditor ?? throw new ArgumentNullException(nameof(syntaxEditor));
  
    // Drops are enabled here so the hooked drag events are raised.
    syntaxEditor.AllowDrop = true;
  
    this.HookEvents();
  }
  
  /// <summary>
  /// Creates a new <see cref="PasteDragDropEventArgs"/> instance representing the specified paste or drag/drop action.
  /// </summary>
  /// <param name="view">The <see cref="EditorView"/> workings with the action.</param>
  /// <param name="action">The paste or drag/drop action to fire.</param>
  /// <param name="e">The <see cref="DragEventArgs"/> instance being handled.</param>
  /// <returns>A new <see cref="PasteDragDropEventArgs"/> instance representing the specified paste or drag/drop action.</returns>
  private PasteDragDropEventArgs CreatePasteDragDropEventArgs(EditorView view, PasteDragDropAction action, DragEventArgs e) {
    var wrapper = this.CreateWrapperDataStore(view, e);
  
    var allowedEffects = GetDragDropAllowedEffects(e);
    // Move is preferred over Copy when the source allows both; later checks can only lower the
    // effect to None.
    if (allowedEffects.HasFlag(DragDropEffects.Move))
      SetDragDropEffects(e, DragDropEffects.Move);
    else if (allowedEffects.HasFlag(DragDropEffects.Copy))
      SetDragDropEffects(e, DragDropEffects.Copy);
    else
      SetDragDropEffects(e, DragDropEffects.None);
  
    if (GetDragDropEffects(e) != DragDropEffects.None) {
      // Make sure there's data to paste
      if (string.IsNullOrEmpty(wrapper.Text))
        SetDragDropEffects(e, DragDropEffects.None);
      else {
        if (wrapper.IsDestinationReadOnly) {
          // The destination document is read-only
          SetDragDropEffects(e, DragDropEffects.None);
        }
        else if (action != PasteDragDropAction.DragEnter) {
          // Make sure the drop location is in the text area
          if (!wrapper.IsOverTextArea)
            SetDragDropEffects(e, DragDropEffects.None);
          else if (wrapper.Location.IsEmpty)
            SetDragDropEffects(e, DragDropEffects.None);
          else {
            // Double-check that the destination isn't readonly
            if (wrapper.IsLocationReadOnly)
              SetDragDropEffects(e, DragDropEffects.None);
            else {
              // Double-check that the text isn't dropped into the ranges being dragged
              if (wrapper.IsFromSameEditor && wrapper.TextRanges != null) {
                var offset = view.CurrentSnapshot.PositionToOffset(wrapper.Location);
                // For a same-editor drag, refuses a drop whose offset falls inside any range being
                // dragged, so text is never moved into itself.
                if (wrapper.TextRanges.Any(range => range.Contains(offset)))
                  SetDragDropEffects(e, DragDropEffects.None);
              }
            }
          }
        }
      }
    }
  
    return new PasteDragDropEventArgs(action, e, wrapper.Text);
  }
  
  /// <summary>
  /// Creates a new <see cref="DragDropData"/> instance representing a dragged or dropped data store.
  /// </summary>
  /// <param name="view">The <see cref="EditorView"/> workings with the action.</param>
  /// <param name="e">The <see cref="DragEventArgs"/> instance being drag-and-dropped.</param>
  /// <returns>A new <see cref="DragDropData"/> instance representing a dragged or dropped data store.</returns>
  private DragDropData CreateWrapperDataStore(EditorView view, DragEventArgs e) {
    // Wrap the event's data
    var dataStore = new DataStore(e.Data);
    var text = dataStore.GetText();
  
    var wrapper = new DragDropData();
    wrapper.DataStore = dataStore;
    wrapper.Point = GetEditorViewLocationOrigin(view, e);
    wrapper.Location = GetEditorViewLocation(view, e);
    wrapper.Text = text;
  
    // Determine if the data comes from this editor
    wrapper.IsFromSameEditor = !IsDragDropRepresentedByCompatibleType(view, dataStore);
  
    var sourceRanges = dataStore.GetSourceTextRanges();
    if (sourceRanges != null) {
      wrapper.LocationRange = sourceRanges.Item1;
      wrapper.TextRanges = sourceRanges.Item2;
    }
  
    if (view != null) {
      // Check the destination location
      var result = this.GetEditorViewHitTest(this.GetPointFromDragEventArgs(e), false);
      wrapper.IsOverTextArea = result.Type == HitTestResultType.ViewTextArea ||
           result.Type == HitTestResultType.ViewTextAreaOverCharacter ||
           result.Type == HitTestResultType.ViewTextAreaOverIntraLineSpacer ||
           result.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer ||
           result.Type == HitTestResultType.ViewTextAreaOverLine;
  
      // Determine if the destination is readonly
      wrapper.IsDestinationReadOnly = view.SyntaxEditor.Document.IsReadOnly;
  
      if (wrapper.IsDestinationReadOnly)
        wrapper.IsLocationReadOnly = true;
      else {
        var location = wrapper.Location;
        if (!location.IsEmpty) {
          // Ensure that the location isn't readonly
          var textRange = new TextRange(view.PositionToOffset(wrapper.Location));
          wrapper.IsLocationReadOnly = view.SyntaxEditor.Document.IsTextRangeReadOnly(textRange);
        }
      }
    }
  
    return wrapper;
  }
  
  /// <summary>
  /// Returns the text position in a <see cref="EditorView"/> for the specified drag-and-drop location.
  /// </summary>
  /// <param name="view">The <see cref="EditorView"/> workings with the action.</param>
  /// <param name="e">The <see cref="DragEventArgs"/> instance being drag-and-dropped.</param>
  /// <returns>The text position in a <see cref="EditorView"/> for the specified drag-and-drop location.</returns>
  private static TextPosition GetEditorViewLocation(EditorView view, DragEventArgs e) {
    var location = GetEditorViewLocationOrigin(view, e);
  
    return view.LocationToPosition(location, LocationToPositionAlgorithm.BestFit);
  }
  
  /// <summary>
  /// Returns the location in the text area of a <see cref="EditorView"/> for the specified drag-and-drop location.
  /// </summary>
  /// <param name="view">The <see cref="EditorView"/> workings with the action.</param>
  /// <param name="e">The <see cref="DragEventArgs"/> instance being drag-and-dropped.</param>
  /// <returns>The location in the text area of a <see cref="EditorView"/> for the specified drag-and-drop location.</returns>
  private static Point GetEditorViewLocationOrigin(EditorView view, DragEventArgs e) {
    var location = new Point(e.X, e.Y);
    location = view.SyntaxEditor.PointToClient(location);
    location = view.SyntaxEditor.TransformToDescendant(view).Transform(location);
    return view.TransformToTextArea(location);
  }
  
  /// <summary>
  /// Sets whether the editor of the specified view can accept a drag-and-drop.
  /// </summary>
  /// <param name="view">The <see cref="EditorView"/> workings with the action.</param>
  /// <param name="value">The new value.</param>
  private static void SetEditorViewCanAcceptDragDrop(IEditorView view, bool value) {
    SetSyntaxEditorCanAcceptDragDrop(view.SyntaxEditor, value);
  }
  
  private static void SetSyntaxEditorCanAcceptDragDrop(SyntaxEditor editor, bool value) {
    editor.GetDragDropState().SetCanAcceptDragDrop(value);
  }
  
  /// <summary>
  /// Determines if the dragged data originates from a document other than the one of the specified view.
  /// </summary>
  /// <param name="view">The <see cref="EditorView"/> workings with the action.</param>
  /// <param name="dataStore">The <see cref="IDataStore"/> being drag-and-dropped.</param>
  /// <returns>
  /// Returns <see langword="true"/> if the dragged data doesn't originate from the view's document; otherwise, <see langword="false"/>.
  /// </returns>
  private static bool IsDragDropRepresentedByCompatibleType(IEditorView view, IDataStore dataStore) {
    var syntaxEditorId = view.SyntaxEditor.Document.UniqueId.ToString();
    var dragInstanceId = dataStore.GetData(typeof(string)) as string;
  
    return dragInstanceId != syntaxEditorId;
  }
  
  private void OnDragEnter(EditorView view, DragEventArgs e) {
    // Get the effects that should be used
    var dragDropEffect = GetDragDropEffect(this.GetPasteDragDropEventArgs(view, PasteDragDropAction.DragEnter, e).DragEventArgs);
    // A drag rejected on enter stays inactive, so DragOver and DragDrop refuse it until a new
    // DragEnter.
    this.isDragActive = dragDropEffect != DragDropEffects.None;
  
    // Fail if this drag and drop event should be ignored
    if (!this.isDragActive)
      SetDragDropEffects(e, DragDropEffects.None);
  }
  
  private void OnDragLeave(EditorView view, DragEventArgs e) {
    SetEditorViewCanAcceptDragDrop(view, true);
  
    this.isDragActive = false;
  }
  
  private void OnDragOver(EditorView view, DragEventArgs e) {
    var dragDropEffects = DragDropEffects.None;
  
    if (this.isDragActive) {
      var dataStore = this.CreateWrapperDataStore(view, e);
  
      if (dataStore.IsOverTextArea) {
        // Ensure that scrolling occurs if drag is near edge of editor
        this.ScrollEditorViewIfNecessary(view, e);
  
        // Scrolls so the drop position is visible after any edge scrolling.
        view.Scrolling.ScrollToPosition(dataStore.Location, false);
      }
  
      view.SyntaxEditor.GetIntelliPrompt().DismissIntelliPrompt(view, false);
  
      // Make sure event data is present
      if (e.Data is not null) {
        this.GetPasteDragDropEventArgs(view, PasteDragDropAction.DragOver, e);
        dragDropEffects = GetDragDropEffect(e);
      }
  
      // When the drop is refused, the editor is told it cannot accept drops; otherwise the shown
      // drop location follows the pointer.
      if (dragDropEffects != DragDropEffects.None)
        UpdateDropLocation(view, dataStore.Location);
      else
        SetEditorViewCanAcceptDragDrop(view, false);
    }
  
    // Effects stay None whenever no drag is active or the data is missing.
    SetDragDropEffects(e, dragDropEffects);
  }
  
  private void OnDragDrop(EditorView view, DragEventArgs e) {
    try {
      // Fail if this event should be ignored
      if (!this.isDragActive) {
        SetDragDropEffects(e, DragDropEffects.None);
        return;
      }
  
      // Make sure event data is present
      if (e.Data is null) {
        SetDragDropEffects(e, DragDropEffects.None);
        return;
      }
  
      // Reads the effect left on the event after the editor handled the args, not the value
      // returned by them.
      var pasteDragDropEventArgs = this.GetPasteDragDropEventArgs(view, PasteDragDropAction.DragDrop, e);
      var dragDropEffects = GetDragDropEffect(e);
      if (dragDropEffects == DragDropEffects.None) {
        SetDragDropEffects(e, DragDropEffects.None);
        return;
      }
  
      var dataStore = this.CreateWrapperDataStore(view, e);
      // Uses the text from the args, which editor handlers may have replaced.
      dataStore.Text = pasteDragDropEventArgs.Text;
      view.SyntaxEditor.GetIntelliPrompt().DismissIntelliPrompt(view, false);
  
      var editorViewTextChangeOptions = new EditorViewTextChangeOptions(view) {
        CheckReadOnly = true,
        IsBlock = dataStore.TextKind == DataStoreTextKind.Block,
        SelectInsertedText = view.SyntaxEditor.IsDragDropTextReselectEnabled
      };
  
      // Checked after the handlers ran, since they may have cleared the text.
      if (string.IsNullOrEmpty(dataStore.Text)) {
        SetDragDropEffects(e, DragDropEffects.None);
        return;
      }
  
      var location = new TextSnapshotOffset(view.CurrentSnapshot, view.CurrentSnapshot.PositionToOffset(dataStore.Location));
  
      // A move within the same editor deletes the selected source text first, inside one selection
      // batch so the caret does not scroll, then marks the insertion to merge with that delete as
      // one change.
      if (dataStore.IsFromSameEditor && dragDropEffects == DragDropEffects.Move) {
        using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret)) {
          view.DeleteSelectedText(TextChangeTypes.DragAndDrop, editorViewTextChangeOptions);
          editorViewTextChangeOptions.CanMergeIntoPreviousChange = true;
        }
  
        // Repair offset because of delete
        location = location.TranslateTo(view.CurrentSnapshot, TextOffsetTrackingMode.Negative);
  
        // The source text has already been removed
        dragDropEffects = DragDropEffects.Copy;
      }
  
      view.Selection.StartOffset = location.Offset;
      view.ReplaceSelectedText(TextChangeTypes.DragAndDrop, dataStore.Text, editorViewTextChangeOptions);
      SetDragDropEffects(e, dragDropEffects);
    }
    finally {
      // Always clears the active drag and restores drop acceptance, even on early return or
      // exception.
      this.isDragActive = false;
  
      SetEditorViewCanAcceptDragDrop(view, true);
    }
  }
  
  private void OnPerformEffect(EditorView view, DragDropEffects effect) {
    if (effect == DragDropEffects.None)
      view.Activate();
    else if (effect == DragDropEffects.Move)
      view.DeleteSelectedText(TextChangeTypes.DragAndDrop);
  }
  
  private void ScrollEditorViewIfNecessary(EditorView view, DragEventArgs e) {
    // Determine the location
    var location = GetEditorViewLocationOrigin(view, e);
  
    var textArea = view.TextArea;
    if (textArea == null)
      return;
  
    // Vertical edge scrolling needs a text area taller than 40, so the 20-unit top and bottom
    // bands do not overlap.
    if (textArea.ActualHeight > 40) {
      var visibleViewLines = view.VisibleViewLines;
      if (visibleViewLines != null) {
        if (visibleViewLines.Count > 0) {
          var topViewLine = visibleViewLines[0];
          // Scrolls up only when the first visible line does not start at offset 0, so nothing
          // happens at the document top.
          if (location.Y <= 20 && topViewLine.StartOffset > 0) {
            // Close to the top, scroll text up
            view.Scrolling.ScrollUp(false);
          }
          else {
            var bottomViewLine = visibleViewLines[visibleViewLines.Count - 1];
            if (location.Y > textArea.ActualHeight - 20) {
              // Close to the bottom
              if (bottomViewLine.EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length) {
                // Scroll text down
                view.Scrolling.ScrollDown(false);
              }
            }
          }
        }
      }
    }
  
    if (textArea.ActualWidth > 40) {
      // See if we should scroll left/right
      var scrollState = view.ScrollState;
      // The location is offset by the horizontal scroll amount before being compared with the
      // 20-unit left band.
      if (location.X - scrollState.HorizontalAmount <= 20) {
        // Close to the left edge
        scrollState = view.ScrollState;
        if (scrollState.HorizontalAmount > 0) {
          // Scroll text left
          view.Scrolling.ScrollLeft();
          // Returns after scrolling left so the right edge is not also tested in the same pass.
          return;
        }
      }
  
      scrollState = view.ScrollState;
      if (location.X - scrollState.HorizontalAmount > textArea.ActualWidth - 20) {
        // Close to the right edge, test if there's more to scroll
        scrollState = view.ScrollState;
        if (scrollState.HorizontalAmount < view.Scrolling.GetMaximumHorizontalAmount()) {
          var position = view.LocationToPosition(location, LocationToPositionAlgorithm.Absolute);
          // Scrolls right only when the pointer maps to a real text position, so empty space past
          // line ends does not scroll.
          if (!position.IsEmpty) {
            // Scroll text right
            view.Scrolling.ScrollRight();
          }
        }
      }
    }
  }
  
  /// <summary>
  /// Returns the <see cref="EditorViewHitTestResult"/> associated with the specified drag-and-drop location.
  /// </summary>
  /// <param name="location">The location of the drag-and-drop operation.</param>
  /// <param name="hitTestContent"><see langword="true"/> if the result should contain 'hit-test' information; otherwise, <see langword="false"/>.</param>
  /// <returns>An <see cref="EditorViewHitTestResult"/> instance for the specified drag-and-drop location.</returns>
  private EditorViewHitTestResult GetEditorViewHitTest(Point location, bool hitTestContent) => new(this.syntaxEditor, location, hitTestContent);
  
  private PasteDragDropEventArgs GetPasteDragDropEventArgs(EditorView view, PasteDragDropAction action, DragEventArgs e) {
    var result = this.CreatePasteDragDropEventArgs(view, action, e);
    // The editor sees the args before the effect is read back, so its handlers can change the
    // effect or the text.
    view.SyntaxEditor.OnPastingDragDrop(result);
    return result;
  }
  
  /// <summary>
  /// Returns the <see cref="DragDropEffects"/> to use for the specified <see cref="DragEventArgs" />.
  /// </summary>
  /// <param name="e">The <see cref="DragEventArgs"/> instance being handled.</param>
  /// <returns>The <see cref="DragDropEffects"/> to use for the specified <see cref="DragEventArgs" />.</returns>
  private static DragDropEffects GetDragDropEffect(DragEventArgs e) {
    var allowedEffect = GetDragDropAllowedEffects(e);
    var defaultEffect = GetDragDropEffects(e);
  
    if (defaultEffect == DragDropEffects.None)
      return DragDropEffects.None;
    
    bool copyControlPressed;
    // Holding Control forces Copy; otherwise a Copy effect already set by earlier handling is
    // kept.
    if ((KeyboardHelper.GetModifierKeys() & ModifierKeys.Control) == ModifierKeys.Control)
      copyControlPressed = true;
    else
      copyControlPressed = defaultEffect == DragDropEffects.Copy;
  
    // Move is returned only when Copy is not requested and the source allows Move; otherwise Copy
    // if allowed, else None.
    if (!copyControlPressed && allowedEffect.HasFlag(DragDropEffects.Move))
      return DragDropEffects.Move;
    
    return allowedEffect.HasFlag(DragDropEffects.Copy) ? DragDropEffects.Copy : DragDropEffects.None;
  }
  
  /// <summary>
  /// Returns the mouse location for the specified drag-and-drop operation in client coordinates.
  /// </summary>
  /// <param name="e">The <see cref="DragEventArgs"/> instance being handled.</param>
  /// <returns>The mouse location for the specified drag-and-drop operation in client coordinates.</returns>
  private Point GetPointFromDragEventArgs(DragEventArgs e) => this.syntaxEditor.PointToClient(new Point(e.X, e.Y));
  
  private EditorView? GetViewFromDragEventArgs(DragEventArgs e) => this.GetEditorViewHitTest(this.GetPointFromDragEventArgs(e), true).View as EditorView;
  
  /// <summary>
  /// Updates the drop location shown in the editor of the specified view.
  /// </summary>
  /// <param name="view">The <see cref="IEditorView"/> workings with the action.</param>
  /// <param name="location">The <see cref="TextPosition"/> of the drop location.</param>
  private static void UpdateDropLocation(IEditorView view, TextPosition location) => view.SyntaxEditor.GetDragDropState().UpdateDropLocation(view, location);
  
  /// <summary>
  /// Handles pointer movement that could potentially initiate a drag and drop operation.
  /// </summary>
  /// <param name="view">The <see cref="EditorView"/> raising the event.</param>
  /// <param name="e">The <see cref="InputPointerEventArgs"/> instance being handled.</param>
  public void HandleInputPointerMoved(EditorView view, InputPointerEventArgs e) {
    // Test for a selection
    if (view.Selection.Ranges.Count != 1)
      return;
    if (view.Selection.IsZeroLength)
      return;
  
    // Dragging is skipped when drag-and-drop is not permitted.
    if (!PermissionHelper.IsDragDropAllowed()) return;
  
    // Close IntelliPrompt sessions, if any
    view.SyntaxEditor.IntelliPrompt.CloseAllSessions();
  
    // Get the data to drag
    var dataStore = new DataStore();
    dataStore.SetText(view.SelectedText, view.Selection.Mode == SelectionModes.Block ? DataStoreTextKind.Block : DataStoreTextKind.Stream);
    // Records the source ranges so a drop back into this editor can be refused inside them.
    dataStore.SetSourceTextRanges(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
    dataStore.SetSourceId(view);
  
    var cutCopyDragEventArgs = new CutCopyDragEventArgs(CutCopyDragAction.Drag, dataStore);
  
    view.SyntaxEditor.OnCuttingCopyingDrag(cutCopyDragEventArgs);
  
    // Start the drag drop operation
    this.OnStartDragDrop(view, e, dataStore);
  }
  
  /// <summary>
  /// Called when drag and drop is being initiated.
  /// </summary>
  /// <param name="view">The <see cref="EditorView"/> raising the event.</param>
  /// <param name="e">The <see cref="InputPointerEventArgs"/> instance being handled.</param>
  /// <param name="dataStore">The <see cref="IDataStore"/> containing the data to transfer.</param>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
  public void OnStartDragDrop(EditorView view, InputPointerEventArgs e, IDataStore dataStore) {
    var permittedEffects = DragDropEffects.None;
    try {
      // Copy is always offered; Move is offered only when the selection is not read-only, so
      // read-only text is never removed.
      var allowedEffects = DragDropEffects.Copy | (view.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move);
      permittedEffects = view.SyntaxEditor.DoDragDrop(dataStore.ToDataObject(), allowedEffects);
    }
    catch (SecurityException) {
    }
  
    // A None result reactivates the view; a Move result deletes the still-selected source text,
    // since the target only inserted it.
    this.OnPerformEffect(view, permittedEffects);
  }
  
  /// <summary>
  /// Hooks events associated with this instance.
  /// </summary>
  private void HookEvents() {
    this.syntaxEditor.DragEnter += this.OnSyntaxEditorDragEnter;
    this.syntaxEditor.DragLeave += this.OnSyntaxEditorDragLeave;
    this.syntaxEditor.DragOver += this.OnSyntaxEditorDragOver;
    this.syntaxEditor.DragDrop += this.OnSyntaxEditorDragDrop;
  }
  
  /// <summary>
  /// Handles the <see cref="Control.DragDrop"/> event.
  /// </summary>
  /// <param name="sender">The event sender.</param>
  /// <param name="e">The <see cref="DragEventArgs"/> instance being handled.</param>
  private void OnSyntaxEditorDragDrop(object? sender, DragEventArgs e) {
    var view = this.GetViewFromDragEventArgs(e);
    if (view is not null)
      this.OnDragDrop(view, e);
    this.tempView = null;
  }
  
  /// <summary>
  /// Handles the <see cref="Control.DragEnter"/> event.
  /// </summary>
  /// <param name="sender">The event sender.</param>
  /// <param name="e">The <see cref="DragEventArgs"/> instance being handled.</param>
  private void OnSyntaxEditorDragEnter(object? sender, DragEventArgs e) {
    var view = this.GetViewFromDragEventArgs(e);
  
    if (view is not null)
      this.OnDragEnter(view, e);
    this.tempView = view;
  }
  
  /// <summary>
  /// Handles the <see cref="Control.DragLeave"/> event.
  /// </summary>
  /// <param name="sender">The event sender.</param>
  /// <param name="e">The <see cref="EventArgs"/> instance being handled.</param>
  private void OnSyntaxEditorDragLeave(object? sender, EventArgs e) {
    DragEventArgs? dragEventArgs = null;
    // DragLeave carries no DragEventArgs, so null is passed; OnDragLeave does not read it.
    if (this.tempView is not null)
      this.OnDragLeave(this.tempView, dragEventArgs!);
    this.tempView = null;
  }
  
  /// <summary>
  /// Handles the <see cref="Control.DragOver"/> event.
  /// </summary>
  /// <param name="sender">The event sender.</param>
  /// <param name="e">The <see cref="DragEventArgs"/> instance being handled.</param>
  private void OnSyntaxEditorDragOver(object? sender, DragEventArgs e) {
    var view = this.GetViewFromDragEventArgs(e);
  
    // Outside any view the editor keeps accepting drops, but this position shows no effect.
    if (view is null) {
      SetSyntaxEditorCanAcceptDragDrop(this.syntaxEditor, true);
      SetDragDropEffects(e, DragDropEffects.None);
    }
    else
      this.OnDragOver(view, e);
  
    this.tempView = view;
  }
  
  private static DragDropEffects GetDragDropAllowedEffects(DragEventArgs e) => e.AllowedEffect;
  
  private static DragDropEffects GetDragDropEffects(DragEventArgs e) => e.Effect;
  
  private static void SetDragDropEffects(DragEventArgs e, DragDropEffects value) {
    e.Effect = value;
  }
  
  /// <summary>
  /// Describes the data and destination of a drag-and-drop operation.
  /// </summary>
  public class DragDropData {
  
    private DataStoreTextKind? textKind;
  
    /// <summary>
    /// Gets or sets the <see cref="IDataStore"/> being drag-and-dropped.
    /// </summary>
    public IDataStore DataStore { get; set; }
  
    /// <summary>
    /// Gets or sets whether the destination document is read-only.
    /// </summary>
    public bool IsDestinationReadOnly { get; set; }
  
    /// <summary>
    /// Gets or sets the text position of the drop location.
    /// </summary>
    public TextPosition Location { get; set; }
  
    /// <summary>
    /// Gets or sets whether the text at the drop location is read-only.
    /// </summary>
    public bool IsLocationReadOnly { get; set; }
  
    /// <summary>
    /// Gets or sets whether the drop location is over the text area.
    /// </summary>
    public bool IsOverTextArea { get; set; }
  
    /// <summary>
    /// Gets or sets whether the data originates from the destination's document.
    /// </summary>
    public bool IsFromSameEditor { get; set; }
  
    /// <summary>
    /// Gets or sets the position range of the dragged text.
    /// </summary>
    public TextPositionRange LocationRange { get; set; }
  
    /// <summary>
    /// Gets or sets the text ranges of the dragged text.
    /// </summary>
    public List<TextRange> TextRanges { get; set; }
  
    /// <summary>
    /// Gets or sets the text being drag-and-dropped.
    /// </summary>
    public string Text { get; set; }
  
    /// <summary>
    /// Gets or sets the drop location in text area coordinates.
    /// </summary>
    public Point Point { get; set; }
  
    /// <summary>
    /// Gets the kind of the text being drag-and-dropped.
    /// </summary>
    public DataStoreTextKind TextKind {
      get {
        // The text kind is read from the data store once and cached for later reads.
        if (!this.textKind.HasValue)
          this.textKind = this.DataStore.TextKind;
        return this.textKind.Value;
      }
    }
  }
}
