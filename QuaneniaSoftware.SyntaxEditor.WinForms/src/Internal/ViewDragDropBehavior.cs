#define CODE_ANALYSIS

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
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using QuaneniaSoftware.UI.WinForms.Input;

	internal partial class ViewDragDropBehavior {

		private readonly SyntaxEditor editor;
		private bool isTextDragHitTestVisible = false;
		private EditorView viewAtLastDragEnter = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewDragDropBehavior"/> class.
		/// </summary>
		/// <param name="editor">The associated <see cref="SyntaxEditor">SyntaxEditor</see>.</param>
		public ViewDragDropBehavior(SyntaxEditor editor) {
			this.editor = editor ?? throw new ArgumentNullException(nameof(editor));
			this.AttachEditorEventHandlers();
			
			// Windows Forms raises no drag events on a control whose AllowDrop is false.
			if (this.editor.AllowDrop == false)
				this.editor.AllowDrop = true;
		}

		/// <summary>
		/// Attaches event handlers to the associated <see cref="SyntaxEditor">SyntaxEditor</see>.
		/// </summary>
		private void AttachEditorEventHandlers() {
			this.editor.DragEnter += this.editor_DragEnter;
			this.editor.DragLeave += this.editor_DragLeave;
			this.editor.DragOver += this.editor_DragOver;
			this.editor.DragDrop += this.editor_DragDrop;
		}

		/// <summary>
		/// Creates a <see cref="PasteDragDropEventArgs"/> for the specified data.
		/// </summary>
		/// <param name="view">The source <see cref="EditorView"/>.</param>
		/// <param name="action">The <see cref="PasteDragDropAction"/>.</param>
		/// <param name="dragEventArgs">The <see cref="DragEventArgs"/>.</param>
		/// <returns>A <see cref="PasteDragDropEventArgs"/>.</returns>
		private PasteDragDropEventArgs CreateDropEventInfo(EditorView view, PasteDragDropAction action, DragEventArgs dragEventArgs) {
			var packet = this.CreateDragOperationPacket(view, dragEventArgs);

			// Update the allowed effect
			var allowedEffect = GetAllowedEffect(dragEventArgs);
			// Move is preferred over Copy. The checks below can only lower the effect to None.
			if (allowedEffect.HasFlag(DragDropEffects.Move))
				SetEffect(dragEventArgs, DragDropEffects.Move);
			else if (allowedEffect.HasFlag(DragDropEffects.Copy))
				SetEffect(dragEventArgs, DragDropEffects.Copy);
			else
				SetEffect(dragEventArgs, DragDropEffects.None);

			if (GetEffect(dragEventArgs) != DragDropEffects.None) {
				if (string.IsNullOrEmpty(packet.Text)) {
					// No text available
					SetEffect(dragEventArgs, DragDropEffects.None);
				} else if (packet.IsDocumentReadOnly) {
					// Read-only document
					SetEffect(dragEventArgs, DragDropEffects.None);
				} else if (action != PasteDragDropAction.DragEnter) {
					if (!packet.IsOverTextArea) {
						// Not over the text area
						SetEffect(dragEventArgs, DragDropEffects.None);
					} else if (packet.DropPosition.IsEmpty) {
						// Empty drop position
						SetEffect(dragEventArgs, DragDropEffects.None);
					} else if (packet.IsDropReadOnly) {
						// Read-only location
						SetEffect(dragEventArgs, DragDropEffects.None);
					} else {
						// Check whether the drop is within the dragged text ranges
						var formatRangeCheck = false;

						// Only check if the drag operation is from this editor
						if (packet.IsSameEditor && packet.SourceTextRanges != null) {
							var caretPosition = view.CurrentSnapshot.PositionToOffset(packet.DropPosition);
							// Dropping inside any of the dragged ranges is refused. Source ranges
							// are offsets into this document, so the check only runs when the
							// payload carries this document's id.
							formatRangeCheck = packet.SourceTextRanges.Any(r => r.Contains(caretPosition));
						}

						// Don't support drop within the dragged text ranges
						if (formatRangeCheck)
							SetEffect(dragEventArgs, DragDropEffects.None);
					}
				}
			}

			// Create the event info
			return new PasteDragDropEventArgs(action, dragEventArgs, packet.Text);
		}

		/// <summary>
		/// Returns a <see cref="DragOperatorPacket"/> for the specified data.
		/// </summary>
		/// <param name="view">The associated <see cref="EditorView"/>.</param>
		/// <param name="e">The DragEventArgs.</param>
		/// <returns>A <see cref="DragOperatorPacket"/>.</returns>
		private DragOperatorPacket CreateDragOperationPacket(EditorView view, DragEventArgs e) {
			var dataStore = new PayloadDataStore(e.Data);
			var text = dataStore.GetText();

			var packet = new DragOperatorPacket();
			packet.DataStore = dataStore;
			packet.DropLocation = GetDropLocation(view, e);
			packet.DropPosition = GetDropPosition(view, e);
			packet.Text = text;
			// The view must be non-null here because IsExternalDrag reads view.SyntaxEditor.
			packet.IsSameEditor = !IsExternalDrag(view, dataStore);

			var textRangeData = dataStore.GetTextRangeData();
			if (textRangeData != null) {
				packet.SourcePositionRange = textRangeData.Item1;
				packet.SourceTextRanges = textRangeData.Item2;
			}

			// With no view, the packet keeps its defaults: not over the text area and not
			// read-only.
			if (view == null)
				return packet;

			// Determine whether the drop location is over the text area
			var hitTestResult = this.HitTest(this.GetClientDropPoint(e), false);
			packet.IsOverTextArea = (hitTestResult.Type == HitTestResultType.ViewTextArea)
				|| (hitTestResult.Type == HitTestResultType.ViewTextAreaOverCharacter)
				|| (hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraLineSpacer)
				|| (hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer)
				|| (hitTestResult.Type == HitTestResultType.ViewTextAreaOverLine);

			// Establish drop read-only state
			packet.IsDocumentReadOnly = view.SyntaxEditor.Document.IsReadOnly;
			// A read-only document makes every drop location read-only. Otherwise only the single
			// offset at the drop position is checked.
			if (packet.IsDocumentReadOnly)
				packet.IsDropReadOnly = true;
			else if (!packet.DropPosition.IsEmpty)
				packet.IsDropReadOnly = view.SyntaxEditor.Document.IsTextRangeReadOnly(new TextRange(view.PositionToOffset(packet.DropPosition)));

			return packet;
		}

		/// <summary>
		/// Gets the drop position for the specified view and event.
		/// </summary>
		/// <param name="view">The <see cref="EditorView"/>.</param>
		/// <param name="e">The <see cref="DragEventArgs"/>.</param>
		/// <returns>The drop position.</returns>
		private static TextPosition GetDropPosition(EditorView view, DragEventArgs e) {
			var point = GetDropLocation(view, e);
			return view.LocationToPosition(point, LocationToPositionAlgorithm.BestFit);
		}

		/// <summary>
		/// Resets the drop indicator of an editor.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView">IEditorView</see>.</param>
		/// <param name="restoreCaret">The value passed to the drop indicator.</param>
		private static void ResetDropIndicator(IEditorView view, bool restoreCaret) {
			ResetEditorDropIndicator(view.SyntaxEditor, restoreCaret);
		}

		/// <summary>
		/// Resets the drop indicator of an editor.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor">SyntaxEditor</see>.</param>
		/// <param name="restoreCaret">The value passed to the drop indicator.</param>
		private static void ResetEditorDropIndicator(SyntaxEditor editor, bool restoreCaret) {
			editor.GetDropIndicatorManager().Reset(restoreCaret);
		}

		/// <summary>
		/// Gets a value indicating if this is an external drag/drop operation.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/>.</param>
		/// <param name="data">The <see cref="IDataStore"/>.</param>
		private static bool IsExternalDrag(IEditorView view, IDataStore data) {
			string thisEditorId = view.SyntaxEditor.Document.UniqueId.ToString();
			// A payload with no editor id, or a different one, counts as external. The id comes
			// from the document's UniqueId, so two editors sharing a document are treated as the
			// same source.
			return ((data.GetData(DelimitedString.SyntaxEditorIdFormat) as string) != thisEditorId);
		}

		private void viewDragEnter(EditorView a, DragEventArgs e) {
			var effect = GetDropEffect(this.OnPasteDragDrop(a, PasteDragDropAction.DragEnter, e).DragEventArgs);
			// This flag gates DragOver and DragDrop. A rejected DragEnter keeps the whole pass
			// refused until the next enter.
			this.isTextDragHitTestVisible = effect != DragDropEffects.None;
			if (!this.isTextDragHitTestVisible)
				SetEffect(e, DragDropEffects.None);
		}

		private void viewDragLeave(EditorView a, DragEventArgs e) {
			ResetDropIndicator(a, true);
			this.isTextDragHitTestVisible = false;
		}

		private void viewDragOver(EditorView a, DragEventArgs e) {
			DragDropEffects resultDragDropEffect = DragDropEffects.None;

			if (this.isTextDragHitTestVisible) {
				var packet = this.CreateDragOperationPacket(a, e);
				if (packet.IsOverTextArea) {
					this.scrollDuringDragDrop(a, e);
					// Keeps the drop position visible after any edge scroll.
					a.GetScroller().ScrollToPosition(packet.DropPosition, false);
				}

				a.SyntaxEditor.GetInputManager().Update(a, false);

				if (e.Data != null) {
					this.OnPasteDragDrop(a, PasteDragDropAction.DragOver, e);
					resultDragDropEffect = GetDropEffect(e);
				}

				// The indicator follows the effect recomputed after listeners ran.
				if (resultDragDropEffect != DragDropEffects.None)
					ShowDropIndicator(a, packet.DropPosition);
				else
					ResetDropIndicator(a, false);
			}

			SetEffect(e, resultDragDropEffect);
		}

		/// <summary>
		/// Performs the drop process after the drop position has been determined.
		/// </summary>
		private void viewDragDrop(EditorView a, DragEventArgs e) {
			try {
				if (this.isTextDragHitTestVisible && (e.Data is not null)) {
					// Get event arguments that include selected text, if a listener changed it
					var dropEvent = this.OnPasteDragDrop(a, PasteDragDropAction.DragDrop, e);

					// Make sure the operation is still valid
					var dropEffect = GetDropEffect(e);
					// The effect is re-read after listeners ran, because a listener may have set
					// it to None.
					if (dropEffect != DragDropEffects.None) {
						var packet = this.CreateDragOperationPacket(a, e);
						// A listener may have replaced the text during the DragDrop notification,
						// so that text is inserted instead of the payload's.
						packet.Text = dropEvent.Text;

						a.SyntaxEditor.GetInputManager().Update(a, false);
						
						// Setup the text change options
						var textChangeOptions = new EditorViewTextChangeOptions(a) {
							CheckReadOnly = true,
							IsBlock = packet.TextKind == DataStoreTextKind.Block,
							SelectInsertedText = a.SyntaxEditor.IsDragDropTextReselectEnabled

						};

						// Do nothing if there is no text
						if (!string.IsNullOrEmpty(packet.Text)) {
							// Get the drop offset, which will be translated after all changes are made
							var caretPosition = new TextSnapshotOffset(a.CurrentSnapshot, a.CurrentSnapshot.PositionToOffset(packet.DropPosition));

							// If a move within the same editor, first delete the selection
							if (packet.IsSameEditor && (dropEffect == DragDropEffects.Move)) {
								// A move inside the same editor deletes the source text first. The
								// drop offset is then translated past that deletion, and the
								// effect becomes Copy so that PostMove on the drag side, which
								// deletes on Move, does not delete a second time.
								using (a.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret)) {
									a.DeleteSelectedText(TextChangeTypes.DragAndDrop, textChangeOptions);
									// This lets the insertion merge with the deletion into one
									// change, so a single undo step can reverse the whole move.
									textChangeOptions.CanMergeIntoPreviousChange = true;
								}

								// Translate the caret position to the new snapshot
								caretPosition = caretPosition.TranslateTo(a.CurrentSnapshot, TextOffsetTrackingMode.Positive);
								// After this, the returned effect is Copy even though the user
								// performed a move; the source text is already gone.
								dropEffect = DragDropEffects.Copy;
							}

							// Move the selection
							a.Selection.StartOffset = caretPosition.Offset;

							// Do the text change
							a.ReplaceSelectedText(TextChangeTypes.DragAndDrop, packet.Text, textChangeOptions);

							// Update the event args
							SetEffect(e, dropEffect);
							return;
						}
					}
				}

				SetEffect(e, DragDropEffects.None);
			} finally {
				// The finally block clears the flag and the indicator even when the text change
				// throws, so a failed drop does not leave a stale indicator behind.
				this.isTextDragHitTestVisible = false;

				ResetDropIndicator(a, true);
 			}
		}

		/// <summary>
		/// Performs the post-drag operation.
		/// </summary>
		private void PostMove(EditorView view, DragDropEffects effect) {
			// No drop returns focus to the source view. A Move reported by the target removes the
			// dragged text here.
			if (effect == DragDropEffects.None)
				view.Activate();
			else if (effect == DragDropEffects.Move)
				view.DeleteSelectedText(TextChangeTypes.DragAndDrop);
		}

		/// <summary>
		/// Scrolls the view during a drag/drop operation when necessary.
		/// </summary>
		/// <param name="view">The <see cref="EditorView"/>.</param>
		/// <param name="e">A <see cref="DragEventArgs"/>.</param>
		private void scrollDuringDragDrop(EditorView view, DragEventArgs e) {
			var point = GetDropLocation(view, e);

			var textArea = view.GetTextArea();
			if (textArea == null)
				return;

			// Auto-scroll uses 20-pixel bands at the edges, and only when the area exceeds 40
			// pixels so the two bands cannot overlap. For a height of 100, Y <= 20 scrolls up and
			// Y > 80 scrolls down.
			if (textArea.ActualHeight > 40) {
				var lineCollection = view.VisibleViewLines;
				if (lineCollection != null && lineCollection.Count > 0) {
					if (point.Y <= 20) {
						// Scrolling up stops once the first visible line starts at offset 0.
						// Scrolling down stops once the last visible line reaches the snapshot
						// end.
						if (lineCollection[0].StartOffset > 0)
							view.GetScroller().ScrollUp(false);
					} else if (point.Y > textArea.ActualHeight - 20) {
						if (lineCollection[lineCollection.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length)
							view.GetScroller().ScrollDown(false);
					}
				}
			}

			if (textArea.ActualWidth > 40) {
				// X is taken relative to the current horizontal scroll before it is compared with
				// the band edges.
				if ((point.X - view.ScrollState.HorizontalAmount) <= 20) {
					if (view.ScrollState.HorizontalAmount > 0)
						view.GetScroller().ScrollLeft();
				} else if ((point.X - view.ScrollState.HorizontalAmount) > (textArea.ActualWidth - 20)) {
					if (view.ScrollState.HorizontalAmount < view.GetScroller().GetMaxHorizontalAmount()) {
						// Scrolling right happens only while the point still maps to a real text
						// position, so the view does not scroll into empty space past line ends.
						if (!view.LocationToPosition(point, LocationToPositionAlgorithm.Absolute).IsEmpty)
							view.GetScroller().ScrollRight();
					}
				}
			}
		}

		private ViewHitTestResult HitTest(Point location, bool clientRelative) {
			return new ViewHitTestResult(this.editor, location, clientRelative);
		}

		private PasteDragDropEventArgs OnPasteDragDrop(EditorView view, PasteDragDropAction dragAction, DragEventArgs e) 
		{
			var args = this.CreateDropEventInfo(view, dragAction, e);
			view.SyntaxEditor.CallPasteDragDrop(args);
			return args;

		}

		private static DragDropEffects GetDropEffect(DragEventArgs eventArgs)
		{
			var allowedEffects = GetAllowedEffect(eventArgs);
			var effect = GetEffect(eventArgs);
			if (effect == DragDropEffects.None)
				return DragDropEffects.None;

			// A copy is chosen when the low bit of the modifier keys is set or the effect is
			// already Copy. Otherwise Move wins when the source allows it, and Copy is the
			// fallback.
			bool isCopy = (((int)KeyboardHelper.GetModifierKeys() & 1) == 1) || (effect == DragDropEffects.Copy);
			if (!isCopy && allowedEffects.HasFlag(DragDropEffects.Move))
				return DragDropEffects.Move;

			if (allowedEffects.HasFlag(DragDropEffects.Copy))
				return DragDropEffects.Copy;

			return DragDropEffects.None;
		}

		/// <summary>
		/// Returns the client drop point.
		/// </summary>
		/// <param name="e">A DragEventArgs.</param>
		/// <returns>A Point.</returns>
		private Point GetClientDropPoint(DragEventArgs e) {
			return this.editor.PointToClient(new Point(e.X, e.Y));
		}

		/// <summary>
		/// Returns the view at the drag operation.
		/// </summary>
		/// <param name="e">A DragEventArgs.</param>
		/// <returns>An EditorView</returns>
		private EditorView GetEditorView(DragEventArgs e) {
			return this.HitTest(this.GetClientDropPoint(e), true).View as EditorView;
		}

		/// <summary>
		/// Shows the drop indicator at the specified position.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/>.</param>
		/// <param name="position">The drop <see cref="TextPosition"/>.</param>
		private static void ShowDropIndicator(IEditorView view, TextPosition position) {
			view.SyntaxEditor.GetDropIndicatorManager().Show(view, position);
		}

		/// <summary>
		/// Performs the drag operation.
		/// </summary>
		/// <param name="view">The source <see cref="EditorView"/>.</param>
		/// <param name="e">The <see cref="InputPointerEventArgs"/> that contains the method arguments.</param>
		public void OnDragging(EditorView view, InputPointerEventArgs e) {
			// Only a single, non-empty selection range can be dragged.
			if (view.Selection.Ranges.Count != 1 || view.Selection.IsZeroLength)
				return;

			if (!DragDropHelper.IsDragDropAvailable())
				return;

			// Open IntelliPrompt sessions are closed before the modal drag loop starts.
			view.SyntaxEditor.IntelliPrompt.CloseAllSessions();

			// Configure the clipboard payload
			PayloadDataStore data = new PayloadDataStore();
			data.SetText(view.SelectedText, view.Selection.Mode == SelectionModes.Block ? DataStoreTextKind.Block : DataStoreTextKind.Regular);
			data.SetTextRangeData(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
			data.SetSourceView(view);

			var cutCopyPreDragDropEventArgs = new CutCopyDragEventArgs(CutCopyDragAction.Drag, data);
			// Listeners are notified before the drag starts and receive the same payload that is
			// dragged.
			view.SyntaxEditor.CallCutCopyDragDrop(cutCopyPreDragDropEventArgs);

			this.StartDragDrop(view, e, data);
		}

		/// <summary>
		/// Starts the drag operation and performs the post-drag operation.
		/// </summary>
		/// <param name="view">The source <see cref="EditorView"/>.</param>
		/// <param name="e">The <see cref="InputPointerEventArgs"/> that contains the method arguments.</param>
		/// <param name="data">The <see cref="IDataStore"/> to drag.</param>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void StartDragDrop(EditorView view, InputPointerEventArgs e, IDataStore data) {
			var result = DragDropEffects.None;
			try {
				// Copy is always offered. Move is offered only when the selected text may be
				// removed.
				var dragOptions = DragDropEffects.Copy | (view.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move);
				// If DoDragDrop throws SecurityException, the result stays None, so PostMove
				// reactivates the view instead of deleting.
				result = view.SyntaxEditor.DoDragDrop(data.ToDataObject(), dragOptions);
			} catch (SecurityException) {
			}

			// Perform post-move operations
			this.PostMove(view, result);
		}

		private static DragDropEffects GetEffect(DragEventArgs eventArgs) {
			return eventArgs.Effect;
		}

		private static DragDropEffects GetAllowedEffect(DragEventArgs eventArgs) {
			return eventArgs.AllowedEffect;
		}

		private static void SetEffect(DragEventArgs eventArgs, DragDropEffects effect) {
			eventArgs.Effect = effect;
		}

		/// <summary>
		/// The editor DragEnter event handler.
		/// </summary>
		private void editor_DragEnter(object sender, DragEventArgs e) {
			EditorView view = this.GetEditorView(e);
			if (view != null)
				this.viewDragEnter(view, e);

			// DragLeave carries no coordinates, so the view under the pointer is remembered here
			// and in DragOver.
			this.viewAtLastDragEnter = view;
		}

		/// <summary>
		/// The editor DragLeave event handler.
		/// </summary>
		private void editor_DragLeave(object sender, EventArgs e) {
			var view = viewAtLastDragEnter;
			if (view is not null)
				this.viewDragLeave(view, null);

			viewAtLastDragEnter = null;
		}

		/// <summary>
		/// The editor DragOver event handler.
		/// </summary>
		private void editor_DragOver(object sender, DragEventArgs e) {
			EditorView view = this.GetEditorView(e);
			if (view is not null)
				this.viewDragOver(view, e);
			else {
				// Outside any view, the editor-wide indicator is cleared and the drop is refused.
				ResetEditorDropIndicator(this.editor, true);
				SetEffect(e, DragDropEffects.None);
			}

			// This is refreshed on every DragOver so that DragLeave resets the indicator of the
			// view last hovered.
			viewAtLastDragEnter = view;
		}

		/// <summary>
		/// The editor DragDrop event handler.
		/// </summary>
		private void editor_DragDrop(object sender, DragEventArgs e) {
			EditorView view = this.GetEditorView(e);
			if (view is not null)
				this.viewDragDrop(view, e);

			viewAtLastDragEnter = null;
		}

		/// <summary>
		/// Holds information about a drag/drop operation.
		/// </summary>
		public class DragOperatorPacket {

			private DataStoreTextKind? textKind;

			/// <summary>
			/// Gets or sets the dragged data.
			/// </summary>
			public IDataStore DataStore { get; set; }

			/// <summary>
			/// Gets or sets whether the target document is read-only.
			/// </summary>
			public bool IsDocumentReadOnly { get; set; }

			/// <summary>
			/// Gets or sets the drop position.
			/// </summary>
			public TextPosition DropPosition { get; set; }

			/// <summary>
			/// Gets or sets whether the drop position is read-only.
			/// </summary>
			public bool IsDropReadOnly { get; set; }

			/// <summary>
			/// Gets or sets whether the drop location is over the text area.
			/// </summary>
			public bool IsOverTextArea { get; set; }

			/// <summary>
			/// Gets or sets whether the data originates from the same editor.
			/// </summary>
			public bool IsSameEditor { get; set; }

			/// <summary>
			/// Gets or sets the position range of the dragged text.
			/// </summary>
			public TextPositionRange SourcePositionRange { get; set; }

			/// <summary>
			/// Gets or sets the text ranges of the dragged text.
			/// </summary>
			public List<TextRange> SourceTextRanges { get; set; }

			/// <summary>
			/// Gets or sets the text.
			/// </summary>
			public string Text { get; set; }

			/// <summary>
			/// Gets or sets the drop location.
			/// </summary>
			public Point DropLocation { get; set; }

			/// <summary>
			/// Gets the kind of the dragged text.
			/// </summary>
			public DataStoreTextKind TextKind {
				get {
					// The kind is read from the data store once and cached for later reads.
					if (!textKind.HasValue)
						textKind = this.DataStore.TextKind;
					return textKind.Value;
				}
			}

		}
	}
}
