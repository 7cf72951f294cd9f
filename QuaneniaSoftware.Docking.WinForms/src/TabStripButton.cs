using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents a button of a <see cref="TabStrip"/>, such as its close or options button.
	/// </summary>
	public class TabStripButton : UIElement
	{
		private readonly CommandLink commandLink;
		private bool pressed;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabStripButton"/> class.
		/// </summary>
		/// <param name="commandLink">The <see cref="CommandLink"/> that the button executes.</param>
		public TabStripButton(CommandLink commandLink) : base()
		{
			this.commandLink = commandLink;
		}

		/// <summary>
		/// Gets a value indicating whether the element should capture the mouse when it's pressed.
		/// </summary>
		protected override bool CaptureMouseWhenPressed => true;

		/// <summary>
		/// Gets the <see cref="CommandLink"/>.
		/// </summary>
		public CommandLink CommandLink => this.commandLink;

		/// <summary>
		/// Gets the current state of the element for drawing.
		/// </summary>
		/// <returns>A <see cref="UIElementDrawState"/> value indicating the current draw state.</returns>
		public UIElementDrawState GetDrawState()
		{
			UIElementDrawState result = UIElementDrawState.Normal;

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
		protected override bool InvalidateOnMouseEvents => true;

		/// <summary>
		/// Measures the button: its size is the renderer's button size.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The available size.</param>
		/// <returns>The desired size.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			TabStrip tabStrip = this.TabStrip;
			if (tabStrip == null)
				return Size.Empty;

			return this.ScaleLogicalValue(tabStrip.RendererResolved.TabStripButtonSize);
		}

		/// <summary>
		/// Carries out the button's action: the <see cref="TabStrip"/> raises the button's command.
		/// </summary>
		protected virtual void OnClick()
		{
			this.TabStrip?.RaiseCommand(this.commandLink.Command);
		}

		/// <summary>
		/// Raises the MouseDown event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.pressed = (e.Button == MouseButtons.Left);
		}

		/// <summary>
		/// Raises the MouseUp event: a left release over the pressed, enabled button clicks it.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (this.pressed && (e.Button == MouseButtons.Left) && this.IsMouseDirectlyOver)
				this.PerformClick();

			this.pressed = false;
		}

		/// <summary>
		/// Draws the button through the renderer of its <see cref="TabStrip"/>.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			TabStrip tabStrip = this.TabStrip;
			if (tabStrip != null)
				tabStrip.RendererResolved.DrawTabStripButton(e, this.Bounds, this);
		}

		/// <summary>
		/// Clicks the button when its command is enabled.
		/// </summary>
		public void PerformClick()
		{
			if (this.commandLink.Enabled)
				this.OnClick();
		}

		/// <summary>
		/// Gets the <see cref="TabStrip"/> that contains the button.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TabStrip TabStrip => (((ILogicalTreeNode)this).Parent as ILogicalTreeNode)?.Parent as TabStrip;
	}
}
