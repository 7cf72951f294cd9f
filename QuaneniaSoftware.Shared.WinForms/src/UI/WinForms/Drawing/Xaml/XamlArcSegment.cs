namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System;
using System.Diagnostics;
using System.Drawing;

/// <summary>
/// Represents an arc segment xaml.
/// </summary>
[DebuggerDisplay("Arc Segment; RadiusX={RadiusX}, RadiusY={RadiusY}, Rotation={Rotation}, IsLarge={IsLargeArc}, IsClockwise={IsClockwise}, EndPoint={EndPoint}, IsRelative={IsRelative}")]
internal class XamlArcSegment : XamlPathSegment
{
    private readonly PointF endPoint;
    private readonly bool isClockwise;
    private readonly bool isLargeArc;
    private readonly float radiusX;
    private readonly float radiusY;
    private readonly float rotation;

    /// <summary>
    /// Initializes a new instance of the <see cref="XamlArcSegment"/> class.
    /// </summary>
    /// <param name="argumentText">The command argument text.</param>
    /// <param name="isRelative">Whether the command is relative (lower case) or absolute.</param>
    public XamlArcSegment(string argumentText, bool isRelative) : base(isRelative)
    {
        // Seven arguments are read by index, so fewer than seven entries throws
        // IndexOutOfRangeException before any segment is built.
        var arguments = XamlGeometryCommandBase.ParsePathArguments(argumentText);

        radiusX = XamlGeometryCommandBase.ParseSingle(arguments[0]);
        radiusY = XamlGeometryCommandBase.ParseSingle(arguments[1]);
        rotation = XamlGeometryCommandBase.ParseSingle(arguments[2]);
        // The large-arc flag and rotation are stored but never used when drawing, since only
        // quarter arcs are drawn.
        isLargeArc = XamlGeometryCommandBase.ParseFlag(arguments[3]);
        isClockwise = XamlGeometryCommandBase.ParseFlag(arguments[4]);
        endPoint = XamlGeometryCommandBase.ParsePoint(arguments[5], arguments[6]);
    }

    /// <summary>
    /// Adds itself to the path.
    /// </summary>
    /// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to which to add.</param>
    public override void AddToPath(XamlGraphicsPathBuilder builder)
    {
        // Works on a copy of the stored point, so a relative offset never changes the segment
        // itself.
        var endPoint = this.EndPoint;
        if (this.IsRelative)
        {
            endPoint.X += builder.CurrentPoint.X;
            endPoint.Y += builder.CurrentPoint.Y;
        }

        // An arc that ends where it starts adds nothing to the path, but the current point is
        // still updated below.
        if (builder.CurrentPoint != endPoint)
        {
            // Zero radii draw a straight line, while one zero radius and one nonzero radius fall
            // through to the unequal-radius check and throw.
            if ((this.RadiusX == 0) && (this.RadiusY == 0))
            {
                builder.Path.AddLine(builder.CurrentPoint, endPoint);
            }
            else if (this.RadiusX != this.RadiusY)
            {
                throw new NotSupportedException("Only circular arcs are supported.");
            }
            else
            {
                var offsetX = this.IsRelative ? this.EndPoint.X : endPoint.X - builder.CurrentPoint.X;
                var offsetY = this.IsRelative ? this.EndPoint.Y : endPoint.Y - builder.CurrentPoint.Y;

                // The offset must equal the radius on both axes, exactly as floats, so rounding in
                // the markup makes a valid quarter arc throw.
                if (Math.Abs(offsetX) != this.RadiusX || Math.Abs(offsetY) != this.RadiusY)
                {
                    throw new NotSupportedException("Only 1/4 circular arcs are supported.");
                }

                // Only the size matters here; the position is set from the start angle below,
                // because AddArc measures angles on the ellipse inside this box.
                var rectangle = new RectangleF(0, 0, 2 * this.RadiusX, 2 * this.RadiusY);
                // GDI+ sweeps clockwise for positive angles, with y pointing down.
                var sweepAngle = 90;
                if (!this.IsClockwise)
                {
                    sweepAngle *= -1;
                }

                float startAngle;
                // The quadrant of the offset and the direction pick where the start point lies on
                // the circle. For example, current (0,0), end (10,10), clockwise gives 270, the
                // top of the circle.
                if (offsetX >= 0)
                {
                    if (offsetY >= 0)
                    {
                        startAngle = this.IsClockwise ? 270 : 180;
                    }
                    else
                    {
                        startAngle = this.IsClockwise ? 180 : 90;
                    }
                }
                else if (offsetY >= 0)
                {
                    startAngle = this.IsClockwise ? 0 : 270;
                }
                else
                {
                    startAngle = this.IsClockwise ? 90 : 0;
                }

                // Moves the box so that the point at startAngle is the current point. For example,
                // at 270 with radius 10 and current (0,0), the box is at (-10,0) with size 20, and
                // its top point is (0,0).
                switch (startAngle)
                {
                    case 180:
                        rectangle.X = builder.CurrentPoint.X;
                        rectangle.Y = builder.CurrentPoint.Y - this.RadiusY;
                        break;

                    case 270:
                        rectangle.X = builder.CurrentPoint.X - this.RadiusX;
                        rectangle.Y = builder.CurrentPoint.Y;
                        break;

                    case 0:
                        rectangle.X = builder.CurrentPoint.X - (2 * this.RadiusX);
                        rectangle.Y = builder.CurrentPoint.Y - this.RadiusY;
                        break;

                    case 90:
                        rectangle.X = builder.CurrentPoint.X - this.RadiusX;
                        rectangle.Y = builder.CurrentPoint.Y - (2 * this.RadiusY);
                        break;
                }

                builder.Path.AddArc(rectangle, startAngle, sweepAngle);
            }
        }

        // Set even when nothing is drawn, so later relative commands start from the arc's end.
        builder.CurrentPoint = endPoint;
    }

    /// <summary>
    /// Gets the end point.
    /// </summary>
    /// <value>The end point.</value>
    public PointF EndPoint => endPoint;

    /// <summary>
    /// Gets whether it is clockwise.
    /// </summary>
    /// <value><c>true</c> if it is clockwise; otherwise, <c>false</c>.</value>
    public bool IsClockwise => isClockwise;

    /// <summary>
    /// Gets whether it is a large arc.
    /// </summary>
    /// <value><c>true</c> if it is a large arc; otherwise, <c>false</c>.</value>
    public bool IsLargeArc => isLargeArc;

    /// <summary>
    /// Gets the X radius.
    /// </summary>
    /// <value>The X radius.</value>
    public float RadiusX => radiusX;

    /// <summary>
    /// Gets the Y radius.
    /// </summary>
    /// <value>The Y radius.</value>
    public float RadiusY => radiusY;

    /// <summary>
    /// Gets the rotation.
    /// </summary>
    /// <value>The rotation.</value>
    public float Rotation => rotation;
}
