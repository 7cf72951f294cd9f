using System.Windows.Forms;

namespace QuaneniaSoftware.Win32;

/// <summary>
/// Provides the data of a mouse event that a mouse hook reports to an <see cref="IMouseHookCallback"/>.
/// </summary>
public class MouseHookEventArgs : MouseEventArgs
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MouseHookEventArgs"/> class.
	/// </summary>
	/// <param name="button">The <see cref="MouseButtons"/> that was pressed.</param>
	/// <param name="clicks">The number of clicks.</param>
	/// <param name="x">The x-coordinate of the pointer, in screen coordinates.</param>
	/// <param name="y">The y-coordinate of the pointer, in screen coordinates.</param>
	/// <param name="delta">The number of detents the wheel turned.</param>
	public MouseHookEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
		: base(button, clicks, x, y, delta)
	{
	}
}
