/*
 * Link-side popup contract: ShowPopup returns a bool, and get-only properties expose child links
 * and the tear-off and toolbar-style settings.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public interface IBarPopupCommandLink {
#region Methods
bool ShowPopup();
#endregion 

#region Properties
bool CanPopupInCustomizeMode { get; }
bool CanTearOff { get; }
BarCommandLinkCollection CommandLinks { get; }
string TearOffDockableToolBarKey { get; }
bool UseToolBarStyleForPopupMenu { get; }
#endregion 
}
}
