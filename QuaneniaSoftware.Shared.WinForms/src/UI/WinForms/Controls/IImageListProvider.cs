using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Provides the requirements for an object that supplies the <see cref="ImageList"/> for one of its image properties.
	/// </summary>
	public interface IImageListProvider
	{
		/// <summary>Returns the <see cref="ImageList"/> for a property.</summary>
		/// <param name="instance">The object whose property is edited.</param>
		/// <param name="propertyName">The property, as handed on by the editor.</param>
		/// <returns>The <see cref="ImageList"/>, or <c>null</c>.</returns>
		ImageList GetImageList(object instance, object propertyName);
	}
}
