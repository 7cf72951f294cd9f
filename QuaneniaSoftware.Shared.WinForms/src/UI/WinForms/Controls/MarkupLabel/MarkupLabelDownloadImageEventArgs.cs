using System;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Event arguments for the <strong>DownloadImage</strong> event.
/// </summary>
public class MarkupLabelDownloadImageEventArgs : EventArgs
{

	private MarkupLabelImageElement? element;
	private Image? image;

	/// <summary>
	/// Initializes a new instance of the <see cref="MarkupLabelDownloadImageEventArgs"/> class.
	/// </summary>
	/// <param name="element">The element.</param>
	public MarkupLabelDownloadImageEventArgs(MarkupLabelImageElement element)
	{
		// The element is given when the event is raised. Image stays null until a handler sets it.
		this.element = element;
	}

	/// <summary>
	/// Gets the <see cref="MarkupLabelImageElement"/> to download an image for.
	/// </summary>
	/// <value>The <see cref="MarkupLabelImageElement"/> to download an image for.</value>
	public MarkupLabelImageElement? Element => element;

	/// <summary>
	/// Gets or sets an <see cref="T:Image"/> for an element.
	/// </summary>
	/// <value>An <see cref="T:Image"/> for an element.</value>
	public Image? Image
	{
		get => image;
		// Read by the image element after the event returns. Null is kept if no handler supplies a
		// picture.
		set => image = value;
	}

}
