/*
 * Ways a dockable toolbar can be created: normal, custom or temporary. Normal is the default
 * value.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum DockableToolBarCreationStyle {
Normal,
Custom,
Temporary,
}
}
