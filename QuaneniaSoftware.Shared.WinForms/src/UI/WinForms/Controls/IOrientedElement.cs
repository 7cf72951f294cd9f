using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Provides the requirements for an element that lays out horizontally or vertically.
	/// </summary>
	public interface IOrientedElement
	{
		/// <summary>Gets the orientation of the element.</summary>
		Orientation Orientation { get; }
	}
}
