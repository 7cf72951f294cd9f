using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
    /// <summary>Represents an adornment that does not scroll with the text.</summary>
    internal interface ITextViewOverlayAdornment : IOrderable, IKeyedObject
    {
        /// <summary>
        /// Draws the overlay adornment.
        /// </summary>
        /// <param name="context">A <see cref="TextViewDrawContext" /> containing draw context information.</param>
        void Draw(TextViewDrawContext context);

        /// <summary>Represents element that comprises the adornment.</summary>
        /// <value>An IUIElement instance.</value>
        IUIElement VisualElement { get; }
    }
}
