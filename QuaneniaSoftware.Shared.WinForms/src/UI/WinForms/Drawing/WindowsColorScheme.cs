/*
 * Builds and caches the color sets that renderers read, with one shared instance per scheme type,
 * created on first request under a lock by GetColorScheme. The constructor resolves Unknown to the
 * system default type. Initialize then reads the current system colors, swaps in tinted or gray
 * key colors for some types, derives a few base shades and copies those shades into every public
 * color property. It also keeps the surface, window and text colors and an Intent, which
 * GetKnownColor uses to answer system-color queries in the scheme's own colors. The public setters
 * and Initialize write the same properties, so a later call to Initialize replaces any values
 * assigned before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents the colors of a <see cref="WindowsColorSchemeType"/>, which the renderers draw with.
/// </summary>
/// <remarks>
/// Each scheme is made from a few key colors: a surface, a window (content) color, a text color and an
/// accent. The light schemes take them from the system colors, tinted toward the color that the scheme
/// is named after; the dark schemes use plain grays. Every color of the scheme is derived from these.
/// </remarks>
public class WindowsColorScheme : IWindowsColorScheme
{
	/// <summary>
	/// Holds one scheme per enum value and is guarded by locking on the dictionary itself in
	/// GetColorScheme. Alias names share numeric values, so VisualStudio2010 and VisualStudio are
	/// the same key and get one instance.
	/// </summary>
	private static readonly Dictionary<WindowsColorSchemeType, WindowsColorScheme> schemes = new Dictionary<WindowsColorSchemeType, WindowsColorScheme>();

	/// <summary>
	/// Key color for the control surface, set only by Initialize. GetKnownColor returns it for
	/// Control and ButtonFace in every intent, and for more colors when Intent is not Light.
	/// </summary>
	private Color surface;
	/// <summary>
	/// Key text color, set only by Initialize. GetKnownColor uses it for the text colors when
	/// Intent is not Light, and as one end of the shadow and gray-text mixes.
	/// </summary>
	private Color textColor;
	/// <summary>
	/// Key content color, set only by Initialize. GetKnownColor returns it for window, menu,
	/// tooltip and light control colors when Intent is not Light.
	/// </summary>
	private Color windowColor;

	/// <summary>
	/// Initializes a new instance of the <see cref="WindowsColorScheme"/> class.
	/// </summary>
	/// <param name="colorSchemeType">The <see cref="WindowsColorSchemeType"/> of the scheme.</param>
	public WindowsColorScheme(WindowsColorSchemeType colorSchemeType)
	{
		// The type is kept as it was asked for, Unknown included; only BaseColorSchemeType is
		// resolved.
		ColorSchemeType = colorSchemeType;
		// Unknown resolves to DefaultColorSchemeType as it reads at this moment. For example, with
		// visual styles off, new WindowsColorScheme(Unknown) gets WindowsClassic as its base. A
		// cached Unknown scheme keeps that resolution even if visual styles change later.
		BaseColorSchemeType = (colorSchemeType == WindowsColorSchemeType.Unknown) ? DefaultColorSchemeType : colorSchemeType;
		// Must come after BaseColorSchemeType is set, because Initialize switches on that property
		// to pick the key colors.
		Initialize();
	}

	/// <inheritdoc />
	public WindowsColorSchemeType BaseColorSchemeType { get; }

	/// <inheritdoc />
	public WindowsColorSchemeType ColorSchemeType { get; }

	/// <summary>
	/// Gets the <see cref="WindowsColorSchemeType"/> that matches the system: <see cref="WindowsColorSchemeType.Default"/>
	/// where visual styles are drawn, otherwise <see cref="WindowsColorSchemeType.WindowsClassic"/>.
	/// </summary>
	public static WindowsColorSchemeType DefaultColorSchemeType
		=> Application.RenderWithVisualStyles ? WindowsColorSchemeType.Default : WindowsColorSchemeType.WindowsClassic;

	/// <inheritdoc />
	public WindowsColorSchemeIntent Intent { get; private set; }

	/// <summary>
	/// Gets the shared scheme of the <see cref="WindowsColorSchemeType.WindowsClassic"/> type.
	/// </summary>
	public static WindowsColorScheme WindowsClassic
		=> GetColorScheme(WindowsColorSchemeType.WindowsClassic);

	/// <summary>
	/// Gets the shared scheme of the <see cref="DefaultColorSchemeType"/>.
	/// </summary>
	public static WindowsColorScheme WindowsDefault
		=> GetColorScheme(DefaultColorSchemeType);

	/// <inheritdoc />
	public Color BarButtonCheckedBack { get; set; }

	/// <inheritdoc />
	public Color BarButtonCheckedBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color BarButtonCheckedBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color BarButtonCheckedBackGradientMiddle { get; set; }

	/// <inheritdoc />
	public Color BarButtonCheckedBorder { get; set; }

	/// <inheritdoc />
	public Color BarButtonHotBack { get; set; }

	/// <inheritdoc />
	public Color BarButtonHotBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color BarButtonHotBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color BarButtonHotBackGradientMiddle { get; set; }

	/// <inheritdoc />
	public Color BarButtonHotBorder { get; set; }

	/// <inheritdoc />
	public Color BarButtonMenuHotBack { get; set; }

	/// <inheritdoc />
	public Color BarButtonMenuHotBorder { get; set; }

	/// <inheritdoc />
	public Color BarButtonPressedBack { get; set; }

	/// <inheritdoc />
	public Color BarButtonPressedBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color BarButtonPressedBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color BarButtonPressedBackGradientMiddle { get; set; }

	/// <inheritdoc />
	public Color BarButtonPressedBorder { get; set; }

	/// <inheritdoc />
	public Color BarButtonSelectedBorder { get; set; }

	/// <inheritdoc />
	public Color BarButtonText { get; set; }

	/// <inheritdoc />
	public Color BarButtonTextAlternate { get; set; }

	/// <inheritdoc />
	public Color BarButtonTextDisabled { get; set; }

	/// <inheritdoc />
	public Color BarLabelBack { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarBack { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarBorder { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarText { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarActiveBack { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarActiveBorder { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarActiveText { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonBack { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonBorder { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonGlyph { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonHotBack { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonHotBorder { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonHotGlyph { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonPressedBack { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonPressedBorder { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonPressedGlyph { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonActiveGlyph { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarButtonActiveHotGlyph { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarGripperDark { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarGripperLight { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarGripperActiveDark { get; set; }

	/// <inheritdoc />
	public Color DockContainerTitleBarGripperActiveLight { get; set; }

	/// <inheritdoc />
	public Color DockGuideArrowBack { get; set; }

	/// <inheritdoc />
	public Color DockGuideBack { get; set; }

	/// <inheritdoc />
	public Color DockGuideBorder { get; set; }

	/// <inheritdoc />
	public Color DockGuideButtonBack { get; set; }

	/// <inheritdoc />
	public Color DockGuideButtonBorder { get; set; }

	/// <inheritdoc />
	public Color DockGuideGlyphBack { get; set; }

	/// <inheritdoc />
	public Color DockGuideGlyphBorder { get; set; }

	/// <inheritdoc />
	public Color DockingAutoHideTabBack { get; set; }

	/// <inheritdoc />
	public Color DockingAutoHideTabBorder { get; set; }

	/// <inheritdoc />
	public Color DockingAutoHideTabText { get; set; }

	/// <inheritdoc />
	public Color DockingAutoHideTabSelectedBack { get; set; }

	/// <inheritdoc />
	public Color DockingAutoHideTabSelectedBorder { get; set; }

	/// <inheritdoc />
	public Color DockingAutoHideTabSelectedText { get; set; }

	/// <inheritdoc />
	public Color DockingAutoHideTabStripBack { get; set; }

	/// <inheritdoc />
	public Color DockingWindowPreviewBack { get; set; }

	/// <inheritdoc />
	public Color DockingWindowPreviewBorder { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripButtonBack { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripButtonBorder { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripButtonGlyph { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripButtonHotBack { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripButtonHotBorder { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripButtonHotGlyph { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripButtonPressedBack { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripButtonPressedBorder { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripButtonPressedGlyph { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabBack { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabBorder { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabText { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabDisabledText { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabHotBack { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabHotBorder { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabHotText { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabSelectedBack { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabSelectedBorder { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabSelectedText { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabSelectedUnfocusedBack { get; set; }

	/// <inheritdoc />
	public Color DocumentWindowTabStripTabSelectedUnfocusedText { get; set; }

	/// <inheritdoc />
	public Color FormBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color FormBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color MenuBack { get; set; }

	/// <inheritdoc />
	public Color MenuBorder { get; set; }

	/// <inheritdoc />
	public Color MenuCheckIconBack { get; set; }

	/// <inheritdoc />
	public Color MenuCheckIconGlyph { get; set; }

	/// <inheritdoc />
	public Color MenuCheckIconDisabledBack { get; set; }

	/// <inheritdoc />
	public Color MenuCheckIconDisabledGlyph { get; set; }

	/// <inheritdoc />
	public Color MenuCheckIconHotBack { get; set; }

	/// <inheritdoc />
	public Color MenuCheckIconHotGlyph { get; set; }

	/// <inheritdoc />
	public Color MenuIconColumnBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color MenuIconColumnBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color MenuIconColumnBackGradientMiddle { get; set; }

	/// <inheritdoc />
	public Color NavigationBarGripperDark { get; set; }

	/// <inheritdoc />
	public Color NavigationBarGripperLight { get; set; }

	/// <inheritdoc />
	public Color NavigationBarHeaderBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color NavigationBarHeaderBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color NavigationBarHeaderText { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonBackGradientMid1 { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonBackGradientMid2 { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonHotBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonHotBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonHotBackGradientMid1 { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonHotBackGradientMid2 { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonHotPressedBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonHotPressedBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonHotPressedBackGradientMid1 { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonHotPressedBackGradientMid2 { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonPressedBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonPressedBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonPressedBackGradientMid1 { get; set; }

	/// <inheritdoc />
	public Color NavigationPaneButtonPressedBackGradientMid2 { get; set; }

	/// <inheritdoc />
	public Color StatusBarBack { get; set; }

	/// <inheritdoc />
	public Color StatusBarGripperDark { get; set; }

	/// <inheritdoc />
	public Color StatusBarGripperLight { get; set; }

	/// <inheritdoc />
	public Color StatusBarPanelBorder { get; set; }

	/// <inheritdoc />
	public Color StatusBarPanelDisabledText { get; set; }

	/// <inheritdoc />
	public Color StatusBarPanelLinkActiveText { get; set; }

	/// <inheritdoc />
	public Color StatusBarPanelLinkText { get; set; }

	/// <inheritdoc />
	public Color StatusBarPanelLinkVisitedText { get; set; }

	/// <inheritdoc />
	public Color StatusBarPanelText { get; set; }

	/// <inheritdoc />
	public Color StatusBarProgressFilledBack { get; set; }

	/// <inheritdoc />
	public Color StatusBarProgressFilledText { get; set; }

	/// <inheritdoc />
	public Color StatusBarProgressUnfilledBack { get; set; }

	/// <inheritdoc />
	public Color StatusBarProgressUnfilledText { get; set; }

	/// <inheritdoc />
	public Color ToolBarBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color ToolBarBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color ToolBarBackGradientMiddle { get; set; }

	/// <inheritdoc />
	public Color ToolBarFloatingTitleBack { get; set; }

	/// <inheritdoc />
	public Color ToolBarFloatingTitleText { get; set; }

	/// <inheritdoc />
	public Color ToolBarGripperDark { get; set; }

	/// <inheritdoc />
	public Color ToolBarGripperLight { get; set; }

	/// <inheritdoc />
	public Color ToolBarOptionsBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color ToolBarOptionsBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color ToolBarOptionsBackGradientMiddle { get; set; }

	/// <inheritdoc />
	public Color ToolBarOptionsHotBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color ToolBarOptionsHotBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color ToolBarOptionsHotBackGradientMiddle { get; set; }

	/// <inheritdoc />
	public Color ToolBarOptionsPressedBackGradientBegin { get; set; }

	/// <inheritdoc />
	public Color ToolBarOptionsPressedBackGradientEnd { get; set; }

	/// <inheritdoc />
	public Color ToolBarOptionsPressedBackGradientMiddle { get; set; }

	/// <inheritdoc />
	public Color ToolBarSeparatorDark { get; set; }

	/// <inheritdoc />
	public Color ToolBarSeparatorLight { get; set; }

	/// <inheritdoc />
	public Color ToolBarShadow { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripButtonBack { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripButtonBorder { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripButtonGlyph { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripButtonHotBack { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripButtonHotBorder { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripButtonHotGlyph { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripButtonPressedBack { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripButtonPressedBorder { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripButtonPressedGlyph { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripTabBack { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripTabBorder { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripTabText { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripTabDisabledText { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripTabHotBack { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripTabHotBorder { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripTabHotText { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripTabSelectedBack { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripTabSelectedBorder { get; set; }

	/// <inheritdoc />
	public Color ToolWindowTabStripTabSelectedText { get; set; }

	/// <summary>
	/// Returns the shared scheme of the specified type.
	/// </summary>
	/// <param name="colorSchemeType">The <see cref="WindowsColorSchemeType"/>.</param>
	/// <returns>The <see cref="WindowsColorScheme"/>.</returns>
	public static WindowsColorScheme GetColorScheme(WindowsColorSchemeType colorSchemeType)
	{
		// Dictionary is not built for concurrent use, so the lookup and the insertion run under
		// one lock. Without it, two threads could both miss, and the second Add would throw on the
		// duplicate key.
		lock (schemes)
		{
			// On a hit the cached instance is returned as it is, without being initialized again.
			// It reflects the system colors from its first creation unless someone calls
			// Initialize.
			if (!schemes.TryGetValue(colorSchemeType, out var scheme))
			{
				// Construction, Initialize included, runs inside the lock, so callers asking for
				// any type wait until it finishes.
				scheme = new WindowsColorScheme(colorSchemeType);
				// Every later caller shares this instance, so a value assigned through its public
				// setters changes the colors for all of them.
				schemes.Add(colorSchemeType, scheme);
			}
			return scheme;
		}
	}

	/// <inheritdoc />
	public Color GetKnownColor(KnownColor color)
	{
		// The system color is the answer for every color that the scheme does not override.
		var systemColor = Color.FromKnownColor(color);
		// Initialize fixed Intent from the control key color, so this branch follows that color's
		// lightness rather than the scheme type.
		if (Intent == WindowsColorSchemeIntent.Light)
		{
			// A light scheme keeps the system colors but for its own control surface, such as the
			// white of Metro or a tinted one.
			return ((color == KnownColor.Control) || (color == KnownColor.ButtonFace)) ? surface : systemColor;
		}

		// A dark scheme swaps the light system surfaces and dark system texts for its own.
		switch (color)
		{
			// Background surfaces, the menu bar and the MDI workspace included, take the surface
			// key color.
			case KnownColor.Control:
			case KnownColor.ButtonFace:
			case KnownColor.MenuBar:
			case KnownColor.AppWorkspace:
				return surface;
			// Light control shades, highlights and content areas such as windows, menus and
			// tooltips take the window key color.
			case KnownColor.ControlLight:
			case KnownColor.ControlLightLight:
			case KnownColor.ButtonHighlight:
			case KnownColor.Window:
			case KnownColor.Menu:
			case KnownColor.Info:
				return windowColor;
			// Texts drawn on those surfaces, caption text included, take the text key color.
			case KnownColor.ControlText:
			case KnownColor.WindowText:
			case KnownColor.MenuText:
			case KnownColor.InfoText:
			case KnownColor.ActiveCaptionText:
				return textColor;
			// Shadows and frames are the surface and text mixed at weight 0.3. Initialize builds
			// border with the same operands and weight, so edges drawn from system colors match
			// the scheme's borders.
			case KnownColor.ControlDark:
			case KnownColor.ControlDarkDark:
			case KnownColor.ButtonShadow:
			case KnownColor.WindowFrame:
				return UIColor.FromMix(surface, textColor, 0.3).ToColor();
			// Disabled text mixes text and surface at weight 0.55, the same operands and weight
			// that Initialize uses for textDisabled.
			case KnownColor.GrayText:
				return UIColor.FromMix(textColor, surface, 0.55).ToColor();
			// Any other color, the highlight and active caption back among them, keeps its system
			// value even in a dark scheme.
			default:
				return systemColor;
		}
	}

	/// <inheritdoc />
	public void Initialize()
	{
		// Each scheme starts from the current system colors. They are read on every call, so
		// calling Initialize again picks up changed system colors.
		var window = SystemColors.Window;
		var control = SystemColors.Control;
		var text = SystemColors.ControlText;
		// The accent stays the system highlight color for every type, because no case below
		// changes it.
		var accent = SystemColors.Highlight;
		// Flat schemes draw their gradients in one color.
		bool isFlat = false;

		// The named types with no case here, namely Default, OfficeXP, Office2003 and
		// WindowsVista, keep the system colors and the gradients. Unknown never reaches this
		// switch because the constructor replaced it, and alias names land on the case of the
		// value they equal.
		switch (BaseColorSchemeType)
		{
			// These three keep the system colors and only make their gradients flat.
			case WindowsColorSchemeType.WindowsClassic:
			case WindowsColorSchemeType.Office2000:
			case WindowsColorSchemeType.VisualStudioClassic:
				isFlat = true;
				break;
			// The surface is a 0.5 mix of the system control and window colors, and the scheme is
			// flat.
			case WindowsColorSchemeType.VisualStudio:
				control = UIColor.FromMix(control, window, 0.5).ToColor();
				isFlat = true;
				break;
			// The tinted schemes mix the system window color with a named color, each at its own
			// weight, and keep their gradients. Their window and text key colors stay the system
			// ones.
			case WindowsColorSchemeType.Office2007Blue:
				control = UIColor.FromMix(window, Color.SteelBlue, 0.25).ToColor();
				break;
			case WindowsColorSchemeType.Office2007Silver:
				control = UIColor.FromMix(window, Color.Silver, 0.6).ToColor();
				break;
			case WindowsColorSchemeType.Olive15:
				control = UIColor.FromMix(window, Color.Olive, 0.25).ToColor();
				break;
			// Explorer mixes control with window at weight 0.3 instead of using a named tint, and
			// keeps its gradients.
			case WindowsColorSchemeType.Explorer:
				control = UIColor.FromMix(control, window, 0.3).ToColor();
				break;
			// Office2007Black replaces all three key colors with fixed ones, so the accent is the
			// only system color it keeps. Its window and control are mixes of black and dim gray
			// at different weights, 0.6 and 0.8, so the two colors differ.
			case WindowsColorSchemeType.Office2007Black:
				window = UIColor.FromMix(Color.Black, Color.DimGray, 0.6).ToColor();
				control = UIColor.FromMix(Color.Black, Color.DimGray, 0.8).ToColor();
				text = Color.White;
				break;
			// MetroLight's surface equals its window color, and because the scheme is flat, back,
			// backLight and backDark all become the window color too.
			case WindowsColorSchemeType.MetroLight:
				control = window;
				isFlat = true;
				break;
			// The dark Metro schemes also fix all three key colors and are flat. MetroDarkGray
			// uses plain DimGray as its surface.
			case WindowsColorSchemeType.MetroDark:
				window = UIColor.FromMix(Color.Black, Color.DimGray, 0.3).ToColor();
				control = UIColor.FromMix(Color.Black, Color.DimGray, 0.5).ToColor();
				text = Color.Gainsboro;
				isFlat = true;
				break;
			case WindowsColorSchemeType.MetroDarkGray:
				window = UIColor.FromMix(Color.Black, Color.DimGray, 0.75).ToColor();
				control = Color.DimGray;
				text = Color.White;
				isFlat = true;
				break;
		}

		// These are stored for GetKnownColor. They are assigned after the switch so that they hold
		// the adjusted colors, not the raw system ones.
		surface = control;
		windowColor = window;
		textColor = text;
		// Intent follows the final surface color, not the type, and depends on what UIColor
		// reports for it. Changing a tint above can therefore move a scheme into the other branch
		// of GetKnownColor.
		Intent = UIColor.FromColor(control).IsLight ? WindowsColorSchemeIntent.Light : WindowsColorSchemeIntent.Dark;

		// The shades below are computed once from the four key colors. Each property is then given
		// one of these shades or a key color.
		var back = control;
		// In a flat scheme backLight and backDark both equal the surface, so every gradient built
		// from back, backLight and backDark is a single color. Otherwise they are mixes with
		// window and with text.
		var backLight = isFlat ? control : UIColor.FromMix(control, window, 0.6).ToColor();
		var backDark = isFlat ? control : UIColor.FromMix(control, text, 0.1).ToColor();
		// border and textDisabled are mixes of surface and text in every scheme, flat or not.
		var border = UIColor.FromMix(control, text, 0.3).ToColor();
		var textDisabled = UIColor.FromMix(text, control, 0.55).ToColor();
		// The hot, pressed and checked backs are the accent mixed with window at 0.8, 0.6 and
		// 0.88; only the weight differs between them.
		var hotBack = UIColor.FromMix(accent, window, 0.8).ToColor();
		var hotBorder = accent;
		var pressedBack = UIColor.FromMix(accent, window, 0.6).ToColor();
		// The pressed border mixes the accent with text rather than with window.
		var pressedBorder = UIColor.FromMix(accent, text, 0.2).ToColor();
		var checkedBack = UIColor.FromMix(accent, window, 0.88).ToColor();
		// This is the color for text drawn on the accent itself: black when UIColor reports the
		// accent as light, white otherwise. The active title bar, its glyph and the filled
		// progress bar use it.
		var accentText = UIColor.FromColor(accent).IsLight ? Color.Black : Color.White;

		// Checked, hot and pressed bar buttons give all gradient stops one color, so these states
		// never show a gradient, even in schemes that are not flat.
		BarButtonCheckedBack = checkedBack;
		BarButtonCheckedBackGradientBegin = checkedBack;
		BarButtonCheckedBackGradientEnd = checkedBack;
		BarButtonCheckedBackGradientMiddle = checkedBack;
		BarButtonCheckedBorder = pressedBorder;
		BarButtonHotBack = hotBack;
		BarButtonHotBackGradientBegin = hotBack;
		BarButtonHotBackGradientEnd = hotBack;
		BarButtonHotBackGradientMiddle = hotBack;
		BarButtonHotBorder = hotBorder;
		BarButtonMenuHotBack = hotBack;
		BarButtonMenuHotBorder = hotBorder;
		BarButtonPressedBack = pressedBack;
		BarButtonPressedBackGradientBegin = pressedBack;
		BarButtonPressedBackGradientEnd = pressedBack;
		BarButtonPressedBackGradientMiddle = pressedBack;
		BarButtonPressedBorder = pressedBorder;
		// The selected border is the plain border, not the accent. Normal and alternate texts are
		// both the key text, and disabled text uses textDisabled.
		BarButtonSelectedBorder = border;
		BarButtonText = text;
		BarButtonTextAlternate = text;
		BarButtonTextDisabled = textDisabled;
		BarLabelBack = back;
		// Inactive dock title bars use backDark, which is the surface itself in a flat scheme.
		DockContainerTitleBarBack = backDark;
		DockContainerTitleBarBorder = border;
		DockContainerTitleBarText = text;
		// An active dock title bar is filled with the accent, so its text and idle glyph use
		// accentText; the active hot glyph uses the key text instead.
		DockContainerTitleBarActiveBack = accent;
		DockContainerTitleBarActiveBorder = accent;
		DockContainerTitleBarActiveText = accentText;
		DockContainerTitleBarButtonBack = back;
		DockContainerTitleBarButtonBorder = border;
		DockContainerTitleBarButtonGlyph = text;
		DockContainerTitleBarButtonHotBack = hotBack;
		DockContainerTitleBarButtonHotBorder = hotBorder;
		DockContainerTitleBarButtonHotGlyph = text;
		DockContainerTitleBarButtonPressedBack = pressedBack;
		DockContainerTitleBarButtonPressedBorder = pressedBorder;
		DockContainerTitleBarButtonPressedGlyph = text;
		DockContainerTitleBarButtonActiveGlyph = accentText;
		DockContainerTitleBarButtonActiveHotGlyph = text;
		// Grippers pair border as the dark line with backLight as the light one, and the active
		// gripper uses the accent for both lines.
		DockContainerTitleBarGripperDark = border;
		DockContainerTitleBarGripperLight = backLight;
		DockContainerTitleBarGripperActiveDark = accent;
		DockContainerTitleBarGripperActiveLight = accent;
		// Dock guides use the window color for their backs and the shared border, except for the
		// arrow back, which uses the surface.
		DockGuideArrowBack = back;
		DockGuideBack = window;
		DockGuideBorder = border;
		DockGuideButtonBack = window;
		DockGuideButtonBorder = border;
		DockGuideGlyphBack = window;
		DockGuideGlyphBorder = border;
		// Auto-hide tabs use the surface when idle and the window color when selected, with the
		// same border and text in both states.
		DockingAutoHideTabBack = back;
		DockingAutoHideTabBorder = border;
		DockingAutoHideTabText = text;
		DockingAutoHideTabSelectedBack = window;
		DockingAutoHideTabSelectedBorder = border;
		DockingAutoHideTabSelectedText = text;
		DockingAutoHideTabStripBack = back;
		// The preview shown while docking reuses the pale checked mix of accent and window.
		DockingWindowPreviewBack = checkedBack;
		DockingWindowPreviewBorder = border;
		// Document tab strip buttons take the same back, hot and pressed colors as the bar
		// buttons, with the key text as the glyph in every state.
		DocumentWindowTabStripButtonBack = back;
		DocumentWindowTabStripButtonBorder = border;
		DocumentWindowTabStripButtonGlyph = text;
		DocumentWindowTabStripButtonHotBack = hotBack;
		DocumentWindowTabStripButtonHotBorder = hotBorder;
		DocumentWindowTabStripButtonHotGlyph = text;
		DocumentWindowTabStripButtonPressedBack = pressedBack;
		DocumentWindowTabStripButtonPressedBorder = pressedBorder;
		DocumentWindowTabStripButtonPressedGlyph = text;
		// Document tabs use the surface when idle, the hot accent mix when hovered, and the window
		// color when selected, whether focused or not.
		DocumentWindowTabStripTabBack = back;
		DocumentWindowTabStripTabBorder = border;
		DocumentWindowTabStripTabText = text;
		DocumentWindowTabStripTabDisabledText = textDisabled;
		DocumentWindowTabStripTabHotBack = hotBack;
		DocumentWindowTabStripTabHotBorder = hotBorder;
		DocumentWindowTabStripTabHotText = text;
		DocumentWindowTabStripTabSelectedBack = window;
		DocumentWindowTabStripTabSelectedBorder = border;
		DocumentWindowTabStripTabSelectedText = text;
		DocumentWindowTabStripTabSelectedUnfocusedBack = window;
		DocumentWindowTabStripTabSelectedUnfocusedText = text;
		// The form background runs from backLight to backDark, and in a flat scheme both equal the
		// surface.
		FormBackGradientBegin = backLight;
		FormBackGradientEnd = backDark;
		// Menus are drawn on the window color, and only the hot check icon takes an accent mix.
		MenuBack = window;
		MenuBorder = border;
		MenuCheckIconBack = window;
		MenuCheckIconGlyph = text;
		MenuCheckIconDisabledBack = window;
		MenuCheckIconDisabledGlyph = textDisabled;
		MenuCheckIconHotBack = hotBack;
		MenuCheckIconHotGlyph = text;
		// The icon column gradient runs from backLight through back to backDark, the same
		// three-stop pattern that the toolbar and its options button use.
		MenuIconColumnBackGradientBegin = backLight;
		MenuIconColumnBackGradientEnd = backDark;
		MenuIconColumnBackGradientMiddle = back;
		// The navigation bar reuses the gripper pairing and the two-stop light-to-dark gradient of
		// the other bars.
		NavigationBarGripperDark = border;
		NavigationBarGripperLight = backLight;
		NavigationBarHeaderBackGradientBegin = backLight;
		NavigationBarHeaderBackGradientEnd = backDark;
		NavigationBarHeaderText = text;
		// Navigation pane buttons have four stops, and both middle stops are the surface.
		NavigationPaneButtonBackGradientBegin = backLight;
		NavigationPaneButtonBackGradientEnd = backDark;
		NavigationPaneButtonBackGradientMid1 = back;
		NavigationPaneButtonBackGradientMid2 = back;
		// Hot pane buttons fill every stop with hotBack. Pressed and hot-pressed both use
		// pressedBack, so those two states look the same.
		NavigationPaneButtonHotBackGradientBegin = hotBack;
		NavigationPaneButtonHotBackGradientEnd = hotBack;
		NavigationPaneButtonHotBackGradientMid1 = hotBack;
		NavigationPaneButtonHotBackGradientMid2 = hotBack;
		NavigationPaneButtonHotPressedBackGradientBegin = pressedBack;
		NavigationPaneButtonHotPressedBackGradientEnd = pressedBack;
		NavigationPaneButtonHotPressedBackGradientMid1 = pressedBack;
		NavigationPaneButtonHotPressedBackGradientMid2 = pressedBack;
		NavigationPaneButtonPressedBackGradientBegin = pressedBack;
		NavigationPaneButtonPressedBackGradientEnd = pressedBack;
		NavigationPaneButtonPressedBackGradientMid1 = pressedBack;
		NavigationPaneButtonPressedBackGradientMid2 = pressedBack;
		// The status bar uses the surface as its back and border for its panel edges and the dark
		// gripper line.
		StatusBarBack = back;
		StatusBarGripperDark = border;
		StatusBarGripperLight = backLight;
		StatusBarPanelBorder = border;
		StatusBarPanelDisabledText = textDisabled;
		// All three link states share the accent, so visited and active links look the same as
		// plain links.
		StatusBarPanelLinkActiveText = accent;
		StatusBarPanelLinkText = accent;
		StatusBarPanelLinkVisitedText = accent;
		StatusBarPanelText = text;
		// The filled part of the progress bar is the accent with accentText, and the unfilled part
		// is the window color with the key text.
		StatusBarProgressFilledBack = accent;
		StatusBarProgressFilledText = accentText;
		StatusBarProgressUnfilledBack = window;
		StatusBarProgressUnfilledText = text;
		// The toolbar gradient, like the icon column, runs from backLight through back to
		// backDark.
		ToolBarBackGradientBegin = backLight;
		ToolBarBackGradientEnd = backDark;
		ToolBarBackGradientMiddle = back;
		// A floating toolbar's title uses backDark, like an inactive dock title bar.
		ToolBarFloatingTitleBack = backDark;
		ToolBarFloatingTitleText = text;
		ToolBarGripperDark = border;
		ToolBarGripperLight = backLight;
		ToolBarOptionsBackGradientBegin = backLight;
		ToolBarOptionsBackGradientEnd = backDark;
		ToolBarOptionsBackGradientMiddle = back;
		// The options button's hot and pressed states are single colors, like the bar buttons.
		ToolBarOptionsHotBackGradientBegin = hotBack;
		ToolBarOptionsHotBackGradientEnd = hotBack;
		ToolBarOptionsHotBackGradientMiddle = hotBack;
		ToolBarOptionsPressedBackGradientBegin = pressedBack;
		ToolBarOptionsPressedBackGradientEnd = pressedBack;
		ToolBarOptionsPressedBackGradientMiddle = pressedBack;
		// Separators pair border with backLight, and the toolbar shadow also uses border.
		ToolBarSeparatorDark = border;
		ToolBarSeparatorLight = backLight;
		ToolBarShadow = border;
		// Tool window tab strip buttons repeat the document tab strip button colors exactly.
		ToolWindowTabStripButtonBack = back;
		ToolWindowTabStripButtonBorder = border;
		ToolWindowTabStripButtonGlyph = text;
		ToolWindowTabStripButtonHotBack = hotBack;
		ToolWindowTabStripButtonHotBorder = hotBorder;
		ToolWindowTabStripButtonHotGlyph = text;
		ToolWindowTabStripButtonPressedBack = pressedBack;
		ToolWindowTabStripButtonPressedBorder = pressedBorder;
		ToolWindowTabStripButtonPressedGlyph = text;
		// Tool window tabs use the same idle, hot and disabled colors as document tabs.
		ToolWindowTabStripTabBack = back;
		ToolWindowTabStripTabBorder = border;
		ToolWindowTabStripTabText = text;
		ToolWindowTabStripTabDisabledText = textDisabled;
		ToolWindowTabStripTabHotBack = hotBack;
		ToolWindowTabStripTabHotBorder = hotBorder;
		ToolWindowTabStripTabHotText = text;
		// Selected tool window tabs take the window color, so they differ from the surface-colored
		// idle tabs unless the surface equals the window color, as it does in MetroLight.
		ToolWindowTabStripTabSelectedBack = window;
		ToolWindowTabStripTabSelectedBorder = border;
		ToolWindowTabStripTabSelectedText = text;
	}
}
