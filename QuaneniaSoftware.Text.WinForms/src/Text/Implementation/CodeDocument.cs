using System;
using System.Collections.Generic;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents a text document that has a syntax language, which lexes and parses it. The language's parser, when it
	/// has one, parses the text each time the text or the language changes.
	/// </summary>
	public partial class CodeDocument : TextDocument, ICodeDocument
	{
		private static readonly ISyntaxLanguage defaultLanguage = new SharedSyntaxLanguage();
		private readonly PrioritizedEventHandlerList<SyntaxLanguageChangedEventArgs> languageChangedHandlers = new PrioritizedEventHandlerList<SyntaxLanguageChangedEventArgs>();
		private readonly PropertyDictionary properties = new PropertyDictionary();
		private ISyntaxLanguage language = defaultLanguage;
		private IParseData parseData;
		private readonly string uniqueId = Guid.NewGuid().ToString();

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
				Parse();
			}
		}

		/// <inheritdoc/>
		public IParseData ParseData
		{
			get
			{
				return parseData;
			}
		}

		/// <inheritdoc/>
		public string UniqueId
		{
			get
			{
				return uniqueId;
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
			languageChangedHandlers.Add(handler, priority);
		}

		/// <inheritdoc/>
		public void NotifyParseComplete(IParseRequest request, IParseData parseData)
		{
			if (request == null)
				throw new ArgumentNullException(nameof(request));
			this.parseData = parseData;
			OnParseDataChanged(EventArgs.Empty);
		}

		/// <inheritdoc/>
		public event EventHandler ParseDataChanged;

		/// <summary>
		/// Raises the <see cref="ParseDataChanged"/> event.
		/// </summary>
		protected virtual void OnParseDataChanged(EventArgs e)
		{
			ParseDataChanged?.Invoke(this, e);
		}

		/// <inheritdoc/>
		protected override void OnTextChanged(ITextChange change)
		{
			base.OnTextChanged(change);
			Parse();
		}

		private void Parse()
		{
			IParser parser = language.GetParser();
			if (parser == null)
			{
				if (parseData != null)
				{
					parseData = null;
					OnParseDataChanged(EventArgs.Empty);
				}
				return;
			}
			ParseRequest request = new ParseRequest(uniqueId, CurrentSnapshot, parser, this);
			NotifyParseComplete(request, parser.Parse(request));
		}

		/// <summary>
		/// Raises the language changed handlers, those of high priority first and those of low priority last.
		/// </summary>
		protected virtual void OnLanguageChanged(SyntaxLanguageChangedEventArgs e)
		{
			languageChangedHandlers.Raise(this, e);
		}

		/// <inheritdoc/>
		public void RemoveLanguageChangedEventHandler(EventHandler<SyntaxLanguageChangedEventArgs> handler, EventHandlerPriority priority)
		{
			languageChangedHandlers.Remove(handler, priority);
		}
	}
}
