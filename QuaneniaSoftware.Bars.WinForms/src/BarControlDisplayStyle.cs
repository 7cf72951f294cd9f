/*
 * Display kinds that IBarControl.DisplayStyle reports: menu bar, toolbar, popup menu and
 * add/remove buttons popup menu.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum BarControlDisplayStyle {
MenuBar,
ToolBar,
PopupMenu,
AddRemoveButtonsPopupMenu,
}
}
