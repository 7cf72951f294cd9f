using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Versioning;
using System.Security;
using System.Windows.Forms;

#pragma warning disable 1591

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	public partial class DockManager : Component, IDockObject, IMessageFilter, ISupportInitialize, IWeakEventListener {

		/// <summary>
		/// Handles the Click event for an "Auto Hide" context item.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void AutoHideContextItem_Click(object sender, EventArgs e) {
			// A menu item whose Tag is not a TabbedMdiWindow is ignored, so no command runs.
			TabbedMdiWindow TabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as TabbedMdiWindow;
			if (TabbedMdiWindow == null) return;
			ExecuteTabbedMdiWindowContextMenuItem(TabbedMdiWindow, TabbedMdiWindowContextMenuItemType.AutoHide);
		}
		
		/// <summary>
		/// Handles the Click event for a "Dockable" context item.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void DockableContextItem_Click(object sender, EventArgs e) {
			TabbedMdiWindow TabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as TabbedMdiWindow;
			if (TabbedMdiWindow == null) return;
			ExecuteTabbedMdiWindowContextMenuItem(TabbedMdiWindow, TabbedMdiWindowContextMenuItemType.Dockable);
		}
		
		/// <summary>
		/// Handles the Click event for the "Floating" context item.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void FloatingContextItem_Click(object sender, EventArgs e) {
			TabbedMdiWindow TabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as TabbedMdiWindow;
			if (TabbedMdiWindow == null) return;
			ExecuteTabbedMdiWindowContextMenuItem(TabbedMdiWindow, TabbedMdiWindowContextMenuItemType.Floating);
		}

		/// <summary>
		/// Handles the Click event for a "Move To Next Tabbed Mdi Container" context item.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void MoveToNextTabbedMdiContainerContextItem_Click(object sender, EventArgs e) {
			TabbedMdiWindow TabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as TabbedMdiWindow;
			if (TabbedMdiWindow == null) return;
			ExecuteTabbedMdiWindowContextMenuItem(TabbedMdiWindow, TabbedMdiWindowContextMenuItemType.MoveToNextTabbedMdiContainer);
		}
		
		/// <summary>
		/// Handles the Click event for a "Move To Previous Tabbed Mdi Container" context item.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void MoveToPreviousTabbedMdiContainerContextItem_Click(object sender, EventArgs e) {
			TabbedMdiWindow TabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as TabbedMdiWindow;
			if (TabbedMdiWindow == null) return;
			ExecuteTabbedMdiWindowContextMenuItem(TabbedMdiWindow, TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer);
		}

		/// <summary>
		/// Handles the Click event for a "New Horizontal Tabbed Mdi Container" context item.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void NewHorizontalTabbedMdiContainerContextItem_Click(object sender, EventArgs e) {
			TabbedMdiWindow TabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as TabbedMdiWindow;
			if (TabbedMdiWindow == null) return;
			ExecuteTabbedMdiWindowContextMenuItem(TabbedMdiWindow, TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer);
		}
		
		/// <summary>
		/// Handles the Click event for a "New Vertical Tabbed Mdi Container" context item.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void NewVerticalTabbedMdiContainerContextItem_Click(object sender, EventArgs e) {
			TabbedMdiWindow TabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as TabbedMdiWindow;
			if (TabbedMdiWindow == null) return;
			ExecuteTabbedMdiWindowContextMenuItem(TabbedMdiWindow, TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer);
		}
		
		/// <summary>
		/// Handles the Click event for an "Show" context item.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void ShowHideContextItem_Click(object sender, EventArgs e) {
			((ToolWindow)((ToolStripMenuItem)sender).Tag).Activate();
		}

		/// <summary>
		/// Handles the Click event for a "TabbedDocument" context item.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void TabbedDocumentContextItem_Click(object sender, EventArgs e) {
			TabbedMdiWindow TabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as TabbedMdiWindow;
			if (TabbedMdiWindow == null) return;
			ExecuteTabbedMdiWindowContextMenuItem(TabbedMdiWindow, TabbedMdiWindowContextMenuItemType.TabbedDocument);
		}

		/// <summary>
		/// Handles the DesignerHost Deactivate event.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void DesignerHost_Deactivate(object sender, EventArgs e) {
			// At design time, deactivation leaves any drag alone.
			if (DesignMode) return;

			// All drag state changes happen under uiObjectLock, so mouse events and designer deactivation
			// cannot interleave partway through a drag update.
			lock (uiObjectLock) {
                // A drag only ends when one is actually in progress. Deactivating when toolWindowDragInfo is null
                // or idle does nothing.
                if (toolWindowDragInfo?.IsDragging ?? false)
                    ToolWindowDragTerminate(true);
			}
		}

		/// <summary>
		/// Handles the MouseUp event for an drag source control.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void DragSource_MouseUp(object sender, MouseEventArgs e) {
			lock (uiObjectLock) {
				if (toolWindowDragInfo?.IsDragging ?? false)
					EndToolWindowDrag();
			}
		}
		
		/// <summary>
		/// Handles the MouseMove event for an drag source control.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void DragSource_MouseMove(object sender, MouseEventArgs e) {
			lock (uiObjectLock)
				ToolWindowDragMouseMove();
		}

		/// <summary>
		/// Handles the MouseDown event for an drag source control.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void DragSource_MouseDown(object sender, MouseEventArgs e) {
			// Only a left-button press starts a tool window drag.
			if (e.Button != MouseButtons.Left) return;

			lock (uiObjectLock)
				ToolWindowDragMouseMove();
		}

		/// <summary>
		/// Gets the <see cref="Control"/> under the mouse pointer.
		/// </summary>
		/// <returns>A <see cref="Control"/> or <see langword="null"/> if the form has no controls.</returns>
		private Control GetControlUnderMouse() {
			return GetControlUnderPoint(Control.MousePosition);
		}

		/// <summary>
		/// Returns the control at a specific point.
		/// </summary>
		/// <param name="point">The point to check.</param>
		/// <returns>A <see cref="Control"/> instance or <see langword="null"/>.</returns>
		private Control GetControlUnderPoint(Point point) {
			// At design time, the host container's children are hit-tested directly. This returns
			// null when there is no host container.
			if (DesignMode) {
				if (HostContainerControl == null) return null;
				return FindChildAtPoint(HostContainerControl, 0, point);
			}
			else {
				// WindowFromPoint can return a native child window that has no managed Control.
				// The loop walks up through the parents until it finds a managed one, or returns
				// null at the top.
				IntPtr handle = NativeMethods.WindowFromPoint(new NativeMethods.POINT(point));
				while (handle != IntPtr.Zero) {
					Control control = Control.FromHandle(handle);
					if (control != null) return control;
					handle = NativeMethods.GetParent(handle);
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the auto-hide tab strip panel or dock container of this manager that holds the mouse capture.
		/// </summary>
		/// <returns>The <see cref="Control"/> that holds the mouse capture, or <see langword="null"/> if none does.</returns>
		private Control GetMouseCapturedByDockContainer() {
			foreach (Control control in new Control[] { autoHideTabStripPanelLeft, autoHideTabStripPanelTop, autoHideTabStripPanelRight, autoHideTabStripPanelBottom }) {
				if ((control != null) && control.Capture) return control;
			}

			if (parentContainer != null) {
				foreach (Control control in parentContainer.Controls) {
					if ((control is DockContainer) && control.Capture) return control;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets whether one of the tool windows of this manager holds the mouse capture.
		/// </summary>
		/// <returns><see langword="true"/> if a tool window holds the mouse capture; otherwise, <see langword="false"/>.</returns>
		private bool IsMouseCapturedByToolWindow() {
			foreach (ToolWindow toolWindow in toolWindows) {
				if (toolWindow.Capture) return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the closest <see cref="DockContainer"/> found in the <see cref="Control"/> under the specified point related to the current <see cref="DockManager"/> instance.
		/// </summary>
		/// <returns>A <see cref="DockContainer"/> or <see langword="null"/> if the container form has no <see cref="DockContainer"/> instance.</returns>
		private DockContainer GetDockContainerUnderMouse() {
			Control control = GetControlUnderMouse();
			// The search walks up from the control under the mouse. It only stops at a
			// DockContainer owned by this manager that is a tool window container or an inner fill
			// container; other containers are passed over.
			while (control != null) {
				// Get a Dock Container for this control
				DockContainer dockContainer = control as DockContainer;
				if ((dockContainer != null) && (dockContainer.DockManager == this)) {
					if (dockContainer.DockObjectType == DockObjectType.ToolWindowContainer) return dockContainer;
					if (dockContainer.DockObjectType == DockObjectType.InnerFillContainer) return dockContainer;
				}
				control = control.Parent;
			}

			return null;
		}
		
		
		/// <summary>
		/// Gets a rectangle that represents the desired bounds for a dock container being created because of the user's drag action.
		/// </summary>
		/// <param name="parentContainer">The parent <see cref="Control"/>.</param>
		/// <param name="initialDockContainerSize">The initial <see cref="Size"/> of the dock container.</param>
		/// <param name="initialDockContainerDeviceDpi">The device DPI that applies to the <paramref name="initialDockContainerSize"/> value.</param>
		/// <param name="dockStyle">The <see cref="DockStyle"/>.</param>
		/// <param name="isNested">Whether the dock container is being created or is being inserted into an existing dock container.</param>
		/// <returns>A <see cref="Rectangle"/>.</returns>
		private Rectangle GetDesiredBoundsFromDragAction(Control parentContainer, Size initialDockContainerSize,
				int initialDockContainerDeviceDpi, DockStyle dockStyle, bool isNested) {

			// Get client rectangle dimensions for an inner fill container or the parent control
			Rectangle client = (parentContainer is DockContainer dockContainer) ? dockContainer.ClientRectangleNoOuterSplitter : parentContainer.ClientRectangle;
			
			int width = client.Width;
			int height = client.Height;

            // All pixel constants are scaled to the parent's DPI, and the stored initial size is
            // rescaled from the DPI it was recorded at. Without this, a size saved on one monitor
            // would be wrong on another with a different DPI.
            int deviceDpi = DpiHelper.GetDeviceDpi(parentContainer);
            int splitterExtent = DpiHelper.ScaleInt32(this.DockRendererResolved.SplitterExtent, deviceDpi);	// Get splitter extent
			int dockContainerMinimumSize = DpiHelper.ScaleInt32(DefaultDockContainerExtremeMinimumExtent, deviceDpi);

            Size adjustedInitialDockContainerSize = DpiHelper.RescaleSize(initialDockContainerSize, initialDockContainerDeviceDpi, deviceDpi);
			// The initial size grows by one splitter extent and is then capped; subtracting the
			// splitter afterwards leaves room for it, so a fitting request keeps its own size. For
			// example, with a client width of 800, an initial width of 200 and a splitter of 4, a
			// new container gets Min(204, 400) - 4 = 200.
			if (dockStyle == DockStyle.Left || dockStyle == DockStyle.Right) {
				// When nested, the cap keeps at least the minimum extent for the existing content,
				// but the cap itself never drops below the minimum extent. So a very small client
				// can still yield a width larger than the space that remains.
				if (isNested)
					width = Math.Min(adjustedInitialDockContainerSize.Width + splitterExtent, Math.Max(dockContainerMinimumSize, width - dockContainerMinimumSize));
				else
					width = Math.Min(adjustedInitialDockContainerSize.Width + splitterExtent, width / 2);
				width -= splitterExtent;
			}
			else {
				if (isNested)
					height = Math.Min(adjustedInitialDockContainerSize.Height + splitterExtent, Math.Max(dockContainerMinimumSize, height - dockContainerMinimumSize));
				else
					height = Math.Min(adjustedInitialDockContainerSize.Height + splitterExtent, height / 2);
				height -= splitterExtent;
			}

			Point parentLocation;
			switch (dockStyle) {
				case DockStyle.Bottom:
					// Bottom and right docking anchor the rectangle to the far edge by subtracting
					// the computed extent. Left, top and any other style anchor it to the client
					// origin.
					parentLocation = new Point(client.Left, client.Bottom - height);
					break;
				case DockStyle.Right:
					parentLocation = new Point(client.Right - width, client.Top);
					break;
				default:
					parentLocation = new Point(client.Left, client.Top);
					break;
			}
			// The location is computed in the parent's client coordinates and converted here, so
			// the returned rectangle is always in screen coordinates.
			parentLocation = parentContainer.PointToScreen(parentLocation);
			
			return new Rectangle(parentLocation.X, parentLocation.Y, width, height);
		}
		
		/// <summary>
		/// Gets a rectangle that represents the desired bounds for a dock container being created because of the user's drag action.
		/// </summary>
		/// <param name="initialDockContainerSize">The initial <see cref="Size"/> of the dock container.</param>
		/// <param name="initialDockContainerDeviceDpi">The device DPI that applies to the <paramref name="initialDockContainerSize"/> value.</param>
		/// <param name="dockStyle">The <see cref="DockStyle"/>.</param>
		/// <param name="isNested">Whether the dock container is being created or is being inserted into an existing dock container.</param>
		/// <param name="useWholeScreenArea">Whether to use the full screen bounds.</param>
		/// <returns>A <see cref="Rectangle"/>.</returns>
		private Rectangle GetDesiredBoundsFromDragAction(Size initialDockContainerSize,
				int initialDockContainerDeviceDpi, DockStyle dockStyle, bool isNested, bool useWholeScreenArea) {

			// The caps always use the working area from GetAvailableScreenRectangle(false), even when
			// the rectangle is anchored to the working area under the mouse. The two areas can
			// differ in size on multi-monitor setups.
			Rectangle screenBounds = parentContainer.RectangleToClient(GetAvailableScreenRectangle(false));
			Rectangle client = useWholeScreenArea ? parentContainer.RectangleToClient(GetAvailableScreenRectangleNoDockContainer()) : screenBounds;

			int deviceDpi = DpiHelper.GetDeviceDpi(parentContainer);
			int width = client.Width;
			int height = client.Height;

			int splitterExtent = DpiHelper.ScaleInt32(this.DockRendererResolved.SplitterExtent, deviceDpi);  // Get splitter extent
			int dockContainerMinimumSize = DpiHelper.ScaleInt32(DefaultDockContainerExtremeMinimumExtent, deviceDpi);

			Size actualInitialDockContainerSize = DpiHelper.RescaleSize(initialDockContainerSize, initialDockContainerDeviceDpi, deviceDpi);
			if (dockStyle == DockStyle.Left || dockStyle == DockStyle.Right) {
				if (isNested)
					width = Math.Min(actualInitialDockContainerSize.Width + splitterExtent, Math.Max(dockContainerMinimumSize, screenBounds.Width - dockContainerMinimumSize));
				else
					width = Math.Min(actualInitialDockContainerSize.Width + splitterExtent, screenBounds.Width / 2);
				width -= splitterExtent;
			}
			else {
				if (isNested)
					height = Math.Min(actualInitialDockContainerSize.Height + splitterExtent, Math.Max(dockContainerMinimumSize, screenBounds.Height - dockContainerMinimumSize));
				else
					height = Math.Min(actualInitialDockContainerSize.Height + splitterExtent, screenBounds.Height / 2);
				height -= splitterExtent;
			}

			Point parentLocation;
			switch (dockStyle) {
				case DockStyle.Bottom:
					parentLocation = new Point(client.Left, client.Bottom - height);
					break;
				case DockStyle.Right:
					parentLocation = new Point(client.Right - width, client.Top);
					break;
				default:
					parentLocation = new Point(client.Left, client.Top);
					break;
			}
			parentLocation = parentContainer.PointToScreen(parentLocation);

			return new Rectangle(parentLocation.X, parentLocation.Y, width, height);
		}
		
		/// <summary>
		/// Gets the desired size for a new split from a drag action.
		/// </summary>
		/// <param name="initialDockContainerSize">The initial size of the new split container.</param>
		/// <param name="dockStyle">The <see cref="DockStyle"/>.</param>
		/// <returns>A <see cref="Size"/> that contains the desired size.</returns>
		private Size GetDesiredSizeFromDragAction(Size initialDockContainerSize, DockStyle dockStyle) {
			// These are unscaled splitter units, unlike the DPI-scaled bounds methods above. A
			// Fill or None style returns the size unchanged.
			if (dockStyle == DockStyle.Left || dockStyle == DockStyle.Right)
				return new Size(initialDockContainerSize.Width + this.DockRendererResolved.SplitterExtent, initialDockContainerSize.Height);
			else if (dockStyle == DockStyle.Top || dockStyle == DockStyle.Bottom)
				return new Size(initialDockContainerSize.Width, initialDockContainerSize.Height + this.DockRendererResolved.SplitterExtent);
			else
				return initialDockContainerSize;
		}
		
		/// <summary>
		/// Gets the nearest magnetic border location for the specified form.
		/// </summary>
		/// <param name="sourceForm">The current form.</param>
		/// <param name="location">The current location, either left or top.</param>
		/// <param name="side">The side of the form being moved.</param>
		/// <param name="forms">A collection of forms.</param>
		/// <returns>An <see cref="Int32"/> that represents the magnetic boundary.</returns>
		internal int GetMagneticResizeLocation(Form sourceForm, Rectangle sourceBounds, int location, Sides side, ICollection forms) {
			int toLocation = location;
			// The returned location moves only to an edge closer than magnetismSnapDistance. If nothing is that
			// close, the input location is returned unchanged.
			int toDistance = this.magnetismSnapDistance;
			foreach (Control currentControl in forms) {
				Form currentForm = currentControl.FindForm();

				if ((currentForm != null) && (currentForm != sourceForm)) {
					if (currentForm.WindowState != FormWindowState.Minimized) {
						// The bounds of an MDI child are relative to its parent's client area.
						// They are converted to screen coordinates so they can be compared with
						// the source bounds.
						Rectangle currentFormBounds = (currentForm.IsMdiChild ? currentForm.Parent.RectangleToScreen(currentForm.Bounds) : currentForm.Bounds);

						switch (side) {
							case Sides.Top:
								// A horizontal edge is only a candidate when the two forms overlap
								// horizontally, within magnetismSnapDistance of tolerance. Forms far to one side do
								// not attract.
								if ((sourceBounds.Left < currentFormBounds.Right + this.magnetismSnapDistance - 1) && (sourceBounds.Right > currentFormBounds.Left - this.magnetismSnapDistance)) {
									// The comparison is strict, so when two edges are the same
									// distance away, the one found first is kept.
									if (Math.Abs(location - (currentFormBounds.Top)) < toDistance) {
										toDistance = Math.Abs(location - (currentFormBounds.Top));
										toLocation = currentFormBounds.Top;
									}

									// Snapping to the other form's bottom adds magnetismGapDistance, so the edges
									// end up offset by that amount instead of touching.
									if (Math.Abs(location - (currentFormBounds.Bottom + this.magnetismGapDistance)) < toDistance) {
										toDistance = Math.Abs(location - (currentFormBounds.Bottom + this.magnetismGapDistance));
										toLocation = currentFormBounds.Bottom + this.magnetismGapDistance;
									}
								}
								break;

							case Sides.Left:
								if ((sourceBounds.Top < currentFormBounds.Bottom + this.magnetismSnapDistance - 1) && (sourceBounds.Bottom > currentFormBounds.Top - this.magnetismSnapDistance)) {
									if (Math.Abs(location - (currentFormBounds.Left)) < toDistance) {
										toDistance = Math.Abs(location - (currentFormBounds.Left));
										toLocation = currentFormBounds.Left;
									}

									if (Math.Abs(location - (currentFormBounds.Right + this.magnetismGapDistance)) < toDistance) {
										toDistance = Math.Abs(location - (currentFormBounds.Right + this.magnetismGapDistance));
										toLocation = currentFormBounds.Right + this.magnetismGapDistance;
									}
								}
								break;

							case Sides.Right:
								if ((sourceBounds.Top < currentFormBounds.Bottom + this.magnetismSnapDistance - 1) && (sourceBounds.Bottom > currentFormBounds.Top - this.magnetismSnapDistance)) {
									// The moving right edge can either stop magnetismGapDistance before the other
									// form's left edge or line up with its right edge.
									if (Math.Abs(location - (currentFormBounds.Left - this.magnetismGapDistance)) < toDistance) {
										toDistance = Math.Abs(location - (currentFormBounds.Left - this.magnetismGapDistance));
										toLocation = currentFormBounds.Left - this.magnetismGapDistance;
									}

									if (Math.Abs(location - (currentFormBounds.Right)) < toDistance) {
										toDistance = Math.Abs(location - (currentFormBounds.Right));
										toLocation = currentFormBounds.Right;
									}
								}
								break;

							case Sides.Bottom:
								if ((sourceBounds.Left < currentFormBounds.Right + this.magnetismSnapDistance - 1) && (sourceBounds.Right > currentFormBounds.Left - this.magnetismSnapDistance)) {
									if (Math.Abs(location - (currentFormBounds.Top - this.magnetismGapDistance)) < toDistance) {
										toDistance = Math.Abs(location - (currentFormBounds.Top - this.magnetismGapDistance));
										toLocation = currentFormBounds.Top - this.magnetismGapDistance;
									}

									if (Math.Abs(location - (currentFormBounds.Bottom)) < toDistance) {
										toDistance = Math.Abs(location - (currentFormBounds.Bottom));
										toLocation = currentFormBounds.Bottom;
									}
								}
								break;
						}
					}
				}
			}

			return toLocation;
		}
		
		/// <summary>
		/// Gets the nearest magnetic border destination for the specified source bounds.
		/// </summary>
		/// <param name="sourceForm">The source form.</param>
		/// <param name="sourceBounds">The source form's current bounds.</param>
		/// <param name="forms">A collection of forms.</param>
		/// <returns>A <see cref="Rectangle"/> that defines the magnetic target bounds.</returns>
		internal Rectangle GetMagneticTargetBounds(Form sourceForm, Rectangle sourceBounds, ICollection forms) {
			Form sourceCurrentForm = null;

			Corner corner = Corner.LowerLeft;
			Corner sourceCorner = Corner.LowerLeft;
			// This is the snap threshold for corners. Only corner pairs strictly closer than magnetismSnapDistance
			// can win, and every later match has to beat the best distance found so far.
			double toDistance = this.magnetismSnapDistance;

			// Loop over all of the forms
			foreach (Control currentControl in forms) {
				Form currentForm = currentControl.FindForm();

				// Make sure that the form exists and is not the one that is being moved
				if ((currentForm != null) && (currentForm != sourceForm)) {
					Rectangle manworkingArearBounds;

					// Make sure the currentRectangle is not minimized
					if (currentForm.WindowState != FormWindowState.Minimized) {
						if (!currentForm.IsMdiChild)
                            manworkingArearBounds = currentForm.Bounds;
                        else
							manworkingArearBounds = currentForm.Parent.RectangleToScreen(currentForm.Bounds);

						// Create some helper Points for the corners of the source form
						Point sourceTopLeft = new Point(sourceBounds.Left, sourceBounds.Top);
						// Right and bottom coordinates subtract 1 so that each corner point lies
						// inside the rectangle and not one pixel past it.
						Point sourceTopRight = new Point(sourceBounds.Right - 1, sourceBounds.Top);
						Point sourceBottomLeft = new Point(sourceBounds.Left, sourceBounds.Bottom - 1);
						Point sourceBottomRight = new Point(sourceBounds.Right - 1, sourceBounds.Bottom - 1);

						// Create some helper Points for the corners of the current form
						Point currentTopLeft = new Point(manworkingArearBounds.Left, manworkingArearBounds.Top);
						Point currentTopRight = new Point(manworkingArearBounds.Right - 1, manworkingArearBounds.Top);
						Point currentBottomLeft = new Point(manworkingArearBounds.Left, manworkingArearBounds.Bottom - 1);
						Point currentBottomRight = new Point(manworkingArearBounds.Right - 1, manworkingArearBounds.Bottom - 1);

						// Top left compares
						if (InternalGetLowestDistance(sourceTopLeft, currentTopRight, ref toDistance)) {
							corner = Corner.UpperLeft;
							sourceCorner = Corner.UpperRight;
							sourceCurrentForm = currentForm;
						}
						if (InternalGetLowestDistance(sourceTopLeft, currentBottomLeft, ref toDistance)) {
							corner = Corner.UpperLeft;
							sourceCorner = Corner.LowerLeft;
							sourceCurrentForm = currentForm;
						}
						if (InternalGetLowestDistance(sourceTopLeft, currentBottomRight, ref toDistance)) {
							corner = Corner.UpperLeft;
							sourceCorner = Corner.LowerRight;
							sourceCurrentForm = currentForm;
						}

						// Top right compares
						if (InternalGetLowestDistance(sourceTopRight, currentTopLeft, ref toDistance)) {
							corner = Corner.UpperRight;
							sourceCorner = Corner.UpperLeft;
							sourceCurrentForm = currentForm;
						}
						if (InternalGetLowestDistance(sourceTopRight, currentBottomLeft, ref toDistance)) {
							corner = Corner.UpperRight;
							sourceCorner = Corner.LowerLeft;
							sourceCurrentForm = currentForm;
						}
						if (InternalGetLowestDistance(sourceTopRight, currentBottomRight, ref toDistance)) {
							corner = Corner.UpperRight;
							sourceCorner = Corner.LowerRight;
							sourceCurrentForm = currentForm;
						}
			
						// Bottom left compares
						if (InternalGetLowestDistance(sourceBottomLeft, currentTopLeft, ref toDistance)) {
							corner = Corner.LowerLeft;
							sourceCorner = Corner.UpperLeft;
							sourceCurrentForm = currentForm;
						}
						if (InternalGetLowestDistance(sourceBottomLeft, currentTopRight, ref toDistance)) {
							corner = Corner.LowerLeft;
							sourceCorner = Corner.UpperRight;
							sourceCurrentForm = currentForm;
						}
						if (InternalGetLowestDistance(sourceBottomLeft, currentBottomRight, ref toDistance)) {
							corner = Corner.LowerLeft;
							sourceCorner = Corner.LowerRight;
							sourceCurrentForm = currentForm;
						}
			
						// Bottom right compares
						if (InternalGetLowestDistance(sourceBottomRight, currentTopLeft, ref toDistance)) {
							corner = Corner.LowerRight;
							sourceCorner = Corner.UpperLeft;
							sourceCurrentForm = currentForm;
						}
						if (InternalGetLowestDistance(sourceBottomRight, currentTopRight, ref toDistance)) {
							corner = Corner.LowerRight;
							sourceCorner = Corner.UpperRight;
							sourceCurrentForm = currentForm;
						}
						if (InternalGetLowestDistance(sourceBottomRight, currentBottomLeft, ref toDistance)) {
							corner = Corner.LowerRight;
							sourceCorner = Corner.LowerLeft;
							sourceCurrentForm = currentForm;
						}
			
					}
				}
			}

			// If we found a form
			if (sourceCurrentForm != null) {

				// The moving form keeps its size and is placed so that the matched corners meet,
				// with an magnetismGapDistance offset on every axis where the forms sit side by side or stacked.
				// Where edges only line up, there is no offset.
				switch (corner) {
					case Corner.UpperLeft:

						switch (sourceCorner) {
							case Corner.UpperRight:
								// This position comes from sourceCurrentForm.Bounds as it stands,
								// without the screen conversion used during matching.
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Right + this.magnetismGapDistance, sourceCurrentForm.Bounds.Top), sourceBounds.Size);
								break;

							case Corner.LowerLeft:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Left, sourceCurrentForm.Bounds.Bottom + this.magnetismGapDistance), sourceBounds.Size);
								break;

							case Corner.LowerRight:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Right + this.magnetismGapDistance, sourceCurrentForm.Bounds.Bottom + this.magnetismGapDistance), sourceBounds.Size);
								break;
						}

						break;

					case Corner.UpperRight:

						switch (sourceCorner) {
							case Corner.UpperLeft:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Left - sourceBounds.Width - this.magnetismGapDistance, sourceCurrentForm.Bounds.Top), sourceBounds.Size);
								break;

							case Corner.LowerLeft:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Left - sourceBounds.Width - this.magnetismGapDistance, sourceCurrentForm.Bounds.Bottom + this.magnetismGapDistance), sourceBounds.Size);
								break;

							case Corner.LowerRight:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Right - sourceBounds.Width, sourceCurrentForm.Bounds.Bottom + this.magnetismGapDistance), sourceBounds.Size);
								break;
						}

						break;

					case Corner.LowerLeft:

						switch (sourceCorner) {
							case Corner.UpperLeft:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Left, sourceCurrentForm.Bounds.Top - sourceBounds.Height - this.magnetismGapDistance), sourceBounds.Size);
								break;

							case Corner.UpperRight:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Right + this.magnetismGapDistance, sourceCurrentForm.Bounds.Top - sourceBounds.Height - this.magnetismGapDistance), sourceBounds.Size);
								break;

							case Corner.LowerRight:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Right + this.magnetismGapDistance, sourceCurrentForm.Bounds.Bottom - sourceBounds.Height), sourceBounds.Size);
								break;
						}

						break;

					case Corner.LowerRight:

						switch (sourceCorner) {
							case Corner.UpperLeft:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Left - sourceBounds.Width - this.magnetismGapDistance, sourceCurrentForm.Bounds.Top - sourceBounds.Height - this.magnetismGapDistance), sourceBounds.Size);
								break;

							case Corner.UpperRight:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Right - sourceBounds.Width, sourceCurrentForm.Bounds.Top - sourceBounds.Height - this.magnetismGapDistance), sourceBounds.Size);
								break;

							case Corner.LowerLeft:
								sourceBounds = new Rectangle(new Point(sourceCurrentForm.Bounds.Left - sourceBounds.Width - this.magnetismGapDistance, sourceCurrentForm.Bounds.Bottom - sourceBounds.Height), sourceBounds.Size);
								break;
						}

						break;
				}

				// Only when a corner snapped are the bounds of an MDI-child source converted to
				// screen coordinates. The side-snapping branch returns them unchanged.
				if (sourceForm.IsMdiChild)
					sourceBounds = sourceForm.Parent.RectangleToScreen(sourceBounds);
			}
				// Otherwise, loop over all forms again for sides
			else {
				// Set the magnetism resolution
				int magneticDistanceLeft = this.magnetismSnapDistance;
				int magneticDistanceTop = this.magnetismSnapDistance;

				foreach (Control currentControl in forms) {
					Form currentForm = currentControl.FindForm();

					// Make sure that the form exists and is not the one that is being moved
					if ((currentForm != null) && (currentForm != sourceForm)) {
						// Make sure the currentRectangle is not minimized
						if (currentForm.WindowState != FormWindowState.Minimized) {
							Rectangle currentFormScreenBounds = (currentForm.IsMdiChild ? currentForm.Parent.RectangleToScreen(currentForm.Bounds) : currentForm.Bounds);
							// Vertical edges are only considered when the forms overlap
							// vertically. Horizontal edges, handled below, need horizontal
							// overlap.
							if ((sourceBounds.Top < currentFormScreenBounds.Bottom - 1) && (sourceBounds.Bottom > currentFormScreenBounds.Top)) {
								if (Math.Abs(sourceBounds.Left - currentFormScreenBounds.Left) < Math.Abs(magneticDistanceLeft))
									magneticDistanceLeft = sourceBounds.Left - currentFormScreenBounds.Left;

								if (Math.Abs(sourceBounds.Left - (currentFormScreenBounds.Right + this.magnetismGapDistance)) < Math.Abs(magneticDistanceLeft))
									magneticDistanceLeft = sourceBounds.Left - (currentFormScreenBounds.Right + this.magnetismGapDistance);

								if (Math.Abs(sourceBounds.Right - (currentFormScreenBounds.Left - this.magnetismGapDistance)) < Math.Abs(magneticDistanceLeft))
									magneticDistanceLeft = sourceBounds.Right - (currentFormScreenBounds.Left - this.magnetismGapDistance);

								if (Math.Abs(sourceBounds.Right - currentFormScreenBounds.Right) < Math.Abs(magneticDistanceLeft))
									magneticDistanceLeft = sourceBounds.Right - currentFormScreenBounds.Right;
							}

							if ((sourceBounds.Left < currentFormScreenBounds.Right - 1) && (sourceBounds.Right > currentFormScreenBounds.Left)) {
								if (Math.Abs(sourceBounds.Top - currentFormScreenBounds.Top) < Math.Abs(magneticDistanceTop))
									magneticDistanceTop = sourceBounds.Top - currentFormScreenBounds.Top;

								if (Math.Abs(sourceBounds.Top - (currentFormScreenBounds.Bottom + this.magnetismGapDistance)) < Math.Abs(magneticDistanceTop))
									magneticDistanceTop = sourceBounds.Top - (currentFormScreenBounds.Bottom + this.magnetismGapDistance);

								if (Math.Abs(sourceBounds.Bottom - (currentFormScreenBounds.Top - this.magnetismGapDistance)) < Math.Abs(magneticDistanceTop))
									magneticDistanceTop = sourceBounds.Bottom - (currentFormScreenBounds.Top - this.magnetismGapDistance);

								if (Math.Abs(sourceBounds.Bottom - currentFormScreenBounds.Bottom) < Math.Abs(magneticDistanceTop))
									magneticDistanceTop = sourceBounds.Bottom - currentFormScreenBounds.Bottom;
							}
						}
					}
				}

				// The X and Y offsets are chosen independently, so a form can snap on both axes to
				// two different forms.
				if (magneticDistanceLeft < this.magnetismSnapDistance)
					sourceBounds.X -= magneticDistanceLeft;

				if (magneticDistanceTop < this.magnetismSnapDistance)
					sourceBounds.Y -= magneticDistanceTop;
			}

			return sourceBounds;
		}
	}
}

#pragma warning restore 1591
