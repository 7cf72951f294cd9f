using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.Internal
{
    internal class SeY : IUIRendererFactory
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="SeY" />.
        /// </summary>
        public SeY()
        {
        }

        #endregion

        #region IUIRendererFactory Members

        /// <summary>
        /// Returns a new instance of the renderer.
        /// </summary>
        /// <returns>A new instance of the renderer.</returns>
        IUIRenderer IUIRendererFactory.CreateRenderer()
        {
            // Metro light and dark schemes get the Metro renderer with the scheme; every other
            // scheme gets the default renderer.
            IWindowsColorScheme cs = UIRendererManager.ColorScheme;
            switch (cs.BaseColorSchemeType)
            {
                case WindowsColorSchemeType.MetroLight:
                case WindowsColorSchemeType.MetroDark:
                    return new MetroSyntaxEditorRenderer(cs);
            }

            return new SyntaxEditorRenderer();
        }

        #endregion
    }
}
