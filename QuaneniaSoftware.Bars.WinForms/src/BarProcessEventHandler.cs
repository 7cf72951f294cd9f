/*
 * Handler signature for process events, carrying the same BarProcessEventArgs type that
 * IBarControl.Process takes.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public delegate void BarProcessEventHandler(object sender, BarProcessEventArgs e);
}
