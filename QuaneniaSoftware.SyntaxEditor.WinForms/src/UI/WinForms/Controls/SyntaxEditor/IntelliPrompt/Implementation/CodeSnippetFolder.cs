using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Represents a folder of code snippet metadata.
	/// </summary>
	public class CodeSnippetFolder : ICodeSnippetFolder
	{
		/// <summary>
		/// Name and Tag are stored as given, with no checks; a folder built by LoadFrom takes its
		/// name from the last segment of its directory path.
		/// </summary>
		private string name;
		private object tag;
		/// <summary>
		/// Both lists stay null until first read through Folders or Items, so a folder nobody
		/// filled allocates no list.
		/// </summary>
		private List<ICodeSnippetFolder> folders;
		private List<ICodeSnippetMetadata> items;

		/// <summary>
		/// Initializes a new instance of the CodeSnippetFolder class.
		/// </summary>
		/// <param name="name">The name of the folder.</param>
		public CodeSnippetFolder(string name)
		{
			// Store the name of the folder
			this.Name = name;
		}

		/// <summary>
		/// Searches the folder and all of its subitems for the item with the specified shortcut, which is optionally case sensitive.
		/// </summary>
		/// <param name="shortcut">The shortcut being searched for.</param>
		/// <param name="isCaseSensitive">
		/// <see langword="true"/> if the comparison should be case sensitive; otherwise, <see langword="false"/>.
		/// </param>
		/// <returns>The metadata with the specified shortcut; otherwise, <see langword="null"/>.</returns>
		public ICodeSnippetMetadata FindItemByShortcut(string shortcut, bool isCaseSensitive)
		{
			// Items in this folder are checked before any child folder, so a direct match wins
			// over a deeper snippet with the same shortcut.
			if (this.items != null)
				foreach (ICodeSnippetMetadata metadata in this.items)
					if (String.Compare(metadata.Shortcut, shortcut, isCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) == 0)
						return metadata;

			if (this.folders != null)
				foreach (ICodeSnippetFolder folder in this.folders)
				{
					// Child folders are searched depth-first in list order, and the first match
					// found ends the whole search.
					ICodeSnippetMetadata metadata = folder.FindItemByShortcut(shortcut, isCaseSensitive);
					if (metadata != null)
						return metadata;
				}

			return null;
		}

		/// <summary>
		/// Gets a collection containing the child folders.
		/// </summary>
		/// <value>A collection containing the child folders.</value>
		public IList<ICodeSnippetFolder> Folders
		{
			get
			{
				if (this.folders == null)
					this.folders = new List<ICodeSnippetFolder>();

				return this.folders;
			}
		}

		/// <summary>
		/// Gets a collection containing the items in the folder.
		/// </summary>
		/// <value>A collection containing the items in the folder.</value>
		public IList<ICodeSnippetMetadata> Items
		{
			get
			{
				if (this.items == null)
					this.items = new List<ICodeSnippetMetadata>();

				return this.items;
			}
		}

		/// <summary>
		/// Returns a root code snippet folder that is populated with metadata loaded from the specified path for a given language.
		/// </summary>
		/// <param name="path">The path from which the metadata should be loaded.</param>
		/// <param name="language">The language of the metadata to return.</param>
		/// <returns>A root code snippet folder populated from the specified path.</returns>
		public static ICodeSnippetFolder LoadFrom(string path, string language)
		{
			// Null and empty paths both throw here, while a path to a missing directory returns
			// null instead.
			if (String.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");

			// Make sure the path exists
			if (!Directory.Exists(path))
				return null;

			CodeSnippetFolder folder = new CodeSnippetFolder(Path.GetFileName(path));
			CodeSnippetSerializer serializer = new CodeSnippetSerializer();

			// Load code snippets
			foreach (string filePath in Directory.EnumerateFiles(path, "*.snippet", SearchOption.TopDirectoryOnly))
			{
				// Errors are caught per file, so one unreadable snippet file is skipped and the
				// other files still load.
				try
				{
					IEnumerable<ICodeSnippet> snippets = serializer.LoadFromFile(filePath);
					if (snippets != null)
					{
						foreach (ICodeSnippet snippet in snippets)
						{
							// A file holding several snippets adds one item per snippet, and all
							// of them share the same file path.
							CodeSnippetFile file = new CodeSnippetFile(filePath, snippet);
							// A null or empty language keeps every snippet; otherwise languages
							// must match ordinally, ignoring case.
							if ((file != null) && ((String.IsNullOrEmpty(language)) || (String.Compare(file.CodeLanguage, language, StringComparison.OrdinalIgnoreCase) == 0)))
								folder.Items.Add(file);
						}
					}
				}
				catch (NotSupportedException) { } // The path is in an invalid string format
				catch (SecurityException) { } // The caller does not have path discovery permission
				catch (IOException) { } // Generic I/O error (for example, there's a network error)
				catch (UnauthorizedAccessException) { } // The caller does not have the required permission
			}

			// Load folders
			try
			{
				// An error while listing subdirectories stops adding further subfolders but keeps
				// the ones already added and all loaded files.
				foreach (string folderPath in Directory.EnumerateDirectories(path, "*", SearchOption.TopDirectoryOnly))
				{
					ICodeSnippetFolder childFolder = null;
					try
					{
						childFolder = CodeSnippetFolder.LoadFrom(folderPath, language);
					}
					catch (UnauthorizedAccessException) { } // The caller cannot list the subfolder, which is skipped
					// Branches with no matching snippets anywhere beneath them are left out of the
					// tree.
					if ((childFolder != null) && ((childFolder.Folders.Count + childFolder.Items.Count) > 0))
						folder.Folders.Add(childFolder);
				}
			}
			catch (NotSupportedException) { } // The path is in an invalid string format
			catch (SecurityException) { } // The caller does not have path discovery permission
			catch (IOException) { } // Generic I/O error (for example, there's a network error)

			// Return null if the folder was empty
			if (folder.Folders.Count + folder.Items.Count <= 0)
				return null;

			return folder;
		}

		#region ICodeSnippetFolder Members

		/// <summary>
		/// Gets or sets the name of the folder.
		/// </summary>
		/// <value>The name of the folder.</value>
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// Gets or sets an object contains data to associate with the folder.
		/// </summary>
		/// <value>An object contains data to associate with the folder.</value>
		public object Tag
		{
			get { return this.tag; }
			set { this.tag = value; }
		}

		#endregion
	}
}
