/*
 * Moves dockable toolbars between the four dock areas around the host and floating container
 * forms, both through direct calls and by interactive mouse dragging. A drag begins in
 * ToolBarDragInitialize, which suspends bar layout and hooks mouse events on the drag control.
 * Each mouse move then runs ToolBarDragMouseMove, which hit-tests the dock areas and either
 * re-docks the toolbar into a row or floats it in a container form. ToolBarDragTerminate unhooks
 * the events and resumes layout. Docking, undocking and hiding first detach the toolbar through
 * ToolBarRemoveDockableToolBarFromDockArea, and UpdateAllDockableToolBarDockedStates refreshes the
 * saved docked state that ToolBarRestoreInsideHost later reads.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	public partial class BarManager
	{
		/// <summary>
		/// Docks toolBar at the given edge, row and column; Floating is handed to ToolBarUndock
		/// instead. An active toolbar is first detached from wherever it is, and an inactive one is
		/// only activated, so the toolbar is never in two rows at once.
		/// </summary>
		internal void ToolBarDockTo(DockableToolBar toolBar, DockableToolBarPosition position, int dockedRow, int dockedColumn, bool requiresNewRow)
		{
			if (position == DockableToolBarPosition.Floating)
			{
				ToolBarUndock(toolBar);
				return;
			}
			if (toolBar.Active)
			{
				ToolBarRemoveDockableToolBarFromDockArea(toolBar, true);
			}
			else
			{
				toolBar.SetActive(true);
			}
			BarDockArea barDockArea = GetDockAreaForDockableToolBarPosition(position);
			// Clamps the row to 0..Rows.Count: with 3 rows, -2 becomes 0 and 7 becomes 3, one past
			// the last row, which the next line turns into a new row at the end.
			dockedRow = Math.Max(0, Math.Min(barDockArea.Rows.Count, dockedRow));
			// The index check comes before Rows[dockedRow] so the indexer is never read past the
			// end. A toolbar needing a full row, or a target row already holding a full-row
			// toolbar, also forces a fresh row.
			requiresNewRow |= toolBar.RequiresFullRow || dockedRow >= barDockArea.Rows.Count || barDockArea.Rows[dockedRow].HasFullRowToolBar;
			if (!requiresNewRow)
			{
				barDockArea.Rows[dockedRow].ToolBars.AddInternal(toolBar);
			}
			else
			{
				DockableToolBarRow dockableToolBarRow = new DockableToolBarRow();
				barDockArea.Rows.InsertInternal(dockedRow, dockableToolBarRow);
				dockableToolBarRow.ToolBars.AddInternal(toolBar);
			}
			// Runs after insertion so the stored row number is the index the toolbar really landed
			// at.
			toolBar.SetDockedInfo(position, dockedRow, dockedColumn);
			barDockArea.NotifyCommandLinksUseCachedMeasurement();
			barDockArea.Invalidate(InvalidationLevels.RecalculateAndUpdateAppearanceAndVisual, InvalidationTypes.ExcludeMeasure | InvalidationTypes.ExcludeParentLayout);
			// Inserting a row shifts the indices of the rows after it, so the saved state of every
			// docked toolbar is refreshed, not only this one.
			UpdateAllDockableToolBarDockedStates();
		}

		/// <summary>
		/// Any earlier drag is cancelled first, so at most one set of drag handlers is ever
		/// attached. Returns false without touching state when dragging isn't allowed.
		/// SuspendBarLayout here is balanced by ResumeBarLayout in ToolBarDragTerminate.
		/// </summary>
		internal bool ToolBarDragInitialize(DockableToolBar toolBar, System.Windows.Forms.Control dragToolBarParentControl, DockableToolBar.DragInfo toolBarDragInfo)
		{
			ToolBarDragTerminate(cancel: true);
			if (!toolBarDragInfo.CanDrag)
			{
				return false;
			}
			SuspendBarLayout();
			dragToolBar = toolBar;
			dragControl = dragToolBarParentControl;
			dragInfo = toolBarDragInfo;
			dragToolBarParentControl.MouseDown += OnToolBarMouseDown;
			dragToolBarParentControl.MouseMove += OnToolBarDragMouseMove;
			dragToolBarParentControl.MouseUp += OnToolBarDragMouseUp;
			return true;
		}

		/// <summary>
		/// Runs on each mouse move of an active drag and returns whether the drag is still going
		/// on.
		/// </summary>
		internal bool ToolBarDragMouseMove()
		{
			dragInfo.IsDragging = true;
			// Holding Ctrl turns off docking for this move, so the toolbar can only float.
			dragInfo.CanDrop = (Control.ModifierKeys & Keys.Control) != Keys.Control;
			BarDockArea barDockArea = null;
			BarDockArea nearDockArea = null;
			bool isBeforeLeadingEdge = true;
			// Areas are tested in the order top, bottom, left, right, and the first whose screen
			// rectangle contains the cursor wins. Failing that, nearDockArea records the first
			// area whose rectangle, grown by 30 pixels across its docking edge, contains the
			// cursor.
			Rectangle screenRect = topBarDockArea.RectangleToScreen(topBarDockArea.ClientRectangle);
			if (dragInfo.CanDrop)
			{
				if (dragInfo.CanDockHostTop && screenRect.Contains(Control.MousePosition))
				{
					barDockArea = topBarDockArea;
				}
				else
				{
					if (dragInfo.CanDockHostTop && nearDockArea == null)
					{
						// True when the cursor is on the outer side of the area (above the top
						// area, below the bottom, left of the left, right of the right); for a
						// near hit this later picks row 0 instead of the end. Example: area top at
						// 100, cursor Y 80, inflated span 70..130 contains it and 80 <= 100 gives
						// true.
						isBeforeLeadingEdge = Control.MousePosition.Y <= screenRect.Top;
						screenRect.Inflate(0, 30);
						if (screenRect.Contains(Control.MousePosition))
						{
							nearDockArea = topBarDockArea;
						}
					}
					screenRect = bottomBarDockArea.RectangleToScreen(bottomBarDockArea.ClientRectangle);
					if (dragInfo.CanDockHostBottom && screenRect.Contains(Control.MousePosition))
					{
						barDockArea = bottomBarDockArea;
					}
					else
					{
						if (dragInfo.CanDockHostBottom && nearDockArea == null)
						{
							isBeforeLeadingEdge = Control.MousePosition.Y >= screenRect.Bottom;
							screenRect.Inflate(0, 30);
							if (screenRect.Contains(Control.MousePosition))
							{
								nearDockArea = bottomBarDockArea;
							}
						}
						screenRect = leftBarDockArea.RectangleToScreen(leftBarDockArea.ClientRectangle);
						if (dragInfo.CanDockHostLeft && screenRect.Contains(Control.MousePosition))
						{
							barDockArea = leftBarDockArea;
						}
						else
						{
							if (dragInfo.CanDockHostLeft && nearDockArea == null)
							{
								isBeforeLeadingEdge = Control.MousePosition.X <= screenRect.Left;
								screenRect.Inflate(30, 0);
								if (screenRect.Contains(Control.MousePosition))
								{
									nearDockArea = leftBarDockArea;
								}
							}
							screenRect = rightBarDockArea.RectangleToScreen(rightBarDockArea.ClientRectangle);
							if (dragInfo.CanDockHostRight && screenRect.Contains(Control.MousePosition))
							{
								barDockArea = rightBarDockArea;
							}
							else if (dragInfo.CanDockHostRight && nearDockArea == null)
							{
								isBeforeLeadingEdge = Control.MousePosition.X >= screenRect.Right;
								screenRect.Inflate(30, 0);
								if (screenRect.Contains(Control.MousePosition))
								{
									nearDockArea = rightBarDockArea;
								}
							}
						}
					}
				}
				// A direct hit always beats a near hit.
				if (barDockArea == null)
				{
					barDockArea = nearDockArea;
				}
			}
			bool isRightToLeft = IsRightToLeft;
			if (barDockArea != null)
			{
				BarDockArea previousDockArea = null;
				// A floating toolbar has no row, so it counts as leaving a row empty; ownRowIndex
				// stays -1 unless the toolbar already sits in the target area.
				bool leavesRowEmpty = true;
				bool leavesRowEmptyInTargetArea = false;
				bool isNearHit = barDockArea == nearDockArea;
				int ownRowIndex = -1;
				if (dragToolBar.Row != null)
				{
					leavesRowEmpty = dragToolBar.Row.ToolBars.Count == 1;
					previousDockArea = dragToolBar.Row.DockArea;
					if (previousDockArea == barDockArea)
					{
						ownRowIndex = dragToolBar.Row.Index;
						leavesRowEmptyInTargetArea = leavesRowEmpty;
					}
				}
				bool changesRow = false;
				bool needsNewRow = dragToolBar.RequiresFullRow;
				int targetRowIndex = 0;
				Point point = barDockArea.PointToClient(Control.MousePosition);
				// The element found under the cursor is used as the row to drop into; null means
				// the cursor is over no row.
				DockableToolBarRow dockableToolBarRow = (DockableToolBarRow)((HitTestResult)((IUIElement)barDockArea).HitTest(new PointHitTestParameters(point))).Element;
				if (dockableToolBarRow != null)
				{
					targetRowIndex = dockableToolBarRow.Index;
					// Within 4 pixels of the row's edge on the area's outer side the target moves
					// to the previous row, and a new row is asked for unless the toolbar's old row
					// would vanish anyway. Example: top area, row 2 with top 50, cursor Y 52 makes
					// the target row 1.
					if (!leavesRowEmptyInTargetArea && targetRowIndex > 0 && ((barDockArea == topBarDockArea && point.Y <= dockableToolBarRow.Bounds.Top + 4) || (barDockArea == leftBarDockArea && point.X <= dockableToolBarRow.Bounds.Left + 4) || (barDockArea == bottomBarDockArea && point.Y >= dockableToolBarRow.Bounds.Bottom - 4) || (barDockArea == rightBarDockArea && point.X >= dockableToolBarRow.Bounds.Right - 4)))
					{
						targetRowIndex--;
						needsNewRow |= !leavesRowEmpty;
					}
					// Staying in its own row sends the code to the branch that only updates the
					// column.
					changesRow = targetRowIndex != ownRowIndex;
					if (!needsNewRow && barDockArea.Rows[targetRowIndex].HasFullRowToolBar)
					{
						needsNewRow = true;
						// Example: the toolbar is alone in row 1 and row 2 holds a full-row
						// toolbar; the new row would take row 1's place, so nothing has to move.
						if (ownRowIndex != -1 && leavesRowEmpty && ownRowIndex == targetRowIndex - 1)
						{
							changesRow = false;
						}
					}
				}
				else if (dragToolBar.Position == DockableToolBarPosition.Floating || (isNearHit && !(leavesRowEmptyInTargetArea && (isBeforeLeadingEdge ? ownRowIndex == 0 : ownRowIndex == barDockArea.Rows.Count - 1))))
				{
					// No row under the cursor: a floating toolbar, or a near hit that wouldn't
					// just rebuild the toolbar's own sole edge row, gets a new row at index 0 on
					// the outer side or after the last row otherwise.
					changesRow = true;
					needsNewRow = true;
					targetRowIndex = isBeforeLeadingEdge ? 0 : barDockArea.Rows.Count;
				}
				if (changesRow)
				{
					// Removal can delete the old row, which is why the target index is corrected
					// next. Example: alone in row 1 with target 3, row 1 disappears and the target
					// becomes 2.
					ToolBarRemoveDockableToolBarFromDockArea(dragToolBar, false);
					if (ownRowIndex != -1 && leavesRowEmpty && ownRowIndex < targetRowIndex)
					{
						targetRowIndex--;
					}
					if (needsNewRow)
					{
						dockableToolBarRow = new DockableToolBarRow();
						// Clamped because the removal may have shortened Rows.
						barDockArea.Rows.InsertInternal(Math.Min(targetRowIndex, barDockArea.Rows.Count), dockableToolBarRow);
						dockableToolBarRow.ToolBars.AddInternal(dragToolBar);
					}
					else
					{
						dockableToolBarRow = barDockArea.Rows[Math.Min(targetRowIndex, barDockArea.Rows.Count - 1)];
						dockableToolBarRow.ToolBars.AddInternal(dragToolBar);
					}
					DockableToolBarPosition positionForDockableToolBarDockArea = GetDockableToolBarPositionForDockArea(barDockArea);
					// The column is the cursor position minus the grab offset, measured from the
					// right edge under right-to-left. Example: horizontal area, cursor X 200,
					// XOffsetPercentage 0.25, width 120 gives column 170; vertical areas use Y and
					// height the same way.
					dragToolBar.SetDockedInfo(positionForDockableToolBarDockArea, dockableToolBarRow.Index, (GetOrientationForDockableToolBarPosition(positionForDockableToolBarDockArea) == Orientation.Horizontal) ? ((isRightToLeft ? (((Control)barDockArea).ClientRectangle.Width - point.X) : point.X) - (int)(dragInfo.XOffsetPercentage * dragToolBar.DesiredSize.Width)) : (point.Y - (int)(dragInfo.YOffsetPercentage * dragToolBar.DesiredSize.Height)));
					// Leaving another area means that area must re-lay out its remaining rows;
					// otherwise only the toolbar's new row needs fresh measurement.
					if (previousDockArea != null && previousDockArea != barDockArea)
					{
						previousDockArea.NotifyCommandLinksUseCachedMeasurement();
						previousDockArea.Invalidate(InvalidationLevels.RecalculateAndUpdateAppearanceAndVisual, InvalidationTypes.ExcludeMeasure | InvalidationTypes.ExcludeParentLayout);
					}
					else
					{
						dragToolBar.Row.NotifyCommandLinksUseCachedMeasurement();
					}
					barDockArea.Invalidate(InvalidationLevels.RecalculateAndUpdateAppearanceAndVisual, InvalidationTypes.ExcludeMeasure | InvalidationTypes.ExcludeParentLayout);
					((Control)barDockArea).Parent.PerformLayout();
				}
				else
				{
					// Same row: only the column changes, so just that row is invalidated.
					DockableToolBarPosition positionForDockableToolBarDockArea2 = GetDockableToolBarPositionForDockArea(barDockArea);
					dragToolBar.SetDockedInfo(positionForDockableToolBarDockArea2, dragToolBar.Row.Index, (GetOrientationForDockableToolBarPosition(positionForDockableToolBarDockArea2) == Orientation.Horizontal) ? ((isRightToLeft ? (((Control)barDockArea).ClientRectangle.Width - point.X) : point.X) - (int)(dragInfo.XOffsetPercentage * dragToolBar.DesiredSize.Width)) : (point.Y - (int)(dragInfo.YOffsetPercentage * dragToolBar.DesiredSize.Height)));
					dragToolBar.Row.NotifyCommandLinksUseCachedMeasurement();
					dragToolBar.Row.Invalidate(InvalidationLevels.RecalculateAndUpdateAppearanceAndVisual, InvalidationTypes.ExcludeMeasure | InvalidationTypes.ExcludeParentLayout);
				}
			}
			else if (dragInfo.CanFloat)
			{
				// A container form kept in floatingContainerForm is taken over and the field
				// cleared, so ToolBarDragTerminate won't close it; otherwise the toolbar's own
				// form, if any, is used.
				DockableToolBarFloatingContainerForm dockableToolBarFloatingContainerForm = floatingContainerForm;
				if (dockableToolBarFloatingContainerForm != null)
				{
					floatingContainerForm = null;
				}
				else
				{
					dockableToolBarFloatingContainerForm = dragToolBar.FloatingContainerForm;
				}
				// A toolbar that is already floating keeps its form; a docked one is detached
				// first.
				if (dragToolBar.Active && dragToolBar.Position != DockableToolBarPosition.Floating)
				{
					ToolBarRemoveDockableToolBarFromDockArea(dragToolBar, true);
				}
				if (dockableToolBarFloatingContainerForm != null)
				{
					dockableToolBarFloatingContainerForm.ToolBar = dragToolBar;
				}
				else
				{
					// Owned by the host form and mirrored to match the manager's right-to-left
					// setting.
					dockableToolBarFloatingContainerForm = new DockableToolBarFloatingContainerForm(this, dragToolBar);
					dockableToolBarFloatingContainerForm.Owner = hostForm;
					dockableToolBarFloatingContainerForm.RightToLeft = isRightToLeft ? RightToLeft.Yes : RightToLeft.No;
				}
				// Keeps the grab point under the cursor; under right-to-left the offset is
				// mirrored. Example: cursor X 500, width 200, XOffsetPercentage 0.25 gives X 450,
				// or 350 under right-to-left.
				dockableToolBarFloatingContainerForm.Location = new Point(Control.MousePosition.X - (int)((isRightToLeft ? (1.0 - dragInfo.XOffsetPercentage) : dragInfo.XOffsetPercentage) * dockableToolBarFloatingContainerForm.ClientRectangle.Width), Control.MousePosition.Y - (int)(dragInfo.YOffsetPercentage * dockableToolBarFloatingContainerForm.ClientRectangle.Height));
				if (!dockableToolBarFloatingContainerForm.Visible)
				{
					dockableToolBarFloatingContainerForm.Show();
				}
			}
			// dragInfo may have been cleared by handlers run during this move, for example when a form
			// was closed.
			return dragInfo?.IsDragging ?? false;
		}

		private void EndToolBarDrag()
		{
			ToolBarDragTerminate(cancel: false);
		}

		/// <summary>
		/// Does nothing when no drag is active. dragInfo is cleared first so a nested call during
		/// the teardown returns at once. Saved docked states are refreshed only when the drag ends
		/// normally, not on cancel.
		/// </summary>
		internal void ToolBarDragTerminate(bool cancel)
		{
			if (dragInfo == null)
			{
				return;
			}
			dragInfo = null;
			dragControl.Capture = false;
			if (dragControl is IUIControl)
			{
				((IUIControl)dragControl).MouseCaptureElement = null;
			}
			dragControl.MouseDown -= OnToolBarMouseDown;
			dragControl.MouseMove -= OnToolBarDragMouseMove;
			dragControl.MouseUp -= OnToolBarDragMouseUp;
			if (floatingContainerForm != null)
			{
				// A kept container form that never became visible again is unused, so it is
				// closed.
				if (!floatingContainerForm.Visible)
				{
					floatingContainerForm.Close();
				}
				floatingContainerForm = null;
			}
			if (!cancel)
			{
				UpdateAllDockableToolBarDockedStates();
			}
			dragToolBar = null;
			dragControl = null;
			ResumeBarLayout();
		}

		/// <summary>
		/// Always returns true. Only a temporary toolbar hidden by the user leaves the collection;
		/// hiding one from code keeps it for reuse, as ToolBarTearOff does.
		/// </summary>
		internal bool ToolBarHide(DockableToolBar toolBar, bool force, bool fromUser)
		{
			ToolBarRemoveDockableToolBarFromDockArea(toolBar, invalidate: true);
			toolBar.SetActive(false);
			if (fromUser && toolBar.CreationStyle == DockableToolBarCreationStyle.Temporary && dockableToolBars.Contains(toolBar))
			{
				dockableToolBars.Remove(toolBar);
			}
			return true;
		}

		/// <summary>
		/// Child popups are closed first. A row left with no toolbars is removed, which shifts the
		/// indices of rows after it.
		/// </summary>
		private void ToolBarRemoveDockableToolBarFromDockArea(DockableToolBar toolBar, bool invalidate)
		{
			BarPopupManager.Instance.CloseChildPopup(toolBar, BarPopupCloseReason.CloseCalled, false, false);
			DockableToolBarRow row = toolBar.Row;
			if (row != null)
			{
				BarDockArea barDockArea = row.DockArea;
				row.ToolBars.RemoveInternal(toolBar);
				if (row.ToolBars.Count == 0)
				{
					barDockArea.Rows.RemoveInternal(row);
				}
				if (invalidate)
				{
					barDockArea.Invalidate(InvalidationLevels.RecalculateAndUpdateAppearanceAndVisual, InvalidationTypes.ExcludeMeasure | InvalidationTypes.ExcludeParentLayout);
				}
			}
			else if (toolBar.FloatingContainerForm != null)
			{
				DockableToolBarFloatingContainerForm floatingContainerForm = toolBar.FloatingContainerForm;
				// A form that is already closing is left to finish. While a drag is active the
				// form is hidden and emptied rather than closed.
				if (!floatingContainerForm.IsClosing)
				{
					if (dragToolBar != null)
					{
						floatingContainerForm = floatingContainerForm;
						floatingContainerForm.Hide();
						floatingContainerForm.ToolBar = null;
					}
					else
					{
						floatingContainerForm.Close();
					}
					toolBar.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Docked toolbars return to their remembered spot inside the host; floating ones get a new
		/// container form.
		/// </summary>
		internal void ToolBarRestore(DockableToolBar toolBar)
		{
			if (toolBar.Position != DockableToolBarPosition.Floating)
			{
				ToolBarRestoreInsideHost(toolBar);
			}
			else
			{
				ToolBarUndock(toolBar);
			}
		}

		/// <summary>
		/// Tries saved neighbours in order: same-row toolbars after it (scanned from the end),
		/// same-row toolbars before it, then toolbars in later and earlier rows. Only a neighbour
		/// that is active, in a row and at the same edge counts; failing all, the saved row and
		/// column are used.
		/// </summary>
		internal void ToolBarRestoreInsideHost(DockableToolBar toolBar)
		{
			DockableToolBarDockedStateInfo toolBarDockedStateInfo = toolBar.DockedStateInfo;
			if (toolBarDockedStateInfo != null)
			{
				for (int index = toolBarDockedStateInfo.SameRowAfter.Count - 1; index >= 0; index--)
				{
					DockableToolBar dockableToolBar = dockableToolBars.GetDockableToolBarFromGuid(toolBarDockedStateInfo.SameRowAfter[index]);
					if (dockableToolBar != null && dockableToolBar.Active && dockableToolBar.Row != null && dockableToolBar.Position == toolBarDockedStateInfo.Position)
					{
						// Placed right of the neighbour. Example: neighbour column 40 and saved
						// column 30 give column 41.
						ToolBarDockTo(toolBar, toolBarDockedStateInfo.Position, dockableToolBar.Row.Index, Math.Max(dockableToolBar.DockedColumn + 1, toolBarDockedStateInfo.DockedColumn), requiresNewRow: false);
						return;
					}
				}
				for (int index = 0; index < toolBarDockedStateInfo.SameRowBefore.Count; index++)
				{
					DockableToolBar dockableToolBar = dockableToolBars.GetDockableToolBarFromGuid(toolBarDockedStateInfo.SameRowBefore[index]);
					if (dockableToolBar != null && dockableToolBar.Active && dockableToolBar.Row != null && dockableToolBar.Position == toolBarDockedStateInfo.Position)
					{
						ToolBarDockTo(toolBar, toolBarDockedStateInfo.Position, dockableToolBar.Row.Index, Math.Min(dockableToolBar.DockedColumn - 1, toolBarDockedStateInfo.DockedColumn), requiresNewRow: false);
						return;
					}
				}
				for (int index = toolBarDockedStateInfo.DifferentRowAfter.Count - 1; index >= 0; index--)
				{
					DockableToolBar dockableToolBar = dockableToolBars.GetDockableToolBarFromGuid(toolBarDockedStateInfo.DifferentRowAfter[index]);
					if (dockableToolBar != null && dockableToolBar.Active && dockableToolBar.Row != null && dockableToolBar.Position == toolBarDockedStateInfo.Position)
					{
						// A new row directly after the neighbour's row.
						ToolBarDockTo(toolBar, toolBarDockedStateInfo.Position, dockableToolBar.Row.Index + 1, toolBarDockedStateInfo.DockedColumn, requiresNewRow: true);
						return;
					}
				}
				for (int index = 0; index < toolBarDockedStateInfo.DifferentRowBefore.Count; index++)
				{
					DockableToolBar dockableToolBar = dockableToolBars.GetDockableToolBarFromGuid(toolBarDockedStateInfo.DifferentRowBefore[index]);
					if (dockableToolBar != null && dockableToolBar.Active && dockableToolBar.Row != null && dockableToolBar.Position == toolBarDockedStateInfo.Position)
					{
						// A new row at the neighbour's index, which pushes the neighbour's row one
						// index further.
						ToolBarDockTo(toolBar, toolBarDockedStateInfo.Position, dockableToolBar.Row.Index, toolBarDockedStateInfo.DockedColumn, requiresNewRow: true);
						return;
					}
				}
			}
			ToolBarDockTo(toolBar, toolBarDockedStateInfo.Position, toolBarDockedStateInfo.DockedRow, toolBarDockedStateInfo.DockedColumn, requiresNewRow: false);
		}

		/// <summary>
		/// Tears a popup's command links off into a floating toolbar and starts dragging it right
		/// away.
		/// </summary>
		internal void ToolBarTearOff(IBarPopupCommandLink ownerCommandLink)
		{
			string stringValue = "DockableToolBar";
			if (ownerCommandLink.TearOffDockableToolBarKey != null && ownerCommandLink.TearOffDockableToolBarKey.Length > 0)
			{
				stringValue = ownerCommandLink.TearOffDockableToolBarKey;
			}
			string fullName = ((BarCommandLink)ownerCommandLink).CommandCore.FullName;
			DockableToolBar x = null;
			// Searches from the end for a toolbar already made from this command and reuses it,
			// hiding it first if it is showing.
			for (int index = dockableToolBars.Count - 1; index >= 0; index--)
			{
				if (dockableToolBars[index].TearOffCommandFullName == fullName)
				{
					x = dockableToolBars[index];
					if (x.Active)
					{
						ToolBarHide(x, force: true, fromUser: false);
					}
					break;
				}
			}
			if (x == null)
			{
				// A new toolbar is temporary, so hiding it from the user side drops it from the
				// collection; both link lists get copies of the popup's links.
				x = new DockableToolBar(stringValue);
				x.CreationStyle = DockableToolBarCreationStyle.Temporary;
				x.TearOffCommandFullName = fullName;
				x.CommandLinks.AddRange(ownerCommandLink.CommandLinks.CloneToArray());
				x.DefaultCommandLinks.AddRange(ownerCommandLink.CommandLinks.CloneToArray());
				dockableToolBars.Add(x);
			}
			x.Position = DockableToolBarPosition.Floating;
			x.FloatingLocation = Control.MousePosition;
			// The tear-off event is raised before activation, while the toolbar is set up but not
			// yet shown.
			OnMenuTearOff(new BarControlEventArgs(x));
			x.Active = true;
			Size size = x.ScreenBounds.Size;
			// The drag rectangle is centred horizontally on the cursor with its top 5 pixels above
			// it.
			DockableToolBar.DragInfo dragInfo = new DockableToolBar.DragInfo(x.BarManager.DesignModeInternal, true, false, false, false, false, true, new Rectangle(Control.MousePosition.X - size.Width / 2, Control.MousePosition.Y - 5, size.Width, size.Height), false);
			ToolBarDragInitialize(x, x.FloatingContainerForm.Controls[0], dragInfo);
			// Capturing the mouse on the new form's first control keeps mouse moves flowing to the
			// drag handlers after the popup closes.
			x.FloatingContainerForm.Controls[0].Capture = true;
		}

		/// <summary>
		/// Always creates a new container form, placed at the toolbar's saved floating location and
		/// owned by the host form.
		/// </summary>
		internal void ToolBarUndock(DockableToolBar toolBar)
		{
			bool isRightToLeft = toolBar.IsRightToLeft;
			if (toolBar.Active)
			{
				ToolBarRemoveDockableToolBarFromDockArea(toolBar, invalidate: true);
			}
			else
			{
				toolBar.SetActive(true);
			}
			DockableToolBarFloatingContainerForm x = new DockableToolBarFloatingContainerForm(this, toolBar);
			x.Location = toolBar.FloatingLocation;
			x.Owner = hostForm;
			x.RightToLeft = isRightToLeft ? RightToLeft.Yes : RightToLeft.No;
			x.Show();
		}

		/// <summary>
		/// Skipped while loading. Each active docked toolbar gets its current row index rewritten,
		/// since rows may have been added or removed, and then its saved neighbour state updated.
		/// </summary>
		internal void UpdateAllDockableToolBarDockedStates()
		{
			if (isLoading)
			{
				return;
			}
			IEnumerator enumerator = dockableToolBars.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DockableToolBar dockableToolBar = (DockableToolBar)enumerator.Current;
					if (!dockableToolBar.Active || dockableToolBar.Position == DockableToolBarPosition.Floating || dockableToolBar.Row == null)
					{
						continue;
					}
					dockableToolBar.SetDockedInfo(dockableToolBar.Position, dockableToolBar.Row.Index, dockableToolBar.DockedColumn);
					dockableToolBar.DockedStateInfo.Update(dockableToolBar);
				}
			}
			finally
			{
				// Disposes the enumerator the same way a foreach loop would.
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
		}
	}
}
