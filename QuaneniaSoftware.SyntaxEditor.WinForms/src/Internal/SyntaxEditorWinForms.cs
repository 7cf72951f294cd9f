/*
 * Handles drag-and-drop of text into and out of a WinForms SyntaxEditor control. The constructor
 * turns on AllowDrop and hooks the control's DragEnter, DragLeave, DragOver and DragDrop events.
 * Each handler hit-tests the pointer to find the EditorView under it and passes the event to a
 * per-view method. That method builds a PasteOrDropData record of the drop, turns it into
 * PasteDragDropEventArgs with the Effect set to None for invalid drops, and raises the args on the
 * editor before acting on the effect that results. Outgoing drags start in StartDrag and run
 * DoDragDrop in DragLines, and the source text is deleted afterwards when the returned effect is
 * Move.
 */
#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal {
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.UI.WinForms.Controls;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
    using QuaneniaSoftware.UI.WinForms.Input;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Security;
    using System.Windows.Forms;

    internal class SyntaxEditorWinForms {
        
        /// <summary>
        /// Set true at DragEnter when the entry event leaves a usable effect. It gates all DragOver
        /// and DragDrop work and is cleared by DragLeave and by every drop, so a drag that was
        /// rejected on entry can never insert text.
        /// </summary>
        private bool dragInside;
        private readonly SyntaxEditor textBox;
        /// <summary>
        /// The view hit-tested at the last DragEnter or DragOver. DragLeave carries no coordinates,
        /// so this is the only way to know which view's drop caret to reset.
        /// </summary>
        private EditorView dragView;
        
        #region Constructors and Destructor
        
        public SyntaxEditorWinForms(SyntaxEditor textBox) {
            // The target editor is required; every hit test and coordinate conversion in this
            // class goes through it.
            if (textBox == null) throw new ArgumentNullException(EncodedStrings.Get(29668));
            this.textBox = textBox;
            
            ((Control)textBox).AllowDrop = true;
            // AllowDrop has to be set, or WinForms raises none of the drag events attached here.
            AttachEvents();
        }
        #endregion
        
        #region Internal Methods
        
        /// <summary>
        /// Works out the proposed effect for one drag step and wraps it in event args. It first
        /// picks Move, then Copy, from what the source allows. For example, a source that allows
        /// only Copy starts at Copy. Any failed check below then vetoes the effect to None. The
        /// args are returned even when vetoed, so callers read the outcome from the
        /// DragEventArgs.Effect.
        /// </summary>
        private PasteDragDropEventArgs GetPasteDragDropEventArgs(EditorView view, PasteDragDropAction action, DragEventArgs e) {
            PasteOrDropData pasteOrDropData = GetPasteDragInfo(view, e);
            
            DragDropEffects allowedEffects = GetAllowedEffect(e);
            if (allowedEffects.HasFlag(DragDropEffects.Move))
                SetEffect(e, DragDropEffects.Move);
            else if (allowedEffects.HasFlag(DragDropEffects.Copy))
                SetEffect(e, DragDropEffects.Copy);
            else
                SetEffect(e, DragDropEffects.None);
            
            if (GetEffect(e) != DragDropEffects.None) {
                if (string.IsNullOrEmpty(pasteOrDropData.Text)) {
                    SetEffect(e, DragDropEffects.None);
                } else if (pasteOrDropData.IsReadOnly) {
                    SetEffect(e, DragDropEffects.None);
                } else if (action != PasteDragDropAction.DragEnter) {
                    if (!pasteOrDropData.IsOverTextArea) {
                        SetEffect(e, DragDropEffects.None);
                    } else {
                        TextPosition position = pasteOrDropData.Position;
                        if (position.IsEmpty) {
                            SetEffect(e, DragDropEffects.None);
                        } else if (pasteOrDropData.IsPositionReadOnly) {
                            SetEffect(e, DragDropEffects.None);
                        } else if (pasteOrDropData.IsSameDocument && pasteOrDropData.SelectionRanges != null) {
                            // Dropping the text onto itself is not allowed
                            int dropOffset = view.CurrentSnapshot.PositionToOffset(pasteOrDropData.Position);
                            // Blocks a drop inside the text being dragged. For example, if the
                            // dragged selection covers offsets 10 to 20 and the pointer maps to
                            // offset 15, the effect becomes None. SelectionRanges is null when the
                            // data store had no selection info, and then this check is skipped.
                            if (pasteOrDropData.SelectionRanges.Any(x => x.Contains(dropOffset)))
                                SetEffect(e, DragDropEffects.None);
                        }
                    }
                }
            }
            
            // Only the action, the event and the text are carried to handlers. OnDragDrop later
            // inserts the Text taken from these args.
            return new PasteDragDropEventArgs(action, e, pasteOrDropData.Text);
        }
        
        /// <summary>
        /// Builds a fresh record of the drag on every call, so DragOver and DragDrop always see the
        /// current pointer position and read-only state rather than cached values.
        /// </summary>
        private PasteOrDropData GetPasteDragInfo(EditorView view, DragEventArgs drgevent) {
            AUI dataStore = new AUI(drgevent.Data);
            string text = dataStore.GetText();
            
            PasteOrDropData pasteOrDropData = new PasteOrDropData();
            pasteOrDropData.DataStore = dataStore;
            pasteOrDropData.DragLocation = GetDragLocation(view, drgevent);
            pasteOrDropData.Position = GetPosition(view, drgevent);
            pasteOrDropData.Text = text;
            // Any data without a matching document id in the store counts as cross-document,
            // including data dragged in from another application.
            pasteOrDropData.IsSameDocument = !IsCrossDocument(view, dataStore);
            
            // VE8 may return null, and then the selection fields stay null.
            Tuple<TextPositionRange, List<TextRange>> selectionRangesInfo = dataStore.VE8();
            if (selectionRangesInfo != null) {
                pasteOrDropData.SelectionRangeGroup = selectionRangesInfo.Item1;
                pasteOrDropData.SelectionRanges = selectionRangesInfo.Item2;
            }
            
            if (view != null) {
                AAs result = HitTest(GetClientPoint(drgevent), false);
                // Only these five hit-test types count as over the text area. Any other result
                // leaves IsOverTextArea false, and non-entry drops are then refused.
                pasteOrDropData.IsOverTextArea = (result.Type == HitTestResultType.ViewTextArea || result.Type == HitTestResultType.ViewTextAreaOverCharacter || result.Type == HitTestResultType.ViewTextAreaOverIntraLineSpacer || result.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer || result.Type == HitTestResultType.ViewTextAreaOverLine);
                pasteOrDropData.IsReadOnly = ((ITextDocument)view.SyntaxEditor.Document).IsReadOnly;
                // A read-only document makes every drop position read-only. Otherwise only the
                // single offset under the pointer is tested with IsTextRangeReadOnly.
                if (pasteOrDropData.IsReadOnly) {
                    pasteOrDropData.IsPositionReadOnly = true;
                } else {
                    TextPosition position = pasteOrDropData.Position;
                    if (!position.IsEmpty) {
                        TextRange selectTextRange = new TextRange(view.PositionToOffset(pasteOrDropData.Position));
                        pasteOrDropData.IsPositionReadOnly = ((ITextDocument)view.SyntaxEditor.Document).IsTextRangeReadOnly(selectTextRange);
                    }
                }
            }
            return pasteOrDropData;
        }
        
        /// <summary>
        /// Maps the pointer to a text position with BestFit, so points past the end of a line or
        /// between characters still snap to a position.
        /// </summary>
        private static TextPosition GetPosition(EditorView view, DragEventArgs drgevent) {
            Point point = GetDragLocation(view, drgevent);
            return view.LocationToPosition(point, LocationToPositionAlgorithm.BestFit);
        }
        
        /// <summary>
        /// Converts in three steps: from the screen coordinates in the event to the editor
        /// control's client area, then into the view via TransformToDescendant, then into the
        /// view's text area. HandleScrolling measures its edge distances in these text-area
        /// coordinates.
        /// </summary>
        private static Point GetDragLocation(EditorView view, DragEventArgs drgevent) {
            Point point = new Point(drgevent.X, drgevent.Y);
            point = ((Control)view.SyntaxEditor).PointToClient(point);
            point = view.SyntaxEditor.TransformToDescendant((IUIElement)view).Transform(point);
            return view.TransformToTextArea(point);
        }
        
        /// <summary>
        /// Forwards to the editor overload so callers holding only a view can reset the caret.
        /// </summary>
        private static void ResetDropCaret(IEditorView view, bool value) {
            ResetDropCaret(view.SyntaxEditor, value);
        }
        
        private static void ResetDropCaret(SyntaxEditor syntaxEditor, bool value) {
            syntaxEditor.f3V().L9v(value);
        }
        
        private static bool IsCrossDocument(IEditorView view, IDataStore dataStore) {
            // A drag counts as same-document only when the store holds, under its key, exactly
            // this document's UniqueId string. A missing or non-string value becomes null through
            // the as cast and so makes the drag cross-document.
            string documentId = ((IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString();
            return dataStore.GetData(EncodedStrings.Get(219420)) as string != documentId;
        }
        
        private void OnDragEnter(EditorView view, DragEventArgs drgevent) {
            // The DragEnter args are raised before dragInside is decided, so the effect left on
            // the event after RaisePasteDragDrop, filtered by GetDragDropEffect, decides whether
            // the drag is accepted.
            DragDropEffects effect = GetDragDropEffect(RaisePasteDragDrop(view, PasteDragDropAction.DragEnter, drgevent).DragEventArgs);
            dragInside = effect != DragDropEffects.None;
            if (!dragInside)
                SetEffect(drgevent, DragDropEffects.None);
        }
        
        /// <summary>
        /// Clears dragInside, so a drag that leaves and re-enters must pass DragEnter again.
        /// </summary>
        private void OnDragLeave(EditorView view, DragEventArgs e) {
            ResetDropCaret(view, true);
            dragInside = false;
        }
        
        /// <summary>
        /// Runs on every pointer move. It auto-scrolls near edges, re-raises the DragOver args, and
        /// then shows the drop caret when the final effect is not None or resets it otherwise. The
        /// effect written at the end is None whenever dragInside is false.
        /// </summary>
        private void OnDragOver(EditorView view, DragEventArgs drgevent) {
            DragDropEffects effect = DragDropEffects.None;
            if (dragInside) {
                PasteOrDropData pasteOrDropData = GetPasteDragInfo(view, drgevent);
                if (pasteOrDropData.IsOverTextArea) {
                    // Allow for scrolling the view during a drag
                    HandleScrolling(view, drgevent);
                    view.GC0().fyB(pasteOrDropData.Position, false);
                }
                view.SyntaxEditor.wOa().xy6(view, false);
                
                if (drgevent.Data != null) {
                    RaisePasteDragDrop(view, PasteDragDropAction.DragOver, drgevent);
                    // Re-reads the effect after the args are raised, and GetDragDropEffect then
                    // applies the Move or Copy preference to it.
                    effect = GetDragDropEffect(drgevent);
                }
                
                if (effect != DragDropEffects.None)
                    ShowDropPosition(view, pasteOrDropData.Position);
                else
                    ResetDropCaret(view, false);
            }
            SetEffect(drgevent, effect);
        }
        
        /// <summary>
        /// Inserts the dropped text. The effect written back to the event is the effect actually
        /// applied, or None if nothing was inserted. The finally block clears dragInside and resets
        /// the caret even if the edit throws.
        /// </summary>
        private void OnDragDrop(EditorView view, DragEventArgs drgevent) {
            DragDropEffects resultEffect = DragDropEffects.None;
            try {
                if (dragInside && drgevent.Data != null) {
                    PasteDragDropEventArgs e = RaisePasteDragDrop(view, PasteDragDropAction.DragDrop, drgevent);
                    DragDropEffects dragDropEffect = GetDragDropEffect(drgevent);
                    if (dragDropEffect != DragDropEffects.None) {
                        PasteOrDropData pasteOrDropData = GetPasteDragInfo(view, drgevent);
                        // Uses the text from the raised args rather than the text re-read from the
                        // data store.
                        pasteOrDropData.Text = e.Text;
                        view.SyntaxEditor.wOa().xy6(view, false);
                        
                        // One options object serves both the delete and the insert of a move.
                        // IsBlock keeps block-mode text rectangular, and SelectInsertedText
                        // follows the editor's reselect setting.
                        EditorViewTextChangeOptions changeOptions = new EditorViewTextChangeOptions(view) {
                            CheckReadOnly = true,
                            IsBlock = pasteOrDropData.TextKind == DataStoreTextKind.Block,
                            SelectInsertedText = view.SyntaxEditor.IsDragDropTextReselectEnabled
                        };
                        
                        if (!string.IsNullOrEmpty(pasteOrDropData.Text)) {
                            // The drop offset is recorded against the snapshot before any
                            // deletion, so it can be translated after the source text is removed.
                            TextSnapshotOffset dragStartSnapshotOffset = new TextSnapshotOffset(view.CurrentSnapshot, view.CurrentSnapshot.PositionToOffset(pasteOrDropData.Position));
                            
                            // Delete selected text for an in-document move
                            if (pasteOrDropData.IsSameDocument && dragDropEffect == DragDropEffects.Move) {
                                // The batch groups the selection changes of the delete and keeps
                                // the caret from scrolling the view while the text is removed.
                                using (IDisposable batchCookie = view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret)) {
                                    view.DeleteSelectedText(TextChangeTypes.DragAndDrop, changeOptions);
                                    // Set flag to signal that the previous change in the view's history should be merged for proper undo/redo
                                    changeOptions.CanMergeIntoPreviousChange = true;
                                }
                                // Shifts the drop offset past the deleted text. For example,
                                // deleting 10 characters at offsets 10 to 20 moves a drop at
                                // offset 30 to offset 20. Positive tracking keeps an offset at the
                                // edit boundary on its far side.
                                dragStartSnapshotOffset = dragStartSnapshotOffset.TranslateTo(view.CurrentSnapshot, TextOffsetTrackingMode.Positive);
                                // The source text was already removed, so the source must not remove it again
                                dragDropEffect = DragDropEffects.Copy;
                            }
                            
                            // Moves the selection start to the translated drop offset so
                            // ReplaceSelectedText inserts the text there.
                            view.Selection.StartOffset = dragStartSnapshotOffset.Offset;
                            
                            // Insert the paste text with DragAndDrop text change type
                            view.ReplaceSelectedText(TextChangeTypes.DragAndDrop, pasteOrDropData.Text, changeOptions);
                            resultEffect = dragDropEffect;
                        }
                    }
                }
                // This always runs last and sets the effect of the insert, or None when nothing
                // was inserted.
                SetEffect(drgevent, resultEffect);
            } finally {
                dragInside = false;
                ResetDropCaret(view, true);
            }
        }
        
        /// <summary>
        /// Runs on the source side after DoDragDrop returns. On None the source view is activated
        /// again. On Move the text that went to another target is deleted. On Copy nothing changes.
        /// </summary>
        private void OnGiveFeedback(EditorView view, DragDropEffects effect) {
            if (effect == DragDropEffects.None)
                view.Activate();
            else if (effect == DragDropEffects.Move)
                view.DeleteSelectedText(TextChangeTypes.DragAndDrop);
        }
        
        /// <summary>
        /// Auto-scrolls when the pointer is within 20 units of a text-area edge, and only if the
        /// area is over 40 units in that direction. For example, in a 300-high area, Y of 15
        /// scrolls up if the first visible line starts after offset 0. Y of 285, past 280, scrolls
        /// down if the last visible line ends before the snapshot does.
        /// </summary>
        private void HandleScrolling(EditorView view, DragEventArgs drgevent) {
            Point point = GetDragLocation(view, drgevent);
            var textArea = view.TS2();
            if (textArea == null)
                return;
            
            if (textArea.ActualHeight > 40) {
                ITextViewLineCollection viewLines = view.VisibleViewLines;
                if (viewLines != null && viewLines.Count > 0) {
                    if (point.Y <= 20 && viewLines[0].StartOffset > 0)
                        view.GC0().ScrollUp(false);
                    else if (point.Y > textArea.ActualHeight - 20 && viewLines[viewLines.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length)
                        view.GC0().ScrollDown(false);
                }
            }
            
            if (textArea.ActualWidth > 40) {
                // The horizontal test subtracts HorizontalAmount from X before comparing with the
                // edges. With HorizontalAmount at 50, an X of 60 gives 10, which is under 20, so
                // the view scrolls left.
                if (point.X - view.ScrollState.HorizontalAmount <= 20 && view.ScrollState.HorizontalAmount > 0) {
                    view.GC0().ScrollLeft();
                } else if (point.X - view.ScrollState.HorizontalAmount > textArea.ActualWidth - 20 && view.ScrollState.HorizontalAmount < view.GC0().hKI()) {
                    TextPosition position = view.LocationToPosition(point, LocationToPositionAlgorithm.Absolute);
                    // Scrolls right only when the point maps to a position under the Absolute
                    // algorithm.
                    if (!position.IsEmpty) view.GC0().ScrollRight();
                }
            }
        }
        
        /// <summary>
        /// AAs is built from the editor control and a control-client point; callers read its Type
        /// or View.
        /// </summary>
        private AAs HitTest(Point point, bool flag) {
            return new AAs(textBox, point, flag);
        }
        
        /// <summary>
        /// Builds the args, with the effect already decided, before passing them to the editor's
        /// j31. Callers then read the effect from the DragEventArgs inside the returned args.
        /// </summary>
        private PasteDragDropEventArgs RaisePasteDragDrop(EditorView view, PasteDragDropAction action, DragEventArgs drgevent) {
            PasteDragDropEventArgs args = GetPasteDragDropEventArgs(view, action, drgevent);
            view.SyntaxEditor.j31(args);
            return args;
        }
        
        /// <summary>
        /// Turns the event's proposed effect into Move or Copy. For example, a proposed Move with
        /// Move|Copy allowed gives Move, unless the low bit of MAR.bPv() is set, and then it gives
        /// Copy. A proposed Copy always prefers Copy. When Copy is preferred but only Move is
        /// allowed, the result is None.
        /// </summary>
        private static DragDropEffects GetDragDropEffect(DragEventArgs drgevent) {
            DragDropEffects allowedEffects = GetAllowedEffect(drgevent);
            DragDropEffects effect = GetEffect(drgevent);
            if (effect == DragDropEffects.None)
                return DragDropEffects.None;
            
            bool preferCopy = ((int)MAR.bPv() & 1) == 1 || effect == DragDropEffects.Copy;
            if (!preferCopy && allowedEffects.HasFlag(DragDropEffects.Move))
                return DragDropEffects.Move;
            if (allowedEffects.HasFlag(DragDropEffects.Copy))
                return DragDropEffects.Copy;
            return DragDropEffects.None;
        }
        
        private Point GetClientPoint(DragEventArgs drgevent) {
            // The drag event passes screen coordinates
            return ((Control)textBox).PointToClient(new Point(drgevent.X, drgevent.Y));
        }
        
        /// <summary>
        /// Returns null when the hit test finds no EditorView under the pointer.
        /// </summary>
        private EditorView GetEditorView(DragEventArgs drgevent) {
            return HitTest(GetClientPoint(drgevent), true).View as EditorView;
        }
        
        private static void ShowDropPosition(IEditorView view, TextPosition position) {
            view.SyntaxEditor.f3V().G9z(view, position);
        }
        
        /// <summary>
        /// Source-side feedback is handled in DragLines after DoDragDrop returns, not through a
        /// control event.
        /// </summary>
        private void AttachEvents() {
            ((Control)textBox).DragEnter += new DragEventHandler(OnControlDragEnter);
            ((Control)textBox).DragLeave += new EventHandler(OnControlDragLeave);
            ((Control)textBox).DragOver += new DragEventHandler(OnControlDragOver);
            ((Control)textBox).DragDrop += new DragEventHandler(OnControlDragDrop);
        }
        
        private static DragDropEffects GetEffect(DragEventArgs drgevent) {
            return drgevent.Effect;
        }
        
        private static DragDropEffects GetAllowedEffect(DragEventArgs drgevent) {
            return drgevent.AllowedEffect;
        }
        
        private static void SetEffect(DragEventArgs drgevent, DragDropEffects value) {
            drgevent.Effect = value;
        }
        #endregion
        
        #region Public Methods
        
        /// <summary>
        /// Starts a drag only for a single selection range that is not zero-length, and only when
        /// dUd.aDE() returns true. The data store records the text, its kind (Block for block
        /// selections) and the selection context. It is passed to the editor's S3a before the drag
        /// begins.
        /// </summary>
        public void StartDrag(EditorView view, InputPointerEventArgs e) {
            if (view.Selection.Ranges.Count != 1 || view.Selection.IsZeroLength || !dUd.aDE())
                return;
            
            view.SyntaxEditor.IntelliPrompt.CloseAllSessions();
            
            AUI dataStore = new AUI();
            dataStore.SetText(view.SelectedText, view.Selection.Mode == SelectionModes.Block ? DataStoreTextKind.Block : default(DataStoreTextKind));
            dataStore.aES(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
            dataStore.bEg(view);
            
            view.SyntaxEditor.S3a(new CutCopyDragEventArgs(CutCopyDragAction.Drag, dataStore));
            DragLines(view, e, dataStore);
        }
        
        /// <summary>
        /// Blocks in DoDragDrop until the drop ends. Copy is always offered, and Move only when the
        /// selection is not read-only. A SecurityException leaves the result at None, so
        /// OnGiveFeedback just reactivates the view.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void DragLines(EditorView view, InputPointerEventArgs e, IDataStore dataStore) {
            DragDropEffects dropEffect = DragDropEffects.None;
            try {
                DragDropEffects allowedEffects = DragDropEffects.Copy | (view.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move);
                dropEffect = ((Control)view.SyntaxEditor).DoDragDrop(dataStore.ToDataObject(), allowedEffects);
            } catch (SecurityException) {
            }
            OnGiveFeedback(view, dropEffect);
        }
        #endregion
        
        #region Private Methods
        
        /// <summary>
        /// dragView is set even when no view is hit, so a later DragLeave finds nothing to reset.
        /// </summary>
        private void OnControlDragEnter(object sender, DragEventArgs drgevent) {
            EditorView view = GetEditorView(drgevent);
            if (view != null)
                OnDragEnter(view, drgevent);
            dragView = view;
        }
        
        private void OnControlDragLeave(object sender, EventArgs e) {
            EditorView view = dragView;
            if (view != null)
                OnDragLeave(view, (DragEventArgs)null);
            dragView = null;
        }
        
        /// <summary>
        /// Outside any view the drop caret is reset on the whole editor and the drop is refused.
        /// </summary>
        private void OnControlDragOver(object sender, DragEventArgs drgevent) {
            EditorView view = GetEditorView(drgevent);
            if (view != null) {
                OnDragOver(view, drgevent);
            } else {
                ResetDropCaret(textBox, true);
                SetEffect(drgevent, DragDropEffects.None);
            }
            dragView = view;
        }
        
        private void OnControlDragDrop(object sender, DragEventArgs drgevent) {
            EditorView view = GetEditorView(drgevent);
            if (view != null)
                OnDragDrop(view, drgevent);
            // Cleared after a drop so a DragLeave that follows does not act on a finished drag.
            dragView = null;
        }
        #endregion
        
        #region Nested Types
        /// <summary>
        /// Defines the data associated with a paste/drop operation.
        /// </summary>
        public class PasteOrDropData {
            
            private Nullable<DataStoreTextKind> textKind;
            
            private IDataStore dataStore;
            
            private bool isReadOnly;
            
            private TextPosition position;
            
            private bool isPositionReadOnly;
            
            private bool isOverTextArea;
            
            private bool isSameDocument;
            
            private TextPositionRange selectionRangeGroup;
            
            private List<TextRange> selectionRanges;
            
            private string text;
            
            private Point dragLocation;
            
            /// <summary>
            /// Gets or sets the associated data store.
            /// </summary>
            public IDataStore DataStore {
                get {
                    return dataStore;
                }
                set {
                    dataStore = value;
                }
            }
            
            /// <summary>
            /// Gets or sets a value indicating whether the document is read-only.
            /// </summary>
            public bool IsReadOnly {
                get {
                    return isReadOnly;
                }
                set {
                    isReadOnly = value;
                }
            }
            
            /// <summary>
            /// Gets or sets the drop position.
            /// </summary>
            public TextPosition Position {
                get {
                    return position;
                }
                set {
                    position = value;
                }
            }
            
            /// <summary>
            /// Gets or sets a value indicating whether the drop position is in read-only text.
            /// </summary>
            public bool IsPositionReadOnly {
                get {
                    return isPositionReadOnly;
                }
                set {
                    isPositionReadOnly = value;
                }
            }
            
            /// <summary>
            /// Gets or sets a value indicating whether the drag is over the text area of the view.
            /// </summary>
            public bool IsOverTextArea {
                get {
                    return isOverTextArea;
                }
                set {
                    isOverTextArea = value;
                }
            }
            
            /// <summary>
            /// Gets or sets a value indicating whether the data comes from the same document.
            /// </summary>
            public bool IsSameDocument {
                get {
                    return isSameDocument;
                }
                set {
                    isSameDocument = value;
                }
            }
            
            /// <summary>
            /// Gets or sets the position range of the dragged selection.
            /// </summary>
            public TextPositionRange SelectionRangeGroup {
                get {
                    return selectionRangeGroup;
                }
                set {
                    selectionRangeGroup = value;
                }
            }
            
            /// <summary>
            /// Gets or sets the text ranges of the dragged selection.
            /// </summary>
            public List<TextRange> SelectionRanges {
                get {
                    return selectionRanges;
                }
                set {
                    selectionRanges = value;
                }
            }
            
            /// <summary>
            /// Gets or sets the pasted/dropped text.
            /// </summary>
            public string Text {
                get {
                    return text;
                }
                set {
                    text = value;
                }
            }
            
            /// <summary>
            /// Gets or sets the drag location.
            /// </summary>
            public Point DragLocation {
                get {
                    return dragLocation;
                }
                set {
                    dragLocation = value;
                }
            }
            
            /// <summary>
            /// Gets the kind of text being dragged or dropped.
            /// </summary>
            public DataStoreTextKind TextKind {
                get {
                    // Read from the data store the first time and cached after that. DataStore
                    // must be set before the first read, and later changes to DataStore do not
                    // change the cached kind.
                    if (this.textKind.HasValue) return this.textKind.Value;
                    DataStoreTextKind kind = this.DataStore.TextKind;
                    this.textKind = kind;
                    return kind;
                }
            }
        }
        #endregion
    }
}
