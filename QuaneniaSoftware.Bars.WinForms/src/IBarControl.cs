/*
 * Contract for a menu bar, toolbar or popup menu control. It holds a collection of command links
 * and tracks which one is selected. It hit-tests screen points and closes itself or its popups for
 * a given reason. It also takes process requests, and through IBarObject it exposes its
 * BarManager.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
/// <summary>
/// Joins IBarObject with the DPI-aware and oriented element contracts, so one reference gives the
/// manager, scaling and orientation.
/// </summary>
public interface IBarControl : IBarObject, IDpiAwareElement, IOrientedElement {
#region Methods
/// <summary>
/// All three close methods take a BarPopupCloseReason that records what set off the close.
/// </summary>
void Close(BarPopupCloseReason closeReason);
void CloseAllPopups(BarPopupCloseReason closeReason);
void CloseChildPopup(BarPopupCloseReason closeReason);
/// <summary>
/// Returns the link found at the point; this contract does not state which coordinate space the
/// point is in.
/// </summary>
BarCommandLink HitTest(System.Drawing.Point point);
BarCustomizeDropTarget HitTestForCustomizeDropTarget(BarCommandLink sourceCommandLink, System.Drawing.Point point);
void Invalidate(InvalidationLevels levels, InvalidationTypes types);
void Process(BarProcessEventArgs e);
/// <summary>
/// The two selection steps return the link they reach; the same link can also be read or set
/// through SelectedCommandLink.
/// </summary>
BarCommandLink SelectNextCommandLink();
BarCommandLink SelectPreviousCommandLink();
void Update();
#endregion 

#region Properties
BarCommandLinkCollection CommandLinks { get; }
System.Windows.Forms.Control Control { get; }
/// <summary>
/// Display and layout orientation are kept as two separate properties.
/// </summary>
System.Windows.Forms.Orientation DisplayOrientation { get; }
BarControlDisplayStyle DisplayStyle { get; }
string Guid { get; }
bool HasGripper { get; }
bool InCustomizeMode { get; }
bool InDesignMode { get; }
bool IsOnPopup { get; }
bool IsRightToLeft { get; }
System.Windows.Forms.Orientation LayoutOrientation { get; }
BarControlLayoutStyle LayoutStyle { get; }
BarCommandLink OwnerCommandLink { get; }
QuaneniaSoftware.UI.WinForms.Drawing.Sides OwnerCommandLinkDisplaySide { get; set; }
IBarRenderer RendererResolved { get; }
System.Drawing.Rectangle ScreenBounds { get; }
BarCommandLink SelectedCommandLink { get; set; }
#endregion 
}
}
