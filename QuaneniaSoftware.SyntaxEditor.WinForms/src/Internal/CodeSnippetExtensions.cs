using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides internal utility extension methods.
	/// </summary>
	internal static class CodeSnippetExtensions {
		
		/// <summary>
		/// Gets the code delimiter of the code snippet, or a "%" if no delimiter is specified, placed on both sides of a separator.
		/// </summary>
		/// <param name="codeSnippet">The <see cref="ICodeSnippet"/> whose value is being retrieved.</param>
		/// <returns>The code delimiter placed on both sides of a separator.</returns>
		public static string GetSafeCodeDelimiter(this ICodeSnippet codeSnippet) {
			// All helpers here throw on a null snippet before reading its delimiter.
			if (codeSnippet == null)
				throw new System.ArgumentNullException("codeSnippet");
			
			// Only a null delimiter falls back to "%"; any other value is used as given.
			string delimiter = codeSnippet.CodeDelimiter;
			if (delimiter == null)
				delimiter = "%";
			
			// With the fallback this yields "%$%".
			return delimiter + "$" + delimiter;
		}
		
		/// <summary>
		/// Gets the code delimiter of the code snippet, or a "%" if no delimiter is specified, written twice.
		/// </summary>
		/// <param name="codeSnippet">The <see cref="ICodeSnippet"/> whose value is being retrieved.</param>
		/// <returns>The code delimiter written twice.</returns>
		public static string GetLiteralValuePrefix(this ICodeSnippet codeSnippet) {
			if (codeSnippet == null)
				throw new System.ArgumentNullException("codeSnippet");
			
			string delimiter = codeSnippet.CodeDelimiter;
			if (delimiter == null)
				delimiter = "%";
			
			// With the fallback this yields "%%".
			return delimiter + delimiter;
		}

		/// <summary>
		/// Gets the code delimiter of the code snippet, or a "%" if no delimiter is specified, placed on both sides of an escape separator.
		/// </summary>
		/// <param name="codeSnippet">The <see cref="ICodeSnippet"/> whose value is being retrieved.</param>
		/// <returns>The code delimiter placed on both sides of an escape separator.</returns>
		public static string GetSafeCodeDelimiterEscaped(this ICodeSnippet codeSnippet) {
			if (codeSnippet == null)
				throw new System.ArgumentNullException("codeSnippet");

			string delimiter = codeSnippet.CodeDelimiter;
			if (delimiter == null)
				delimiter = "%";

			// The literal "\\" is a single backslash, so the fallback yields "%\%".
			return delimiter + "\\" + delimiter;
		}
		
		/// <summary>
		/// Gets the code delimiter of the code snippet, or a "%" if the delimiter is <see langword="null"/>.
		/// </summary>
		/// <param name="codeSnippet">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.ICodeSnippet"/> whose value is being retrieved.</param>
		/// <returns>The code delimiter, or a "%" if the delimiter is <see langword="null"/>.</returns>
		public static string GetSafeDelimiter(this ICodeSnippet codeSnippet) {
			if (codeSnippet == null)
				throw new System.ArgumentNullException("codeSnippet");
		
			// Same null fallback, returned without any separator.
			return (codeSnippet.CodeDelimiter ?? "%");
		}
	}
}
