/*
 * Implements a popup menu control that holds a body of command links, an optional tear-off gripper
 * and up/down scroll buttons, all added as logical children in the constructor. MeasureOverride
 * and ArrangeOverride stack gripper, top scroll button, body and bottom scroll button from top to
 * bottom inside a 2-pixel inset, and the body's overflow decides whether the scroll buttons show.
 * Keyboard and mouse selection both go through the SelectedCommandLink setter, which closes any
 * child popup, notifies the old and new links and repaints them. Process fans flags out to the
 * command links or the child popup. The renderer comes from the bar manager, or from a
 * usage-counted shared renderer when there is none.
 */
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// Menu shown inside a popup form; Initialize must run before display to set the owner link,
	/// customize mode and wrap width, and Clear resets the same state for reuse.
	/// </summary>
	internal class BarMenuControl : UIControl, IBarControl, IBarObject, IOrientedElement {

		/// <summary>
		/// Close and CloseChildPopup differ only in the third argument passed to the popup manager;
		/// both pass this menu as the popup whose child is affected.
		/// </summary>
		void IBarControl.Close(BarPopupCloseReason closeReason) {
			BarPopupManager.Instance.CloseChildPopup(this, closeReason, true, false);
		}

		void IBarControl.CloseAllPopups(BarPopupCloseReason closeReason) {
			BarPopupManager.Instance.CloseAllPopups(closeReason, false);
		}

		void IBarControl.CloseChildPopup(BarPopupCloseReason closeReason) {
			BarPopupManager.Instance.CloseChildPopup(this, closeReason, false, false);
		}

		Control IBarControl.Control {
			get { return this; }
		}

		Orientation IBarControl.DisplayOrientation {
			get { return Orientation.Horizontal; }
		}

		BarControlDisplayStyle IBarControl.DisplayStyle {
			get {
				// The add/remove-buttons owner is checked first, so it wins even when a wrap width
				// is set; otherwise a positive wrap width such as 120 gives ToolBar, and 0 gives
				// PopupMenu.
				if (ownerCommandLink is BarAddRemoveButtonsPopupButtonLink)
					return BarControlDisplayStyle.AddRemoveButtonsPopupMenu;
				
				else if (toolBarStyledMenuWrapWidth > 0)
					return BarControlDisplayStyle.ToolBar;

				return BarControlDisplayStyle.PopupMenu;
			}
		}

		string IBarControl.Guid {
			get { return guidString; }
		}

		bool IBarControl.HasGripper {
			// Gripper visibility is the single source of truth here: Initialize shows it only for
			// a tear-off-capable owner, and Clear collapses it.
			get { return ((IUIElement)gripper).Visibility == Visibility.Visible; }
		}

		BarCommandLink IBarControl.HitTest(Point point) {
			// The incoming point is in screen coordinates and is converted to client coordinates
			// before hit-testing the body; a hit on anything that is not a command link yields
			// null.
			return ((HitTestResult)((IUIElement)menuBody).HitTest(new PointHitTestParameters(base.PointToClient(point)))).Element as BarCommandLink;
		}

		BarCustomizeDropTarget IBarControl.HitTestForCustomizeDropTarget(BarCommandLink sourceCommandLink, Point point) {
			// Body bounds are shifted by the menu's screen origin, e.g. menu at screen (100,200)
			// and body at (2,10) sized 150x300 give a drop area of (102,210,150,300).
			Rectangle rectBounds = ((IBarControl)this).ScreenBounds;

			return BarManager.CustomizeHitTestForCustomizeDropTarget(
				this,
				sourceCommandLink,
				menuBody.CommandLinkRowAscents,
				new Rectangle(rectBounds.Left + menuBody.Bounds.Left, rectBounds.Top + menuBody.Bounds.Top, menuBody.Bounds.Width, menuBody.Bounds.Height),
				point
			);
		}

		bool IBarControl.InCustomizeMode {
			get { return inCustomizeMode; }
		}

		bool IBarControl.InDesignMode {
			get { return this.DesignMode; }
		}

		bool IBarControl.IsOnPopup {
			get { return true; }
		}

		Orientation IBarControl.LayoutOrientation {
			get {
				if (toolBarStyledMenuWrapWidth > 0)		// If using Styled Menu with wrap width
					return Orientation.Horizontal;

				else
					return Orientation.Vertical;
			}
		}

		BarControlLayoutStyle IBarControl.LayoutStyle {
			get {
				if (toolBarStyledMenuWrapWidth > 0)		// If using Styled Menu with wrap width
					return BarControlLayoutStyle.Flow;

				return BarControlLayoutStyle.StackWithOverflow;
			}
		}

		BarCommandLink IBarControl.OwnerCommandLink {
			get { return ownerCommandLink; }
		}

		Sides IBarControl.OwnerCommandLinkDisplaySide {
			get { return ownerCommandLinkDisplaySide; }
			set { ownerCommandLinkDisplaySide = value; }
		}

		void IBarControl.Process(BarProcessEventArgs e) {
			switch (e.Flag) {
				case BarProcessFlag.Deselect:
					// The child popup is deselected first, so a chain of open submenus clears from
					// the deepest outward before this menu drops its own selection.
					BarPopupManager.Instance.GetChildPopup(this)?.Process(e);
					((IBarControl)this).SelectedCommandLink = null;
					break;

				case BarProcessFlag.GetBarManager:
					e.ReturnValue = this.BarManager;
					break;

				case BarProcessFlag.Layout:
					// Special case when in customize mode (for the ToolBarDesigner)
					IBarCustomizePopupMenuDesignerForm designerPopup = (base.Parent as IBarCustomizePopupMenuDesignerForm);
					// Inside a popup host the popup is resized first and then measure, arrange and
					// paint are invalidated; without such a host every invalidation type is
					// requested instead.
					if (designerPopup != null) {
						designerPopup.ResizePopup();
						base.Invalidate(InvalidationLevels.All, InvalidationTypes.Measure | InvalidationTypes.Arrange | InvalidationTypes.Paint);
					}
					else {
						BarPopupForm popup = (base.Parent as BarPopupForm);
						if (popup != null) {
							popup.ResizePopup();
							base.Invalidate(InvalidationLevels.All, InvalidationTypes.Measure | InvalidationTypes.Arrange | InvalidationTypes.Paint);
						}
						else
							base.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
					}

					// Layout is passed down to any open submenu after this menu has updated.
					BarPopupManager.Instance.GetChildPopup(this)?.Process(e);
					break;

				case BarProcessFlag.Paint:
					base.Invalidate(InvalidationLevels.All, InvalidationTypes.Paint);
					BarPopupManager.Instance.GetChildPopup(this)?.Process(e);
					break;

				case BarProcessFlag.RaiseCommandClickEvent:
					// Param1 may hold either a link or a bare command, with the link tried first;
					// with no bar manager the click goes to the top-level toolbar with a null
					// manager in the arguments, and with neither nothing is raised.
					BarManager barManager = ((IBarObject)this).BarManager;
					if (barManager != null) {
						BarCommandLink link = e.Param1 as BarCommandLink;
						if (link != null)
							barManager.RaiseCommandClickEvent(new BarCommandLinkEventArgs(barManager, link));

						else {
							BarCommand command = e.Param1 as BarCommand;
							if (command != null)
								barManager.RaiseCommandClickEvent(new BarCommandLinkEventArgs(barManager, command));
						}
					}
					else {
						ToolBar toolBar = (BarManager.GetTopLevelBarControl(this) as ToolBar);
						if (toolBar != null) {
							BarCommandLink link = e.Param1 as BarCommandLink;
							if (link != null)
								toolBar.RaiseCommandClickEvent(new BarCommandLinkEventArgs(null, link));

							else {
								BarCommand command = e.Param1 as BarCommand;
								if (command != null)
									toolBar.RaiseCommandClickEvent(new BarCommandLinkEventArgs(null, command));
							}
						}
					}
					break;

				case BarProcessFlag.RaiseCommandPopupEvent:
					// Same routing as the click case: the bar manager first, then the top-level
					// toolbar, with Param1 read as a link before a command.
					barManager = ((IBarObject)this).BarManager;
					if (barManager != null) {
						BarCommandLink link = e.Param1 as BarCommandLink;
						if (link != null)
							barManager.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(barManager, link), false, false);

						else {
							BarCommand command = e.Param1 as BarCommand;
							if (command != null)
								barManager.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(barManager, command), false, false);
						}
					}
					else {
						ToolBar toolBar = (BarManager.GetTopLevelBarControl(this) as ToolBar);
						if (toolBar != null) {
							BarCommandLink link = e.Param1 as BarCommandLink;
							if (link != null)
								toolBar.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(null, link), false, false);

							else {
								BarCommand command = e.Param1 as BarCommand;
								if (command != null)
									toolBar.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(null, command), false, false);
							}
						}
					}
					break;

				case BarProcessFlag.RemoveCommandLinksForCommand:
					CommandLinks.ProcessRemoveCommandLinksForCommand(e);
					break;

				case BarProcessFlag.TextChanged:
				case BarProcessFlag.ImageChanged:
				case BarProcessFlag.UpdateCommandLinkMnemonics:
				case BarProcessFlag.UpdateCommandLinkDesignerDefaults:
					// Links are visited from last to first, which keeps the unvisited indexes
					// valid if processing a link removes it from the collection.
					for (int index = CommandLinks.Count - 1; index >= 0; index--)
						CommandLinks[index].Process(e);

					break;
			}
		}

		Rectangle IBarControl.ScreenBounds {
			get { return this.RectangleToScreen(this.ClientRectangle); }
		}

		BarCommandLink IBarControl.SelectedCommandLink {
			get { return selectedCommandLink; }
			// Setting the current value returns early, so no events or repaints occur.
			set {
				if (selectedCommandLink == value)
					return;

				// Any child popup is closed before the field changes, so the old link's submenu is
				// gone before either link is told about the change; the old link is notified
				// before the new one.
				BarCommandLink oldSelectedCommandLink = selectedCommandLink;
				if (oldSelectedCommandLink != null)
					((IBarControl)this).CloseChildPopup(BarPopupCloseReason.CloseCalled);

				selectedCommandLink = value;

				if (oldSelectedCommandLink != null)
					oldSelectedCommandLink.OnIsSelectedChanged(EventArgs.Empty);

				selectedCommandLink?.OnIsSelectedChanged(EventArgs.Empty);

				// Painting is held so the up to three invalidations below (old link, mouse-over
				// link, new link) are painted together when painting resumes.
				this.SuspendPainting();
				try {
					oldSelectedCommandLink?.Invalidate(InvalidationLevels.All, InvalidationTypes.Paint);

					if (selectedCommandLink != null) {
						// The link under the mouse is repainted too, since it can look hot while
						// another link takes the selection.
						BarCommandLink mouseOverCommandLink = GetMouseOverCommandLink();
						if ((mouseOverCommandLink != null) && (mouseOverCommandLink != selectedCommandLink))
							mouseOverCommandLink.Invalidate(InvalidationLevels.All, InvalidationTypes.Paint);

						selectedCommandLink.Invalidate(InvalidationLevels.All, InvalidationTypes.Paint);
					}
				}
				finally {
					this.ResumePainting();
				}
			}
		}

		BarCommandLink IBarControl.SelectNextCommandLink() {
			// The search starts just after the selected link, or else after the link under the
			// mouse, or else at 0. With 5 links and index 3 selected, it checks 4..4 and then
			// wraps to 0..3, which can land on the same link again; null means no link is visible.
			int start = 0;
			if (selectedCommandLink != null)
				start = CommandLinks.IndexOf(selectedCommandLink) + 1;
			else {
				BarCommandLink mouseOverCommandLink = this.GetMouseOverCommandLink();
				if (mouseOverCommandLink != null)
					start = CommandLinks.IndexOf(mouseOverCommandLink) + 1;
			}

			// Search forward from the start, then wrap around to the beginning
			if (SelectNextVisibleCommandLink(start, CommandLinks.Count - 1))
				return selectedCommandLink;
			if (SelectNextVisibleCommandLink(0, start - 1))
				return selectedCommandLink;

			return null;
		}

		BarCommandLink IBarControl.SelectPreviousCommandLink() {
			// With 5 links and index 2 selected, it searches 1..0 and then wraps to 4..2. When
			// index 0 is selected, start is -1, so the first range is empty and the wrap covers
			// the whole list from the end.
			int start = -1;
			if (selectedCommandLink != null)
				start = CommandLinks.IndexOf(selectedCommandLink) - 1;
			else {
				BarCommandLink mouseOverCommandLink = this.GetMouseOverCommandLink();
				if (mouseOverCommandLink != null)
					start = CommandLinks.IndexOf(mouseOverCommandLink) - 1;
			}

			// Start drops below -1 only when the link was not found (IndexOf gives -1). In that
			// case the first search covers the whole list from the end, and the wrap range
			// Count-1..Count is empty.
			if (start < -1)
				start = CommandLinks.Count - 1;

			// Search backward from the start, then wrap around to the end
			if (SelectPreviousVisibleCommandLink(start, 0))
				return selectedCommandLink;
			if (SelectPreviousVisibleCommandLink(CommandLinks.Count - 1, start + 1))
				return selectedCommandLink;

			return null;
		}

		void IBarControl.Update() {
			base.Update();
		}

		Orientation IOrientedElement.Orientation {
			get { return ((IBarControl)this).DisplayOrientation; }
		}

		BarManager IBarObject.BarManager {
			get {
				// An assigned manager wins. Otherwise the manager comes from the bar control that
				// owns the owner link, which may itself be a menu resolving the same way up the
				// submenu chain. Null when there is no owner link or it is not on a bar control.
				BarManager manager = assignedBarManager;
				if (manager == null) {
					BarCommandLink ownerLink = ((IBarControl)this).OwnerCommandLink;
					if (ownerLink == null)
						return null;

					IBarObject ownerBarControl = ownerLink.BarControl;
					if (ownerBarControl == null)
						return null;

					manager = ownerBarControl.BarManager;
				}
				return manager;
			}
		}

		#region Public Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BarMenuControl"/> class.
		/// </summary>
		public BarMenuControl() {
			// Lets the control take focus, and UpdateStyles applies the changed style at once.
			base.SetStyle(ControlStyles.Selectable, true);
			this.UpdateStyles();

			// Each instance gets its own identifier, exposed through IBarControl.Guid.
			Guid guid = Guid.NewGuid();
			guidString = guid.ToString();

			// The layout waits until every child element exists, since measuring reads all of them.
			this.SuspendLayout();
			((ILogicalTreeNode)this).Children.Add(menuBody = new MenuBody());

			toolTip = new ToolTip();

			((ILogicalTreeNode)this).Children.Add(gripper = new Gripper());
			((IUIElement)gripper).Visibility = Visibility.Collapsed;

			((ILogicalTreeNode)this).Children.Add(scrollUpButton = new ScrollButton(false));
			((ILogicalTreeNode)this).Children.Add(scrollDownButton = new ScrollButton(true));
			// Passing false resumes without forcing an immediate layout pass.
			this.ResumeLayout(false);
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Set only through the public BarManager property; when null, the manager is resolved
		/// through the owner link and the renderer falls back to the shared one.
		/// </summary>
		private BarManager assignedBarManager;
		private MenuBody menuBody;
		/// <summary>
		/// True while this instance holds one usage count on the shared bar renderer, so increments
		/// and decrements stay paired.
		/// </summary>
		private bool rendererUsageRegistered;
		private Gripper gripper;
		private string guidString;
		private bool inCustomizeMode;
		/// <summary>
		/// Last mouse-move point, used to ignore repeated move events that report the same
		/// position.
		/// </summary>
		private Point lastMousePosition;
		private BarCommandLink ownerCommandLink;
		/// <summary>
		/// Defaults to Right until a caller sets it through IBarControl.
		/// </summary>
		private Sides ownerCommandLinkDisplaySide = Sides.Right;
		private BarCommandLink selectedCommandLink;
		private ScrollButton scrollDownButton;
		private ScrollButton scrollUpButton;
		/// <summary>
		/// Zero gives the vertical stacked menu. A positive value gives horizontal flow layout and
		/// ToolBar display style, and moves separator drawing from OnRender to the body.
		/// </summary>
		private int toolBarStyledMenuWrapWidth;
		private ToolTip toolTip;

		#endregion

		#region Private Methods

		private void UpdateRendererUsage(bool flag) {
			// Takes the same lock as RendererResolved. Because Monitor locks are reentrant,
			// calling this from inside that lock does not deadlock.
			System.Threading.Monitor.Enter(this);
			try {
				if (flag) {
					// The registered flag means repeated calls with true add only one count, and
					// calls with false release only a count that was actually taken.
					if (!this.rendererUsageRegistered) {
						this.rendererUsageRegistered = true;
						UIRendererManager.IncrementUsageCount(typeof(IBarRenderer), new BarRendererFactory());
						UIRendererManager.GetRendererData(typeof(IBarRenderer));
					}
				}
				else if (this.rendererUsageRegistered) {
					this.rendererUsageRegistered = false;
					UIRendererManager.GetRendererData(typeof(IBarRenderer));
					UIRendererManager.DecrementUsageCount(typeof(IBarRenderer));
				}
			}
			finally {
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Both bounds are inclusive; an empty range (i greater than lim) returns false and leaves
		/// the selection untouched.
		/// </summary>
		private bool SelectNextVisibleCommandLink(int i, int lim) {
			while (i <= lim) {
				if (this.CommandLinks[i].VisibleCore) {
					((IBarControl)this).SelectedCommandLink = this.CommandLinks[i];
					return true;
				}
				i++;
			}
			return false;
		}

		/// <summary>
		/// Walks downward with inclusive bounds; for example, i=4 and lim=2 checks indexes 4, 3 and
		/// 2 in that order.
		/// </summary>
		private bool SelectPreviousVisibleCommandLink(int i, int lim) {
			while (i >= lim) {
				BarCommandLink bcl = this.CommandLinks[i--];
				if (bcl.VisibleCore) {
					((IBarControl)this).SelectedCommandLink = bcl;
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Internal Methods

		internal void Clear() {
			// Writes the fields directly, bypassing the SelectedCommandLink setter, so no
			// selection events are raised and no child popup is closed here. The customize flag
			// and the assigned bar manager are kept.
			this.ownerCommandLink = null;
			((IUIElement)this.gripper).Visibility = Visibility.Collapsed;

			this.selectedCommandLink = null;
			this.toolBarStyledMenuWrapWidth = 0;
			this.CommandLinks.Clear();
		}

		/// <summary>
		/// Returns the first link the mouse is directly over. Returns null when the pointer is over
		/// a gap, the gripper, a scroll button or outside the menu.
		/// </summary>
		internal BarCommandLink GetMouseOverCommandLink() {
			foreach (IInputElement element in this.CommandLinks) {
				if (element.IsMouseDirectlyOver)
					return (element as BarCommandLink);
			}
			return null;
		}

		/// <summary>
		/// Command links are cleared on every call, so the caller fills CommandLinks after
		/// initializing. The gripper shows only when the owner is a popup link that can tear off.
		/// </summary>
		public void Initialize(BarCommandLink ownerCommandLink, bool inCustomizeMode, int toolBarStyledMenuWrapWidth) {
			this.ownerCommandLink = ownerCommandLink;
			this.inCustomizeMode = inCustomizeMode;
			this.toolBarStyledMenuWrapWidth = toolBarStyledMenuWrapWidth;

			this.CommandLinks.Clear();

			((IUIElement)this.gripper).Visibility = ((ownerCommandLink is IBarPopupCommandLink) && (ownerCommandLink as IBarPopupCommandLink).CanTearOff ? Visibility.Visible : Visibility.Collapsed);
		}

		internal BarPopupForm PopupForm {
			get { return (base.Parent as BarPopupForm); }
		}

		internal int ToolBarStyledMenuWrapWidth {
			get { return this.toolBarStyledMenuWrapWidth; }
		}

		#endregion

		#region Protected Methods

		protected override Size ArrangeOverride(Size finalSize) {
			SizeF dpi = this.DpiScaleFactor;
			// The 2-pixel inset matches DisplayRectangle and is not DPI-scaled.
			Rectangle rectAvailable = new Rectangle(new Point(), finalSize);
			rectAvailable.Inflate(-2, -2);

			int x = rectAvailable.Left;
			int y = rectAvailable.Top;

			if (((IBarControl)this).HasGripper) {
				// At 100% scale with finalSize 200x300 and an 8-pixel gripper, the gripper sits at
				// (2,2,196,8) and the next element starts at y=11 after a 1-pixel gap.
				gripper.Arrange(new Rectangle(x, y, rectAvailable.Width, gripper.DesiredSize.Height));
				y += gripper.DesiredSize.Height + QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(1, dpi);
			}

			if (((IUIElement)scrollUpButton).Visibility != Visibility.Collapsed) {
				scrollUpButton.Arrange(new Rectangle(x, y, rectAvailable.Width, scrollUpButton.DesiredSize.Height));
				y += scrollUpButton.DesiredSize.Height;
			}

			// The body gets its measured height, not the leftover height, so the bottom scroll
			// button sits directly below it.
			menuBody.Arrange(new Rectangle(x, y, rectAvailable.Width, menuBody.DesiredSize.Height));
			y += menuBody.DesiredSize.Height;

			if (((IUIElement)scrollDownButton).Visibility != Visibility.Collapsed) {
				scrollDownButton.Arrange(new Rectangle(x, y, rectAvailable.Width, scrollDownButton.DesiredSize.Height));
				y += scrollDownButton.DesiredSize.Height;
			}

			return finalSize;
		}

		protected override IList CreateChildren() {
			return new UIElementCollection(this);
		}

		protected override void Dispose(bool disposing) {
			// The tooltip is released and the shared-renderer count dropped only on explicit
			// disposal, after base disposal has run.
			base.Dispose(disposing);

			if (disposing) {
				if (this.toolTip != null) {
					this.toolTip.Dispose();
					this.toolTip = null;
				}

				this.UpdateRendererUsage(false);
			}
		}

		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			SizeF dpi = this.DpiScaleFactor;
			Size size = new Size(0, 0);

			// Gripper
			gripper.Measure(g, availableSize);
			if (((IBarControl)this).HasGripper)
				size.Height += QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(this.RendererResolved.MenuGripperHeight + 1, dpi);

			// Scroll buttons
			scrollUpButton.Measure(g, availableSize);
			// Both buttons are measured even while hidden, so their heights are known before the
			// body is sized.
			scrollDownButton.Measure(g, availableSize);

			// Border and padding
			int border = 1;
			// The border stays 1 pixel while the padding scales: at 100% each axis gains 4 pixels,
			// and at 200% it gains 6.
			int padding = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(1, dpi);
			size.Width += 2 * (border + padding);
			size.Height += 2 * (border + padding);

			// Body, leaving room for the scroll buttons unless measuring with the current size
			int bodyHeight;
			// Re-measuring at the current size keeps the body's previous height. Otherwise room
			// for both scroll buttons is reserved up front: available 400 tall, 4 of chrome and
			// two 16-pixel buttons leave 364 for the body.
			if (availableSize == this.Size)
				bodyHeight = menuBody.DesiredSize.Height;
			else
				bodyHeight = availableSize.Height - size.Height - (scrollUpButton.DesiredSize.Height + scrollDownButton.DesiredSize.Height);

			menuBody.Measure(g, new Size(availableSize.Width, bodyHeight));
			size = new Size(size.Width + menuBody.DesiredSize.Width, size.Height + menuBody.DesiredSize.Height);

			if (size.IsEmpty)
				size = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleSize(new Size(20, 20), dpi);		// Nothing to display, return this dummy size

			// Overflow is only known after the body is measured, so visibility is set afterward. A
			// body needing 500 of 364 overflows, and the two buttons add 32 back, for a total of
			// 400.
			Visibility scrollButtonVisibility = menuBody.IsOverflowed ? Visibility.Visible : Visibility.Collapsed;
			((IUIElement)scrollUpButton).Visibility = scrollButtonVisibility;
			((IUIElement)scrollDownButton).Visibility = scrollButtonVisibility;

			if (menuBody.IsOverflowed)
				size.Height += scrollUpButton.DesiredSize.Height + scrollDownButton.DesiredSize.Height;

			return size;
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			// Outside customize mode, base handling passes the press on to the command link under
			// the pointer.
			BarManager.BlurFocusFromCustomControl();

			if (!((IBarControl)this).InCustomizeMode) {
				base.OnMouseDown(e);		// Allows the CommandLink to get the mouse down if it happens to be over one
				return;
			}

			// In customize mode only a clickable link on a bar control with this menu's manager
			// reacts. It becomes the customize selection; a left press starts a drag, and a right
			// press opens the modify-selection menu at the screen point.
			BarCommandLink link = (((HitTestResult)((IUIElement)menuBody).HitTest(new PointHitTestParameters(new Point(e.X, e.Y)))).Element as BarCommandLink);
			if ((link == null) || !link.IsClickableInCustomizeMode)
				return;

			IBarControl barControl = link.BarControl;
			BarManager barManager = ((IBarObject)this).BarManager;
			if ((barControl == null) || (((IBarObject)barControl).BarManager != barManager))
				return;

			barManager.SetCustomizeSelectedCommandLink(link);

			if (e.Button == MouseButtons.Left) {
				base.OnMouseDown(e);
				barManager.CustomizeMenuControlCommandLinkDrag(link);
			}
			else if (e.Button == MouseButtons.Right)
				barManager.ShowCustomizeModifySelectionMenu(this, link, this.RectangleToScreen(new Rectangle(e.X, e.Y, 0, 0)));
		}

		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);

			// The whole menu is repainted on enter and leave only while a submenu from it is open.
			if (BarPopupManager.Instance.GetChildPopup(this) != null)
				this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);

			if (BarPopupManager.Instance.GetChildPopup(this) != null)
				this.Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);

			// Only react when the mouse has actually moved
			Point point = new Point(e.X, e.Y);
			if (point == lastMousePosition)
				return;
			lastMousePosition = point;

			// Moving onto a different link drops the current selection (closing its submenu
			// through the setter) and repaints the link under the mouse. Nothing happens while
			// nothing is selected or the pointer stays on the selected link.
			if (selectedCommandLink == null)
				return;

			BarCommandLink mouseOverCommandLink = this.GetMouseOverCommandLink();
			if ((mouseOverCommandLink == null) || (mouseOverCommandLink == selectedCommandLink))
				return;

			// Keep a selected custom control that has the focus
			BarCustomControlLink customControlLink = (selectedCommandLink as BarCustomControlLink);
			// A selected custom control that has keyboard focus keeps the selection while the
			// mouse moves.
			if ((customControlLink != null) && (customControlLink.Control != null) && customControlLink.Control.Focused)
				return;

			((IBarControl)this).SelectedCommandLink = null;
			mouseOverCommandLink.Invalidate();
		}

		protected override void OnRender(PaintEventArgs e) {
			IBarRenderer renderer = this.RendererResolved;

			renderer.DrawMenuBackground(e, this.ClientRectangle, this);

			// Separators are not drawn for a Styled Menu with wrap width
			if (this.toolBarStyledMenuWrapWidth != 0)
				return;

			SizeF dpi = this.DpiScaleFactor;
			int menuSeparatorHeight = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(renderer.MenuSeparatorHeight, dpi);
			bool beginAGroup = false;
			bool hasPreviousVisibleLink = false;
			foreach (BarCommandLink link in this.CommandLinks) {
				// Group starts are accumulated across hidden links. For visible A, hidden B that
				// begins a group, and visible C, a separator is drawn above C. None is drawn
				// before the first visible link.
				beginAGroup |= link.BeginAGroup;
				if (!link.VisibleCore)
					continue;

				if (hasPreviousVisibleLink && beginAGroup)
					renderer.DrawMenuSeparator(e, new Rectangle(this.ClientRectangle.Left, link.Bounds.Top - menuSeparatorHeight, this.ClientRectangle.Width, menuSeparatorHeight), link, Orientation.Horizontal);

				beginAGroup = false;
				hasPreviousVisibleLink = true;
			}
		}

		protected override void OnRenderChildElements(PaintEventArgs e) {
			// Children are drawn first so the drop indicator lies on top of them. It shows only
			// when this menu is the target and the pointer is not over the dragged link itself,
			// using the target link's bounds or the whole client area.
			base.OnRenderChildElements(e);

			BarManager barManager = ((IBarObject)this).BarManager;

			if (barManager != null) {
				BarCustomizeDropTarget target = barManager.CustomizeDropTarget;
				if ((target != null) && (target.BarControl == this) && !target.OverSourceCommandLink)
					BarRenderer.DrawCustomizeDropIndicator(
						e,
						((target.CommandLink != null) ? target.CommandLink.Bounds : this.ClientRectangle),
						this,
						target.Before
					);
			}
		}

		/// <summary>
		/// Gets the rectangle that represents the portion of the control that is available for display within.
		/// </summary>
		/// <returns>The <see cref="Rectangle"/> that represents the area of the control that is available for display within.</returns>
		public override Rectangle DisplayRectangle {
			get {
				// Uses the same fixed 2-pixel inset as ArrangeOverride.
				Rectangle rectangle = base.ClientRectangle;
				rectangle.Inflate(-2, -2);
				return rectangle;
			}
		}

		#endregion

		#region Public Properties

		public IBarRenderer RendererResolved {
			get {
				// With a bar manager its renderer is used. Otherwise this instance registers one
				// usage of the shared renderer on first access and reads the renderer from
				// UIRendererManager.
				BarManager barManager = ((IBarObject)this).BarManager;
				if (barManager != null)
					return barManager.RendererResolved;

				lock (this) {
					if (!this.rendererUsageRegistered)
						this.UpdateRendererUsage(true);

					return (IBarRenderer)UIRendererManager.GetRendererData(typeof(IBarRenderer)).Renderer;
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="BarManager"/> object that provides additional membership information and linking for the <see cref="IBarObject"/>.
		/// </summary>
		/// <value>The <see cref="BarManager"/> object that provides additional membership information and linking for the <see cref="IBarObject"/>.</value>
		public BarManager BarManager {
			get { return this.assignedBarManager; }
			set {
				// Assigning a manager releases this instance's shared-renderer count, since the
				// manager now supplies the renderer; setting null registers one again.
				if (this.assignedBarManager != value) {
					this.assignedBarManager = value;
					this.UpdateRendererUsage(this.assignedBarManager == null);
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="BarCommandLinkCollection"/> collection holding the command links in this menu.
		/// </summary>
		/// <value>The <see cref="BarCommandLinkCollection"/> collection holding the command links in this menu.</value>
		public BarCommandLinkCollection CommandLinks {
			// The links live in the body's child list, which the body creates as a
			// BarCommandLinkCollection.
			get { return ((ILogicalTreeNode)this.menuBody).Children as BarCommandLinkCollection; }
		}

		#endregion

		#region ScrollButton Class

		/// <summary>
		/// Auto-scrolls the body: hovering starts a 200 ms timer, and pressing scrolls at once and
		/// marks the timer as press-started so leaving does not stop it. The timer stops on release
		/// of a press-started scroll, on leaving a hover-started scroll, or when the body can move
		/// no further.
		/// </summary>
		internal class ScrollButton : UIElement, IUIElement {

			#region Private Fields

			private readonly bool down;
			private bool startedByMouseDown;
			private Timer scrollTimer;

			#endregion

			#region Public Constructors

			public ScrollButton(bool hasDownArrow) {
				this.down = hasDownArrow;
			}

			#endregion

			#region Public Methods

			UIElementDrawState IUIElement.GetDrawState() {
				UIElementDrawState ret = UIElementDrawState.Normal;
				// In customize mode the button always draws in the Normal state, ignoring hover
				// and press.
				if (((IBarControl)this.MenuControl).InCustomizeMode)
					return ret;

				if (((IInputElement)this).IsMouseDirectlyOver)
					ret |= UIElementDrawState.Hot;

				if (((IInputElement)this).IsMouseCaptured)
					ret |= UIElementDrawState.Pressed;

				return ret;
			}

			#endregion

			#region Private Methods

			private void OnScrollTimerTick(object sender, EventArgs e) {
				// Scroll returns false at either limit, which ends the repeat.
				if (!this.ScrollMenu())
					this.StopScrollTimer();
			}

			private bool ScrollMenu() {
				// Each step moves 22 unscaled pixels, positive toward the end of the list.
				return this.MenuControl.menuBody.Scroll((this.down ? 1 : -1) * 22);
			}

			private void StartScrollTimer(bool byMouseDown) {
				this.startedByMouseDown = byMouseDown;
				// An existing timer is reused and only the press flag changes, so pressing during
				// a hover scroll turns it into a press-started scroll.
				if (scrollTimer == null) {
					scrollTimer = new Timer();
					scrollTimer.Interval = 200;
					scrollTimer.Tick += new EventHandler(OnScrollTimerTick);
				}
				scrollTimer.Start();
			}

			private void StopScrollTimer() {
				if (scrollTimer != null) {
					scrollTimer.Stop();
					// The timer is disposed, and a new one is created on the next start.
					scrollTimer.Dispose();
					scrollTimer = null;
				}
			}

			#endregion

			#region Protected Methods

			protected override bool CaptureMouseWhenPressed => true;

			protected override bool InvalidateOnMouseEvents => true;

			protected override Size MeasureOverride(Graphics g, Size availableSize) {
				// Height comes from the renderer's overflow button height scaled to the current
				// DPI; the button spans the full available width.
				int height = this.ScaleLogicalValue(this.MenuControl.RendererResolved.MenuOverflowButtonHeight);
				return new Size(availableSize.Width, height);
			}

			protected override void OnMouseDown(MouseEventArgs e) {
				base.OnMouseDown(e);

				this.ScrollMenu();
				this.StartScrollTimer(true);
			}

			protected override void OnMouseEnter(MouseEventArgs e) {
				base.OnMouseEnter(e);

				StartScrollTimer(false);
			}

			protected override void OnMouseLeave(MouseEventArgs e) {
				if (!startedByMouseDown)
					StopScrollTimer();

				base.OnMouseLeave(e);
			}

			protected override void OnMouseUp(MouseEventArgs e) {
				if (startedByMouseDown)
					StopScrollTimer();

				base.OnMouseUp(e);
			}

			protected override void OnRender(PaintEventArgs e) {
				this.MenuControl.RendererResolved.DrawMenuOverflowButton(e, base.Bounds, this, this.down);
			}

			#endregion

			#region Public Properties

			/// <summary>
			/// Gets the menu control to which this button belongs.
			/// </summary>
			/// <value>The menu control to which this button belongs.</value>
			public BarMenuControl MenuControl {
				get { return ((ILogicalTreeNode)this).Parent as BarMenuControl; }
			}

			#endregion
		}

		#endregion

		#region MenuBody Class

		/// <summary>
		/// Lays out the command links through BarManager.ArrangeMeasureCommandLinks, with Graphics
		/// when measuring and null when arranging, and records per-row ascents for drop targeting
		/// and toolbar separators.
		/// </summary>
		internal class MenuBody : UIElement {

			#region Private Fields

			/// <summary>
			/// Filled by the layout call; read by drop-target hit-testing and by toolbar-style
			/// separator drawing.
			/// </summary>
			private readonly ArrayList commandLinkRowAscents = new ArrayList();
			private int scrollOffset;
			/// <summary>
			/// Guards against re-entry: a measure or arrange started while one is already running
			/// returns immediately.
			/// </summary>
			private bool arranging;
			/// <summary>
			/// How far the content exceeds the measured height; any positive value means
			/// overflowed.
			/// </summary>
			private int canScrollHeight;

			#endregion

			internal ArrayList CommandLinkRowAscents {
				get { return commandLinkRowAscents; }
			}

			internal bool IsOverflowed {
				get { return canScrollHeight > 0; }
			}

			/// <summary>
			/// Gets the menu control to which this body belongs.
			/// </summary>
			/// <value>The menu control to which this body belongs.</value>
			internal BarMenuControl MenuControl {
				get { return (BarMenuControl)((ILogicalTreeNode)this).Parent; }
			}

			internal bool Scroll(int delta) {
				int prevScroll = scrollOffset;
				// The offset is clamped to 0..canScrollHeight. With a limit of 136 and an offset
				// of 120, adding 22 gives 136 and returns true; the next call leaves 136 unchanged
				// and returns false.
				scrollOffset = Math.Max(0, Math.Min(canScrollHeight, scrollOffset + delta));
				if (scrollOffset != prevScroll) {
					base.Invalidate(InvalidationLevels.Self, InvalidationTypes.Measure | InvalidationTypes.Arrange | InvalidationTypes.Paint);
					return true;
				}
				return false;
			}

			protected override Size ArrangeOverride(Size finalSize) {
				if (arranging)
					return finalSize;
				this.arranging = true;
				try {
					// The origin is moved up by the scroll offset, so links above the visible area
					// get negative tops.
					BarManager.ArrangeMeasureCommandLinks(null, this.MenuControl, new Rectangle(0, -this.scrollOffset, finalSize.Width, finalSize.Height), commandLinkRowAscents);
				}
				finally {
					this.arranging = false;
				}
				return finalSize;
			}

			/// <summary>
			/// Gets the <see cref="BarCommandLinkCollection"/> collection holding the command links in this menu.
			/// </summary>
			/// <value>The <see cref="BarCommandLinkCollection"/> collection holding the command links in this menu.</value>
			public BarCommandLinkCollection CommandLinks {
				get { return ((ILogicalTreeNode)this).Children as BarCommandLinkCollection; }
			}

			protected override IList CreateChildren() {
				return new BarCommandLinkCollection(this, true);
			}

			protected override Size MeasureOverride(Graphics g, Size availableSize) {

				if (arranging)
					return base.DesiredSize;

				this.arranging = true;
				Size size;
				try {
					size = BarManager.ArrangeMeasureCommandLinks(g, this.MenuControl, new Rectangle(new Point(0, 0), availableSize), commandLinkRowAscents);
					// With content 500 tall in 364 available, canScrollHeight becomes 136 and the
					// body reports 364. If the content shrinks, the offset is pulled back within
					// the new limit.
					this.canScrollHeight = Math.Max(0, size.Height - availableSize.Height);
					this.scrollOffset = Math.Min(this.scrollOffset, this.canScrollHeight);
					size = new Size(Math.Min(availableSize.Width, size.Width), Math.Min(availableSize.Height, size.Height));
				}
				finally {
					this.arranging = false;
				}
				return size;
			}

			protected override void OnRender(PaintEventArgs e) {
				// Separators are drawn here only in toolbar-style wrap mode, from the row ascents;
				// the stacked menu draws its separators in BarMenuControl.OnRender.
				if (this.MenuControl.toolBarStyledMenuWrapWidth > 0) {
					BarManager.DrawToolBarCommandLinkSeparators(e, this.MenuControl, this.Bounds, commandLinkRowAscents);
				}
			}
		}

		#endregion

		#region Gripper Class

		/// <summary>
		/// Tears the menu off into a toolbar. A left press arms a drag rectangle, and a later
		/// left-button move outside both that rectangle and the gripper closes all popups and asks
		/// the bar manager to tear off the owner link.
		/// </summary>
		internal class Gripper : UIElement, IUIElement {
			private Rectangle dragRect = Rectangle.Empty;

			public Gripper() {
			}

			UIElementDrawState IUIElement.GetDrawState() {
				UIElementDrawState ret = UIElementDrawState.Normal;
				if (((IBarControl)this.MenuControl).InCustomizeMode)
					return ret;

				if (((IInputElement)this).IsMouseDirectlyOver)
					ret |= UIElementDrawState.Hot;

				if (((IInputElement)this).IsMouseCaptured)
					ret |= UIElementDrawState.Pressed;

				return ret;
			}

			#region Protected Methods

			protected override bool CaptureMouseWhenPressed => true;

			public override Cursor GetCursor(Point point) {
				// Shows the move cursor only outside customize mode.
				if (((IBarControl)this.MenuControl).InCustomizeMode)
					return Cursors.Default;

				return Cursors.SizeAll;
			}

			protected override bool InvalidateOnMouseEvents => true;

			protected override Size MeasureOverride(Graphics g, Size availableSize) {
				// Height is the renderer's MenuGripperHeight scaled; the menu's own measure adds 1
				// more for the gap below it.
				return new Size(availableSize.Width, this.ScaleLogicalValue(((BarMenuControl)((ILogicalTreeNode)this).Parent).RendererResolved.MenuGripperHeight));
			}

			protected override void OnMouseDown(MouseEventArgs e) {
				base.OnMouseDown(e);

				// Arming requires a left press outside customize mode, a popup-link owner and a
				// resolvable bar manager; otherwise the rectangle is cleared.
				if ((e.Button == MouseButtons.Left) &&
					!((IBarControl)this.MenuControl).InCustomizeMode &&
					(this.MenuControl.ownerCommandLink is IBarPopupCommandLink) &&
					(((IBarObject)this.MenuControl).BarManager != null)) {
					dragRect = new Rectangle(Control.MousePosition,
						SystemInformation.DragSize);
					// The drag rectangle is centred on the screen cursor: with a 4x4 drag size and
					// the cursor at (500,300), it becomes (498,298,4,4).
					dragRect.Offset(-dragRect.Width / 2, -dragRect.Height / 2);
					return;
				}

				dragRect = Rectangle.Empty;
			}

			protected override void OnMouseMove(MouseEventArgs e) {
				base.OnMouseMove(e);

				if (e.Button != MouseButtons.Left)
					return;

				// An empty rectangle means no drag is armed.
				if ((dragRect == Rectangle.Empty) || dragRect.Contains(Control.MousePosition))
					return;

				// Tear off only once the mouse has left the gripper
				if (this.Bounds.Contains(e.X, e.Y))
					return;

				// The rectangle is cleared before tearing off, so one press can tear off only
				// once.
				dragRect = Rectangle.Empty;

				BarManager barManager = ((IBarObject)this.MenuControl).BarManager;
				IBarPopupCommandLink popupLink = (IBarPopupCommandLink)this.MenuControl.ownerCommandLink;

				// All popups are closed before the tear-off is requested, using the manager and
				// owner link read just above.
				BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
				barManager.ToolBarTearOff(popupLink);
			}

			protected override void OnRender(PaintEventArgs e) {
				this.MenuControl.RendererResolved.DrawMenuGripper(e, this.Bounds, this);
			}

			#endregion

			#region Public Properties

			/// <summary>
			/// Gets the menu control to which this gripper belongs.
			/// </summary>
			/// <value>The menu control to which this gripper belongs.</value>
			public BarMenuControl MenuControl {
				get { return ((ILogicalTreeNode)this).Parent as BarMenuControl; }
			}

			#endregion
		}

		#endregion

	}
}
