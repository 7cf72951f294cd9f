/*
 * Handler signature for status bar panel mouse events: the sender plus a
 * StatusBarPanelMouseEventArgs.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public delegate void StatusBarPanelMouseEventHandler(object sender, StatusBarPanelMouseEventArgs e);
}
