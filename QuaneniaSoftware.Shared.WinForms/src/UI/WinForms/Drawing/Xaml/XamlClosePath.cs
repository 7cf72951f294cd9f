namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System.Diagnostics;

/// <summary>
/// Represents a close path command.
/// </summary>
[DebuggerDisplay("ClosePath")]
internal class XamlClosePath : XamlGeometryCommandBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="XamlClosePath"/> class.
    /// </summary>
    public XamlClosePath()
    {
    }

    /// <summary>
    /// Adds itself to the path.
    /// </summary>
    /// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to which to add.</param>
    public override void AddToPath(XamlGraphicsPathBuilder builder) => builder.Path.CloseFigure();
}
