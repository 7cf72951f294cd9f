/*
 * Handler signature for command link events: the sender plus a BarCommandLinkEventArgs.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public delegate void BarCommandLinkEventHandler(object sender, BarCommandLinkEventArgs e);
}
