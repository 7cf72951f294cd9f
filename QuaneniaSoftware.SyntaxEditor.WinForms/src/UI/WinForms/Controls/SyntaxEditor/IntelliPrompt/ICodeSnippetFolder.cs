using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents a folder of code snippets, with its sub-folders.
	/// </summary>
	public interface ICodeSnippetFolder {

		/// <summary>
		/// Gets the sub-folders.
		/// </summary>
		IList<ICodeSnippetFolder> Folders { get; }

		/// <summary>
		/// Gets the snippets in the folder.
		/// </summary>
		IList<ICodeSnippetMetadata> Items { get; }

		/// <summary>
		/// Gets the name of the folder.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Returns the snippet in the folder or its sub-folders whose shortcut matches.
		/// </summary>
		/// <returns>The snippet in the folder or its sub-folders whose shortcut matches.</returns>
		ICodeSnippetMetadata FindItemByShortcut(string shortcut, bool isCaseSensitive);

	}

}
