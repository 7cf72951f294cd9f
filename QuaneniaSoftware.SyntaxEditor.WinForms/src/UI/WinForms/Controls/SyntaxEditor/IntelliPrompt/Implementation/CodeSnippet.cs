using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {
	/// <summary>
	/// Represents a code snippet.
	/// </summary>
	public class CodeSnippet : ICodeSnippet, ICodeSnippetMetadata {
		// Fields
		private List<ICodeSnippetDeclaration> declarationsList;
		/// <summary>
		/// These lists stay null until their property is first read, which saves allocations for
		/// snippets that never use them.
		/// </summary>
		private List<string> importedNamespaces;
		private List<string> keywordsList;
		private List<ICodeSnippetAssemblyReference> references;
		
		/// <summary>
		/// Returns an <see cref="ICodeSnippet"/> by implementing <see cref="ICodeSnippetMetadata"/> interface.
		/// </summary>
		ICodeSnippet ICodeSnippetMetadata.GetCodeSnippet() {
			// The snippet is its own metadata, so asking it for its code snippet returns the same
			// object and loads nothing.
			return this;
		}

		/// <summary>
		/// Gets or sets the author of the code snippet.
		/// </summary>
		/// <value>The author of the code snippet.</value>
		public string Author { get; set; }

		/// <summary>
		/// Gets or sets the delimiter used to denote code.
		/// </summary>
		/// <value>The delimiter used to denote code.</value>
		public string CodeDelimiter { get; set; }

		/// <summary>
		/// Gets or sets the kind of code contained in the snippet.
		/// </summary>
		/// <value>One of the <see cref="CodeSnippetKind"/> values.</value>
		public CodeSnippetKind CodeKind { get; set; }

		/// <summary>
		/// Gets or sets the language of the code snippet.
		/// </summary>
		/// <value>The language of the code snippet.</value>
		public string CodeLanguage { get; set; }

		/// <summary>
		/// Gets or sets the code text of the code snippet.
		/// </summary>
		/// <value>The code text of the code snippet.</value>
		public string CodeText { get; set; }

		/// <summary>
		/// Gets the declarations of the code snippet.
		/// </summary>
		/// <value>The declarations of the code snippet.</value>
		public IList<ICodeSnippetDeclaration> Declarations {
			get {
				// Created on first access, so this never returns null and items added through it
				// are kept on the snippet.
				if (declarationsList == null) declarationsList = new List<ICodeSnippetDeclaration>();
				return declarationsList;
			}
		}

		/// <summary>
		/// Gets or sets the description of the code snippet.
		/// </summary>
		/// <value>The description of the code snippet.</value>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the URL to help for this snippet.
		/// </summary>
		/// <value>The URL to help for this snippet.</value>
		public string HelpUrl { get; set; }

		/// <summary>
		/// Gets a list of imported namespaces.
		/// </summary>
		public IList<string> ImportedNamespaces {
			get {
				// Like the other list properties, this creates its list lazily and returns the
				// same list afterwards, so callers can add to it directly.
				if (importedNamespaces == null) importedNamespaces = new List<string>();
				return importedNamespaces;
			}
		}

		/// <summary>
		/// Gets a list of keywords.
		/// </summary>
		public IList<string> Keywords {
			get {
				if (keywordsList == null) keywordsList = new List<string>();
				return keywordsList;
			}
		}

		/// <summary>
		/// Gets the references of the code snippet.
		/// </summary>
		/// <value>The references of the code snippet.</value>
		public IList<ICodeSnippetAssemblyReference> References {
			get {
				if (references == null) references = new List<ICodeSnippetAssemblyReference>();
				return references;
			}
		}

		/// <summary>
		/// Gets or sets the shortcut of the code snippet.
		/// </summary>
		/// <value>The shortcut of the code snippet.</value>
		public string Shortcut { get; set; }

		/// <summary>
		/// Gets or sets the code snippet types supported by the snippet.
		/// </summary>
		/// <value>A bitwise combination of one or more <see cref="CodeSnippetTypes"/> enum members.</value>
		public CodeSnippetTypes SnippetTypes { get; set; }

		/// <summary>
		/// Gets or sets the custom data associated with the code snippet. 
		/// </summary>
		public object Tag { get; set; }

		/// <summary>
		/// Gets or sets the title of the code snippet.
		/// </summary>
		/// <value>The title of the code snippet.</value>
		public string Title { get; set; }
	}

}
