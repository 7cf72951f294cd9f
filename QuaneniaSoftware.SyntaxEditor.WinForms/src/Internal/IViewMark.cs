using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a mark that is drawn in a view.
	/// </summary>
	internal interface IViewMark : IOrderable, IKeyedObject
	{
		/// <summary>
		/// Marks are ordered and keyed through IOrderable and IKeyedObject, and paint through this
		/// call.
		/// </summary>
		void Draw(TextViewDrawContext context);

		IUIElement VisualElement { get; }
	}
}
