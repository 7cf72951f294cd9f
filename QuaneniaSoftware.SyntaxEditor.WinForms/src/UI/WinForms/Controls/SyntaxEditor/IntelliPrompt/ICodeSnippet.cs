using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents a code snippet: its header and the code, with the declarations of its fields.
	/// </summary>
	public interface ICodeSnippet {

		/// <summary>
		/// Gets the author of the code snippet.
		/// </summary>
		string Author { get; }

		/// <summary>
		/// Gets the delimiter that marks fields in the code.
		/// </summary>
		string CodeDelimiter { get; }

		/// <summary>
		/// Gets the kind of code that the snippet holds.
		/// </summary>
		CodeSnippetKind CodeKind { get; }

		/// <summary>
		/// Gets the language of the code snippet.
		/// </summary>
		string CodeLanguage { get; }

		/// <summary>
		/// Gets the code of the snippet.
		/// </summary>
		string CodeText { get; }

		/// <summary>
		/// Gets the declarations of the snippet's fields.
		/// </summary>
		IList<ICodeSnippetDeclaration> Declarations { get; }

		/// <summary>
		/// Gets the description of the snippet.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Gets the URL of help about the snippet.
		/// </summary>
		string HelpUrl { get; }

		/// <summary>
		/// Gets the namespaces that the code needs imported.
		/// </summary>
		IList<string> ImportedNamespaces { get; }

		/// <summary>
		/// Gets the keywords of the snippet.
		/// </summary>
		IList<string> Keywords { get; }

		/// <summary>
		/// Gets the assemblies that the code needs referenced.
		/// </summary>
		IList<ICodeSnippetAssemblyReference> References { get; }

		/// <summary>
		/// Gets the shortcut that inserts the snippet.
		/// </summary>
		string Shortcut { get; }

		/// <summary>
		/// Gets how the snippet can be inserted.
		/// </summary>
		CodeSnippetTypes SnippetTypes { get; }

		/// <summary>
		/// Gets custom data attached to the snippet.
		/// </summary>
		object Tag { get; }

		/// <summary>
		/// Gets the title of the snippet.
		/// </summary>
		string Title { get; }

	}

}
