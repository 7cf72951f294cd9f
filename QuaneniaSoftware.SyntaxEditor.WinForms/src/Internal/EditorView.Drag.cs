namespace QuaneniaSoftware.Internal {

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Security;
    using System.Windows.Forms;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
    using QuaneniaSoftware.UI.WinForms.Input;

    internal partial class ImplDragAndDrop {

        private bool isDragDropFeedbackActive;

        private readonly SyntaxEditor editor;

        private EditorView prevHitTestDragEnterView;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImplDragAndDrop"/> class.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <exception cref="ArgumentNullException"><paramref name="editor"/> is <see langword="null"/>.</exception>
        public ImplDragAndDrop(SyntaxEditor editor) {
            if (editor == null)
                throw new ArgumentNullException("editor");
            this.editor = editor;

            // Always allow drag because we need notifications
            editor.AllowDrop = true;

            this.RegisterDragEvents();
        }

        /// <summary>
        /// Attaches to the drag events of the editor.
        /// </summary>
        private void RegisterDragEvents() {
            this.editor.DragEnter += this.OnDragEnter;
            this.editor.DragLeave += this.OnDragLeave;
            this.editor.DragOver += this.OnDragOver;
            this.editor.DragDrop += this.OnDragDrop;
        }

        /// <summary>
        /// Creates the paste/drag/drop event arguments and adjusts the drag effect for the specified conditions.
        /// </summary>
        /// <param name="view">The <see cref="EditorView"/> that is the target of the operation.</param>
        /// <param name="action">The paste/drag/drop action.</param>
        /// <param name="e">A <see cref="DragEventArgs"/> that contains the event data.</param>
        /// <returns>The <see cref="PasteDragDropEventArgs"/> that was created.</returns>
        private PasteDragDropEventArgs CreatePasteDragDropEventArgs(EditorView view, PasteDragDropAction action, DragEventArgs e) {
            // Get the data to insert
            PasteDragDropInfo info = this.GetInfo(view, e);

            // Move is preferred over Copy whenever the source allows both. The checks below can
            // only downgrade the chosen effect to None.
            DragDropEffects allowedEffect = GetAllowedEffect(e);
            if (allowedEffect.HasFlag(DragDropEffects.Move))
                SetEffect(e, DragDropEffects.Move);
            else if (allowedEffect.HasFlag(DragDropEffects.Copy))
                SetEffect(e, DragDropEffects.Copy);
            else
                SetEffect(e, DragDropEffects.None);

            // DragEnter checks only that there is text and that the document is writable. The
            // position-based checks (text area, read-only range, dropping inside the source) apply
            // to DragOver and DragDrop only.
            if (GetEffect(e) != DragDropEffects.None) {
                if (string.IsNullOrEmpty(info.Text) || info.IsDocumentReadOnly)
                    SetEffect(e, DragDropEffects.None);
                else if (action != PasteDragDropAction.DragEnter) {
                    TextPosition position = info.Position;
                    if ((info.IsOverTextArea == false) || position.IsEmpty || info.IsReadOnly)
                        SetEffect(e, DragDropEffects.None);
                    else if (info.IsSameDocument && (info.SourceTextRanges != null)) {
                        // Don't allow dropping inside of the text being dragged
                        int dropOffset = view.CurrentSnapshot.PositionToOffset(info.Position);
                        // A drop offset that falls inside any range being dragged is refused, so a
                        // move cannot delete the very text it is being inserted into.
                        if (info.SourceTextRanges.Any(x => x.Contains(dropOffset)))
                            SetEffect(e, DragDropEffects.None);
                    }
                }
            }

            return new PasteDragDropEventArgs(action, e, info.Text);
        }

        /// <summary>
        /// Returns the paste information to use under the specified conditions.
        /// </summary>
        /// <param name="view">The <see cref="EditorView"/> that is the target of the paste operation.</param>
        /// <param name="e">A <see cref="DragEventArgs"/> that contains the event data.</param>
        /// <returns>
        /// A <see cref="PasteDragDropInfo"/> that is the paste information to use under the specified conditions.
        /// </returns>
        private PasteDragDropInfo GetInfo(EditorView view, DragEventArgs e) {
            var dataStore = new DataStore(e.Data);
            string text = dataStore.GetText();

            PasteDragDropInfo info = new PasteDragDropInfo {
                Data = dataStore,
                Location = GetDragDropLocation(view, e),
                Position = GetDragDropPosition(view, e),
                Text = text,
            };

            // Dropping in the same document...
            info.IsSameDocument = !UseSourceEditor(view, dataStore);

            var sourceTextRanges = dataStore.GetSourceTextRanges();
            if (sourceTextRanges != null) {
                info.SourcePositionRange = sourceTextRanges.Item1;
                info.SourceTextRanges = sourceTextRanges.Item2;
            }

            if (view != null) {
                var hitTestResult = this.GetHitTestResult(this.GetDragHitTestLocation(e), false);
                info.IsOverTextArea = (hitTestResult.Type == HitTestResultType.ViewTextArea)
                    || (hitTestResult.Type == HitTestResultType.ViewTextAreaOverCharacter)
                    || (hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraLineSpacer)
                    || (hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer)
                    || (hitTestResult.Type == HitTestResultType.ViewTextAreaOverLine);

                // Disable pasting anywhere if the document is read-only
                info.IsDocumentReadOnly = view.SyntaxEditor.Document.IsReadOnly;
                // A read-only document makes every position read-only. Otherwise only the range at
                // the drop offset is checked, and only when the position is not empty.
                if (info.IsDocumentReadOnly)
                    info.IsReadOnly = true;
                else {
                    TextPosition position = info.Position;
                    if (position.IsEmpty == false)
                        info.IsReadOnly = view.SyntaxEditor.Document.IsTextRangeReadOnly(new TextRange(view.PositionToOffset(info.Position)));
                }
            }

            return info;
        }

        /// <summary>
        /// Gets the position to use for a drag/drop operation.
        /// </summary>
        /// <param name="view">An <see cref="EditorView"/> instance.</param>
        /// <param name="e">The drag event arguments to obtain the position for.</param>
        /// <returns>An <see cref="TextPosition"/> which represents the drag/drop position.</returns>
        private static TextPosition GetDragDropPosition(EditorView view, DragEventArgs e) {
            Point location = GetDragDropLocation(view, e);
            // BestFit maps any point to the nearest position. The auto-scroll code instead uses
            // Absolute, which can return an empty position.
            return view.LocationToPosition(location, LocationToPositionAlgorithm.BestFit);
        }

        private static void HideDropIndicator(IEditorView view, bool isImmediate) {
            HideDropIndicator(view.SyntaxEditor, isImmediate);
        }

        private static void HideDropIndicator(SyntaxEditor editor, bool isImmediate) {
            editor.DropIndicator.Hide(isImmediate);
        }

        /// <summary>
        /// Returns whether the data did not originate from the document of the specified view.
        /// </summary>
        /// <param name="view">The <see cref="IEditorView"/> to check.</param>
        /// <param name="e">A <see cref="IDataStore"/> instance that contains the data being checked.</param>
        /// <returns><c>true</c> if the data did not originate from the view's document; otherwise, <c>false</c>.</returns>
        private static bool UseSourceEditor(IEditorView view, IDataStore e) {
            string docId = view.SyntaxEditor.Document.UniqueId.ToString();
            return (e.GetData("SyntaxEditorSource") as string) != docId;
        }

        /// <summary>
        /// Occurs when a drag enters on the specified view.
        /// </summary>
        /// <param name="view">An <see cref="EditorView"/> instance.</param>
        /// <param name="e">A <see cref="DragEventArgs"/> that contains the event data.</param>
        private void OnDragEnter(EditorView view, DragEventArgs e) {
            DragDropEffects effect = GetResolvedEffect(this.OnPasteDragDrop(view, PasteDragDropAction.DragEnter, e).DragEventArgs);
            // This flag gates all later DragOver and DragDrop work for this drag. If the enter is
            // refused, the drag shows no feedback until it enters again.
            this.isDragDropFeedbackActive = (effect != DragDropEffects.None);
            if (this.isDragDropFeedbackActive == false)
                SetEffect(e, DragDropEffects.None);
        }

        /// <summary>
        /// Occurs when a drag leaves the editor on the specified view.
        /// </summary>
        /// <param name="view">An <see cref="EditorView"/> instance.</param>
        /// <param name="e">A <see cref="DragEventArgs"/> that contains the event data.</param>
        private void OnDragLeave(EditorView view, DragEventArgs e) {
            HideDropIndicator(view, true);
            this.isDragDropFeedbackActive = false;
        }

        /// <summary>
        /// Occurs when a drag occurs over the specified view.
        /// </summary>
        /// <param name="view">An <see cref="EditorView"/> instance.</param>
        /// <param name="e">A <see cref="DragEventArgs"/> that contains the event data.</param>
        private void OnDragOver(EditorView view, DragEventArgs e) {
            DragDropEffects effect = DragDropEffects.None;
            // When feedback is inactive, the effect stays None and is written back at the end, so
            // the cursor shows a refused drop.
            if (this.isDragDropFeedbackActive) {
                PasteDragDropInfo info = this.GetInfo(view, e);
                if (info.IsOverTextArea) {
                    // Auto-scroll and EnsureVisible run only while over the text area, so hovering
                    // over margins or scroll bars does not move the view.
                    this.AutoScroll(view, e);
                    view.Scroller.EnsureVisible(info.Position, false);
                }

                view.SyntaxEditor.CaretNavigator.StopTimer(view, false);

                if (e.Data != null) {
                    this.OnPasteDragDrop(view, PasteDragDropAction.DragOver, e);
                    // The effect is read after the event is raised, so handlers can veto or change
                    // it. The drop indicator follows that resolved effect.
                    effect = GetResolvedEffect(e);
                }

                if (effect != DragDropEffects.None)
                    ShowDropIndicator(view, info.Position);
                else
                    HideDropIndicator(view, false);
            }

            SetEffect(e, effect);
        }

        /// <summary>
        /// Occurs when a drop occurs on the specified view.
        /// </summary>
        /// <param name="view">An <see cref="EditorView"/> instance.</param>
        /// <param name="e">A <see cref="DragEventArgs"/> that contains the event data.</param>
        private void OnDragDrop(EditorView view, DragEventArgs e) {
            try {
                // Drag-over and drop are refused outright unless DragEnter accepted the drag.
                // Re-entering the control is the only way to turn feedback back on.
                if ((this.isDragDropFeedbackActive == false) || (e.Data == null)) {
                    SetEffect(e, DragDropEffects.None);
                    return;
                }

                var args = this.OnPasteDragDrop(view, PasteDragDropAction.DragDrop, e);

                // The effect is resolved after RaisePasteDragDrop, because handlers may have
                // changed it. Holding Ctrl at the moment of the drop turns a move into a copy.
                DragDropEffects effect = GetResolvedEffect(e);
                if (effect == DragDropEffects.None) {
                    SetEffect(e, DragDropEffects.None);
                    return;
                }

                PasteDragDropInfo info = this.GetInfo(view, e);
                info.Text = args.Text;

                view.SyntaxEditor.CaretNavigator.StopTimer(view, false);

                var options = new EditorViewTextChangeOptions(view) {
                    CheckReadOnly = true,
                    IsBlock = info.TextKind == DataStoreTextKind.Block,
                    SelectInsertedText = view.SyntaxEditor.IsDragDropTextReselectEnabled,
                };

                // This check comes after the event is raised, because a handler may have replaced
                // the text with an empty string.
                if (string.IsNullOrEmpty(info.Text)) {
                    SetEffect(e, DragDropEffects.None);
                    return;
                }

                // The drop offset is captured against the snapshot taken before any deletion, so
                // it can be translated forward once a move has removed the source text. For
                // example, moving offsets 10 to 15 (5 characters) to offset 30 puts the insert at
                // offset 25.
                var dragPosition = new TextSnapshotOffset(view.CurrentSnapshot, view.CurrentSnapshot.PositionToOffset(info.Position));
                // A move within the same document deletes the dragged selection here, before the
                // insert. The source side then only has to clean up when the drop landed somewhere
                // else. CanMergeIntoPreviousChange is set after the deletion so the following
                // insert is allowed to merge with it.
                if (info.IsSameDocument && (effect == DragDropEffects.Move)) {
                    using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret)) {
                        view.DeleteSelectedText(TextChangeTypes.DragAndDrop, options);
                        options.CanMergeIntoPreviousChange = true;
                    }

                    // Track the drop offset through the deletion
                    dragPosition = dragPosition.TranslateTo(view.CurrentSnapshot, TextOffsetTrackingMode.Positive);

                    // The text has already been moved, so the source must not delete it again
                    effect = DragDropEffects.Copy;
                }

                view.Selection.StartOffset = dragPosition.Offset;
                view.ReplaceSelectedText(TextChangeTypes.DragAndDrop, info.Text, options);

                SetEffect(e, effect);
            }
            finally {
                // This runs on every exit path, including the early returns and exceptions. The
                // feedback flag is cleared and the indicator is hidden immediately, so a later
                // drag starts from a clean state.
                this.isDragDropFeedbackActive = false;
                HideDropIndicator(view, true);
            }
        }

        /// <summary>
        /// Performs finalizing work after a drag/drop operation is complete.
        /// </summary>
        /// <param name="view">The <see cref="EditorView"/> that is the drag/drop source.</param>
        /// <param name="effect">The drag/drop effect that occurred.</param>
        private void OnDragFinished(EditorView view, DragDropEffects effect) {
            // A result of None activates the source view again. A result of Move means the target
            // did not delete the text itself, because a same-document move reports Copy, so the
            // source removes its selection here.
            if (effect == DragDropEffects.None)
                view.Activate();
            else if (effect == DragDropEffects.Move) {
                // Handle our move deletion
                view.DeleteSelectedText(TextChangeTypes.DragAndDrop);
            }
        }

        private void AutoScroll(EditorView view, DragEventArgs e) {
            Point po = GetDragDropLocation(view, e);

            var sp = view.ScrollViewer;
            if (sp != null) {
                // Scrolling uses 20-pixel bands at each edge. It requires more than 40 pixels so
                // the top and bottom bands cannot overlap. For example, at a height of 300 it
                // scrolls up when Y is 20 or less and down when Y is over 280, and only when there
                // is text beyond that edge.
                if (sp.ActualHeight > 40) {
                    var visibleViewLines = view.VisibleViewLines;
                    if ((visibleViewLines != null) && (visibleViewLines.Count > 0)) {
                        if ((po.Y <= 20) && (visibleViewLines[0].StartOffset > 0))
                            view.Scroller.ScrollUp(false);
                        else if ((po.Y > (sp.ActualHeight - 20)) && (visibleViewLines[visibleViewLines.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length))
                            view.Scroller.ScrollDown(false);
                    }
                }

                // This gives us an additional 20 pixels to the left before autoscroll starts and
                //  before autoscroll ends
                if (sp.ActualWidth > 40) {
                    // Scroll Left if needbe...
                    if ((po.X - view.ScrollState.HorizontalAmount) <= 20) {
                        // This returns after a left scroll, so the same pass never scrolls right
                        // as well.
                        if (view.ScrollState.HorizontalAmount > 0) {
                            view.Scroller.ScrollLeft();
                            return;
                        }
                    }

                    // Scroll Right if needbe...
                    if ((po.X - view.ScrollState.HorizontalAmount) > (sp.ActualWidth - 20)) {
                        // A right scroll happens only when the pointer maps to an actual text
                        // position and the horizontal amount is below its maximum.
                        if (view.ScrollState.HorizontalAmount < view.Scroller.HorizontalMaximum) {
                            var dragPosition = view.LocationToPosition(po, LocationToPositionAlgorithm.Absolute);
                            if (dragPosition.IsEmpty == false)
                                view.Scroller.ScrollRight();
                        }
                    }
                }
            }
        }

        private EditorHitTestResult GetHitTestResult(Point location, bool isViewOnly) {
            return new EditorHitTestResult(this.editor, location, isViewOnly);
        }

        private PasteDragDropEventArgs OnPasteDragDrop(EditorView view, PasteDragDropAction action, DragEventArgs e) {
            var ev = this.CreatePasteDragDropEventArgs(view, action, e);
            view.SyntaxEditor.RaisePasteDragDrop(ev);
            return ev;
        }

        private static DragDropEffects GetResolvedEffect(DragEventArgs args) {
            var allowedEffect = GetAllowedEffect(args);
            var effect = GetEffect(args);

            if (effect == DragDropEffects.None)
                return DragDropEffects.None;

            // Ctrl, or an effect already set to Copy, forces a copy. Otherwise Move wins whenever
            // the source allows it. For example, if Copy|Move is allowed, Effect is Move and Ctrl
            // is not held, the result is Move. If only Copy is allowed, the result is Copy. If the
            // effect is None, the result stays None.
            bool isCopy = ((KeyboardHelper.GetModifierKeys() & ModifierKeys.Control) == ModifierKeys.Control) || (effect == DragDropEffects.Copy);
            if ((isCopy == false) && allowedEffect.HasFlag(DragDropEffects.Move))
                return DragDropEffects.Move;
            if (allowedEffect.HasFlag(DragDropEffects.Copy))
                return DragDropEffects.Copy;

            return DragDropEffects.None;
        }

        private Point GetDragHitTestLocation(DragEventArgs args) {
            // DragEventArgs carries screen coordinates. They are converted to editor client
            // coordinates for hit testing.
            return this.editor.PointToClient(new Point(args.X, args.Y));
        }

        /// <summary>
        /// Gets the <see cref="EditorView"/> at the location based off a drag event.
        /// </summary>
        /// <param name="args">A <see cref="DragEventArgs"/> that contains the event data.</param>
        /// <returns>The <see cref="EditorView"/> instance.</returns>
        private EditorView GetDragHitTestEditorView(DragEventArgs args) {
            // A hit test on the view only (isViewOnly true) picks the view. Anything that is not
            // an EditorView gives null.
            return this.GetHitTestResult(this.GetDragHitTestLocation(args), true).View as EditorView;
        }

        private static void ShowDropIndicator(IEditorView view, TextPosition position) {
            view.SyntaxEditor.DropIndicator.Show(view, position);
        }

        /// <summary>
        /// Starts a drag/drop operation for the selected text of the specified view.
        /// </summary>
        /// <param name="view">An <see cref="EditorView"/> instance which represents the drag source.</param>
        /// <param name="e">A <see cref="InputPointerEventArgs"/> that contains the event data.</param>
        public void OnDragDropSecondaryInput(EditorView view, InputPointerEventArgs e) {
            // A drag starts only from a single, non-empty selection range, and only when drag/drop
            // is currently allowed.
            if (view.Selection.Ranges.Count != 1)
                return;
            if (view.Selection.IsZeroLength)
                return;
            if (!DragDropHelper.IsDragDropAllowed())
                return;

            // Open IntelliPrompt sessions are closed before the drag begins.
            view.SyntaxEditor.IntelliPrompt.CloseAllSessions();

            var dragDropData = new DataStore();
            // A block selection is marked as block text, so a drop inserts it as a block rather
            // than as plain lines.
            dragDropData.SetText(view.SelectedText, (view.Selection.Mode == SelectionModes.Block) ? DataStoreTextKind.Block : DataStoreTextKind.Normal);
            dragDropData.ProcessSelectedTextRanges(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
            dragDropData.AddFormatsFromEncoders(view);

            CutCopyDragEventArgs cutCopyEventArgs = new CutCopyDragEventArgs(CutCopyDragAction.Drag, dragDropData);

            // The event is raised before DoDragDrop, so handlers can change the data store that
            // gets dragged.
            view.SyntaxEditor.RaiseCutCopyDrag(cutCopyEventArgs);

            this.DoDragDrop(view, e, dragDropData);
        }

        private static DragDropEffects GetEffect(DragEventArgs args) {
            return args.Effect;
        }

        private static DragDropEffects GetAllowedEffect(DragEventArgs args) {
            return args.AllowedEffect;
        }

        private static void SetEffect(DragEventArgs args, DragDropEffects value) {
            args.Effect = value;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void DoDragDrop(EditorView view, InputPointerEventArgs e, IDataStore dataStore) {
            DragDropEffects dragDropEffect = DragDropEffects.None;

            try {
                // Move is offered only when the selection is writable. Otherwise the target can
                // only copy.
                DragDropEffects dragDropAllowedEffects = DragDropEffects.Copy | (view.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move);
                // A SecurityException leaves the effect at None, so OnDragFinished re-activates
                // the view and deletes nothing.
                dragDropEffect = view.SyntaxEditor.DoDragDrop(dataStore.ToDataObject(), dragDropAllowedEffects);
            }
            catch (SecurityException) {
            }

            this.OnDragFinished(view, dragDropEffect);
        }

        /// <summary>
        /// Occurs when the SyntaxEditor is notified that something is being dragged over it.
        /// </summary>
        /// <param name="sender">The object that sent the notification.</param>
        /// <param name="e">The event data.</param>
        private void OnDragEnter(object sender, DragEventArgs e) {
            // The view under the pointer is remembered, so DragLeave, which has no coordinates,
            // can find the view to clean up.
            var view = this.GetDragHitTestEditorView(e);
            if (view != null)
                this.OnDragEnter(view, e);
            this.prevHitTestDragEnterView = view;
        }

        /// <summary>
        /// Called when dragging leaves the SyntaxEditor.
        /// </summary>
        /// <param name="sender">The object that sent the notification.</param>
        /// <param name="e">The event data.</param>
        private void OnDragLeave(object sender, EventArgs e) {
            var view = this.prevHitTestDragEnterView;
            DragEventArgs args = null;
            // DragLeave receives no DragEventArgs, so null is passed on. The view-level handler
            // does not read it.
            if (view != null)
                this.OnDragLeave(view, args);
            this.prevHitTestDragEnterView = null;
        }

        /// <summary>
        /// Occurs when something is being dragged over the SyntaxEditor.
        /// </summary>
        /// <param name="sender">The object that sent the notification.</param>
        /// <param name="e">The event data.</param>
        private void OnDragOver(object sender, DragEventArgs e) {
            var view = this.GetDragHitTestEditorView(e);

            if (view != null) {
                // Let the primitive view handle it
                this.OnDragOver(view, e);
            }
            else {
                // Outside any view, the indicator is hidden immediately and the drop is refused.
                HideDropIndicator(this.editor, true);
                SetEffect(e, DragDropEffects.None);
            }

            // The view is updated on every DragOver, so a later leave cleans up the view the
            // pointer was last over.
            this.prevHitTestDragEnterView = view;
        }

        /// <summary>
        /// Occurs when something is dropped on the SyntaxEditor.
        /// </summary>
        /// <param name="sender">The object that sent the notification.</param>
        /// <param name="e">The event data.</param>
        private void OnDragDrop(object sender, DragEventArgs e) {
            var view = this.GetDragHitTestEditorView(e);
            if (view != null)
                this.OnDragDrop(view, e);
            // After a drop there is no view to leave, so the remembered view is cleared.
            this.prevHitTestDragEnterView = null;
        }

        /// <summary>
        /// Provides information about the data of a paste or drag/drop operation.
        /// </summary>
        public class PasteDragDropInfo {

            private DataStoreTextKind? textKind;

            public IDataStore Data { get; set; }

            public bool IsDocumentReadOnly { get; set; }

            public TextPosition Position { get; set; }

            public bool IsReadOnly { get; set; }

            public bool IsOverTextArea { get; set; }

            public bool IsSameDocument { get; set; }

            public TextPositionRange SourcePositionRange { get; set; }

            public List<TextRange> SourceTextRanges { get; set; }

            public string Text { get; set; }

            public Point Location { get; set; }

            /// <summary>
            /// The text kind is read from Data once and cached. Data must be set before the first
            /// read, and later changes to Data's kind are not seen.
            /// </summary>
            public DataStoreTextKind TextKind {
                get {
                    if (this.textKind.HasValue)
                        return this.textKind.Value;

                    DataStoreTextKind kind = this.Data.TextKind;
                    this.textKind = kind;
                    return kind;
                }
            }
        }
    }
}
