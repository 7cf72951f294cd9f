/*
 * Lets a hosted control report its BarCustomControlLink.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public interface IBarCustomControlControl {
#region Properties
BarCustomControlLink CommandLink { get; }
#endregion 
}
}
