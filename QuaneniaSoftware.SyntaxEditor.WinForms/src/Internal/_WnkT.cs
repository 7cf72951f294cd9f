namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Hook that other code calls to run one-time static setup; Initialize currently does no work.
    /// </summary>
    internal class StaticInitializer
    {
        /// <summary>
        /// Never set or read by the shown code, so repeated Initialize calls are not guarded
        /// against.
        /// </summary>
        private static bool initialized;
        internal static void Initialize()
        {
        }
    }
}
namespace QuaneniaSoftware.Internal
{
    internal interface IAutoStartObject : QuaneniaSoftware.Text.Utility.IKeyedObject
    {
        /// Destroys the object.
        void Destroy();
        /// Gets whether the autostart object is enabled.
        bool IsEnabled { get; }
        /// <summary>Starts the object.</summary>
        /// <param name="delay">The start delay.</param>
        void Start(int delay);
        /// Stops the object.
        void Stop();
    }
}
namespace QuaneniaSoftware.Internal
{
    internal interface IDrawableAdornment : QuaneniaSoftware.Text.Utility.IOrderable, QuaneniaSoftware.Text.Utility.IKeyedObject
    {
        /// <summary>
        /// Called with the text view's draw context to paint this adornment; ordering comes from
        /// IOrderable.
        /// </summary>
        void Draw(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext drawContext);
        /// <summary>Gets the visual element for the adornment.</summary>
        QuaneniaSoftware.UI.WinForms.Controls.IUIElement VisualElement { get; }
    }
}
