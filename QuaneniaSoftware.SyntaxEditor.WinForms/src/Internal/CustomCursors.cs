using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Holds the cursors that the editor's margins show.
	/// </summary>
	internal static class CustomCursors
	{
		/// <summary>
		/// Gets the cursor over the selection and outlining margins. The product's right-pointing arrow is a cursor
		/// resource that this source does not hold, so the standard arrow stands in for it.
		/// </summary>
		public static Cursor ReverseArrow => Cursors.Arrow;
	}
}
