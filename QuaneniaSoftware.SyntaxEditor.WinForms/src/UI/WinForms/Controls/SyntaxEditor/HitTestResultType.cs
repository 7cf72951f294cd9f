using QuaneniaSoftware.Text;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Specifies a hit test result type.
	/// </summary>
	public enum HitTestResultType
	{
		/// <summary>
		/// A result that isn't supported.
		/// </summary>
		Other = 0,

		/// <summary>
		/// The result is over the splitter.
		/// </summary>
		Splitter = 1,

		/// <summary>
		/// The result is over a character in the viewed text.
		/// </summary>
		ViewTextAreaOverCharacter = 2,

		/// <summary>
		/// The result is over an intra-text spacer in the viewed text.
		/// </summary>
		ViewTextAreaOverIntraTextSpacer = 3,

		/// <summary>
		/// The result is over an intra-line spacer in the viewed text.
		/// </summary>
		ViewTextAreaOverIntraLineSpacer = 4,

		/// <summary>
		/// The result is over the viewed text on a line.
		/// </summary>
		ViewTextAreaOverLine = 5,

		/// <summary>
		/// The result is over the viewed text area.
		/// </summary>
		ViewTextArea = 6,

		/// <summary>
		/// The result is over the margin area.
		/// </summary>
		ViewMargin = 7,

		/// <summary>
		/// The result is over a scroll bar.
		/// </summary>
		ViewScrollBar = 8,

		/// <summary>
		/// The result is over the block thumb of a scroll bar.
		/// </summary>
		ViewScrollBarBlock = 9,

		/// <summary>
		/// The result is over the splitter of a scroll bar.
		/// </summary>
		ViewScrollBarSplitter = 10,

		/// <summary>
		/// The result is over the tray area of a scroll bar.
		/// </summary>
		ViewScrollBarTray = 11
	}}
