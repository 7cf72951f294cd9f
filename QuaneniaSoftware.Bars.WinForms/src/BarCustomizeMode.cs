/*
 * Customization modes; None is value 0, so a field that was never set means no customizing.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum BarCustomizeMode {
None,
QuickCustomize,
DialogCustomize,
}
}
