using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Extensions;

internal static class UIElementExtensions
{
	#region General Extensions

	internal static void OnAfterDpiScaleFactorChanged(this IUIElement source)
	{
		// The measure for this element and its children is invalidated before the scale is pushed
		// down, so the children re-measure with the new factor.
		source.Invalidate(InvalidationLevels.ElementAndChildren, InvalidationTypes.Measure);

		// Synchronize child items when the DPI scale change to make sure child images get the new scale as the tree updates
		source.SynchronizeScaleFactorWithChildren();

		// A root element with no IUIElement parent invalidates everything, since no parent element
		// will invalidate it in turn.
		if (source.Parent is not IUIElement)
			source.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
	}

	#endregion
}
