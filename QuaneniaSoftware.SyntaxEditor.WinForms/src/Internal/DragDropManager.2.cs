using System;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Input;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.Internal {
  /// <summary>
  /// Manages performing drag-and-drop operations within the editor.
  /// </summary>
  internal class DragDropManager {

    private bool isInternalDragActive;
    private readonly SyntaxEditor parent;
    private EditorView prevEditorView;

    /// <summary>
    /// Internal implementation.
    /// </summary>
    public class DragEventInfo {
      /// <summary>
      /// internal.
      /// </summary>
      public IDataStore DragDropData { get; set; }
      /// <summary>
      /// internal.
      /// </summary>
      public DataStoreTextKind TextKind {
        get {
          // The text kind is read from the data store on first use and then cached for the life of
          // this object.
          if (!textKind.HasValue) textKind = this.DragDropData.TextKind;
          return textKind.Value;
        }
      }
      private DataStoreTextKind? textKind;
      /// <summary>
      /// internal.
      /// </summary>
      public bool IsReadOnly { get; set; }
      /// <summary>
      /// internal.
      /// </summary>
      public TextPosition DropPosition { get; set; }
      /// <summary>
      /// internal.
      /// </summary>
      public bool IsDropPositionReadOnly { get; set; }
      /// <summary>
      /// internal.
      /// </summary>
      public bool IsOverEditableSurface { get; set; }
      /// <summary>
      /// internal.
      /// </summary>
      public bool IsFromSameDocument { get; set; }
      /// <summary>
      /// internal.
      /// </summary>
      public TextPositionRange SelectionRange { get; set; }
      /// <summary>
      /// internal.
      /// </summary>
      public List<TextRange> Ranges { get; set; }
      /// <summary>
      /// internal.
      /// </summary>
      public string Text { get; set; }
      /// <summary>
      /// internal.
      /// </summary>
      public Point ToClientMousePoint { get; set; }
    }

    /// <summary>
    /// Creates a new <see cref="DragDropManager"/> instance.
    /// </summary>
    /// <param name="parent">An instance of <see cref="SyntaxEditor"/>.</param>
    /// <exception cref="ArgumentNullException">
    /// 	<para><paramref name="parent"/> is <c>null</c>.</para>
    /// </exception>
    public DragDropManager(SyntaxEditor parent) {
      this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
      // Without AllowDrop the control receives no drag events, and none of the handlers attached
      // below would run.
      this.parent.AllowDrop = true; // Allow us to receive drop events

      this.AttachEvents();
    }

    /// <summary>
    /// Gets drag-and-drop info and updates the effect of the drag event.
    /// </summary>
    /// <param name="editorView">The view that is the drop target.</param>
    /// <param name="action">The drag-and-drop action.</param>
    /// <param name="dragEventArgs">The drag event arguments.</param>
    /// <returns>The event arguments describing the drop.</returns>
    private PasteDragDropEventArgs GetDragDropInfo(EditorView editorView, PasteDragDropAction action, DragEventArgs dragEventArgs) {
      var dragEventInfo = this.GetDragEventInfo(editorView, dragEventArgs);

      // Prefer a move, then a copy
      var allowedEffects = GetAllowedEffect(dragEventArgs);
      if (allowedEffects.HasFlag(DragDropEffects.Move))
        SetEffect(dragEventArgs, DragDropEffects.Move);
      else if (allowedEffects.HasFlag(DragDropEffects.Copy))
        SetEffect(dragEventArgs, DragDropEffects.Copy);
      else
        SetEffect(dragEventArgs, DragDropEffects.None);

      // This loop runs at most once and is used only so each failed check can break out, leaving
      // the effect at None.
      do {
        // Ensure we have a valid drop
        if (GetEffect(dragEventArgs) == DragDropEffects.None) break;

        if (string.IsNullOrEmpty(dragEventInfo.Text)) {
          SetEffect(dragEventArgs, DragDropEffects.None);
          break;
        }

        // Ensure the document is not read-only
        if (dragEventInfo.IsReadOnly) {
          SetEffect(dragEventArgs, DragDropEffects.None);
          break;
        }

        // The remaining checks do not apply when the drag enters
        if (action == PasteDragDropAction.DragEnter) break;

        if (!dragEventInfo.IsOverEditableSurface) {
          SetEffect(dragEventArgs, DragDropEffects.None);
          break;
        }

        // Ensure there is a drop position
        var range = dragEventInfo.DropPosition;
        if (range.IsEmpty) {
          SetEffect(dragEventArgs, DragDropEffects.None);
          break;
        }

        // Ensure the drop point is not over a read-only region
        if (dragEventInfo.IsDropPositionReadOnly) {
          SetEffect(dragEventArgs, DragDropEffects.None);
          break;
        }

        // Ensure the drop position isn't within the dragged selection
        if (!dragEventInfo.IsFromSameDocument) break;
        if (dragEventInfo.Ranges == null) break;

        var visibleDropOffset = editorView.CurrentSnapshot.PositionToOffset(dragEventInfo.DropPosition);
        // Dropping inside the dragged text is refused, since a move would delete the very text at
        // the drop position.
        if (dragEventInfo.Ranges.Any(e => e.Contains(visibleDropOffset)))
        {
          SetEffect(dragEventArgs, DragDropEffects.None);
          break;
        }
      }
      while (false);

      return new PasteDragDropEventArgs(action, dragEventArgs, dragEventInfo.Text);
    }

    /// <summary>
    /// Gets a drag-event info instance.
    /// </summary>
    /// <param name="editorView">An instance of <see cref="EditorView"/>.</param>
    /// <param name="dragEventArgs">An instance of <see cref="DragEventArgs"/>.</param>
    /// <returns></returns>
    private DragEventInfo GetDragEventInfo(EditorView editorView, DragEventArgs dragEventArgs) {
      var dataStore = new DragDropDataStore(dragEventArgs.Data);
      var text = dataStore.GetText();

      var result = new DragEventInfo() {
        DragDropData = dataStore,
        ToClientMousePoint = GetToClientMousePoint(editorView, dragEventArgs),
        DropPosition = GetDropPosition(editorView, dragEventArgs),
        Text = text
      };
      // This records whether the drag came from this same document; it is the inverse of
      // IsDragFromOtherDocument.
      result.IsFromSameDocument = !IsDragFromOtherDocument(editorView, dataStore);

      var selectionInfo = dataStore.GetSelectionInfo();
      if (selectionInfo != null) {
        result.SelectionRange = selectionInfo.Item1;
        result.Ranges = selectionInfo.Item2;
      }

      if (editorView != null) {
        // Only hits on the text area count as editable, so hits on margins or scroll bars fail the
        // surface check.
        result.IsOverEditableSurface = false;
        var hitTestResult = this.GetHitTestResult(this.GetClientPoint(dragEventArgs), false);
        switch (hitTestResult.Type) {
          case HitTestResultType.ViewTextArea:
          case HitTestResultType.ViewTextAreaOverCharacter:
          case HitTestResultType.ViewTextAreaOverIntraLineSpacer:
          case HitTestResultType.ViewTextAreaOverIntraTextSpacer:
          case HitTestResultType.ViewTextAreaOverLine:
            result.IsOverEditableSurface = true;
            break;
        }

        result.IsReadOnly = editorView.SyntaxEditor.Document.IsReadOnly;
        if (result.IsReadOnly) {
          // When the whole document is read-only, the drop position is read-only too, so no range
          // lookup is needed.
          result.IsDropPositionReadOnly = true;
        } else if (!result.DropPosition.IsEmpty) {
          var dropRange = new TextRange(editorView.PositionToOffset(result.DropPosition));
          result.IsDropPositionReadOnly = editorView.SyntaxEditor.Document.IsTextRangeReadOnly(dropRange);
        }
      }

      return result;
    }

    /// <summary>
    /// Gets the drop <see cref="TextPosition"/> for the specified <see cref="EditorView"/>.
    /// </summary>
    /// <param name="editorView">An instance of <see cref="EditorView"/>.</param>
    /// <param name="dragEventArgs">An instance of <see cref="DragEventArgs"/>.</param>
    /// <returns></returns>
    private static TextPosition GetDropPosition(EditorView editorView, DragEventArgs dragEventArgs) {
      var toClientMousePoint = GetToClientMousePoint(editorView, dragEventArgs);
      return editorView.LocationToPosition(toClientMousePoint, LocationToPositionAlgorithm.BestFit);
    }

    /// <summary>
    /// Gets the client mouse <see cref="Point"/> of the drag event converted for use by the <paramref name="editorView"/>.
    /// </summary>
    /// <param name="editorView">An instance of <see cref="EditorView"/>.</param>
    /// <param name="e">An instance of <see cref="DragEventArgs"/>.</param>
    /// <returns></returns>
    private static Point GetToClientMousePoint(EditorView editorView, DragEventArgs e) {
      var clientPoint = new Point(e.X, e.Y);
      clientPoint = editorView.SyntaxEditor.PointToClient(clientPoint);
      var newClientPoint = editorView.SyntaxEditor.TransformToDescendant(editorView).Transform(clientPoint);

      return editorView.TransformToTextArea(newClientPoint);
    }

    /// <summary>
    /// Sets whether to show internal drag insert
    /// </summary>
    /// <param name="editorView"></param>
    /// <param name="doShow"></param>
    private static void SetShowInternalDragInsert(IEditorView editorView, bool doShow) {
      SetShowInternalDragInsert(editorView.SyntaxEditor, doShow);
    }

    /// <summary>
    /// Sets whether to show internal drag insert
    /// </summary>
    /// <param name="editorView"></param>
    /// <param name="doShow"></param>
    private static void SetShowInternalDragInsert(SyntaxEditor editorView, bool doShow) {
      editorView.GetDragInsertManager().SetShowInternalDragInsert(doShow);
    }

    /// <summary>
    /// Determines whether the dragged data originated from a different document.
    /// </summary>
    /// <param name="editorView">An instance of <see cref="IEditorView"/>.</param>
    /// <param name="dataStore">An instance of <see cref="IDataStore"/>.</param>
    /// <returns>
    /// 	<see langword="true"/> if the dragged data originated from a different document; otherwise, <see langword="false"/>.
    /// </returns>
    private static bool IsDragFromOtherDocument(IEditorView editorView, IDataStore dataStore) {
      var dropIdentifier = ((IParseTarget)editorView.SyntaxEditor.Document).UniqueId.ToString();
      // The source document's unique id is stored in the data under a string-table key. A missing
      // value, for example text dragged from another application, never equals the id, so such a
      // drag counts as coming from another document.
      return (dataStore.GetData(EncodedStrings.Get(217480)) as string) != dropIdentifier;
    }

    private void DoDragOver(EditorView editorView, DragEventArgs e) {
      // Raise the event to see if a drop is possible
      var dragDropEffects = GetDragDropEffects(this.GetAndRaiseDragDropInfo(editorView, PasteDragDropAction.DragEnter, e).DragEventArgs);
      // isInternalDragActive remembers whether the drag was accepted on enter. DoDragActive and
      // DoDragDrop act only while it is true, so a drag refused on entry stays refused until it
      // leaves or is dropped.
      this.isInternalDragActive = dragDropEffects != DragDropEffects.None;
      if (this.isInternalDragActive) return;

      SetEffect(e, DragDropEffects.None);
    }

    private void DoDragLeave(EditorView editorView, DragEventArgs e) {
      SetShowInternalDragInsert(editorView, true);
      this.isInternalDragActive = false;
    }

    private void DoDragActive(EditorView editorView, DragEventArgs e) {
      var dragDropEffects = DragDropEffects.None;
      if (this.isInternalDragActive) {
        var dragEventArgs = this.GetDragEventInfo(editorView, e);
        if (dragEventArgs.IsOverEditableSurface) {
          this.DoDragAutoScroll(editorView, e);
          editorView.GetScrollManager().EnsureVisible(dragEventArgs.DropPosition, false);
        }
        editorView.SyntaxEditor.GetIntelliPromptManager().CloseSessions(editorView, false);

        // Figure out what to do.
        if (e.Data != null) {
          // The listeners raised here can change the effect on e, so the effect is read back from
          // e afterward rather than from the returned arguments.
          this.GetAndRaiseDragDropInfo(editorView, PasteDragDropAction.DragOver, e);
          dragDropEffects = GetDragDropEffects(e);
        }

        // Do action
        if (dragDropEffects == DragDropEffects.None) {
          SetShowInternalDragInsert(editorView, false);
        } else {
          DoShowInternalDragInsert(editorView, dragEventArgs.DropPosition);
        }
      }

      SetEffect(e, dragDropEffects);
    }

    private void DoDragDrop(EditorView editorView, DragEventArgs dragEventArgs) {
      try {
        var resultEffect = DragDropEffects.None;
        if (this.isInternalDragActive && dragEventArgs.Data != null) {
          var dragDropEventArgs = this.GetAndRaiseDragDropInfo(editorView, PasteDragDropAction.DragDrop, dragEventArgs);

          // Determine action
          var dragDropEffects = GetDragDropEffects(dragEventArgs);
          if (dragDropEffects != DragDropEffects.None) {
            var dragEventInfo = this.GetDragEventInfo(editorView, dragEventArgs);
            // The text comes from the raised event arguments, not from the data store, which lets
            // a PasteDragDrop listener replace the text before it is inserted.
            dragEventInfo.Text = dragDropEventArgs.Text;
            editorView.SyntaxEditor.GetIntelliPromptManager().CloseSessions(editorView, false);

            // Perform text action
            var options = new EditorViewTextChangeOptions(editorView) {
              CheckReadOnly = true,
              IsBlock = dragEventInfo.TextKind == DataStoreTextKind.Block,
              SelectInsertedText = editorView.SyntaxEditor.IsDragDropTextReselectEnabled
            };
            if (!string.IsNullOrEmpty(dragEventInfo.Text)) {
              var dropPosition = new TextSnapshotOffset(editorView.CurrentSnapshot, editorView.CurrentSnapshot.PositionToOffset(dragEventInfo.DropPosition));
              // A move within the same document deletes the dragged selection first and then
              // inserts, so both edits merge into one undoable change. The effect is then reported
              // as Copy so the drag source does not delete the text a second time in DoDragDone.
              if (dragEventInfo.IsFromSameDocument && (dragDropEffects == DragDropEffects.Move)) {
                using (editorView.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret)) {
                  editorView.DeleteSelectedText(TextChangeTypes.DragAndDrop, options);
                  options.CanMergeIntoPreviousChange = true;
                }
                // The drop offset was taken before the delete; translating it to the new snapshot
                // keeps it on the same text. For example, dropping at offset 50 after deleting 10
                // characters at offset 20 puts the insert at offset 40.
                dropPosition = dropPosition.TranslateTo(editorView.CurrentSnapshot, TextOffsetTrackingMode.Positive);
                dragDropEffects = DragDropEffects.Copy;
              }
              // With the selection start set to the drop offset, ReplaceSelectedText inserts at
              // that point.
              editorView.Selection.StartOffset = dropPosition.Offset;
              editorView.ReplaceSelectedText(TextChangeTypes.DragAndDrop, dragEventInfo.Text, options);
              SetEffect(dragEventArgs, dragDropEffects);
              resultEffect = dragDropEffects;
            }
          }
        }

        // This runs for every drop, so the drop target reports None unless text was inserted above,
        // in which case the effect chosen there is reported and a Move lets the source delete the
        // text in DoDragDone.
        SetEffect(dragEventArgs, resultEffect);
      } finally {
        // The finally block resets the drag state and restores the insert indicator even when the
        // text change throws.
        this.isInternalDragActive = false;
        SetShowInternalDragInsert(editorView, true);
      }
    }

    /// <summary>
    /// This runs in the drag source after DoDragDrop returns. Move means another target took the
    /// text, so the selection is deleted here. None means nothing was dropped, so the view is
    /// activated again.
    /// </summary>
    private void DoDragDone(EditorView editorView, DragDropEffects dragDropEffects) {
      if (dragDropEffects == DragDropEffects.None) {
        editorView.Activate();
      } else if (dragDropEffects == DragDropEffects.Move) {
        // Dropped in somewhere else, so do delete
        editorView.DeleteSelectedText(TextChangeTypes.DragAndDrop);
      }
    }

    private void DoDragAutoScroll(EditorView editorView, DragEventArgs e) {
      var toClientMousePoint = GetToClientMousePoint(editorView, e);
      var textArea = editorView.GetTextArea();
      if (textArea == null) return;

      const int scrollEdge = 20;
      // With a scroll band of 20 pixels at each edge, a text area 40 pixels high or smaller would
      // have overlapping bands, so vertical scrolling is skipped.
      var isAutoScrollable = textArea.ActualHeight > scrollEdge * 2;
      if (isAutoScrollable) {
        // These If statements handle vertical scrolling
        var visibleViewLines = editorView.VisibleViewLines;
        if ((visibleViewLines != null) && (visibleViewLines.Count > 0)) {
          // Scrolling up happens only when the first visible line is not at offset 0, so the view
          // never scrolls past the top.
          if ((toClientMousePoint.Y <= scrollEdge) && (visibleViewLines[0].StartOffset > 0)) {
            editorView.GetScrollManager().ScrollUp(false);
          } else if (toClientMousePoint.Y > (textArea.ActualHeight - scrollEdge)) {
            // Scrolling down happens only while the last visible line ends before the end of the
            // snapshot.
            if (visibleViewLines[visibleViewLines.Count - 1].EndOffsetIncludingLineTerminator < editorView.CurrentSnapshot.Length) editorView.GetScrollManager().ScrollDown(false);
          }
        }
      }

      isAutoScrollable = textArea.ActualWidth > scrollEdge * 2;
      if (!isAutoScrollable) return;

      // These If statements handle horizontal scrolling
      var scrollState = editorView.ScrollState;
      // The point is compared after subtracting the horizontal scroll amount. Scrolling left
      // happens only when the view is already scrolled right.
      if (toClientMousePoint.X - scrollState.HorizontalAmount <= scrollEdge && scrollState.HorizontalAmount > 0) {
        editorView.GetScrollManager().ScrollLeft();
      } else if (toClientMousePoint.X - scrollState.HorizontalAmount > textArea.ActualWidth - scrollEdge) {
        // If it's not worth AutoScrolling, don't AutoScroll
        if (scrollState.HorizontalAmount >= editorView.GetScrollManager().GetMaximumHorizontalAmount()) return;

        var position = editorView.LocationToPosition(toClientMousePoint, LocationToPositionAlgorithm.Absolute);
        // Scrolling right happens only when the pointer maps to a text position, so empty space
        // past the line ends does not scroll the view.
        if (!position.IsEmpty) editorView.GetScrollManager().ScrollRight();
      }
    }

    private ViewHitTestResult GetHitTestResult(Point clientPoint, bool resolveView) => new ViewHitTestResult(this.parent, clientPoint, resolveView);

    private PasteDragDropEventArgs GetAndRaiseDragDropInfo(EditorView editorView, PasteDragDropAction action, DragEventArgs dragEventArgs) {
      var result = this.GetDragDropInfo(editorView, action, dragEventArgs);
      editorView.SyntaxEditor.RaisePasteDragDrop(result);
      return result;
    }

    private static DragDropEffects GetDragDropEffects(DragEventArgs e) {
      var allowedEffects = GetAllowedEffect(e);
      var effect = GetEffect(e);
      if (effect == DragDropEffects.None) return DragDropEffects.None;

      // Copy when the copy modifier key is pressed or a copy was requested
      var isCopy = (((int)InputState.GetModifierKeys() & 1) == 1) || (effect == DragDropEffects.Copy);
      // Move is returned only when the source allows it. Otherwise the effect falls back to Copy,
      // or to None if Copy is not allowed either.
      if (!isCopy && allowedEffects.HasFlag(DragDropEffects.Move)) return DragDropEffects.Move;
      if (allowedEffects.HasFlag(DragDropEffects.Copy)) return DragDropEffects.Copy;
      return DragDropEffects.None;
    }

    private Point GetClientPoint(DragEventArgs dragEventArgs) {
      return this.parent.PointToClient(new Point(dragEventArgs.X, dragEventArgs.Y));
    }

    private EditorView GetEditorViewFromDragEventArgs(DragEventArgs dragEventArgs) {
      return this.GetHitTestResult(this.GetClientPoint(dragEventArgs), true).View as EditorView;
    }

    private static void DoShowInternalDragInsert(IEditorView editorView, TextPosition dropPosition) {
      editorView.SyntaxEditor.GetDragInsertManager().DoShowInternalDragInsert(editorView, dropPosition);
    }

    private void AttachEvents() {
      this.parent.DragEnter += this.HandleSyntaxEditorDragEnter;
      this.parent.DragLeave += this.HandleSyntaxEditorDragLeave;
      this.parent.DragOver += this.HandleSyntaxEditorDragOver;
      this.parent.DragDrop += this.HandleSyntaxEditorDragDrop;
    }

    private static DragDropEffects GetEffect(DragEventArgs e) => e.Effect;

    private static DragDropEffects GetAllowedEffect(DragEventArgs e) => e.AllowedEffect;

    private static void SetEffect(DragEventArgs e, DragDropEffects effect) {
      e.Effect = effect;
    }

    /// <summary>
    /// internal.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
    public void BeginDragDrop(EditorView editorView, InputPointerEventArgs e, IDataStore dataStore) {
      DragDropEffects dragDropEffects = DragDropEffects.None;

      try {
        // Copy is always allowed. Move is allowed only when the selection is not read-only,
        // because a move deletes the source text.
        var allowedDragEffects = DragDropEffects.Copy | (editorView.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move);
        dragDropEffects = editorView.SyntaxEditor.DoDragDrop(dataStore.ToDataObject(), allowedDragEffects);
      }
      catch (SecurityException) {
        // Not allowed to do the drag-and-drop, so silently ignore
      }

      this.DoDragDone(editorView, dragDropEffects);
    }

    /// <summary>
    /// internal.
    /// </summary>
    public void HandleInputDragBegin(EditorView editorView, InputPointerEventArgs e) {
      // Drag only if a single range is selected
      if (editorView.Selection.Ranges.Count != 1) return;
      //if nothing selected then nothing to drag
      if (editorView.Selection.IsZeroLength) return;
      if (!DragDropPolicy.CanBeginDrag()) return;

      editorView.SyntaxEditor.IntelliPrompt.CloseAllSessions();

      var dataStore = new DragDropDataStore();
      dataStore.SetText(editorView.SelectedText, editorView.Selection.Mode == SelectionModes.Block ? DataStoreTextKind.Block : DataStoreTextKind.Text);
      dataStore.SetData(editorView.SyntaxEditor, editorView.CurrentSnapshot, editorView.Selection.GetTextRanges());
      dataStore.SetSourceView(editorView);

      //callback to initialize dragbegin args
      var dragBeginEventArgs = new CutCopyDragEventArgs(CutCopyDragAction.Drag, dataStore);
      // Listeners are raised before the drag starts, so they can change the data store before it
      // becomes the data object.
      editorView.SyntaxEditor.RaiseSendDragBegin(dragBeginEventArgs);

      this.BeginDragDrop(editorView, e, dataStore);
    }

    private void HandleSyntaxEditorDragEnter(object sender, DragEventArgs e) {
      var editorView = this.GetEditorViewFromDragEventArgs(e);
      if (editorView != null)
        this.DoDragOver(editorView, e);
      // The last view under the pointer is remembered because DragLeave carries no coordinates to
      // find it again.
      this.prevEditorView = editorView;
    }

    private void HandleSyntaxEditorDragLeave(object sender, EventArgs e) {
      var editorView = this.prevEditorView;
      if (editorView != null) {
        this.DoDragLeave(editorView, null);
        this.prevEditorView = null;
      }
    }

    private void HandleSyntaxEditorDragOver(object sender, DragEventArgs e) {
      var editorView = this.GetEditorViewFromDragEventArgs(e);
      if (editorView != null) {
        this.DoDragActive(editorView, e);
        this.prevEditorView = editorView;
      } else {
        // When no view is under the pointer, the insert indicator is restored and the drop is
        // refused.
        SetShowInternalDragInsert(this.parent, true);
        e.Effect = DragDropEffects.None;
        this.prevEditorView = editorView;
      }
    }

    private void HandleSyntaxEditorDragDrop(object sender, DragEventArgs e) {
      var editorView = this.GetEditorViewFromDragEventArgs(e);
      if (editorView != null) {
        this.DoDragDrop(editorView, e);
      }
      // The remembered view is cleared after a drop, so a later DragLeave does not act on a drag
      // that has already finished.
      this.prevEditorView = null;
    }
  }
}
