using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Provides the requirements for a control that hosts an element tree.
	/// </summary>
	public interface IUIControl
	{
		/// <summary>Gets the size that the control computed during the last measure.</summary>
		Size DesiredSize { get; }

		/// <summary>Gets or sets the element that has captured the mouse.</summary>
		IUIElement MouseCaptureElement { get; set; }

		/// <summary>Creates a <see cref="Graphics"/> for the control.</summary>
		/// <returns>A new <see cref="Graphics"/>.</returns>
		Graphics CreateGraphics();

		/// <summary>Invalidates the control.</summary>
		/// <param name="levels">The parts that are invalid.</param>
		/// <param name="types">How the invalidation is performed.</param>
		void Invalidate(InvalidationLevels levels, InvalidationTypes types);

		/// <summary>Measures the control and its child elements.</summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The size available.</param>
		void Measure(Graphics g, Size availableSize);
	}
}
