/*
 * Designer form contract: it takes process requests, as IBarControl does, and can be told to
 * resize its popup.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public interface IBarCustomizePopupMenuDesignerForm {
#region Methods
void Process(BarProcessEventArgs e);
void ResizePopup();
#endregion 
}
}
