namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System;
using System.Drawing;
using System.Globalization;

/// <summary>
/// Represents the base class for a graphics geometry command.
/// </summary>
internal abstract class XamlGeometryCommandBase : IXamlGeometryCommand
{
    /// <summary>
    /// Adds itself to the path.
    /// </summary>
    /// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to which to add.</param>
    public abstract void AddToPath(XamlGraphicsPathBuilder builder);

    /// <summary>
    /// Parses a flag from command arguments.
    /// </summary>
    /// <param name="text">The source text.</param>
    /// <returns>The flag.</returns>
    protected static bool ParseFlag(string text) => text == "1";

    /// <summary>
    /// Parses command arguments.
    /// </summary>
    /// <param name="text">The source text.</param>
    /// <returns>The arguments.</returns>
    protected static string[] ParsePathArguments(string text)
    {
        // Null, empty or whitespace-only text gives an empty array rather than throwing.
        if (string.IsNullOrWhiteSpace(text))
        {
            return Array.Empty<string>();
        }

        // Commas and spaces both act as separators, and runs of them collapse, so "1,,2" gives two
        // arguments. Tabs and newlines are not separators.
        return text.Replace(',', ' ').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Parses a point from command arguments.
    /// </summary>
    /// <param name="x">The X value.</param>
    /// <param name="y">The Y value.</param>
    /// <returns>The point.</returns>
    protected static PointF ParsePoint(string x, string y) => new(ParseSingle(x), ParseSingle(y));

    /// <summary>
    /// Parses a single from command arguments.
    /// </summary>
    /// <param name="text">The source text.</param>
    /// <returns>The value.</returns>
    protected static float ParseSingle(string text) => float.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture);
}
