using System;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Specifies the state in which an element is drawn. Several names stand for one state, as the callers name them.
	/// </summary>
	[Flags]
	public enum UIElementDrawState
	{
		/// <summary>No special state.</summary>
		None = 0x0,

		/// <summary>No special state.</summary>
		Normal = None,

		/// <summary>The mouse is over the element.</summary>
		Hot = 0x1,

		/// <summary>The mouse is over the element.</summary>
		HotTrack = Hot,

		/// <summary>The mouse is over the element.</summary>
		HotTracking = Hot,

		/// <summary>The mouse is over the element.</summary>
		Hover = Hot,

		/// <summary>The mouse is over the element.</summary>
		MouseOver = Hot,

		/// <summary>The mouse is over the element.</summary>
		IsMouseOver = Hot,

		/// <summary>The mouse is over the element.</summary>
		ContainsMouse = Hot,

		/// <summary>The element is pressed.</summary>
		Pressed = 0x2,

		/// <summary>The element is pressed.</summary>
		IsPressed = Pressed,

		/// <summary>The element is pressed.</summary>
		Down = Pressed,

		/// <summary>The element is pressed while the mouse is over it.</summary>
		HotPressed = Hot | Pressed,

		/// <summary>The element is disabled.</summary>
		Disabled = 0x4,

		/// <summary>The element has the focus.</summary>
		Focused = 0x8,

		/// <summary>The element is selected.</summary>
		Selected = 0x10,

		/// <summary>The element is checked.</summary>
		Checked = 0x20,

		/// <summary>The element is expanded.</summary>
		Expanded = 0x40,

		/// <summary>The element is active.</summary>
		Active = 0x80,

		/// <summary>A context menu of the element is open.</summary>
		ContextMenuActive = 0x100,

		/// <summary>The element has captured the mouse.</summary>
		MouseCaptured = 0x200,

		/// <summary>The left mouse button is down on the element, the same as <see cref="Pressed"/>, which a link sets while it holds the capture.</summary>
		LeftButtonDown = Pressed,

		/// <summary>The right mouse button is down on the element.</summary>
		RightButtonDown = 0x800,

		/// <summary>The element is drawn on the right (far) side.</summary>
		Right = 0x1000,
	}
}
