namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System.Diagnostics;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents the fill rule of a segment when filled in.
/// </summary>
[DebuggerDisplay("Fill Rule; {FillRule}")]
internal class XamlFillRule : XamlGeometryCommandBase
{
    private readonly FillMode fillRule;

    /// <summary>
    /// Initializes a new instance of the <see cref="XamlFillRule"/> class.
    /// </summary>
    /// <param name="argumentText">The command argument text.</param>
    public XamlFillRule(string argumentText)
    {
        // No argument text gives an empty array, and indexing it throws, so the fill command needs
        // a value.
        var arguments = ParsePathArguments(argumentText);
        // Only the exact text "1" selects the nonzero winding rule, and any other value, such as
        // "0" or "2", selects even-odd (Alternate).
        this.fillRule = arguments[0] == "1" ? FillMode.Winding : FillMode.Alternate;
    }

    /// <summary>
    /// Adds itself to the path.
    /// </summary>
    /// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to which to add.</param>
    public override void AddToPath(XamlGraphicsPathBuilder builder) => builder.Path.FillMode = this.FillRule;

    /// <summary>
    /// Gets the fill rule.
    /// </summary>
    /// <value>The fill rule.</value>
    public FillMode FillRule => this.fillRule;
}
