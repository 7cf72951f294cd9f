namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using QuaneniaSoftware.Products.Bars;
	using QuaneniaSoftware.Win32;
	using DpiHelper = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper;
	using UIControl = QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIControl;
	using UIElement = QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIElement;

	/// <summary>
	/// Represents a form used to contain a floating <see cref="DockableToolBar"/>.
	/// </summary>
	internal class DockableToolBarFloatingContainerForm: DpiAwareForm {

		private BarManager barManager;
		private bool closeConfirmed;
		private DockableToolBar toolBar;
		private readonly DockableToolBarFloatingContainer toolBarContainer;

		public DockableToolBarFloatingContainerForm(BarManager barManager, DockableToolBar toolBar) {
			this.barManager = barManager;

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			// Double buffering is turned off on the form. The floating container fills the whole
			// client area and does the drawing.
			SetStyle(ControlStyles.DoubleBuffer, false);
			SetStyle(ControlStyles.Selectable, true);

			ControlBox = false;
			FormBorderStyle = FormBorderStyle.None;
			MinimizeBox = false;
			MaximizeBox = false;
			SizeGripStyle = SizeGripStyle.Hide;
			StartPosition = FormStartPosition.Manual;
			Text = null;
			TabStop = false;
			TopLevel = true;
			TopMost = false;
			// Owning the form keeps it above the host's form, and WndProc uses the owner to keep
			// that form's frame drawn as active.
			Owner = barManager.HostContainerControl.FindForm();
			Visible = false;
			MinimumSize = new Size(10, 10);
			Name = "DockableToolBarFloatingContainerForm";
			ShowInTaskbar = false;
			
			toolBarContainer = new DockableToolBarFloatingContainer();
			toolBarContainer.Parent = this;
			toolBarContainer.Dock = DockStyle.Fill;
			// Assigning through the property, not the field, adds the toolbar to the container,
			// marks it as floating and sizes the form.
			this.ToolBar = toolBar;

		}
		
		/// <summary>Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.</summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				// Clearing through the property takes the toolbar out of the container's children
				// before the references are dropped.
				this.ToolBar = null;
				toolBar = null;
				barManager = null;
			}

			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Gets whether this form is in the process of closing.
		/// </summary>
		internal bool IsClosing {
			get { return closeConfirmed; }
		}
		
		/// <summary>
		/// Gets a reference to the <see cref="BarSystemPopupButtonLink"/> used as the options button for the <see cref="ToolBar"/>.
		/// </summary>
		internal BarSystemPopupButtonLink OptionsButtonLink {
			get { return toolBarContainer.OptionsButtonLink; }
		}

		/// <summary>Resizes the popup.</summary>
		internal void ResizePopup() {
			toolBarContainer.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
			// Size is assigned only when it differs, so a relayout that leaves the size unchanged
			// does not trigger an extra resize.
			if (Size != toolBarContainer.DesiredSize) Size = toolBarContainer.DesiredSize;
		}

		/// <summary>
		/// Gets or sets the <see cref="DockableToolBar"/> hosted by this form.
		/// </summary>
		internal DockableToolBar ToolBar {
			get { return toolBar; }
			set {
				// Setting the same toolbar again does nothing. This keeps the toolbar from being
				// added to the container twice.
				if (toolBar == value) return;
				if (toolBar != null) ((ILogicalTreeNode)toolBarContainer).Children.Remove(toolBar);
				toolBar = value;
				if (toolBar != null) {
					((ILogicalTreeNode)toolBarContainer).Children.Add(toolBar);
					// Row and column are passed through unchanged, so the docked slot is kept for
					// a later restore into the host.
					toolBar.SetDockedInfo(DockableToolBarPosition.Floating, toolBar.DockedRow, toolBar.DockedColumn);
					ResizePopup();
				}
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="DockableToolBar"/> container.
		/// </summary>
		internal DockableToolBarFloatingContainer ToolBarContainer {
			get { return toolBarContainer; }
		}

		/// <summary>
		/// When overridden in a derived class, gets a value indicating whether DPI show behavior support is enabled.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if DPI show behavior is enabled; otherwise, <see langword="false"/>. The default is <see langword="false"/>.
		/// </value>
		protected override bool IsDpiAwareFormShowBehaviorEnabled {
			get {
				return true;
			}
		}

		/// <summary>
		/// Raises the <see cref="Form.Activated"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnActivated(EventArgs e) {
			base.OnActivated(e);
			// The whole window is redrawn on activation and deactivation, since the renderer may
			// draw active and inactive frames differently.
			Invalidate(true);
		}

		/// <summary>
		/// Raises the <see cref="Form.Closing"/> event.
		/// </summary>
		/// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
		protected override void OnClosing(CancelEventArgs e) {
			// Cancel starts false so that only this override and the Closing handlers decide. A
			// toolbar that cannot close vetoes the close.
			e.Cancel = false;
			base.OnClosing(e);
			if (toolBar != null) e.Cancel |= !toolBar.CanCloseResolved;

			// The flag is set before ToolBarHide runs, so IsClosing already reads true while the
			// bar manager hides the toolbar. If the hide fails or the close is vetoed, the flag is
			// reset.
			closeConfirmed = !e.Cancel;
			if (closeConfirmed) {
				if (toolBar != null) e.Cancel |= !barManager.ToolBarHide(toolBar, false, false);
			}
			if (e.Cancel) closeConfirmed = false;

			// Activation goes back to the owner only when the close really happens, so focus does
			// not get lost once this window is gone.
			if ((!e.Cancel) && (Owner != null)) Owner.Activate();
		}

		/// <summary>
		/// Raises the <see cref="Form.Deactivate"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnDeactivate(EventArgs e) {
			base.OnDeactivate(e);
			Invalidate(true);
		}
		
		/// <summary>
		/// Raises the <see cref="Form.Move"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnMove(EventArgs e) {
			base.OnMove(e);
			// The toolbar records every move, so it can float again at the last position it had.
			if (toolBar != null) toolBar.FloatingLocationInternal = this.Location;
		}

		/// <summary>
		/// Overridden to add support for capturing keyboard events.
		/// </summary>
		/// <param name="m">A <see cref="Message"/>, passed by reference, that represents the Win32 message to process.</param>
		/// <param name="keyData">One of the <see cref="Keys"/> values that represents the key to process.</param>
		/// <returns>
		/// <see langword="true"/> if the keystroke was processed and consumed by the control; otherwise, <see langword="false"/> to allow further processing.
		/// </returns>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData) {
			// Keys are acted on only while the form holds mouse capture, which means a toolbar
			// drag is under way. Escape, the Windows keys and the Alt key combination all cancel
			// that drag.
			if (Capture) {
				if (keyData == Keys.Escape) barManager.ToolBarDragTerminate(true);
				else if ((keyData == Keys.LWin) || (keyData == Keys.RWin) || (keyData == (Keys.Alt | Keys.Menu | Keys.RButton))) barManager.ToolBarDragTerminate(true);
			}
			return base.ProcessCmdKey(ref m, keyData);
		}

		/// <summary>
		/// Overridden to manage window messages.
		/// </summary>
		/// <param name="m">A <see cref="Message"/>, passed by reference, that represents the window message to process.</param>
		protected override void WndProc(ref Message m) {
			switch (m.Msg) {
				case 0x21 /* WM_MOUSEACTIVATE */:
					// Answering mouse activation with no-activate keeps focus in the owner form
					// while the user clicks toolbar commands in this window.
					m.Result = (IntPtr)3 /* MA_NOACTIVATE */;
					return;
				case NativeMethods.WM_NCACTIVATE:
					// When this window becomes active, the owner is told to keep drawing its frame
					// as active too, so the two windows read as one application window.
					if ((m.WParam != IntPtr.Zero) && (Owner != null)) {
						var ownerHandle = new HandleRef(null, Owner.Handle);
						NativeMethods.SendMessage(ownerHandle, NativeMethods.WM_NCACTIVATE, new IntPtr(1), NativeMethods.InvalidIntPtr);
						NativeMethods.RedrawWindow(ownerHandle, null, NativeMethods.NullHandleRef, NativeMethods.RDW_INVALIDATE | NativeMethods.RDW_FRAME);
						// Forcing an active non-client state here keeps this window's own frame
						// drawn as active, whatever state the system passed in.
						m.WParam = (IntPtr)1;
						DefWndProc(ref m);
						return;
					}
					break;
				// The system sends cancel-mode when something takes over the mouse, such as a
				// dialog or a switch to another task, so any toolbar drag in progress is stopped.
				case 0x1F /* WM_CANCELMODE */:
					barManager.ToolBarDragTerminate(true);
					break;
				case NativeMethods.WM_ACTIVATEAPP:
					// A value of 1 means the application is being activated, so the window shows
					// again if it hosts a toolbar. On deactivation it hides only when the bar
					// manager asks for that.
					if (m.WParam.ToInt32() == 1) {
						if (toolBar != null) {
							Visible = true;
						}
					}
					else {
						// The null check matters because the bar manager reference is cleared in
						// Dispose.
						if ((barManager != null) && barManager.DockableToolBarsHideOnApplicationFocusLoss) Visible = false;
					}
					break;
				case NativeMethods.WM_GETMINMAXINFO:
					// The base handler fills in the structure first, and only the minimum track
					// size is overwritten after it. Without this the system minimum would stop the
					// borderless window from shrinking to a small toolbar.
					base.WndProc(ref m);
					var minimumTrackSize = (NativeMethods.MINMAXINFO)m.GetLParam(typeof(NativeMethods.MINMAXINFO));
					minimumTrackSize.ptMinTrackSize = new NativeMethods.POINT(1, 1);
					Marshal.StructureToPtr(minimumTrackSize, m.LParam, false);
					return;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Represents the container control for a floating <see cref="DockableToolBar"/>.
		/// </summary>
		internal class DockableToolBarFloatingContainer : UIControl {

			private BarCommandLink commandLinkFocus;
			private readonly TitleBar titleBar;
			private System.Windows.Forms.ToolTip toolTip;
			private BarCommandLink toolTipCommandLink;

			public DockableToolBarFloatingContainer() {
				titleBar = new TitleBar();
				((ILogicalTreeNode)this).Children.Add(titleBar);

				toolTip = new System.Windows.Forms.ToolTip();
			}
			
			/// <summary>Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.</summary>
			/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
			protected override void Dispose(bool disposing) {
				if (disposing) {
					if (toolTip != null) {
						toolTip.Dispose();
						toolTip = null;
					}

					toolTipCommandLink = null;
				}

				base.Dispose(disposing);
			}

			/// <summary>
			/// Starts a customize drag operation for the <see cref="BarCommandLink"/> if it can be dragged.
			/// </summary>
			/// <param name="commandLink">The <see cref="BarCommandLink"/> whose capture is requested for a drag operation.</param>
			/// <returns>
			/// 	<see langword="true"/> if the <see cref="BarCommandLink"/> was given capture for a drag operation; otherwise, <see langword="false"/>.
			/// </returns>
			internal bool CustomizeCommandLinkDrag(BarCommandLink commandLink) {
				// A drag starts only for a link that can be clicked and dragged in customize mode.
				// Capture sends the following moves and the release to this control, which then
				// sets the cursor and completes the drop.
				if ((commandLink.IsClickableInCustomizeMode) && commandLink.CanCustomizeDragResolved) {
					commandLinkFocus = commandLink;
					this.Capture = true;
					if (this.ToolBar.BarManager != null) {
						if (this.ToolBar.BarManager.CustomizeIsOverValidDropTarget(commandLinkFocus)) {
							// Holding Control shows the copy cursor, otherwise the move cursor. A
							// drop over an invalid target shows the delete cursor, matching the
							// outcome in OnMouseUp.
							if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control) {
								if (System.Windows.Forms.Cursor.Current != this.ToolBar.BarManager.DragCopyCursor) System.Windows.Forms.Cursor.Current = this.ToolBar.BarManager.DragCopyCursor;
							}
							else {
								if (System.Windows.Forms.Cursor.Current != this.ToolBar.BarManager.DragMoveCursor) System.Windows.Forms.Cursor.Current = this.ToolBar.BarManager.DragMoveCursor;
							}
						}
						else {
							if (System.Windows.Forms.Cursor.Current != this.ToolBar.BarManager.DragDeleteCursor) System.Windows.Forms.Cursor.Current = this.ToolBar.BarManager.DragDeleteCursor;
						}
					}
					return true;
				}
				return false;
			}

			/// <summary>
			/// Gets a reference to the <see cref="BarSystemPopupButtonLink"/> used as the options button for the <see cref="ToolBar"/>.
			/// </summary>
			internal BarSystemPopupButtonLink OptionsButtonLink {
				get { return titleBar.OptionsButtonLink; }
			}

			/// <summary>
			/// Gets a reference to the <see cref="DockableToolBar"/>.
			/// </summary>
			internal DockableToolBar ToolBar {
				get {
					// The parent is assumed to be the floating form. Before it is parented, no
					// toolbar is reported.
					if (this.Parent != null) return ((DockableToolBarFloatingContainerForm)this.Parent).ToolBar;
					return null;
				}
			}

			/// <summary>When implemented by a deriving class, arranges a UI element and its child elements.</summary>
			/// <param name="finalSize">The final size that the element should use to arrange itself and its child elements.</param>
			/// <returns>The actual size of the element, which is typically the <paramref name="finalSize"/> parameter.</returns>
			protected override Size ArrangeOverride(Size finalSize) {
				if (this.ToolBar != null) {
					var rs = DpiHelper.GetDpiScale(this);
					var paddingExtra = DpiHelper.ScaleInt32(this.ToolBar.BarManager.RendererResolved.DockableToolBarFloatingBorderWidth, rs);
					var padding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(paddingExtra);
					titleBar.Arrange(new System.Drawing.Rectangle(padding.Left, padding.Top, titleBar.DesiredSize.Width, titleBar.DesiredSize.Height));
					// The toolbar takes the title bar's width, not its own desired width, so both
					// line up in one column below the title bar.
					this.ToolBar.Arrange(new System.Drawing.Rectangle(padding.Left, titleBar.Bounds.Bottom, titleBar.DesiredSize.Width, this.ToolBar.DesiredSize.Height));
				}
				return finalSize;
			}

			/// <summary>
			/// Creates the children collection for this element.
			/// </summary>
			/// <returns>
			/// A new <see cref="IList"/> that contains the children of this element.
			/// </returns>
			protected override System.Collections.IList CreateChildren() {
				return new UIElementCollection(this);
			}
			
			/// <summary>When implemented by a deriving class, measures the child elements of a <see cref="T:System.Windows.UIElement"/> in anticipation of arranging them during the <see cref="M:System.Windows.UIElement.ArrangeCore(System.Drawing.Rectangle)"/> pass.</summary>
			/// <param name="g">The current <see cref="T:System.Drawing.Graphics"/> object.</param>
			/// <param name="availableSize">The available size that a parent element can give to child elements.</param>
			/// <returns>The <see cref="Size"/> that represents the desired size of the element.</returns>
			protected override Size MeasureOverride(Graphics g, Size availableSize) {
				if (this.ToolBar != null) {
					// Determine padding between form size and base container size.  This is needed to do because when the container is floating,
					// it doesn't have its padding removed like normal docked containers.
					var rs = DpiHelper.GetDpiScale(this);
					var paddingExtra = DpiHelper.ScaleInt32(this.ToolBar.BarManager.RendererResolved.DockableToolBarFloatingBorderWidth, rs);
					var padding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(paddingExtra);

					titleBar.Measure(g, new Size(availableSize.Width - padding.Left - padding.Right, availableSize.Height));
					// The toolbar is measured against the primary screen's working area, so its
					// natural size does not depend on the current window size.
					this.ToolBar.Measure(g, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Size);

					// Width is never less than 50 scaled pixels, which leaves room for the title
					// bar buttons. For example, at 150 percent scale the minimum is 75.
					return new Size(Math.Max(DpiHelper.ScaleInt32(50, rs), padding.Left + this.ToolBar.DesiredSize.Width + padding.Right), padding.Top + titleBar.DesiredSize.Height + this.ToolBar.DesiredSize.Height + padding.Bottom);
				}
				// With no toolbar, the container simply takes all the space it is offered.
				return availableSize;
			}
			
			/// <summary>Raises the <see cref="Control.MouseDown"></see> event.</summary>
			/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
			protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
				BarManager.BlurFocusFromCustomControl();
				if (this.ToolBar == null) return;

				// Alt plus a left click turns on quick customize, which OnMouseUp turns off again.
				if ((e.Button == System.Windows.Forms.MouseButtons.Left) && ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt) && this.ToolBar.BarManager.QuickCustomizeEnabled) {
					//Toggle quick customize
					if (this.ToolBar.BarManager.CustomizeMode == BarCustomizeMode.None)
						this.ToolBar.BarManager.CustomizeMode = BarCustomizeMode.QuickCustomize;
				}

				if (this.ToolBar.BarManager.CustomizeMode != BarCustomizeMode.None) {
					var barControl = ((HitTestResult)((IUIElement)this).HitTestRecursive(new PointHitTestParameters(new System.Drawing.Point(e.X, e.Y)))).Element as BarCommandLink;

					if (barControl != null) {
						if (barControl.IsClickableInCustomizeMode) {
							IBarControl barControlOwner = barControl.BarControl;
							// Only links owned by this bar manager are selected, so a link from
							// another manager's bar is left alone.
							if ((barControlOwner != null) && (((IBarObject)barControlOwner).BarManager == this.ToolBar.BarManager)) {
								BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.ApplicationClicked, true);
								this.ToolBar.BarManager.SetCustomizeSelectedCommandLink(barControl);

								if (e.Button == System.Windows.Forms.MouseButtons.Left) {
									// The base handler runs only when a drag actually started.
									// Otherwise the click is swallowed while in customize mode.
									if (CustomizeCommandLinkDrag(barControl)) base.OnMouseDown(e);
								}
								else if (e.Button == System.Windows.Forms.MouseButtons.Right) this.ToolBar.BarManager.ShowCustomizeModifySelectionMenu(this, barControl, this.RectangleToScreen(new System.Drawing.Rectangle(e.X, e.Y, 0, 0)));
							}
						}
						// Any hit on a command link while in customize mode ends here, even when
						// the link is not clickable.
						return;
					}
				}

				base.OnMouseDown(e);

				// If a popup bar control is active, capture is released so the popup keeps
				// receiving mouse input.
				if (this.Capture) {
					if ((BarPopupManager.Instance.GetActiveBarControl() != null) && BarPopupManager.Instance.GetActiveBarControl().IsOnPopup) {
						this.Capture = false;
					}
				}

				if (e.Button == System.Windows.Forms.MouseButtons.Right) this.ToolBar.BarManager.ShowRunTimeContextMenu(this, this.PointToScreen(new System.Drawing.Point(e.X, e.Y)));
			}

			/// <summary>Raises the <see cref="Control.MouseLeave"></see> event.</summary>
			/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
			protected override void OnMouseLeave(System.EventArgs e) {
				base.OnMouseLeave(e);

				toolTipCommandLink = null;
				if (toolTip != null) toolTip.SetToolTip(this, null);
			}

			/// <summary>Raises the <see cref="Control.MouseMove"></see> event.</summary>
			/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
			protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
				base.OnMouseMove(e);
				if (toolTip == null) return;
				if (DesignMode) return;

				if ((this.ToolBar != null) && (this.ToolBar.BarManager != null) && (this.ToolBar.BarManager.CustomizeMode == BarCustomizeMode.None)) {
					BarCommandLink lastToolTipCommandLink = toolTipCommandLink;

					IUIElement element = ((HitTestResult)((IUIElement)this).HitTestRecursive(new PointHitTestParameters(new System.Drawing.Point(e.X, e.Y)))).Element;

					toolTipCommandLink = element as BarCommandLink;

					// Hits on a link's inner parts are mapped up to the nearest command link
					// ancestor.
					if ((element != null) && (toolTipCommandLink == null)) toolTipCommandLink = ((ILogicalTreeNode)element).FindAncestor(typeof(BarCommandLink)) as BarCommandLink;

					if ((toolTipCommandLink != null) && toolTipCommandLink.CommandCore.ToolTipEnabled) {
						string keyboardShortcutText = toolTipCommandLink.CommandCore.KeyboardShortcuts.GetApplicableKeyboardShortcutText(this.ToolBar.BarManager);
						string toolTipText = toolTipCommandLink.GetToolTipText();
						// Returning here leaves the current tooltip and the tracked link in place
						// when there is no tooltip text.
						if (toolTipText == null) return;

						//If the command link is different than the last one...
						if (toolTipCommandLink != lastToolTipCommandLink) toolTip.SetToolTip(this, toolTipText + ((this.ToolBar.BarManager.KeyboardShortcutsVisibleInToolTips && (keyboardShortcutText != null)) ? String.Format(" ({0})", keyboardShortcutText) : String.Empty));
						return;
					}
				}

				toolTipCommandLink = null;
				toolTip.SetToolTip(this, null);
			}

			/// <summary>
			/// Overridden to stop the dragging process of the <see cref="BarCommandLink"/> used to drag and drop commands and controls in customize mode.
			/// </summary>
			/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
			protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) {
				if (this.ToolBar != null) {
					BarManager barManager = this.ToolBar.BarManager;
					if (commandLinkFocus != null) {
						// Holding Control at release drops a clone and keeps the original link,
						// which makes it a copy. Otherwise the link itself moves.
						if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control) barManager.CustomizeCompleteDrop(commandLinkFocus.Clone(), false);
						else barManager.CustomizeCompleteDrop(commandLinkFocus, true);
					}
					commandLinkFocus = null;

					if (this.Capture) this.Capture = false;
					if (barManager != null) barManager.CustomizeDropTarget = null;
				}

				base.OnMouseUp(e);

				// Quick customize lasts only for a single click and drag.
				if ((this.ToolBar != null) && (this.ToolBar.BarManager.CustomizeMode == BarCustomizeMode.QuickCustomize)) this.ToolBar.BarManager.CustomizeMode = BarCustomizeMode.None;
			}
			
			/// <summary>Raises the <see cref="Control.Paint"></see> event.</summary>
			/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
			protected override void OnRender(System.Windows.Forms.PaintEventArgs e) {
				if (this.ToolBar != null) this.ToolBar.RendererResolved.DrawDockableToolBarFloatingContainerBackground(e, this.ClientRectangle, this.ToolBar);
			}

			/// <summary>
			/// Called to cause the <see cref="Control"/> to process messages directly.
			/// </summary>
			/// <param name="m">A <see cref="Message"/>, passed by reference, that is to be processed.</param>
			protected override void WndProc(ref System.Windows.Forms.Message m) {
				// While a link is being dragged, moves are handled here and the base handler is
				// skipped. The link's popup closes once the cursor leaves its bounds shrunk by 2
				// pixels.
				if (m.Msg == NativeMethods.WM_MOUSEMOVE) {
					if (commandLinkFocus != null) {
						if (commandLinkFocus.HasActivePopup) {
							var barCommandLinkScreenBounds = commandLinkFocus.ScreenBounds;
							barCommandLinkScreenBounds.Inflate(-2, -2);
							if (!barCommandLinkScreenBounds.Contains(System.Windows.Forms.Control.MousePosition)) {
								BarPopupManager.Instance.CloseChildPopup(commandLinkFocus.BarControl, BarPopupCloseReason.CloseCalled, false, false);
							}
						}

						if (this.ToolBar.BarManager.CustomizeIsOverValidDropTarget(commandLinkFocus)) {
							if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control) {
								if (System.Windows.Forms.Cursor.Current != this.ToolBar.BarManager.DragCopyCursor) System.Windows.Forms.Cursor.Current = this.ToolBar.BarManager.DragCopyCursor;
							}
							else {
								if (System.Windows.Forms.Cursor.Current != this.ToolBar.BarManager.DragMoveCursor) System.Windows.Forms.Cursor.Current = this.ToolBar.BarManager.DragMoveCursor;
							}
						}
						else {
							if (System.Windows.Forms.Cursor.Current != this.ToolBar.BarManager.DragDeleteCursor) System.Windows.Forms.Cursor.Current = this.ToolBar.BarManager.DragDeleteCursor;
						}
						return;
					}
				}
				//Something was called that wasn't handled above
				base.WndProc(ref m);
			}

			/// <summary>
			/// The title bar that holds the options and close buttons. It starts toolbar drags and
			/// docks the toolbar again on double-click.
			/// </summary>
			internal class TitleBar : UIElement {
				
				private readonly BarSystemButtonLink systemCloseButtonLink;
				private readonly BarSystemPopupButtonLink systemOptionsPopupButtonLink;

				public TitleBar() {
					BarPopupButtonCommand optionsPopupButtonCommand = new BarPopupButtonCommand("ToolBarOptions", BarSharedImages.ImageToolBarOptions, null, -1);
					optionsPopupButtonCommand.ToolTipEnabled = true;
					optionsPopupButtonCommand.ToolTipText = SR.GetString("BarPopupButton_ToolTipText");
					systemOptionsPopupButtonLink = new BarSystemPopupButtonLink(optionsPopupButtonCommand);
					((ILogicalTreeNode)this).Children.Add(systemOptionsPopupButtonLink);

					BarButtonCommand closeButtonCommand = new BarButtonCommand("ToolBarClose", BarSharedImages.ImageToolBarClose, null, -1);
					closeButtonCommand.ToolTipText = SR.GetString("ToolBarClose_ToolTipText");
					systemCloseButtonLink = new BarSystemButtonLink(closeButtonCommand);
					((ILogicalTreeNode)this).Children.Add(systemCloseButtonLink);
				}

				/// <summary>
				/// Gets a reference to the <see cref="BarSystemPopupButtonLink"/> used as the options button for the <see cref="ToolBar"/>.
				/// </summary>
				internal BarSystemPopupButtonLink OptionsButtonLink {
					get { return systemOptionsPopupButtonLink; }
				}

				/// <summary>
				/// Gets a reference to the <see cref="DockableToolBar"/>.
				/// </summary>
				internal DockableToolBar ToolBar {
					get { return ((DockableToolBarFloatingContainer)((ILogicalTreeNode)this).Parent).ToolBar; }
				}

				/// <summary>When implemented by a deriving class, arranges a UI element and its child elements.</summary>
				/// <param name="finalSize">The final size that the element should use to arrange itself and its child elements.</param>
				/// <returns>The actual size of the element, which is typically the <paramref name="finalSize"/> parameter.</returns>
				protected override Size ArrangeOverride(Size finalSize) {
					DockableToolBar toolBar = this.ToolBar;
					if (toolBar == null) return finalSize;

					systemOptionsPopupButtonLink.VisibleCore = toolBar.HasOptionsButtonResolved;
					systemCloseButtonLink.VisibleCore = toolBar.CanCloseResolved;
					bool isRightToLeft = this.IsRightToLeft;
					// Buttons are laid out from the trailing edge: close first, then options. In
					// left-to-right layouts the position steps left before each button, and in
					// right-to-left layouts it starts at 0 and steps right after the close button.
					int xPosition = (isRightToLeft ? 0 : finalSize.Width);
					if (!isRightToLeft && systemCloseButtonLink.VisibleCore) xPosition -= systemCloseButtonLink.DesiredSize.Width;
					systemCloseButtonLink.Arrange(new System.Drawing.Rectangle(xPosition, (finalSize.Height - systemCloseButtonLink.DesiredSize.Height) / 2, systemCloseButtonLink.DesiredSize.Width, systemCloseButtonLink.DesiredSize.Height));
					if (isRightToLeft && systemCloseButtonLink.VisibleCore) xPosition += systemCloseButtonLink.DesiredSize.Width;
					if (!isRightToLeft && systemOptionsPopupButtonLink.VisibleCore) xPosition -= systemOptionsPopupButtonLink.DesiredSize.Width;
					systemOptionsPopupButtonLink.Arrange(new System.Drawing.Rectangle(xPosition, (finalSize.Height - systemOptionsPopupButtonLink.DesiredSize.Height) / 2, systemOptionsPopupButtonLink.DesiredSize.Width, systemOptionsPopupButtonLink.DesiredSize.Height));

					return finalSize;
				}

				/// <summary>
				/// Gets a value indicating whether the <see cref="UIElement"/> should automatically be captured when the mouse is pressed.
				/// </summary>
				/// <value>
				/// <see langword="true"/> if the element should automatically be captured; otherwise, <see langword="false"/>. The default is <see langword="false"/>.
				/// </value>
				protected override bool CaptureMouseWhenPressed {
					get {
						return true;
					}
				}

				/// <summary>
				/// Creates the children collection for this element.
				/// </summary>
				/// <returns>
				/// A new <see cref="IList"/> that contains the children of this element.
				/// </returns>
				protected override System.Collections.IList CreateChildren() {
					return new UIElementCollection(this);
				}

				/// <summary>
				/// Called to ask the element what <see cref="Cursor"/> to show at a specific point for.
				/// </summary>
				/// <param name="point">A <see cref="Point"/> that represents the point to hit against.</param>
				/// <returns>The <see cref="Cursor"/> at the specific point that was hit.</returns>
				public override System.Windows.Forms.Cursor GetCursor(System.Drawing.Point point) {
					if (System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.Left) return System.Windows.Forms.Cursors.SizeAll;
					return null;
				}

				/// <summary>When implemented by a deriving class, measures the child elements of a <see cref="UIElement"/> in anticipation of arranging them during the <see cref="UIElement.ArrangeCore(System.Drawing.Rectangle)"/> pass.</summary>
				/// <param name="g">The current <see cref="T:System.Drawing.Graphics"/> object.</param>
				/// <param name="availableSize">The available size that a parent element can give to child elements.</param>
				/// <returns>The <see cref="Size"/> that represents the desired size of the element.</returns>
				protected override Size MeasureOverride(Graphics g, Size availableSize) {
					DockableToolBar toolBar = this.ToolBar;
					if (toolBar == null) return availableSize;

					// Both buttons are measured into a 16-pixel square scaled by DPI and use the
					// renderer's title bar height. The title bar takes the full offered width.
					int closeButtonWidth = DpiHelper.ScaleInt32(16, this.DpiScaleFactor), titleBarHeight = toolBar.RendererResolved.MeasureDockableToolBarFloatingTitleBarHeight(g, toolBar);

					systemOptionsPopupButtonLink.Measure(g, new Size(closeButtonWidth, titleBarHeight));
					systemCloseButtonLink.Measure(g, new Size(closeButtonWidth, titleBarHeight));
					return new Size(availableSize.Width, titleBarHeight);
				}
				
				/// <summary>Overridden to normalize the size of the floating toolbar window when the titlebar is double clicked on.</summary>
				/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
				protected override void OnDoubleClick(System.Windows.Forms.MouseEventArgs e) {
					base.OnDoubleClick(e);
					
					DockableToolBar toolBar = this.ToolBar;
					if (toolBar == null) return;

					toolBar.BarManager.ToolBarRestoreInsideHost(toolBar);
				}

				/// <summary>Raises the <see cref="Control.MouseDown"></see> event.</summary>
				/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
				protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
					base.OnMouseDown(e);

					// A drag starts only when the press is not on a button. It is built from the
					// toolbar's current docking permissions and the form's bounds.
					if (((HitTestResult)((IUIElement)this).HitTest(new PointHitTestParameters(new System.Drawing.Point(e.X, e.Y)))).Element == null) {
						if (e.Button == System.Windows.Forms.MouseButtons.Left) {
							this.ToolBar.FloatingContainerForm.BringToFront();
							DockableToolBar.DragInfo dragInfo = new DockableToolBar.DragInfo(this.ToolBar.BarManager.DesignModeInternal, this.ToolBar.CanDragResolved, this.ToolBar.CanDockHostLeftResolved, this.ToolBar.CanDockHostTopResolved, this.ToolBar.CanDockHostRightResolved, this.ToolBar.CanDockHostBottomResolved, this.ToolBar.CanFloatResolved, this.ToolBar.FloatingContainerForm.Bounds, this.ToolBar.IsRightToLeft);
							// Controls[0] is the floating container, which is the form's only
							// child.
							this.ToolBar.BarManager.ToolBarDragInitialize(this.ToolBar, ((System.Windows.Forms.Form)this.ToolBar.FloatingContainerForm).Controls[0], dragInfo);
						}
					}
				}

				/// <summary>Raises the <see cref="Control.Paint"></see> event.</summary>
				/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
				protected override void OnRender(System.Windows.Forms.PaintEventArgs e) {
					DockableToolBar toolBar = this.ToolBar;

					if (toolBar == null) return;
					else toolBar.RendererResolved.DrawDockableToolBarFloatingTitleBar(e, this.Bounds, this.ToolBar);
				}
			}
		}
	}
}
