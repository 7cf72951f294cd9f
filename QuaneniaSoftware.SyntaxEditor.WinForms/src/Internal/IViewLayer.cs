using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a layer of a text view: text, selection, highlights or adornments, drawn in the order of its orderings.
	/// </summary>
	internal interface IViewLayer : IOrderable, IKeyedObject
	{
		/// <summary>
		/// Gets the element that holds the layer's visual elements, or <c>null</c> if the layer only draws.
		/// </summary>
		IUIElement VisualElement { get; }

		/// <summary>
		/// Draws the layer in the text area of a draw context.
		/// </summary>
		/// <param name="context">The <see cref="TextViewDrawContext"/>.</param>
		void Draw(TextViewDrawContext context);
	}
}
