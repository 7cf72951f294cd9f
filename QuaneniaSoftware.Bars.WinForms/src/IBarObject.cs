/*
 * Base contract that gives a bar object access to its BarManager.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public interface IBarObject {
#region Properties
BarManager BarManager { get; }
#endregion 
}
}
