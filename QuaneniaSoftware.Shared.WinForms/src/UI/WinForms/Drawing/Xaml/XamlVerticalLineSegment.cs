namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System.Diagnostics;
using System.Drawing;

/// <summary>Represents an vertical line segment command.</summary>
[DebuggerDisplay(@"Vert Line Segment; EndY={EndY}, IsRelative={IsRelative}")]
internal class XamlVerticalLineSegment : XamlPathSegment
{
	private readonly float endY;

	/// <summary>
	/// Initializes a new instance of the <see cref="XamlVerticalLineSegment"/> class.
	/// </summary>
	/// <param name="argumentText">The arguments.</param>
	/// <param name="isRelative">Whether the segment is relative.</param>
	public XamlVerticalLineSegment(string argumentText, bool isRelative)
		: base(isRelative)
	{
		// Requires at least one argument, otherwise the indexing throws.
		var arguments = XamlGeometryCommandBase.ParsePathArguments(argumentText);

		this.endY = XamlGeometryCommandBase.ParseSingle(arguments[0]);
	}

	/// <summary>
	/// Adds the command to the specified graphics path.
	/// </summary>
	/// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to use.</param>
	public override void AddToPath(XamlGraphicsPathBuilder builder)
	{
		// Keeps the current X so the line is strictly vertical; only Y comes from the command.
		var p = new PointF(builder.CurrentPoint.X, this.EndY);
		// Relative example: current (4,10) with EndY -3 ends at (4,7).
		if (this.IsRelative)
			p.Y += builder.CurrentPoint.Y;
		builder.Path.AddLine(builder.CurrentPoint, p);
		// Stored so following relative commands measure from the new end.
		builder.CurrentPoint = p;
	}

	/// <summary>
	/// Gets the endY.
	/// </summary>
	/// <value>The endY. The default is 0.</value>
	public float EndY => this.endY;
}
