namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Provides the requirements for an element that receives mouse input.
	/// </summary>
	public interface IInputElement
	{
		/// <summary>Gets whether the element has captured the mouse.</summary>
		bool IsMouseCaptured { get; }

		/// <summary>Gets whether the mouse is directly over the element, and not over one of its children.</summary>
		bool IsMouseDirectlyOver { get; }

		/// <summary>Captures the mouse to the element.</summary>
		/// <returns><c>true</c> if the mouse was captured; otherwise, <c>false</c>.</returns>
		bool CaptureMouse();

		/// <summary>Releases the mouse capture, if the element holds it.</summary>
		void ReleaseMouseCapture();
	}
}
