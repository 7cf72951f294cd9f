using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a visual text layer renderer.
	/// </summary>
	internal interface ITextViewLayerRenderer: IOrderable, IKeyedObject {
		/// <summary>
		/// Draws the layer.
		/// </summary>
		/// <param name="drawContext">An <see cref="TextViewDrawContext"/> generated for the rendering.</param>
		void Draw(TextViewDrawContext drawContext);

		/// <summary>
		/// Gets the <see cref="IUIElement"/> used for the visual.
		/// </summary>
		IUIElement VisualElement { get; }
	}
}
