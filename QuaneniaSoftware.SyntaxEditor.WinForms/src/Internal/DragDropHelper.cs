#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal
{

	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Security;
	using System.Windows.Forms;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;


	/// <summary>
	/// Provides an implementation to handle drag-and-drop operations.
	/// </summary>
	internal partial class DragDropHelper
	{

		#region PreviewPositionData Class

		/// <summary>
		/// Contains preview position data.
		/// </summary>
		public class PreviewPositionData
		{

			// Fields
			private DataStoreTextKind? textKind;
			private IDataStore dataStore;
			private bool isDocumentReadOnly;
			private TextPosition mousePosition;
			private bool isDragMove;
			private bool isOverTextArea;
			private bool isReadOnly;
			private TextPositionRange previewPositionRange;
			private System.Collections.Generic.List<TextRange> previewPositionRanges;
			private string text;
			private Point point;

			#region DataStore

			/// <summary>
			/// Gets the <see cref="IDataStore"/> being dragged.
			/// </summary>
			public IDataStore DataStore
			{
				get
				{
					return this.dataStore;
				}
				set
				{
					this.dataStore = value;
				}
			}

			#endregion

			#region IsDocumentReadOnly

			/// <summary>
			/// Gets whether the document is read-only.
			/// </summary>
			public bool IsDocumentReadOnly
			{
				get
				{
					return this.isDocumentReadOnly;
				}
				set
				{
					this.isDocumentReadOnly = value;
				}
			}

			#endregion

			#region IsDragMove

			/// <summary>
			/// Gets whether a drag operation is occurring that originated from within the editor.
			/// </summary>
			public bool IsDragMove
			{
				get
				{
					return isDragMove;
				}
				set
				{
					isDragMove = value;
				}
			}

			#endregion

			#region IsOverTextArea

			/// <summary>
			/// Gets whether the mouse is over a text area.
			/// </summary>
			public bool IsOverTextArea
			{
				get
				{
					return this.isOverTextArea;
				}
				set
				{
					this.isOverTextArea = value;
				}
			}

			#endregion

			#region IsPositionReadOnly

			/// <summary>
			/// Gets whether the preview position is read-only.
			/// </summary>
			public bool IsPositionReadOnly
			{
				get
				{
					return this.isReadOnly;
				}
				set
				{
					this.isReadOnly = value;
				}
			}

			#endregion

			#region MousePosition

			/// <summary>
			/// Gets the mouse position.
			/// </summary>
			public TextPosition MousePosition
			{
				get
				{
					return this.mousePosition;
				}
				set
				{
					this.mousePosition = value;
				}
			}

			#endregion

			#region MousePoint

			/// <summary>
			/// Gets the mouse point.
			/// </summary>
			public Point MousePoint
			{
				get
				{
					return this.point;
				}
				set
				{
					this.point = value;
				}
			}

			#endregion

			#region PreviewPositionRange

			/// <summary>
			/// Gets the <see cref="TextPositionRange"/> drag-and-drop is occurring in.
			/// </summary>
			public TextPositionRange PreviewPositionRange
			{
				get
				{
					return previewPositionRange;
				}
				set
				{
					this.previewPositionRange = value;
				}
			}

			#endregion

			#region PreviewPositionRanges

			/// <summary>
			/// Gets the collection of <see cref="TextRange"/> instances drag-and-drop is occurring in for block selections.
			/// </summary>
			public System.Collections.Generic.List<TextRange> PreviewPositionRanges
			{
				get
				{
					return this.previewPositionRanges;
				}
				set
				{
					this.previewPositionRanges = value;
				}
			}

			#endregion

			#region Text

			/// <summary>
			/// Gets the text in the drag data.
			/// </summary>
			public string Text
			{
				get
				{
					return this.text;
				}
				set
				{
					this.text = value;
				}
			}

			#endregion

			#region TextKind

			/// <summary>
			/// Gets the <see cref="DataStoreTextKind"/> of the drag is involved in.
			/// </summary>
			public DataStoreTextKind TextKind
			{
				get
				{
					// The kind is read once from the data store and cached. DataStore must be set
					// before the first read, or the read fails.
					if (!this.textKind.HasValue)
						this.textKind = dataStore.TextKind;

					return this.textKind.GetValueOrDefault();
				}
			}

			#endregion

		}

		#endregion

		// Fields
		private bool isDropClicked;
		private readonly SyntaxEditor editor;

		/// <summary>
		/// Initializes a new instance of the <see cref="DragDropHelper"/> class.
		/// </summary>
		/// <param name="editor">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor"/> on which drag-and-drop is occurring.</param>
		/// <exception cref="ArgumentNullException"><paramref name="editor"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
		public DragDropHelper(SyntaxEditor editor)
		{
			// Validate
			if (editor == null)
				throw new ArgumentNullException("editor");

			// Cache
			this.editor = editor;

			// Add support for drag-and-drop
			editor.AllowDrop = true;
			// Handlers are attached only after AllowDrop is set and the editor is cached, since
			// they use this.editor.
			this.InitializeDragDropHandlers();
		}

		#region CreatePreviewPositionData

		/// <summary>
		/// Returns the <see cref="PreviewPositionData"/> for a specific data store, point, and <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.
		/// </summary>
		/// <param name="editorView">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> the drag-and-drop is occurring within.</param>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		private PreviewPositionData CreatePreviewPositionData(EditorView editorView, DragEventArgs e)
		{
			// Create
			var dataStore = new DataStore(e.Data);
			var tagData = dataStore.GetText();
			var data = new PreviewPositionData();
			data.DataStore = dataStore;
			data.MousePoint = getPoint(editorView, e);
			data.MousePosition = getMousePosition(editorView, e);
			data.Text = tagData;
			// This flag is the negation of isDataStoreFromThisInstance. DragDrop deletes the
			// selection only when it is true and the effect is Move.
			data.IsDragMove = !isDataStoreFromThisInstance(editorView, dataStore);

			// This is null when the data carries no metadata. The range properties then stay
			// unset.
			Tuple<TextPositionRange, List<TextRange>> position = dataStore.GetMetadata();
			if (position != null)
			{
				data.PreviewPositionRange = position.Item1;
				data.PreviewPositionRanges = position.Item2;
			}

			if (editorView != null)
			{
				// Passing false here, unlike the true used to find the view, makes the
				// out-of-bounds state count. A mouse outside the text bounds then does not read as
				// over the text area.
				HitTestResult hitTestResult = createHitTestResult(translateDesignMousePosition(e), false);

				data.IsOverTextArea =
					  (hitTestResult.Type == HitTestResultType.ViewTextArea) ||
					  (hitTestResult.Type == HitTestResultType.ViewTextAreaOverCharacter) ||
					  (hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraLineSpacer) ||
					  (hitTestResult.Type == HitTestResultType.ViewTextAreaOverIntraTextSpacer) ||
					  (hitTestResult.Type == HitTestResultType.ViewTextAreaOverLine);

				data.IsDocumentReadOnly = editorView.SyntaxEditor.Document.IsReadOnly;
				// A read-only document makes every position read-only, so no range check is
				// needed.
				if (data.IsDocumentReadOnly)
					data.IsPositionReadOnly = true;
				else if (!data.MousePosition.IsEmpty)
				{
					var range = new TextRange(editorView.PositionToOffset(data.MousePosition));
					data.IsPositionReadOnly = editorView.SyntaxEditor.Document.IsTextRangeReadOnly(range);
				}

			}

			return data;
		}

		/// <summary>
		/// Gets the position under the mouse in drag-and-drop operations.
		/// </summary>
		/// <returns>The drag drop position.</returns>
		/// <param name="editorView">The current <see cref="EditorView"/> instance.</param>
		/// <param name="e">The event arguments.</param>
		private static TextPosition getMousePosition(EditorView editorView, DragEventArgs e)
		{
			Point mousePoint = getPoint(editorView, e);

			return editorView.LocationToPosition(mousePoint, LocationToPositionAlgorithm.BestFit);
		}

		/// <summary>
		/// Gets the point position under the mouse in drag-and-drop operations.
		/// </summary>
		/// <returns>The drag drop position.</returns>
		/// <param name="editorView">The current <see cref="EditorView"/> instance.</param>
		/// <param name="e">The event arguments.</param>
		private static Point getPoint(EditorView editorView, DragEventArgs e)
		{
			// The points are converted from screen to editor client, then into the view, then into
			// text-area coordinates. All the pixel tests in autoscrollWhileDragOver assume this
			// final space.
			Point mousePoint;
			mousePoint = new Point(e.X, e.Y);
			mousePoint = (editorView.SyntaxEditor as System.Windows.Forms.Control).PointToClient(mousePoint);
			mousePoint = editorView.SyntaxEditor.TransformToDescendant(editorView).Transform(mousePoint);

			return editorView.TransformToTextArea(mousePoint);
		}

		#endregion

		#region SetIsDragOperationValid
		/// <summary>
		/// Sets a flag indicating whether a drag operation is valid.
		/// </summary>
		/// <param name="editorView">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> the drag-and-drop is occurring within.</param>
		/// <param name="isDragOperationValid">Whether the drag operation is valid.</param>
		private static void setIsDragOperationValid(IEditorView editorView, bool isDragOperationValid)
		{
			SyntaxEditor SyntaxEditor = editorView.SyntaxEditor;
			setIsDragOperationValid(SyntaxEditor, isDragOperationValid);
		}
		/// <summary>
		/// Sets a flag indicating whether a drag operation is valid.
		/// </summary>
		/// <param name="editor">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor"/>drag-and-drop is occurring within.</param>
		/// <param name="isDragOperationValid">Whether the drag operation is valid.</param>
		private static void setIsDragOperationValid(SyntaxEditor editor, bool isDragOperationValid)
		{
			editor.BrushSet.SetIsDragOperationValid(isDragOperationValid);
		}

		/// <summary>
		/// Gets whether the drag data was generated by a document other than the one of the current <see cref="EditorView"/> instance.
		/// </summary>
		/// <returns><see langword="true"/> if the drag data was not generated by the document of the <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>; otherwise, <see langword="false"/>.</returns>
		/// <param name="dataObject">The drag data.</param>
		/// <param name="editorView">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> the drag-and-drop is occurring within.</param>
		private static bool isDataStoreFromThisInstance(IEditorView editorView, IDataStore dataObject)
		{
			string uniqueText = editorView.SyntaxEditor.Document.UniqueId.ToString();
			// When the data has no document id, the cast yields null, which never matches a
			// document id.
			string docUniqueId = dataObject.GetData("DragDropDocumentUniqueId") as string;
			return docUniqueId != uniqueText;
		}
		#endregion

		#region DragEnter

		/// <summary>
		/// Drag-and-drop has moved into the area of a specific <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.
		/// </summary>
		/// <param name="editorView">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> the drag-and-drop is occurring within.</param>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		private void editorView_DragEnter(EditorView editorView, DragEventArgs e)
		{
			DragDropEffects dragDropEffects = translateEditorDragDropEffect(this.callEditorEvents(editorView, PasteDragDropAction.DragEnter, e).DragEventArgs);

			// Only the rejected case is written back. An accepted effect stays as the handlers
			// left it.
			if (dragDropEffects == DragDropEffects.None)
				setEditorDragDropEffect(e, DragDropEffects.None);

			// DragOver and DragDrop do nothing unless DragEnter accepted the data. This flag is
			// the only link between those events.
			this.isDropClicked = dragDropEffects != DragDropEffects.None;
		}
		#endregion

		#region DragLeave

		/// <summary>
		/// Drag-and-drop has left a specific <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.
		/// </summary>
		/// <param name="editorView">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> the drag-and-drop is occurring within.</param>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		private void editorView_DragLeave(EditorView editorView, DragEventArgs e)
		{
			this.isDropClicked = false;

			// Leaving a view restores the drag-valid state, so an invalid marker does not linger.
			setIsDragOperationValid(editorView, true);
		}

		#endregion

		#region DragOver

		/// <summary>
		/// Drag-and-drop operation is currently over a specific <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.
		/// </summary>
		/// <param name="editorView">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> the drag-and-drop is occurring within.</param>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		private void editorView_DragOver(EditorView editorView, DragEventArgs e)
		{
			DragDropEffects dragDropEffects = DragDropEffects.None;

			// Without an accepted DragEnter, the effect falls through as None and no caret or
			// autoscroll is shown.
			if (this.isDropClicked)
			{
				PreviewPositionData previewPositionData = this.CreatePreviewPositionData(editorView, e);
				if (previewPositionData.IsOverTextArea == true)
				{
					// Autoscroll
					this.autoscrollWhileDragOver(editorView, e);
					// After any edge autoscroll, this keeps the position under the mouse in view.
					editorView.Scroller.ScrollToPosition(previewPositionData.MousePosition, false);
				}

				// Resetting the view's UI timers while the mouse hovers keeps timed behaviour from
				// firing mid-drag.
				editorView.SyntaxEditor.UITimerSystem.Reset(editorView, false);

				if (e.Data != null)
				{
					this.callEditorEvents(editorView, PasteDragDropAction.DragOver, e);
					// The effect is read after the handlers have run, so they can veto or change
					// it.
					dragDropEffects = translateEditorDragDropEffect(e);
				}

				if (dragDropEffects == DragDropEffects.None)
				{
					// The view is marked invalid instead of showing a caret where the drop would
					// be refused.
					setIsDragOperationValid(editorView, false);
				}
				else
				{
					showDragCaret(editorView, previewPositionData.MousePosition);
				}
			}

			// This is always assigned, so a view that was never accepted reports None to the drag
			// source.
			setEditorDragDropEffect(e, dragDropEffects);
		}

		#endregion

		#region DragDrop

		/// <summary>
		/// Drag-and-drop has been released over a specific <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/>.
		/// </summary>
		/// <param name="editorView">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> the drag-and-drop is occurring within.</param>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		private void editorView_DragDrop(EditorView editorView, DragEventArgs e)
		{
			try
			{
				if (isDropClicked)
				{
					if (e.Data != null)
					{
						PasteDragDropEventArgs eventArgs = callEditorEvents(editorView, PasteDragDropAction.DragDrop, e);
						DragDropEffects dragDropEffects = translateEditorDragDropEffect(e);

						if (dragDropEffects != DragDropEffects.None)
						{
							PreviewPositionData previewPositionData = this.CreatePreviewPositionData(editorView, e);
							// The text comes from the event args, so whatever the
							// EditPasteDragDrop handlers left there is what gets inserted, not the
							// raw drag data.
							previewPositionData.Text = eventArgs.Text;

							editorView.SyntaxEditor.UITimerSystem.Reset(editorView, false);

							// CheckReadOnly makes the delete and insert honour read-only ranges.
							// IsBlock keeps a block selection's shape when it is inserted.
							var options = new EditorViewTextChangeOptions(editorView)
							{
								CheckReadOnly = true,
								IsBlock = (previewPositionData.TextKind == DataStoreTextKind.Block),
								SelectInsertedText = editorView.SyntaxEditor.IsDragDropTextReselectEnabled
							};

							// A null or empty text inserts nothing and deletes nothing, even for a
							// move.
							if (!string.IsNullOrEmpty(previewPositionData.Text))
							{
								var caretPosition = new TextSnapshotOffset(editorView.CurrentSnapshot, editorView.CurrentSnapshot.PositionToOffset(previewPositionData.MousePosition));

								// Delete the dragged text only if moving within the same document
								if ((previewPositionData.IsDragMove) && (dragDropEffects == DragDropEffects.Move))
								{
									// The batch keeps the deletion from scrolling to the caret
									// while the drop is in progress.
									using (editorView.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoScrollToCaret))
									{
										// The selection is still the dragged text at this point.
										// This relies on the delete running before
										// Selection.StartOffset is reassigned below.
										editorView.DeleteSelectedText(TextChangeTypes.DragAndDrop, options);
										// The insertion that follows may merge with this deletion,
										// so the move can be handled as one change.
										options.CanMergeIntoPreviousChange = true;
									}

									// Deleting the source text first shifts every later offset, so
									// the drop offset is tracked into the new snapshot. For
									// example, if offsets 10 to 15 are deleted and the drop was at
									// 30, it becomes 25. Negative tracking keeps a drop point at
									// the edge of the deleted span from sliding past it.
									caretPosition = caretPosition.TranslateTo(editorView.CurrentSnapshot, TextOffsetTrackingMode.Negative);
									// The source text is already deleted here, and
									// finalizeDragEffects deletes the selection again when it gets
									// Move. Reporting Copy to the drag source prevents that second
									// deletion.
									dragDropEffects = DragDropEffects.Copy;
								}

								// Insert the incoming text
								editorView.Selection.StartOffset = caretPosition.Offset;
								editorView.ReplaceSelectedText(TextChangeTypes.DragAndDrop, previewPositionData.Text, options);
								setEditorDragDropEffect(e, dragDropEffects);
								return;
							}
						}
					}
				}

				setEditorDragDropEffect(e, DragDropEffects.None);
			}
			finally
			{
				// This runs even if a handler or text change throws. The next drag then starts
				// with the flag cleared and the drag-valid brush state restored.
				this.isDropClicked = false;
				setIsDragOperationValid(editorView, true);
			}
		}
		#endregion

		#region finalizeDragEffects

		/// <summary>
		/// Completes a drag started in the editor, deleting the source text if it was moved to another drop target.
		/// </summary>
		/// <param name="editorView">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> that is the source of the drag-and-drop.</param>
		/// <param name="dragDropEffects">The effect that resulted from the drag-and-drop.</param>
		private void finalizeDragEffects(EditorView editorView, DragDropEffects dragDropEffects)
		{
			switch (dragDropEffects)
			{
				case DragDropEffects.Move:
					// Delete in the data source editor
					editorView.DeleteSelectedText(TextChangeTypes.DragAndDrop);
					break;

				case DragDropEffects.None:
					// Activate the editorView, so that it will have focus
					editorView.Activate();
					break;
			}
		}

		#endregion

		#region showDragCaret
		/// <summary>
		/// Processes the information required to position the drag caret
		/// </summary>
		/// <param name="editorView">The <see cref="IEditorView"/> the drag-and-drop is occurring within.</param>
		/// <param name="position">The <see cref="TextPosition"/> at which to show the drag caret.</param>
		private static void showDragCaret(IEditorView editorView, TextPosition position)
		{
			editorView.SyntaxEditor.BrushSet.ShowDragCaret(editorView, position);
		}
		#endregion

		#region translateMousePosition

		/// <summary>
		/// Returns the <see cref="HitTestResult"/> for a specific mouse position within a window.
		/// </summary>
		/// <param name="argsPoint">The <see cref="Point"/> instance containing the event data.</param>
		/// <param name="ignoreOutOfBounds"><see langword="true"/> to ignore the out-of-bounds state when hit testing; otherwise, <see langword="false"/>.</param>
		/// <returns>The <see cref="HitTestResult"/> for a specific mouse position within a window.</returns>
		private HitTestResult createHitTestResult(Point argsPoint, bool ignoreOutOfBounds)
		{
			return new HitTestResult(this.editor, argsPoint, ignoreOutOfBounds);
		}

		#endregion

		#region callEditorEvents
		/// <summary>
		/// Called when EditorViews process drag-and-drop events.
		/// </summary>
		/// <param name="editorView">The <see cref="EditorView"/> at the drag position.</param>
		/// <param name="dragDropAction">The <see cref="PasteDragDropAction"/> value indicating the orignal drag-and-drop action in effect.</param>
		/// <param name="e">The <see cref="DragEventArgs"/> from a drag-and-drop event on an EditorView.</param>
		/// <returns>The <see cref="PasteDragDropEventArgs"/> that was raised.</returns>
		private PasteDragDropEventArgs callEditorEvents(EditorView editorView, PasteDragDropAction dragDropAction, DragEventArgs e)
		{
			// Call protected method
			PasteDragDropEventArgs eventArgs = this.OnEditDrag(editorView, dragDropAction, e);

			// Call event
			editorView.SyntaxEditor.OnEditPasteDragDrop(eventArgs);
			return eventArgs;
		}
		#endregion

		#region translateEditorDragDropEffect

		/// <summary>
		/// Returns the <see cref="DragDropEffects"/> from an instance of <see cref="DragEventArgs"/>.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		/// <returns>A <see cref="DragDropEffects"/> value indicating what effect the specified drag data will have.</returns>
		private static DragDropEffects translateEditorDragDropEffect(DragEventArgs e)
		{
			DragDropEffects allowedEffect = getAllowedDragDropEffect(e);
			DragDropEffects effect = getEditorDragDropEffect(e);
			// If the handlers or the framework offer no effect, the source's allowed effects are
			// not consulted.
			if (effect == DragDropEffects.None)
				return DragDropEffects.None;

			// Prefer a move unless a copy is requested
			bool isCopyRequested = ((InputHelper.GetModifierKeys() & ModifierKeys.Control) == ModifierKeys.Control) || (effect == DragDropEffects.Copy);
			if ((!isCopyRequested) && (allowedEffect.HasFlag(DragDropEffects.Move)))
				return DragDropEffects.Move;

			// Make sure the source allows selected effects
			if (allowedEffect.HasFlag(DragDropEffects.Copy))
				return DragDropEffects.Copy;
			else
				return DragDropEffects.None;
		}

		/// <summary>
		/// Returns the <see cref="DragEventArgs.Effect"/> property of a <see cref="DragEventArgs"/>.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		/// <returns>The current drag-and-drop effect.</returns>
		private static DragDropEffects getEditorDragDropEffect(DragEventArgs e)
		{
			return e.Effect;
		}

		/// <summary>
		/// Returns the <see cref="DragEventArgs.AllowedEffect"/> property of a <see cref="DragEventArgs"/>.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		/// <returns>The drag-and-drop effects allowed by the source.</returns>
		private static DragDropEffects getAllowedDragDropEffect(DragEventArgs e)
		{
			return e.AllowedEffect;
		}

		/// <summary>
		/// Sets the <see cref="DragEventArgs.Effect"/> property of a <see cref="DragEventArgs"/>.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		/// <param name="editorDragDropEffect">The <see cref="DragDropEffects"/> to assign to the <see cref="DragEventArgs.Effect"/> property.</param>
		private static void setEditorDragDropEffect(DragEventArgs e, DragDropEffects editorDragDropEffect)
		{
			e.Effect = editorDragDropEffect;
		}

		#endregion

		#region autoscrollWhileDragOver
		/// <summary>
		/// Autoscrolls the specified <see cref="EditorView"/> if its state warrants it.
		/// </summary>
		/// <param name="editorView">The <see cref="EditorView"/> instance to check for autoscrolling.</param>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		private void autoscrollWhileDragOver(EditorView editorView, DragEventArgs e)
		{
			TextViewScrollState scrollState;
			ITextViewLineCollection viewLines;

			Point mousePoint = getPoint(editorView, e);
			var textArea = editorView.TextArea;
			if (textArea == null)
				return;

			// The top and bottom scroll bands are 20 pixels each. At 40 pixels or less they would
			// cover the whole text area, and any position would scroll.
			if (textArea.ActualHeight > 40)
			{
				viewLines = editorView.VisibleViewLines;
				if ((viewLines != null) && (viewLines.Count > 0))
				{
					// If the mouse is within 20 pixels of the top
					if ((mousePoint.Y <= 20) && (viewLines[0].StartOffset > 0))
						editorView.Scroller.ScrollUp(false);
					// If the mouse is within 20 pixels of the bottom
					else if ((mousePoint.Y > textArea.ActualHeight - 20) && (viewLines[viewLines.Count - 1].EndOffsetIncludingLineTerminator < editorView.CurrentSnapshot.Length))
						editorView.Scroller.ScrollDown(false);
				}
			}

			// The same 40-pixel rule as for height keeps the left and right bands from
			// overlapping.
			if (!(textArea.ActualWidth > 40))
				return;

			// If the mouse is within 20 pixels of the left edge
			scrollState = editorView.ScrollState;
			// The mouse X is offset by the horizontal scroll amount before comparing it with the
			// 20-pixel band.
			if (mousePoint.X - scrollState.HorizontalAmount <= 20)
			{
				if (editorView.ScrollState.HorizontalAmount > 0)
				{
					editorView.Scroller.ScrollLeft();
					// Returning here means one DragOver scrolls at most one way horizontally.
					return;
				}
			}

			// If the mouse is within 20 pixels of the right edge
			scrollState = editorView.ScrollState;
			if (mousePoint.X - scrollState.HorizontalAmount > textArea.ActualWidth - 20)
			{
				if (editorView.ScrollState.HorizontalAmount < editorView.Scroller.MaximumHorizontalAmount)
				{
					TextPosition position = editorView.LocationToPosition(mousePoint, LocationToPositionAlgorithm.Absolute);
					// The right scroll happens only when the point maps exactly to a text
					// position. This avoids scrolling into empty space past the line ends.
					if (!position.IsEmpty)
						editorView.Scroller.ScrollRight();
				}
			}
		}
		#endregion

		#region editor_Drag
		/// <summary>
		/// Occurs when a drag operation is initiated.
		/// </summary>
		/// <param name="editorView">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView"/> the drag-and-drop is occurring within.</param>
		/// <param name="e">A <see cref="QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs"/> containing the details of the event.</param>
		public void editor_Drag(EditorView editorView, QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs e)
		{
			// Drags start only from exactly one non-empty selection range. Multiple ranges and a
			// bare caret are ignored.
			if (editorView.Selection.Ranges.Count != 1) return;
			if (editorView.Selection.IsZeroLength)
				return;

			if (SecurityHelper.IsDragDropPermitted())
			{
				// Open IntelliPrompt sessions are closed before the drag begins.
				editorView.SyntaxEditor.IntelliPrompt.CloseAllSessions();

				var dataStore = new DataStore();
				dataStore.SetText(editorView.SelectedText, editorView.Selection.Mode == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.Block ? DataStoreTextKind.Block : DataStoreTextKind.Text);
				dataStore.SetMetadata(editorView.SyntaxEditor, editorView.CurrentSnapshot, editorView.Selection.GetTextRanges());
				dataStore.SetSourceView(editorView);

				var cutCopyDragEventArgs = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CutCopyDragEventArgs(
					QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.CutCopyDragAction.Drag,
					dataStore);
				// The CutCopyDrag event is raised before the drag starts, and it receives the same
				// data store that is dragged.
				editorView.SyntaxEditor.RaiseCutCopyDragEvent(cutCopyDragEventArgs);
				// Control.DoDragDrop does not return until the drop finishes or is cancelled.
				DoDragDrop(editorView, e, dataStore);
			}
		}
		#endregion

		#region DoDragDrop
		/// <summary>
		/// Executes a <see cref="SyntaxEditor"/> drag-and-drop.
		/// </summary>
		/// <param name="editorView">The <see cref="EditorView"/> that is the source of the drag-and-drop.</param>
		/// <param name="e">The <see cref="QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs"/> instance containing the event data.</param>
		/// <param name="dataStore">A <see cref="IDataStore"/> containing the drag-and-drop information.</param>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
		public void DoDragDrop(EditorView editorView, QuaneniaSoftware.UI.WinForms.Input.InputPointerEventArgs e, IDataStore dataStore)
		{
			DragDropEffects dragDropEffects = DragDropEffects.None;

			try
			{
				// Copy is always offered. Move is offered only when the selection can be deleted,
				// which means a drop elsewhere can never try to remove read-only text.
				DragDropEffects allowableDragEffects = (DragDropEffects.Copy | (editorView.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move));
				dragDropEffects = editorView.SyntaxEditor.DoDragDrop(dataStore.ToDataObject(), allowableDragEffects);
			}
			catch (SecurityException)
			{
			}

			// The source side runs this after the target has handled the drop. Move deletes the
			// still-selected source text, and None returns focus to the view.
			this.finalizeDragEffects(editorView, dragDropEffects);
		}
		#endregion

		#region UI Events

		private EditorView previewPositionEditorView;

		private void InitializeDragDropHandlers()
		{

			this.editor.DragEnter += new DragEventHandler(this.editor_DragEnter);
			this.editor.DragLeave += new EventHandler(this.editor_DragLeave);
			this.editor.DragOver += new DragEventHandler(this.editor_DragOver);
			this.editor.DragDrop += new DragEventHandler(this.editor_DragDrop);

		}

		/// <summary>
		/// Occurs when the drag-and-drop is over the <see cref="SyntaxEditor"/> and the mouse has entered the area.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="DragEventArgs"/> that contains the event data.</param>
		private void editor_DragEnter(object sender, DragEventArgs e)
		{
			EditorView editorView = this.GetViewFromDragEventArgs(e);
			if (editorView != null)
			{
				this.editorView_DragEnter(editorView, e);
			}

			// The view is remembered because DragLeave carries no coordinates to hit-test.
			this.previewPositionEditorView = editorView;
		}

		/// <summary>
		/// Occurs when the drag-and-drop has moved outside the <see cref="SyntaxEditor"/>.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		private void editor_DragLeave(object sender, EventArgs e)
		{
			EditorView editorView = this.previewPositionEditorView;
			// The leave handler receives null args, so editorView_DragLeave must not read them.
			DragEventArgs dragEventArgs = null;
			if (editorView != null)
				this.editorView_DragLeave(editorView, dragEventArgs);

			this.previewPositionEditorView = null;
		}


		/// <summary>
		/// Occurs when the drag-and-drop is over the <see cref="SyntaxEditor"/>, but the mouse button has not yet been released.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="DragEventArgs"/> that contains the event data.</param>
		private void editor_DragOver(object sender, DragEventArgs e)
		{
			EditorView editorView = this.GetViewFromDragEventArgs(e);
			if (editorView != null)
			{
				this.editorView_DragOver(editorView, e);
			}
			else
			{
				// Over a non-view area such as a scrollbar, the valid state is restored and the
				// drop is refused.
				setIsDragOperationValid(this.editor, true);
				setEditorDragDropEffect(e, DragDropEffects.None);
			}

			this.previewPositionEditorView = editorView;
		}

		/// <summary>
		/// Occurs when the mouse button is released during a drag-and-drop operation.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="DragEventArgs"/> that contains the event data.</param>
		private void editor_DragDrop(object sender, DragEventArgs e)
		{
			EditorView editorView = this.GetViewFromDragEventArgs(e);
			if (editorView != null)
				this.editorView_DragDrop(editorView, e);

			// A finished drop clears the tracked view, so a later DragLeave does nothing.
			this.previewPositionEditorView = null;
		}

		/// <summary>
		/// Returns the <see cref="EditorView"/> at a specific drag event location.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
		/// <returns>The <see cref="EditorView"/> at a specific drag event location.</returns>
		private EditorView GetViewFromDragEventArgs(DragEventArgs e)
		{
			// Out-of-bounds is ignored here so that a view is still found near its edges.
			HitTestResult hitTestResult = this.createHitTestResult(this.translateDesignMousePosition(e), true);

			return hitTestResult.View as EditorView;
		}

		/// <summary>
		/// Returns the original position of the <see cref="DragEventArgs"/> translated to client coordinates.
		/// </summary>
		/// <param name="e">The <see cref="DragEventArgs"/> to translate.</param>
		/// <returns>The translated position.</returns>
		private Point translateDesignMousePosition(DragEventArgs e)
		{
			// DragEventArgs coordinates are in screen space, and hit tests need editor-client
			// coordinates.
			return (this.editor as System.Windows.Forms.Control).PointToClient(new Point(e.X, e.Y));
		}

		#endregion

	}
}
