using QuaneniaSoftware.Products;
using QuaneniaSoftware.Products.Bars;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// A bar control that contains one or more <see cref="BarCommandLink"/> items rendered as a toolbar.
	/// </summary>
	[
		ToolboxItem(true), 
		Designer("QuaneniaSoftware.Products.Bars.Design.Designers.ToolBarDesigner, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763"), 
		DefaultProperty("BarManager"), 
		ToolboxBitmap(typeof(ToolBar))
	]
	public class ToolBar : UIControl, IBarControl, IBarObject, IDpiAwareElement, IOrientedElement, IWeakEventListener {

		private BarManager barManager;
		private readonly ToolBarBody toolBarBody;
		private int defaultToolBarStyledMenuWrapWidth = 200;
		private BarCommandLink customizeDragBarCommandLink;
		private bool rendererListenersAdded;
		private readonly string guid;
		private string key;
		private Orientation orientation;
		private IBarRenderer renderer;
		private BarCommandLink selectedCommandLink;
		private ToolTip toolTip;
		private BarCommandLink toolTipCommandLink;

		// Event handlers
		private BarCommandLinkEventHandler commandClick;
		private BarCommandLinkEventHandler commandPopup;
		private BarCommandLinkEventHandler commandUpdate;

		/// <summary>
		/// Occurs when a <see cref="BarCommand"/> is clicked.
		/// </summary>
		[Description("Occurs when a BarCommand is clicked."), Category("Action")]
		public event BarCommandLinkEventHandler CommandClick {
			add { commandClick += value; }
			remove { commandClick -= value; }
		}

		/// <summary>
		/// Occurs when a <see cref="BarCommand"/> that causes a popup is clicked.
		/// </summary>
		[Description("Occurs when a BarCommand that causes a popup is clicked."), Category("Action")]
		public event BarCommandLinkEventHandler CommandPopup {
			add { commandPopup += value; }
			remove { commandPopup -= value; }
		}

		/// <summary>
		/// Occurs when a <see cref="BarCommand"/> should be updated.
		/// </summary>
		[Description("Occurs when a BarCommand should be updated."), Category("Action")]
		public event BarCommandLinkEventHandler CommandUpdate {
			add { commandUpdate += value; }
			remove { commandUpdate -= value; }
		}

		/// <summary>
		/// Initializes static members of the ToolBar class.
		/// </summary>
		static ToolBar() {
			// Since this can't be registered before it is subclassed, it is registered here to avoid a designer not initializing
			FallbackControlDesignerProvider.Register(typeof(ToolBar));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolBar"/> class.
		/// </summary>
		public ToolBar() {
			QuaneniaLicenseValidator.ValidateLicense(Products.Bars.AssemblyInfo.Instance, this.GetType(), this);
			this.Children.Add(this.toolBarBody = new ToolBarBody());
			// The guid is fixed for the control's lifetime and returned through IBarControl.Guid
			// to identify it.
			this.guid = Guid.NewGuid().ToString();
			this.toolTip = new ToolTip();
		}

		/// <summary>
		/// Releases the unmanaged resources used by the control and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; False to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {

			// Base disposal runs first. The tooltip, the manager's standalone registration, the
			// renderer subscription and the global listener are then released only when disposing
			// managed resources.
			base.Dispose(disposing);

			if (disposing) {

				if (this.toolTip != null) {
					this.toolTip.Dispose();
					this.toolTip = null;
				}

				this.toolTipCommandLink = null;

				if (this.barManager != null)
					this.barManager.NotifyStandaloneToolBarRemoved(this);

				if (this.renderer != null) {
					((IBarRenderer)this.renderer).PropertyChanged -= OnRendererPropertyChanged;
					this.renderer = null;
				}

				// Ensure listeners are removed
				this.AddOrRemoveRendererListeners(false);

			}

		}

		/// <summary>
		/// Closes the control.
		/// </summary>
		/// <param name="closeReason">A <see cref="BarPopupCloseReason"/> that overrides the closing reason that will be notified.</param>
		void IBarControl.Close(BarPopupCloseReason closeReason) {
			BarPopupManager.Instance.CloseChildPopup(this, closeReason, true, false);
		}

		/// <summary>
		/// Closes all active popups.
		/// </summary>
		/// <param name="closeReason">A <see cref="BarPopupCloseReason"/> that overrides the closing reason that will be notified.</param>
		void IBarControl.CloseAllPopups(BarPopupCloseReason closeReason) {
			BarPopupManager.Instance.CloseAllPopups(closeReason, false);
		}

		/// <summary>
		/// Closes the active child popup.
		/// </summary>
		/// <param name="closeReason">A <see cref="BarPopupCloseReason"/> that overrides the closing reason that will be notified.</param>
		void IBarControl.CloseChildPopup(BarPopupCloseReason closeReason) {
			BarPopupManager.Instance.CloseChildPopup(this, closeReason, false, false);
		}

		/// <summary>
		/// Gets the underlying Control instance.
		/// </summary>
		Control IBarControl.Control {
			get { return this; }
		}

		/// <summary>
		/// Gets the orientation to display the control's elements.
		/// </summary>
		Orientation IBarControl.DisplayOrientation {
			get { return this.Orientation; }
		}

		/// <summary>
		/// Gets the <see cref="BarControlDisplayStyle"/>.
		/// </summary>
		BarControlDisplayStyle IBarControl.DisplayStyle {
			get { return BarControlDisplayStyle.ToolBar; }
		}

		/// <summary>
		/// Gets the Guid used to uniquely identify the control.
		/// </summary>
		string IBarControl.Guid {
			get { return this.guid; }
		}

		/// <summary>
		/// Gets a value indicating whether the popup has a gripper element.
		/// </summary>
		bool IBarControl.HasGripper {
			get { return false; }
		}

		/// <summary>
		/// Returns the BarCommandLink which is at the given point.
		/// </summary>
		/// <param name="point">A point to hit test, in screen coordinates.</param>
		/// <returns>A <see cref="BarCommandLink"/> that is at the specified point, if any; a null reference otherwise.</returns>
		BarCommandLink IBarControl.HitTest(Point point) {
			// The point is converted to client coordinates first because the body's hit test works
			// in control coordinates.
			return ((HitTestResult)this.toolBarBody.HitTest(new PointHitTestParameters(this.PointToClient(point)))).Element as BarCommandLink;
		}

		/// <summary>
		/// Returns the object that would be hit-tested for a customize drop target.
		/// </summary>
		/// <param name="sourceCommandLink">The <see cref="BarCommandLink"/> being dragged by the customize arranger.</param>
		/// <param name="point">A <see cref="Point"/> to hit test, in screen coordinates.</param>
		/// <returns>A <see cref="BarCustomizeDropTarget"/> value indicating what was over the specified point during the customize operation.</returns>
		BarCustomizeDropTarget IBarControl.HitTestForCustomizeDropTarget(BarCommandLink sourceCommandLink, Point point) {
			Rectangle screenBounds = ((IBarControl)this).ScreenBounds;
			// Body bounds are relative to the control. They are shifted by the control's screen
			// origin so the drop-target test works in screen coordinates like point does.
			return BarManager.CustomizeHitTestForCustomizeDropTarget(this, sourceCommandLink, toolBarBody.CommandLinkRowAscents, new Rectangle(screenBounds.Left + toolBarBody.Bounds.Left, screenBounds.Top + toolBarBody.Bounds.Top, toolBarBody.Bounds.Width, toolBarBody.Bounds.Height), point);
		}

		/// <summary>
		/// Gets a value indicating whether the control is in multi-command quick customization mode.
		/// </summary>
		bool IBarControl.InCustomizeMode {
			get {
				// Customize mode is decided by the top-level bar control's manager, so nested
				// controls follow the toolbar that owns them.
				IBarControl top = BarManager.GetTopLevelBarControl(this);
				return (top.BarManager != null ? (top.BarManager.CustomizeMode != BarCustomizeMode.None) : false);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control is in design mode.
		/// </summary>
		bool IBarControl.InDesignMode {
			get { return this.DesignMode; }
		}

		/// <summary>
		/// Gets a value indicating whether the control is located on a popup.
		/// </summary>
		bool IBarControl.IsOnPopup {
			get { return false; }
		}

		/// <summary>
		/// Gets the orientation used to layout the control’s elements.
		/// </summary>
		Orientation IBarControl.LayoutOrientation {
			get { return this.Orientation; }
		}

		/// <summary>
		/// Gets the <see cref="BarControlLayoutStyle"/>.
		/// </summary>
		BarControlLayoutStyle IBarControl.LayoutStyle {
			get { return BarControlLayoutStyle.StackWithOverflow; }
		}

		/// <summary>
		/// Gets the <see cref="BarCommandLink"/> that owns the control.
		/// </summary>
		BarCommandLink IBarControl.OwnerCommandLink {
			get { return null; }
		}

		/// <summary>
		/// Gets or sets the display side of the owner command link, if any.
		/// </summary>
		Sides IBarControl.OwnerCommandLinkDisplaySide {
			get { return Sides.Top; }
			set { }
		}

		/// <summary>
		/// Performs the specified process flag.
		/// </summary>
		/// <param name="e">A <see cref="BarProcessEventArgs"/>.</param>
		void IBarControl.Process(BarProcessEventArgs e) {

			switch (e.Flag) {
				
				case BarProcessFlag.Deselect: {

					// Inform any popups to deselect
					IBarControl popup = BarPopupManager.Instance.GetChildPopup(this);
					if (popup != null)
						popup.SelectedCommandLink = null;

					((IBarControl)this).SelectedCommandLink = null;

					break;
				}

				case BarProcessFlag.GetBarManager: {
					e.ReturnValue = this.BarManager;
					break;
				}
				
				case BarProcessFlag.Layout: {
					this.Invalidate(InvalidationLevels.Structure, InvalidationTypes.Default);

					// Inform any popups to deselect
					IBarControl popup = BarPopupManager.Instance.GetChildPopup(this);
					if (popup != null)
						popup.SelectedCommandLink = null;
					break;
				}

				case BarProcessFlag.Paint: {
					this.Invalidate(InvalidationLevels.Structure, InvalidationTypes.Paint);

					// Inform any popups to deselect
					IBarControl popup = BarPopupManager.Instance.GetChildPopup(this);
					if (popup != null)
						popup.SelectedCommandLink = null;
					break;
				}

				case BarProcessFlag.RaiseCommandClickEvent: {

					// Painting may have been suspended while a command was pressed. It is resumed
					// first so any redraw done by click handlers is shown.
					if (this.PaintingSuspended)
						this.ResumePainting();

					BarManager barManager = ((IBarObject)this).BarManager;
					if (barManager != null) {
						BarCommandLink commandLink = e.Param1 as BarCommandLink;
						if (commandLink != null) {
							barManager.RaiseCommandClickEvent(new BarCommandLinkEventArgs(barManager, commandLink));
						} else {
							BarCommand command = e.Param1 as BarCommand;
							if (command != null)
								barManager.RaiseCommandClickEvent(new BarCommandLinkEventArgs(barManager, command));
						}
					}
					else {
						// Without a BarManager, the event goes to the top-level toolbar. Its
						// CommandClick handlers are raised with a null manager in the event args.
						ToolBar toolBar = BarManager.GetTopLevelBarControl(this) as ToolBar;
						if (toolBar != null) {
							BarCommandLink commandLink = e.Param1 as BarCommandLink;
							if (commandLink != null) {
								toolBar.RaiseCommandClickEvent(new BarCommandLinkEventArgs(null, commandLink));
							} else {
								BarCommand command = e.Param1 as BarCommand;
								if (command != null)
									toolBar.RaiseCommandClickEvent(new BarCommandLinkEventArgs(null, command));
							}
						}
					}

					break;
				}

				case BarProcessFlag.RaiseCommandPopupEvent: {

					BarManager barManager = ((IBarObject)this).BarManager;
					if (barManager != null) {
						BarCommandLink commandLink = e.Param1 as BarCommandLink;
						if (commandLink != null) {
							barManager.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(barManager, commandLink), false, false);
						}
						else {
							BarCommand command = e.Param1 as BarCommand;
							if (command != null)
								barManager.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(barManager, command), false, false);
						}
					}
					else {
						ToolBar toolBar = BarManager.GetTopLevelBarControl(this) as ToolBar;
						if (toolBar != null) {
							BarCommandLink commandLink = e.Param1 as BarCommandLink;
							if (commandLink != null) {
								toolBar.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(null, commandLink), false, false);
							}
							else {
								BarCommand command = e.Param1 as BarCommand;
								if (command != null)
									toolBar.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(null, command), false, false);
							}
						}
					}
					break;
				}

				case BarProcessFlag.RemoveCommandLinksForCommand: {
					CommandLinks.ProcessRemoveCommandLinksForCommand(e);
					break;
				}

				case BarProcessFlag.TextChanged: 
				case BarProcessFlag.ImageChanged:
				case BarProcessFlag.UpdateCommandLinkMnemonics:
				case BarProcessFlag.UpdateCommandLinkDesignerDefaults: {
					// Forward flag to command links
					for (int i = this.CommandLinks.Count - 1; i >= 0; i--)
						this.CommandLinks[i].Process(e);
					break;
				}
			}

		}

		/// <summary>
		/// Gets or sets the selected <see cref="BarCommandLink"/>.
		/// </summary>
		BarCommandLink IBarControl.SelectedCommandLink {
			get { return this.selectedCommandLink; }
			set {

				#region Setter

				// Assigning the same link again causes no selection-change notification and no
				// repaint.
				if (this.selectedCommandLink == value) return;

				BarCommandLink oldValue = this.selectedCommandLink;
				this.selectedCommandLink = value;

				// Update display
				if (oldValue != null)
					oldValue.OnIsSelectedChanged(EventArgs.Empty);
				if (this.selectedCommandLink != null)
					this.selectedCommandLink.OnIsSelectedChanged(EventArgs.Empty);

				if (oldValue != null)
					oldValue.Invalidate(InvalidationLevels.Structure, InvalidationTypes.Paint);
				if (this.selectedCommandLink != null)
					this.selectedCommandLink.Invalidate(InvalidationLevels.Structure, InvalidationTypes.Paint);

				#endregion

			}
		}

		/// <summary>
		/// Selects the next selectable <see cref="BarCommandLink"/> within the control.
		/// </summary>
		/// <returns>The newly selected <see cref="BarCommandLink"/>, if any.</returns>
		BarCommandLink IBarControl.SelectNextCommandLink() {

			// Searches forward from just after the current selection to the end, then wraps from 0
			// to just before it. With 5 links and index 2 selected, it scans 3..4 and then 0..2,
			// so the current link can be chosen again if it is the only visible one. If nothing is
			// selected, i is 0 and the second range 0..-1 is empty. An empty collection selects
			// nothing and returns null.
			int i = 0;
			if (this.selectedCommandLink != null)
				i = this.CommandLinks.IndexOf(this.selectedCommandLink) + 1;

			if (this.SelectFirstCommandLink(i, this.CommandLinks.Count - 1))
				return this.selectedCommandLink;
			if (this.SelectFirstCommandLink(0, i - 1))
				return this.selectedCommandLink;

			// Nothing selected
			return null;

		}

		/// <summary>
		/// Selects the previous selectable <see cref="BarCommandLink"/> within the control.
		/// </summary>
		/// <returns>The newly selected <see cref="BarCommandLink"/>, if any.</returns>
		BarCommandLink IBarControl.SelectPreviousCommandLink() {

			// Searches backward from just before the current selection down to 0, then wraps from
			// the last index down to just after it. With 5 links and index 2 selected, it scans
			// 1..0 and then 4..2. With nothing selected, the first pass starts at Count - 1 and
			// the second range, Count - 1 down to Count, is empty.
			int i = -1;
			if (this.selectedCommandLink != null)
				i = this.CommandLinks.IndexOf(this.selectedCommandLink) - 1;

			// Adjust for nothing currently selected
			else
				i = this.CommandLinks.Count - 1;

			if (this.SelectLastCommandLink(i, 0))
				return this.selectedCommandLink;
			if (this.SelectLastCommandLink(this.CommandLinks.Count - 1, i + 1))
				return this.selectedCommandLink;

			// Nothing selected
			return null;

		}

		/// <summary>
		/// Gets the <see cref="BarManager"/> that is managing the toolbar.
		/// </summary>
		BarManager IBarObject.BarManager {
			get {
				if (barManager != null)
					return barManager;

				BarCommandLink ownerCommandLink = ((IBarControl)this).OwnerCommandLink;
				if (ownerCommandLink != null) {
					IBarObject parent = ownerCommandLink.BarControl as IBarObject;
					if (parent != null)
						return parent.BarManager;
				}

				return null;
			}
		}

		/// <summary>
		/// Receives the specified event.
		/// </summary>
		/// <param name="managerType">The <see cref="Type"/> of manager that is delivering the event.</param>
		/// <param name="sender">The object that originated the event.</param>
		/// <param name="e">The event arguments.</param>
		/// <returns>
		/// True if the listener handled the event; otherwise, false.
		/// </returns>
		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
			// Only renderer-data notifications are handled. Returning false for any other manager
			// type tells the weak event manager the event was not consumed.
			if (managerType == typeof(UIRendererManager.RendererData))
				this.Invalidate(InvalidationLevels.Structure, InvalidationTypes.Default);
			else
				return false;

			return true;
		}

		/// <summary>
		/// Handles when the renderer property changes.
		/// </summary>
		/// <param name="sender">The object that originated the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void OnRendererPropertyChanged(object sender, EventArgs e) {

			// Renderer change notifications may arrive on another thread. Invalidation must run on
			// the control's thread, so the call is marshalled with BeginInvoke when needed.
			if (this.InvokeRequired == false)
				this.RendererPropertyChangedHelper();
			else
				this.BeginInvoke(new Action(this.RendererPropertyChangedHelper));
		}

		/// <summary>
		/// Adds or removes the renderer listeners.
		/// </summary>
		/// <param name="addListeners">True to add the listeners; otherwise, false.</param>
		private void AddOrRemoveRendererListeners(bool addListeners) {

			// Registration and unregistration are paired through rendererListenersAdded. Each
			// toolbar increments the shared renderer usage count at most once and decrements it
			// only if it incremented. Calling it again with the same argument does nothing.
			lock (this) {
				if (addListeners) {
					if (this.rendererListenersAdded == false) {
						this.rendererListenersAdded = true;
						UIRendererManager.IncrementUsageCount(typeof(IBarRenderer), new BarRendererFactory());
						UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IBarRenderer));
						if (rendererData != null)
							rendererData.AddRendererPropertyChangedListener(this);
					}
				} else {
					if (this.rendererListenersAdded) {
						this.rendererListenersAdded = false;
						UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IBarRenderer));
						if (rendererData != null)
							rendererData.RemoveRendererPropertyChangedListener(this);
						UIRendererManager.DecrementUsageCount(typeof(IBarRenderer));
					}
				}
			}

		}

		/// <summary>
		/// Customizes the current drag operation to respond to the given command link being dragged.
		/// </summary>
		/// <param name="commandLink">The <see cref="BarCommandLink"/> that was dragged.</param>
		/// <returns>True if the command link should be dragged; otherwise, false.</returns>
		internal bool CustomizeCommandLinkDrag(BarCommandLink commandLink) {
			// A drag starts only for links that are clickable and draggable in customize mode, and
			// only at design time. When this returns false, OnMouseDown does not call the base
			// handler, so no capture or drag state is set.
			if ((commandLink.IsClickableInCustomizeMode == false) || (commandLink.CanCustomizeDragResolved == false))
				return false;

			if (base.DesignMode == false)
				return false;

			this.customizeDragBarCommandLink = commandLink;
			// Capture keeps mouse moves and the final mouse-up coming to this toolbar after the
			// pointer leaves it. OnMouseUp completes the drop.
			this.Capture = true;
			if (this.BarManager != null) {
				if (this.BarManager.CustomizeIsOverValidDropTarget(this.customizeDragBarCommandLink)) {
					// Sets the initial cursor right away so it is correct before the first
					// WM_MOUSEMOVE. It follows the same rules as the handler in WndProc.
					if ((ModifierKeys & Keys.Control) == Keys.Control) {
						if (Cursor.Current != this.BarManager.DragCopyCursor)
							Cursor.Current = this.BarManager.DragCopyCursor;
					} else {
						if (Cursor.Current != this.BarManager.DragMoveCursor)
							Cursor.Current = this.BarManager.DragMoveCursor;
					}
				} else {
					if (Cursor.Current != this.BarManager.DragDeleteCursor)
						Cursor.Current = this.BarManager.DragDeleteCursor;
				}
			}

			return true;
		}

		/// <summary>
		/// Raises the <see cref="CommandClick"/> event and the appropriate <see cref="BarCommand"/> Click<i>XXX</i>Event.
		/// </summary>
		/// <param name="e">A <see cref="BarCommandLinkEventArgs"/>.</param>
		internal void RaiseCommandClickEvent(BarCommandLinkEventArgs e) {

			// Do not execute anything in customize mode
			IBarControl barControl = (e.CommandLink != null ? e.CommandLink.BarControl : null);
			// Clicks in customize mode are ignored completely: no LastExecuted update, no command
			// event and no CommandClick.
			if ((e.CommandLink != null) && (barControl != null) && barControl.InCustomizeMode)
				return;

			// Update LastExecuted time
			if (e.CommandLink != null) {
				e.CommandLink.LastExecuted = DateTime.Now;

				// Close MenuControls on a side click
				if ((barControl != null) && barControl.IsOnPopup && ((e.CommandLink.CommandCore.StaysOpenOnClick == false) && (e.CommandLink.CommandCore.Category != BarManager.FileCategory)))
					barControl.Close(BarPopupCloseReason.LinkClicked);
			}

			// Only these command types raise their own Click event. CommandClick on the toolbar is
			// raised for every command afterward.
			if (e.Command is BarButtonCommand)
				((BarButtonCommand)e.Command).RaiseClickEvent(e);
			else if (e.Command is BarSplitButtonCommand)
				((BarSplitButtonCommand)e.Command).RaiseClickEvent(e);
			else if (e.Command is BarTextBoxCommand)
				((BarTextBoxCommand)e.Command).RaiseClickEvent(e);
			else if (e.Command is BarComboBoxCommand)
				((BarComboBoxCommand)e.Command).RaiseClickEvent(e);

			this.OnCommandClick(e);

		}

		/// <summary>
		/// Raises the <see cref="CommandPopup"/> event and popup messages for an active popup.
		/// </summary>
		/// <param name="e">A <see cref="BarCommandLinkEventArgs"/>.</param>
		/// <param name="selectFirstLink">True if the first link should be initially selected.</param>
		/// <param name="eventOnly">True if only the event should be raised; false if the popup should also be displayed.</param>
		internal bool RaiseCommandPopupEvent(BarCommandLinkEventArgs e, bool selectFirstLink, bool eventOnly) {
			// A link whose popup is already open does not raise CommandPopup again, and the method
			// returns false.
			if (e.CommandLink?.HasActivePopup ?? false)
				return false;

			this.OnCommandPopup(e);

			// With eventOnly, handlers can react or fill the link without any popup being created,
			// closed or positioned.
			if (eventOnly)
				return true;

			IBarControl barControl = e.CommandLink?.BarControl;
			Form ownerForm = barControl?.Control?.FindForm();

			BarPopupForm oldPopup = null;
			bool isNewPopup = true;
			if (barControl != null) {
				e.CommandLink.LastExecuted = DateTime.Now;

				// When this bar control already owns the active popup chain, its child popup is
				// closed in a way that can return the form for reuse. A reused form is
				// reinitialized instead of creating a new one. If the bar control is not active,
				// every open popup is closed first.
				if (BarPopupManager.Instance.IsActiveBarControl(barControl)) {
					oldPopup = BarPopupManager.Instance.CloseChildPopup(barControl, BarPopupCloseReason.CloseCalled, false, true);
					isNewPopup = (oldPopup == null);
				} else {
					BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
				}
			}

			bool userToolBarStyle = false;
			IBarPopupCommandLink popupCommandLink = e.CommandLink as IBarPopupCommandLink;

			if (popupCommandLink != null)
			{
				userToolBarStyle = popupCommandLink.UseToolBarStyleForPopupMenu;
			}
			else
			{
				popupCommandLink = null;
			}

			if (oldPopup == null) {
				// A wrap width of 0 is passed for normal menus. Only links that ask for
				// toolbar-style popup menus get DefaultToolBarStyledMenuWrapWidth.
				oldPopup = BarPopupManager.Instance.CreatePopup(e.CommandLink, (barControl != null && barControl.InCustomizeMode), userToolBarStyle ? this.defaultToolBarStyledMenuWrapWidth : 0);
			}

			if (isNewPopup == false) {
				oldPopup.MenuControl.Initialize(e.CommandLink, (barControl != null && barControl.InCustomizeMode), userToolBarStyle ? this.defaultToolBarStyledMenuWrapWidth : 0);
				e.CommandLink.HasActivePopup = true;
				barControl?.Update();
			}

			// Process command links
			BarCommandLinkCollection popupCommandLinks = popupCommandLink?.CommandLinks;
			if (popupCommandLinks != null) {
				foreach (BarCommandLink popupCommandLinkItem in popupCommandLinks) {
					// Outside customize mode, an expander link is replaced by copies of its
					// command's links, shown inline. Its BeginAGroup flag moves to the first
					// inserted link so the separator stays in place. In customize mode the
					// expander itself is shown so it can be edited.
					if ((popupCommandLinkItem is BarExpanderButtonLink) && ((barControl == null) || (barControl.InCustomizeMode == false))) {
						this.OnCommandPopup(new BarCommandLinkEventArgs(null, popupCommandLinkItem));
						BarCommandLink[] expanderCommandLinks = ((BarExpanderButtonLink)popupCommandLinkItem).Command.CommandLinks.CloneToArray();
						if ((popupCommandLinkItem.BeginAGroup) && (expanderCommandLinks.Length > 0))
							expanderCommandLinks[0].BeginAGroup = true;
						oldPopup.MenuControl.CommandLinks.AddRange(expanderCommandLinks);
					} else {
						oldPopup.MenuControl.CommandLinks.Add(popupCommandLinkItem);
					}
				}
			}

			// Raise update on visible command links
			foreach (BarCommandLink commandLink in oldPopup.MenuControl.CommandLinks)
				this.OnCommandUpdate(new BarCommandLinkEventArgs(null, commandLink));

			// Set popup location
			if (barControl != null) {
				// Placement rules: a submenu from a menu stack opens to the right; a horizontal
				// toolbar opens downward from the bottom-left corner; other popups open to the
				// right; a vertical toolbar opens beside the top-left corner.
				if ((barControl.IsOnPopup) && (barControl.LayoutStyle == BarControlLayoutStyle.StackWithOverflow))
					oldPopup.NegotiateLocation(e.CommandLink.ScreenBounds, Corner.TopRight, Orientation.Horizontal, 1);
				else if ((barControl.IsOnPopup == false) && (barControl.LayoutOrientation == Orientation.Horizontal))
					oldPopup.NegotiateLocation(e.CommandLink.ScreenBounds, Corner.BottomLeft, Orientation.Vertical, -1);
				else if (barControl.IsOnPopup)
					oldPopup.NegotiateLocation(e.CommandLink.ScreenBounds, Corner.TopRight, Orientation.Horizontal, -1);
				else
					oldPopup.NegotiateLocation(e.CommandLink.ScreenBounds, Corner.TopLeft, Orientation.Horizontal, -1);
			}

			if (selectFirstLink)
				((IBarControl)oldPopup.MenuControl).SelectNextCommandLink();

			// A new popup is registered as the active bar control for the owner form. A reused one
			// only needs a full relayout.
			if (isNewPopup) {
				BarPopupManager.Instance.SetActiveBarControl(ownerForm, oldPopup.MenuControl);
			} else {
				oldPopup.MenuControl.Invalidate(InvalidationLevels.Structure, InvalidationTypes.Default);
			}

			oldPopup.MenuControl.Update();

			return true;
		}

		/// <summary>
		/// Selects the first selectable <see cref="BarCommandLink"/> between the specified indexes.
		/// </summary>
		/// <param name="startIndex">The start index (inclusive).</param>
		/// <param name="endIndex">The end index (inclusive).</param>
		/// <returns>True if one was found and selected; otherwise, false.</returns>
		private bool SelectFirstCommandLink(int startIndex, int endIndex) {
			BarCommandLink commandLink;

			// Both bounds are inclusive. A start greater than the end runs no iterations and
			// returns false, which the wrap-around callers rely on. Only links with VisibleCore
			// set can be selected.
			for (int i = startIndex; i <= endIndex; i++) {
				commandLink = this.CommandLinks[i];
				if (commandLink.VisibleCore) {
					((IBarControl)this).SelectedCommandLink = commandLink;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Selects the last selectable <see cref="BarCommandLink"/> between the specified indexes.
		/// </summary>
		/// <param name="startIndex">The start index (inclusive).</param>
		/// <param name="endIndex">The end index (inclusive).</param>
		/// <returns>True if one was found and selected; otherwise, false.</returns>
		private bool SelectLastCommandLink(int startIndex, int endIndex) {
			BarCommandLink commandLink;

			// Walks downward with inclusive bounds. A start below the end returns false without
			// touching the collection.
			for (int i = startIndex; i >= endIndex; i--) {
				commandLink = this.CommandLinks[i];
				if (commandLink.VisibleCore) {
					((IBarControl)this).SelectedCommandLink = commandLink;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Arranges the content of the element.
		/// </summary>
		/// <param name="finalSize">The final calculated size of the element.</param>
		/// <returns>The actual size that should be used by the element after laying out its chidren.</returns>
		protected override Size ArrangeOverride(Size finalSize) {

			Padding padding = this.ScaleLogicalValue(this.RendererResolved.DockableToolBarDockedPadding);
			// The body fills the area inside the renderer's DPI-scaled docked padding. For 300x30
			// with 2 pixels on each side, the body is 296x26 at (2,2).
			toolBarBody.Arrange(new Rectangle(padding.Left, padding.Top, finalSize.Width - padding.Horizontal, finalSize.Height - padding.Vertical));

			return finalSize;
		}

		/// <summary>
		/// Gets or sets the <see cref="BarManager"/> that is managing the toolbar.
		/// </summary>
		[
			Category("Behavior"), 
			Description("The BarManager that is managing the toolbar."), 
			DefaultValue(null)
		]
		public virtual BarManager BarManager {
				get {
					return this.barManager;
				}
				set {

					#region Setter

					if (this.barManager == value) return;

					if (this.barManager != null)
						this.barManager.NotifyStandaloneToolBarRemoved(this);

					this.barManager = value;

					// A local renderer or the manager's renderer now takes precedence, so the
					// global renderer-manager listener is dropped. It is added again only on
					// demand by RendererResolved.
					if ((this.renderer != null) || (this.barManager != null))
						this.AddOrRemoveRendererListeners(false);

					if (this.barManager != null)
						this.barManager.NotifyStandaloneToolBarAdded(this);

					#endregion

				}
			}

			/// <summary>
			/// Gets the bounds of the body.
			/// </summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Rectangle BodyBounds {
				get {
					return this.toolBarBody.Bounds;
				}
			}

			/// <summary>
			/// Gets a collection of logical child elements.
			/// </summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public BarCommandLinkCollection CommandLinks {
				get {
					return (BarCommandLinkCollection)this.toolBarBody.Children;
				}
			}

			/// <summary>
			/// Creates a collection object to be used by the Children property.
			/// </summary>
			/// <returns>A new element collection object.</returns>
			protected override IList CreateChildren() {
				return new UIElementCollection(this);
			}

			/// <summary>
			/// Gets or sets the default menu wrap width, in pixels.
			/// </summary>
			/// <remarks>Values smaller than 50 are raised to 50.</remarks>
			[DefaultValue(200), Category("Appearance"), Description("The default menu wrap width, in pixels.")]
		public int DefaultToolBarStyledMenuWrapWidth {
				get {
					return this.defaultToolBarStyledMenuWrapWidth;
				}
				set {
					// Values below 50 are raised to 50. For example 30 is stored as 50, while 250
					// is stored unchanged.
					this.defaultToolBarStyledMenuWrapWidth = Math.Max(50, value);
				}
			}

			/// <summary>
			/// Gets or sets a string-based key that uniquely identifies the toolbar.
			/// </summary>
			[DefaultValue(null), Category("Data"), Description("A string-based key that uniquely identifies the toolbar.")]
		public string Key {
				get {
					return this.key;
				}
				set {
					this.key = value;
				}
			}

			/// <summary>
			/// Measures the element.
			/// </summary>
			/// <param name="g">The <see cref="Graphics"/> instance to use for layout rounding.</param>
			/// <param name="availableSize">The available size that has been given by the parent.</param>
			/// <returns>The desired size of this element measured using the specified parameters.</returns>
			protected override Size MeasureOverride(Graphics g, Size availableSize) {
				this.toolBarBody.Measure(g, availableSize);
				Size desiredSize = this.toolBarBody.DesiredSize;
				Padding padding = this.ScaleLogicalValue(this.RendererResolved.DockableToolBarDockedPadding);
				// This mirrors ArrangeOverride: the padding is added back to the body's desired
				// size. A 296x26 body with 2-pixel padding measures as 300x30.
				desiredSize.Width += padding.Horizontal;
				desiredSize.Height += padding.Vertical;
				return desiredSize;
			}

		/// <summary>
		/// Raises the <see cref="CommandClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="BarCommandLinkEventArgs"/> that contains the event data.</param>
		protected virtual void OnCommandClick(BarCommandLinkEventArgs e) {
			commandClick?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CommandPopup"/> event.
		/// </summary>
		/// <param name="e">A <see cref="BarCommandLinkEventArgs"/> that contains the event data.</param>
		protected virtual void OnCommandPopup(BarCommandLinkEventArgs e) {
			if (commandPopup != null)
				commandPopup(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CommandUpdate"/> event.
		/// </summary>
		/// <param name="e">A <see cref="BarCommandLinkEventArgs"/> that contains the event data.</param>
		protected virtual void OnCommandUpdate(BarCommandLinkEventArgs e) {
			commandUpdate?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e) {

			// Focus is taken from any hosted custom control first, so its edit state is left
			// before the toolbar handles the press.
			BarManager.BlurFocusFromCustomControl();

			if ((this.BarManager != null) && (this.BarManager.CustomizeMode != BarCustomizeMode.None)) {

				// See if a link was hit
				BarCommandLink commandLink = ((HitTestResult)this.HitTestRecursive(new PointHitTestParameters(new Point(e.X, e.Y)))).Element as BarCommandLink;
				if (commandLink != null) {

					if ((this.DesignMode) && (commandLink.IsClickableInCustomizeMode)) {

						IBarControl commandLinkBarControl = commandLink.BarControl;
						// Only links that belong to this toolbar's own manager can be selected,
						// dragged or given the modify-selection menu.
						if ((commandLinkBarControl != null) && (((IBarObject)commandLinkBarControl).BarManager == this.BarManager)) {

							// Close any popups since we're now in customize mode
							BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.ApplicationClicked, true);

							this.BarManager.SetCustomizeSelectedCommandLink(commandLink);

							switch (e.Button) {

								case MouseButtons.Left:
									if (this.CustomizeCommandLinkDrag(commandLink))
										base.OnMouseDown(e);
									break;

								case MouseButtons.Right:
									this.BarManager.ShowCustomizeModifySelectionMenu(this, commandLink, this.RectangleToScreen(new Rectangle(e.X, e.Y, 0, 0)));
									break;

							}

						}
					}

					// Any press on a link in customize mode returns here, so normal command
					// processing never starts.
					return;
				}

			}

			base.OnMouseDown(e);

			// If a popup has been opened, stop capturing to prevent deadlock in mousedown handler during its mouseup to close
			if (this.Capture) {
				if (BarPopupManager.Instance.GetActiveBarControl()?.IsOnPopup ?? false)
					this.Capture = false;
			}

		}

		/// <summary>
		/// Raises the <see cref="Control.MouseLeave"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			this.toolTipCommandLink = null;
			this.toolTip?.SetToolTip(this, null);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseMove"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);

			// No tooltips are shown at design time. A disposed toolbar has a null tooltip and also
			// returns here.
			if ((this.toolTip == null) || (this.DesignMode))
				return;

			// Clear any existing tooltips while customizing
			if ((this.barManager != null) && (this.barManager.CustomizeMode != BarCustomizeMode.None)) {
				this.toolTipCommandLink = null;
				this.toolTip.SetToolTip(this, null);
				return;
			}

			bool displayKeyboardShortcuts = (this.barManager != null ? this.barManager.KeyboardShortcutsVisibleInToolTips : false);
			BarCommandLink oldCommandLink = this.toolTipCommandLink;

			// Find tooltip object
			IUIElement element = ((HitTestResult)this.HitTestRecursive(new PointHitTestParameters(new Point(e.X, e.Y)))).Element;
			this.toolTipCommandLink = (element as BarCommandLink);
			// The hit element may be a child part of a link, such as its image or text. The owning
			// link is found through its ancestors.
			if ((element != null) && (this.toolTipCommandLink == null))
				this.toolTipCommandLink = element.FindAncestor(typeof(BarCommandLink)) as BarCommandLink;

			// Clear any existing tooltips
			if ((this.toolTipCommandLink == null) || (this.toolTipCommandLink.CommandCore.ToolTipEnabled == false)) {
				this.toolTipCommandLink = null;
				this.toolTip.SetToolTip(this, null);
				return;
			}

			string keyboardShortcutsText = this.toolTipCommandLink.CommandCore.KeyboardShortcuts.GetApplicableKeyboardShortcutText(this.barManager);
			string toolTipText = this.toolTipCommandLink.GetToolTipText();

			// When the link gives no text, the tooltip is left unchanged. The link is still
			// recorded, so a later change to another link resets the tooltip.
			if (toolTipText == null)
				return;

			// Update tooltip if the command link changed
			if (this.toolTipCommandLink != oldCommandLink)
				this.toolTip.SetToolTip(this, toolTipText + (displayKeyboardShortcuts && (keyboardShortcutsText != null) ? String.Format(Resources.BarToolTipBaseKeyboardShortcutMessageFormat, keyboardShortcutsText) : String.Empty));
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseUp"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e) {
			if (this.BarManager != null) {

				// Handle the end of the customized drag operation
				if (this.customizeDragBarCommandLink != null) {
					// Holding Ctrl at drop time copies the link: a clone is dropped and the
					// original stays where it was (false). Otherwise the dragged link itself is
					// moved (true). This matches the copy and move cursors chosen while dragging.
					if ((ModifierKeys & Keys.Control) == Keys.Control)
						this.barManager.CustomizeCompleteDrop(this.customizeDragBarCommandLink.Clone(), false);
					else
						this.barManager.CustomizeCompleteDrop(this.customizeDragBarCommandLink, true);
				}
				// The drag state, capture and drop target are cleared on every mouse-up while a
				// BarManager is set, even when no drag was running, so a stale drop hint is not
				// painted.
				this.customizeDragBarCommandLink = null;

				if (this.Capture)
					this.Capture = false;

				this.BarManager.CustomizeDropTarget = null;
			}

			base.OnMouseUp(e);

			// Quick customize lasts only for one press-and-release. Releasing the mouse returns
			// the manager to normal mode.
			if ((this.BarManager != null) && (this.BarManager.CustomizeMode == BarCustomizeMode.QuickCustomize))
				this.BarManager.CustomizeMode = BarCustomizeMode.None;
		}

		/// <summary>
		/// Renders the element.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the control to paint.</param>
		protected override void OnRender(PaintEventArgs e) {
			this.RendererResolved.DrawToolBarBackground(e, this.ClientRectangle, this);
		}

		/// <summary>
		/// Renders the child elements.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the control to paint.</param>
		protected override void OnRenderChildElements(PaintEventArgs e) {
			base.OnRenderChildElements(e);

			// Potentially draw customize drop hint line
			if (this.BarManager != null) {
				BarCustomizeDropTarget target = this.BarManager.CustomizeDropTarget;
				if (target != null) {
					IBarControl barControl = target.BarControl;
					if (barControl == this) {
						// No hint is drawn when the mouse is over the link being dragged, because
						// dropping there changes nothing.
						if (target.OverSourceCommandLink == false) {

							Rectangle bounds = this.toolBarBody.Bounds;
							// When the drop target has no link, for example an empty toolbar, the
							// indicator is drawn against the whole body.
							if (target.CommandLink != null)
								bounds = target.CommandLink.Bounds;

							BarRenderer.DrawCustomizeDropIndicator(e, bounds, this, target.Before);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the orientation of the element.
		/// </summary>
		[DefaultValue(Orientation.Horizontal), Category("Appearance"), Description("The orientation of the toolbar.")]
		public Orientation Orientation {
				get {
					return this.orientation;
				}
				set {

					#region Setter

					// Changing the orientation rebuilds the layout; assigning the same value does
					// nothing.
					if (this.orientation == value) return;

					this.orientation = value;
					this.Invalidate(InvalidationLevels.Structure, InvalidationTypes.Default);

					#endregion

				}
			}

			/// <summary>
			/// Gets or sets the control-specific <see cref="IUIRenderer"/> used to render the control.
			/// </summary>
			[Category("Appearance"), Description("The control-specific IBarRenderer used to render the control."), DefaultValue(null)]
		public IBarRenderer Renderer {
				get {
					return this.renderer;
				}
				set {

					#region Setter

					if (this.renderer == value) return;

					if (this.renderer != null)
						((IBarRenderer)this.renderer).PropertyChanged -= OnRendererPropertyChanged;

					this.renderer = value;

					// Remove the renderer manager listeners since a local or container renderer is available
					if ((this.renderer != null) || (this.BarManager != null))
						this.AddOrRemoveRendererListeners(false);

					if (this.renderer != null)
						((IBarRenderer)this.renderer).PropertyChanged += OnRendererPropertyChanged;

					this.Invalidate(InvalidationLevels.Structure, InvalidationTypes.Default);

					#endregion

				}
			}

			/// <summary>
			/// Gets the control-specific <see cref="IBarRenderer"/> used to render the toolbar.
			/// </summary>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IBarRenderer RendererResolved {
				get {

					// Return local renderer
					if (this.renderer != null)
						return this.renderer;

					// Return container's renderer
					if (this.barManager != null)
						return this.barManager.RendererResolved;

					// Look in renderer manager

					lock (this) {

						// Ensure that the renderer listeners are added
						if (this.rendererListenersAdded == false)
							this.AddOrRemoveRendererListeners(true);

						return (IBarRenderer)UIRendererManager.GetRendererData(typeof(IBarRenderer)).Renderer;

					}

				}
			}

		/// <summary>
		/// Gets the screen bounds.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle ScreenBounds {
			get {
				return this.RectangleToScreen(this.ClientRectangle);
			}
		}

		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m">The Windows <see cref="Message"/> to process.</param>
		protected override void WndProc(ref Message m) {

			switch (m.Msg) {

				// Don't activate when a form owned by this control's form is active
				case Win32.Messages.WM_MOUSEACTIVATE: {
					// A click on the toolbar would normally activate its form. When the active
					// form is owned by this toolbar's form (for example a floating popup or tool
					// window), the result is set to 3 (MA_NOACTIVATE) and the base handler is
					// skipped. The owned form then keeps activation while the click still reaches
					// the toolbar.
					if ((Form.ActiveForm != null) && (Form.ActiveForm.Owner == this.FindForm())) {
						m.Result = new IntPtr(Win32.NativeMethods.MA_NOACTIVATE);
					} else {
						base.WndProc(ref m);
					}
					break;
				}

				// Update the cursor and popups during a customize drag operation
				case Win32.Messages.WM_MOUSEMOVE: {
					// During a customize drag, WM_MOUSEMOVE is handled here and not passed to the
					// base, so normal hover and selection do not run. The cursor shows copy
					// (Ctrl), move (valid target) or delete (no valid target).
					if (this.customizeDragBarCommandLink != null) {
						if (this.customizeDragBarCommandLink.HasActivePopup) {
							Rectangle clientBounds = this.customizeDragBarCommandLink.ScreenBounds;
							// The drag has to move 2 pixels inside the link's edge before its
							// popup closes. For a 40x24 link, the mouse must leave the inner 36x20
							// area, so small jitter on the border keeps the popup open.
							clientBounds.Inflate(-2, -2);
							if (clientBounds.Contains(Control.MousePosition) == false)
								BarPopupManager.Instance.CloseChildPopup(this.customizeDragBarCommandLink.BarControl, BarPopupCloseReason.CloseCalled, false, false);
						}

						if (this.BarManager != null) {
							if (this.BarManager.CustomizeIsOverValidDropTarget(this.customizeDragBarCommandLink)) {
								if ((ModifierKeys & Keys.Control) == Keys.Control) {
									if (Cursor.Current != this.BarManager.DragCopyCursor)
										Cursor.Current = this.BarManager.DragCopyCursor;
								} else {
									if (Cursor.Current != this.BarManager.DragMoveCursor)
										Cursor.Current = this.BarManager.DragMoveCursor;
								}
							} else {
								if (Cursor.Current != this.BarManager.DragDeleteCursor)
									Cursor.Current = this.BarManager.DragDeleteCursor;
							}
						}
					} else {
						base.WndProc(ref m);
					}

					break;
				}

				default: {
					base.WndProc(ref m);
					break;
				}

			}

		}

		/// <summary>
		/// Updates the control.
		/// </summary>
		void IBarControl.Update() {
			base.Update();
		}

		/// <summary>
		/// Called when the renderer property changed.
		/// </summary>
		private void RendererPropertyChangedHelper() {
			this.Invalidate(InvalidationLevels.Structure, InvalidationTypes.Default);
		}

		internal class ToolBarBody : UIElement {

			private readonly ArrayList commandLinkRowAscents;
			private bool arranging;

			/// <summary>
			/// One entry is kept per row of command links. It is written during measure and
			/// arrange, and read for hit testing and separator drawing.
			/// </summary>
			internal ArrayList CommandLinkRowAscents {
				get { return commandLinkRowAscents; }
			}

			internal ToolBar ToolBar {
				get { return (ToolBar)this.Parent; }
			}

			protected override Size ArrangeOverride(Size finalSize) {

				// Check for re-entrant calls

                if (this.arranging) return finalSize;
                this.arranging = true;

				try {
					Rectangle bounds = new Rectangle(new Point(), finalSize);

					// A null Graphics asks ArrangeMeasureCommandLinks to place the links inside
					// bounds. MeasureOverride passes a real Graphics to get a size. Both calls
					// fill commandLinkRowAscents, which hit testing and separator drawing read
					// later.
					BarManager.ArrangeMeasureCommandLinks(null, this.ToolBar, bounds, this.commandLinkRowAscents);
				} finally {
					this.arranging = false;
				}
				return finalSize;
			}

			protected override IList CreateChildren() {
				return new BarCommandLinkCollection(this, true);
			}

			protected override Size MeasureOverride(Graphics g, Size availableSize) {

				// Check for re-entrant calls

                if (this.arranging) return base.DesiredSize;
                this.arranging = true;

				try {
					return BarManager.ArrangeMeasureCommandLinks(g, this.ToolBar, new Rectangle(new Point(), availableSize), this.commandLinkRowAscents);
				} finally {
					this.arranging = false;
				}
			}

			protected override void OnRender(PaintEventArgs e) {
				BarManager.DrawToolBarCommandLinkSeparators(e, this.ToolBar, this.Bounds, this.commandLinkRowAscents);
			}

			public ToolBarBody() {
				this.commandLinkRowAscents = new ArrayList();
			}

		}

	}
}
