using System;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents a scroll button of a <see cref="TabStrip"/>: it scrolls the tabs, and keeps scrolling while it is held down.
	/// </summary>
	public class TabStripScrollButton : TabStripButton
	{
		private Timer repeatTimer;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabStripScrollButton"/> class.
		/// </summary>
		/// <param name="commandLink">The <see cref="CommandLink"/> of the scroll backward or scroll forward command.</param>
		public TabStripScrollButton(CommandLink commandLink) : base(commandLink)
		{
		}

		/// <summary>
		/// Releases the repeat timer.
		/// </summary>
		/// <param name="disposing">Whether managed resources are released.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.StopRepeat();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Scrolls the tabs one step in the button's direction.
		/// </summary>
		protected override void OnClick()
		{
			TabStrip tabStrip = this.TabStrip;
			if (tabStrip == null)
				return;

			if (this.CommandLink.Command == TabStrip.ScrollBackwardCommand)
				tabStrip.ScrollTabsBackward();
			else if (this.CommandLink.Command == TabStrip.ScrollForwardCommand)
				tabStrip.ScrollTabsForward();
		}

		/// <summary>
		/// Raises the MouseDown event: a left press scrolls at once and then repeatedly until the button is released.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if ((e.Button != MouseButtons.Left) || !this.CommandLink.Enabled)
				return;

			this.OnClick();
			this.StopRepeat();
			this.repeatTimer = new Timer { Interval = SystemInformation.DoubleClickTime / 2 };
			this.repeatTimer.Tick += this.OnRepeatTimerTick;
			this.repeatTimer.Start();
		}

		/// <summary>
		/// Raises the MouseUp event: the repeat stops; the release does not scroll again.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.StopRepeat();
			base.OnMouseUp(new MouseEventArgs(MouseButtons.None, e.Clicks, e.X, e.Y, e.Delta));
		}

		private void OnRepeatTimerTick(object sender, EventArgs e)
		{
			// The repeat runs faster after the first delay and pauses while the mouse is off the button.
			this.repeatTimer.Interval = 50;
			if (this.IsMouseDirectlyOver && this.CommandLink.Enabled)
				this.OnClick();
			else if (!this.IsMouseCaptured)
				this.StopRepeat();
		}

		private void StopRepeat()
		{
			if (this.repeatTimer == null)
				return;

			this.repeatTimer.Stop();
			this.repeatTimer.Dispose();
			this.repeatTimer = null;
		}
	}
}
