using System;
using System.Xml;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	/// <summary>
	/// Provides event data for a event that is raised when the dock system serializes layout data.
	/// </summary>
	public class DockSaveCustomToolWindowLayoutDataEventArgs : EventArgs {
		/// <summary>
		/// The writer is stored as given and may be null. Handlers write into the caller's stream
		/// while it is open and must not close or dispose it.
		/// </summary>
		private readonly XmlWriter writer;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockSaveCustomToolWindowLayoutDataEventArgs"/> class.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> that is being used to write layout data.</param>
		public DockSaveCustomToolWindowLayoutDataEventArgs(XmlWriter writer) {
			this.writer = writer;
		}

		/// <summary>
		/// Gets the XmlWriter that generates the XML data.
		/// </summary>
		/// <value>An <see cref="XmlWriter"/> instance.</value>
		public XmlWriter Writer {
			get {
				return this.writer;
			}
		}
	}
}
