using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining {

	/// <summary>
	/// Specifies the outlining state of a line, as the outlining margin draws it.
	/// </summary>
	[Flags]
	public enum OutliningState {

		/// <summary>
		/// The line is in no node.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// An expanded node starts on the line.
		/// </summary>
		HasExpandedNodeStart = 0x1,

		/// <summary>
		/// A collapsed node starts on the line.
		/// </summary>
		HasCollapsedNode = 0x2,

		/// <summary>
		/// An expanded node ends on the line.
		/// </summary>
		HasExpandedNodeEnd = 0x4,

		/// <summary>
		/// The line starts in no expanded node that began on an earlier line.
		/// </summary>
		IsTopLevel = 0x8,

		/// <summary>
		/// An expanded node that the line is in, or that starts on it, goes on past the line's end.
		/// </summary>
		IsOpen = 0x10,

	}

}
