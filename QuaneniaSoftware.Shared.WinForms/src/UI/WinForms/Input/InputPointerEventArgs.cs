using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Input;

/// <summary>
/// Provides data for a pointer event that an <see cref="InputAdapter"/> raises for an <see cref="IInputElement"/>.
/// </summary>
public class InputPointerEventArgs : EventArgs
{
	/// <summary>The element that the event is for.</summary>
	private readonly IInputElement element;

	/// <summary>The mouse data that the event came from, in the host control's client coordinates.</summary>
	private readonly MouseEventArgs mouseEventArgs;

	/// <summary>
	/// Initializes a new instance of the <see cref="InputPointerEventArgs"/> class.
	/// </summary>
	/// <param name="element">The element that the event is for.</param>
	/// <param name="mouseEventArgs">The mouse data, in the client coordinates of the element's host control.</param>
	public InputPointerEventArgs(IInputElement element, MouseEventArgs mouseEventArgs)
	{
		this.element = element;
		this.mouseEventArgs = mouseEventArgs ?? throw new ArgumentNullException(nameof(mouseEventArgs));
	}

	/// <summary>Gets the kind of device; Windows Forms mouse events come from the mouse.</summary>
	public InputDeviceKind DeviceKind => InputDeviceKind.Mouse;

	/// <summary>Gets or sets whether a handler dealt with the event.</summary>
	public bool Handled { get; set; }

	/// <summary>Gets the mouse data that the event came from.</summary>
	protected MouseEventArgs MouseEventArgs => mouseEventArgs;

	/// <summary>
	/// Returns the pointer position relative to the top-left corner of an element or control.
	/// </summary>
	/// <param name="relativeTo">The element or control, or <c>null</c> for the client coordinates of the event's host.</param>
	/// <returns>The position.</returns>
	public Point GetPosition(IInputElement relativeTo)
	{
		var position = mouseEventArgs.Location;
		if (relativeTo == null)
			return position;

		var sourceHost = GetHost(element);
		var targetHost = GetHost(relativeTo);
		if ((sourceHost != null) && (targetHost != null) && (sourceHost != targetHost))
			position = targetHost.PointToClient(sourceHost.PointToScreen(position));

		if (relativeTo is UIElement uiElement)
		{
			var offset = uiElement.VisualOffset;
			position.Offset(-offset.X, -offset.Y);
		}
		return position;
	}

	/// <summary>Returns the control that hosts an element, or the control itself.</summary>
	private static Control GetHost(IInputElement inputElement)
		=> (inputElement as Control) ?? (inputElement as UIElement)?.GetHostControl();
}

/// <summary>
/// Provides data for a pointer press or release.
/// </summary>
public class InputPointerButtonEventArgs : InputPointerEventArgs
{
	/// <summary>The button that changed.</summary>
	private readonly InputPointerButtonKind buttonKind;

	/// <summary>
	/// Initializes a new instance of the <see cref="InputPointerButtonEventArgs"/> class.
	/// </summary>
	/// <param name="element">The element that the event is for.</param>
	/// <param name="mouseEventArgs">The mouse data.</param>
	/// <param name="buttonKind">The button that changed.</param>
	public InputPointerButtonEventArgs(IInputElement element, MouseEventArgs mouseEventArgs, InputPointerButtonKind buttonKind)
		: base(element, mouseEventArgs)
	{
		this.buttonKind = buttonKind;
	}

	/// <summary>Gets the button that changed.</summary>
	public InputPointerButtonKind ButtonKind => buttonKind;

	/// <summary>Gets whether the button is the primary (left) button.</summary>
	public bool IsPrimaryButton => buttonKind == InputPointerButtonKind.Primary;
}

/// <summary>
/// Provides data for a turn of the mouse wheel.
/// </summary>
public class InputPointerWheelEventArgs : InputPointerEventArgs
{
	/// <summary>
	/// Initializes a new instance of the <see cref="InputPointerWheelEventArgs"/> class.
	/// </summary>
	/// <param name="element">The element that the event is for.</param>
	/// <param name="mouseEventArgs">The mouse data.</param>
	public InputPointerWheelEventArgs(IInputElement element, MouseEventArgs mouseEventArgs)
		: base(element, mouseEventArgs)
	{
	}

	/// <summary>Gets the signed amount that the wheel turned, in multiples of 120 per notch.</summary>
	public int Delta => MouseEventArgs.Delta;
}
