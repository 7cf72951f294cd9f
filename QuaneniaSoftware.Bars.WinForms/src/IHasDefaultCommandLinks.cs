/*
 * Exposes a get-only collection of default command links; IBarPopupCommand inherits it.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public interface IHasDefaultCommandLinks {
#region Properties
BarCommandLinkCollection DefaultCommandLinks { get; }
#endregion 
}
}
