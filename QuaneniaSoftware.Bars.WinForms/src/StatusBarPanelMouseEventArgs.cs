namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	using System.Windows.Forms;

	/// <summary>
	/// Provides data for mouse button events that occur within a <see cref="StatusBarPanel"/>.
	/// </summary>
	public class StatusBarPanelMouseEventArgs : MouseEventArgs {

		private StatusBarPanel panel;

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusBarPanelMouseEventArgs"/> class.
		/// </summary>
		public StatusBarPanelMouseEventArgs(StatusBarPanel panel, MouseButtons button, int clicks, int x, int y, int delta) : base(button, clicks, x, y, delta){
			// The panel is stored exactly as given, and null is not rejected.
			this.panel = panel;
		}
		
		/// <summary>
		/// Gets the <see cref="StatusBarPanel"/> where the event originated.
		/// </summary>
		public StatusBarPanel Panel {
			get { return this.panel; }
		}
		
	}
	
}
