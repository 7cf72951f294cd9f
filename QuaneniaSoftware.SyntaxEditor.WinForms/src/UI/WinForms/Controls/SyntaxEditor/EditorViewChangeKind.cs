using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies what changed in a <see cref="SyntaxEditor"/>'s settings, so that its views update those parts.
	/// </summary>
	[Flags]
	internal enum EditorViewChangeKind {

		/// <summary>
		/// Nothing.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// The views are drawn again.
		/// </summary>
		Render = 0x1,

		/// <summary>
		/// The views lay out their margins, text area and scroll bars again.
		/// </summary>
		Layout = 0x2,

		/// <summary>
		/// The views measure their lines again, as fonts, colours or word wrap changed.
		/// </summary>
		RenderData = 0x4,

		/// <summary>
		/// The views wrap their lines again.
		/// </summary>
		WordWrap = 0x8,

		/// <summary>
		/// The adornments are drawn again.
		/// </summary>
		Adornments = 0x10,

		/// <summary>
		/// The indentation guides are drawn again.
		/// </summary>
		IndentationGuides = 0x20,

		/// <summary>
		/// The scrolling extent changed.
		/// </summary>
		ScrollExtent = 0x40,

		/// <summary>
		/// The caret settings changed.
		/// </summary>
		Caret = 0x80,

		/// <summary>
		/// The bounds of the carets changed.
		/// </summary>
		CaretBounds = 0x100,

		/// <summary>
		/// Whether the carets show changed.
		/// </summary>
		CaretVisibility = 0x200,

		/// <summary>
		/// Everything.
		/// </summary>
		All = 0x3FF,

	}

}
