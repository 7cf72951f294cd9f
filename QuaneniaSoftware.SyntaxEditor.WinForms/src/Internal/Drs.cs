/*
 * Handles text drag-and-drop for a SyntaxEditor, both as a drop target and as a drag source. The
 * constructor sets AllowDrop and subscribes to the editor's four drag events. Each editor handler
 * hit-tests the pointer to find the EditorView under it, forwards to a per-view handler, and
 * records that view in lastDragView for DragLeave. DragEnter sets isDragAccepted, DragOver and
 * DragDrop act only while it is set, and DragLeave and DragDrop clear it. Effects are computed by
 * CreatePasteDragDropEventArgs and passed through sED, so handlers can change the effect or text.
 * rLM starts an outgoing drag of the selection through WLA.
 */
#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Input;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Windows.Forms;

internal partial class Drs
{
    /// <summary>
    /// Holds what is known about a drag at one event: the wrapped data store, pointer location,
    /// drop position, dragged text, source ranges, and flags for a read-only document, a read-only
    /// drop position, a pointer over the text area and a drag from this same document. GetDragInfo
    /// fills a new instance for each event.
    /// </summary>
    public class mNR
    {
        /// <summary>
        /// Cache for TextKind; stays null until TextKind is first read.
        /// </summary>
        private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind? textKind;

        public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IDataStore z1J() {
            return this.dataStore;
        }

        public void q1M(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IDataStore a) {
            this.dataStore = a;
        }

        /// <summary>
        /// True when the target document's IsReadOnly was set; CreatePasteDragDropEventArgs then
        /// vetoes the drop.
        /// </summary>
        public bool o1i() {
            return this.isReadOnly;
        }

        public void l1s(bool a) {
            this.isReadOnly = a;
        }

        public QuaneniaSoftware.Text.TextPosition w1A() {
            return this.position;
        }

        public void j1e(QuaneniaSoftware.Text.TextPosition a) {
            this.position = a;
        }

        /// <summary>
        /// True when the drop position lies in read-only text; GetDragInfo also forces it true for
        /// a read-only document.
        /// </summary>
        public bool I1B() {
            return this.isPositionReadOnly;
        }

        public void i10(bool a) {
            this.isPositionReadOnly = a;
        }

        public bool G1n() {
            return this.isOverTextArea;
        }

        public void x1I(bool a) {
            this.isOverTextArea = a;
        }

        /// <summary>
        /// True when the data store's "BlockImg" entry matched this document's UniqueId, so the
        /// source selection ranges can be compared with the drop offset.
        /// </summary>
        public bool Q1U() {
            return this.isFromSameDocument;
        }

        public void G1N(bool a) {
            this.isFromSameDocument = a;
        }

        public QuaneniaSoftware.Text.TextPositionRange S1f() {
            return this.sourceRange;
        }

        public void S1l(QuaneniaSoftware.Text.TextPositionRange a) {
            this.sourceRange = a;
        }

        /// <summary>
        /// Null unless RPx on the data store returned range information.
        /// </summary>
        public System.Collections.Generic.List<QuaneniaSoftware.Text.TextRange> w1c() {
            return this.sourceRanges;
        }

        public void w1t(System.Collections.Generic.List<QuaneniaSoftware.Text.TextRange> a) {
            this.sourceRanges = a;
        }

        public string Text {
            get {
                return this.text;
            }
            set {
                this.text = value;
            }
        }

        public System.Drawing.Point e16() {
            return this.location;
        }

        public void t1x(System.Drawing.Point a) {
            this.location = a;
        }

        /// <summary>
        /// Read lazily from the data store on first access and then cached, so q1M must have been
        /// called before the first read.
        /// </summary>
        public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind TextKind {
            get {
                QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind kind = default(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind);
                if (!this.textKind.HasValue) {
                    kind = this.z1J().TextKind;
                    this.textKind = new System.Nullable<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind>(kind);
                }
                return this.textKind.GetValueOrDefault();
            }
        }

        private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IDataStore dataStore;

        private bool isReadOnly;

        private QuaneniaSoftware.Text.TextPosition position;

        private bool isPositionReadOnly;

        private bool isOverTextArea;

        private bool isFromSameDocument;

        private QuaneniaSoftware.Text.TextPositionRange sourceRange;

        private System.Collections.Generic.List<QuaneniaSoftware.Text.TextRange> sourceRanges;

        private string text;

        private System.Drawing.Point location;
    }

    /// <summary>
    /// Carries the drop offset so its ContainsOffset method can be passed as the predicate to
    /// Enumerable.Any.
    /// </summary>
    private sealed class DropOffsetMatcher
    {
        public int Offset;

        internal bool ContainsOffset(QuaneniaSoftware.Text.TextRange range) {
            return range.Contains(this.Offset);
        }
    }

    /// <summary>
    /// Bit tested in the value of dez.dkT() by GetDropEffect; while it is set, Move is not chosen.
    /// </summary>
    private const int ControlModifierFlag = 1;

    /// <summary>
    /// Set by DragEnter when the first effect is not None; DragOver and DragDrop do nothing while
    /// it is false, and DragLeave and DragDrop reset it.
    /// </summary>
    private bool isDragAccepted;

    private readonly QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor;

    /// <summary>
    /// View found under the pointer by the last DragEnter or DragOver, kept because DragLeave
    /// carries no coordinates.
    /// </summary>
    private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView lastDragView;

    /// <summary>
    /// AllowDrop must be true, or WinForms raises no drag events on the editor and the handlers
    /// attached next would never run.
    /// </summary>
    public Drs(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor) {
        this.editor = editor != null ? editor : throw new System.ArgumentNullException("editor");
        this.editor.AllowDrop = true;
        this.AttachEvents();
    }

    /// <summary>
    /// Starts from Move if allowed, else Copy, else None, then vetoes to None in order: empty text,
    /// read-only document, and, except on DragEnter, pointer off the text area, empty drop
    /// position, read-only drop position, or a same-document drop inside a source range. Example:
    /// text at offsets 10–20 dragged within one document and pointed at offset 15 makes Any true,
    /// so the effect becomes None.
    /// </summary>
    private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropEventArgs CreatePasteDragDropEventArgs(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction action, System.Windows.Forms.DragEventArgs e) {
        Drs.mNR info = this.GetDragInfo(view, e);
        System.Windows.Forms.DragDropEffects allowed = Drs.GetAllowedEffect(e);
        if (allowed.HasFlag(System.Windows.Forms.DragDropEffects.Move)) {
            Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.Move);
        } else if (allowed.HasFlag(System.Windows.Forms.DragDropEffects.Copy)) {
            Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.Copy);
        } else {
            Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.None);
        }
        // On DragEnter only the content and the document checks apply; the location checks run for
        // DragOver and DragDrop.
        if (Drs.GetEffect(e) != 0) {
            if (string.IsNullOrEmpty(info.Text)) {
                Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.None);
            }
            else if (info.o1i()) {
                Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.None);
            }
            else if (action != QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction.DragEnter) {
                if (!info.G1n()) {
                    Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.None);
                }
                else if (info.w1A().IsEmpty) {
                    Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.None);
                }
                else if (info.I1B()) {
                    Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.None);
                }
                else {
                    Drs.DropOffsetMatcher matcher = new Drs.DropOffsetMatcher();
                    // The self-drop check needs both the same document and known source ranges;
                    // without ranges the drop stays allowed.
                    if (info.Q1U() && !object.ReferenceEquals(info.w1c(), null)) {
                        matcher.Offset = view.CurrentSnapshot.PositionToOffset(info.w1A());
                        if (System.Linq.Enumerable.Any<QuaneniaSoftware.Text.TextRange>(info.w1c(), new System.Func<QuaneniaSoftware.Text.TextRange, bool>(matcher.ContainsOffset))) {
                            Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.None);
                        }
                    }
                }
            }
        }
        return new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropEventArgs(action, e, info.Text);
    }

    /// <summary>
    /// Builds a fresh mNR from e.Data wrapped in WrC: location, drop position, text and
    /// same-document flag first, then source ranges, then hit-test and read-only flags that depend
    /// on the view.
    /// </summary>
    private Drs.mNR GetDragInfo(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
        WrC dataStore = new WrC(e.Data);
        string text = dataStore.GetText();
        Drs.mNR info = new Drs.mNR();
        info.q1M(dataStore);
        info.t1x(GPp(view, e));
        info.j1e(Drs.GetDropPosition(view, e));
        info.Text = text;
        // Same document means IsFromOtherDocument found a matching "BlockImg" entry.
        info.G1N(!Drs.IsFromOtherDocument(view, dataStore));
        // RPx yields the source position range and the list of text ranges; when it returns null
        // both stay unset and w1c stays null.
        System.Tuple<QuaneniaSoftware.Text.TextPositionRange, System.Collections.Generic.List<QuaneniaSoftware.Text.TextRange>> ranges = dataStore.RPx();
        if (ranges != null) {
            info.S1l(ranges.Item1);
            info.w1t(ranges.Item2);
        }
        if (view == null) {
            return info;
        }
        ieU hitTest = this.HitTest(this.GetClientLocation(e), false);
        // Only these five ViewTextArea hit types count as over the text area; any other
        // HitTestResultType leaves the flag false.
        info.x1I(hitTest.Type == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.HitTestResultType.ViewTextArea || hitTest.Type == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.HitTestResultType.ViewTextAreaOverCharacter || hitTest.Type == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.HitTestResultType.ViewTextAreaOverIntraLineSpacer || hitTest.Type == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.HitTestResultType.ViewTextAreaOverIntraTextSpacer || hitTest.Type == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.HitTestResultType.ViewTextAreaOverLine);
        info.l1s(((QuaneniaSoftware.Text.ITextDocument)view.SyntaxEditor.Document).IsReadOnly);
        // A read-only document makes the drop position read-only too; otherwise a zero-length
        // range at the drop offset is checked, and an empty position leaves the flag false.
        if (info.o1i()) {
            info.i10(true);
        }
        else {
            QuaneniaSoftware.Text.TextPosition position = info.w1A();
            if (!position.IsEmpty) {
                QuaneniaSoftware.Text.TextRange range = new QuaneniaSoftware.Text.TextRange(view.PositionToOffset(info.w1A()));
                info.i10(((QuaneniaSoftware.Text.ITextDocument)view.SyntaxEditor.Document).IsTextRangeReadOnly(range));
            }
        }
        return info;
    }

    /// <summary>
    /// Maps the drag point to a text position with the BestFit algorithm, unlike the Absolute mode
    /// AutoScroll uses.
    /// </summary>
    private static QuaneniaSoftware.Text.TextPosition GetDropPosition(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
        System.Drawing.Point location = GPp(view, e);
        return view.LocationToPosition(location, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.LocationToPositionAlgorithm.BestFit);
    }

    /// <summary>
    /// Forwards to the editor overload, since the call goes through the editor's WAo().
    /// </summary>
    private static void ResetDropCaret(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view, bool value) {
        Drs.ResetDropCaret(view.SyntaxEditor, value);
    }

    private static void ResetDropCaret(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, bool value) {
        editor.WAo().Bhs(value);
    }

    /// <summary>
    /// An absent or non-string "BlockImg" entry compares unequal to the UniqueId string, so such
    /// data counts as coming from another document.
    /// </summary>
    private static bool IsFromOtherDocument(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IDataStore dataStore) {
        string documentId = ((QuaneniaSoftware.Text.Parsing.IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString();
        return dataStore.GetData("BlockImg") as string != documentId;
    }

    /// <summary>
    /// Raises the DragEnter event, then normalizes the resulting effect with GetDropEffect; any
    /// non-None result accepts the drag for later events.
    /// </summary>
    private void OnViewDragEnter(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
        this.isDragAccepted = Drs.GetDropEffect(this.RaisePasteDragDrop(view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction.DragEnter, e).DragEventArgs) != System.Windows.Forms.DragDropEffects.None;
        if (this.isDragAccepted) {
            return;
        }
        Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.None);
    }

    /// <summary>
    /// The DragEventArgs is not used here; OnEditorDragLeave passes null.
    /// </summary>
    private void OnViewDragLeave(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
        Drs.ResetDropCaret(view, true);
        this.isDragAccepted = false;
    }

    /// <summary>
    /// While the drag is not accepted the effect stays None. Otherwise it auto-scrolls and passes
    /// the position to hIR().PLS only over the text area, raises DragOver only when data is
    /// present, and then calls ShowDropCaret or ResetDropCaret(false) depending on the normalized
    /// effect.
    /// </summary>
    private void OnViewDragOver(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
        System.Windows.Forms.DragDropEffects effect = System.Windows.Forms.DragDropEffects.None;
        if (this.isDragAccepted) {
            Drs.mNR info = this.GetDragInfo(view, e);
            if (info.G1n()) {
                this.AutoScroll(view, e);
                view.hIR().PLS(info.w1A(), false);
            }
            view.SyntaxEditor.WAV().PLP(view, false);
            if (e.Data != null) {
                this.RaisePasteDragDrop(view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction.DragOver, e);
                effect = Drs.GetDropEffect(e);
            }
            if (effect == System.Windows.Forms.DragDropEffects.None) {
                Drs.ResetDropCaret(view, false);
            } else {
                Drs.ShowDropCaret(view, info.w1A());
            }
        }
        Drs.SetEffect(e, effect);
    }

    /// <summary>
    /// The finally block clears acceptance and calls ResetDropCaret(true) on every exit, including
    /// exceptions and the early return after insertion.
    /// </summary>
    private void OnViewDragDrop(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
        try {
            if (this.isDragAccepted && e.Data != null) {
                QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropEventArgs args = this.RaisePasteDragDrop(view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction.DragDrop, e);
                System.Windows.Forms.DragDropEffects effect = Drs.GetDropEffect(e);
                if (effect != System.Windows.Forms.DragDropEffects.None) {
                    Drs.mNR info = this.GetDragInfo(view, e);
                    // Uses the text from the raised event args, so handlers of the DragDrop event
                    // can replace what gets inserted.
                    info.Text = args.Text;
                    view.SyntaxEditor.WAV().PLP(view, false);
                    QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditorViewTextChangeOptions options = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditorViewTextChangeOptions(view) {
                        CheckReadOnly = true,
                        IsBlock = info.TextKind == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind.Block,
                        SelectInsertedText = view.SyntaxEditor.IsDragDropTextReselectEnabled
                    };
                    if (!string.IsNullOrEmpty(info.Text)) {
                        // The drop offset is captured on the snapshot before any deletion so it
                        // can be translated past that deletion afterward.
                        QuaneniaSoftware.Text.TextSnapshotOffset dropOffset = new QuaneniaSoftware.Text.TextSnapshotOffset(view.CurrentSnapshot, view.CurrentSnapshot.PositionToOffset(info.w1A()));
                        // A same-document move deletes the source selection first, inside a
                        // NoScrollToCaret batch, and marks the insertion as mergeable with that
                        // deletion. Example: deleting offsets 5–10 and dropping at 20 translates
                        // the drop offset to 15.
                        if (info.Q1U() && effect == System.Windows.Forms.DragDropEffects.Move) {
                            System.IDisposable batch = view.Selection.CreateBatch(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewSelectionBatchOptions.NoScrollToCaret);
                            try {
                                view.DeleteSelectedText(QuaneniaSoftware.Text.TextChangeTypes.DragAndDrop, options);
                                options.CanMergeIntoPreviousChange = true;
                            }
                            finally {
                                if (batch != null) {
                                    batch.Dispose();
                                }
                            }
                            dropOffset = dropOffset.TranslateTo(view.CurrentSnapshot, QuaneniaSoftware.Text.TextOffsetTrackingMode.NegativeDirection);
                            // Reporting Copy after deleting here means the value DoDragDrop
                            // returns to WLA is Copy, so OnDragSourceCompleted does not delete the
                            // text a second time.
                            effect = System.Windows.Forms.DragDropEffects.Copy;
                        }
                        // Moves the selection start to the drop offset so ReplaceSelectedText
                        // inserts there.
                        view.Selection.StartOffset = dropOffset.Offset;
                        view.ReplaceSelectedText(QuaneniaSoftware.Text.TextChangeTypes.DragAndDrop, info.Text, options);
                        Drs.SetEffect(e, effect);
                        return;
                    }
                }
            }
            // Every path that inserted nothing reports None to the drag source.
            Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.None);
        }
        finally {
            this.isDragAccepted = false;
            Drs.ResetDropCaret(view, true);
        }
    }

    /// <summary>
    /// A Move result deletes the dragged selection, None activates the view, and Copy or any other
    /// non-zero effect does nothing.
    /// </summary>
    private void OnDragSourceCompleted(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragDropEffects effect) {
        if (effect == System.Windows.Forms.DragDropEffects.Move) {
            view.DeleteSelectedText(QuaneniaSoftware.Text.TextChangeTypes.DragAndDrop);
            return;
        }
        else if (effect != 0) {
            return;
        }
        view.Activate();
    }

    /// <summary>
    /// Each axis is considered only when the text area is over 40 pixels in that dimension, so the
    /// two 20-pixel edge bands cannot overlap. Example: with height 300, Y of 285 exceeds 280 and
    /// scrolls down if the last visible line ends before the snapshot's end.
    /// </summary>
    private void AutoScroll(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
        System.Drawing.Point location = GPp(view, e);
        Iv textArea = view.T84();
        if (!object.ReferenceEquals(textArea, null)) {
            if (textArea.ActualHeight > 40) {
                QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection lines = view.VisibleViewLines;
                if (!object.ReferenceEquals(lines, null) && lines.Count > 0) {
                    if (location.Y <= 20 && lines[0].StartOffset > 0) {
                        view.hIR().ScrollUp(false);
                    }
                    else if (location.Y > textArea.ActualHeight - 20 && lines[lines.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length) {
                        view.hIR().ScrollDown(false);
                    }
                }
            }
            if (textArea.ActualWidth > 40) {
                // Horizontal tests subtract the scroll amount from X; scrolling left ends the
                // method, so left and right never both happen.
                if (location.X - view.ScrollState.HorizontalAmount <= 20 && view.ScrollState.HorizontalAmount > 0) {
                    view.hIR().ScrollLeft();
                    return;
                }
                if (location.X - view.ScrollState.HorizontalAmount > textArea.ActualWidth - 20 && view.ScrollState.HorizontalAmount < view.hIR().V9E()) {
                    // Scrolls right only when the pointer maps to a real position with the
                    // Absolute algorithm.
                    QuaneniaSoftware.Text.TextPosition position = view.LocationToPosition(location, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.LocationToPositionAlgorithm.Absolute);
                    if (!position.IsEmpty) {
                        view.hIR().ScrollRight();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The second argument is true for the view lookup in GetViewAtDragLocation and false for the
    /// hit type in GetDragInfo.
    /// </summary>
    private ieU HitTest(System.Drawing.Point location, bool value) {
        return new ieU(this.editor, location, value);
    }

    /// <summary>
    /// The effect is already set on e when sED runs, so event handlers see it and may change it;
    /// callers then read it back from e.
    /// </summary>
    private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropEventArgs RaisePasteDragDrop(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction action, System.Windows.Forms.DragEventArgs e) {
        QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropEventArgs args = this.CreatePasteDragDropEventArgs(view, action, e);
        view.SyntaxEditor.sED(args);
        return args;
    }

    /// <summary>
    /// Maps the current effect to Move, Copy or None. Move needs the ControlModifierFlag bit clear,
    /// a current effect other than Copy, and Move allowed; otherwise Copy if allowed. Example:
    /// current Move, bit set, allowed Copy|Move gives Copy. A current None always yields None.
    /// </summary>
    private static System.Windows.Forms.DragDropEffects GetDropEffect(System.Windows.Forms.DragEventArgs e) {
        System.Windows.Forms.DragDropEffects allowed = Drs.GetAllowedEffect(e);
        System.Windows.Forms.DragDropEffects current = Drs.GetEffect(e);
        if (current != 0) {
            if ((((int)dez.dkT() & ControlModifierFlag) != ControlModifierFlag && current != System.Windows.Forms.DragDropEffects.Copy) && allowed.HasFlag(System.Windows.Forms.DragDropEffects.Move)) {
                return System.Windows.Forms.DragDropEffects.Move;
            }
            if (allowed.HasFlag(System.Windows.Forms.DragDropEffects.Copy)) {
                return System.Windows.Forms.DragDropEffects.Copy;
            }
        }
        return System.Windows.Forms.DragDropEffects.None;
    }

    /// <summary>
    /// DragEventArgs carries screen coordinates; hit testing needs editor client coordinates.
    /// </summary>
    private System.Drawing.Point GetClientLocation(System.Windows.Forms.DragEventArgs e) {
        return this.editor.PointToClient(new System.Drawing.Point(e.X, e.Y));
    }

    private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView GetViewAtDragLocation(System.Windows.Forms.DragEventArgs e) {
        QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = this.HitTest(this.GetClientLocation(e), true).View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView;
        return view;
    }

    private static void ShowDropCaret(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view, QuaneniaSoftware.Text.TextPosition position) {
        view.SyntaxEditor.WAo().ChF(view, position);
    }

    /// <summary>
    /// Starts a drag only for a single, non-empty selection range and when trI.lhy() returns true.
    /// The data store receives the selected text, Block kind for a block selection, the source
    /// ranges through RPo (read back later by RPx) and the view, and is announced through PEj as a
    /// Drag action before WLA runs it.
    /// </summary>
    public void rLM(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs e) {
        if (view.Selection.Ranges.Count != 1) {
            return;
        }
        if (view.Selection.IsZeroLength) {
            return;
        }
        if (!trI.lhy()) {
            return;
        }
        view.SyntaxEditor.IntelliPrompt.CloseAllSessions();
        WrC dataStore = new WrC();
        dataStore.SetText(view.SelectedText, view.Selection.Mode == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.Block ? QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind.Block : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind.Default);
        dataStore.RPo(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
        dataStore.uPh(view);
        QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CutCopyDragEventArgs args = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CutCopyDragEventArgs(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CutCopyDragAction.Drag, dataStore);
        view.SyntaxEditor.PEj(args);
        this.WLA(view, e, dataStore);
    }

    /// <summary>
    /// Handlers are attached once per instance and not detached here.
    /// </summary>
    private void AttachEvents() {
        this.editor.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnEditorDragEnter);
        this.editor.DragOver += new System.Windows.Forms.DragEventHandler(this.OnEditorDragOver);
        this.editor.DragLeave += new System.EventHandler(this.OnEditorDragLeave);
        this.editor.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnEditorDragDrop);
    }

    private static System.Windows.Forms.DragDropEffects GetEffect(System.Windows.Forms.DragEventArgs e) {
        return e.Effect;
    }

    private static System.Windows.Forms.DragDropEffects GetAllowedEffect(System.Windows.Forms.DragEventArgs e) {
        return e.AllowedEffect;
    }

    private static void SetEffect(System.Windows.Forms.DragEventArgs e, System.Windows.Forms.DragDropEffects effect) {
        e.Effect = effect;
    }

    /// <summary>
    /// Copy is always allowed and Move only when the selection is not read-only. A
    /// SecurityException from DoDragDrop is swallowed, leaving None, which OnDragSourceCompleted
    /// handles by activating the view.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    public void WLA(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs e, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IDataStore dataStore) {
        System.Windows.Forms.DragDropEffects result = System.Windows.Forms.DragDropEffects.None;
        try {
            System.Windows.Forms.DragDropEffects allowed = System.Windows.Forms.DragDropEffects.Copy | (view.Selection.IsReadOnly ? System.Windows.Forms.DragDropEffects.None : System.Windows.Forms.DragDropEffects.Move);
            result = view.SyntaxEditor.DoDragDrop(dataStore.ToDataObject(), allowed);
        }
        catch (System.Security.SecurityException) {
        }
        this.OnDragSourceCompleted(view, result);
    }

    /// <summary>
    /// lastDragView is updated even when no view is under the pointer.
    /// </summary>
    private void OnEditorDragEnter(object sender, System.Windows.Forms.DragEventArgs e) {
        QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = this.GetViewAtDragLocation(e);
        if (!object.ReferenceEquals(view, null)) {
            this.OnViewDragEnter(view, e);
        }
        this.lastDragView = view;
    }

    /// <summary>
    /// DragLeave carries no position, so the view recorded by the last DragEnter or DragOver is
    /// used.
    /// </summary>
    private void OnEditorDragLeave(object sender, System.EventArgs e) {
        QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = this.lastDragView;
        if (!object.ReferenceEquals(view, null)) {
            System.Windows.Forms.DragEventArgs args = null;
            this.OnViewDragLeave(view, args);
        }
        this.lastDragView = null;
    }

    /// <summary>
    /// Off any view, the editor-level ResetDropCaret runs and the drop is refused for this
    /// position.
    /// </summary>
    private void OnEditorDragOver(object sender, System.Windows.Forms.DragEventArgs e) {
        QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = this.GetViewAtDragLocation(e);
        if (!object.ReferenceEquals(view, null)) {
            this.OnViewDragOver(view, e);
        }
        else {
            Drs.ResetDropCaret(this.editor, true);
            Drs.SetEffect(e, System.Windows.Forms.DragDropEffects.None);
        }
        this.lastDragView = view;
    }

    /// <summary>
    /// The drag ends here, so lastDragView is cleared regardless of whether a view received the
    /// drop.
    /// </summary>
    private void OnEditorDragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
        QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = this.GetViewAtDragLocation(e);
        if (!object.ReferenceEquals(view, null)) {
            this.OnViewDragDrop(view, e);
        }
        this.lastDragView = null;
    }
}
