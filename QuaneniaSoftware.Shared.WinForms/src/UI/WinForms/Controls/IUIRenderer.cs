using System;
using System.ComponentModel;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Provides the members of a renderer that draws controls with the colors of a color scheme.
/// </summary>
public interface IUIRenderer
{
	/// <summary>
	/// Gets or sets the <see cref="IWindowsColorScheme"/> that the renderer draws with.
	/// </summary>
	IWindowsColorScheme ColorScheme { get; set; }

	/// <summary>
	/// Occurs after a property is changed.
	/// </summary>
	event EventHandler? PropertyChanged;
}
