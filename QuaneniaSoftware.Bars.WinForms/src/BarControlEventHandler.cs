/*
 * Handler signature for bar control events: the sender plus a BarControlEventArgs.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public delegate void BarControlEventHandler(object sender, BarControlEventArgs e);
}
