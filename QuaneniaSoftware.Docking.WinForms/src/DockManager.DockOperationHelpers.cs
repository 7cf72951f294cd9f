#region Namespaces

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using QuaneniaSoftware.UI.WinForms.Drawing;

#endregion

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Represents the control that allows content to be attached to a tool window or document window.
	/// </summary>
	public partial class DockManager : Component, IDockObject, IMessageFilter, ISupportInitialize, IWeakEventListener {

		/// <summary>
		/// Gets the valid splitter drag range of the specified <see cref="DockContainer"/>.
		/// </summary>
		/// <param name="dockContainer">The <see cref="DockContainer"/> being resized.</param>
		/// <param name="mouseDownLocation">The <see cref="Point"/> containing the location where the mouse button was pressed to
		/// begin the splitter drag operation.</param>
		/// <returns>A <see cref="Range"/>.</returns>
		internal Range GetDockContainerOuterSplitterDragRange(DockContainer dockContainer, Point mouseDownLocation) {
			// The returned range is an offset from the mouse-down location, not a position. For
			// example, with a client top of 0, a mouse-down Y of 5 and padding 10, the minimum is
			// 0 - 5 + 10 = 5.
			Rectangle rectangle;
			Control control;
			Rectangle dockControlsClientScreenRectangle;
			if (dockContainer.DockObjectType == DockObjectType.AutoHideContainer) {
				// An auto-hide container may slide over other dock containers, so its limit is the
				// area left by non-container docked controls only.
				dockControlsClientScreenRectangle = dockContainer.RectangleToClient(this.GetAvailableScreenRectangleNoDockContainer());

				switch (dockContainer.RootDock) {
					case DockStyle.Top:
						rectangle = dockContainer.ClientRectangle;
						return new Range(rectangle.Top - mouseDownLocation.Y + this.SplitterPadding, dockControlsClientScreenRectangle.Bottom - mouseDownLocation.Y - this.SplitterPadding);
					case DockStyle.Left:
						rectangle = dockContainer.ClientRectangle;
						return new Range(rectangle.Left - mouseDownLocation.X + this.SplitterPadding, dockControlsClientScreenRectangle.Right - mouseDownLocation.X - this.SplitterPadding);
					case DockStyle.Right:
						rectangle = dockContainer.ClientRectangle;
						return new Range(dockControlsClientScreenRectangle.Left - mouseDownLocation.X + this.SplitterPadding, rectangle.Right - mouseDownLocation.X - this.SplitterPadding);
					default:
						rectangle = dockContainer.ClientRectangle;
						return new Range(dockControlsClientScreenRectangle.Top - mouseDownLocation.Y + this.SplitterPadding, rectangle.Bottom - mouseDownLocation.Y - this.SplitterPadding);
				}
			}
			else {
				// Prefers the nearest visible container docked to the same side, then a visible
				// Fill child, and finally the whole host area.
				control = this.GetVisibleMdiClientNoRecursion(dockContainer);
				if (control == null) {
					foreach (Control childControl in this.parentContainer.Controls) {
						if ((childControl.Visible) && (childControl.Dock == DockStyle.Fill)) {
							control = childControl;
							break;
						}
					}
				}

				if (control != null) {
					dockControlsClientScreenRectangle = dockContainer.RectangleToClient(control.RectangleToScreen(control.ClientRectangle));
				}
				else {
					// With no such control, the space taken by visible controls docked to the
					// opposite side is removed, so the splitter cannot cover them.
					dockControlsClientScreenRectangle = dockContainer.RectangleToClient(this.parentContainer.RectangleToScreen(this.parentContainer.ClientRectangle));

					DockStyle oppositeDockStyle;
					switch (dockContainer.Dock) {
						case DockStyle.Top:
							oppositeDockStyle = DockStyle.Bottom;
							break;
						case DockStyle.Left:
							oppositeDockStyle = DockStyle.Right;
							break;
						case DockStyle.Right:
							oppositeDockStyle = DockStyle.Left;
							break;
						default:
							oppositeDockStyle = DockStyle.Top;
							break;
					}

					foreach (Control childControl in this.parentContainer.Controls) {
						if ((childControl.Visible) && (childControl.Dock == oppositeDockStyle)) {
							switch (dockContainer.Dock) {
								case DockStyle.Left:
									// The far edge moves inward for Left and Top; for Right and
									// Bottom the near edge moves outward by the same amount.
									dockControlsClientScreenRectangle.Width -= childControl.Width;
									break;
								case DockStyle.Top:
									dockControlsClientScreenRectangle.Height -= childControl.Height;
									break;
								case DockStyle.Right:
									dockControlsClientScreenRectangle.X += childControl.Width;
									dockControlsClientScreenRectangle.Width -= childControl.Width;
									break;
								default:
									dockControlsClientScreenRectangle.Y += childControl.Height;
									dockControlsClientScreenRectangle.Height -= childControl.Height;
									break;
							}
						}
					}
				}

				switch (dockContainer.Dock) {
					case DockStyle.Left:
						rectangle = dockContainer.ClientRectangle;
						// Unlike the auto-hide case, the far bound here is the last pixel inside
						// the limit rectangle, not its exclusive edge.
						return new Range(rectangle.Left + this.SplitterPadding - mouseDownLocation.X, dockControlsClientScreenRectangle.Right - 1 - this.SplitterPadding - mouseDownLocation.X);
					case DockStyle.Top:
						rectangle = dockContainer.ClientRectangle;
						return new Range(rectangle.Top + this.SplitterPadding - mouseDownLocation.Y, dockControlsClientScreenRectangle.Bottom - 1 - this.SplitterPadding - mouseDownLocation.Y);
					case DockStyle.Right:
						rectangle = dockContainer.ClientRectangle;
						return new Range(dockControlsClientScreenRectangle.Left + this.SplitterPadding - mouseDownLocation.X, rectangle.Right - 1 - this.SplitterPadding - mouseDownLocation.X);
					default:
						rectangle = dockContainer.ClientRectangle;
						return new Range(dockControlsClientScreenRectangle.Top + this.SplitterPadding - mouseDownLocation.Y, rectangle.Bottom - 1 - this.SplitterPadding - mouseDownLocation.Y);
				}
			}
		}

		private DockGuideStyle DockGuideStyleInternal {
			get {
				// Dock guides are never shown at design time.
				if (this.DesignMode) {
					return DockGuideStyle.None;
				}
				else {
					return this.dockGuideStyle;
				}
			}
		}

		/// <summary>
		/// Gets whether the DockManager instance is in its initializing phase.
		/// </summary>
		/// <value>A <see cref="System.Boolean"/> value indicating whether the DockManager instance is in its initializing phase.</value>
		internal bool Initializing {
			get {
				return this.isInitializing;
			}
		}

		private bool ActuallyIgnoreAutoHideMouseClicks {
			get {
				// Auto-hide mouse clicks are also ignored at design time.
				if (this.IgnoreAutoHideMouseClicks) {
					return true;
				}
				else {
					return this.DesignMode;
				}
			}
		}

		/// <summary>
		/// Invalidates all items in the collection.
		/// </summary>
		/// <param name="invalidationType">An InvalidationType instance indicating how much content needs to be repainted.</param>
		private void InvalidateItems(InvalidationTypes invalidationType) {
			// Repainting is skipped while Initializing is true.
			if (!this.isInitializing) {
				if (this.parentContainer != null) {
					foreach (Control control in this.parentContainer.Controls) {
						if (control is DockContainer) {
							((DockContainer)control).Invalidate(InvalidationLevels.ContentAppearance, invalidationType);
						}
						else if (control is TabbedMdiRootContainer) {
							((TabbedMdiRootContainer)control).Invalidate(InvalidationLevels.ContentAppearance, invalidationType);
						}
					}
				}

				foreach (Form form in this.hostedForms) {
					ToolWindowFloatingContainerForm dockFloatingForm = form as ToolWindowFloatingContainerForm;
					if (dockFloatingForm != null) {
						if (dockFloatingForm.DockContainer != null) {
							dockFloatingForm.DockContainer.Invalidate(InvalidationLevels.ContentAppearance, invalidationType);
						}
					}
				}

				// Auto-hide
				if (this.autoHideTabStripPanelLeft != null) {
					this.autoHideTabStripPanelLeft.Invalidate(InvalidationLevels.ContentAppearance, invalidationType);
				}
				if (this.autoHideTabStripPanelTop != null) {
					this.autoHideTabStripPanelTop.Invalidate(InvalidationLevels.ContentAppearance, invalidationType);
				}
				if (this.autoHideTabStripPanelRight != null) {
					this.autoHideTabStripPanelRight.Invalidate(InvalidationLevels.ContentAppearance, invalidationType);
				}
				if (this.autoHideTabStripPanelBottom != null) {
					this.autoHideTabStripPanelBottom.Invalidate(InvalidationLevels.ContentAppearance, invalidationType);
				}
			}
		}

		private bool IsValidInnerDockOperationType(DockOperationType dockOperationType) {
			switch (dockOperationType) {
				case DockOperationType.LeftInner:
				case DockOperationType.TopInner:
				case DockOperationType.RightInner:
				case DockOperationType.BottomInner:
					return true;
			}

			return false;
		}

		private bool IsValidOuterDockOperationType(DockOperationType dockOperationType) {
			switch (dockOperationType) {
				case DockOperationType.LeftOuter:
				case DockOperationType.TopOuter:
				case DockOperationType.RightOuter:
				case DockOperationType.BottomOuter:
					return true;
			}

			return false;
		}

		internal void MoveFocusOutOfControl(Control control) {
			if (control.ContainsFocus) {
				// Setting ActiveControl on the parent container can move focus. The check is
				// repeated, and the next control in the form is selected only if focus is still
				// inside.
				if (control.Parent is ContainerControl) {
					((ContainerControl)control.Parent).ActiveControl = control;
				}
				if (control.ContainsFocus) {
					Form parentForm = control.FindForm();
					if (parentForm != null) {
						// Arguments are forward, tab stops only, not nested, and wrapping at the
						// end.
						parentForm.SelectNextControl(null, true, true, false, true);
					}
				}
			}
		}

		/// <summary>
		/// Left and right docks give Horizontal. Unknown operation types fall back to Vertical.
		/// </summary>
		private Orientation ResolveOrientationFromDockOperationType(DockOperationType dockOperationType) {
			switch (dockOperationType) {
				case DockOperationType.LeftInner:
				case DockOperationType.LeftOuter:
				case DockOperationType.RightInner:
				case DockOperationType.RightOuter:
					return Orientation.Horizontal;
				case DockOperationType.TopInner:
				case DockOperationType.TopOuter:
				case DockOperationType.BottomInner:
				case DockOperationType.BottomOuter:
					return Orientation.Vertical;
			}

			return Orientation.Vertical;
		}

		private DockStyle ResolveDockStyleFromDockOperationType(DockOperationType dockOperationType) {
			switch (dockOperationType) {
				case DockOperationType.LeftInner:
				case DockOperationType.LeftOuter:
					return DockStyle.Left;
				case DockOperationType.TopInner:
				case DockOperationType.TopOuter:
					return DockStyle.Top;
				case DockOperationType.RightInner:
				case DockOperationType.RightOuter:
					return DockStyle.Right;
				case DockOperationType.BottomInner:
				case DockOperationType.BottomOuter:
					return DockStyle.Bottom;
			}

			// Operation types with no side map to Fill.
			return DockStyle.Fill;
		}

		/// <summary>
		/// Gets the index range of dock children for the <see cref="HostControl"/> property.
		/// </summary>
		/// <returns>A <see cref="Range"/>.</returns>
		internal Range GetHostControlDockControlIndexRange() {
			// If no control is docked, both ends equal Count, which gives an empty range at the
			// end of the collection.
			Range result = new Range(this.parentContainer.Controls.Count, this.parentContainer.Controls.Count);
			bool hasFoundDockControlOrFill = false;
			Control control;
			for (int index = 0; index < this.parentContainer.Controls.Count; index++) {
				control = this.parentContainer.Controls[index];
				if (control.Dock != DockStyle.None) {
					if (!hasFoundDockControlOrFill) {
						hasFoundDockControlOrFill = true;
						// A Fill child that is not an MdiClient starts the range just after
						// itself; otherwise the range starts at the first docked control.
						if ((control.Dock == DockStyle.Fill) && !(control is MdiClient)) {
							result.Min = index + 1;
						}
						else {
							result.Min = index;
						}
						result.Max = result.Min;
					}
					if (control is DockContainer) {
						// Max is exclusive and grows to just past the last DockContainer, whatever
						// its position among other docked controls.
						result.Max = index + 1;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the dock style opposite the specified one.
		/// </summary>
		/// <param name="dockStyle">A <see cref="DockStyle"/>.</param>
		/// <returns>A <see cref="DockStyle"/> opposite of <paramref name="dockStyle"/>.</returns>
		internal DockStyle GetOppositeDockStyle(DockStyle dockStyle) {
			switch (dockStyle) {
				case DockStyle.Top:
					return DockStyle.Bottom;
				case DockStyle.Bottom:
					return DockStyle.Top;
				case DockStyle.Left:
					return DockStyle.Right;
				case DockStyle.Right:
					return DockStyle.Left;
			}
			// Fill and None have no opposite side and are returned unchanged.
			return dockStyle;
		}

		/// <summary>
		/// When the flag is false, a collapsed area (zero or negative width or height) yields
		/// Rectangle.Empty instead of a rectangle with a negative size.
		/// </summary>
		private Rectangle GetAvailableScreenRectangle(bool returnIgnoreValidSizeRequirements) {
			int leftPadding, topPadding, rightPadding, bottomPadding;

			Rectangle result = this.parentContainer.ClientRectangle;
			leftPadding = 0;
			topPadding = 0;
			rightPadding = 0;
			bottomPadding = 0;

			foreach (Control childControl in this.parentContainer.Controls) {
				// hiddenInnerFillContainer is left out of the padding totals.
				if (childControl != this.hiddenInnerFillContainer) {
					switch (childControl.Dock) {
						case DockStyle.Left:
							leftPadding += childControl.Width;
							break;
						case DockStyle.Top:
							topPadding += childControl.Height;
							break;
						case DockStyle.Right:
							rightPadding += childControl.Width;
							break;
						case DockStyle.Bottom:
							bottomPadding += childControl.Height;
							break;
					}
				}
			}

			result = new Rectangle(result.Left + leftPadding, result.Top + topPadding, result.Width - leftPadding - rightPadding, result.Height - topPadding - bottomPadding);

			if (!returnIgnoreValidSizeRequirements) {
				if ((result.Width <= 0) || (result.Height <= 0)) {
					return Rectangle.Empty;
				}
			}

			return this.parentContainer.RectangleToScreen(result);
		}

		private Rectangle GetAvailableScreenRectangleNoDockContainer() {
			int leftPadding, topPadding, rightPadding, bottomPadding;

			Rectangle result = this.parentContainer.ClientRectangle;
			leftPadding = 0;
			topPadding = 0;
			rightPadding = 0;
			bottomPadding = 0;

			foreach (Control childControl in this.parentContainer.Controls) {
				if (childControl != this.hiddenInnerFillContainer) {
					// Dock containers are ignored here, so the result is the area they could grow
					// into.
					if (!(childControl is DockContainer)) {
						switch (childControl.Dock) {
							case DockStyle.Left:
								leftPadding += childControl.Width;
								break;
							case DockStyle.Top:
								topPadding += childControl.Height;
								break;
							case DockStyle.Right:
								rightPadding += childControl.Width;
								break;
							case DockStyle.Bottom:
								bottomPadding += childControl.Height;
								break;
						}
					}
				}
			}

			// Always returns Rectangle.Empty when docked controls leave no positive area.
			result = new Rectangle(result.Left + leftPadding, result.Top + topPadding, result.Width - leftPadding - rightPadding, result.Height - topPadding - bottomPadding);
			if ((result.Width <= 0) || (result.Height <= 0)) {
				return Rectangle.Empty;
			}

			return this.parentContainer.RectangleToScreen(result);
		}

		/// <summary>
		/// Gets the root <see cref="DockContainer"/> from the specified one.
		/// </summary>
		/// <param name="dockContainer">A <see cref="DockContainer"/>.</param>
		/// <returns></returns>
		internal DockContainer GetRootDockContainer(DockContainer dockContainer) {
			while (dockContainer.Parent is DockContainer) {
				dockContainer = dockContainer.Parent as DockContainer;
			}

			return dockContainer;
		}

		/// <summary>
		/// Hit test a dock launch area.
		/// </summary>
		/// <param name="bounds">A <see cref="Rectangle"/> containing the bounds of the dock launch area to hit test.</param>
		/// <param name="point">A <see cref="Point"/> where the hit test should occur.</param>
		/// <returns></returns>
		internal static DockStyle HitTestForDock(Rectangle bounds, Point point) {
			if (bounds.Contains(point)) {
				Rectangle centerRectangle = bounds;
				// Only the 25-pixel band around the edge picks a side; the center, or bounds no
				// more than 50 pixels wide or high, give None. For 100x100 bounds the center is
				// the 50x50 square starting at (25,25).
				centerRectangle.Inflate(-DefaultDockContainerDockTolerance, -DefaultDockContainerDockTolerance);
				if (centerRectangle.Width > 0) {
					if (centerRectangle.Height > 0) {
						if (!centerRectangle.Contains(point)) {
							// HitTestOverSize expects a point relative to the top-left corner of
							// the area.
							point.X -= bounds.Left;
							point.Y -= bounds.Top;
							return DockManager.HitTestOverSize(bounds.Size, point);
						}
					}
				}

				return DockStyle.None;
			}

			return DockStyle.None;
		}

		/// <summary>
		/// Hit tests the specified size.
		/// </summary>
		/// <param name="size">The size.</param>
		/// <param name="pt">The point.</param>
		/// <returns></returns>
		internal static DockStyle HitTestOverSize(Size size, Point pt) {
			// Compares the point against both diagonals of the area without division: pt.X*H >=
			// pt.Y*W means the point is on or above the top-left to bottom-right diagonal, and a
			// sum below W*H means it is above the other diagonal. For size 100x50 and point
			// (10,20): 500 < 2000 and 2500 < 5000, so Left. The products are plain ints, so very
			// large sizes can overflow.
			int width = pt.X * size.Height;
			int height = pt.Y * size.Width;
			int compareValue = size.Height * size.Width;
			if (width >= height) {
				if (width + height < compareValue) {
					return DockStyle.Top;
				}
				return DockStyle.Right;
			}
			else if (width + height < compareValue) {
				return DockStyle.Left;
			}

			return DockStyle.Bottom;

		}

		/// <summary>
		/// Gets the valid splitter drag range of the specified <see cref="TabbedMdiRootContainerSplitter"/>.
		/// </summary>
		/// <param name="splitter">The <see cref="TabbedMdiRootContainerSplitter"/> being dragged.</param>
		/// <param name="mouseDownLocation">The <see cref="Point"/> containing the location where the mouse button was pressed to
		/// begin the splitter drag operation.</param>
		/// <returns>A <see cref="Range"/>.</returns>
		internal Range GetTabbedMdiContainerInnerSplitterDragRange(TabbedMdiRootContainerSplitter splitter, Point mouseDownLocation) {
			Range result;
			// Neighboring inner splitters limit the drag, so a splitter cannot cross the one
			// before or after it; the first and last splitters use the client edges instead.
			int splitterIndex = this.tabbedMdiRootContainer.InnerSplitters.IndexOf(splitter);
			Rectangle clientRectangle;
			if (splitter.Orientation == Orientation.Horizontal) {
				clientRectangle = this.tabbedMdiRootContainer.ClientRectangle;
				result = new Range(clientRectangle.Top, clientRectangle.Bottom - 1);

				if (splitterIndex > 0) {
					result.Min = ((TabbedMdiRootContainerSplitter)this.tabbedMdiRootContainer.InnerSplitters[splitterIndex - 1]).Bounds.Bottom;
				}

				if (splitterIndex < this.tabbedMdiRootContainer.InnerSplitters.Count - 1) {
					result.Max = ((TabbedMdiRootContainerSplitter)this.tabbedMdiRootContainer.InnerSplitters[splitterIndex + 1]).Bounds.Top;
				}

				// As with the outer range, the bounds are offsets from the mouse-down point,
				// padded by SplitterPadding on each side.
				result = new Range(result.Min + this.SplitterPadding - mouseDownLocation.Y, result.Max - this.SplitterPadding - mouseDownLocation.Y);
			}
			else {
				clientRectangle = this.tabbedMdiRootContainer.ClientRectangle;
				result = new Range(clientRectangle.Left, clientRectangle.Right - 1);

				if (splitterIndex > 0) {
					result.Min = ((TabbedMdiRootContainerSplitter)this.tabbedMdiRootContainer.InnerSplitters[splitterIndex - 1]).Bounds.Right;
				}

				if (splitterIndex < this.tabbedMdiRootContainer.InnerSplitters.Count - 1) {
					result.Max = ((TabbedMdiRootContainerSplitter)this.tabbedMdiRootContainer.InnerSplitters[splitterIndex + 1]).Bounds.Left;
				}

				result = new Range(result.Min + this.SplitterPadding - mouseDownLocation.X, result.Max - this.SplitterPadding - mouseDownLocation.X);
			}

			return result;
		}

		/// <summary>
		/// Gets the <see cref="DockOperationType"/> that best represents the specified <see cref="DockStyle"/>.
		/// </summary>
		/// <param name="dockStyle">A <see cref="DockStyle"/>.</param>
		/// <param name="outer">true to indicate the operation is an outer dock; false to indicate the operation is an inner dock.</param>
		/// <returns></returns>
		internal DockOperationType GetDockOperationTypeFromDockStyle(DockStyle dockStyle, bool outer) {
			switch (dockStyle) {
				case DockStyle.Top: {
					if (outer) {
						return DockOperationType.TopOuter;
					}
					else {
						return DockOperationType.TopInner;
					}
				}
				case DockStyle.Bottom: {
					if (outer) {
						return DockOperationType.BottomOuter;
					}
					else {
						return DockOperationType.BottomInner;
					}
				}
				case DockStyle.Left: {
					if (outer) {
						return DockOperationType.LeftOuter;
					}
					else {
						return DockOperationType.LeftInner;
					}
				}
				case DockStyle.Right: {
					if (outer) {
						return DockOperationType.RightOuter;
					}
					else {
						return DockOperationType.RightInner;
					}
				}
			}

			// Styles with no side, such as Fill and None, map to Attach.
			return DockOperationType.Attach;
		}

		/// <summary>
		/// Gets the nearest preceding visible <see cref="DockContainer"/> in the host control that has the same dock style as the specified one.
		/// </summary>
		/// <param name="parentDockContainer">The <see cref="DockContainer"/> to start from.</param>
		/// <returns>The matching <see cref="DockContainer"/>, or <c>null</c> if none is found.</returns>
		private DockContainer GetVisibleMdiClientNoRecursion(DockContainer parentDockContainer) {
			DockContainer result = null;
			int parentIndex = this.parentContainer.Controls.IndexOf(parentDockContainer);
			if (parentIndex == -1) {
				return null;
			}

			// Only controls with a lower index than the container are scanned, closest first;
			// returns null if the container is not a direct child.
			parentIndex--;
			while (parentIndex >= 0) {
				Control childControl = this.parentContainer.Controls[parentIndex];
				if (childControl.Visible) {
					if (childControl is DockContainer) {
						if (((DockContainer)childControl).Dock == parentDockContainer.Dock) {
							result = (DockContainer)childControl;
							break;
						}
					}
				}
				parentIndex--;
			}
			return result;
		}

		/// <summary>
		/// Gets the <see cref="DockContainer"/> in the host control that is docked with the specified <see cref="DockStyle"/>.
		/// </summary>
		/// <param name="dockStyle">A <see cref="DockStyle"/>.</param>
		/// <returns>The matching <see cref="DockContainer"/>, or <c>null</c> if none is found.</returns>
		private DockContainer GetHostDockedObject(DockStyle dockStyle) {
			if (this.parentContainer != null) {
				foreach (Control childControl in this.parentContainer.Controls) {
					if ((childControl is DockContainer) && (childControl.Dock == dockStyle)) {
						return (DockContainer)childControl;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Docks a container of the host while the documents are a tool window inner fill.
		/// </summary>
		/// <param name="dockOperationType">The <see cref="DockOperationType"/> whose side the container takes, or for a container that
		/// joins the host, the side the inner fill container takes when it no longer fills.</param>
		/// <param name="dockContainer">The <see cref="DockContainer"/>.</param>
		/// <param name="isInnerFillContainer">Whether the container is the one that holds the inner fill; it then leaves the fill
		/// to the next container.</param>
		private void DockInnerFill(DockOperationType dockOperationType, DockContainer dockContainer, bool isInnerFillContainer) {
			DockStyle dockStyle = this.ResolveDockStyleFromDockOperationType(dockOperationType);
			if (isInnerFillContainer) {
				if (dockContainer == this.hiddenInnerFillContainer) {
					this.hiddenInnerFillContainer.Visible = true;
					this.hiddenInnerFillContainer = null;
				}
				dockContainer.SetDock(dockStyle);
			}
			else if ((this.hiddenInnerFillContainer != null) && (this.hiddenInnerFillContainer != dockContainer) && (this.hiddenInnerFillContainer.Parent == this.parentContainer)) {
				// The container that filled keeps the fill: AddInnerFill gives it to the first dock container of the host
				this.hiddenInnerFillContainer.SetDock(dockStyle);
				for (int index = 0; index < this.parentContainer.Controls.Count; index++) {
					if (this.parentContainer.Controls[index] is DockContainer) {
						this.parentContainer.Controls.SetChildIndex(this.hiddenInnerFillContainer, index);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Determines whether a dock operation can be performed given the specified source and target <see cref="DockStyle"/> members.
		/// </summary>
		/// <param name="dockStyleSource">A <see cref="DockStyle"/> describing the source of the dock operation.</param>
		/// <param name="dockStyleTarget">A <see cref="DockStyle"/> describing the target of the dock operation.</param>
		/// <returns>true if the operation is valid; otherwise, false.</returns>
		private bool IsDockOperationValid(DockStyle dockStyleSource, DockStyle dockStyleTarget) {
			// Fill and None never take part in a dock operation, on either side.
			if (dockStyleSource == DockStyle.Fill) {
				return false;
			}

			if (dockStyleSource == DockStyle.None) {
				return false;
			}

			if (dockStyleTarget == DockStyle.Fill) {
				return false;
			}

			if (dockStyleTarget == DockStyle.None) {
				return false;
			}

			// A move is valid only along the same axis: Top/Bottom with Top/Bottom, and Left/Right
			// with Left/Right.
			if ((dockStyleSource == DockStyle.Top) || (dockStyleSource == DockStyle.Bottom)) {
				return (dockStyleTarget == DockStyle.Top) || (dockStyleTarget == DockStyle.Bottom);
			}

			return (dockStyleTarget == DockStyle.Left) || (dockStyleTarget == DockStyle.Right);
		}

		private bool IsInsideDockContainerForm(DockContainer dockContainer) {
			ToolWindowFloatingContainerForm dockContainerForm = dockContainer.FindForm() as ToolWindowFloatingContainerForm;
			if (dockContainerForm != null) {
				// Only a floating form owned by this manager counts.
				return dockContainerForm.DockManager == this;
			}
			return false;
		}

		/// <summary>
		/// Moves the specified active tabbed MDI window to the next or previous tabbed MDI container.
		/// </summary>
		/// <param name="tabbedMdiWindow">The <see cref="TabbedMdiWindow"/> to move.</param>
		/// <param name="next">true to move to the next container; false to move to the previous container.</param>
		internal void MoveTabbedMdiWindowToAdjacentTabbedMdiContainer(TabbedMdiWindow tabbedMdiWindow, bool next) {
			// This only applies in tabbed document mode, and only to the active window.
			if (this.documentMdiStyle != DocumentMdiStyle.Tabbed) {
				return;
			}

			if (!tabbedMdiWindow.Active) {
				return;
			}

			if (tabbedMdiWindow.TabbedMdiContainer == null) {
				// An active window outside any tabbed container is treated as an error, not
				// ignored.
				throw new ApplicationException(string.Format("The {0} with key '{1}' does not belong to a tabbed MDI container.", tabbedMdiWindow.DockObjectType, tabbedMdiWindow.Key));
			}

			int containerIndex = this.tabbedMdiRootContainer.TabbedMdiContainers.IndexOf(tabbedMdiWindow.TabbedMdiContainer);
			int containerCount = this.tabbedMdiRootContainer.TabbedMdiContainers.Count;
			bool canMove = false;
			if (next) {
				// Moves do not wrap around; at the first or last container nothing happens.
				if (containerIndex < containerCount - 1) {
					canMove = true;
					containerIndex++;
				}
			}
			else if (containerIndex > 0) {
				canMove = true;
				containerIndex--;
			}

			if (canMove) {
				TabbedMdiContainer targetContainer = this.tabbedMdiRootContainer.TabbedMdiContainers[containerIndex];
				this.MoveTabbedMdiWindowToAnotherTabbedMdiContainer(tabbedMdiWindow, targetContainer);
			}
		}
	}
}
