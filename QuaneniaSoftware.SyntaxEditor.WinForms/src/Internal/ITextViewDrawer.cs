/*
 * Declares two keyed contracts: an orderable drawer that exposes its visual element and paints
 * into a TextViewDrawContext, and a service that reports IsEnabled and is started with an integer,
 * stopped and destroyed.
 */
using System.Resources;
using System.Security.Policy;
using System.Security.Cryptography;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
namespace QuaneniaSoftware.Internal
{
    internal interface ITextViewDrawer : IOrderable, IKeyedObject
    {
        IUIElement VisualElement { get; }

        void Draw(TextViewDrawContext context);
    }

    internal interface IStartableService : IKeyedObject
    {
        bool IsEnabled { get; }

        void Destroy();

        void Start(int value);

        void Stop();
    }
}
