/*
 * Handles drag-and-drop for a SyntaxEditor, both as a drop target and as a drag source. The
 * editor's four drag events are routed to the EditorView under the pointer, found by hit testing.
 * For each event a fresh P7I snapshot of the drop (text, target position, read-only and
 * same-document flags, dragged ranges) decides the effect. A drag must be accepted on enter before
 * over and drop act, and isDragAccepted carries that decision between events until leave or drop
 * clears it. Y2y starts a drag from a single non-empty selection, and M2i runs the modal
 * DoDragDrop and then handles the returned effect.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal {
	internal class LWf {
		/// <summary>
		/// Set only by OnViewDragEnter when the entering drag ends with a non-None effect;
		/// OnViewDragOver and OnViewDragDrop refuse everything while it is false.
		/// </summary>
		private bool isDragAccepted;
		private readonly SyntaxEditor syntaxEditor;
		/// <summary>
		/// View under the pointer at the last enter or over event, kept because DragLeave carries
		/// no coordinates to hit-test with; cleared on leave and drop.
		/// </summary>
		private EditorView lastView;
		public LWf(SyntaxEditor syntaxEditor) {
			this.syntaxEditor = syntaxEditor ?? throw new ArgumentNullException(nameof(syntaxEditor));
			// WinForms raises the drag events attached next only on controls with AllowDrop set.
			syntaxEditor.AllowDrop = true;
			AttachEvents();
		}
		/// <summary>
		/// Starts from the best effect the source allows, Move before Copy, then drops to None for
		/// empty text or a read-only document. For over and drop it also refuses drops off the text
		/// area, at no position, at a read-only offset, or inside a dragged range of the same
		/// document.
		/// </summary>
		private PasteDragDropEventArgs CreatePasteDragDropEventArgs(EditorView view, PasteDragDropAction action, DragEventArgs e) {
			P7I info = GetDropInfo(view, e);
			DragDropEffects allowedEffect = GetAllowedEffect(e);
			if (allowedEffect.HasFlag(DragDropEffects.Move))
				SetEffect(e, DragDropEffects.Move);
			else if (allowedEffect.HasFlag(DragDropEffects.Copy))
				SetEffect(e, DragDropEffects.Copy);
			else
				SetEffect(e, DragDropEffects.None);

			if (GetEffect(e) != DragDropEffects.None) {
				if (string.IsNullOrEmpty(info.Text)) {
					SetEffect(e, DragDropEffects.None);
				}
				else if (info.jNU()) {
					SetEffect(e, DragDropEffects.None);
				}
				else if (action != PasteDragDropAction.DragEnter) {
					// Enter skips these position checks, so a drag is accepted anywhere and later
					// refined per pointer position.
					if (!info.eNB()) {
						SetEffect(e, DragDropEffects.None);
					}
					else {
						TextPosition position = info.BNM();
						if (position.IsEmpty) {
							SetEffect(e, DragDropEffects.None);
						}
						else if (info.HNn()) {
							SetEffect(e, DragDropEffects.None);
						}
						else if (info.SNc() && info.TNv() != null) {
							// Example: dragged range 10 to 15 and a drop mapping to offset 12
							// gives None; offset 20 keeps the effect.
							int offset = view.CurrentSnapshot.PositionToOffset(info.BNM());
							if (info.TNv().Any(x => x.Contains(offset)))
								SetEffect(e, DragDropEffects.None);
						}
					}
				}
			}
			// Handlers receive the text and may replace it; OnViewDragDrop inserts args.Text, not
			// the data store text.
			return new PasteDragDropEventArgs(action, e, info.Text);
		}
		private P7I GetDropInfo(EditorView view, DragEventArgs e) {
			uW1 dataStore = new uW1(e.Data);
			string text = dataStore.GetText();
			P7I info = new P7I();
			info.tNL(dataStore);
			info.qNY(GetTextAreaLocation(view, e));
			info.CNo(GetDropPosition(view, e));
			info.Text = text;
			// Same-document status is the inverse of IsFromOtherDocument.
			info.nNT(!IsFromOtherDocument(view, dataStore));
			Tuple<TextPositionRange, List<TextRange>> source = dataStore.CUC();
			if (source != null) {
				info.rNr(source.Item1);
				info.ONN(source.Item2);
			}
			if (view == null)
				return info;

			QDt hitTest = HitTest(GetClientLocation(e), false);
			// Only the text-area hit types count as over the text area; any other hit type leaves
			// the flag false.
			info.UN3(hitTest.Type == HitTestResultType.ViewTextArea || hitTest.Type == HitTestResultType.ViewTextAreaOverCharacter || hitTest.Type == HitTestResultType.ViewTextAreaOverIntraLineSpacer || hitTest.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer || hitTest.Type == HitTestResultType.ViewTextAreaOverLine);
			info.AN2(view.SyntaxEditor.Document.IsReadOnly);
			// A read-only document makes every position read-only; otherwise only the single
			// offset at the drop position is tested, through a range built from that one offset.
			if (info.jNU()) {
				info.oNq(true);
			}
			else {
				TextPosition position = info.BNM();
				if (!position.IsEmpty) {
					TextRange range = new TextRange(view.PositionToOffset(info.BNM()));
					info.oNq(view.SyntaxEditor.Document.IsTextRangeReadOnly(range));
				}
			}
			return info;
		}
		private static TextPosition GetDropPosition(EditorView view, DragEventArgs e) {
			Point location = GetTextAreaLocation(view, e);
			// BestFit maps the point to a nearby position rather than requiring it to lie over
			// text.
			return view.LocationToPosition(location, LocationToPositionAlgorithm.BestFit);
		}
		/// <summary>
		/// Screen coordinates go to editor client space, then to the view, then to the text area;
		/// each step expects the previous step's space, so the order matters.
		/// </summary>
		private static Point GetTextAreaLocation(EditorView view, DragEventArgs e) {
			Point location = new Point(e.X, e.Y);
			location = view.SyntaxEditor.PointToClient(location);
			location = view.SyntaxEditor.TransformToDescendant(view).Transform(location);
			return view.TransformToTextArea(location);
		}
		private static void ResetViewDropIndicator(IEditorView view, bool value) {
			ResetEditorDropIndicator(view.SyntaxEditor, value);
		}
		private static void ResetEditorDropIndicator(SyntaxEditor editor, bool value) {
			editor.n48().wL5(value);
		}
		/// <summary>
		/// Compares the document's Guid string with the "SyntaxEditorTextSourceID" entry; a missing
		/// or non-string entry counts as another document.
		/// </summary>
		private static bool IsFromOtherDocument(IEditorView view, IDataStore dataStore) {
			Guid documentId = view.SyntaxEditor.Document.UniqueId;
			string id = documentId.ToString();
			return dataStore.GetData("SyntaxEditorTextSourceID") as string != id;
		}
		private void OnViewDragEnter(EditorView view, DragEventArgs e) {
			// The effect handlers leave on the event args is reduced by GetDropEffect before
			// deciding acceptance.
			DragDropEffects effect = GetDropEffect(RaisePasteDragDrop(view, PasteDragDropAction.DragEnter, e).DragEventArgs);
			isDragAccepted = effect != DragDropEffects.None;
			if (!isDragAccepted)
				SetEffect(e, DragDropEffects.None);
		}
		private void OnViewDragLeave(EditorView view, DragEventArgs e) {
			ResetViewDropIndicator(view, true);
			isDragAccepted = false;
		}
		/// <summary>
		/// Recomputes the drop info on every event because the pointer moves; with no accepted drag
		/// the effect is simply None.
		/// </summary>
		private void OnViewDragOver(EditorView view, DragEventArgs e) {
			DragDropEffects effect = DragDropEffects.None;
			if (isDragAccepted) {
				P7I info = GetDropInfo(view, e);
				if (info.eNB()) {
					AutoScroll(view, e);
					view.XEN().Y2l(info.BNM(), false);
				}
				view.SyntaxEditor.Lai().D2e(view, false);
				if (e.Data != null) {
					RaisePasteDragDrop(view, PasteDragDropAction.DragOver, e);
					// The effect is read back after handlers run, so a handler can veto the drop
					// at this position and hide the indicator.
					effect = GetDropEffect(e);
				}
				if (effect != DragDropEffects.None)
					ShowDropIndicator(view, info.BNM());
				else
					ResetViewDropIndicator(view, false);
			}
			SetEffect(e, effect);
		}
		/// <summary>
		/// For a Move within the same document the selection is deleted first and the insert is
		/// merged into that change. The target offset is translated to the new snapshot. Example:
		/// moving 10 to 15 onto offset 30 places the text at 25.
		/// </summary>
		private void OnViewDragDrop(EditorView view, DragEventArgs e) {
			try {
				if (isDragAccepted && e.Data != null) {
					PasteDragDropEventArgs args = RaisePasteDragDrop(view, PasteDragDropAction.DragDrop, e);
					DragDropEffects effect = GetDropEffect(e);
					if (effect != DragDropEffects.None) {
						P7I info = GetDropInfo(view, e);
						info.Text = args.Text;
						view.SyntaxEditor.Lai().D2e(view, false);
						EditorViewTextChangeOptions options = new EditorViewTextChangeOptions(view) {
							CheckReadOnly = true,
							IsBlock = info.TextKind == DataStoreTextKind.Block,
							SelectInsertedText = view.SyntaxEditor.IsDragDropTextReselectEnabled
						};
						if (!string.IsNullOrEmpty(info.Text)) {
							TextSnapshotOffset snapshotOffset = new TextSnapshotOffset(view.CurrentSnapshot, view.CurrentSnapshot.PositionToOffset(info.BNM()));
							if (info.SNc() && effect == DragDropEffects.Move) {
								using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret)) {
									view.DeleteSelectedText(TextChangeTypes.DragAndDrop, options);
									options.CanMergeIntoPreviousChange = true;
									snapshotOffset = snapshotOffset.TranslateTo(view.CurrentSnapshot, TextOffsetTrackingMode.Positive);
								}
								// Reported as Copy so that OnDragSourceCompleted in the source
								// editor does not delete the moved text a second time.
								effect = DragDropEffects.Copy;
							}
							view.Selection.StartOffset = snapshotOffset.Offset;
							view.ReplaceSelectedText(TextChangeTypes.DragAndDrop, info.Text, options);
							SetEffect(e, effect);
							return;
						}
					}
				}
				SetEffect(e, DragDropEffects.None);
			} finally {
				isDragAccepted = false;
				ResetViewDropIndicator(view, true);
			}
		}
		/// <summary>
		/// None reactivates the view; Move deletes the still-selected source text; Copy leaves it.
		/// </summary>
		private void OnDragSourceCompleted(EditorView view, DragDropEffects effect) {
			if (effect == DragDropEffects.None)
				view.Activate();
			else if (effect == DragDropEffects.Move)
				view.DeleteSelectedText(TextChangeTypes.DragAndDrop);
		}
		/// <summary>
		/// A 20-pixel band along each edge scrolls one step per DragOver, only when the area
		/// exceeds 40 pixels in that direction so the opposite bands cannot overlap. Example:
		/// height 300 and Y 290 (above 280) scroll down unless the last visible line already
		/// reaches the snapshot end.
		/// </summary>
		private void AutoScroll(EditorView view, DragEventArgs e) {
			Point location = GetTextAreaLocation(view, e);
			Oe textArea = view.IOj();
			if (textArea == null)
				return;

			if (textArea.ActualHeight > 40) {
				ITextViewLineCollection lines = view.VisibleViewLines;
				if (lines != null && lines.Count > 0) {
					if (location.Y <= 20 && lines[0].StartOffset > 0)
						view.XEN().ScrollUp(false);
					else if (location.Y > textArea.ActualHeight - 20 && lines[lines.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length)
						view.XEN().ScrollDown(false);
				}
			}

			if (!(textArea.ActualWidth > 40))
				return;

			TextViewScrollState scrollState = view.ScrollState;
			// Horizontal bands are measured after subtracting the scrolled amount from X.
			if (location.X - scrollState.HorizontalAmount <= 20 && scrollState.HorizontalAmount > 0) {
				view.XEN().ScrollLeft();
			}
			else if (location.X - scrollState.HorizontalAmount > textArea.ActualWidth - 20 && scrollState.HorizontalAmount < view.XEN().Sd7()) {
				// Scrolls right only when the point maps to a real position with the Absolute
				// algorithm.
				TextPosition position = view.LocationToPosition(location, LocationToPositionAlgorithm.Absolute);
				if (!position.IsEmpty)
					view.XEN().ScrollRight();
			}
		}
		private QDt HitTest(Point location, bool value) {
			return new QDt(syntaxEditor, location, value);
		}
		private PasteDragDropEventArgs RaisePasteDragDrop(EditorView view, PasteDragDropAction action, DragEventArgs e) {
			PasteDragDropEventArgs args = CreatePasteDragDropEventArgs(view, action, e);
			view.SyntaxEditor.b4p(args);
			return args;
		}
		/// <summary>
		/// Prefers Move when the handler did not pick Copy, the low bit of IDy.uc5() is clear and
		/// the source allows Move; otherwise Copy if allowed. Example: allowed Copy|Move and
		/// current Move give Move with the bit clear and Copy with it set.
		/// </summary>
		private static DragDropEffects GetDropEffect(DragEventArgs e) {
			DragDropEffects allowedEffect = GetAllowedEffect(e);
			DragDropEffects effect = GetEffect(e);
			if (effect != DragDropEffects.None) {
				if (!(((int)IDy.uc5() & 1) == 1 || effect == DragDropEffects.Copy) && allowedEffect.HasFlag(DragDropEffects.Move))
					return DragDropEffects.Move;
				if (allowedEffect.HasFlag(DragDropEffects.Copy))
					return DragDropEffects.Copy;
			}
			return DragDropEffects.None;
		}
		private Point GetClientLocation(DragEventArgs e) {
			return syntaxEditor.PointToClient(new Point(e.X, e.Y));
		}
		private EditorView GetViewAt(DragEventArgs e) {
			return HitTest(GetClientLocation(e), true).View as EditorView;
		}
		private static void ShowDropIndicator(IEditorView view, TextPosition position) {
			view.SyntaxEditor.n48().tLz(view, position);
		}
		/// <summary>
		/// Drags only a single non-empty range and only when GWN.htU() returns true. The data store
		/// gets the text, its block or default kind and the source ranges, and is passed to the
		/// cut/copy/drag event before M2i starts the drag.
		/// </summary>
		public void Y2y(EditorView view, InputPointerEventArgs e) {
			if (view.Selection.Ranges.Count != 1)
				return;
			if (view.Selection.IsZeroLength)
				return;
			if (!GWN.htU())
				return;

			view.SyntaxEditor.IntelliPrompt.CloseAllSessions();
			uW1 dataStore = new uW1();
			dataStore.SetText(view.SelectedText, view.Selection.Mode == SelectionModes.Block ? DataStoreTextKind.Block : DataStoreTextKind.Default);
			dataStore.CUO(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
			dataStore.dUJ(view);
			CutCopyDragEventArgs args = new CutCopyDragEventArgs(CutCopyDragAction.Drag, dataStore);
			view.SyntaxEditor.Q4i(args);
			M2i(view, e, dataStore);
		}
		private void AttachEvents() {
			syntaxEditor.DragEnter += new DragEventHandler(OnDragEnter);
			syntaxEditor.DragLeave += new EventHandler(OnDragLeave);
			syntaxEditor.DragOver += new DragEventHandler(OnDragOver);
			syntaxEditor.DragDrop += new DragEventHandler(OnDragDrop);
		}
		private static DragDropEffects GetEffect(DragEventArgs e) {
			return e.Effect;
		}
		private static DragDropEffects GetAllowedEffect(DragEventArgs e) {
			return e.AllowedEffect;
		}
		private static void SetEffect(DragEventArgs e, DragDropEffects effect) {
			e.Effect = effect;
		}
		/// <summary>
		/// Move is offered only when the selection is writable. A SecurityException leaves the
		/// effect None, so the view is reactivated.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void M2i(EditorView view, InputPointerEventArgs e, IDataStore dataStore) {
			DragDropEffects effect = DragDropEffects.None;
			try {
				DragDropEffects allowedEffects = DragDropEffects.Copy | (view.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move);
				effect = view.SyntaxEditor.DoDragDrop(dataStore.ToDataObject(), allowedEffects);
			} catch (System.Security.SecurityException) {
			}
			OnDragSourceCompleted(view, effect);
		}
		/// <summary>
		/// lastView is recorded even when null, so a later leave does nothing for pointers outside
		/// every view.
		/// </summary>
		private void OnDragEnter(object sender, DragEventArgs e) {
			EditorView view = GetViewAt(e);
			if (view != null)
				OnViewDragEnter(view, e);
			lastView = view;
		}
		/// <summary>
		/// No DragEventArgs exists for a leave, so null is passed on.
		/// </summary>
		private void OnDragLeave(object sender, EventArgs e) {
			EditorView view = lastView;
			if (view != null) {
				DragEventArgs args = null;
				OnViewDragLeave(view, args);
			}
			lastView = null;
		}
		private void OnDragOver(object sender, DragEventArgs e) {
			EditorView view = GetViewAt(e);
			if (view != null) {
				OnViewDragOver(view, e);
			}
			else {
				ResetEditorDropIndicator(syntaxEditor, true);
				SetEffect(e, DragDropEffects.None);
			}
			lastView = view;
		}
		private void OnDragDrop(object sender, DragEventArgs e) {
			EditorView view = GetViewAt(e);
			if (view != null)
				OnViewDragDrop(view, e);
			lastView = null;
		}
		/// <summary>
		/// Mutable snapshot of one drag event, filled by GetDropInfo through paired getter and
		/// setter methods.
		/// </summary>
		public class P7I {
			private DataStoreTextKind? textKind;
			private IDataStore dataStore;
			public IDataStore gNe() {
				return dataStore;
			}
			public void tNL(IDataStore a) {
				dataStore = a;
			}
			private bool isDocumentReadOnly;
			public bool jNU() {
				return isDocumentReadOnly;
			}
			public void AN2(bool a) {
				isDocumentReadOnly = a;
			}
			private TextPosition position;
			public TextPosition BNM() {
				return position;
			}
			public void CNo(TextPosition a) {
				position = a;
			}
			private bool isPositionReadOnly;
			public bool HNn() {
				return isPositionReadOnly;
			}
			public void oNq(bool a) {
				isPositionReadOnly = a;
			}
			private bool isOverTextArea;
			public bool eNB() {
				return isOverTextArea;
			}
			public void UN3(bool a) {
				isOverTextArea = a;
			}
			private bool isFromSameDocument;
			public bool SNc() {
				return isFromSameDocument;
			}
			public void nNT(bool a) {
				isFromSameDocument = a;
			}
			private TextPositionRange sourcePositionRange;
			public TextPositionRange ENl() {
				return sourcePositionRange;
			}
			public void rNr(TextPositionRange a) {
				sourcePositionRange = a;
			}
			private List<TextRange> sourceRanges;
			/// <summary>
			/// Null when the data store supplied no source tuple, which
			/// CreatePasteDragDropEventArgs checks before searching.
			/// </summary>
			public List<TextRange> TNv() {
				return sourceRanges;
			}
			public void ONN(List<TextRange> a) {
				sourceRanges = a;
			}
			private string text;
			public string Text {
				get {
					return text;
				}
				set {
					text = value;
				}
			}
			private Point location;
			public Point LNG() {
				return location;
			}
			public void qNY(Point a) {
				location = a;
			}
			/// <summary>
			/// Read lazily from the data store and cached, so tNL must have been called first.
			/// </summary>
			public DataStoreTextKind TextKind {
				get {
					if (textKind.HasValue)
						return textKind.GetValueOrDefault();
					DataStoreTextKind kind = gNe().TextKind;
					textKind = kind;
					return kind;
				}
			}
		}
	}
}
