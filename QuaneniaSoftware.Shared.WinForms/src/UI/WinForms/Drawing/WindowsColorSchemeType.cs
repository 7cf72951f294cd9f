namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Specifies a color scheme of the controls.
/// </summary>
/// <remarks>
/// Several names stand for one scheme; they are given after the scheme they equal. The Metro schemes
/// take the values 9 to 11 in one block, so that a range test from <see cref="MetroLight"/> to
/// <see cref="MetroDarkGray"/> covers them all.
/// </remarks>
public enum WindowsColorSchemeType
{
	/// <summary>The classic Windows look, made of the system colors.</summary>
	WindowsClassic = 0,

	/// <summary>The default Windows look: the system colors with light gradients.</summary>
	Default = 1,

	/// <summary>The classic Visual Studio look: the system colors with flat, lighter bars.</summary>
	VisualStudioClassic = 2,

	/// <summary>The Visual Studio look: flat, light surfaces with blue highlights.</summary>
	VisualStudio = 3,

	/// <summary>The look of Office 2000: flat control surfaces.</summary>
	Office2000 = 4,

	/// <summary>The look of Office XP: light bars with a pale highlight.</summary>
	OfficeXP = 5,

	/// <summary>The look of Office 2003: bars in gradients of the control color.</summary>
	Office2003 = 6,

	/// <summary>A blue look with blue gradients.</summary>
	Office2007Blue = 7,

	/// <summary>A black look with dark gradients.</summary>
	Office2007Black = 8,

	/// <summary>The light Metro look: flat white and light gray surfaces.</summary>
	MetroLight = 9,

	/// <summary>The dark Metro look: flat dark gray surfaces.</summary>
	MetroDark = 10,

	/// <summary>The dark gray Metro look: flat middle gray surfaces.</summary>
	MetroDarkGray = 11,

	/// <summary>A silver look with gray gradients.</summary>
	Office2007Silver = 12,

	/// <summary>The look of the Windows Explorer: light bars in gradients of the window color.</summary>
	Explorer = 13,

	/// <summary>An olive look with olive gradients.</summary>
	Olive15 = 14,

	/// <summary>The look of Windows Vista: light bars in gradients of the control color.</summary>
	WindowsVista = 15,

	/// <summary>No known scheme; the default colors are used.</summary>
	Unknown = 16,

	/// <summary>The same as <see cref="WindowsClassic"/>.</summary>
	Classic = WindowsClassic,

	/// <summary>The same as <see cref="VisualStudioClassic"/>.</summary>
	VisualStudio2005 = VisualStudioClassic,

	/// <summary>The same as <see cref="VisualStudio"/>.</summary>
	VisualStudio2003 = VisualStudio,

	/// <summary>The same as <see cref="VisualStudio"/>.</summary>
	VisualStudio2010 = VisualStudio,

	/// <summary>The same as <see cref="VisualStudio"/>.</summary>
	VisualStudio2012Light = VisualStudio,

	/// <summary>The same as <see cref="VisualStudio"/>.</summary>
	VisualStudio2017 = VisualStudio,

	/// <summary>The same as <see cref="VisualStudio"/>.</summary>
	VisualStudio2019 = VisualStudio,

	/// <summary>The same as <see cref="VisualStudio"/>.</summary>
	VisualStudio2022 = VisualStudio,

	/// <summary>The same as <see cref="VisualStudio"/>.</summary>
	ThemeVS2019LightLike = VisualStudio,

	/// <summary>The same as <see cref="VisualStudio"/>.</summary>
	Office2013Light = VisualStudio,

	/// <summary>The same as <see cref="OfficeXP"/>.</summary>
	StandardXP = OfficeXP,

	/// <summary>The same as <see cref="Office2007Blue"/>.</summary>
	Professional2007 = Office2007Blue,

	/// <summary>The same as <see cref="Office2007Silver"/>.</summary>
	OfficeSilver = Office2007Silver,

	/// <summary>The same as <see cref="Office2007Silver"/>.</summary>
	XpSilver = Office2007Silver,

	/// <summary>The same as <see cref="MetroLight"/>.</summary>
	Metro = MetroLight,

	/// <summary>The same as <see cref="MetroLight"/>.</summary>
	Metro5Light = MetroLight,

	/// <summary>The same as <see cref="MetroLight"/>.</summary>
	Metro15Light = MetroLight,

	/// <summary>The same as <see cref="MetroLight"/>.</summary>
	VsModernLight = MetroLight,

	/// <summary>The same as <see cref="MetroLight"/>.</summary>
	Blue = MetroLight,

	/// <summary>The same as <see cref="MetroDark"/>.</summary>
	Metro15Dark = MetroDark,

	/// <summary>The same as <see cref="MetroDark"/>.</summary>
	VsModernDark = MetroDark,

	/// <summary>The same as <see cref="MetroDark"/>.</summary>
	MetroSlate = MetroDark,

	/// <summary>The same as <see cref="MetroDark"/>.</summary>
	Black = MetroDark,

	/// <summary>The same as <see cref="MetroDarkGray"/>.</summary>
	MetroTeal = MetroDarkGray,

	/// <summary>The same as <see cref="MetroDarkGray"/>.</summary>
	Metro5Dark = MetroDarkGray,

	/// <summary>The same as <see cref="MetroDarkGray"/>.</summary>
	Silver = MetroDarkGray,
}
