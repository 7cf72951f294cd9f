using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the tab of a <see cref="TabStripPage"/> within a <see cref="TabStrip"/>.
	/// </summary>
	public class TabStripTab : UIElement
	{
		private Rectangle dragDropPersistedBounds;
		private Point dragStartLocation;
		private bool isDragStartPending;
		private readonly TabStripPage tabStripPage;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabStripTab"/> class.
		/// </summary>
		/// <param name="tabStripPage">The <see cref="TabStripPage"/> that the tab represents.</param>
		public TabStripTab(TabStripPage tabStripPage) : base()
		{
			this.tabStripPage = tabStripPage;
		}

		/// <summary>
		/// Gets a value indicating whether the element should capture the mouse when it's pressed.
		/// </summary>
		protected override bool CaptureMouseWhenPressed => true;

		/// <summary>
		/// Gets or sets the bounds that the tab had when a drag started; drag hit tests use them.
		/// </summary>
		internal Rectangle DragDropPersistedBounds
		{
			get { return dragDropPersistedBounds; }
			set { dragDropPersistedBounds = value; }
		}

		/// <summary>
		/// Gets the current state of the element for drawing.
		/// </summary>
		/// <returns>A <see cref="UIElementDrawState"/> value indicating the current draw state.</returns>
		public UIElementDrawState GetDrawState()
		{
			UIElementDrawState result = UIElementDrawState.Normal;

			if (this.IsMouseDirectlyOver)
				result |= UIElementDrawState.Hot;

			if (this.IsMouseCaptured)
				result |= UIElementDrawState.Pressed;

			if (this.tabStripPage.IsSelected)
				result |= UIElementDrawState.Selected;

			if (!this.tabStripPage.Enabled)
				result |= UIElementDrawState.Disabled;

			return result;
		}

		/// <summary>
		/// Gets a value indicating whether the element should be invalidated when mouse events occur.
		/// </summary>
		protected override bool InvalidateOnMouseEvents => true;

		/// <summary>
		/// Measures the tab through the renderer of its <see cref="TabStrip"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> to use for measuring.</param>
		/// <param name="availableSize">The available size.</param>
		/// <returns>The desired size of the tab.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			TabStrip tabStrip = this.TabStrip;
			if (tabStrip == null)
				return Size.Empty;

			return tabStrip.RendererResolved.MeasureTabStripTab(g, this.tabStripPage);
		}

		/// <summary>
		/// Raises the double-click event: the <see cref="TabStrip"/> reports it for the page.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnDoubleClick(MouseEventArgs e)
		{
			base.OnDoubleClick(e);
			if ((e.Button == MouseButtons.Left) && (this.TabStrip != null))
				this.TabStrip.RaiseTabStripPageTabDoubleClickEvent(new TabStripPageEventArgs(this.tabStripPage));
		}

		/// <summary>
		/// Raises the MouseDown event: a left press selects the page, a right press does when the tab strip asks for it.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			TabStrip tabStrip = this.TabStrip;
			if (tabStrip == null)
				return;

			if ((e.Button == MouseButtons.Left) || ((e.Button == MouseButtons.Right) && tabStrip.RightClickSelectsTab))
			{
				tabStrip.SetSelectedPage(this.tabStripPage, false, true);
				if (tabStrip.AutoSetFocusOnClick && !this.tabStripPage.ContainsFocus)
					this.tabStripPage.SelectNextControl(this.tabStripPage.ActiveControl, true, true, true, true);
			}

			// A drag starts only once the pressed mouse has moved past the system drag size.
			this.isDragStartPending = (e.Button == MouseButtons.Left) && this.tabStripPage.IsSelected;
			this.dragStartLocation = e.Location;
		}

		/// <summary>
		/// Raises the MouseMove event: a move past the drag size with the left button down starts a tab drag.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (this.isDragStartPending && (e.Button == MouseButtons.Left))
			{
				Size dragSize = SystemInformation.DragSize;
				if ((System.Math.Abs(e.X - this.dragStartLocation.X) > dragSize.Width / 2) || (System.Math.Abs(e.Y - this.dragStartLocation.Y) > dragSize.Height / 2))
				{
					this.isDragStartPending = false;
					this.TabStrip?.RaiseTabStripPageTabDragStartEvent(new TabStripPageEventArgs(this.tabStripPage));
				}
			}
		}

		/// <summary>
		/// Raises the MouseUp event: a right release asks for the page's context menu.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.isDragStartPending = false;

			if ((e.Button == MouseButtons.Right) && (this.TabStrip != null))
				this.TabStrip.RaiseTabStripPageTabContextMenuEvent(new TabStripPageContextMenuEventArgs(this.tabStripPage, this.TabStrip.RectangleToScreen(new Rectangle(e.X, e.Y, 0, 0))));
		}

		/// <summary>
		/// Draws the tab through the renderer of its <see cref="TabStrip"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			TabStrip tabStrip = this.TabStrip;
			if (tabStrip == null)
				return;

			// The renderer may narrow the clip for tab overlap, so the state is restored afterwards.
			var state = e.Graphics.Save();
			try
			{
				tabStrip.RendererResolved.DrawTabStripTab(e, this.Bounds, this);
			}
			finally
			{
				e.Graphics.Restore(state);
			}
		}

		/// <summary>
		/// Gets the <see cref="TabStrip"/> that contains the tab.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TabStrip TabStrip => this.tabStripPage.TabStrip;

		/// <summary>
		/// Gets the <see cref="TabStripPage"/> that the tab represents.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TabStripPage TabStripPage => this.tabStripPage;
	}
}
