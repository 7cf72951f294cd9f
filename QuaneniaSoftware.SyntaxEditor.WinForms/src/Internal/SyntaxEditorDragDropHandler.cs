/*
 * Gives a SyntaxEditor both ends of text drag and drop through WinForms. As a target, the
 * control-level drag handlers hit-test the pointer to find an EditorView and forward to per-view
 * handlers. Those raise a paste/drag-drop event with a vetted effect, show or reset a drop caret,
 * auto-scroll near the edges, and insert the text on drop. As a source, StartDrag fills a data
 * store from the single selection and DoDragDrop runs Control.DoDragDrop, then deletes the
 * selection if the result was Move. isDragAccepted is set on enter and cleared on leave or drop,
 * and it gates the over and drop handling.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Handles the drag and drop for a <see cref="SyntaxEditor" />.
	/// </summary>
	internal class SyntaxEditorDragDropHandler
	{
		/// <summary>
		/// Set from the effect computed on DragEnter. While it is false, OnViewDragOver and
		/// OnViewDragDrop only report None.
		/// </summary>
		private bool isDragAccepted;
		private readonly SyntaxEditor editor;
		/// <summary>
		/// The view hit on the latest DragEnter or DragOver. DragLeave supplies plain EventArgs
		/// with no pointer location, so this is how OnDragLeave knows which view to reset.
		/// </summary>
		private EditorView dragOverView;

		/// <summary>
		/// Initializes a new instance of the <see cref="SyntaxEditorDragDropHandler"/> class.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> to provide drag and drop for.</param>
		/// <exception cref="ArgumentNullException">
		/// If <paramref name="editor"/> is <see langword="null"/>.
		/// </exception>
		public SyntaxEditorDragDropHandler(SyntaxEditor editor)
		{
			this.editor = editor ?? throw new ArgumentNullException(EncodedStrings.Get(27590));
			((Control)editor).AllowDrop = true;
			AttachEvents();
		}

		/// <summary>
		/// Picks the preferred effect from what the source allows, Move before Copy, then vetoes it
		/// to None for drops that cannot apply. Handlers of the raised event see the result in
		/// e.Effect.
		/// </summary>
		private PasteDragDropEventArgs CreatePasteDragDropEventArgs(EditorView view, PasteDragDropAction action, DragEventArgs e)
		{
			DropData data = CreateDropData(view, e);
			DragDropEffects allowedEffects = GetAllowedEffect(e);
			if (allowedEffects.HasFlag(DragDropEffects.Move))
			{
				SetEffect(e, DragDropEffects.Move);
			}
			else if (allowedEffects.HasFlag(DragDropEffects.Copy))
			{
				SetEffect(e, DragDropEffects.Copy);
			}
			else
			{
				SetEffect(e, DragDropEffects.None);
			}
			if (GetEffect(e) != DragDropEffects.None)
			{
				if (string.IsNullOrEmpty(data.Text))
				{
					SetEffect(e, DragDropEffects.None);
				}
				else if (data.IsReadOnly)
				{
					SetEffect(e, DragDropEffects.None);
				}
				else if (action != PasteDragDropAction.DragEnter)
				{
					if (!data.IsOverTextArea)
					{
						SetEffect(e, DragDropEffects.None);
					}
					else
					{
						TextPosition dropPos = data.Position;
						if (dropPos.IsEmpty)
						{
							SetEffect(e, DragDropEffects.None);
						}
						else if (data.IsPositionReadOnly)
						{
							SetEffect(e, DragDropEffects.None);
						}
						else if (data.IsSameDocument && data.SourceRanges != null)
						{
							int dropOffset = view.CurrentSnapshot.PositionToOffset(data.Position);
							if (data.SourceRanges.Any((TextRange x) => x.Contains(dropOffset)))
							{
								SetEffect(e, DragDropEffects.None);
							}
						}
					}
				}
			}
			return new PasteDragDropEventArgs(action, e, data.Text);
		}

		/// <summary>
		/// Collects what the effect rules and the drop need from the pointer location and the
		/// dragged data. When view is null, IsOverTextArea and the read-only flags keep their false
		/// defaults.
		/// </summary>
		private DropData CreateDropData(EditorView view, DragEventArgs e)
		{
			bcJ dataStore = new bcJ(e.Data);
			string text = dataStore.GetText();
			DropData data = new DropData();
			data.DataStore = dataStore;
			data.Location = GetTextAreaLocation(view, e);
			data.Position = GetPosition(view, e);
			data.Text = text;
			data.IsSameDocument = !IsFromOtherDocument(view, dataStore);
			// When this returns null, SourceRanges stays null and the same-document range veto is
			// skipped.
			Tuple<TextPositionRange, List<TextRange>> source = dataStore.xXj();
			if (source != null)
			{
				data.SourcePositionRange = source.Item1;
				data.SourceRanges = source.Item2;
			}
			if (view != null)
			{
				lcz hitTest = HitTest(GetClientPoint(e), false);
				data.IsOverTextArea = hitTest.Type == HitTestResultType.ViewTextArea
					|| hitTest.Type == HitTestResultType.ViewTextAreaOverCharacter
					|| hitTest.Type == HitTestResultType.ViewTextAreaOverIntraLineSpacer
					|| hitTest.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer
					|| hitTest.Type == HitTestResultType.ViewTextAreaOverLine;
				data.IsReadOnly = ((ITextDocument)view.SyntaxEditor.Document).IsReadOnly;
				// A read-only document makes every position read-only, so the per-offset check is
				// skipped.
				if (data.IsReadOnly)
				{
					data.IsPositionReadOnly = true;
				}
				else
				{
					TextPosition position = data.Position;
					if (!position.IsEmpty)
					{
						TextRange range = new TextRange(view.PositionToOffset(data.Position));
						data.IsPositionReadOnly = ((ITextDocument)view.SyntaxEditor.Document).IsTextRangeReadOnly(range);
					}
				}
			}
			return data;
		}

		private static TextPosition GetPosition(EditorView view, DragEventArgs e)
		{
			// BestFit is used so the pointer maps to a position even when it is not exactly over a
			// character.
			Point transformedLocation = GetTextAreaLocation(view, e);
			return view.LocationToPosition(transformedLocation, LocationToPositionAlgorithm.BestFit);
		}

		/// <summary>
		/// Converts the screen point from the drag event into editor client, then view, then
		/// text-area coordinates. GetPosition and ScrollIfNeeded both work in these text-area
		/// coordinates.
		/// </summary>
		private static Point GetTextAreaLocation(EditorView view, DragEventArgs e)
		{
			Point result = new Point(e.X, e.Y);
			result = ((Control)view.SyntaxEditor).PointToClient(result);
			result = view.SyntaxEditor.TransformToDescendant((IUIElement)view).Transform(result);
			return view.TransformToTextArea(result);
		}

		private static void ResetDropCaret(IEditorView view, bool isDragEnded)
		{
			ResetDropCaret(view.SyntaxEditor, isDragEnded);
		}

		private static void ResetDropCaret(SyntaxEditor editor, bool isDragEnded)
		{
			editor.T89().Jpx(isDragEnded);
		}

		/// <summary>
		/// Compares the document's UniqueId string with the string the data store holds under a
		/// fixed key. A missing or non-string entry gives null, which never equals the id, so such
		/// data counts as coming from another document.
		/// </summary>
		private static bool IsFromOtherDocument(IEditorView view, IDataStore dataStore)
		{
			string documentId = ((IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString();
			return (dataStore.GetData(EncodedStrings.Get(32556)) as string) != documentId;
		}

		/// <summary>
		/// Any effect other than None accepts the drag until it leaves or is dropped.
		/// </summary>
		private void OnViewDragEnter(EditorView view, DragEventArgs e)
		{
			DragDropEffects effect = GetDropEffect(RaisePasteDragDrop(view, PasteDragDropAction.DragEnter, e).DragEventArgs);
			isDragAccepted = effect != DragDropEffects.None;
			if (!isDragAccepted)
			{
				SetEffect(e, DragDropEffects.None);
			}
		}

		/// <summary>
		/// e is null when called from OnDragLeave and is not read here.
		/// </summary>
		private void OnViewDragLeave(EditorView view, DragEventArgs e)
		{
			ResetDropCaret(view, true);
			isDragAccepted = false;
		}

		/// <summary>
		/// Runs on each DragOver for an accepted drag. It rebuilds the drop data, scrolls when the
		/// pointer is near an edge, and moves the drop caret or clears it.
		/// </summary>
		private void OnViewDragOver(EditorView view, DragEventArgs e)
		{
			DragDropEffects dragDropEffects = DragDropEffects.None;
			if (isDragAccepted)
			{
				DropData data = CreateDropData(view, e);
				if (data.IsOverTextArea)
				{
					ScrollIfNeeded(view, e);
					view.HRM().tSK(data.Position, false);
				}
				view.SyntaxEditor.e8X().QSu(view, false);
				if (e.Data != null)
				{
					RaisePasteDragDrop(view, PasteDragDropAction.DragOver, e);
					// The effect is recomputed after the event is raised, so both the caret and
					// the reported effect follow the event's outcome and GetDropEffect's copy/move
					// choice.
					dragDropEffects = GetDropEffect(e);
				}
				if (dragDropEffects != DragDropEffects.None)
				{
					ShowDropCaret(view, data.Position);
				}
				else
				{
					ResetDropCaret(view, false);
				}
			}
			// Unaccepted drags and drags with null data end as None.
			SetEffect(e, dragDropEffects);
		}

		private void OnViewDragDrop(EditorView view, DragEventArgs e)
		{
			try
			{
				bool dropped = false;
				if (isDragAccepted && e.Data != null)
				{
					PasteDragDropEventArgs args = RaisePasteDragDrop(view, PasteDragDropAction.DragDrop, e);
					DragDropEffects effect = GetDropEffect(e);
					if (effect != DragDropEffects.None)
					{
						// The text comes from the raised event's arguments rather than from the
						// data store.
						DropData data = CreateDropData(view, e);
						data.Text = args.Text;
						view.SyntaxEditor.e8X().QSu(view, false);
						EditorViewTextChangeOptions options = new EditorViewTextChangeOptions(view)
						{
							CheckReadOnly = true,
							IsBlock = data.TextKind == DataStoreTextKind.Block,
							SelectInsertedText = view.SyntaxEditor.IsDragDropTextReselectEnabled
						};
						if (!string.IsNullOrEmpty(data.Text))
						{
							TextSnapshotOffset dropOffset = new TextSnapshotOffset(view.CurrentSnapshot, view.CurrentSnapshot.PositionToOffset(data.Position));
							// For a move within the same document, the source text is deleted
							// first and merged into the same undo change. The drop offset is then
							// translated; for example, a drop at offset 50 after deleting offsets
							// 10–20 lands at 40. The range veto keeps the drop offset outside the
							// deleted ranges.
							if (data.IsSameDocument && effect == DragDropEffects.Move)
							{
								using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret))
								{
									view.DeleteSelectedText(TextChangeTypes.DragAndDrop, options);
									options.CanMergeIntoPreviousChange = true;
								}
								dropOffset = dropOffset.TranslateTo(view.CurrentSnapshot, TextOffsetTrackingMode.Positive);
								// Reporting Copy back means DoDragDrop returns Copy, so
								// HandleDragSourceResult does not delete the selection a second
								// time.
								effect = DragDropEffects.Copy;
							}
							view.Selection.StartOffset = dropOffset.Offset;
							view.ReplaceSelectedText(TextChangeTypes.DragAndDrop, data.Text, options);
							SetEffect(e, effect);
							dropped = true;
						}
					}
				}
				if (!dropped)
				{
					SetEffect(e, DragDropEffects.None);
				}
			}
			finally
			{
				// Runs even if the insertion throws, so the next drag starts unaccepted and no
				// drop caret lingers.
				isDragAccepted = false;
				ResetDropCaret(view, true);
			}
		}

		/// <summary>
		/// Applies the drag result on the source side. None reactivates the view, Move removes the
		/// dragged selection from this view, and Copy changes nothing.
		/// </summary>
		private void HandleDragSourceResult(EditorView view, DragDropEffects effect)
		{
			if (effect == DragDropEffects.None)
			{
				view.Activate();
			}
			else if (effect == DragDropEffects.Move)
			{
				view.DeleteSelectedText(TextChangeTypes.DragAndDrop);
			}
		}

		/// <summary>
		/// Scrolls one step per call when the pointer is within 20 pixels of an edge, and only in a
		/// direction where the region exceeds 40 pixels. Example: with a height of 300, Y 290 is
		/// past 280, so it scrolls down if the last visible line ends before the snapshot length.
		/// </summary>
		private void ScrollIfNeeded(EditorView view, DragEventArgs e)
		{
			Point transformedLocation = GetTextAreaLocation(view, e);
			ITextViewLineCollection textViewLines;
			TextViewScrollState scrollState;
			TextPosition hitPosition;
			d2 hitView = view.j4E();
			if (hitView != null)
			{
				if (hitView.ActualHeight > 40)
				{
					textViewLines = view.VisibleViewLines;
					if (textViewLines != null && textViewLines.Count > 0)
					{
						if (transformedLocation.Y <= 20 && textViewLines[0].StartOffset > 0)
						{
							view.HRM().ScrollUp(false);
						}
						else if (transformedLocation.Y > hitView.ActualHeight - 20 && textViewLines[textViewLines.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length)
						{
							view.HRM().ScrollDown(false);
						}
					}
				}
				if (hitView.ActualWidth > 40)
				{
					scrollState = view.ScrollState;
					// The X tests subtract the current horizontal amount. Example: X 130 with an
					// amount of 120 gives 10, which is within the margin, so it scrolls left when
					// the amount is above 0 and returns without testing the right edge.
					if (transformedLocation.X - scrollState.HorizontalAmount <= 20)
					{
						scrollState = view.ScrollState;
						if (scrollState.HorizontalAmount > 0)
						{
							view.HRM().ScrollLeft();
							return;
						}
					}
					scrollState = view.ScrollState;
					if (transformedLocation.X - scrollState.HorizontalAmount > hitView.ActualWidth - 20)
					{
						scrollState = view.ScrollState;
						if (scrollState.HorizontalAmount < view.HRM().ij1())
						{
							// Scrolling right also requires a non-empty position from the Absolute
							// mapping of the location.
							hitPosition = view.LocationToPosition(transformedLocation, LocationToPositionAlgorithm.Absolute);
							if (!hitPosition.IsEmpty)
							{
								view.HRM().ScrollRight();
							}
						}
					}
				}
			}
		}

		private lcz HitTest(Point location, bool useOriginalCoords)
		{
			return new lcz(editor, location, useOriginalCoords);
		}

		/// <summary>
		/// Builds the vetted arguments and raises them through the editor before callers read
		/// e.Effect.
		/// </summary>
		private PasteDragDropEventArgs RaisePasteDragDrop(EditorView view, PasteDragDropAction action, DragEventArgs e)
		{
			PasteDragDropEventArgs args = CreatePasteDragDropEventArgs(view, action, e);
			view.SyntaxEditor.xyl(args);
			return args;
		}

		/// <summary>
		/// None stays None. Otherwise Move is chosen when allowed, unless the low bit of nnf.YUB()
		/// is set or the effect is already Copy; Copy is the fallback when allowed. Example: with
		/// effect Move and allowed Copy|Move, a clear bit gives Move and a set bit gives Copy.
		/// </summary>
		private static DragDropEffects GetDropEffect(DragEventArgs e)
		{
			DragDropEffects allowedEffects = GetAllowedEffect(e);
			DragDropEffects effect = GetEffect(e);
			if (effect == DragDropEffects.None)
			{
				return DragDropEffects.None;
			}
			bool isCopy = ((int)nnf.YUB() & 1) == 1 || effect == DragDropEffects.Copy;
			if (!isCopy && allowedEffects.HasFlag(DragDropEffects.Move))
			{
				return DragDropEffects.Move;
			}
			if (allowedEffects.HasFlag(DragDropEffects.Copy))
			{
				return DragDropEffects.Copy;
			}
			return DragDropEffects.None;
		}

		private Point GetClientPoint(DragEventArgs e)
		{
			return ((Control)editor).PointToClient(new Point(e.X, e.Y));
		}

		/// <summary>
		/// Returns null when the pointer is not over an EditorView.
		/// </summary>
		private EditorView GetViewAt(DragEventArgs e)
		{
			return HitTest(GetClientPoint(e), true).View as EditorView;
		}

		private static void ShowDropCaret(IEditorView view, TextPosition position)
		{
			view.SyntaxEditor.T89().Ap9(view, position);
		}

		/// <summary>
		/// Starts only for exactly one non-empty selection range and when pcl.kpU() returns true.
		/// It fills a new store with the selected text and its kind, raises a drag event with that
		/// store, then hands off to DoDragDrop.
		/// </summary>
		public void StartDrag(EditorView view, InputPointerEventArgs e)
		{
			if (view.Selection.Ranges.Count != 1 || view.Selection.IsZeroLength)
			{
				return;
			}
			if (!pcl.kpU())
			{
				return;
			}
			view.SyntaxEditor.IntelliPrompt.CloseAllSessions();
			bcJ dataStore = new bcJ();
			// Block selections mark the text as block kind, which the drop turns into IsBlock
			// insertion.
			dataStore.SetText(view.SelectedText, view.Selection.Mode == SelectionModes.Block ? DataStoreTextKind.Block : default(DataStoreTextKind));
			dataStore.AX2(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
			dataStore.EXr(view);
			CutCopyDragEventArgs args = new CutCopyDragEventArgs(CutCopyDragAction.Drag, dataStore);
			view.SyntaxEditor.eyj(args);
			DoDragDrop(view, e, dataStore);
		}

		private void AttachEvents()
		{
			((Control)editor).DragEnter += new DragEventHandler(OnDragEnter);
			((Control)editor).DragLeave += new EventHandler(OnDragLeave);
			((Control)editor).DragOver += new DragEventHandler(OnDragOver);
			((Control)editor).DragDrop += new DragEventHandler(OnDragDrop);
		}

		private static DragDropEffects GetEffect(DragEventArgs e)
		{
			return e.Effect;
		}

		private static DragDropEffects GetAllowedEffect(DragEventArgs e)
		{
			return e.AllowedEffect;
		}

		private static void SetEffect(DragEventArgs e, DragDropEffects effect)
		{
			e.Effect = effect;
		}

		/// <summary>
		/// Offers Copy always and Move only for a writable selection. Control.DoDragDrop blocks
		/// until the drag ends. A SecurityException leaves the effect at None, which
		/// HandleDragSourceResult treats like a cancelled drag.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
		public void DoDragDrop(EditorView view, InputPointerEventArgs e, IDataStore dataStore)
		{
			DragDropEffects effect = DragDropEffects.None;
			try
			{
				DragDropEffects dragEffects = DragDropEffects.Copy | (view.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move);
				effect = ((Control)view.SyntaxEditor).DoDragDrop(dataStore.ToDataObject(), dragEffects);
			}
			catch (SecurityException)
			{
			}
			HandleDragSourceResult(view, effect);
		}

		private void OnDragEnter(object sender, DragEventArgs e)
		{
			EditorView hitView = GetViewAt(e);
			if (hitView != null)
			{
				OnViewDragEnter(hitView, e);
			}
			// The view is recorded even when it is null, so a later DragLeave resets nothing.
			dragOverView = hitView;
		}

		private void OnDragLeave(object sender, EventArgs e)
		{
			EditorView view = dragOverView;
			DragEventArgs noValue = null;
			if (view != null)
			{
				OnViewDragLeave(view, noValue);
			}
			dragOverView = null;
		}

		private void OnDragOver(object sender, DragEventArgs e)
		{
			EditorView hitView = GetViewAt(e);
			if (hitView != null)
			{
				OnViewDragOver(hitView, e);
			}
			else
			{
				// Outside any view, the drop caret is cleared and the drop is refused.
				ResetDropCaret(editor, true);
				SetEffect(e, DragDropEffects.None);
			}
			dragOverView = hitView;
		}

		private void OnDragDrop(object sender, DragEventArgs e)
		{
			EditorView view = GetViewAt(e);
			if (view != null)
			{
				OnViewDragDrop(view, e);
			}
			// Cleared so a trailing DragLeave does not reset the view again.
			dragOverView = null;
		}

		/// <summary>
		/// Rebuilt for each drag event from the current pointer and data; nothing carries over
		/// between events.
		/// </summary>
		public class DropData
		{
			private DataStoreTextKind? textKind;

			public IDataStore DataStore { get; set; }

			public bool IsReadOnly { get; set; }

			public TextPosition Position { get; set; }

			public bool IsPositionReadOnly { get; set; }

			public bool IsOverTextArea { get; set; }

			public bool IsSameDocument { get; set; }

			public TextPositionRange SourcePositionRange { get; set; }

			public List<TextRange> SourceRanges { get; set; }

			public string Text { get; set; }

			public Point Location { get; set; }

			/// <summary>
			/// Read lazily from DataStore and cached, so DataStore must be set before the first
			/// read.
			/// </summary>
			public DataStoreTextKind TextKind
			{
				get
				{
					if (!textKind.HasValue)
					{
						textKind = DataStore.TextKind;
					}
					return textKind.Value;
				}
			}
		}
	}
}
