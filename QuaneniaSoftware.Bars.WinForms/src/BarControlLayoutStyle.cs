/*
 * Layout kinds returned by IBarControl.LayoutStyle; StackWithOverflow is value 0 and so the
 * default.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum BarControlLayoutStyle {
StackWithOverflow,
Flow,
}
}
