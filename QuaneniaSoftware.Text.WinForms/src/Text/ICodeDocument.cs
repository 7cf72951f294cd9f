using System;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides a text document that has a syntax language, which lexes and parses it.
	/// </summary>
	public interface ICodeDocument : ITextDocument, IParseTarget
	{
		/// <summary>
		/// Gets or sets the syntax language of the document.
		/// </summary>
		ISyntaxLanguage Language { get; set; }

		/// <summary>
		/// Gets the data the language's parser made from the current text, or <c>null</c>.
		/// </summary>
		IParseData ParseData { get; }

		/// <summary>
		/// Gets the properties that services attach to the document.
		/// </summary>
		PropertyDictionary Properties { get; }

		/// <summary>
		/// Occurs after <see cref="Language"/> changed.
		/// </summary>
		event EventHandler<SyntaxLanguageChangedEventArgs> LanguageChanged;

		/// <summary>
		/// Occurs after <see cref="ParseData"/> changed.
		/// </summary>
		event EventHandler ParseDataChanged;

		/// <summary>
		/// Adds a handler of <see cref="LanguageChanged"/> that runs before the handlers of lower priority.
		/// </summary>
		void AddLanguageChangedEventHandler(EventHandler<SyntaxLanguageChangedEventArgs> handler, EventHandlerPriority priority);

		/// <summary>
		/// Removes a handler added by <see cref="AddLanguageChangedEventHandler"/>.
		/// </summary>
		void RemoveLanguageChangedEventHandler(EventHandler<SyntaxLanguageChangedEventArgs> handler, EventHandlerPriority priority);
	}
}
