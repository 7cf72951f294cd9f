/*
 * Builds the auto-hide tab strip that sits at one edge of a docking host. The strip panel holds
 * tab groups, and each group holds tabs. When measuring, sizes add up along the strip's
 * orientation: tabs in a group overlap by a renderer-supplied amount, and the panel adds its own
 * margin. Arrange then places the groups from an indent with gaps between them, mirrors for
 * right-to-left, and hugs the outer edge when docked bottom or right. UpdateLayout sizes the
 * panel's thickness to what arrange used. During a drag, resting on one tab for 500 ms asks the
 * dock manager to show that tab's tool window.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Typed list of a group's tabs; adding and removing are internal, and the indexer casts each
	/// stored item back to AutoHideTab.
	/// </summary>
	public class AutoHideTabCollection : UIElementCollection {
		internal AutoHideTabCollection(IUIElement owner) : base(owner) {
		}

		internal int Add(AutoHideTab item) {
			return this.AddCore(item);
		}

		internal void Insert(int index, AutoHideTab item) {
			this.InsertCore(index, item);
		}

		internal void Remove(AutoHideTab item) {
			this.RemoveCore(item);
		}

		public AutoHideTab this[int index] {
			get {
				return (AutoHideTab)this.InnerList[index];
			}
		}

	}

	public class AutoHideTabGroup : QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIElement {
		
		// Fields
		private ToolWindow autoHideTabGroup;
		
		// Methods

		internal void SetSelectedToolWindow(ToolWindow value) {
			// Despite its name, the field holds the selected tool window; the owning strip is
			// invalidated at minimum measure level so the layout is redone.
			this.autoHideTabGroup = value;
			this.AutoHideTabStripPanel.Invalidate(InvalidationLevels.MinimumUIElementMeasure, InvalidationTypes.All);
		}

		/// <summary>
		/// Each visible tab after the first is pulled back by the scaled overlap so neighbours
		/// overlap. Example with tabs 80 and 60 wide and overlap 5: left-to-right gives x=0 and
		/// x=75; right-to-left with width 200 starts at 195, places the first at 120 (ends at 200)
		/// and the second at 65.
		/// </summary>
		protected override System.Drawing.Size ArrangeOverride(System.Drawing.Size finalSize) {
			// With no resolved renderer no tab is arranged at all and finalSize is returned
			// unchanged.
			IDockRenderer dockRenderer = this.autoHideTabGroup?.DockManager?.DockRendererResolved;
			if (dockRenderer != null) {
				// The renderer's overlap is in logical units and is scaled to the current DPI
				// here.
				int autoHideTabStripPanelTop = this.ScaleLogicalValue(dockRenderer.AutoHideTabOverlap);
				if (this.AutoHideTabStripPanel.Orientation == System.Windows.Forms.Orientation.Horizontal) {
					bool isRightToLeft = this.IsRightToLeft;
					int x = ((isRightToLeft == true) ? (finalSize.Width - autoHideTabStripPanelTop) : 0);
					foreach (IUIElement childElement in this.Tabs) {
						if (childElement.Visibility != Visibility.Collapsed) {
							if (isRightToLeft) {
								x -= childElement.DesiredSize.Width - autoHideTabStripPanelTop;
							}
							childElement.Arrange(new System.Drawing.Rectangle(x, 0, childElement.DesiredSize.Width, childElement.DesiredSize.Height));
							if (!isRightToLeft) {
								x += childElement.DesiredSize.Width - autoHideTabStripPanelTop;
							}
						}
					}
				} else {
					// Vertical strips ignore right-to-left; each top moves down by the tab height
					// minus the overlap.
					int y = 0;
					foreach (IUIElement childElement in this.Tabs) {
						if (childElement.Visibility != Visibility.Collapsed) {
							childElement.Arrange(new System.Drawing.Rectangle(0, y, childElement.DesiredSize.Width, childElement.DesiredSize.Height));
							y += childElement.DesiredSize.Height - autoHideTabStripPanelTop;
						}
					}
				}
			}
			return finalSize;
		}

		public void ChangeAllToolWindowsToDockable() {
			// Walking from the last index down keeps earlier indices valid if a state change takes
			// a tab out of Tabs.
			for (int i = this.Tabs.Count - 1; i >= 0; i--) {
				this.Tabs[i].ToolWindow.State = ToolWindowState.DockableInsideHost;
			}
		}

		public bool ContainsToolWindow(ToolWindow toolWindow) {
			// Compares by reference and stops at the first match.
			foreach (AutoHideTab tab in this.Tabs) {
				if (tab.ToolWindow == toolWindow) return true;
			}
			return false;
		}

		/// <summary>
		/// Tabs casts Children back to this type, so the collection created here must stay an
		/// AutoHideTabCollection.
		/// </summary>
		protected override System.Collections.IList CreateChildren() {
			return new AutoHideTabCollection(this);
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				// Drops the selected tool window reference so the disposed group no longer points
				// at it.
				this.autoHideTabGroup = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Mirrors ArrangeOverride: along the strip, sizes add up with one overlap removed between
		/// neighbours; across it, the largest tab wins. Example with widths 80 and 60 and overlap
		/// 5: 80, then 75+60=135, matching the arranged extent.
		/// </summary>
		protected override System.Drawing.Size MeasureOverride(System.Drawing.Graphics g, System.Drawing.Size availableSize) {
			System.Drawing.Size desiredSize = default(System.Drawing.Size);
			int? overlap = this.autoHideTabGroup?.DockManager?.DockRendererResolved?.AutoHideTabOverlap;
			// Without a dock manager or renderer the overlap defaults to 0, so tabs simply abut.
			int scaledOverlap = this.ScaleLogicalValue(overlap.GetValueOrDefault());
			if (this.AutoHideTabStripPanel.Orientation == System.Windows.Forms.Orientation.Horizontal) {
				foreach (IUIElement childElement in this.Tabs) {
					if (childElement.Visibility != Visibility.Collapsed) {
						// Unbounded along the strip so each tab reports its natural length.
						childElement.Measure(g, new System.Drawing.Size(int.MaxValue, availableSize.Height));
						// The overlap is only taken off once a previous tab has added width; the
						// clamp keeps the total from going negative when the overlap exceeds it.
						if (desiredSize.Width > 0) {
							desiredSize.Width = System.Math.Max(0, desiredSize.Width - scaledOverlap);
						}
						desiredSize.Width += childElement.DesiredSize.Width;
						desiredSize.Height = System.Math.Max(desiredSize.Height, childElement.DesiredSize.Height);
					}
				}
			} else {
				foreach (IUIElement childElement in this.Tabs) {
					if (childElement.Visibility != Visibility.Collapsed) {
						childElement.Measure(g, new System.Drawing.Size(availableSize.Width, int.MaxValue));
						desiredSize.Width = System.Math.Max(desiredSize.Width, childElement.DesiredSize.Width);
						if (desiredSize.Height > 0) {
							desiredSize.Height = System.Math.Max(0, desiredSize.Height - scaledOverlap);
						}
						desiredSize.Height += childElement.DesiredSize.Height;
					}
				}
			}
			return desiredSize;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AutoHideTabStripPanel AutoHideTabStripPanel {
			get {
				// The logical parent, or null when the group is not under a strip panel.
				return ((ILogicalTreeNode)this).Parent as AutoHideTabStripPanel;
			}
		}

		public ToolWindow SelectedToolWindow {
			get {
				return this.autoHideTabGroup;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AutoHideTabCollection Tabs {
			get {
				return (AutoHideTabCollection)((ILogicalTreeNode)this).Children;
			}
		}
	}

	/// <summary>
	/// Typed list of the strip's groups; changes are internal and the indexer casts stored items
	/// back to AutoHideTabGroup.
	/// </summary>
	public class AutoHideTabGroupCollection : UIElementCollection {
		internal AutoHideTabGroupCollection(IUIElement owner) : base(owner) {
		}

		internal int Add(AutoHideTabGroup item) {
			return this.AddCore(item);
		}

		internal void Clear() {
			this.ClearCore();
		}

		internal void Remove(AutoHideTabGroup item) {
			this.RemoveCore(item);
		}

		public AutoHideTabGroup this[int index] {
			get {
				return (AutoHideTabGroup)this.InnerList[index];
			}
		}
	}

	/// <summary>
	/// Edge strip hosting auto-hide tab groups; which edge it docks to decides its orientation and
	/// where groups align.
	/// </summary>
	[Designer("QuaneniaSoftware.Products.Docking.Design.Designers.AutoHideTabStripPanelDesigner, QuaneniaSoftware.Docking.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763"), ToolboxItem(false)]
	public class AutoHideTabStripPanel : QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIControl, IOrientedElement {
		
		// Fields
		private DockManager dockManager;
		/// <summary>
		/// Time the drag pointer first rested on the current hover tab; DateTime.Today is used as
		/// the reset value.
		/// </summary>
		private System.DateTime lastMouseHoverTime;
		/// <summary>
		/// Held weakly so hover tracking does not keep a removed tab alive; SetHoverItem checks
		/// IsAlive before trusting it.
		/// </summary>
		private System.WeakReference lastMouseHoverTab;
		
		// Methods
		static AutoHideTabStripPanel() {
			// Runs once per type, registering the strip with the fallback parent designer
			// provider.
			FallbackParentControlDesignerProvider.Register(typeof(AutoHideTabStripPanel));
		}

		public AutoHideTabStripPanel() {
			this.lastMouseHoverTime = System.DateTime.Today;
			// Needed so OnDragOver and OnDragLeave receive drag events at all.
			this.AllowDrop = true;
		}

		/// <summary>
		/// Searches every group in order and returns the first tab showing the tool window, or
		/// null.
		/// </summary>
		internal AutoHideTab FindTabForToolWindow(ToolWindow toolWindow) {
			foreach (AutoHideTabGroup tabGroup in this.TabGroups) {
				foreach (AutoHideTab autoHideTab in tabGroup.Tabs) {
					if (autoHideTab.ToolWindow == toolWindow) {
						return autoHideTab;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Falls back to a margin of 0 when there is no dock manager or renderer.
		/// </summary>
		private int GetScaledPanelMargin() {
			int? margin = this.dockManager?.DockRendererResolved?.AutoHideTabStripPanelMargin;
			return this.ScaleLogicalValue(margin.GetValueOrDefault());
		}

		/// <summary>
		/// A different or collected tab restarts the timer; the same tab reported again after at
		/// least 500 ms shows its tool window. The timer is not reset after showing, so each later
		/// call on that tab shows it again; null clears the tracking.
		/// </summary>
		private void SetHoverItem(AutoHideTab tab) {
			if (tab != null) {
				if (this.lastMouseHoverTab == null || !this.lastMouseHoverTab.IsAlive || this.lastMouseHoverTab.Target != tab) {
					this.lastMouseHoverTime = System.DateTime.Now;
					this.lastMouseHoverTab = new System.WeakReference(tab);
				} else {
					System.TimeSpan span = System.DateTime.Now.Subtract(this.lastMouseHoverTime);
					if (span.TotalMilliseconds >= 500.0) {
						this.dockManager.ShowAutoHideToolWindow(tab.ToolWindow, false, true, false);
					}
				}
				return;
			}
			this.lastMouseHoverTime = System.DateTime.Today;
			this.lastMouseHoverTab = null;
		}

		/// <summary>
		/// Does nothing when no tab shows the tool window.
		/// </summary>
		internal void SelectToolWindow(ToolWindow toolWindow) {
			AutoHideTab item = this.FindTabForToolWindow(toolWindow);
			if (item != null) {
				item.AutoHideTabGroup.SetSelectedToolWindow(toolWindow);
			}
		}

		/// <summary>
		/// Returns the thickness actually used rather than finalSize, which UpdateLayout then
		/// applies. Example, horizontal with indent 4 and group margin 10, groups 135 and 60 wide:
		/// left-to-right lefts are 4 and 149; right-to-left with width 500 they are 361 and 291.
		/// </summary>
		protected override System.Drawing.Size ArrangeOverride(System.Drawing.Size finalSize) {
			if (this.dockManager == null) {
				return finalSize;
			}

			System.Drawing.SizeF dpiScaleFactor = base.DpiScaleFactor;
			int autoHideTabIndent = DpiHelper.ScaleInt32(this.dockManager.DockRendererResolved.AutoHideTabIndent, dpiScaleFactor);
			int autoHideTabOuterMargin = DpiHelper.ScaleInt32(this.dockManager.DockRendererResolved.AutoHideTabOuterMargin, dpiScaleFactor);
			int autoHideTabGroupMargin = DpiHelper.ScaleInt32(this.dockManager.DockRendererResolved.AutoHideTabGroupMargin, dpiScaleFactor);

			if (this.Orientation == System.Windows.Forms.Orientation.Horizontal) {
				bool isRightToLeft = this.RightToLeft == RightToLeft.Yes;
				int left = (isRightToLeft ? finalSize.Width - autoHideTabIndent : autoHideTabIndent);
				int height = 0;
				foreach (IUIElement childElement in this.TabGroups) {
					if (childElement.Visibility != Visibility.Collapsed) {
						if (isRightToLeft) {
							left -= childElement.DesiredSize.Width;
						}
						// Docked at the bottom, groups sit against the bottom edge; otherwise
						// against the top.
						int top = (this.Dock == System.Windows.Forms.DockStyle.Bottom ? finalSize.Height - childElement.DesiredSize.Height : 0);
						childElement.Arrange(new System.Drawing.Rectangle(left, top, childElement.DesiredSize.Width, childElement.DesiredSize.Height));
						// Overwritten for each visible group, so the last visible group's height
						// plus the outer margin decides the thickness.
						height = childElement.DesiredSize.Height + autoHideTabOuterMargin;
						if (isRightToLeft) {
							left -= autoHideTabGroupMargin;
						} else {
							left += childElement.DesiredSize.Width + autoHideTabGroupMargin;
						}
					}
				}
				height += this.GetScaledPanelMargin();
				return new System.Drawing.Size(finalSize.Width, height);
			} else {
				// Side strips start below the top strip's height when the dock manager has one, so
				// the two do not overlap at the corner.
				int top = autoHideTabIndent;
				int width = 0;
				if (this.dockManager.AutoHideTabStripPanelTop != null) {
					top += this.dockManager.AutoHideTabStripPanelTop.Height;
				}
				foreach (IUIElement childElement in this.TabGroups) {
					if (childElement.Visibility != Visibility.Collapsed) {
						// Docked right, groups sit against the right edge; otherwise against the
						// left.
						int left = (this.Dock == System.Windows.Forms.DockStyle.Right ? finalSize.Width - childElement.DesiredSize.Width : 0);
						childElement.Arrange(new System.Drawing.Rectangle(left, top, childElement.DesiredSize.Width, childElement.DesiredSize.Height));
						width = childElement.DesiredSize.Width + autoHideTabOuterMargin;
						top += childElement.DesiredSize.Height + autoHideTabGroupMargin;
					}
				}
				width += this.GetScaledPanelMargin();
				return new System.Drawing.Size(width, finalSize.Height);
			}
		}

		protected override System.Collections.IList CreateChildren() {
			return new AutoHideTabGroupCollection(this);
		}

		/// <summary>
		/// Removes the panel margin from the side facing away from the docked edge; Fill, None and
		/// a zero margin leave the client rectangle unchanged, and the clamps stop sizes going
		/// negative.
		/// </summary>
		public override Rectangle DisplayRectangle {
			get {
				System.Drawing.Rectangle clientRectangle = base.ClientRectangle;
				int margin = this.GetScaledPanelMargin();
				if (margin > 0) {
					switch (this.Dock) {
						case System.Windows.Forms.DockStyle.Top :
						{
							clientRectangle.Height = System.Math.Max(0, clientRectangle.Height - margin);
							break;
						}
						case System.Windows.Forms.DockStyle.Bottom :
						{
							clientRectangle.Y += margin;
							clientRectangle.Height = System.Math.Max(0, clientRectangle.Height - margin);
							break;
						}
						case System.Windows.Forms.DockStyle.Left :
						{
							clientRectangle.Width = System.Math.Max(0, clientRectangle.Width - margin);
							break;
						}
						case System.Windows.Forms.DockStyle.Right :
						{
							clientRectangle.X += margin;
							clientRectangle.Width = System.Math.Max(0, clientRectangle.Width - margin);
							break;
						}
					}
				}
				return clientRectangle;
			}
		}

		[Browsable(false)]
		public DockManager DockManager {
			get {
				return this.dockManager;
			}
			// Null throws; the first assignment always succeeds, and a later one succeeds only
			// while the current manager is in design mode. Each accepted assignment notifies the
			// dock manager.
			set {
				if (value == null) {
					throw new System.NullReferenceException();
				} else if (this.dockManager == null) {
					this.dockManager = value;
				} else if (!this.dockManager.DesignModeInternal) {
					throw new System.ApplicationException(QuaneniaSoftware.Products.Docking.SR.GetString("DockingNET"));
				} else {
					this.dockManager = value;
				}
				this.dockManager.NotifyAutoHideControlCreated(this);
			}
		}

		/// <summary>
		/// Any result that is not one of the four single sides, such as for Fill or None, falls
		/// back to Right.
		/// </summary>
		public static QuaneniaSoftware.UI.WinForms.Drawing.Sides GetSidesFromDockStyle(System.Windows.Forms.DockStyle dockStyle) {
			QuaneniaSoftware.UI.WinForms.Drawing.Sides side = dockStyle.ToSide();
			if (side == Sides.Left || side == Sides.Top || side == Sides.Right || side == Sides.Bottom) {
				return side;
			}
			return Sides.Right;
		}

		/// <summary>
		/// Lays the tab groups out and gives the strip the thickness they use: its height when it docks at the top or
		/// bottom, its width when it docks at a side.
		/// </summary>
		public override void UpdateLayout() {
			base.UpdateLayout();
			// Arrange is called directly on the current client size; only the thickness across the
			// strip is changed, and only when it differs, which avoids a redundant resize.
			System.Drawing.Size usedSize = this.ArrangeOverride(this.ClientSize);
			if (this.Orientation == System.Windows.Forms.Orientation.Horizontal) {
				if (this.ClientSize.Height != usedSize.Height)
					this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, usedSize.Height);
			} else if (this.ClientSize.Width != usedSize.Width)
				this.ClientSize = new System.Drawing.Size(usedSize.Width, this.ClientSize.Height);
		}

		public AutoHideTab HitTest(System.Drawing.Point point) {
			// Yields null when the deepest hit element is not a tab, such as a group gap or the
			// panel itself.
			HitTestResult result = ((IUIElement)this).HitTestRecursive(new PointHitTestParameters(point));
			return (result.Element as AutoHideTab);
		}

		/// <summary>
		/// Unlike ArrangeOverride, no indent, outer margin or group margin is added; only the group
		/// sizes, the panel margin and, for side strips, the top strip's height count.
		/// </summary>
		protected override System.Drawing.Size MeasureOverride(System.Drawing.Graphics g, System.Drawing.Size availableSize) {
			System.Drawing.Size desiredSize = default(System.Drawing.Size);
			if (this.Orientation == System.Windows.Forms.Orientation.Horizontal) {
				foreach (IUIElement tabGroup in this.TabGroups) {
					if (tabGroup.Visibility != Visibility.Collapsed) {
						tabGroup.Measure(g, new System.Drawing.Size(int.MaxValue, availableSize.Height));
						desiredSize.Width += tabGroup.DesiredSize.Width;
						desiredSize.Height = System.Math.Max(desiredSize.Height, tabGroup.DesiredSize.Height);
					}
				}
				desiredSize.Height += this.GetScaledPanelMargin();
			} else {
				if ((this.dockManager != null) && (this.dockManager.AutoHideTabStripPanelTop != null)) {
					desiredSize.Height += this.dockManager.AutoHideTabStripPanelTop.DesiredSize.Height;
				}
				foreach (IUIElement tabGroup in this.TabGroups) {
					if (tabGroup.Visibility != Visibility.Collapsed) {
						tabGroup.Measure(g, new System.Drawing.Size(availableSize.Width, int.MaxValue));
						desiredSize.Width = System.Math.Max(desiredSize.Width, tabGroup.DesiredSize.Width);
						desiredSize.Height += tabGroup.DesiredSize.Height;
					}
				}
				desiredSize.Width += this.GetScaledPanelMargin();
			}
			return desiredSize;
		}

		protected override void OnDragLeave(System.EventArgs e) {
			base.OnDragLeave(e);
			// Leaving the strip clears hover tracking so a later drag starts its timer afresh.
			SetHoverItem(null);
		}

		protected override void OnDragOver(System.Windows.Forms.DragEventArgs e) {
			base.OnDragOver(e);
			// Drag coordinates arrive in screen space and are converted to client space for hit
			// testing.
			System.Drawing.Point point = base.PointToClient(new System.Drawing.Point(e.X, e.Y));
			// Hover-to-show works only when both AutoSelectTabOnDragOver and
			// AutoHideShowOnMouseHover are on; otherwise tracking is cleared.
			if (!this.dockManager.AutoSelectTabOnDragOver) {
				this.SetHoverItem(null);
			} else if (this.dockManager.AutoHideShowOnMouseHover) {
				SetHoverItem(HitTest(point));
			} else {
				this.SetHoverItem(null);
			}
		}

		protected override void OnRender(System.Windows.Forms.PaintEventArgs e) {
			// The background is drawn by the resolved renderer over the whole client rectangle,
			// margin included.
			this.dockManager.DockRendererResolved.DrawAutoHideTabStripPanelBackground(e, base.ClientRectangle, this);
		}

		/// <summary>
		/// Left and Right docking give Vertical; every other Dock value, including Fill and None,
		/// gives Horizontal.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.Orientation Orientation {
			get {
				switch (this.Dock) {
					case System.Windows.Forms.DockStyle.Left :
					case System.Windows.Forms.DockStyle.Right :
					{
						return System.Windows.Forms.Orientation.Vertical;
					}
				}
				return System.Windows.Forms.Orientation.Horizontal;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AutoHideTabGroupCollection TabGroups {
			get {
				// Relies on CreateChildren returning an AutoHideTabGroupCollection.
				return (AutoHideTabGroupCollection)((ILogicalTreeNode)this).Children;
			}
		}
	}
}
