namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

/// <summary>
/// Base for segments that extend an existing figure; the relative flag is fixed at construction and
/// decides whether coordinates are offsets from the current point.
/// </summary>
internal abstract class XamlPathSegment : XamlGeometryCommandBase
{
	private readonly bool isRelative;

	/// <summary>
	/// Initializes a new instance of the <see cref="XamlPathSegment"/> class.
	/// </summary>
	/// <param name="isRelative">Whether the command is relative.</param>
	public XamlPathSegment(bool isRelative)
		: base()
	{
		this.isRelative = isRelative;
	}

	/// <summary>
	/// Gets whether the segment is relative.
	/// </summary>
	public bool IsRelative => this.isRelative;
}
