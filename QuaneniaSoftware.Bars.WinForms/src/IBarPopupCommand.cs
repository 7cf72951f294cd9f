/*
 * Settable popup command options for tear-off, the tear-off toolbar key and toolbar-style menus,
 * plus inherited default command links.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public interface IBarPopupCommand : IHasDefaultCommandLinks {
#region Properties
bool CanTearOff { get; set; }
string TearOffDockableToolBarKey { get; set; }
bool UseToolBarStyleForPopupMenu { get; set; }
#endregion 
}
}
