using System;

namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System.Diagnostics;
using System.Drawing;

/// <summary>Represents a quadratic bezier segment command.</summary>
[DebuggerDisplay(@"Quadratic Bezier Segment; ControlPoint={ControlPoint}, EndPoint={EndPoint}, IsRelative={IsRelative}")]
internal class XamlQuadraticBezierSegment : XamlPathSegment
{
	private readonly PointF controlPoint;
	private readonly PointF endPoint;

	/// <summary>
	/// Initializes a new instance of the <see cref="XamlQuadraticBezierSegment"/> class.
	/// </summary>
	/// <param name="argumentText">The arguments.</param>
	/// <param name="isRelative">Whether the segment is relative.</param>
	public XamlQuadraticBezierSegment(string argumentText, bool isRelative)
		: base(isRelative)
	{
		// Four arguments are required: control point, then end point.
		var arguments = XamlGeometryCommandBase.ParsePathArguments(argumentText);

		this.controlPoint = XamlGeometryCommandBase.ParsePoint(arguments[0], arguments[1]);
		this.endPoint = XamlGeometryCommandBase.ParsePoint(arguments[2], arguments[3]);
	}

	/// <summary>
	/// Adds the command to the specified graphics path.
	/// </summary>
	/// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to use.</param>
	public override void AddToPath(XamlGraphicsPathBuilder builder)
	{
		// Throws for every quadratic segment, so any geometry containing one fails the whole Build
		// call and no partial path is returned.
		throw new NotSupportedException("GraphicsPath does not support add quadratic bezier segments.");
	}

	/// <summary>
	/// Gets the controlPoint.
	/// </summary>
	/// <value>The controlPoint. The default is <see cref="PointF.Empty"/>.</value>
	public PointF ControlPoint => this.controlPoint;

	/// <summary>
	/// Gets the endPoint.
	/// </summary>
	/// <value>The endPoint. The default is <see cref="PointF.Empty"/>.</value>
	public PointF EndPoint => this.endPoint;
}
