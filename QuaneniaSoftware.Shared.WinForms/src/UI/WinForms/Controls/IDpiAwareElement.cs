using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Provides the requirements for an object that scales itself for the DPI of its display.
	/// </summary>
	public interface IDpiAwareElement
	{
		/// <summary>
		/// Gets the DPI scale factor of the element, where <c>1</c> means 96 DPI.
		/// </summary>
		SizeF DpiScaleFactor { get; }

		/// <summary>
		/// Notifies the element that the DPI scale factor changed.
		/// </summary>
		/// <param name="scaleFactor">The new scale factor.</param>
		void DpiScaleChanged(SizeF scaleFactor);
	}
}
