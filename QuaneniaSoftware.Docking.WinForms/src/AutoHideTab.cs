using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;


namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	/// <summary>Represents the individual tabs within an <see cref="AutoHideTabGroup"/>.</summary>
	public class AutoHideTab : UIElement {
		private ToolWindow toolWindow;

		/// <summary>Initializes a new instance of the <see cref="AutoHideTab"/> class.</summary>
		/// <param name="toolWindow">The <see cref="ToolWindow"/> for this tab.</param>
		public AutoHideTab(ToolWindow toolWindow) : base() {
			this.toolWindow = toolWindow;
		}

		/// <summary>Gets a value indicating whether this panel captures the mouse when the mouse is pressed.</summary>
		protected override bool CaptureMouseWhenPressed { get { return true; } }

		/// <summary>Gets the draw state of this element.</summary>
		public UIElementDrawState GetDrawState() {
			// The flags combine, so a tab can be selected, hot-tracked and pressed at once.
			UIElementDrawState drawState = UIElementDrawState.Normal;

			if (this.IsMouseDirectlyOver) drawState |= UIElementDrawState.HotTrack;

			if (this.IsMouseCaptured) drawState |= UIElementDrawState.Pressed;

			if (this.IsSelected) drawState |= UIElementDrawState.Selected;

			return drawState;
		}

		/// <summary>Gets a value indicating whether to invalidate on mouse events.</summary>
		protected override bool InvalidateOnMouseEvents { get { return true; } }

		/// <summary>Measures the size in layout required for child elements and determines a size for the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIElement" />-derived class.</summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure the element's desired size.</param>
		/// <param name="availableSize">The available size that the element can give to child elements.
		/// This may be of use for elements that size themselves to content.
		/// An element can return a larger size than is available; if so, the element's parent element determines what to do with scrolling or clipping.</param>
		/// <returns>The size that the element determines it needs during layout, based on it's calculations of child element sizes.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			// A tab that is not yet in a group, or not yet attached to a dock manager, measures as
			// empty instead of throwing.
			IDockRenderer dockRenderer = this.AutoHideTabGroup?.AutoHideTabStripPanel?.DockManager?.DockRendererResolved;
			if (dockRenderer == null) return Size.Empty;
			return dockRenderer.MeasureAutoHideTab(g, this);
		}

		/// <summary>Raises the MouseDown event.</summary>
		/// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);

			if (e.Button == MouseButtons.Left) {
				// In hover mode a click always shows the window; otherwise a click on the window
				// already showing toggles it closed.
				if (this.AutoHideTabGroup.AutoHideTabStripPanel.DockManager.AutoHideShowOnMouseHover) this.AutoHideTabGroup.AutoHideTabStripPanel.DockManager.ShowAutoHideToolWindow(toolWindow, false, true, false);
				else if (this.AutoHideTabGroup.AutoHideTabStripPanel.DockManager.GetCurrentAutoHideToolWindow() == toolWindow) this.AutoHideTabGroup.AutoHideTabStripPanel.DockManager.HideAllAutoHideToolWindows(false);
				else this.AutoHideTabGroup.AutoHideTabStripPanel.DockManager.ShowAutoHideToolWindow(toolWindow, false, true, false);
			}
		}

		/// <summary>Raises the MouseHover event.</summary>
		/// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseHover(MouseEventArgs e) {
			base.OnMouseHover(e);

			if (this.AutoHideTabGroup.AutoHideTabStripPanel.DockManager.AutoHideShowOnMouseHover) {
				// Hover shows only while one of the application's forms is active, and it does not
				// take focus (setFocus false).
				if (Form.ActiveForm != null) this.AutoHideTabGroup.AutoHideTabStripPanel.DockManager.ShowAutoHideToolWindow(toolWindow, false, false, false);
			}
		}

		/// <summary>Raises the OnMouseUp method.</summary>
		/// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);

			// The menu is placed at the mouse point converted to screen coordinates through the
			// strip panel, which hosts the tab elements.
			if (e.Button == MouseButtons.Right) this.AutoHideTabGroup.AutoHideTabStripPanel.DockManager.ShowTabbedMdiWindowContextMenu(toolWindow, this.AutoHideTabGroup.AutoHideTabStripPanel.RectangleToScreen(new Rectangle(e.X, e.Y, 0, 0)), TabbedMdiWindowContextMenuSource.AutoHideContainerTab);
		}

		/// <summary>Raises the UIElement.Render event.</summary>
		/// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e) {
			AutoHideTabGroup autoHideTabGroup = this.AutoHideTabGroup;
			if (autoHideTabGroup == null) return;

			AutoHideTabStripPanel autoHideTabStripPanel = autoHideTabGroup.AutoHideTabStripPanel;
			if (autoHideTabStripPanel == null) return;

			DockManager dockManager = autoHideTabStripPanel.DockManager;
			if (dockManager == null) return;

			// Determine the dock renderer to use
			IDockRenderer dockRenderer = dockManager.DockRendererResolved;
			if (dockRenderer == null) return;

			// Let the dock renderer draw the element
			dockRenderer.DrawAutoHideTab(e, this.Bounds, this);
		}

		/// <summary>Gets the <see cref="AutoHideTabGroup"/> to which this <see cref="AutoHideTab"/> belongs.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AutoHideTabGroup AutoHideTabGroup { 
			// Group membership comes only from the element tree, so a tab that has been removed
			// from its group reports null.
			get { return this.Parent as AutoHideTabGroup; }
		}

		/// <summary>Gets a reference to the tool window represented by this tab.</summary>
		public ToolWindow ToolWindow { get { return toolWindow; } }

		/// <summary>Gets a value indicating whether this element is selected.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSelected { 
			get { 
				if (this.AutoHideTabGroup != null) return (this.AutoHideTabGroup.SelectedToolWindow == this.toolWindow);
				return false;
			}
		}
	}
}
