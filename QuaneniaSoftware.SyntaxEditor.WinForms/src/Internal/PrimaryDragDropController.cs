using QuaneniaSoftware.Text;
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

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Controls the system drag-and-drop behavior of the <see cref="EditorView"/> instances within a syntax editor.
    /// </summary>
    internal class PrimaryDragDropController
    {
        #region Private Members

        private bool isDragDropping;
        private readonly QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor;
        private EditorView viewForDragEnter;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimaryDragDropController"/> class.
        /// </summary>
        /// <param name="syntaxEditor">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor"/> to control.</param>
        public PrimaryDragDropController(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor)
        {
            if (syntaxEditor is null)
                throw new ArgumentNullException(nameof(syntaxEditor));
            
            this.syntaxEditor = syntaxEditor;

            syntaxEditor.AllowDrop = true;
            
            this.HookupEvents();
        }
        #endregion
        
        #region Private Methods

        private PasteDragDropEventArgs CreatePasteDragDropEventArgs(
            EditorView view,
            PasteDragDropAction action,
            DragEventArgs e)
        {
            // Create the specialized data store for the drag event args
            var dataStore = this.CreateDataStoreForDragEventArgs(view, e);
            
            // Start with the best allowed effect, preferring move over copy
            var effect = GetAllowedDragDropEffects(e);
            // Move is tried before Copy; with both allowed the proposal is Move, and
            // GetDefaultDropEffect can still switch it to Copy when Control is held.
            if (effect.HasFlag(DragDropEffects.Move))
                SetDragDropEffect(e, DragDropEffects.Move);
            else if (effect.HasFlag(DragDropEffects.Copy))
                SetDragDropEffect(e, DragDropEffects.Copy);
            else
                SetDragDropEffect(e, DragDropEffects.None);

            // Only check further if an effect is proposed
            if (GetDragDropEffect(e) != DragDropEffects.None)
            {
                // Ensure there is text to drop
                if (string.IsNullOrEmpty(dataStore.Text))
                    SetDragDropEffect(e, DragDropEffects.None);

                // Ensure the document is not read-only
                else if (dataStore.IsReadOnly)
                    SetDragDropEffect(e, DragDropEffects.None);

                // Process paste action specific logic
                else if (action != PasteDragDropAction.DragEnter)
                {
                    // Ensure the pointer is over the text area
                    if (!dataStore.IsInTextArea)
                        SetDragDropEffect(e, DragDropEffects.None);

                    // Ensure not dragging into an empty target position
                    else
                    {
                        var targetPosition = dataStore.TargetPosition;

                        // Ensure the target is not empty
                        if (targetPosition.IsEmpty)
                            SetDragDropEffect(e, DragDropEffects.None);

                        // Ensure the target text is not read-only
                        else if (dataStore.IsTargetReadOnly)
                            SetDragDropEffect(e, DragDropEffects.None);
                        
                        // Ensure we're not dropping where the original text came from
                        else
                        {
                            // Drop cannot occur within the source selection
                            if (dataStore.IsFromSameDocument && (dataStore.SourceRanges != null))
                            {
                                var targetTextOffset = view.CurrentSnapshot.PositionToOffset(dataStore.TargetPosition);
                                // Dropping onto any offset inside a dragged range, including its
                                // edges if Contains is inclusive, is refused, since a move would
                                // delete the text it is being inserted into.
                                if (dataStore.SourceRanges.Any(x => x.Contains(targetTextOffset)))
                                    SetDragDropEffect(e, DragDropEffects.None);                                
                            }
                        }
                    }
                }
            }

            return new PasteDragDropEventArgs(action, e, dataStore.Text);
        }

        private DragDataStore CreateDataStoreForDragEventArgs(EditorView view, DragEventArgs e)
        {
            var dataObject = new EditorDataStore(e.Data);
            var stringData = dataObject.GetText();

            var dataStore = new DragDataStore();
            dataStore.DataStore = dataObject;
            dataStore.Location = GetEventPointInTextArea(view, e);
            dataStore.TargetPosition = GetTargetPosition(view, e);
            dataStore.Text = stringData;
            // Same-document data is recognized by a string stored under the string[] format that
            // equals the view document's UniqueId; any other value, or none, counts as another
            // document.
            dataStore.IsFromSameDocument = !IsFromOtherDocument(view, dataObject);

            // Get the source ranges if the data came from a syntax editor
            var sourceInfo = dataObject.GetSourceInfo();
            if (sourceInfo != null)
            {
                dataStore.SourcePositionRange = sourceInfo.Item1;
                dataStore.SourceRanges = sourceInfo.Item2;
            }

            // Without a view the hit test and read-only checks are skipped, leaving those flags
            // false.
            if (view != null)
            {
                var ht = this.CreateHitTest(this.GetEventPoint(e), false);
                dataStore.IsInTextArea = (ht.Type == HitTestResultType.ViewTextArea ||
                    ht.Type == HitTestResultType.ViewTextAreaOverCharacter ||
                    ht.Type == HitTestResultType.ViewTextAreaOverIntraLineSpacer ||
                    ht.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer ||
                    ht.Type == HitTestResultType.ViewTextAreaOverLine);

                // Ensure not dragging into a read-only document
                dataStore.IsReadOnly = view.SyntaxEditor.Document.IsReadOnly;
                // A read-only document makes every target read-only, so the region check is
                // skipped.
                if (dataStore.IsReadOnly)
                    dataStore.IsTargetReadOnly = true;
                else if (!dataStore.TargetPosition.IsEmpty)
                {
                    // Ensure not dragging into a read-only region
                    var textRange = new TextRange(view.PositionToOffset(dataStore.TargetPosition));
                    dataStore.IsTargetReadOnly = view.SyntaxEditor.Document.IsTextRangeReadOnly(textRange);
                }
            }

            return dataStore;
        }

        private static TextPosition GetTargetPosition(EditorView view, DragEventArgs e)
        {
            var location = GetEventPointInTextArea(view, e);
            return view.LocationToPosition(location, LocationToPositionAlgorithm.BestFit);
        }

        /// <summary>
        /// Converts the screen point in e to text-area coordinates in three steps: screen to editor
        /// client, editor to view, and view to text area.
        /// </summary>
        private static Point GetEventPointInTextArea(EditorView view, DragEventArgs e)
        {
            var result = new Point(e.X, e.Y);
            
            // Transform from screen coordinates to editor coordinates
            result = view.SyntaxEditor.PointToClient(result);
            
            // Transform from editor to view coordinates
            result = view.SyntaxEditor.TransformToDescendant(view).Transform(result);

            // Transform from view to text area coordinates
            result = view.TransformToTextArea(result);

            return result;
        }

        private static void SetDragCursor(IEditorView view, bool allowDrop)
        {
            SetDragCursor(view.SyntaxEditor, allowDrop);
        }

        private static void SetDragCursor(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor, bool allowDrop)
        {
            syntaxEditor.GetDragCursorManager().SetDragCursor(allowDrop);
        }

        private static bool IsFromOtherDocument(IEditorView view, IDataStore dataStore)
        {
            var viewUniqueId = view.SyntaxEditor.Document.UniqueId.ToString();
            var dataStoreUniqueId = (dataStore.GetData(typeof(string[])) as string);
            return (dataStoreUniqueId != viewUniqueId);
        }

        private void NotifyDragEnter(EditorView view, DragEventArgs e)
        {
            // Get the proposed drop effect
            DragDropEffects effect = GetDefaultDropEffect(this.RaisePasteDragDropEvent(view, PasteDragDropAction.DragEnter, e).DragEventArgs);
            // Only a drag enter that proposes an effect turns on handling for later DragOver and
            // DragDrop events; otherwise they report None.
            this.isDragDropping = (effect != DragDropEffects.None);
            
            // Override the proposed drop effect?
            if (!this.isDragDropping)
                SetDragDropEffect(e, DragDropEffects.None);
        }

        private void NotifyDragLeave(EditorView view, DragEventArgs e)
        {
            SetDragCursor(view, true);
            this.isDragDropping = false;
        }

        private void NotifyDragOver(EditorView view, DragEventArgs e)
        {
            var dragDropEffect = DragDropEffects.None;
            if (this.isDragDropping)
            {
                // A fresh store is built on each DragOver because the target position and hit-test
                // result follow the pointer.
                var dataStore = this.CreateDataStoreForDragEventArgs(view, e);
                if (dataStore.IsInTextArea)
                {
                    // Do an auto-scroll if necessary
                    this.PerformAutoScrollIfNecessary(view, e);

                    // Keep the target position visible
                    view.GetScrollManager().EnsurePositionVisible(dataStore.TargetPosition, false);
                }

                // Resets pointer hover so hover tooltips do not stay up while the user is
                // dragging.
                view.SyntaxEditor.GetPointerHoverManager().Reset(view, false);

                if (e.Data != null)
                {
                    // The host can change e.Effect in the raised event; the default effect below
                    // is then worked out from its result.
                    this.RaisePasteDragDropEvent(view, PasteDragDropAction.DragOver, e);

                    // Get the proposed drop effect
                    dragDropEffect = GetDefaultDropEffect(e);
                }

                // Update the drag cursor or the drag caret
                if (dragDropEffect == DragDropEffects.None)
                    SetDragCursor(view, false);
                else
                    SetDragCaretPosition(view, dataStore.TargetPosition);
            }

            // Always sets the effect, so an inactive drag or a refused target reports None to the
            // system.
            SetDragDropEffect(e, dragDropEffect);
        }

        private void NotifyDragDrop(EditorView view, DragEventArgs e)
        {
            try
            {
                if (this.isDragDropping && (e.Data != null))
                {
                    // Fire the drop event
                    var eventArgs = this.RaisePasteDragDropEvent(view, PasteDragDropAction.DragDrop, e);

                    // Get the proposed drop effect
                    var dragDropEffect = GetDefaultDropEffect(e);
                    if (dragDropEffect != DragDropEffects.None)
                    {
                        // Determine the insertion position and use the text from the event
                        var dataStore = this.CreateDataStoreForDragEventArgs(view, e);
                        dataStore.Text = eventArgs.Text;

                        view.SyntaxEditor.GetPointerHoverManager().Reset(view, false);

                        var options = new EditorViewTextChangeOptions(view)
                        {
                            CheckReadOnly = true,
                            IsBlock = (dataStore.TextKind == DataStoreTextKind.Block),
                            SelectInsertedText = view.SyntaxEditor.IsDragDropTextReselectEnabled
                        };

                        if (!string.IsNullOrEmpty(dataStore.Text))
                        {
                            var targetTextSnapshotOffset = new TextSnapshotOffset(view.CurrentSnapshot, view.CurrentSnapshot.PositionToOffset(dataStore.TargetPosition));

                            // A move within the same document deletes the source text first
                            if (dataStore.IsFromSameDocument && (dragDropEffect == DragDropEffects.Move))
                            {
                                using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret))
                                {
                                    view.DeleteSelectedText(TextChangeTypes.DragAndDrop, options);
                                    // Lets the insertion merge with the deletion, so one undo
                                    // restores both.
                                    options.CanMergeIntoPreviousChange = true;
                                    // Positive tracking keeps an offset at the deletion boundary
                                    // after the removed text rather than before it.
                                    targetTextSnapshotOffset = targetTextSnapshotOffset.TranslateTo(view.CurrentSnapshot, TextOffsetTrackingMode.Positive);
                                }

                                // The source text is already removed, so the drag source must not delete it again
                                dragDropEffect = DragDropEffects.Copy;
                            }

                            view.Selection.StartOffset = targetTextSnapshotOffset.Offset;
                            view.ReplaceSelectedText(TextChangeTypes.DragAndDrop, dataStore.Text, options);
                            // The effect is set only after the text change, so the drag source
                            // learns the final effect once the edit has succeeded.
                            SetDragDropEffect(e, dragDropEffect);
                            return;
                        }
                    }
                }

                SetDragDropEffect(e, DragDropEffects.None);
            }
            finally
            {
                // Runs on every exit, including the early return after a successful drop, so the
                // next drag starts with no stale state and the normal cursor.
                this.isDragDropping = false;
                SetDragCursor(view, true);
            }
        }

        private void PerformAutoScrollIfNecessary(EditorView view, DragEventArgs e)
        {
            var location = GetEventPointInTextArea(view, e);
            var textArea = view.GetTextArea();
            if (textArea == null)
                return;

            // Vertical scrolling needs a text area taller than 40, so the two 20-wide edge bands
            // cannot overlap.
            if (textArea.ActualHeight > 40)
            {
                var visibleLines = view.VisibleViewLines;
                if ((visibleLines != null) && (visibleLines.Count > 0))
                {
                    // Check for scrolling up
                    if ((location.Y <= 20) && (visibleLines[0].StartOffset > 0))
                        view.GetScrollManager().ScrollUp(false);
                    
                    // Check for scrolling down
                    else if ((location.Y > (textArea.ActualHeight - 20)) &&
                             (visibleLines[visibleLines.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length))
                        view.GetScrollManager().ScrollDown(false);
                }
            }

            // Same 40 minimum for width before horizontal edge checks.
            if (!(textArea.ActualWidth > 40))
                return;

            // Check for scrolling left
            if ((location.X - view.ScrollState.HorizontalAmount <= 20) && (view.ScrollState.HorizontalAmount > 0))
                view.GetScrollManager().ScrollLeft();

            // Check for scrolling right
            else if ((location.X - view.ScrollState.HorizontalAmount > (textArea.ActualWidth - 20)) &&
                     (view.ScrollState.HorizontalAmount < view.GetScrollManager().GetHorizontalScrollMaximum()))
            {
                // Ensure there's a valid pointer location
                var position = view.LocationToPosition(location, LocationToPositionAlgorithm.Absolute);
                if (!position.IsEmpty)
                    view.GetScrollManager().ScrollRight();
            }
        }

        private OverlayHitTest CreateHitTest(Point location, bool shouldTransformLocationToTextArea)
        {
            return new OverlayHitTest(this.syntaxEditor, location, shouldTransformLocationToTextArea);
        }
        
        private PasteDragDropEventArgs RaisePasteDragDropEvent(EditorView view, PasteDragDropAction action, DragEventArgs e)
        {
            var eventArgs = this.CreatePasteDragDropEventArgs(view, action, e);

            view.SyntaxEditor.RaisePasteDragDrop(eventArgs);
            
            return eventArgs;
        }

        private static DragDropEffects GetDefaultDropEffect(DragEventArgs e)
        {
            var allowedEffects = GetAllowedDragDropEffects(e);
            var effect = GetDragDropEffect(e);
            if (effect == DragDropEffects.None)
                return DragDropEffects.None;

            // Copy when the Control key is pressed or a copy is proposed
            var isCopy = ((KeyboardHelper.GetModifierKeys() & ModifierKeys.Control) == ModifierKeys.Control) || (effect == DragDropEffects.Copy);

            // Otherwise prefer move
            if (!isCopy && allowedEffects.HasFlag(DragDropEffects.Move))
                return DragDropEffects.Move;
            
            // Next prefer copy
            if (allowedEffects.HasFlag(DragDropEffects.Copy))
                return DragDropEffects.Copy;
            
            // Finally none
            return DragDropEffects.None;
        }

        private Point GetEventPoint(DragEventArgs e)
        {
            return this.syntaxEditor.PointToClient(new Point(e.X, e.Y));
        }

        private EditorView GetTargetView(DragEventArgs e)
        {
            // The hit test is run with a transform to the text area so it yields the view under
            // the pointer, which may be null between views.
            return this.CreateHitTest(this.GetEventPoint(e), true).View as EditorView;
        }

        private static void SetDragCaretPosition(IEditorView view, TextPosition position)
        {
            view.SyntaxEditor.GetDragCursorManager().SuggestDragCaretPosition(view, position);
        }

        private void NotifyDrag(EditorView view, DragDropEffects dragDropEffect)
        {
            // Nothing was dropped, so return to the editor
            if (dragDropEffect == DragDropEffects.None)
                view.Activate();

            // A move to another target removes the original text here
            else if (dragDropEffect == DragDropEffects.Move)
                view.DeleteSelectedText(TextChangeTypes.DragAndDrop);
        }

        private void SyntaxEditorDragEnter(object sender, DragEventArgs e)
        {
            // Check for a target
            var view = this.GetTargetView(e);
            if (view != null)
            {
                // Process it
                this.NotifyDragEnter(view, e);
            }

            // Store for later
            this.viewForDragEnter = view;
        }

        private void SyntaxEditorDragLeave(object sender, EventArgs e)
        {
            var viewForDragEnter = this.viewForDragEnter;
            if (viewForDragEnter != null)
            {
                // DragLeave has no DragEventArgs, so null is passed; NotifyDragLeave does not use
                // it.
                this.NotifyDragLeave(viewForDragEnter, null);
            }
            this.viewForDragEnter = null;
        }

        private void SyntaxEditorDragOver(object sender, DragEventArgs e)
        {
            // Check for a target
            var view = this.GetTargetView(e);
            if (view != null)
            {
                // Process it
                this.NotifyDragOver(view, e);
            }
            else
            {
                // Reset to default cursor
                SetDragCursor(this.syntaxEditor, true);
                SetDragDropEffect(e, DragDropEffects.None);
            }
            
            // Save state
            this.viewForDragEnter = view;
        }

        private void SyntaxEditorDragDrop(object sender, DragEventArgs e)
        {
            // Get the drag/drop target
            var dragTarget = this.GetTargetView(e);
            if (dragTarget != null)
            {
                // Process it
                this.NotifyDragDrop(dragTarget, e);
            }
            
            // Save state
            this.viewForDragEnter = null;
        }

        private static DragDropEffects GetDragDropEffect(DragEventArgs e)
        {
            return e.Effect;
        }

        private static DragDropEffects GetAllowedDragDropEffects(DragEventArgs e)
        {
            return e.AllowedEffect;
        }

        private static void SetDragDropEffect(DragEventArgs e, DragDropEffects dragDropEffect)
        {
            e.Effect = dragDropEffect;
        }
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Starts a drag-and-drop operation for the selected text in the specified view.
        /// </summary>
        /// <param name="view">The <see cref="EditorView"/> whose selection is dragged.</param>
        /// <param name="e">An <see cref="InputPointerEventArgs"/> containing event data.</param>
        public void StartDrag(EditorView view, InputPointerEventArgs e)
        {
            // Only a single, non-empty selection can be dragged
            if (view.Selection.Ranges.Count != 1)
                return;
            if (view.Selection.IsZeroLength)
                return;
            if (!DragDropHelper.IsDragDropAllowed())
                return;

            // Closes IntelliPrompt popups so they do not stay open over the drag.
            view.SyntaxEditor.IntelliPrompt.CloseAllSessions();

            var dataStore = new EditorDataStore();
            dataStore.SetText(view.SelectedText, (view.Selection.Mode == SelectionModes.Block ? DataStoreTextKind.Block : DataStoreTextKind.Default));
            // Source info gives a drop target the ranges it uses to refuse drops inside the
            // dragged text.
            dataStore.SetSourceInfo(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
            dataStore.SetSourceView(view);

            var eventArgs = new CutCopyDragEventArgs(CutCopyDragAction.Drag, dataStore);
            // Lets the host inspect or change the data store before the drag begins.
            view.SyntaxEditor.RaiseCutCopyDrag(eventArgs);

            this.DoDragDrop(view, e, dataStore);
        }

        /// <summary>
        /// Causes a drag-and-drop operation to occur.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void DoDragDrop(EditorView view, InputPointerEventArgs e, IDataStore dataStore)
        {
            var dragCursorEffects = DragDropEffects.None;
            try
            {
                // Copy is always offered; Move only when the selection may be removed.
                var effects = DragDropEffects.Copy;
                if (!view.Selection.IsReadOnly)
                    effects |= DragDropEffects.Move;
                
                // Blocks until the drop finishes or is cancelled and returns the final effect.
                dragCursorEffects = view.SyntaxEditor.DoDragDrop(dataStore.ToDataObject(), effects);
            }
            catch (SecurityException)
            {
                // Drag-and-drop is not permitted
            }
            
            this.NotifyDrag(view, dragCursorEffects);
        }
        #endregion

        #region Wire-up Methods

        private void HookupEvents()
        {
            syntaxEditor.DragEnter += this.SyntaxEditorDragEnter;
            syntaxEditor.DragLeave += this.SyntaxEditorDragLeave;
            syntaxEditor.DragOver += this.SyntaxEditorDragOver;
            syntaxEditor.DragDrop += this.SyntaxEditorDragDrop;
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// Holds the information gathered about a drag-and-drop operation over a view.
        /// </summary>
        public class DragDataStore
        {
            private DataStoreTextKind? textKind;

            /// <summary>
            /// Gets or sets the data store that holds the dragged data.
            /// </summary>
            public IDataStore DataStore { get; set; }

            /// <summary>
            /// Gets or sets whether the target document is read-only.
            /// </summary>
            public bool IsReadOnly { get; set; }

            /// <summary>
            /// Gets or sets the drop target position.
            /// </summary>
            public TextPosition TargetPosition { get; set; }

            /// <summary>
            /// Gets or sets whether the text at the drop target is read-only.
            /// </summary>
            public bool IsTargetReadOnly { get; set; }

            /// <summary>
            /// Gets or sets whether the pointer is over the text area.
            /// </summary>
            public bool IsInTextArea { get; set; }

            /// <summary>
            /// Gets or sets whether the dragged data came from the target document.
            /// </summary>
            public bool IsFromSameDocument { get; set; }

            /// <summary>
            /// Gets or sets the position range of the dragged source text.
            /// </summary>
            public TextPositionRange SourcePositionRange { get; set; }

            /// <summary>
            /// Gets or sets the offset ranges of the dragged source text.
            /// </summary>
            public List<TextRange> SourceRanges { get; set; }

            /// <summary>
            /// Gets or sets the dragged text.
            /// </summary>
            public string Text { get; set; }

            /// <summary>
            /// Gets or sets the pointer location in text area coordinates.
            /// </summary>
            public Point Location { get; set; }

            /// <summary>
            /// Gets the kind of the dragged text.
            /// </summary>
            public DataStoreTextKind TextKind
            {
                get
                {
                    // The kind is read from the data store once and cached; DataStore must be set
                    // before the first read.
                    if (!this.textKind.HasValue)
                        this.textKind = this.DataStore.TextKind;
                    return this.textKind.Value;
                }
            }
        }
        #endregion
    }
}
