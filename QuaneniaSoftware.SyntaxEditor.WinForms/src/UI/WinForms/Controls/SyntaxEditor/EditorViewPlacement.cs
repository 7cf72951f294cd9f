using QuaneniaSoftware.Text;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor
{
	/// <summary>
	/// Specifies the placement of a view being opened in an editor file view adapter.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
	public enum EditorViewPlacement
	{
		/// <summary>
		/// The view should be placed by the adapter based on its configuration.
		/// </summary>
		Default = 1,

		/// <summary>
		/// The view should be placed in the lower pane (but if the upper pane hasn't been opened yet, then the lower pane will not automatically be opened).
		/// </summary>
		Lower = 1,

		/// <summary>
		/// The view should be placed in the upper pane (and the upper pane will be opened, if necessary).
		/// </summary>
		Upper = 2
	}
}
