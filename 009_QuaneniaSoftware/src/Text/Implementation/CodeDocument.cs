using System;
using System.Collections.Generic;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents a text document that has a syntax language, which lexes and parses it.
	/// </summary>
	public partial class CodeDocument : TextDocument, ICodeDocument
	{
		private static readonly ISyntaxLanguage defaultLanguage = new SharedSyntaxLanguage();
		private readonly List<KeyValuePair<EventHandler<SyntaxLanguageChangedEventArgs>, EventHandlerPriority>> languageChangedHandlers = new List<KeyValuePair<EventHandler<SyntaxLanguageChangedEventArgs>, EventHandlerPriority>>();
		private readonly PropertyDictionary properties = new PropertyDictionary();
		private ISyntaxLanguage language = defaultLanguage;

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeDocument"/> class with no text.
		/// </summary>
		public CodeDocument()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeDocument"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		public CodeDocument(string text) : base(text)
		{
		}

		/// <summary>
		/// Gets or sets the syntax language; <c>null</c> sets the default language, which has no services.
		/// </summary>
		public ISyntaxLanguage Language
		{
			get
			{
				return language;
			}
			set
			{
				ISyntaxLanguage newLanguage = value ?? defaultLanguage;
				if (newLanguage == language)
					return;
				ISyntaxLanguage oldLanguage = language;
				language = newLanguage;
				OnLanguageChanged(new SyntaxLanguageChangedEventArgs(oldLanguage, newLanguage));
			}
		}

		/// <inheritdoc/>
		public PropertyDictionary Properties
		{
			get
			{
				return properties;
			}
		}

		/// <inheritdoc/>
		public event EventHandler<SyntaxLanguageChangedEventArgs> LanguageChanged
		{
			add
			{
				AddLanguageChangedEventHandler(value, EventHandlerPriority.Normal);
			}
			remove
			{
				RemoveLanguageChangedEventHandler(value, EventHandlerPriority.Normal);
			}
		}

		/// <inheritdoc/>
		public void AddLanguageChangedEventHandler(EventHandler<SyntaxLanguageChangedEventArgs> handler, EventHandlerPriority priority)
		{
			if (handler != null)
				languageChangedHandlers.Add(new KeyValuePair<EventHandler<SyntaxLanguageChangedEventArgs>, EventHandlerPriority>(handler, priority));
		}

		/// <summary>
		/// Raises the language changed handlers, those of high priority first and those of low priority last.
		/// </summary>
		protected virtual void OnLanguageChanged(SyntaxLanguageChangedEventArgs e)
		{
			var handlers = languageChangedHandlers.ToArray();
			foreach (EventHandlerPriority priority in new[] { EventHandlerPriority.High, EventHandlerPriority.Normal, EventHandlerPriority.Low })
			{
				foreach (var handler in handlers)
				{
					if (handler.Value == priority)
						handler.Key(this, e);
				}
			}
		}

		/// <inheritdoc/>
		public void RemoveLanguageChangedEventHandler(EventHandler<SyntaxLanguageChangedEventArgs> handler, EventHandlerPriority priority)
		{
			int index = languageChangedHandlers.FindIndex(pair => pair.Key == handler && pair.Value == priority);
			if (index != -1)
				languageChangedHandlers.RemoveAt(index);
		}
	}
}
