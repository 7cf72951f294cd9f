using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents a <see cref="DockContainer"/> title bar.
	/// </summary>
	internal class DockContainerTitleBar : UIElement
	{
		private DockContainerTitleBarButton autoHideButton;
		private DockContainerTitleBarButton closeButton;
		private bool hasFocus;
		private DockContainerTitleBarButton optionsButton;
		private ToolWindow selectedToolWindow;
		private ToolTip toolTip;
		private IUIElement toolTipElement;
		private int totalOtherButtonsWidth;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockContainerTitleBar"/> class.
		/// </summary>
		public DockContainerTitleBar() : base()
		{
			// Children are added options, auto-hide, close; ArrangeOverride places them right to
			// left in the reverse order, close, auto-hide, options, so close sits at the outer
			// edge.
			optionsButton = new DockContainerTitleBarButton(new CommandLink(DockManager.OptionsCommand));
			Children.Add(optionsButton);

			autoHideButton = new DockContainerTitleBarButton(new CommandLink(DockManager.AutoHideCommand));
			Children.Add(autoHideButton);

			closeButton = new DockContainerTitleBarButton(new CommandLink(DockManager.CloseCommand));
			Children.Add(closeButton);

			toolTip = new ToolTip();
			// The tooltip stays inactive until the mouse hovers a button; OnMouseMove turns it on
			// and off.
			toolTip.Active = false;
		}

		/// <summary>
		/// Gets or sets the selected tool window.
		/// </summary>
		/// <value>The selected tool window.</value>
		internal ToolWindow SelectedToolWindow
		{
			get { return this.selectedToolWindow; }
			set
			{
				selectedToolWindow = value;

				// DockContainer is null until the title bar has a parent, so the floating-form
				// check is skipped and the bar's visibility follows HasTitleBarResolved alone.
				Control parentControl = (this.DockContainer != null ? this.DockContainer.Parent : null);

				ToolWindowFloatingContainerForm parentFloatingContainerForm = parentControl as ToolWindowFloatingContainerForm;
				if (parentFloatingContainerForm != null)
				{
					// The floating form shows the title in its own caption
					parentFloatingContainerForm.Text = selectedToolWindow?.TitleBarText ?? selectedToolWindow?.Text;
					// The bar is collapsed under a floating form so the title is not shown twice.
					this.Visibility = Visibility.Collapsed;
				}
				else
				{
					// A null tool window collapses the bar, which also keeps the block below from
					// dereferencing it.
					this.Visibility = (selectedToolWindow?.HasTitleBarResolved ?? false ? Visibility.Visible : Visibility.Collapsed);
				}

				// This block runs only when visible, and visible implies a non-null DockContainer
				// and tool window, so both are used without checks.
				if (this.Visibility == Visibility.Visible)
				{
					bool designMode = this.DockContainer.DesignModeInternal;
					// In design mode the options button is always shown and the close button
					// always hidden, whatever the tool window allows.
					optionsButton.Visibility = (selectedToolWindow.HasOptionsResolved || designMode ? Visibility.Visible : Visibility.Collapsed);
					UpdateAutoHideButtonVisibility();
					closeButton.Visibility = (selectedToolWindow.CanCloseResolved && !designMode ? Visibility.Visible : Visibility.Collapsed);
				}

				// Visibility changes alter the bar's height and button layout, so the container is
				// asked to measure again.
				if (this.DockContainer != null)
					this.DockContainer.Invalidate(InvalidationLevels.MinimumUIElementMeasure, InvalidationTypes.All);
			}
		}

		/// <summary>
		/// Updates the visibility of the auto hide button.
		/// </summary>
		internal void UpdateAutoHideButtonVisibility()
		{
			if (selectedToolWindow == null)
			{
				autoHideButton.Visibility = Visibility.Collapsed;
				return;
			}
			// The auto-hide button shows only for windows that are auto-hidden or docked inside
			// the host; floating and other states never get it.
			if ((selectedToolWindow.State == ToolWindowState.AutoHide) || (selectedToolWindow.State == ToolWindowState.DockableInsideHost))
			{
				// This dereferences DockContainer, so a non-null selected tool window is assumed
				// to mean the bar has a parent.
				autoHideButton.Visibility = (selectedToolWindow.CanAutoHideResolved && !this.DockContainer.DesignModeInternal ? Visibility.Visible : Visibility.Collapsed);
				return;
			}

			autoHideButton.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Arranges the element and its children.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that should be used to arrange the element.</param>
		/// <returns>
		/// A <see cref="Size"/> representing the arranged size of this element and its children.
		/// </returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// Arrange buttons
			totalOtherButtonsWidth = 0;
			// Two logical pixels, scaled to the device DPI, e.g. 4 pixels at 192 DPI.
			int spacing = this.ScaleLogicalValue(2);
			bool isRTL = this.IsRightToLeft;
			// Starts with the close button's left edge in left-to-right layout. Each later button
			// moves one width further inward, by the width of the visible button before it, so all
			// buttons are assumed to share one width.
			int x = (isRTL ? spacing : finalSize.Width - closeButton.DesiredSize.Width - spacing);
			int direction = (isRTL ? -1 : 1);
			foreach (DockContainerTitleBarButton button in new DockContainerTitleBarButton[] { closeButton, autoHideButton, optionsButton })
			{
				int y = (finalSize.Height - button.DesiredSize.Height) / 2;
				// Collapsed buttons are still arranged, at the slot of the next button, but take
				// up no width and do not move x.
				button.Arrange(new Rectangle(new Point(x, y), button.DesiredSize));

				if (button.Visibility != Visibility.Collapsed)
				{
					// The summed width is reserved from the title text area in OnRender; e.g.
					// three 16-pixel buttons with 2 spacing give 50 in left-to-right layout.
					totalOtherButtonsWidth += button.DesiredSize.Width;
					x -= (direction * button.DesiredSize.Width);
				}
			}

			if (totalOtherButtonsWidth != 0)
				totalOtherButtonsWidth += (direction * spacing);

			return finalSize;
		}

		/// <summary>
		/// Constructs and returns a collection of children.
		/// </summary>
		/// <returns>A collection of children.</returns>
		protected override IList CreateChildren()
		{
			return new UIElementCollection(this);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the UIElement and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">Value indicating whether to clean up managed resources in addition to unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.toolTipElement = null;

				if (this.toolTip != null)
				{
					this.toolTip.Active = false;
					this.toolTip.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets the <see cref="DockContainer"/> that owns this title bar.
		/// </summary>
		/// <value>The <see cref="DockContainer"/> that owns this title bar.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DockContainer DockContainer => this.Parent as DockContainer;

		/// <summary>
		/// Measures the element.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> to use for drawing operations.</param>
		/// <param name="availableSize">The available size that parent elements can give to child elements.</param>
		/// <returns>
		/// A <see cref="Size"/> representing the desired size of the element.
		/// </returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			// Update auto hide visibility
			this.UpdateAutoHideButtonVisibility();

			// Measure buttons
			optionsButton.Measure(g, availableSize);
			autoHideButton.Measure(g, availableSize);
			closeButton.Measure(g, availableSize);

			// DockContainer is assumed non-null here; the buttons are measured first so their
			// DesiredSize is ready for arrange.
			if (this.DockContainer.DockManager != null)
				return this.DockContainer.DockManager.DockRendererResolved.MeasureDockContainerTitleBar(g, availableSize, this.DockContainer);

			// Without a DockManager the bar takes no space.
			return new Size(0, 0);
		}

		/// <summary>
		/// Raises the DoubleClick event with the specified event data.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> object that contains the event data.</param>
		protected override void OnDoubleClick(MouseEventArgs e)
		{
			base.OnDoubleClick(e);

			// If tool window, try to toggle state
			if (this.DockContainer.DockObjectType == DockObjectType.ToolWindowContainer)
			{
				// A clone is filtered, so removing entries never changes the container's own
				// collection.
				ToolWindowCollection realToolWindows = ((ToolWindowContainer)this.DockContainer).ToolWindows.CloneCollection();

				// Remove tool windows that can't float
				for (int index = realToolWindows.Count - 1; index >= 0; index--)
				{
					// Design mode lets every window through, regardless of CanFloatResolved.
					if (!(this.DockContainer.DockManager.DesignModeInternal || realToolWindows[index].CanFloatResolved))
						realToolWindows.RemoveAtInternal(index);
				}

				if (realToolWindows.Count > 0)
				{
					ToolWindow[] toolWindows = (ToolWindow[])realToolWindows.ToArray(typeof(ToolWindow));

					// A single window docked inside the host goes back to its saved location
					// outside the host; anything else floats, with empty bounds handed to
					// UndockTo.
					if ((toolWindows.Length == 1) && (toolWindows[0].State == ToolWindowState.DockableInsideHost))
					{
						this.DockContainer.DockManager.RestoreToolWindowDockedOutsideHostLocation(toolWindows[0]);
					}
					else
					{
						Rectangle undockBounds = Rectangle.Empty;
						this.DockContainer.DockManager.UndockTo(toolWindows, undockBounds, true, this.SelectedToolWindow, false);
					}
				}
			}
		}

		/// <summary>
		/// Raises the MouseDown event with the specified event data.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> object that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Clicking the bar moves focus into the selected window unless it already holds it.
			if (!(this.selectedToolWindow == null || selectedToolWindow.ContainsFocus))
				this.selectedToolWindow.Focus();

			if ((this.DockContainer.DockObjectType == DockObjectType.ToolWindowContainer) && (this.SelectedToolWindow != null) && (e.Button == MouseButtons.Left))
			{
				HitTestResult hitTest = this.HitTest(new PointHitTestParameters(new Point(e.X, e.Y)));
				// A null hit element means the press missed every button, so only the bare bar
				// area starts a drag.
				if (hitTest.Element == null)
				{
					// Initialize a drag
					ToolWindowDragInfo dragInfo = new ToolWindowDragInfo(this.selectedToolWindow.DockManager.DesignModeInternal, this.selectedToolWindow.CanDragResolved, this.selectedToolWindow.CanAttachResolved, this.selectedToolWindow.CanBecomeDocumentResolved, this.selectedToolWindow.CanDockHostLeftResolved, this.selectedToolWindow.CanDockHostTopResolved, this.selectedToolWindow.CanDockHostRightResolved, this.selectedToolWindow.CanDockHostBottomResolved, this.selectedToolWindow.CanFloatResolved, this.selectedToolWindow.DockedSize, this.selectedToolWindow.ClientRectangle.Size, this.DockContainer.RectangleToScreen(this.Bounds), this.selectedToolWindow.RectangleToScreen(this.selectedToolWindow.ClientRectangle), DpiHelper.GetDeviceDpi(this.selectedToolWindow));
					this.DockContainer.UpdateDragInfo(dragInfo);

					// Capture goes to the container, not this element, so later moves reach the
					// container; OnMouseMove skips the base handler while it is captured.
					if (this.DockContainer.DockManager.ToolWindowDragInitialize(this.DockContainer, dragInfo))
						this.DockContainer.Capture = true;
				}
			}
		}

		/// <summary>
		/// Raises the MouseLeave event with the specified event data.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> object that contains the event data.</param>
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			if (toolTip != null)
			{
				if (toolTip.Active)
				{
					toolTip.Active = false;
					this.toolTipElement = null;
				}
			}

			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Raises the MouseMove event with the specified event data.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> object that contains the event data.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.None)
			{
				if ((toolTip != null) && (toolTip.Active))
				{
					// Check for a command link
					HitTestResult hitTest = this.HitTest(new PointHitTestParameters(new Point(e.X, e.Y)));
					DockContainerTitleBarButton button = hitTest.Element as DockContainerTitleBarButton;

					if (button == null)
					{
						// Hide any existing tooltip
						this.toolTipElement = null;
						toolTip.Active = false;
					}
					else if (button != toolTipElement)
					{
						// Update tooltip
						this.toolTipElement = button;
						// The tooltip is attached to the host control, since elements are not
						// controls, and shows the command name.
						toolTip.SetToolTip(this.DockContainer, button.CommandLink.Command.Name);
					}
				}
				else if (!this.DockContainer.DockManager.DesignModeInternal)
				{
					this.toolTipElement = null;

					if (toolTip != null)
					{
						// Check for a command link
						HitTestResult hitTest = this.HitTest(new PointHitTestParameters(new Point(e.X, e.Y)));
						DockContainerTitleBarButton button = hitTest.Element as DockContainerTitleBarButton;

						if (button != null)
						{
							// Show tooltip
							toolTip.SetToolTip(this.DockContainer, button.CommandLink.Command.Name);
							this.toolTipElement = button;
							toolTip.Active = true;
						}
						else
						{
							this.toolTipElement = null;
							toolTip.Active = false;
						}
					}
				}
			}
			else
			{
				if (toolTip != null)
				{
					// Hide any existing tooltip
					toolTip.Active = false;
					this.toolTipElement = null;
				}
			}

			if (!this.DockContainer.Capture)
				base.OnMouseMove(e);
		}

		/// <summary>
		/// Raises the MouseUp event with the specified event data.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> object that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button == MouseButtons.Right)
			{
				// The menu source is the tool window container's title bar for tool window containers
				// and the auto-hide container's title bar otherwise.
				this.DockContainer.DockManager.ShowTabbedMdiWindowContextMenu(this.selectedToolWindow, this.DockContainer.RectangleToScreen(new Rectangle(e.X, e.Y, 0, 0)), (this.DockContainer.DockObjectType == DockObjectType.ToolWindowContainer) ? TabbedMdiWindowContextMenuSource.ToolWindowContainerTitleBar : TabbedMdiWindowContextMenuSource.AutoHideContainerTitleBar);
			}
		}

		/// <summary>
		/// Raises the <see cref="UIElement.Render"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> object that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			RectangleF clipBounds = e.Graphics.ClipBounds;

			// Check for focus changes
			if (this.hasFocus != this.DockContainer.ContainsFocus)
			{
				this.hasFocus = this.DockContainer.ContainsFocus;
				this.Invalidate();
			}

			// Draw background
			this.DockContainer.DockManager.DockRendererResolved.DrawDockContainerTitleBarBackground(e, this.Bounds, this.DockContainer);

			bool isRTL = this.IsRightToLeft;

			// Draw foreground
			Rectangle bounds = this.Bounds;

			// Buttons sit on the left in right-to-left layout, so the text area moves right past
			// them.
			if (isRTL)
				bounds.X += totalOtherButtonsWidth;

			bounds.Width -= totalOtherButtonsWidth;

			this.DockContainer.DockManager.DockRendererResolved.DrawDockContainerTitleBarForeground(e, bounds, this.DockContainer);

			// The clip saved on entry is put back, since the renderers may change it.
			e.Graphics.SetClip(clipBounds);
		}
	}
}
