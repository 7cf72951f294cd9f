namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System.Diagnostics;
using System.Drawing;

/// <summary>Represents an horizontal line segment command.</summary>
[DebuggerDisplay(@"Horz Line Segment; EndX={EndX}, IsRelative={IsRelative}")]
internal class XamlHorizontalLineSegment : XamlPathSegment
{
	private readonly float endX;

	/// <summary>
	/// Initializes a new instance of the <see cref="XamlHorizontalLineSegment"/> class.
	/// </summary>
	/// <param name="argumentText">The arguments.</param>
	/// <param name="isRelative">Whether the segment is relative.</param>
	public XamlHorizontalLineSegment(string argumentText, bool isRelative)
		: base(isRelative)
	{
		var arguments = XamlGeometryCommandBase.ParsePathArguments(argumentText);

		this.endX = XamlGeometryCommandBase.ParseSingle(arguments[0]);
	}

	/// <summary>
	/// Adds the command to the specified graphics path.
	/// </summary>
	/// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to use.</param>
	public override void AddToPath(XamlGraphicsPathBuilder builder)
	{
		// Only X comes from the command; Y is always kept from the current point, so the line is
		// strictly horizontal.
		var p = new PointF(this.EndX, builder.CurrentPoint.Y);
		// Relative example: current point (10,5) with EndX 3 gives an end of (13,5); absolute
		// gives (3,5).
		if (this.IsRelative)
			p.X += builder.CurrentPoint.X;
		builder.Path.AddLine(builder.CurrentPoint, p);
		// Later relative commands measure from this end point, so it must be stored after the line
		// is added.
		builder.CurrentPoint = p;
	}

	/// <summary>
	/// Gets the endX.
	/// </summary>
	/// <value>The endX. The default is 0.</value>
	public float EndX => this.endX;
}
