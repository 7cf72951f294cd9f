using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

/// <summary>
/// Manages the creation of dockable windows within a container. 
/// </summary>
public partial class DockManager : Component, IDockObject, System.Windows.Forms.IMessageFilter, ISupportInitialize, IWeakEventListener {

	/// <summary>
	/// Shows the requested outer dock guides and hides the others.
	/// </summary>
	/// <param name="owner">The object that owns the guides.</param>
	/// <param name="bounds">The target bounds in screen coordinates to show the guides within.</param>
	/// <param name="showLeft">Whether to show the left guide.</param>
	/// <param name="showTop">Whether to show the top guide.</param>
	/// <param name="showRight">Whether to show the right guide.</param>
	/// <param name="showBottom">Whether to show the bottom guide.</param>
	/// <returns>
	/// <see langword="true" /> if any guide was shown; otherwise <see langword="false" />.
	/// </returns>
	private bool DrawGuideShow(object owner, Rectangle bounds, bool showLeft, bool showTop, bool showRight, bool showBottom) {
		// With dock guides turned off nothing is shown or hidden and the result is false.
		if (DockGuideStyleInternal == DockGuideStyle.None)
			return false;

		var returnValue = false;
		lock (dockGuideFormsLock) {
			// Every side is handled on each call, so a guide left visible by an earlier call is
			// hidden when its flag is now false.
			if (showLeft)
				returnValue |= ShowToolWindowDockGuideForm(DockGuideTypes.LeftOuter, owner, bounds, true);
			else
				HideDockGuideForm(DockStyle.Left);

			if (showTop)
				returnValue |= ShowToolWindowDockGuideForm(DockGuideTypes.TopOuter, owner, bounds, true);
			else
				HideDockGuideForm(DockStyle.Top);

			if (showRight)
				returnValue |= ShowToolWindowDockGuideForm(DockGuideTypes.RightOuter, owner, bounds, true);
			else
				HideDockGuideForm(DockStyle.Right);

			if (showBottom)
				returnValue |= ShowToolWindowDockGuideForm(DockGuideTypes.BottomOuter, owner, bounds, true);
			else
				HideDockGuideForm(DockStyle.Bottom);
		}

		return returnValue;
	}

	/// <summary>
	/// Shows the guide form that matches the specified guide type.
	/// </summary>
	/// <param name="guideType">The type of guide to show.</param>
	/// <param name="owner">The object that owns the guide.</param>
	/// <param name="bounds">The target bounds in screen coordinates to show the guide within.</param>
	/// <param name="snapShadow">The value passed on to the guide form.</param>
	/// <returns><see langword="true" /> if a guide form was shown; otherwise <see langword="false" />.</returns>
	private bool ShowToolWindowDockGuideForm(DockGuideTypes guideType, object owner, Rectangle bounds, bool snapShadow) {
		lock (dockGuideFormsLock) {
			DockGuideForm guideForm;
			// Masks are tested in left, top, right, bottom order, so a type combining several
			// outer flags resolves to the first match; a type with no outer flag falls through to
			// the fill guide.
			if ((guideType & DockGuideTypes.LeftOuter) == DockGuideTypes.LeftOuter)
				guideForm = GetOrCreateDockGuideForm(DockStyle.Left, true);
			else if ((guideType & DockGuideTypes.TopOuter) == DockGuideTypes.TopOuter)
				guideForm = GetOrCreateDockGuideForm(DockStyle.Top, true);
			else if ((guideType & DockGuideTypes.RightOuter) == DockGuideTypes.RightOuter)
				guideForm = GetOrCreateDockGuideForm(DockStyle.Right, true);
			else if ((guideType & DockGuideTypes.BottomOuter) == DockGuideTypes.BottomOuter)
				guideForm = GetOrCreateDockGuideForm(DockStyle.Bottom, true);
			else
				guideForm = GetOrCreateDockGuideForm(DockStyle.Fill, true);

			if (guideForm != null) {
				guideForm.Show(guideType, owner, bounds, snapShadow);
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Shows a floating hint horizontally centered on the mouse position.
	/// </summary>
	/// <param name="size">The size of the hint.</param>
	/// <param name="dpi">The device DPI to use.</param>
	private void ShowFloatingHintAtCursor(Size size, int dpi) {
		var mousePosition = Control.MousePosition;
		// The hint is centered horizontally on the cursor and its top sits 10 pixels above it.
		var offsetX = size.Width / 2;
		var offsetY = 10;
		var location = new Point(mousePosition.X - offsetX, mousePosition.Y - offsetY);
		var bounds = new Rectangle(location, size);
		PositionReversibleArea(bounds, dockHintStyle, DockStyle.None, dpi, true);
	}

	/// <summary>
	/// Shows a floating hint placed relative to the mouse position by the drag offset.
	/// </summary>
	/// <param name="size">The size of the hint.</param>
	/// <param name="useMagneticBounds">Whether the bounds may snap to magnetic targets.</param>
	/// <param name="dpi">The device DPI to use.</param>
	private void ShowFloatingHintAtDragOffset(Size size, bool useMagneticBounds, int dpi) {
		int offsetX, offsetY;
		// The offsets are copied out under the lock so the rest of the work runs without holding
		// it; with no drag state nothing is shown.
		lock (dragInfoLock) {
			if (toolWindowDragInfo == null)
				return;

			// The offsets keep the grab point at the same relative position within the hint as it
			// had in the dragged window; for example, 0.25 of a width of 400 puts the cursor 100
			// pixels from the hint's left edge.
			offsetX = (int)(toolWindowDragInfo.XOffsetPercentage * size.Width);
			offsetY = (int)(toolWindowDragInfo.YOffsetPercentage * size.Height);
		}

		var mousePosition = Control.MousePosition;
		var location = new Point(mousePosition.X - offsetX, mousePosition.Y - offsetY);
		var bounds = new Rectangle(location, size);
		// Snapping is tried only when requested and magnetismSnapDistance is positive, and only while dragSourceForm is set.
		if (useMagneticBounds && magnetismSnapDistance > 0) {
			lock (dragSourceLock) {
				if (dragSourceForm != null)
					bounds = GetMagneticTargetBounds(dragSourceForm, bounds, hostedForms);
			}
		}

		PositionReversibleArea(bounds, dockHintStyle, DockStyle.None, dpi, true);
	}

	/// <summary>
	/// Shows the hint for a docked drop.
	/// </summary>
	/// <param name="operationType">The dock operation type.</param>
	/// <param name="dockStyle">The side to dock to.</param>
	private void ShowDockedHint(DockOperationType operationType, DockStyle dockStyle) {
		Rectangle bounds;
		if (operationType == DockOperationType.Attach) {
			lock (dragInfoLock) {
				if (toolWindowDragInfo == null)
					return;

				bounds = toolWindowDragInfo.HostContainerInnerDockBounds;
			}

			// Attach uses the container's inner dock bounds as they are, not a size computed from
			// the docked size.
			PositionReversibleArea(bounds, dockHintStyle, DockStyle.Top, null, false);
		}
		else {
			lock (dragInfoLock) {
				if (toolWindowDragInfo == null)
					return;

				bounds = GetDesiredBoundsFromDragAction(toolWindowDragInfo.DockedSize, toolWindowDragInfo.DragStartDeviceDpi, dockStyle, IsValidInnerDockOperationType(toolWindowDragInfo.DockOperationType), false);
			}

			PositionReversibleArea(bounds, dockHintStyle, DockStyle.None, null, false);
		}
	}

	/// <summary>
	/// Shows the hint over the tab strip of the specified <see cref="TabbedMdiContainer"/>.
	/// </summary>
	/// <param name="tabbedMdiContainer">The <see cref="TabbedMdiContainer"/> to show the hint for.</param>
	/// <param name="orientation">The orientation of a new split, if any.</param>
	private void ShowTabbedMdiContainerHint(TabbedMdiContainer tabbedMdiContainer, Orientation? orientation) {
		if (tabbedMdiContainer == null)
			throw new ArgumentNullException(nameof(tabbedMdiContainer));

		// Tab strip bounds are client coordinates and are converted to screen coordinates before
		// use.
		var bounds = tabbedMdiContainer.RectangleToScreen(tabbedMdiContainer.TabStripBounds(false));
		DockStyle dockStyle;
		if (orientation.HasValue) {
			dockStyle = DockStyle.None;
			var splitterExtent = DockRendererResolved.SplitterExtent;
			if (orientation.Value == Orientation.Horizontal) {
				// The new split takes the lower part of the strip: half of what remains after one
				// splitter extent, plus the splitter gap above it. For a height of 30 and an
				// extent of 4, the offset is 13 and the hint starts 17 below the top with height
				// 13.
				var offset = (bounds.Height - splitterExtent) / 2;
				bounds = new Rectangle(bounds.Left, bounds.Top + splitterExtent + offset, bounds.Width, bounds.Height - splitterExtent - offset);
			}
			else {
				// Same split along the width: for a width of 200 and an extent of 4, the offset is
				// 98 and the hint starts 102 from the left with width 98.
				var offset = (bounds.Width - splitterExtent) / 2;
				bounds = new Rectangle(bounds.Left + splitterExtent + offset, bounds.Top, bounds.Width - splitterExtent - offset, bounds.Height);
			}
		}
		else {
			dockStyle = DockStyle.Top;
		}

		PositionReversibleArea(bounds, dockHintStyle, dockStyle, null, false);
	}

	/// <summary>
	/// Finds the child control at the specified deviceScreenPoint, typically mouse position.
	/// </summary>
	/// <param name="source">The parent control.</param>
	/// <param name="nestLevel">The nest level.</param>
	/// <param name="deviceScreenPoint">The point in screen coordinates.</param>
	/// <returns>The nested child control.</returns>
	private static Control? FindChildAtPoint(Control source, int nestLevel, Point deviceScreenPoint) {
		// The point stays in screen coordinates through the recursion; each level converts it to
		// its own client coordinates.
		var point = source.PointToClient(deviceScreenPoint);
		// Invisible and transparent children are skipped so the point falls through to whatever is
		// drawn behind them.
		var child = source.GetChildAtPoint(point, GetChildAtPointSkip.Invisible | GetChildAtPointSkip.Transparent);

		// Recursion stops after ten levels below the starting control; the deepest control found
		// by then is returned even if it has children under the point.
		if (nestLevel < 10 && child != null) {
			var next = FindChildAtPoint(child, nestLevel + 1, deviceScreenPoint);
			// A child with no visible, non-transparent descendant under the point is itself the
			// answer, so the search keeps the last control actually hit.
			if (next is not null)
				child = next;
		}

		return child;
	}

	/// <summary>
	/// Forwards drop target requests to the dock manager.
	/// </summary>
	private class dockDropTargetSource(DockManager manager) : IDockDropTargetSource {
		private readonly DockManager dockManager = manager ?? throw new ArgumentNullException(nameof(manager));

		/// <summary>
		/// Called when the drag was canceled.
		/// </summary>
		void IDockDropTargetSource.CancelDrag() => dockManager.ToolWindowDragTerminate(true);

		/// <summary>
		/// Hides the dock guides.
		/// </summary>
		void IDockDropTargetSource.HideDockGuides() => dockManager.ToolWindowDragHideDockGuides();
	}
}
