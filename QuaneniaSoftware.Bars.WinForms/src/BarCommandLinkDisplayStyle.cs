/*
 * Ways a command link can show itself; DefaultForCommand is value 0 and so the default.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum BarCommandLinkDisplayStyle {
DefaultForCommand,
TextOnly,
TextOnlyInMenus,
ImageAndText,
}
}
