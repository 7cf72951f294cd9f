/*
 * Handler signature for typed-key events: the sender plus a BarKeyTypedEventArgs.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public delegate void BarKeyTypedEventHandler(object sender, BarKeyTypedEventArgs e);
}
