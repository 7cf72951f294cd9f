#define CODE_ANALYSIS
namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
	using QuaneniaSoftware.UI.WinForms.Input;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Parsing;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Linq;
	using System.Security;
	using System.Windows.Forms;

	/// <summary>
	/// Provides support for drag-and-drop text operations within the <see cref="SyntaxEditor"/> control.
	/// </summary>
	internal partial class DragAndDropManager {

		private bool canDrop;
		private readonly SyntaxEditor editor;
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView lastDragDestinationView;

		/// <summary>
		/// Initializes a new instance of the <see cref="DragAndDropManager"/> class.
		/// </summary>
		/// <param name="editor">The current <see cref="SyntaxEditor"/> control.</param>
		/// <exception cref="ArgumentNullException"><paramref name="editor"/> is <see langword="null"/>.</exception>
		public DragAndDropManager(SyntaxEditor editor)
		{
			// Validate the editor
			this.editor = editor ?? throw new ArgumentNullException(nameof(editor));

			// Turn on drag-and-drop functionality
			this.editor.AllowDrop = true;

			// Wire-up events
			this.WireEventHandlers();
		}

		/// <summary>
		/// Creates a new <see cref="PasteDragDropEventArgs"/> for the specified view and event data.
		/// </summary>
		/// <param name="view">The drag destination <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.</param>
		/// <param name="action">The <see cref="PasteDragDropAction"/> to perform.</param>
		/// <param name="e">The event arguments related to the drag operation.</param>
		/// <returns>A new <see cref="PasteDragDropEventArgs"/> instance.</returns>
		private PasteDragDropEventArgs CreatePasteDragDropEventArgs(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, PasteDragDropAction action, DragEventArgs e)
		{
			// The effect is chosen in order Move, then Copy, then None, from what the source
			// allows; each later check can only lower it to None.
			DragDropEffects effect;

			// Get the drag-and-drop information
			DragAndDropInfo info = this.GetInfo(view, e);

			// Get the allowed drop operations
			effect = GetAllowedEffect(e);

			// If the allowed drop operations allow moving...
			if (effect.HasFlag(DragDropEffects.Move))
				// Let the move effect be used
				SetEffect(e, DragDropEffects.Move);

			// Otherwise, if the allowed drag operations allow a copy...
			else if (effect.HasFlag(DragDropEffects.Copy))
				// Let the copy effect be used
				SetEffect(e, DragDropEffects.Copy);

			else
				// Otherwise, clear the effect
				SetEffect(e, DragDropEffects.None);

			// If a drop effect is set...
			if (GetEffect(e) != DragDropEffects.None) {
				// Cancel if there is no text
				if (string.IsNullOrEmpty(info.Text))
					SetEffect(e, DragDropEffects.None);

				// Cancel if the destination document is read-only
				else if (info.IsReadOnly)
					SetEffect(e, DragDropEffects.None);

				// Otherwise, check the drop location (except when entering)
				else if (action != PasteDragDropAction.DragEnter) {
					// If not over the text area...
					if (!info.IsTextAreaTarget)
						SetEffect(e, DragDropEffects.None);

					// Otherwise...
					else {
						// Get the drop position
						TextPosition dropPosition = info.DropPosition;
						// If the drop position is not valid...
						if (dropPosition.IsEmpty)
							SetEffect(e, DragDropEffects.None);

						// Otherwise, cancel if dropping inside a read-only text range
						else if (info.IsTextRangeReadOnly)
							SetEffect(e, DragDropEffects.None);

						// Otherwise, cancel if dropping inside one of the dragged ranges of the same view
						else if (info.IsFromSameView) {
							// If there are text ranges...
							if (info.TextRangeCollection != null) {
								// Get the offset
								int offset = view.CurrentSnapshot.PositionToOffset(info.DropPosition);

								// If any of the text ranges overlap the target offset...
								if (info.TextRangeCollection.Any((TextRange item) => (item.Contains(offset))))
									SetEffect(e, DragDropEffects.None);
							}
						}
					}
				}
			}

			// Return the new PasteDragDropEventArgs instance
			return new PasteDragDropEventArgs(action, e, info.Text);
		}

		/// <summary>
		/// Gets drag-and-drop information.
		/// </summary>
		/// <param name="view">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> being dragged over.</param>
		/// <param name="e">The event arguments related to the drag operation.</param>
		/// <returns>The <see cref="DragAndDropInfo"/> for the drag operation.</returns>
		private DragAndDropInfo GetInfo(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, DragEventArgs e)
		{
			DragAndDropInfo result = new DragAndDropInfo();

			// Cache information from the data object
			DataStore dataStore = new DataStore(e.Data);
			string text = dataStore.GetText();

			result.DataStore = dataStore;
			result.Location = TransformDraggedLocationToTextArea(view, e);
			result.DropPosition = GetDropPosition(view, e);
			result.Text = text;

			// Check if the dragged text comes from the same view
			result.IsFromSameView = !IsInDifferentView(view, dataStore);

			// Get the do-not-allow-drops information
			Tuple<TextPositionRange, List<TextRange>> doNotAllowDropsInfo = dataStore.GetDoNotAllowDropsInfo();
			// If there is information...
			if (doNotAllowDropsInfo != null) {
				result.DragTextPositionRange = doNotAllowDropsInfo.Item1;
				result.TextRangeCollection = doNotAllowDropsInfo.Item2;
			}

			// With no view, only the data-store fields are filled and the location checks keep
			// their false defaults.
			if (view != null) {
				// Check whether the drag is over the text area
				TextAreaHitTestResult hitTestResult = this.TextAreaHitTest(this.GetLocation(e), false);
				// Any of these hit-test kinds counts as the text area; margins and other regions
				// leave IsTextAreaTarget false, which refuses the drop outside DragEnter.
				result.IsTextAreaTarget = (hitTestResult.Type == HitTestResultType.ViewTextArea)
					|| (hitTestResult.Type == HitTestResultType.ViewTextAreaOverCharacter)
					|| (hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraLineSpacer)
					|| (hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer)
					|| (hitTestResult.Type == HitTestResultType.ViewTextAreaOverLine);

				// Check if the destination document is read-only
				result.IsReadOnly = ((ITextDocument)view.SyntaxEditor.Document).IsReadOnly;

				// A read-only document makes every range read-only, so the per-range check is
				// skipped.
				if (result.IsReadOnly)
					result.IsTextRangeReadOnly = true;
				else {
					TextPosition dropPosition = result.DropPosition;
					// An empty drop position has no offset to test; IsTextRangeReadOnly then stays
					// false and the empty position itself refuses the drop.
					if (!dropPosition.IsEmpty) {
						// Check if the drop location is in a read-only text range
						result.IsTextRangeReadOnly = ((ITextDocument)view.SyntaxEditor.Document).IsTextRangeReadOnly(new TextRange(view.PositionToOffset(result.DropPosition)));
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the drop position for the specified drag operation.
		/// </summary>
		/// <param name="view">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> being dragged over.</param>
		/// <param name="e">The event arguments related to the drag operation.</param>
		/// <returns>The <see cref="TextPosition"/> where the drop will occur.</returns>
		private static TextPosition GetDropPosition(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, DragEventArgs e)
		{
			Point point = TransformDraggedLocationToTextArea(view, e);
			return view.LocationToPosition(point, LocationToPositionAlgorithm.BestFit);
		}

		/// <summary>
		/// Transforms the drag location to TextArea coordinates.
		/// </summary>
		/// <param name="view">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> being dragged over.</param>
		/// <param name="e">The event arguments related to the drag operation.</param>
		/// <returns>The client location transformed to TextArea coordinates.</returns>
		private static Point TransformDraggedLocationToTextArea(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, DragEventArgs e)
		{
			Point point;

			point = new Point(e.X, e.Y);
			point = view.SyntaxEditor.PointToClient(point);

			// Position drag in view coordinates
			point = view.SyntaxEditor.TransformToDescendant(view).Transform(point);

			// Return position drag in TextArea coordinates
			return view.TransformToTextArea(point);
		}

		/// <summary>
		/// Sets the drag cancel state.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> being dragged over.</param>
		/// <param name="cancel"><see langword="true"/> if the drag operation is being cancelled; otherwise, <see langword="false"/>.</param>
		private static void SetDragCancel(IEditorView view, bool cancel)
		{
			// Forward action to syntax editor
			SetDragCancel(view.SyntaxEditor, cancel);
		}

		/// <summary>
		/// Sets the drag cancel state.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> being operated on.</param>
		/// <param name="cancel"><see langword="true"/> if the drag operation is being cancelled; otherwise, <see langword="false"/>.</param>
		private static void SetDragCancel(SyntaxEditor editor, bool cancel)
		{
			// Forward action to the drag caret service
			editor.DragCaretService.SetDragCancel(cancel);
		}

		/// <summary>
		/// Returns whether the specified <see cref="IEditorView"/> is a different view than that containing the drag sources.
		/// </summary>
		/// <param name="view">The current <see cref="IEditorView"/>.</param>
		/// <param name="e">The <see cref="IDataStore"/> being interrogated.</param>
		/// <returns>
		/// <see langword="true"/> if the view is different than the source view; otherwise, <see langword="false"/>.
		/// </returns>
		private static bool IsInDifferentView(IEditorView view, IDataStore e)
		{
			// The drag source stores the document unique id under DragAndDropUniqueIdFormat; a
			// missing or other id means a different view, so data from other applications is never
			// treated as same-view.
			string sourceViewID = ((IParseTarget)view.SyntaxEditor.Document).UniqueId.ToString();
			return (e.GetData(DragAndDropUniqueIdFormat) as string != sourceViewID);
		}

		/// <summary>
		/// Occurs one time when the mouse cursor is dragged into the control's bounds during a drag-and-drop operation.
		/// </summary>
		/// <param name="view">The drag destination <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.</param>
		/// <param name="e">The event arguments related to the drag operation.</param>
		private void DragEnter(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, DragEventArgs e)
		{
			// The effect is read from the args after handlers ran, so a PasteDragDrop handler can
			// veto the whole drag at entry.
			DragDropEffects effect = GetDropEffect(this.RaisePasteDragDropEvent(view, PasteDragDropAction.DragEnter, e).DragEventArgs);
			this.canDrop = effect != DragDropEffects.None;
			if (!this.canDrop) {
				// Intentionally reject the drag operation
				SetEffect(e, DragDropEffects.None);
			}
		}

		/// <summary>
		/// Occurs one time when the mouse cursor is dragged out of a control's bounds during a drag-and-drop operation.
		/// </summary>
		/// <param name="view">The drag destination <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.</param>
		/// <param name="e">The event arguments related to the drag operation.</param>
		private void DragLeave(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, DragEventArgs e)
		{
			// Clears the drag caret on leaving; canDrop is reset so that re-entering must pass the
			// DragEnter checks again.
			SetDragCancel(view, true);
			this.canDrop = false;
		}

		/// <summary>
		/// Occurs when the mouse, while dragging data, moves over an editor view.
		/// </summary>
		/// <param name="view">The drag destination <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.</param>
		/// <param name="e">The event arguments related to the drag operation.</param>
		private void DragOver(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, DragEventArgs e)
		{
			// Reject the drop by default
			DragDropEffects effect = DragDropEffects.None;

			// canDrop is decided once on DragEnter; if it was refused there, every DragOver
			// reports None without raising the event again.
			if (this.canDrop) {
				// Get info
				DragAndDropInfo info = this.GetInfo(view, e);

				// Auto-scroll and scroll to the drag location (over TextArea's only)
				if (info.IsTextAreaTarget) {
					this.AutoScroll(view, e);
					view.TabScrolling.Scroll(info.DropPosition, false);
				}

				// Synchronizes caret and selection with the view before showing the drag caret, so
				// the drop marker is drawn against the current state.
				view.SyntaxEditor.CaretAndSelectionSynchronizationService.Synchronize(view, false);

				if (e.Data != null) {
					// Raise event
					this.RaisePasteDragDropEvent(view, PasteDragDropAction.DragOver, e);

					// Get drop effect
					effect = GetDropEffect(e);
				}

				// Show the drop location if a drop is possible
				if (effect != DragDropEffects.None)
					SetCaretAndSelection(view, info.DropPosition);
				else
					SetDragCancel(view, false);
			}

			SetEffect(e, effect);
		}

		/// <summary>
		/// Occurs when the mouse is released over a drop target during a drag-and-drop operation.
		/// </summary>
		/// <param name="view">The drag destination <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.</param>
		/// <param name="e">The event arguments related to the drag operation.</param>
		private void DragDrop(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, DragEventArgs e)
		{
			try {
				if (this.canDrop && (e.Data != null)) {
					// Raise event
					PasteDragDropEventArgs args = this.RaisePasteDragDropEvent(view, PasteDragDropAction.DragDrop, e);

					// Get drop effect
					DragDropEffects effect = GetDropEffect(e);
					if (effect != DragDropEffects.None) {
						// Get info
						DragAndDropInfo info = this.GetInfo(view, e);
						// Handlers of the PasteDragDrop event may replace the text, so the text
						// from the raised args wins over the text read from the data object.
						info.Text = args.Text;

						view.SyntaxEditor.CaretAndSelectionSynchronizationService.Synchronize(view, false);

						// Get options
						EditorViewTextChangeOptions textChangeOptions = new EditorViewTextChangeOptions(view) {
							CheckReadOnly = true,
							IsBlock = info.TextKind == DataStoreTextKind.Block,
							SelectInsertedText = (view.SyntaxEditor.IsDragDropTextReselectEnabled)
						};

						// If there is text to paste...
						if (!string.IsNullOrEmpty(info.Text)) {
							// Get offset
							TextSnapshotOffset offset = new TextSnapshotOffset(view.CurrentSnapshot, view.CurrentSnapshot.PositionToOffset(info.DropPosition));
							// If moving text within the same view...
							if ((info.IsFromSameView) && (effect == DragDropEffects.Move)) {
								// Delete current selection
								using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret)) {
									// For a same-view move the source text is deleted here, before
									// inserting, so the drop offset must be translated afterwards;
									// the source side then sees Copy and does not delete again.
									view.DeleteSelectedText(TextChangeTypes.DragAndDrop, textChangeOptions);
									
									// Force undo transactions to merge
									textChangeOptions.CanMergeIntoPreviousChange = true;
								}

								// Update the offset due to the text deletion
								offset = offset.TranslateTo(view.CurrentSnapshot, TextOffsetTrackingMode.Positive);

								// Force copying
								effect = DragDropEffects.Copy;
							}

							// Move the caret to the drop location
							view.Selection.StartOffset = offset.Offset;

							// Insert text
							view.ReplaceSelectedText(TextChangeTypes.DragAndDrop, info.Text, textChangeOptions);

							// Output the drag effect that was used
							SetEffect(e, effect);
							return;
						}
					}
				}

				// Return an effect of none by default
				SetEffect(e, DragDropEffects.None);
			}
			finally {
				// Runs even when an event handler throws, so a failed drop never leaves canDrop
				// set for the next drag.
				this.canDrop = false;

				// Clear the drag state
				SetDragCancel(view, true);
			}
		}

		/// <summary>
		/// Checks if the given editor view should scroll when the dragged
		/// item enters the edges.
		/// </summary>
		/// <param name="view">A <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.</param>
		/// <param name="e">A <see cref="T:System.Windows.Forms.DragEventArgs"/> containing data relating to the drag-and-drop operation that can be retrieved by the view being dragged over.</param>
		private void AutoScroll(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, DragEventArgs e)
		{
			// Get drag location (in TextArea coordinates)
			Point dragPoint = TransformDraggedLocationToTextArea(view, e);

			ScrollingEditorView scrollingView = view.ScrollingEditorView;
			if ((scrollingView == null))
				return;

			// Check for vertical auto-scrolling
			if (scrollingView.ActualHeight > 40) {
				ITextViewLineCollection visibleLines = view.VisibleViewLines;
				if (visibleLines != null) {
					// Lines are indexed below, so an empty collection must be ruled out first.
					if (visibleLines.Count > 0) {
						// Scroll to starting line if in top 20 pixels
						if (dragPoint.Y <= 20) {
							// Scrolls up only when the first visible line does not start at offset
							// 0, that is, when there is text above it.
							if (visibleLines[0].StartOffset > 0)
								view.TabScrolling.ScrollUp(false);
						}

						// Scroll to ending line if in bottom 20 pixels
						else if (dragPoint.Y > (scrollingView.ActualHeight - 20)) {
							// Scrolls down only while the last visible line, terminator included,
							// ends before the end of the snapshot.
							if (visibleLines[visibleLines.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length)
								view.TabScrolling.ScrollDown(false);
						}
					}
				}
			}

			// Check for horizontal auto-scrolling
			if (scrollingView.ActualWidth > 40) {
				// Scroll left if in left 20 pixels
				if (((dragPoint.X - view.ScrollState.HorizontalAmount) <= 20) && (view.ScrollState.HorizontalAmount > 0)) {
					view.TabScrolling.ScrollLeft();
				}

				// Scroll right if in right 20 pixels
				else if (((dragPoint.X - view.ScrollState.HorizontalAmount) > (scrollingView.ActualWidth - 20)) && (view.ScrollState.HorizontalAmount < view.TabScrolling.GetMaxHorizontalScrollLocation())) {
					// Scrolls right only when the point maps to a real text position, so dragging
					// past the end of short lines does not keep scrolling.
					TextPosition dragPosition = view.LocationToPosition(dragPoint, LocationToPositionAlgorithm.Absolute);
					if (!dragPosition.IsEmpty)
						view.TabScrolling.ScrollRight();
				}
			}
		}

		/// <summary>
		/// Creates and raises the paste/drag-drop event for a specified <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.
		/// </summary>
		/// <param name="view">The drag destination <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.</param>
		/// <param name="action">The <see cref="PasteDragDropAction"/> to perform.</param>
		/// <param name="e">The event arguments related to the drag operation.</param>
		/// <returns>The <see cref="PasteDragDropEventArgs"/> that was raised.</returns>
		private PasteDragDropEventArgs RaisePasteDragDropEvent(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, PasteDragDropAction action, DragEventArgs e)
		{
			PasteDragDropEventArgs args = this.CreatePasteDragDropEventArgs(view, action, e);
			view.SyntaxEditor.OnPasteDragDrop(args);
			return args;
		}

		/// <summary>
		/// Returns an <see cref="TextAreaHitTestResult"/> at the specified coordinates.
		/// </summary>
		/// <param name="location">The coordinates to test.</param>
		/// <param name="suppressHitTesting">if <see langword="true"/> then the nested views won't be asked for their tested element.</param>
		/// <returns>The <see cref="TextAreaHitTestResult"/> at the specified coordinates.</returns>
		private TextAreaHitTestResult TextAreaHitTest(Point location, bool suppressHitTesting)
		{
			return new TextAreaHitTestResult(this.editor, location, suppressHitTesting);
		}

		#region Helpers

		/// <summary>
		/// Gets the drop effect to use, based on the current and allowed effects.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> to interrogate.</param>
		/// <returns>The drop effect.</returns>
		private static DragDropEffects GetDropEffect(DragEventArgs e)
		{
			// Move is preferred unless Ctrl is held or the current effect is already Copy; Copy is
			// the fallback, and None stays None.
			DragDropEffects allowedEffect = GetAllowedEffect(e);
			DragDropEffects effect = GetEffect(e);

			if (effect != DragDropEffects.None) {
				// Consider move (over copy) defaults
				if (((!(((KeyboardState.GetModifierKeys() & ModifierKeys.Control) == ModifierKeys.Control) || (effect == DragDropEffects.Copy))) && allowedEffect.HasFlag(DragDropEffects.Move)))
					return DragDropEffects.Move;

				// Else consider copy fallback
				if (allowedEffect.HasFlag(DragDropEffects.Copy))
					return DragDropEffects.Copy;
			}

			return DragDropEffects.None;
		}

		/// <summary>
		/// Gets the current effect.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> to interrogate.</param>
		/// <returns>The current effect.</returns>
		private static DragDropEffects GetEffect(DragEventArgs e)
		{
			return e.Effect;
		}

		/// <summary>
		/// Gets the allowed effect.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> to interrogate.</param>
		/// <returns>The allowed effect.</returns>
		private static DragDropEffects GetAllowedEffect(DragEventArgs e)
		{
			return e.AllowedEffect;
		}

		/// <summary>
		/// Sets the current effect.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> to update.</param>
		/// <param name="effect">The effect to set.</param>
		private static void SetEffect(DragEventArgs e, DragDropEffects effect)
		{
			e.Effect = effect;
		}

		/// <summary>Gets the current location on the drag drop surface.</summary>
		/// <returns>A <see cref="T:System.Drawing.Point"/> representing the current location.</returns>
		private Point GetLocation(DragEventArgs e)
		{
			return this.editor.PointToClient(new Point(e.X, e.Y));
		}

		/// <summary>
		/// Returns the <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> at the specified coordinates.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> to interrogate.</param>
		/// <returns>The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> at the specified coordinates.</returns>
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView FindCurrentView(DragEventArgs e)
		{
			return this.TextAreaHitTest(this.GetLocation(e), true).View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView;
		}

		/// <summary>
		/// Shows the drop location at the specified <see cref="TextPosition"/>.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to operate on.</param>
		/// <param name="position">The <see cref="TextPosition"/>.</param>
		private static void SetCaretAndSelection(IEditorView view, TextPosition position)
		{
			view.SyntaxEditor.DragCaretService.Synchronize(view, position);
		}

		#endregion

		#region EditorView Source Methods

		/// <summary>
		/// Starts a drag-and-drop operation on a source view.
		/// </summary>
		/// <param name="view">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> being operated on.</param>
		/// <param name="e">The <see cref="QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs"/> that contains the event data.</param>
		public void BeginDrag(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs e)
		{
			// Multiple selection so do not allow dragging
			if (view.Selection.Ranges.Count != 1)
				return;

			// Return if there is no actual selection
			if (view.Selection.IsZeroLength)
				return;

			// Return if dragging is not supported
			if (!DragDropSupport.IsEnabled())
				return;

			// Close IntelliPrompt sessions
			view.SyntaxEditor.IntelliPrompt.CloseAllSessions();
			CutCopyDragEventArgs cutCopyDragArgs;
			DataStore dataStore = new DataStore();

			// Set text to selection's text
			dataStore.SetText(view.SelectedText, (view.Selection.Mode == SelectionModes.Block) ? DataStoreTextKind.Block : DataStoreTextKind.Linear);

			// Get all selected text ranges
			dataStore.AddSelectedTextRanges(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());

			// Set the source ID
			dataStore.SetSourceId(view);

			// Create new args
			cutCopyDragArgs = new CutCopyDragEventArgs(CutCopyDragAction.Drag, dataStore);

			// Raise event
			view.SyntaxEditor.RaiseCutCopyDragEvent(cutCopyDragArgs);

			// Perform drag and drop operation
			DoDragDrop(view, e, dataStore);
		}

		/// <summary>
		/// Completes the drag on the source view.
		/// </summary>
		/// <param name="view">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> being operated on.</param>
		/// <param name="effect">The <see cref="DragDropEffects"/> to use.</param>
		private void PerformDrop(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, DragDropEffects effect)
		{
			// If the text was not moved (move will delete the text)...
			if (effect != DragDropEffects.Move) {
				// Activate the source view
				if (effect == DragDropEffects.None)
					view.Activate();

				return;
			}

			// Delete the selected text
			view.DeleteSelectedText(TextChangeTypes.DragAndDrop);
		}

		/// <summary>
		/// Performs a drag-and-drop operation.
		/// </summary>
		/// <param name="view">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> being operated on.</param>
		/// <param name="e">The <see cref="QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs"/> that contains the event data.</param>
		/// <param name="dataStore">The <see cref="IDataStore"/> to use.</param>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void DoDragDrop(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs e, IDataStore dataStore)
		{
			DragDropEffects dragDropEffect = DragDropEffects.None;
			try {
				// Perform the drag-and-drop operation
				DragDropEffects allowedEffects = DragDropEffects.Copy | (view.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move);
				// Blocks until the drop ends and returns the effect the target reported; this
				// decides below whether the source deletes its text.
				dragDropEffect = view.SyntaxEditor.DoDragDrop(dataStore.ToDataObject(), allowedEffects);
			}
			catch (SecurityException) {
				// The drag-and-drop cannot be performed at the current trust level
			}

			// After a SecurityException the effect stays None, so PerformDrop only reactivates the
			// source view.
			this.PerformDrop(view, dragDropEffect);
		}

		#endregion

		#region Editor Event Handlers

		private void WireEventHandlers()
		{
			// Route the editor's drag-and-drop events to the editor views

			this.editor.DragEnter += new DragEventHandler(DragAndDropManager_DragEnter);
			this.editor.DragLeave += new EventHandler(DragAndDropManager_DragLeave);
			this.editor.DragOver += new DragEventHandler(DragAndDropManager_DragOver);
			this.editor.DragDrop += new DragEventHandler(DragAndDropManager_DragDrop);
		}

		/// <summary>
		/// The handlers resolve the view under the pointer each time, because one editor can
		/// contain several views.
		/// </summary>
		private void DragAndDropManager_DragEnter(object sender, DragEventArgs e)
		{
			// Find the editor view at the drag point
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = this.FindCurrentView(e);
			if (view != null) {
				// Process the drag enter
				this.DragEnter(view, e);
			}

			// Cache the last known drag destination
			this.lastDragDestinationView = view;
		}

		private void DragAndDropManager_DragLeave(object sender, EventArgs e)
		{
			// Find editor view that was last entered
			var view = this.lastDragDestinationView;
			if (view != null) {
				// Process the drag leave
				DragLeave(view, null);
			}

			// Clear the last known drag destination
			this.lastDragDestinationView = null;
		}

		private void DragAndDropManager_DragOver(object sender, DragEventArgs e)
		{
			// Find the editor view at the drag point
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = this.FindCurrentView(e);
			if (view != null) {
				// Process the drag over
				this.DragOver(view, e);
			} else {
				// Clear the drag state since no view is under the drag point
				SetDragCancel(this.editor, true);

				// Intentionally reject the drag operation
				SetEffect(e, DragDropEffects.None);
			}

			// Cache the last known drag destination
			this.lastDragDestinationView = view;
		}

		private void DragAndDropManager_DragDrop(object sender, DragEventArgs e)
		{
			// Find the editor view at the drag point
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = this.FindCurrentView(e);
			if (view != null) {
				// Process the drop
				this.DragDrop(view, e);
			}

			// Clear the last known drag destination
			this.lastDragDestinationView = null;
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// Provides information about a drag-and-drop operation.
		/// </summary>
		public class DragAndDropInfo {

			private DataStoreTextKind? textKind;

			/// <summary>
			/// Gets or sets the data store of the drag operation.
			/// </summary>
			public IDataStore DataStore { get; set; }

			/// <summary>
			/// Gets or sets whether the destination document is read-only.
			/// </summary>
			public bool IsReadOnly { get; set; }

			/// <summary>
			/// Gets or sets the drop position.
			/// </summary>
			public TextPosition DropPosition { get; set; }

			/// <summary>
			/// Gets or sets whether the drop position is in a read-only text range.
			/// </summary>
			public bool IsTextRangeReadOnly { get; set; }

			/// <summary>
			/// Gets or sets whether the drag is over the text area.
			/// </summary>
			public bool IsTextAreaTarget { get; set; }

			/// <summary>
			/// Gets or sets whether the dragged text comes from the same view.
			/// </summary>
			public bool IsFromSameView { get; set; }

			/// <summary>
			/// Gets or sets the position range of the dragged text.
			/// </summary>
			public TextPositionRange DragTextPositionRange { get; set; }

			/// <summary>
			/// Gets or sets the text ranges in which drops are not allowed.
			/// </summary>
			public List<TextRange> TextRangeCollection { get; set; }

			/// <summary>
			/// Gets or sets the dragged text.
			/// </summary>
			public string Text { get; set; }

			/// <summary>
			/// Gets or sets the drag location in TextArea coordinates.
			/// </summary>
			public Point Location { get; set; }

			/// <summary>
			/// Gets the kind of the dragged text.
			/// </summary>
			public DataStoreTextKind TextKind {
				get {
					// Read lazily from the data store once and then cached; DataStore must be set
					// before the first read.
					if (!textKind.HasValue)
						textKind = this.DataStore.TextKind;
					return textKind.Value;
				}
			}

		}

		#endregion

	}

}
