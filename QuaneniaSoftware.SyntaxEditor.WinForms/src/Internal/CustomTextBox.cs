using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Provides a class that represents a custom <see cref="TextBox"/>.
/// </summary>
[ToolboxItem(false)]
internal class CustomTextBox : TextBox {
	private const int WM_NCPAINT = 0x85;

	private Color borderColor;
	private IWindowsColorScheme? colorScheme;

	[DllImport("User32.dll", EntryPoint = "GetWindowDC")]
	private static extern nint GetWindowDC(nint hWnd);

	[DllImport("User32.dll", EntryPoint = "ReleaseDC")]
	private static extern int ReleaseDC(nint hWnd, nint hDC);

	/// <summary>
	/// Initializes a new instance of the <see cref="CustomTextBox"/> class.
	/// </summary>
	public CustomTextBox() {
		InitializeColors();
	}

	internal Color BorderColor {
		get => borderColor;
		set {
			if (value != borderColor) {
				borderColor = value;
				Invalidate();
			}
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="CustomTextBox"/> color scheme.
	/// </summary>
	public IWindowsColorScheme ColorScheme {
		get => colorScheme ?? WindowsColorScheme.WindowsDefault;
		set {
			if (value == ColorScheme)
				return;
			colorScheme = value;
			InitializeColors();
		}
	}

	/// <summary>
	/// A dark scheme uses the lighter control color for the border and a light scheme uses the
	/// darker one, so the border stands out against the background.
	/// </summary>
	private void InitializeColors() {
		var colorScheme = ColorScheme;

		ForeColor = colorScheme.GetKnownColor(KnownColor.WindowText);
		BackColor = colorScheme.GetKnownColor(KnownColor.Window);
		BorderColor = colorScheme.Intent.IsDarkColorScheme() ? colorScheme.GetKnownColor(KnownColor.ControlLight) : colorScheme.GetKnownColor(KnownColor.ControlDark);
	}

	/// <summary>
	/// Processes Windows messages.
	/// </summary>
	/// <param name="m">The Windows <see cref="Message"/> to process.</param>
	protected override void WndProc(ref Message m) {
		// WM_NCPAINT is handled here and never passed to the base, so only this border is drawn in
		// the non-client area.
		if (m.Msg == WM_NCPAINT) {
			var hDC = GetWindowDC(Handle);
			try {
				using var graphixs = Graphics.FromHdcInternal(hDC);
				// The rectangle covers the whole window, since the window DC starts at the outer
				// window corner and not at the client area.
				var clientRectangle = new Rectangle(new Point(0, 0), Size);
				SimpleBorder.Draw(
					graphixs,
					clientRectangle,
					SimpleBorderStyle.Custom,
					BorderColor
				);

				// Fills the non-client area inside the 1 px border with the back color so nothing
				// of the default frame is left showing.
				SolidColorBackgroundFill.Draw(
					graphixs,
					clientRectangle.DeflateSides(Sides.All, 1),
					BackColor
				);
			} finally {
				// Releases the window DC in finally so it is freed even when drawing throws.
				ReleaseDC(Handle, hDC);
			}
		}
		else
			base.WndProc(ref m);
	}
}
