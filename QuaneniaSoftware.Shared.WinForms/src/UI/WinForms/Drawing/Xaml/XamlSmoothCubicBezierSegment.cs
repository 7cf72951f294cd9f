namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System.Diagnostics;
using System.Drawing;

/// <summary>Represents a smooth cubic bezier segment command.</summary>
[DebuggerDisplay(@"Smooth Cubic Bezier Segment; ControlPoint2={ControlPoint2}, EndPoint={EndPoint}, IsRelative={IsRelative}")]
internal class XamlSmoothCubicBezierSegment : XamlPathSegment
{
	private readonly PointF controlPoint2;
	private readonly PointF endPoint;

	/// <summary>
	/// Initializes a new instance of the <see cref="XamlSmoothCubicBezierSegment"/> class.
	/// </summary>
	/// <param name="argumentText">The arguments.</param>
	/// <param name="isRelative">Whether the segment is relative.</param>
	public XamlSmoothCubicBezierSegment(string argumentText, bool isRelative)
		: base(isRelative)
	{
		var arguments = XamlGeometryCommandBase.ParsePathArguments(argumentText);

		this.controlPoint2 = XamlGeometryCommandBase.ParsePoint(arguments[0], arguments[1]);
		this.endPoint = XamlGeometryCommandBase.ParsePoint(arguments[2], arguments[3]);
	}

	/// <summary>
	/// Chooses the first control point of this smooth curve from the previous command's second
	/// control point, made absolute; after any other command, or none, the current point is used.
	/// </summary>
	private PointF GetLastCommandControlPoint2(XamlGraphicsPathBuilder builder)
	{
		// Only cubic and smooth cubic predecessors contribute; lines and moves fall through to the
		// current point. A relative predecessor's point is an offset from its start, which lies its
		// end point's offset before the current point.
		PointF ToAbsolute(XamlPathSegment command, PointF controlPoint2, PointF endPoint) => command.IsRelative
			? new PointF(builder.CurrentPoint.X - endPoint.X + controlPoint2.X, builder.CurrentPoint.Y - endPoint.Y + controlPoint2.Y)
			: controlPoint2;
		if (builder.LastCommand is XamlBezierSegment xamlBezierSegmentCommand)
			return ToAbsolute(xamlBezierSegmentCommand, xamlBezierSegmentCommand.ControlPoint2, xamlBezierSegmentCommand.EndPoint);
		if (builder.LastCommand is XamlSmoothCubicBezierSegment xamlSmoothCubicBezierSegmentCommand)
			return ToAbsolute(xamlSmoothCubicBezierSegmentCommand, xamlSmoothCubicBezierSegmentCommand.ControlPoint2, xamlSmoothCubicBezierSegmentCommand.EndPoint);
		return builder.CurrentPoint;
	}

	/// <summary>
	/// Adds the command to the specified graphics path.
	/// </summary>
	/// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to use.</param>
	public override void AddToPath(XamlGraphicsPathBuilder builder)
	{
		// The point is mirrored about the current point, and AddBezierSegment receives
		// IsRelative along with it, so a relative segment gets the offset from the current point.
		var currentPoint = builder.CurrentPoint;
		var previousControlPoint = this.GetLastCommandControlPoint2(builder);
		var controlPoint1 = this.IsRelative
			? new PointF(currentPoint.X - previousControlPoint.X, currentPoint.Y - previousControlPoint.Y)
			: new PointF((2 * currentPoint.X) - previousControlPoint.X, (2 * currentPoint.Y) - previousControlPoint.Y);
		XamlBezierSegment.AddBezierSegment(builder, controlPoint1, this.ControlPoint2, this.EndPoint, this.IsRelative);
	}

	/// <summary>
	/// Gets the controlPoint2.
	/// </summary>
	/// <value>The controlPoint2. The default is <see cref="PointF.Empty"/>.</value>
	public PointF ControlPoint2 => this.controlPoint2;

	/// <summary>
	/// Gets the endPoint.
	/// </summary>
	/// <value>The endPoint. The default is <see cref="PointF.Empty"/>.</value>
	public PointF EndPoint => this.endPoint;
}
