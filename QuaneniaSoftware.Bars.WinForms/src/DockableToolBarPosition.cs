/*
 * Four docked sides plus Floating; Left is value 0 and so the default.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum DockableToolBarPosition {
Left,
Top,
Right,
Bottom,
Floating,
}
}
