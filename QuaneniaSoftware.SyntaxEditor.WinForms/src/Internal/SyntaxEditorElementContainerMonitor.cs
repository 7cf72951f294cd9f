using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Holds the <see cref="SyntaxEditor"/> whose element containers it follows.
	/// </summary>
	internal class SyntaxEditorElementContainerMonitor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SyntaxEditorElementContainerMonitor"/> class.
		/// </summary>
		/// <param name="syntaxEditor">The editor.</param>
		public SyntaxEditorElementContainerMonitor(SyntaxEditor syntaxEditor)
		{
			SyntaxEditor = syntaxEditor ?? throw new ArgumentNullException(nameof(syntaxEditor));
		}

		/// <summary>
		/// Gets the editor.
		/// </summary>
		public SyntaxEditor SyntaxEditor { get; }
	}
}
