namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Represents a <see cref="TabStrip"/> control used by the dock system.
	/// </summary>
	internal class DockTabStrip : TabStrip {

		/// <summary>
		/// Initializes a new instance of the <see cref="DockTabStrip"/> class.
		/// </summary>
		public DockTabStrip() {
		}
	}
}
