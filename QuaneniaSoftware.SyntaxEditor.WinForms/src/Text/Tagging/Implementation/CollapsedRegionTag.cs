namespace QuaneniaSoftware.Text.Tagging.Implementation;

using System.Drawing;

/// <summary>
/// Represents a tag over a collapsed region of text, which the view hides and marks with a spacer showing the tag's text.
/// </summary>
public class CollapsedRegionTag : ICollapsedRegionTag {

	/// <summary>
	/// Initializes a new instance of the <see cref="CollapsedRegionTag"/> class.
	/// </summary>
	/// <param name="key">The item that uniquely identifies the collapsed region.</param>
	/// <param name="text">The text shown in place of the collapsed region.</param>
	/// <param name="size">The size of the spacer in pixels.</param>
	/// <param name="baseline">The baseline of the spacer, measured in pixels from its top.</param>
	public CollapsedRegionTag(object key, string text, Size size, float baseline) {
		this.Key = key;
		this.Text = text;
		this.Size = size;
		this.Baseline = baseline;
	}

	/// <inheritdoc/>
	public float Baseline { get; private set; }

	/// <summary>
	/// Gets whether the spacer goes before the tagged range; it does, in place of the hidden text.
	/// </summary>
	/// <value>Always <c>true</c>.</value>
	public bool IsSpacerBefore {
		get { return true; }
	}

	/// <inheritdoc/>
	public object Key { get; private set; }

	/// <inheritdoc/>
	public Size Size { get; private set; }

	/// <inheritdoc/>
	public string Text { get; private set; }

}
