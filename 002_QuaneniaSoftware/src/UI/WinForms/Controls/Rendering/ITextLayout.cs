using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents text laid out in lines by an <see cref="ICanvas"/>.
/// </summary>
public interface ITextLayout : IDisposable {

	/// <summary>
	/// Gets the laid out lines.
	/// </summary>
	/// <value>The laid out lines.</value>
	IList<ITextLayoutLine> Lines { get; }

	/// <summary>
	/// Gets the width of a space in the layout's default font.
	/// </summary>
	/// <value>The width of a space.</value>
	int SpaceWidth { get; }

	/// <summary>
	/// Gets the spacers inserted in the text.
	/// </summary>
	/// <value>The spacers inserted in the text.</value>
	IList<ITextSpacer> Spacers { get; }

	/// <summary>
	/// Gets the <see cref="ITextProvider"/> of the laid out text.
	/// </summary>
	/// <value>The <see cref="ITextProvider"/> of the laid out text.</value>
	ITextProvider TextProvider { get; }

}
