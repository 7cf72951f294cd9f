/*
 * Handles text drag and drop for a syntax editor control, both as a drop target and as a drag
 * source. The constructor enables dropping and subscribes to the control's four drag events. The
 * enter, over and drop handlers hit-test the pointer to find the editor view under it, then pass
 * it to the per-view OnView methods. Those methods gather the drag data and drop location into a
 * DataStoreWrapper, raise a paste notification, and reduce the effect to Move, Copy or None.
 * Outgoing drags start in HandlePointerDrag, which calls DoDrop and then PostDrop.
 */
#define CODE_ANALYSIS

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides drag and drop-related behavior for an <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor"/> object and its <see cref="EditorView"/> objects.
	/// </summary>
	internal class DragDropManager
	{

		/// <summary>
		/// Set by an accepted DragEnter and cleared on leave and at the end of every drop. DragOver
		/// and DragDrop do nothing for data that was rejected on entry.
		/// </summary>
		private bool isDragging;
		private readonly SyntaxEditor control = null;
		/// <summary>
		/// Last view found by a hit test, written by enter and over and cleared by leave and drop.
		/// The leave event carries no coordinates, so this is the only way to find the view being
		/// left.
		/// </summary>
		private EditorView previousView = null;

		/// <summary>
		/// Initializes a new instance of the DragDropManager class.
		/// </summary>
		/// <param name="control">The control.</param>
		public DragDropManager(SyntaxEditor control)
		{
			// AllowDrop must be true, or the control never raises the drag events hooked below.
			this.control = control ?? throw new ArgumentNullException("control");
			control.AllowDrop = true;

			this.HookOwnerEvents();
		}

		/// <summary>
		/// Picks the strongest effect the source allows (Move before Copy), then drops it to None
		/// if the drop is invalid. DragEnter checks only for empty text and a read-only document.
		/// Later actions also require the pointer to be over text, a non-empty insertion position,
		/// a writable range, and no dropping inside the dragged ranges. For example, dragging
		/// offsets 10–20 of this document and hovering at offset 15 gives None.
		/// </summary>
		private PasteDragDropEventArgs GetPasteDragDropEventArgs(EditorView view, PasteDragDropAction action, DragEventArgs e)
		{
			DataStoreWrapper data = this.GetDataStore(view, e);
			DragDropEffects effect = GetAllowedEffect(e);

			if (effect.HasFlag(DragDropEffects.Move))
				SetEffect(e, DragDropEffects.Move);

			else if (effect.HasFlag(DragDropEffects.Copy))
				SetEffect(e, DragDropEffects.Copy);
			else
				SetEffect(e, DragDropEffects.None);

			if (GetEffect(e) != DragDropEffects.None)
			{
				TextPosition p = data.InsertionPosition;

				if (string.IsNullOrEmpty(data.Text))
					SetEffect(e, DragDropEffects.None);

				else if (data.IsReadOnly)
					SetEffect(e, DragDropEffects.None);

				else if (action != PasteDragDropAction.DragEnter)
				{
					if (!data.IsPointerInContentArea)
						SetEffect(e, DragDropEffects.None);
					else if (p.IsEmpty)
						SetEffect(e, DragDropEffects.None);
					else if (data.IsTextRangeReadOnly)
						SetEffect(e, DragDropEffects.None);
					else if (data.IsDragSourceInDocument && (data.Ranges != null))
					{
						int offset = view.CurrentSnapshot.PositionToOffset(data.InsertionPosition);
						if (data.Ranges.Any(x => x.Contains(offset)))
							SetEffect(e, DragDropEffects.None);
					}
				}
			}

			// The effect has already been written into e, so the args carry it along with the
			// dragged text.
			return new PasteDragDropEventArgs(action, e, data.Text);
		}

		/// <summary>
		/// Builds a snapshot of the drag data and the pointer position for one event. It is rebuilt
		/// on every call, so it always reflects the current mouse location.
		/// </summary>
		private DataStoreWrapper GetDataStore(EditorView view, DragEventArgs e)
		{
			DataObjectDataStore dataStore = new DataObjectDataStore(e.Data);
			string dataText = dataStore.GetText();

			DataStoreWrapper result = new DataStoreWrapper()
			{
				DataStore = dataStore,
				MousePosition = GetMousePosition(view, e),
				InsertionPosition = GetInsertionPosition(view, e),
				Text = dataText,
			};

			// Compares the document id stored under "SyntaxEditorSource" with this document's id.
			// Data that has no such entry therefore counts as coming from outside.
			result.IsDragSourceInDocument = !IsDragSourceOutsideDocument(view, dataStore);

			// Null when the data did not come from an editor cut or copy. In that case SourceRange
			// and Ranges stay unset, and the self-drop test is skipped.
			Tuple<TextPositionRange, List<TextRange>> source = dataStore.GetCutOrCopyRange();
			if (source != null)
			{
				result.SourceRange = source.Item1;
				result.Ranges = source.Item2;
			}

			if (view == null)
				return result;

			// The hit test uses control client coordinates, not text-area coordinates. Any of the
			// five text-area hit types counts as content.
			HitTestResult element = this.GetElementFromPoint(this.GetPoint(e), false);
			result.IsPointerInContentArea =
				HitTestResultType.ViewTextArea == element.Type
				|| HitTestResultType.ViewTextAreaOverCharacter == element.Type
				|| HitTestResultType.ViewTextAreaOverIntraLineSpacer == element.Type
				|| HitTestResultType.ViewTextAreaOverIntraTextSpacer == element.Type
				|| HitTestResultType.ViewTextAreaOverLine == element.Type;

			result.IsReadOnly = view.SyntaxEditor.Document.IsReadOnly;

			// A read-only document makes the range read-only too. Otherwise a zero-length range at
			// the insertion offset is tested, and with an empty insertion position the flag keeps
			// its default of false.
			if (result.IsReadOnly)
				result.IsTextRangeReadOnly = true;
			else if (result.InsertionPosition.IsEmpty == false)
				result.IsTextRangeReadOnly = view.SyntaxEditor.Document.IsTextRangeReadOnly(new TextRange(view.PositionToOffset(result.InsertionPosition)));

			return result;
		}

		private static TextPosition GetInsertionPosition(EditorView view, DragEventArgs e)
		{
			var origin = GetMousePosition(view, e);
			return view.LocationToPosition(origin, LocationToPositionAlgorithm.BestFit);
		}

		/// <summary>
		/// Converts the event's screen coordinates to control client coordinates, then to view
		/// coordinates, then to text-area coordinates. Each step expects the output of the one
		/// before it, so the order matters.
		/// </summary>
		private static Point GetMousePosition(EditorView view, DragEventArgs e)
		{
			var origin = new Point(e.X, e.Y);
			origin = view.SyntaxEditor.PointToClient(origin);
			origin = view.SyntaxEditor.TransformToDescendant(view).Transform(origin);
			return view.TransformToTextArea(origin);
		}

		/// <summary>
		/// Passes the flag through to the caret controller's ClearFixedPosition. This runs after a
		/// leave, after every drop, and when a drag-over is rejected.
		/// </summary>
		private static void SetDataStoreReadOnly(IEditorView view, bool value)
		{
			SetDragAndDropLock(view.SyntaxEditor, value);
		}

		private static void SetDragAndDropLock(SyntaxEditor syntaxEditor, bool value)
		{
			syntaxEditor.GetCaretController().ClearFixedPosition(value);
		}

		private static bool IsDragSourceOutsideDocument(IEditorView view, IDataStore dataStore)
		{
			string documentId = view.SyntaxEditor.Document.UniqueId.ToString();
			string sourceDocumentId = dataStore.GetData("SyntaxEditorSource") as string;
			return sourceDocumentId != documentId;
		}

		private void OnViewDragEnter(EditorView view, DragEventArgs e)
		{
			// Raises the paste notification with the DragEnter action so that handlers can change
			// the effect. The modifier-aware effect rule then decides whether this drag is tracked
			// at all.
			DragDropEffects effect = GetAllowedDragDropEffect(this.CreatePasteDragDropEventArgs(view, PasteDragDropAction.DragEnter, e).DragEventArgs);
			this.isDragging = effect != DragDropEffects.None;

			if (!this.isDragging)
				SetEffect(e, DragDropEffects.None);
		}

		private void OnViewDragLeave(EditorView view, DragEventArgs e)
		{
			// View_DragLeave passes null for e, and this method never reads it.
			SetDataStoreReadOnly(view, true);
			this.isDragging = false;
		}

		/// <summary>
		/// While a drag is tracked, the view auto-scrolls near its edges and keeps the insertion
		/// point in view. The caret is then pinned at the drop point, or released when the drop is
		/// not allowed. When no drag is tracked, the effect is always None.
		/// </summary>
		private void OnViewDragOver(EditorView view, DragEventArgs e)
		{
			DragDropEffects effect = DragDropEffects.None;

			if (this.isDragging)
			{
				DataStoreWrapper data = this.GetDataStore(view, e);
				if (data.IsPointerInContentArea)
				{
					this.UpdateScrollPosition(view, e);
					view.Scroller.ScrollIntoView(data.InsertionPosition, false);
				}

				view.SyntaxEditor.GetCaretController().SuspendBlinking(false);

				if (e.Data != null)
				{
					// The return value is not used. The call is made so the paste notification
					// runs and updates e.Effect before it is read on the next line.
					this.CreatePasteDragDropEventArgs(view, PasteDragDropAction.DragOver, e);
					effect = GetAllowedDragDropEffect(e);
				}

				if (effect == DragDropEffects.None)
					SetDataStoreReadOnly(view, false);
				else
					MoveCaretTo(view, data.InsertionPosition);
			}

			SetEffect(e, effect);
		}

		/// <summary>
		/// Called when a drag event is to be handled due to a pointer drag move operation.
		/// </summary>
		/// <param name="e">An <see cref="QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs"/> that contains the event data.</param>
		public void HandlePointerDrag(EditorView view, InputPointerEventArgs e)
		{
			// A drag starts only for a single, non-empty selection range, and only when the
			// control allows dragging.
			if (view.Selection.Ranges.Count != 1)
				return;

			if (view.Selection.IsZeroLength)
				return;

			if (!this.control.AllowDrag)
				return;

			view.SyntaxEditor.IntelliPrompt.CloseAllSessions();

			DataObjectDataStore dataStore = new DataObjectDataStore();
			// Block selections are marked as block text so that the drop side can insert them as a
			// block. Other selections use the default kind.
			dataStore.SetText(view.SelectedText, view.Selection.Mode == SelectionModes.Block ? DataStoreTextKind.Block : default(DataStoreTextKind));
			dataStore.AddExportData(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
			dataStore.AddCopyData(view);

			CutCopyDragEventArgs eventArgs = new CutCopyDragEventArgs(CutCopyDragAction.Drag, dataStore);
			view.SyntaxEditor.SendCutCopyDrag(eventArgs);

			this.DoDrop(view, e, dataStore);
		}

		private void HookOwnerEvents()
		{
			SyntaxEditor control = this.control;
			control.DragEnter += this.View_DragEnter;
			control.DragLeave += this.View_DragLeave;
			control.DragOver += this.View_DragOver;
			control.DragDrop += this.View_DragDrop;
		}

		private static DragDropEffects GetEffect(DragEventArgs e)
		{
			return e.Effect;
		}

		private static DragDropEffects GetAllowedEffect(DragEventArgs e)
		{
			return e.AllowedEffect;
		}

		private static void SetEffect(DragEventArgs e, DragDropEffects value)
		{
			e.Effect = value;
		}

		/// <summary>
		/// Called when the drag event is to be handled to initiate a drag operation.
		/// </summary>
		/// <param name="view">The <see cref="EditorView"/> object that raised the event.</param>
		/// <param name="e">An <see cref="QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs"/> with data for the event.</param>
		/// <param name="dataStore">The <see cref="IDataStore"/> that provides the source data.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void DoDrop(EditorView view, InputPointerEventArgs e, IDataStore dataStore)
		{
			// Move is offered only when the selection is writable, and Copy is always offered.
			// DoDragDrop blocks until the drag finishes. A SecurityException leaves the effect at
			// None, so PostDrop just reactivates the view.
			DragDropEffects dragDropEffect = DragDropEffects.None;

			try
			{
				DragDropEffects allowedDragDropEffects = DragDropEffects.Copy | (view.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move);
				dragDropEffect = view.SyntaxEditor.DoDragDrop(dataStore.ToDataObject(), allowedDragDropEffects);
			}
			catch (System.Security.SecurityException)
			{
			}

			this.PostDrop(view, dragDropEffect);
		}

		/// <summary>
		/// None reactivates the view, Move deletes the dragged selection, and Copy does nothing. A
		/// move inside the same document is reported as Copy by OnViewDragDrop, so the source text
		/// is not deleted a second time here.
		/// </summary>
		private void PostDrop(EditorView view, DragDropEffects dragDropEffect)
		{
			if (dragDropEffect == DragDropEffects.None)
				view.Activate();
			else if (dragDropEffect == DragDropEffects.Move)
				view.DeleteSelectedText(TextChangeTypes.DragAndDrop, new EditorViewTextChangeOptions(view) { CheckReadOnly = true });
		}

		private void OnViewDragDrop(EditorView view, DragEventArgs e)
		{
			try
			{
				// Both conditions are needed because a drop can arrive without a tracked drag or
				// without data. Either case falls through to the None result at the end.
				if (this.isDragging && (e.Data != null))
				{
					PasteDragDropEventArgs args = this.CreatePasteDragDropEventArgs(view, PasteDragDropAction.DragDrop, e);
					DragDropEffects effect = GetAllowedDragDropEffect(e);

					if (effect != DragDropEffects.None)
					{
						DataStoreWrapper data = this.GetDataStore(view, e);
						data.Text = args.Text;
						view.SyntaxEditor.GetCaretController().SuspendBlinking(false);

						EditorViewTextChangeOptions options = new EditorViewTextChangeOptions(view)
						{
							CheckReadOnly = true,
							IsBlock = data.TextKind == DataStoreTextKind.Block,
							SelectInsertedText = view.SyntaxEditor.IsDragDropTextReselectEnabled,
						};

						if (string.IsNullOrEmpty(data.Text) == false)
						{
							// The offset is tied to the snapshot taken before any deletion, so it
							// can be moved to the new snapshot later.
							TextSnapshotOffset pasteOffset = new TextSnapshotOffset(view.CurrentSnapshot, view.CurrentSnapshot.PositionToOffset(data.InsertionPosition));

							// For a move within one document, the selection is deleted first and
							// the paste offset is shifted to the new snapshot. For example, with
							// selection 10–20 and a drop at 30, the text lands at 20. A drop at 5
							// stays at 5.
							if (data.IsDragSourceInDocument && (effect == DragDropEffects.Move))
							{
								// Remove the text from the source location
								IDisposable batch = view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret);
								try
								{
									view.DeleteSelectedText(TextChangeTypes.DragAndDrop, options);
									// Lets the insertion merge into the deletion's change.
									options.CanMergeIntoPreviousChange = true;
								}
								finally
								{
									batch.Dispose();
								}

								pasteOffset = pasteOffset.TranslateTo(view.CurrentSnapshot, TextOffsetTrackingMode.NonInclusive);
								// Reporting Copy tells the source's DoDrop that the source text
								// has already been removed.
								effect = DragDropEffects.Copy;
							}

							// Set new caret/selection start
							view.Selection.StartOffset = pasteOffset.Offset;

							// Replace selection with new content
							view.ReplaceSelectedText(TextChangeTypes.DragAndDrop, data.Text, options);

							SetEffect(e, effect);
							return;
						}
					}
				}

				// Reached when no drag was tracked, there was no data, the effect was None, or the
				// text was empty.
				SetEffect(e, DragDropEffects.None);
			}
			finally
			{
				// Runs on every path, including exceptions, so a later drag always starts
				// untracked with the caret released.
				this.isDragging = false;
				SetDataStoreReadOnly(view, true);
			}
		}

		/// <summary>
		/// Auto-scrolls when the pointer is within 20 pixels of a text-area edge. This applies only
		/// when that dimension is larger than 40 pixels. For example, with a height of 300 and
		/// pointer Y of 290 (above 280), the view scrolls down unless the last visible line already
		/// reaches the end of the snapshot.
		/// </summary>
		private void UpdateScrollPosition(EditorView view, DragEventArgs e)
		{
			Point origin = GetMousePosition(view, e);
			SizeF availableMouseSpace = new SizeF(20F, 20F);

			Rectangle textArea = view.TextAreaViewportBounds;

			if (textArea.Height > (availableMouseSpace.Height * 2))
			{
				var visibleViewLines = view.VisibleViewLines;
				if ((visibleViewLines != null) && (visibleViewLines.Count > 0))
				{
					// Scroll up
					if ((origin.Y <= availableMouseSpace.Height) && (visibleViewLines[0].StartOffset > 0))
						((ViewScroller)view.Scroller).ScrollUp(false);

					// Scroll down
					else if ((origin.Y > textArea.Height - availableMouseSpace.Height)
							&& (visibleViewLines[visibleViewLines.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length))
						((ViewScroller)view.Scroller).ScrollDown(false);
				}
			}

			// Horizontal tests subtract the current horizontal scroll amount from the pointer X
			// before comparing it with the edge bands.
			if (textArea.Width > (availableMouseSpace.Width * 2))
			{
				// Scroll left
				if ((origin.X - view.ScrollState.HorizontalAmount <= availableMouseSpace.Width) && (view.ScrollState.HorizontalAmount > 0))
				{
					((ViewScroller)view.Scroller).ScrollLeft();
				}

				// Scroll right
				else if ((origin.X - view.ScrollState.HorizontalAmount > textArea.Width - availableMouseSpace.Width)
						&& (view.ScrollState.HorizontalAmount < ((ViewScroller)view.Scroller).HorizontalMaximum))
				{
					// Scrolls right only when the pointer maps to an actual text position using
					// the Absolute algorithm.
					TextPosition pos = view.LocationToPosition(origin, LocationToPositionAlgorithm.Absolute);
					if (!pos.IsEmpty)
						((ViewScroller)view.Scroller).ScrollRight();
				}
			}
		}

		private HitTestResult GetElementFromPoint(Point point, bool getPreviousElement)
		{
			return new HitTestResult(control, point, getPreviousElement);
		}

		private PasteDragDropEventArgs CreatePasteDragDropEventArgs(EditorView view, PasteDragDropAction action, DragEventArgs e)
		{
			PasteDragDropEventArgs eventArgs = this.GetPasteDragDropEventArgs(view, action, e);
			view.SyntaxEditor.SendPasteDragDrop(eventArgs);
			return eventArgs;
		}

		/// <summary>
		/// None stays None. The drop is treated as a copy when the lowest bit of the current
		/// modifier keys is set or the effect is already Copy. Otherwise Move is returned if the
		/// source allows it. Falls back to Copy if allowed, and to None otherwise.
		/// </summary>
		private static DragDropEffects GetAllowedDragDropEffect(DragEventArgs eventArgs)
		{
			DragDropEffects result = GetAllowedEffect(eventArgs);
			DragDropEffects effect = GetEffect(eventArgs);

			if (effect == DragDropEffects.None)
				return DragDropEffects.None;

			bool isCopy = (((int)PlatformHelper.CurrentModifierKeys & 1) == 1) || (effect == DragDropEffects.Copy);

			if (!isCopy && result.HasFlag(DragDropEffects.Move))
				return DragDropEffects.Move;

			else if (result.HasFlag(DragDropEffects.Copy))
				return DragDropEffects.Copy;

			return DragDropEffects.None;
		}

		private Point GetPoint(DragEventArgs e)
		{
			return control.PointToClient(new Point(e.X, e.Y));
		}

		private EditorView GetViewFromPoint(DragEventArgs e)
		{
			// Unlike the hit test in GetDataStore, this one passes true for getPreviousElement.
			HitTestResult element = this.GetElementFromPoint(this.GetPoint(e), true);
			return element.View as EditorView;
		}

		private static void MoveCaretTo(IEditorView view, TextPosition position)
		{
			// Pins the caret controller's fixed position to the drop point while a valid drag
			// hovers over the view.
			view.SyntaxEditor.GetCaretController().SetFixedPosition(view, position);
		}

		private void View_DragEnter(object sender, DragEventArgs e)
		{
			EditorView view = this.GetViewFromPoint(e);
			if (view != null)
				this.OnViewDragEnter(view, e);

			this.previousView = view;
		}

		private void View_DragLeave(object sender, EventArgs e)
		{
			EditorView view = this.previousView;
			if (view != null)
				this.OnViewDragLeave(view, null);

			this.previousView = null;
		}

		private void View_DragOver(object sender, DragEventArgs e)
		{
			EditorView view = this.GetViewFromPoint(e);
			if (view != null)
				this.OnViewDragOver(view, e);
			else
			{
				// Over a non-view area, the fixed caret is released and the drop is refused.
				SetDragAndDropLock(this.control, true);
				SetEffect(e, DragDropEffects.None);
			}

			this.previousView = view;
		}

		private void View_DragDrop(object sender, DragEventArgs e)
		{
			EditorView view = this.GetViewFromPoint(e);
			if (view != null)
				this.OnViewDragDrop(view, e);

			this.previousView = null;
		}

		/// <summary>
		/// Holds the data store of a drag operation along with information about the drop location.
		/// </summary>
		public class DataStoreWrapper
		{
			/// <summary>
			/// Filled lazily from DataStore on the first read of TextKind, so DataStore must be set
			/// before that.
			/// </summary>
			private DataStoreTextKind? textKind;

			public IDataStore DataStore { get; set; }

			public bool IsReadOnly { get; set; }

			public TextPosition InsertionPosition { get; set; }

			public bool IsTextRangeReadOnly { get; set; }

			public bool IsPointerInContentArea { get; set; }

			public bool IsDragSourceInDocument { get; set; }

			public TextPositionRange SourceRange { get; set; }

			/// <summary>
			/// Text ranges of the cut or copy source. A drop offset inside any of them is refused.
			/// </summary>
			public List<TextRange> Ranges { get; set; }

			public string Text { get; set; }

			public Point MousePosition { get; set; }

			public DataStoreTextKind TextKind
			{
				get
				{
					if (!textKind.HasValue)
						textKind = this.DataStore.TextKind;

					return textKind.Value;
				}
			}
		}
	}
}
