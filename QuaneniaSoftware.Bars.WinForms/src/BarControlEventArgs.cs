using System;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Event data naming the bar control an event concerns; the control is stored as passed, null
	/// included.
	/// </summary>
	public class BarControlEventArgs : EventArgs {
		private						IBarControl						barControl;

		/// <summary>
		/// Initializes a new instance of the <see cref="BarControlEventArgs"/> class.
		/// </summary>
		/// <param name="barControl">The control.</param>
		public BarControlEventArgs(IBarControl barControl) {
			this.barControl								=				barControl;
		}

		/// <summary>
		/// Gets the control.
		/// </summary>
		/// <value>The control.</value>
		public IBarControl BarControl {
			get{ return this.barControl; }
		}
	}
}
