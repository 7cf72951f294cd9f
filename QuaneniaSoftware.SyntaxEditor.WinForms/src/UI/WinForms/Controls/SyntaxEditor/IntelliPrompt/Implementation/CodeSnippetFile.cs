using System;
using System.IO;
using System.Security;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Represents a file containing saved code snippet information.
	/// </summary>
	public class CodeSnippetFile : CodeSnippetMetadataBase {
		/// <summary>
		/// Initializes a new instance of the <see cref="CodeSnippetFile"/> class.
		/// </summary>
		/// <param name="path">The full path of the code snippet file on disk.</param>
		/// <param name="codeSnippet">A populated code snippet.</param>
		/// <exception cref="ArgumentNullException">
		/// The <i>path</i> parameter is <see langword="null"/> or empty.<br/>
		/// -or-<br/>
		/// The <i>codeSnippet</i> parameter is <see langword="null"/>.
		/// </exception>
		public CodeSnippetFile(string path, ICodeSnippet codeSnippet) {
			// Both checks run before any copying, so a half-initialized instance is never created.
			if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(EncodedStrings.Get(2582));
			if (codeSnippet == null) throw new ArgumentNullException(EncodedStrings.Get(39192));

			// Only the metadata is copied here. Declarations, code text and references are not
			// kept, and GetCodeSnippet reloads them from the file.
			Path		   = path;
			CodeKind		= codeSnippet.CodeKind;
			CodeLanguage	= codeSnippet.CodeLanguage;
			Description	 = codeSnippet.Description;
			Shortcut		= codeSnippet.Shortcut;
			SnippetTypes	= codeSnippet.SnippetTypes;
			Title		   = codeSnippet.Title;
		}

		/// <summary>
		/// Gets the <see cref="ICodeSnippet"/>.
		/// </summary>
		public override ICodeSnippet GetCodeSnippet() {
			try {
				// Build a code snippet from the file
				var codeSnippetSerializer = new CodeSnippetSerializer();
				// Every call reads the file again; nothing is cached between calls.
				var codeSnippets = codeSnippetSerializer.LoadFromFile(Path);
				if (codeSnippets != null) {
					foreach (var codeSnippet in codeSnippets)
						if (codeSnippet.Title == Title) return codeSnippet;
				}
			}
			catch (IOException) { }
			catch (NotSupportedException) { }
			catch (SecurityException) { }

			// This also returns null when the file cannot be read or no title matches, because
			// those I/O, format and security errors are caught above.
			return null;
		}

		/// <summary>
		/// Gets the path for the code snippet file.
		/// </summary>
		public string Path { get; private set; }
	}

}
