using QuaneniaSoftware.Text;
using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Specifies options for editor view selection batching.
	/// </summary>
	[Flags]
	public enum EditorViewSelectionBatchOptions
	{
		/// <summary>
		/// None of the options are enabled.
		/// </summary>
		None = 0,

		/// <summary>
		/// Do not scroll to the caret position.
		/// </summary>
		NoScrollToCaret = 1,

		/// <summary>
		/// Do not update the preferred caret horizontal locations collection.
		/// </summary>
		NoPreferredCaretHorizontalLocationsUpdate = 2,

		/// <summary>
		/// Do not clear code block selection history at the end of the batch operation.
		/// </summary>
		NoClearCodeBlockSelectionHistory = 4,

		/// <summary>
		/// Forces the <see cref="EditorView.SelectionChanged"/> event to be raised at the end of the batch operation.
		/// </summary>
		ForceSelectionChangedEvent = 8,

		/// <summary>
		/// Do not reset the find start offset at the end of the batch operation.
		/// </summary>
		NoResetSearchStartOffset = 16,

		/// <summary>
		/// Ensures that the caret is expanded at the end of the batch operation.
		/// </summary>
		EnsureExpanded = 32
	}
}
