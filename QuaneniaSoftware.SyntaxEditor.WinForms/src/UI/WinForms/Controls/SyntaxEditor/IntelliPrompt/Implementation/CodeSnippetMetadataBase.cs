namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Represents a base class for code snippet metadata.
	/// </summary>
	public abstract class CodeSnippetMetadataBase : ICodeSnippetMetadata
	{
		private CodeSnippetKind codeKind;
		private string codeLanguage;
		private string description;
		private string shortcut;
		private CodeSnippetTypes snippetTypes;
		private string title;

		/// <summary>
		/// Initializes a new instance of the CodeSnippetMetadataBase class.
		/// </summary>
		protected CodeSnippetMetadataBase()
		{
			// New metadata defaults to Expansion, so a snippet that never sets SnippetTypes can
			// still be inserted as an expansion.
			this.snippetTypes = CodeSnippetTypes.Expansion;
		}

		/// <summary>
		/// Returns the full code snippet.
		/// </summary>
		/// <returns>The full code snippet.</returns>
		public abstract ICodeSnippet GetCodeSnippet();

		/// <summary>
		/// Gets or sets the kind of code snippet.
		/// </summary>
		/// <value>One of the <see cref="CodeSnippetKind"/> values.</value>
		public CodeSnippetKind CodeKind
		{
			get { return this.codeKind; }
			set { this.codeKind = value; }
		}

		/// <summary>
		/// Gets or sets the language of the code snippet.
		/// </summary>
		/// <value>The language of the code snippet.</value>
		public string CodeLanguage
		{
			// LoadFrom compares this ordinally, ignoring case, against the requested language.
			get { return this.codeLanguage; }
			set { this.codeLanguage = value; }
		}

		/// <summary>
		/// Gets or sets the description of the snippet.
		/// </summary>
		/// <value>The description of the snippet.</value>
		public string Description
		{
			get { return this.description; }
			set { this.description = value; }
		}

		/// <summary>
		/// Gets or sets the shortcut.
		/// </summary>
		/// <value>The shortcut.</value>
		public string Shortcut
		{
			// FindItemByShortcut compares this ordinally, so a null shortcut matches only a null
			// search string.
			get { return this.shortcut; }
			set { this.shortcut = value; }
		}

		/// <summary>
		/// Gets or sets a bitfield that represents how the snippet can be inserted.
		/// </summary>
		/// <value>A bitfield that represents how the snippet can be inserted.</value>
		public CodeSnippetTypes SnippetTypes
		{
			// This is a bitfield, so several insertion kinds may be combined in one value.
			get { return this.snippetTypes; }
			set { this.snippetTypes = value; }
		}

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title
		{
			get { return this.title; }
			set { this.title = value; }
		}
	}
}
