using System;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
  /// <summary>
  /// Provides information for the <see cref="DockingManager.LoadCustomToolWindowLayoutData"/> event.
  /// </summary>
  public class DockLoadCustomToolWindowLayoutDataEventArgs : System.EventArgs {
    /// <summary>
    /// The reader is stored as passed, with no null check, so Reader returns null if null was
    /// given.
    /// </summary>
    private System.Xml.XmlReader reader;

    /// <summary>
    /// Initializes a new instance of the <see cref="DockLoadCustomToolWindowLayoutDataEventArgs"/> class.
    /// </summary>
    /// <param name="reader">The XmlReader to use to load custom layout properties.</param>
    public DockLoadCustomToolWindowLayoutDataEventArgs(System.Xml.XmlReader reader) {
      this.reader = reader;
    }

    /// <summary>
    /// Gets the XmlReader whose position is at the start of the custom layout properties.
    /// </summary>
    public System.Xml.XmlReader Reader {
      // Returns the same reader instance the caller supplied, without copying or repositioning it.
      get { return this.reader; }
 }
  }
}
