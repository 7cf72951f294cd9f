using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.RegularExpressions;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Specifies the search scope of the editor view.
	/// </summary>
	public enum EditorSearchScope
	{
		/// <summary>
		/// The scope of the search is the active document.
		/// </summary>
		Document,

		/// <summary>
		/// The scope of the search is the selected text of the active document.
		/// </summary>
		Selection
	}}
