namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System.Diagnostics;
using System.Drawing;

/// <summary>Represents a start path command.</summary>
[DebuggerDisplay(@"StartPath; StartPoint={StartPoint}, IsRelative={IsRelative}")]
internal class XamlStartPath : XamlGeometryCommandBase
{
	/// <summary>
	/// Unlike the segment types this does not derive from XamlPathSegment, so it keeps its own
	/// relative flag.
	/// </summary>
	private readonly bool isRelative;
	private PointF startPoint;

	/// <summary>
	/// Initializes a new instance of the <see cref="XamlStartPath"/> class.
	/// </summary>
	/// <param name="argumentText">The arguments.</param>
	/// <param name="isRelative">Whether the path is relative.</param>
	public XamlStartPath(string argumentText, bool isRelative)
		: base()
	{
		var arguments = XamlGeometryCommandBase.ParsePathArguments(argumentText);

		this.isRelative = isRelative;
		// Requires at least two arguments, otherwise the indexing throws.
		this.StartPoint = XamlGeometryCommandBase.ParsePoint(arguments[0], arguments[1]);
	}

	/// <summary>
	/// Adds the command to the specified graphics path.
	/// </summary>
	/// <param name="builder">The <see cref="XamlGraphicsPathBuilder"/> to use.</param>
	public override void AddToPath(XamlGraphicsPathBuilder builder)
	{
		// Begins a new figure so the next segment is not joined to the previous figure; nothing is
		// drawn by this command alone.
		builder.Path.StartFigure();

		var p = this.StartPoint;
		// A relative start offsets from the previous figure's last point, e.g. current (10,5) with
		// start (2,2) gives (12,7); as the first command it offsets from (0,0).
		if (this.IsRelative)
		{
			p.X += builder.CurrentPoint.X;
			p.Y += builder.CurrentPoint.Y;
		}

		// Only the pen moves; the next segment draws from here.
		builder.CurrentPoint = p;
	}

	/// <summary>
	/// Gets whether the StartPath is relative.
	/// </summary>
	public bool IsRelative => this.isRelative;

	/// <summary>
	/// Gets or sets the start point.
	/// </summary>
	/// <value>
	/// The start point. The default is <see cref="PointF.Empty"/>.
	/// </value>
	public PointF StartPoint 
	{
		get => this.startPoint; 
		set => this.startPoint = value; 
	}
}
