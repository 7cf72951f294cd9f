using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents a <see cref="DockContainerTitleBar"/> button.
	/// </summary>
	public class DockContainerTitleBarButton : UIElement
	{
		private readonly CommandLink commandLink;
		private bool pressed;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockContainerTitleBarButton"/> class.
		/// </summary>
		public DockContainerTitleBarButton(CommandLink commandLink) : base()
		{
			this.commandLink = commandLink;
		}

		/// <summary>
		/// Gets a <see cref="IDockRenderer"/> reference for the element.
		/// </summary>
		/// <returns>
		/// A <see cref="IDockRenderer"/> reference for the element.
		/// </returns>
		private IDockRenderer GetDockRenderer()
		{
			// Null whenever the button has no parent bar, the bar no container, or the container
			// no DockManager.
			return this.DockContainer?.DockManager?.DockRendererResolved;
		}

		/// <summary>
		/// Gets a value indicating whether the element should capture the mouse when it's pressed.
		/// </summary>
		/// <value><see langword="true"/> if the element should capture the mouse when it's pressed; otherwise, <see langword="false"/>.</value>
		protected override bool CaptureMouseWhenPressed => true;

		/// <summary>
		/// Gets the <see cref="CommandLink"/>.
		/// </summary>
		/// <value>The <see cref="CommandLink"/>.</value>
		public CommandLink CommandLink => commandLink;

		/// <summary>
		/// Gets the <see cref="DockContainer"/> that owns this button.
		/// </summary>
		/// <value>The <see cref="DockContainer"/> that owns this button.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DockContainer DockContainer => (this.Parent as DockContainerTitleBar)?.DockContainer;

		/// <summary>
		/// Gets the current state of the element for drawing.
		/// </summary>
		/// <returns>
		/// A <see cref="UIElementDrawState"/> value indicating the current draw state.
		/// </returns>
		public UIElementDrawState GetDrawState()
		{
			UIElementDrawState result = UIElementDrawState.Normal;

			// Disabled buttons never show Hot, and Pressed follows mouse capture, so it clears as
			// soon as capture is released.
			if (this.commandLink.Enabled && this.IsMouseDirectlyOver)
				result |= UIElementDrawState.Hot;

			if (this.IsMouseCaptured)
				result |= UIElementDrawState.Pressed;

			if (!this.commandLink.Enabled)
				result |= UIElementDrawState.Disabled;

			return result;
		}

		/// <summary>
		/// Gets a value indicating whether the element should be invalidated when mouse events occur.
		/// </summary>
		/// <value><see langword="true"/> if the element should be invalidated when mouse events occur; otherwise, <see langword="false"/>.</value>
		protected override bool InvalidateOnMouseEvents => true;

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
			// Get the renderer
			IDockRenderer renderer = this.GetDockRenderer();

			// If there is one, measure
			if (renderer != null)
			{
				// The renderer size is in logical units and is scaled to the container's DPI once
				// the button is parented.
				Size size = renderer.DockContainerTitleBarButtonSize;

				DockContainer container = this.DockContainer;
				if (container == null)
					return size;

				return container.ScaleLogicalValue(size);
			}

			// With no renderer the button takes all available space.
			return availableSize;
		}

		/// <summary>
		/// Raises the MouseDown event when a mouse button is pressed with the specified event data.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> object that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// The flag marks that this element saw the press, so a release that follows a press
			// elsewhere never runs a command.
			this.pressed = true;
		}

		/// <summary>
		/// Raises the MouseUp event with the specified event data.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> object that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (this.pressed)
			{
				if (e.Button == MouseButtons.Left)
				{
					// A click fires only when the left button is released over the button and the
					// command is enabled, so dragging off cancels it.
					if (this.Bounds.Contains(e.X, e.Y))
					{
						if (this.commandLink?.Enabled ?? false)
							this.DockContainer?.DockManager?.NotifyDockContainerTitleBarButtonClick(this);
					}
				}
			}

			// Cleared for every button and outcome so each click needs a fresh press.
			this.pressed = false;
		}

		/// <summary>
		/// Raises the <see cref="UIElement.Render"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> object that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			// Get the renderer
			IDockRenderer renderer = this.GetDockRenderer();

			// If there is one, render
			if (renderer != null)
				renderer.DrawDockContainerTitleBarButton(e, this.Bounds, this);
		}
	}
}
