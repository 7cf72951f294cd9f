namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>Specifies the weight of the font of a markup element.</summary>
public enum MarkupLabelFontWeight
{
	/// <summary>No weight is set, so the parent element's weight is used.</summary>
	Inherit,

	/// <summary>Normal weight.</summary>
	Normal,

	/// <summary>Bold weight.</summary>
	Bold,
}

/// <summary>Specifies the style of the font of a markup element.</summary>
public enum MarkupLabelFontStyle
{
	/// <summary>No style is set, so the parent element's style is used.</summary>
	Inherit,

	/// <summary>Normal style.</summary>
	Normal,

	/// <summary>Italic style.</summary>
	Italic,
}

/// <summary>Specifies the decoration of the text of a markup element.</summary>
public enum MarkupLabelTextDecoration
{
	/// <summary>No decoration is set, so the parent element's decoration is used.</summary>
	Inherit,

	/// <summary>No decoration.</summary>
	None,

	/// <summary>The text is underlined.</summary>
	Underline,

	/// <summary>The text is struck through.</summary>
	LineThrough,
}

/// <summary>Holds the values of the <c>align</c> attribute of an image element, as they are stored (lower case).</summary>
public static class MarkupLabelElementAlign
{
	/// <summary>The image bottom sits on the text baseline's descent.</summary>
	public const string Baseline = "baseline";
}

/// <summary>Represents the method that handles the <see cref="MarkupLabel.LinkClick"/> event.</summary>
/// <param name="sender">The label.</param>
/// <param name="e">The event data.</param>
public delegate void MarkupLabelLinkClickEventHandler(object sender, MarkupLabelLinkClickEventArgs e);

/// <summary>Represents the method that handles the <see cref="MarkupLabel.DownloadImage"/> event.</summary>
/// <param name="sender">The label.</param>
/// <param name="e">The event data.</param>
public delegate void MarkupLabelDownloadImageEventHandler(object sender, MarkupLabelDownloadImageEventArgs e);
