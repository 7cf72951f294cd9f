namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System.Diagnostics;
using System.Drawing;

/// <summary>
/// Represents a bezier curve segment xaml.
/// </summary>
[DebuggerDisplay("Bezier Segment; ControlPoint1={ControlPoint1}, ControlPoint2={ControlPoint2}, EndPoint={EndPoint}, IsRelative={IsRelative}")]
internal class XamlBezierSegment : XamlPathSegment
{
    private readonly PointF controlPoint1;
    private readonly PointF controlPoint2;
    private readonly PointF endPoint;

    /// <summary>
    /// Initializes a new instance of the <see cref="XamlBezierSegment"/> class.
    /// </summary>
    /// <param name="argumentText">The command argument text.</param>
    /// <param name="isRelative">Whether the command is relative (lower case) or absolute.</param>
    public XamlBezierSegment(string argumentText, bool isRelative) : base(isRelative)
    {
        // Six arguments are read by index, so shorter argument text throws
        // IndexOutOfRangeException.
        var arguments = ParsePathArguments(argumentText);

        this.controlPoint1 = ParsePoint(arguments[0], arguments[1]);
        this.controlPoint2 = ParsePoint(arguments[2], arguments[3]);
        this.endPoint = ParsePoint(arguments[4], arguments[5]);
    }

    /// <summary>
    /// Adds a bezier curve path segment.
    /// </summary>
    /// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to which to add.</param>
    /// <param name="controlPoint1">The first control point.</param>
    /// <param name="controlPoint2">The second control point.</param>
    /// <param name="endPoint">The end point.</param>
    /// <param name="isRelative">if set to <c><b>true</b></c> the coordinates are relative.</param>
    internal static void AddBezierSegment(XamlGraphicsPathBuilder builder, PointF controlPoint1, PointF controlPoint2, PointF endPoint, bool isRelative)
    {
        // All three points are offsets from the same start point, not each from the point before.
        // For example, start (5,5) with c 1,0 2,0 3,0 gives (6,5), (7,5) and (8,5).
        if (isRelative)
        {
            // The parameters are value-type copies, so these additions do not change the caller's
            // points.
            controlPoint1.X += builder.CurrentPoint.X;
            controlPoint1.Y += builder.CurrentPoint.Y;
            controlPoint2.X += builder.CurrentPoint.X;
            controlPoint2.Y += builder.CurrentPoint.Y;
            endPoint.X += builder.CurrentPoint.X;
            endPoint.Y += builder.CurrentPoint.Y;
        }

        // The start of the curve is the current point, so a move command must come first for the
        // curve to begin in the right place.
        builder.Path.AddBezier(builder.CurrentPoint, controlPoint1, controlPoint2, endPoint);
        // Updated last, because the additions above read the old current point.
        builder.CurrentPoint = endPoint;
    }

    /// <summary>
    /// Adds itself to the path.
    /// </summary>
    /// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to which to add.</param>
    public override void AddToPath(XamlGraphicsPathBuilder builder) => XamlBezierSegment.AddBezierSegment(builder, this.ControlPoint1, this.ControlPoint2, this.EndPoint, this.IsRelative);

    /// <summary>
    /// Gets the first control point.
    /// </summary>
    /// <value>The first control point.</value>
    public PointF ControlPoint1 => this.controlPoint1;

    /// <summary>
    /// Gets the second control point.
    /// </summary>
    /// <value>The second control point.</value>
    public PointF ControlPoint2 => this.controlPoint2;

    /// <summary>
    /// Gets the end point.
    /// </summary>
    /// <value>The end point.</value>
    public PointF EndPoint => this.endPoint;
}
