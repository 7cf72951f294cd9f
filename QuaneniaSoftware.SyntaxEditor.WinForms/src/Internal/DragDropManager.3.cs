using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Input;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal {
	/// <summary>Encapsulates the primary logic for drag and drop interaction.</summary>
	internal class DragDropManager {

		#region Class Enums...

		// Enums used to determine the block or text paste action when handling a paste or drop
		private enum PasteBlockType {
			None,
			Block,
			Text
		}

		#endregion

		#region Fields...

		private bool						isDragInProgress;
		private SyntaxEditor				ownerSyntaxEditor;
		private EditorView					currentDropView;

		#endregion

		#region Constructor...

		/// <summary>Initializes a new instance of the <see cref="DragDropManager"/> class.</summary>
		/// <param name="ownerSyntaxEditor">The owner <see cref="SyntaxEditor"/>.</param>
		public DragDropManager(SyntaxEditor ownerSyntaxEditor) {
			if (ownerSyntaxEditor == null) throw new ArgumentNullException("ownerSyntaxEditor");
			this.ownerSyntaxEditor = ownerSyntaxEditor;

			ownerSyntaxEditor.AllowDrop = true;

			this.AttachEvents();
		}

		#endregion

		#region Methods...

		#region Static Methods...

		/// <summary>Gets the location in the editor area coordinates for the given drag event.</summary>
		/// <param name="view">The <see cref="EditorView"/> receiving the drag event.</param>
		/// <param name="e">A <see cref="DragEventArgs"/> that contains the event data.</param>
		/// <returns>A <see cref="Point"/>.</returns>
		private static Point GetLocation(EditorView view, DragEventArgs e) {
			// Get the mouse location
			Point point = new Point(e.X, e.Y);

			// Convert from screen to client coordinates
			point = view.SyntaxEditor.PointToClient(point);

			// Transform from the client to the view
			point = view.SyntaxEditor.TransformToDescendant(view).Transform(point);

			// Transform from the view to the editor area
			return view.TransformToTextArea(point);
		}

		/// <summary>Indicates whether the drop data is being originated from a distinct parse session.</summary>
		/// <param name="view">The <see cref="EditorView"/> receiving the drop event.</param>
		/// <param name="data">The <see cref="IDataStore"/> that contains the data.</param>
		/// <returns>
		/// <see langword="true"/> if the drop data is being originated from a distinct parse session;
		/// otherwise, <see langword="false"/>.
		/// </returns>
		private static bool IsDistinctParseInstance(EditorView view, IDataStore data) {
			string uniqueId = view.SyntaxEditor.Document.UniqueId.ToString();
			// The source document id is stored as the string format, so foreign data, or data with
			// no string, counts as distinct and is treated as a plain text paste.
			return (data.GetData(typeof(string)) as string != uniqueId);
		}
		
		/// <summary>
		/// Returns Text when the data came from another document, and Block when it came from this
		/// document with four parseable bounds that don't contain the drop point. It returns None
		/// for a drop inside the source block, or for missing or malformed bounds, and None
		/// disables the drop.
		/// </summary>
		private Tuple<PasteBlockType, TextPositionRange> ParseValidateBlockDragDropData(EditorView view, IDataStore data, TextPosition dropTextPosition) {
			if (IsDistinctParseInstance(view, data)) {
				// This is a distinct document, so return a text paste indicator
				return Tuple.Create(PasteBlockType.Text, TextPositionRange.Empty);
			} else {
				// Get the type string
				string serializedBounds = data.GetData(typeof(string[])) as string;
				if (!String.IsNullOrEmpty(serializedBounds)) {
					// The bounds are expected as "line;offset;line;offset" in default-then-anchor
					// order. Any other count of parts, or any non-integer part, falls through to
					// None.
					string[] parts = serializedBounds.Split(';');
					int defaultLine, defaultOffset, anchorLine, anchorOffset;
					if ((parts.Length == 4) &&
						(Int32.TryParse(parts[0], out defaultLine)) &&
						(Int32.TryParse(parts[1], out defaultOffset)) &&
						(Int32.TryParse(parts[2], out anchorLine)) &&
						(Int32.TryParse(parts[3], out anchorOffset))) {

						// Normalizing orders the positions so Contains works whichever way the
						// selection was made.
						TextPositionRange blockBounds = new TextPositionRange(defaultLine, defaultOffset, anchorLine, anchorOffset).NormalizedTextPositionRange;

						// Verify that we're not performing a block paste over the same block
						if (!blockBounds.Contains(dropTextPosition)) {
							return Tuple.Create(PasteBlockType.Block, blockBounds);
						}
					}
				}
			}

			return Tuple.Create(PasteBlockType.None, TextPositionRange.Empty);
		}

		private void PerformDragEnter(EditorView view, DragEventArgs e) {
			// A read-only document never accepts a drag. The PasteDragDrop handler can also veto
			// by setting Text to null.
			isDragInProgress = !view.SyntaxEditor.Document.IsReadOnly;

			EditorDataStore dataStore = new EditorDataStore(e.Data);
			string text = dataStore.GetText();

			// Handle the DragEnter event
			PasteDragDropEventArgs e2 = new PasteDragDropEventArgs(PasteDragDropAction.DragEnter, e, text);
			view.SyntaxEditor.OnPasteDragDrop(e2);

			isDragInProgress &= (e2.Text != null);

			this.PerformDragEnterOrOver(view, e, false);
		}

		private void PerformDragLeave(EditorView view, DragEventArgs e) {
			// Hide the drop caret
			view.SyntaxEditor.GetDragDropCaret().Hide(true);

			isDragInProgress = false;
		}

		private void PerformDragOver(EditorView view, DragEventArgs e) {
			this.PerformDragEnterOrOver(view, e, true);
		}
		
		private void PerformDragEnterOrOver(EditorView view, DragEventArgs e, bool isDragOver) {
			DragDropEffects effect = DragDropEffects.None;

			if (isDragInProgress) {
				IDataObject textData = e.Data;
				if (textData != null) {
					effect = GetDragDropEffects(e);
					if (effect != DragDropEffects.None) {
						// Determine the drop point
						Point location = GetLocation(view, e);

						// Convert to a position
						TextPosition dropTextPosition = view.LocationToPosition(location, LocationToPositionAlgorithm.BestFit);

						// Scroll when the cursor is nearing the top or bottom of the view
						var textArea = view.GetTextAreaElement();
						// The 20-pixel scroll bands at the top and bottom need at least 40 pixels
						// of height, or they would overlap.
						if ((textArea != null) && (textArea.ActualHeight > 40)) {
							ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
							if ((visibleViewLines != null) && (visibleViewLines.Count > 0)) {
								// Ensure that more lines should be displayed
								if ((location.Y <= 20) && (visibleViewLines[0].StartOffset > 0))
									view.GetScroller().ScrollUp();
								else if ((location.Y > textArea.ActualHeight - 20) && (visibleViewLines[visibleViewLines.Count - 1].EndOffsetIncludingLineTerminator < view.CurrentSnapshot.Length))
									view.GetScroller().ScrollDown();
							}
						}

						// Scroll to the drop point
						view.GetScroller().ScrollIntoView(dropTextPosition, false);
						// Refresh runs after the scroll, so the input state matches the new view
						// position before the drop caret is placed.
						view.SyntaxEditor.GetInputHandler().Refresh(view, false);

						EditorDataStore dataStore = new EditorDataStore(textData);

						// Check whether the data may be dropped at the drop point
						if (this.ParseValidateBlockDragDropData(view, dataStore, dropTextPosition).Item1 != PasteBlockType.None) {
							// Show the drop caret
							view.SyntaxEditor.GetDragDropCaret().Show(view, dropTextPosition);

							// Only DragOver raises the event here, because DragEnter already
							// raised its own DragEnter event. The handler may change e.Effect, so
							// the effect is read again.
							if (isDragOver) {
								// Handle the DragOver event
								PasteDragDropEventArgs args = new PasteDragDropEventArgs(PasteDragDropAction.DragOver, e, dataStore.GetText());
								view.SyntaxEditor.OnPasteDragDrop(args);

								// Get the effect again
								effect = GetDragDropEffects(e);
							}

							SetDragDropEffects(e, effect);
							return;
						}
					}
				}
			}

			// Hide the drop caret and return a None effect
			view.SyntaxEditor.GetDragDropCaret().Hide(false);
			SetDragDropEffects(e, DragDropEffects.None);
		}

		private void PerformDragDrop(EditorView view, DragEventArgs e) {
			// Hide the drop caret
			view.SyntaxEditor.GetDragDropCaret().Hide(true);

			if (isDragInProgress) {
				// The flag is cleared before any processing, so a failed or vetoed drop still ends
				// the drag session.
				isDragInProgress = false;

				IDataObject textData = e.Data;
				if (textData != null) {
					DragDropEffects effect = GetDragDropEffects(e);
					if (effect != DragDropEffects.None) {
						// Determine the drop point
						Point location = GetLocation(view, e);

						// Convert to a position
						TextPosition dropTextPosition = view.LocationToPosition(location, LocationToPositionAlgorithm.BestFit);

						view.SyntaxEditor.GetInputHandler().Refresh(view, false);

						// Convert to a data store
						EditorDataStore textData2 = new EditorDataStore(textData);

						// Create a change
						EditorViewTextChangeOptions changeOptions = new EditorViewTextChangeOptions(view) { CheckReadOnly = true, IsBlock = (textData2.TextKind == DataStoreTextKind.Block), SelectInsertedText = view.SyntaxEditor.IsDragDropTextReselectEnabled };

						// Check for a block overwrite
						Tuple<PasteBlockType, TextPositionRange> blockOverwriteState = ParseValidateBlockDragDropData(view, textData2, dropTextPosition);
						switch (blockOverwriteState.Item1) {
							case PasteBlockType.Text:
								// Get the text
								string text2 = textData2.GetText();

								// Create a new args
								PasteDragDropEventArgs args2 = new PasteDragDropEventArgs(PasteDragDropAction.DragDrop, e, text2);

								// Fire event
								view.SyntaxEditor.OnPasteDragDrop(args2);

								// Get the effect again
								effect = GetDragDropEffects(e);

								// Process the data
								if (!String.IsNullOrEmpty(args2.Text)) {

									// Move the cursor
									view.Selection.StartPosition = dropTextPosition;

									// Replace the text at the caret position
									view.ReplaceSelectedText(TextChangeTypes.DragAndDrop, args2.Text, changeOptions);

									// Set the effect
									SetDragDropEffects(e, effect);
									return;
								}

								break;
							case PasteBlockType.Block:
								// Get the text
								string text = textData2.GetText();

								// Create a new args
								PasteDragDropEventArgs args = new PasteDragDropEventArgs(PasteDragDropAction.DragDrop, e, text);

								// Fire event
								view.SyntaxEditor.OnPasteDragDrop(args);

								// Get the effect again
								effect = GetDragDropEffects(e);

								// Set the effect
								SetDragDropEffects(e, DragDropEffects.Copy);

								// Process the data
								TextPositionRange blockBounds = blockOverwriteState.Item2;

								if (textData2.TextKind == DataStoreTextKind.Block) {
									// Select the block range
									if ((view.Selection.Mode != SelectionModes.Block) || (view.Selection.PositionRange != blockBounds)) {
										// The block selection is reselected only when it differs,
										// so the text taken below is exactly the dragged block.
										view.Selection.SelectRange(blockBounds, SelectionModes.Block);
									}

									// Get the text
									string selectedText = view.SelectedText;

									// Check for a drag move
									if (effect == DragDropEffects.Move) {
										// First, delete the selected text
										view.DeleteSelectedText(TextChangeTypes.DragAndDrop);

										// Set flag to true to allow the next insertion to merge
										changeOptions.CanMergeIntoPreviousChange = true;
									}

									// Move the cursor
									view.Selection.StartPosition = dropTextPosition;

									// Replace the text at the caret position
									view.ReplaceSelectedText(TextChangeTypes.DragAndDrop, selectedText, changeOptions);
								} else {
									// Create a text change
									ITextChange textChange = view.CurrentSnapshot.Document.CreateTextChange(TextChangeTypes.DragAndDrop, changeOptions);

									// Get the text range and text
									TextRange textRange = view.CurrentSnapshot.PositionRangeToTextRange(blockBounds);
									string text3 = view.CurrentSnapshot.GetSubstring(textRange);

									// Adjust the drop absolute offset if appropriate
									int intDropAbsoluteOffset = view.PositionToOffset(dropTextPosition);

									if (effect == DragDropEffects.Move) {
										// A drop at or after the range end shifts left by the
										// range length, because the delete comes before the insert
										// in the same change. For example, range 10..20 and drop
										// at 30 inserts at 20.
										if (intDropAbsoluteOffset >= textRange.EndOffset) {
											intDropAbsoluteOffset -= textRange.AbsoluteLength;
										} else if (intDropAbsoluteOffset >= textRange.StartOffset) {
											// Dropping inside the dragged range on a move snaps
											// the target back to the range start, because that
											// text is deleted first. For example, range 10..20 and
											// drop at 14 gives 14 - (14 - 10) = 10.
											intDropAbsoluteOffset -= (intDropAbsoluteOffset - textRange.StartOffset);
										}
									}

									if (effect == DragDropEffects.Move) {
										// The delete and the insert belong to one text change, so
										// both apply together and undo as a single step. The
										// insert offset has already been adjusted to allow for
										// this delete.
										textChange.DeleteText(textRange);
									}

									// Insert the selected text at the new location
									textChange.InsertText(intDropAbsoluteOffset, text3);

									textChange.Apply();

									// Select the text
									if (changeOptions.SelectInsertedText) {
										view.Selection.SelectRange(intDropAbsoluteOffset, text3.Length);
									}
								}

								return;
						}
					}
				}
			}

			// Return a None effect
			SetDragDropEffects(e, DragDropEffects.None);
		}

		/// <summary>Gets the <see cref="DragDropEffects"/> from the given <see cref="DragEventArgs"/>.</summary>
		/// <param name="e">The <see cref="DragEventArgs"/> to examine.</param>
		/// <returns>A <see cref="DragDropEffects"/>.</returns>
		private static DragDropEffects GetDragDropEffects(DragEventArgs e) {
			// Determine the allowed drag and drop effects
			DragDropEffects allowedEffects = e.AllowedEffect;
			DragDropEffects currentEffect = e.Effect;

			// A copy is requested when the Control key is pressed or the copy effect is already set
			bool isCopyRequested = ((KeyboardState.GetModifierKeys() & ModifierKeys.Control) == ModifierKeys.Control) || (currentEffect == DragDropEffects.Copy);

			// Move wins unless Control is held or Copy is already the effect. If the source allows
			// neither Move nor Copy, but allows nothing at all, Copy is still returned.
			if ((!isCopyRequested) && ((allowedEffects & DragDropEffects.Move) == DragDropEffects.Move))
				return DragDropEffects.Move;

			if (((allowedEffects & DragDropEffects.Copy) == DragDropEffects.Copy) || (allowedEffects == DragDropEffects.None))
				return DragDropEffects.Copy;

			return DragDropEffects.None;
		}

		/// <summary>Sets the <see cref="DragDropEffects"/>.</summary>
		/// <param name="e">The <see cref="DragEventArgs"/> to set.</param>
		/// <param name="effect">The <see cref="DragDropEffects"/> to set.</param>
		private static void SetDragDropEffects(DragEventArgs e, DragDropEffects effect) {
			e.Effect = effect;
		}

		#endregion

		/// <summary>Starts dragging the current selection.</summary>
		/// <param name="view">The <see cref="EditorView"/> on which the mouse event occurred.</param>
		/// <param name="e">An <see cref="InputPointerEventArgs"/> that contains the event data.</param>
		public void StartDrag(EditorView view, InputPointerEventArgs e) {
			// Only a single non-empty selection range may be dragged
			if ((view.Selection.Ranges.Count != 1) || (view.Selection.IsZeroLength))
				return;

			// The drag is skipped when drag-drop permission is not granted. A SecurityException
			// from DoDragDrop is handled separately, as None.
			if (!DragDropPermission.IsGranted())
				return;

			view.SyntaxEditor.IntelliPrompt.CloseAllSessions();

			// Build the data
			EditorDataStore dataStore = new EditorDataStore();
			dataStore.SetText(view.SelectedText, (view.Selection.Mode == SelectionModes.Block ? DataStoreTextKind.Block : DataStoreTextKind.Default));
			// Formatted text is added next to the plain text, so other targets can take either
			// format. SetSourceInfo adds what ParseValidateBlockDragDropData reads back to spot
			// same-document drops.
			dataStore.AddFormattedText(view.SyntaxEditor, view.CurrentSnapshot, view.Selection.GetTextRanges());
			dataStore.SetSourceInfo(view);

			// Fire event
			CutCopyDragEventArgs args = new CutCopyDragEventArgs(CutCopyDragAction.Drag, dataStore);
			// Handlers run before DoDragDrop and may change the data store.
			view.SyntaxEditor.OnCutCopyDrag(args);

			this.Copy(view, e, dataStore);
		}

		/// <summary>Starts a drag and drop operation with the given data.</summary>
		/// <param name="view">The <see cref="EditorView"/> on which the mouse event occurred.</param>
		/// <param name="e">An <see cref="InputPointerEventArgs"/> that contains the event data.</param>
		/// <param name="dataStore">The <see cref="IDataStore"/> containing the text.</param>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
		public void Copy(EditorView view, InputPointerEventArgs e, IDataStore dataStore) {
			DragDropEffects effects = DragDropEffects.None;
			try {
				// Drag the selected text
				DragDropEffects allowedEffects = DragDropEffects.Copy | (view.Selection.IsReadOnly ? DragDropEffects.None : DragDropEffects.Move);
				effects = view.SyntaxEditor.DoDragDrop(dataStore.ToDataObject(), allowedEffects);
			} catch (System.Security.SecurityException) {
				// Drag and drop probably isn't allowed
			}

			if (effects == DragDropEffects.None) {
				// Scroll to the caret
				view.GetScroller().ScrollToCaret();
				return;
			}

			// A Move reported by an outside target deletes the source selection here. Drops inside
			// this document report Copy, so this branch doesn't run for them.
			if (effects == DragDropEffects.Move) {
				view.DeleteSelectedText(TextChangeTypes.DragAndDrop);
			}
		}

		/// <summary>Attaches required events.</summary>
		private void AttachEvents() {
			ownerSyntaxEditor.DragEnter += this.OwnerSyntaxEditor_DragEnter;
			ownerSyntaxEditor.DragLeave += this.OwnerSyntaxEditor_DragLeave;
			ownerSyntaxEditor.DragOver += this.OwnerSyntaxEditor_DragOver;
			ownerSyntaxEditor.DragDrop += this.OwnerSyntaxEditor_DragDrop;
		}

		#endregion

		#region Event Handlers...
		// DragEnter event from drop UIElement occurred
		private void OwnerSyntaxEditor_DragEnter(object sender, DragEventArgs e) {
			// Determine the drop point
			Point clientPoint = this.ownerSyntaxEditor.PointToClient(new Point(e.X, e.Y));

			// Test for hit
			HitTestInfo hitTestInfo = new HitTestInfo(ownerSyntaxEditor, clientPoint, true);
			EditorView view = hitTestInfo.View as EditorView;

			if (view != null) {
				this.PerformDragEnter(view, e);
			}

			// The view, which may be null, is tracked so DragLeave can hide the caret on the view
			// that showed it.
			this.currentDropView = view;
		}

		// DragLeave event from drop UIElement occurred
		private void OwnerSyntaxEditor_DragLeave(object sender, EventArgs e) {
			if (this.currentDropView != null)
				this.PerformDragLeave(this.currentDropView, null);

			this.currentDropView = null;
		}

		// DragOver event from drop UIElement occurred
		private void OwnerSyntaxEditor_DragOver(object sender, DragEventArgs e) {
			// Determine the drop point
			Point clientPoint = this.ownerSyntaxEditor.PointToClient(new Point(e.X, e.Y));

			// Test for hit
			HitTestInfo hitTestInfo = new HitTestInfo(ownerSyntaxEditor, clientPoint, true);
			EditorView view = hitTestInfo.View as EditorView;

			if (view != null) {
				this.PerformDragOver(view, e);
			} else {
				// Pointer outside any editor view: hide the caret and refuse the drop.
				ownerSyntaxEditor.GetDragDropCaret().Hide(true);
				e.Effect = DragDropEffects.None;
			}

			this.currentDropView = view;
		}

		// DragDrop event from drop UIElement occurred
		private void OwnerSyntaxEditor_DragDrop(object sender, DragEventArgs e) {
			// Determine the drop point
			Point clientDropPoint = this.ownerSyntaxEditor.PointToClient(new Point(e.X, e.Y));

			// Test for hit
			HitTestInfo hitTestInfo = new HitTestInfo(ownerSyntaxEditor, clientDropPoint, true);
			EditorView view = hitTestInfo.View as EditorView;

			if (view != null) {
				this.PerformDragDrop(view, e);
			}

			// The drop ends the drag, so DragLeave has no view to clean up.
			this.currentDropView = null;
		}

		#endregion
	}
}
