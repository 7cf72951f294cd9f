using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal {
	internal partial class EditorDragDropController {
		public class DragDropInfo {
			private bool isDocumentReadOnly;

			private QuaneniaSoftware.Text.TextPosition position;

			private bool isPositionReadOnly;

			private bool isOverTextArea;

			private bool isFromSameDocument;

			private QuaneniaSoftware.Text.TextPositionRange sourceSelection;

			private System.Collections.Generic.List<QuaneniaSoftware.Text.TextRange> sourceTextRanges;

			private string text;

			private System.Drawing.Point location;

			private System.Nullable<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind> textKind;

			private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IDataStore dataStore;

			public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IDataStore DataStore {
				get {
					return dataStore;
				}
				set {
					dataStore = value;
				}
			}

			public bool IsDocumentReadOnly {
				get {
					return isDocumentReadOnly;
				}
				set {
					isDocumentReadOnly = value;
				}
			}

			public QuaneniaSoftware.Text.TextPosition Position {
				get {
					return position;
				}
				set {
					position = value;
				}
			}

			public bool IsPositionReadOnly {
				get {
					return isPositionReadOnly;
				}
				set {
					isPositionReadOnly = value;
				}
			}

			public bool IsOverTextArea {
				get {
					return isOverTextArea;
				}
				set {
					isOverTextArea = value;
				}
			}

			public bool IsFromSameDocument {
				get {
					return isFromSameDocument;
				}
				set {
					isFromSameDocument = value;
				}
			}

			public QuaneniaSoftware.Text.TextPositionRange SourceSelection {
				get {
					return sourceSelection;
				}
				set {
					sourceSelection = value;
				}
			}

			public System.Collections.Generic.List<QuaneniaSoftware.Text.TextRange> SourceTextRanges {
				get {
					return sourceTextRanges;
				}
				set {
					sourceTextRanges = value;
				}
			}

			public string Text {
				get {
					return text;
				}
				set {
					text = value;
				}
			}

			public System.Drawing.Point Location {
				get {
					return location;
				}
				set {
					location = value;
				}
			}

			public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind TextKind {
				get {
					if (!textKind.HasValue) {
						textKind = DataStore.TextKind;
					}
					return textKind.Value;
				}
			}
		}
		private bool isDragAccepted;
		private readonly QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor;
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView currentView;

		public EditorDragDropController(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor) {
			syntaxEditor = editor ?? throw new System.ArgumentNullException(EncodedStrings.Get(27590));
			((System.Windows.Forms.Control)editor).AllowDrop = true;
			AttachEvents();
		}
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropEventArgs CreatePasteDragDropEventArgs(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction action, System.Windows.Forms.DragEventArgs e) {
			DragDropInfo info = GetDragDropInfo(view, e);
			System.Windows.Forms.DragDropEffects allowedEffects = GetAllowedEffect(e);
			if (((System.Enum)allowedEffects).HasFlag((System.Enum)System.Windows.Forms.DragDropEffects.Move)) {
				SetEffect(e, System.Windows.Forms.DragDropEffects.Move);
			} else if (((System.Enum)allowedEffects).HasFlag((System.Enum)System.Windows.Forms.DragDropEffects.Copy)) {
				SetEffect(e, System.Windows.Forms.DragDropEffects.Copy);
			} else {
				SetEffect(e, System.Windows.Forms.DragDropEffects.None);
			}
			if (GetEffect(e) != System.Windows.Forms.DragDropEffects.None) {
				if (string.IsNullOrEmpty(info.Text)) {
					SetEffect(e, System.Windows.Forms.DragDropEffects.None);
				} else if (info.IsDocumentReadOnly) {
					SetEffect(e, System.Windows.Forms.DragDropEffects.None);
				} else if (action != QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction.DragEnter) {
					if (!info.IsOverTextArea) {
						SetEffect(e, System.Windows.Forms.DragDropEffects.None);
					} else if (info.Position.IsEmpty) {
						SetEffect(e, System.Windows.Forms.DragDropEffects.None);
					} else if (info.IsPositionReadOnly) {
						SetEffect(e, System.Windows.Forms.DragDropEffects.None);
					} else {
						if (info.IsFromSameDocument && info.SourceTextRanges != null) {
							int dropOffset = view.CurrentSnapshot.PositionToOffset(info.Position);
							if (info.SourceTextRanges.Any<QuaneniaSoftware.Text.TextRange>((QuaneniaSoftware.Text.TextRange x) => {
								return x.Contains(dropOffset);
							})) {
								SetEffect(e, System.Windows.Forms.DragDropEffects.None);
							}
						}
					}
				}
			}
			return new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropEventArgs(action, e, info.Text);
		}
		private DragDropInfo GetDragDropInfo(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
			p9Y dataStore = new p9Y(e.Data);
			string text = dataStore.GetText();
			DragDropInfo result = new DragDropInfo();
			result.DataStore = dataStore;
			result.Location = VZs(view, e);
			result.Position = GetDropPosition(view, e);
			result.Text = text;
			result.IsFromSameDocument = !IsFromOtherDocument(view, dataStore);
			System.Tuple<TextPositionRange, List<TextRange>> source = dataStore.AZO();
			if (source != null) {
				result.SourceSelection = source.Item1;
				result.SourceTextRanges = source.Item2;
			}
			if (view == null) {
				return result;
			}
			i9z hitTestResult = HitTest(GetClientLocation(e), false);
			result.IsOverTextArea = (hitTestResult.Type == HitTestResultType.ViewTextArea
				|| hitTestResult.Type == HitTestResultType.ViewTextAreaOverCharacter
				|| hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraLineSpacer
				|| hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer
				|| hitTestResult.Type == HitTestResultType.ViewTextAreaOverLine);
			result.IsDocumentReadOnly = ((ITextDocument)view.SyntaxEditor.Document).IsReadOnly;
			if (result.IsDocumentReadOnly) {
				result.IsPositionReadOnly = true;
			} else {
				TextPosition position = result.Position;
				if (!position.IsEmpty) {
					TextRange range = new TextRange(view.PositionToOffset(result.Position));
					result.IsPositionReadOnly = ((ITextDocument)view.SyntaxEditor.Document).IsTextRangeReadOnly(range);
				}
			}
			return result;
		}

		private static TextPosition GetDropPosition(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
			Point point = VZs(view, e);
			return view.LocationToPosition(point, LocationToPositionAlgorithm.BestFit);
		}

		private static void ClearDropIndicator(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view, bool e) {
			ClearDropIndicatorForEditor(view.SyntaxEditor, e);
		}

		private static void ClearDropIndicatorForEditor(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, bool e) {
			editor.x01().RX6(e);
		}

		private static bool IsFromOtherDocument(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IDataStore e) {
			string documentId = ((QuaneniaSoftware.Text.Parsing.IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString();
			return e.GetData(EncodedStrings.Get(32556)) as string != documentId;
		}

		private void OnViewDragEnter(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
			System.Windows.Forms.DragDropEffects effects = GetDropEffect(RaisePasteDragDrop(view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction.DragEnter, e).DragEventArgs);
			isDragAccepted = (effects != System.Windows.Forms.DragDropEffects.None);
			if (!isDragAccepted) {
				SetEffect(e, System.Windows.Forms.DragDropEffects.None);
			}
		}

		private void OnViewDragLeave(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
			ClearDropIndicator(view, true);
			isDragAccepted = false;
		}

		private void OnViewDragOver(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
			System.Windows.Forms.DragDropEffects effects = System.Windows.Forms.DragDropEffects.None;
			if (isDragAccepted) {
				DragDropInfo info = GetDragDropInfo(view, e);
				if (info.IsOverTextArea) {
					AutoScroll(view, e);
					view.s6V().jEF(info.Position, false);
				}
				view.SyntaxEditor.U0E().GEi(view, false);
				if (e.Data != null) {
					RaisePasteDragDrop(view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction.DragOver, e);
					effects = GetDropEffect(e);
				}
				if (effects != System.Windows.Forms.DragDropEffects.None) {
					ShowDropIndicator(view, info.Position);
				} else {
					ClearDropIndicator(view, false);
				}
			}
			SetEffect(e, effects);
		}

		private void OnViewDragDrop(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
			try {
				if (isDragAccepted && e.Data != null) {
					QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropEventArgs args = RaisePasteDragDrop(view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction.DragDrop, e);
					System.Windows.Forms.DragDropEffects effects = GetDropEffect(e);
					if (effects != System.Windows.Forms.DragDropEffects.None) {
						DragDropInfo info = GetDragDropInfo(view, e);
						info.Text = args.Text;
						view.SyntaxEditor.U0E().GEi(view, false);
						EditorViewTextChangeOptions options = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditorViewTextChangeOptions((object)view);
						options.CheckReadOnly = true;
						options.IsBlock = (info.TextKind == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind.Block);
						options.SelectInsertedText = view.SyntaxEditor.IsDragDropTextReselectEnabled;
						if (!string.IsNullOrEmpty(info.Text)) {
							TextSnapshotOffset textSnapshotOffset = new TextSnapshotOffset(view.CurrentSnapshot, view.CurrentSnapshot.PositionToOffset(info.Position));
							if (info.IsFromSameDocument && effects == System.Windows.Forms.DragDropEffects.Move) {
								using (view.Selection.CreateBatch(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewSelectionBatchOptions.NoScrollToCaret)) {
									view.DeleteSelectedText(QuaneniaSoftware.Text.TextChangeTypes.DragAndDrop, (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorViewTextChangeOptions)options);
									options.CanMergeIntoPreviousChange = true;
								}
								textSnapshotOffset = textSnapshotOffset.TranslateTo(view.CurrentSnapshot, QuaneniaSoftware.Text.TextOffsetTrackingMode.Positive);
								effects = System.Windows.Forms.DragDropEffects.Copy;
							}
							view.Selection.StartOffset = textSnapshotOffset.Offset;
							view.ReplaceSelectedText(QuaneniaSoftware.Text.TextChangeTypes.DragAndDrop, info.Text, (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorViewTextChangeOptions)options);
							SetEffect(e, effects);
							return;
						}
					}
				}
				SetEffect(e, System.Windows.Forms.DragDropEffects.None);
			} finally {
				isDragAccepted = false;
				ClearDropIndicator(view, true);
			}
		}

		private void OnDragSourceCompleted(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragDropEffects e) {
			if (e == System.Windows.Forms.DragDropEffects.None) {
				view.Activate();
			} else if (e == System.Windows.Forms.DragDropEffects.Move) {
				view.DeleteSelectedText(QuaneniaSoftware.Text.TextChangeTypes.DragAndDrop);
			}
		}

		private void AutoScroll(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, System.Windows.Forms.DragEventArgs e) {
			Point point = VZs(view, e);
			xs textArea = view.wHe();
			if (textArea != null) {
				bool flag = textArea.ActualHeight > 40;
				if (flag) {
					ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
					bool flag2 = visibleViewLines != null && visibleViewLines.Count > 0;
					if (flag2) {
						bool flag3 = point.Y <= 20 && visibleViewLines[0].StartOffset > 0;
						if (flag3) {
							view.s6V().ScrollUp(false);
						} else {
							bool flag4 = point.Y > textArea.ActualHeight - 20 && visibleViewLines[visibleViewLines.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length;
							if (flag4) {
								view.s6V().ScrollDown(false);
							}
						}
					}
				}
				bool flag5 = textArea.ActualWidth > 40;
				if (flag5) {
					bool flag6 = point.X - view.ScrollState.HorizontalAmount <= 20;
					if (flag6) {
						bool flag7 = view.ScrollState.HorizontalAmount > 0;
						if (flag7) {
							view.s6V().ScrollLeft();
							return;
						}
					}
					bool flag8 = point.X - view.ScrollState.HorizontalAmount > textArea.ActualWidth - 20;
					if (flag8) {
						bool flag9 = view.ScrollState.HorizontalAmount < view.s6V().mC6();
						if (flag9) {
							bool flag10 = !view.LocationToPosition(point, LocationToPositionAlgorithm.Absolute).IsEmpty;
							if (flag10) {
								view.s6V().ScrollRight();
							}
						}
					}
				}
			}
		}

		private i9z HitTest(System.Drawing.Point location, bool e) {
			return new i9z(syntaxEditor, location, e);
		}

		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropEventArgs RaisePasteDragDrop(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropAction action, System.Windows.Forms.DragEventArgs e) {
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.PasteDragDropEventArgs args = CreatePasteDragDropEventArgs(view, action, e);
			view.SyntaxEditor.Ik9(args);
			return args;
		}

		private static System.Windows.Forms.DragDropEffects GetDropEffect(System.Windows.Forms.DragEventArgs e) {
			System.Windows.Forms.DragDropEffects allowedEffects = GetAllowedEffect(e);
			System.Windows.Forms.DragDropEffects effect = GetEffect(e);
			if (effect == System.Windows.Forms.DragDropEffects.None) {
				return System.Windows.Forms.DragDropEffects.None;
			}
			bool isCopy = ((int)zlE.nYv() & 1) == 1 || effect == System.Windows.Forms.DragDropEffects.Copy;
			if (isCopy) {
				if (allowedEffects.HasFlag(System.Windows.Forms.DragDropEffects.Copy)) {
					return System.Windows.Forms.DragDropEffects.Copy;
				}
			} else {
				if (allowedEffects.HasFlag(System.Windows.Forms.DragDropEffects.Move)) {
					return System.Windows.Forms.DragDropEffects.Move;
				}
				if (allowedEffects.HasFlag(System.Windows.Forms.DragDropEffects.Copy)) {
					return System.Windows.Forms.DragDropEffects.Copy;
				}
			}
			return System.Windows.Forms.DragDropEffects.None;
		}

		private System.Drawing.Point GetClientLocation(System.Windows.Forms.DragEventArgs e) {
			return ((System.Windows.Forms.Control)syntaxEditor).PointToClient(new System.Drawing.Point(e.X, e.Y));
		}

		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView GetViewAt(System.Windows.Forms.DragEventArgs e) {
			return HitTest(GetClientLocation(e), true).View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView;
		}

		private static void ShowDropIndicator(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view, QuaneniaSoftware.Text.TextPosition e) {
			view.SyntaxEditor.x01().cX1(view, e);
		}

		public void StartDrag(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs e) {
			if (!view.Selection.IsZeroLength && view.Selection.Ranges.Count == 1) {
				if (X9N.PXy()) {
					view.SyntaxEditor.IntelliPrompt.CloseAllSessions();
					p9Y dataStore = new p9Y();
					dataStore.SetText(view.SelectedText, (view.Selection.Mode == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.Block) ? QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind.Block : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.DataStoreTextKind.NonBlock);
					dataStore.rZE(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
					dataStore.yZm(view);
					view.SyntaxEditor.Yko(new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CutCopyDragEventArgs(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CutCopyDragAction.Drag, dataStore));
					BeginDragDrop(view, e, dataStore);
				}
			}
		}

		private void AttachEvents() {
			((System.Windows.Forms.Control)syntaxEditor).DragEnter += new System.Windows.Forms.DragEventHandler(OnDragEnter);
			((System.Windows.Forms.Control)syntaxEditor).DragOver += new System.Windows.Forms.DragEventHandler(OnDragOver);
			((System.Windows.Forms.Control)syntaxEditor).DragDrop += new System.Windows.Forms.DragEventHandler(OnDragDrop);
			((System.Windows.Forms.Control)syntaxEditor).DragLeave += new System.EventHandler(OnDragLeave);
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

#if CODE_ANALYSIS
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
#endif
		public void BeginDragDrop(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs e, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IDataStore dataStore) {
			System.Windows.Forms.DragDropEffects effects = System.Windows.Forms.DragDropEffects.None;
			try {
				System.Windows.Forms.DragDropEffects allowedEffects = System.Windows.Forms.DragDropEffects.Copy | (view.Selection.IsReadOnly ? System.Windows.Forms.DragDropEffects.None : System.Windows.Forms.DragDropEffects.Move);
				effects = ((System.Windows.Forms.Control)view.SyntaxEditor).DoDragDrop(dataStore.ToDataObject(), allowedEffects);
			} catch (System.Security.SecurityException) {
			}
			OnDragSourceCompleted(view, effects);
		}

		private void OnDragEnter(object sender, System.Windows.Forms.DragEventArgs e) {
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = GetViewAt(e);
			if (view != null) {
				OnViewDragEnter(view, e);
			}
			currentView = view;
		}

		private void OnDragLeave(object sender, System.EventArgs e) {
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = currentView;
			System.Windows.Forms.DragEventArgs dragEventArgs = null;
			if (view != null) {
				OnViewDragLeave(view, dragEventArgs);
			}
			currentView = null;
		}

		private void OnDragOver(object sender, System.Windows.Forms.DragEventArgs e) {
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = GetViewAt(e);
			if (view != null) {
				OnViewDragOver(view, e);
			} else {
				ClearDropIndicatorForEditor(syntaxEditor, true);
				SetEffect(e, System.Windows.Forms.DragDropEffects.None);
			}
			currentView = view;
		}

		private void OnDragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = GetViewAt(e);
			if (view != null) {
				OnViewDragDrop(view, e);
			}
			currentView = null;
		}
	}
}
