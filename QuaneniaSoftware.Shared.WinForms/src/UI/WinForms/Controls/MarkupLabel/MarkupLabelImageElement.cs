namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Represents an Image element.
/// </summary>
public class MarkupLabelImageElement : MarkupLabelElement
{

	private string? align;
	private string? src;

	/// <summary>
	/// Gets or sets the alignment for an element.
	/// </summary>
	/// <value>The alignment for an element.</value>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("QuaneniaSoftware.CodeRush.Refactoring", "DoNotHardcodeStringLiterals:Do not hard-code string literals", Justification = "Case insensitive but convert to just lower case.")]
	public string? Align
	{
		get => align;
		// Stored trimmed and lower-cased so later checks can compare without regard to case.
		set => align = value!.Trim().ToLower();
	}

	/// <summary>
	/// Creates the UI element that represents the markup element.
	/// </summary>
	/// <param name="parentUIElement">The parent UI element.</param>
	protected internal override void CreateUIElement(IUIElement parentUIElement)
	{
		// The event is raised synchronously before the UI element is built, because the picture is
		// read from the arguments. The element is added even when no image was supplied.
		MarkupLabelDownloadImageEventArgs eventArgs = new(this);
		MarkupLabel.RaiseDownloadImageEvent(eventArgs);
		parentUIElement.Children.Add(new MarkupLabelImageUIElement(this, eventArgs.Image));
	}

	/// <summary>
	/// Gets or sets the source of an image.
	/// </summary>
	/// <value>The source of an image.</value>
	public string? Src
	{
		get => src;
		set => src = value;
	}

}
