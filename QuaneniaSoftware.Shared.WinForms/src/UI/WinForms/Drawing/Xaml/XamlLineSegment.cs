namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System.Diagnostics;
using System.Drawing;

/// <summary>Represents a line segment command.</summary>
[DebuggerDisplay(@"Line Segment; EndPoint={EndPoint}, IsRelative={IsRelative}")]
internal class XamlLineSegment : XamlPathSegment
{
	private readonly PointF endPoint;

	/// <summary>
	/// Initializes a new instance of the <see cref="XamlLineSegment"/> class.
	/// </summary>
	/// <param name="argumentText">The arguments.</param>
	/// <param name="isRelative">Whether the segment is relative.</param>
	public XamlLineSegment(string argumentText, bool isRelative)
		: base(isRelative)
	{
		var arguments = XamlGeometryCommandBase.ParsePathArguments(argumentText);

		// Needs at least two arguments; fewer makes the indexing throw while parsing.
		this.endPoint = XamlGeometryCommandBase.ParsePoint(arguments[0], arguments[1]);
	}

	/// <summary>
	/// Adds the command to the specified graphics path.
	/// </summary>
	/// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to use.</param>
	public override void AddToPath(XamlGraphicsPathBuilder builder)
	{
		var p = this.EndPoint;
		// Relative offsets add to both axes, e.g. (2,-1) from (10,5) ends at (12,4).
		if (this.IsRelative)
		{
			p.X += builder.CurrentPoint.X;
			p.Y += builder.CurrentPoint.Y;
		}
		// The line always starts at the current point, so a line before any move starts from
		// (0,0).
		builder.Path.AddLine(builder.CurrentPoint, p);
		// Advances the pen so the next segment continues from here.
		builder.CurrentPoint = p;
	}

	/// <summary>
	/// Gets the endPoint.
	/// </summary>
	/// <value>The endPoint. The default is <see cref="PointF.Empty"/>.</value>
	public PointF EndPoint => this.endPoint;
}
