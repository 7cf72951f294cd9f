using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Specifies the visual style of the caret.
	/// </summary>
	public enum CaretKind
	{
		/// <summary>
		/// A single vertical line.
		/// </summary>
		VerticalLine,

		/// <summary>
		/// A single horizontal underline.
		/// </summary>
		HorizontalUnderline,

		/// <summary>
		/// A solid-filled block.
		/// </summary>
		Block,
	}}
