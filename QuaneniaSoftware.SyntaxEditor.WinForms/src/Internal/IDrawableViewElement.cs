using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Drawable elements inside a text view; ordering and key lookup come from IOrderable and
	/// IKeyedObject.
	/// </summary>
	internal interface IDrawableViewElement : IOrderable, IKeyedObject
	{
		/// <summary>
		/// Draws the element.
		/// </summary>
		/// <param name="context">The drawing context.</param>
		void Draw(TextViewDrawContext context);

		/// <summary>
		/// The visual element that represents this drawable element within the editor control.
		/// </summary>
		IUIElement VisualElement { get; }
	}
}
