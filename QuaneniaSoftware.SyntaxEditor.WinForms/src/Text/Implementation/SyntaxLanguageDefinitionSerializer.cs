#define CODE_ANALYSIS

namespace QuaneniaSoftware.Text.Implementation;

using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.RegularExpressions;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

/// <summary>
///   Represents a serializer/deserializer for a language definition.
/// </summary>
public class SyntaxLanguageDefinitionSerializer
{
	/// <summary>
	///   Gets or sets the <see cref = "IHighlightingStyleRegistry" />.
	/// </summary>
	public IHighlightingStyleRegistry HighlightingStyleRegistry { get; set; }

	/// <summary>
	///   Gets or sets whether the built-in classification types are used for keys not found in the registry.
	/// </summary>
	public bool UseBuiltInClassificiationTypes { get; set; }

	/// <summary>
	///   Initializes an existing <see cref = "ISyntaxLanguage" /> from a language definition file.
	/// </summary>
	/// <param name = "language">The language to update.</param>
	/// <param name = "path">The path of the language definition file.</param>
	public void InitializeFromFile(ISyntaxLanguage language, string path)
	{
		if (language == null)
			throw new ArgumentNullException(nameof(language));
		if (path == null)
			throw new ArgumentNullException(nameof(path));

		// GetCallingAssembly must be evaluated here in the public method, so that resource lookups
		// for nested language sources use the caller's assembly rather than this one. The
		// definition's directory is kept so that relative "path" sources resolve next to it.
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			ReadResource(Assembly.GetCallingAssembly(), stream, language, Path.GetDirectoryName(path));
	}

	/// <summary>
	///   Initializes an existing <see cref = "ISyntaxLanguage" /> from a language definition <see cref = "Stream" />.
	/// </summary>
	/// <param name = "language">The language to update.</param>
	/// <param name = "stream">The <see cref = "Stream" /> of the language definition.</param>
	public void InitializeFromStream(ISyntaxLanguage language, Stream stream)
	{
		if (language == null)
			throw new ArgumentNullException(nameof(language));
		if (stream == null)
			throw new ArgumentNullException(nameof(stream));

		// A stream has no directory. Relative "path" sources are then only looked for under the
		// current directory.
		ReadResource(Assembly.GetCallingAssembly(), stream, language, null);
	}

	/// <summary>
	///   Loads an <see cref = "ISyntaxLanguage" /> from a language definition file.
	/// </summary>
	/// <param name = "path">The path of the language definition file.</param>
	/// <returns>The loaded <see cref = "ISyntaxLanguage" />.</returns>
	public ISyntaxLanguage LoadFromFile(string path)
	{
		if (path == null)
			throw new ArgumentNullException(nameof(path));

		ISyntaxLanguage language = null;
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			language = ReadResource(Assembly.GetCallingAssembly(), stream, null, Path.GetDirectoryName(path));

		return language;
	}

	/// <summary>
	///   Loads an <see cref = "ISyntaxLanguage" /> from a language definition <see cref = "Stream" />.
	/// </summary>
	/// <param name = "stream">The <see cref = "Stream" /> of the language definition.</param>
	/// <returns>The loaded <see cref = "ISyntaxLanguage" />.</returns>
	public ISyntaxLanguage LoadFromStream(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException(nameof(stream));

		return ReadResource(Assembly.GetCallingAssembly(), stream, null, null);
	}

	/// <summary>
	///   Attempts to find a loaded assembly by its simple name among the assemblies of the app domain.
	/// </summary>
	/// <param name = "name">The name of the assembly.</param>
	/// <returns>The assembly if found.</returns>
	private static Assembly GetEmbeddedAssemblyBySimpleName (string name)
	{
		if (string.IsNullOrEmpty(name))
			throw new ArgumentNullException("name");

		Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
		if(loadedAssemblies!= null)
		{
			foreach(Assembly assembly in loadedAssemblies)
			{
				// Compares against the simple name plus a comma, so "Foo" matches "Foo,
				// Version=..." but not "Foo.Bar, ...". The comparison ignores case, and the first
				// loaded match wins.
				if(assembly.FullName.StartsWith(name + ',', StringComparison.OrdinalIgnoreCase))
					return assembly;
			}
		}
		return null;
	}

	/// <summary>
	///   Initializes an <see cref = "ISyntaxLanguage" /> from a <see cref = "Stream" />.
	/// </summary>
	/// <param name = "assembly">The <see cref = "Assembly" /> the calling code is invoked within.</param>
	/// <param name = "stream">A <see cref = "Stream" /> of the language definition data.</param>
	/// <param name = "language">The language to update.</param>
	/// <param name = "filePath">The directory where the resource was loaded from or <c>null</c> if none.</param>
	/// <returns>An <see cref = "ISyntaxLanguage" />.</returns>
	private ISyntaxLanguage ReadResource (Assembly assembly, Stream stream, ISyntaxLanguage language, string filePath)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");

		var state = new LanguageSerializerState();
		state.Language = language;
		state.ExecutingAssembly = assembly;
		state.HighlightingStyleRegistry = this.HighlightingStyleRegistry;
		state.ResourceDirectory = filePath;

		// Malformed XML throws from Load before the try block, so it is not wrapped in
		// ArgumentException.
		XDocument document = XDocument.Load(stream);
		state.LanguageDefinition = document.Root;
		if (state.LanguageDefinition != null)
		{
			// Every failure while reading, including bad enum, integer, boolean or color values,
			// surfaces as an ArgumentException with the original exception as its inner exception.
			try
			{
				// A root with another name or namespace is silently skipped. The result is then an
				// exception when no language was passed in, or the passed language unchanged.
				if (state.LanguageDefinition.Name == XName.Get("languageDefinition", state.XmlNamespace))
					ReadLanguageDefinition(state);
			}
			catch (Exception ex)
			{
				throw new ArgumentException(SR.GetString(SRName.ExInvalidLanguageDefinitionStream), ex);
			}
		}

		// Also covers a root element without a "key" attribute when no language was supplied.
		if (state.Language == null)
			throw new ArgumentException(SR.GetString(SRName.ExInvalidLanguageDefinitionStream));

		return state.Language;
	}

	/// <summary>
	///   Reads the classification types and registers them with their highlighting styles.
	/// </summary>
	/// <param name = "context">The <see cref = "LanguageSerializerState" />.</param>
	[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	private void ReadCustom (LanguageSerializerState context)
	{
		XElement[] classificationTypeElements = GetElements(context.LanguageDefinition, "classificationTypesDefinition", "classificationType", context.XmlNamespace);
		if (classificationTypeElements == null)
			return;

		// Falls back to the ambient registry when none was set. The lookups at lexer time try the
		// configured registry first and then the ambient one, so types registered here are found
		// either way.
		IHighlightingStyleRegistry registry = context.HighlightingStyleRegistry ?? AmbientHighlightingStyleRegistry.Instance;
		BuiltInClassificationTypeProvider builtInProvider = (this.UseBuiltInClassificiationTypes ? new BuiltInClassificationTypeProvider(registry) : null);
		IHighlightingStyleColorPalette lightColorPalette = registry.LightColorPalette;
		IHighlightingStyleColorPalette darkColorPalette = registry.DarkColorPalette;
		foreach (XElement classificationTypeElement in classificationTypeElements)
		{
			string key = GetAttributeValue(classificationTypeElement, "key");
			if (string.IsNullOrEmpty(key))
				continue;

			// A key already known to the registry, or to the built-in provider when enabled, is
			// not registered again. The styles written for it in the definition are then ignored,
			// including the palette colors.
			IClassificationType classificationType = (registry != null ? registry.GetClassificationType(key) : null);
			if (classificationType == null)
				classificationType = builtInProvider?[key];

			if (classificationType == null)
			{
				string name = GetAttributeValue(classificationTypeElement, "name") ?? StringHelper.CreateDescription(key);
				// The attribute form is parsed first; the child element form is only read when the
				// attribute is absent or empty. A style with only default formatting comes back as
				// null.
				var lightHighlightingStyle = this.ParseOptionalHighlightingStyle(context, classificationTypeElement, "highlightingStyle");

				// With no usable light style, an empty style is registered and the light palette
				// is left untouched.
				if (lightHighlightingStyle == null)
					lightHighlightingStyle = new HighlightingStyle();
				else if (lightColorPalette != null)
				{
					if (lightHighlightingStyle.Foreground.HasValue)
						lightColorPalette.SetForeground(key, lightHighlightingStyle.Foreground);
					if (lightHighlightingStyle.Background.HasValue)
						lightColorPalette.SetBackground(key, lightHighlightingStyle.Background);
				}

				// The dark style only feeds the dark palette. The registry itself receives only
				// the light style.
				if (darkColorPalette != null)
				{
					var darkHighlightingStyle = this.ParseOptionalHighlightingStyle(context, classificationTypeElement, "highlightingStyleForDarkColorScheme");
					if (darkHighlightingStyle != null)
					{
						if (darkHighlightingStyle.Foreground.HasValue)
							darkColorPalette.SetForeground(key, darkHighlightingStyle.Foreground);
						if (darkHighlightingStyle.Background.HasValue)
							darkColorPalette.SetBackground(key, darkHighlightingStyle.Background);
					}
				}

				registry.Register(new ClassificationType(key, name), lightHighlightingStyle);
			}
		}
	}

	/// <summary>
	///   Reads a dynamic lexer element.
	/// </summary>
	/// <param name = "context">The <see cref = "LanguageSerializerState" />.</param>
	/// <param name = "element">The lexer <see cref = "XElement" />.</param>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	private void ReadDynamicLexer (LanguageSerializerState context, XElement element)
	{
		var dynamicLexer = new DynamicLexer();
		if (!string.IsNullOrEmpty(context.Language.Key))
			dynamicLexer.Key = context.Language.Key;

		// The lexer is registered before its states are read, so a transition without a language
		// source can find this lexer through the language being built.
		context.Language.RegisterService<ILexer>(dynamicLexer);
		context.Language.RegisterService<TokenTaggerProvider<TokenTagger>>(new TokenTaggerProvider<TokenTagger>());

		XElement[] lexicalMacroElements = GetElements(element, "lexicalMacros", "lexicalMacro", context.XmlNamespace);
		if (lexicalMacroElements != null)
		{
			foreach (XElement lexicalMacroElement in lexicalMacroElements)
			{
				string key = GetAttributeValue(lexicalMacroElement, "key");
				string pattern = GetAttributeValue(lexicalMacroElement, "pattern");
				if ((string.IsNullOrEmpty(key)) || (string.IsNullOrEmpty(pattern)))
					continue;

				var lexicalMacro = new DynamicLexicalMacro(key, pattern);
				dynamicLexer.LexicalMacros.Add(lexicalMacro);
			}
		}

		XElement[] lexicalStateElements = GetExactlyElements(element, "lexicalStates", "lexicalState", context.XmlNamespace);
		if (lexicalStateElements == null)
			return;

		foreach (XElement lexicalStateElement in lexicalStateElements)
		{
			string lexicalStateKey = GetAttributeValue(lexicalStateElement, "key");
			if (string.IsNullOrEmpty(lexicalStateKey))
				continue;

			// A repeated state key reuses the existing state, and later attributes overwrite
			// earlier ones. Scopes and pattern groups are appended to it.
			DynamicLexicalState lexicalState = dynamicLexer.LexicalStates[lexicalStateKey];
			if (lexicalState == null)
			{
				lexicalState = new DynamicLexicalState(lexicalStateKey);
				dynamicLexer.LexicalStates.Add(lexicalState);
			}

			int? id = GetIntAttributeValue(lexicalStateElement, "id");
			if (id.HasValue)
				lexicalState.Id = id.Value;

			int? defaultTokenId = GetIntAttributeValue(lexicalStateElement, "defaultTokenId");
			if (defaultTokenId.HasValue)
				lexicalState.DefaultTokenId = defaultTokenId.Value;

			// Assigned even when the attribute is absent, so a repeated state key can reset this
			// to null.
			lexicalState.DefaultTokenKey = GetAttributeValue(lexicalStateElement, "defaultTokenKey");

			string defaultClassificationTypeKey = GetAttributeValue(lexicalStateElement, "defaultClassificationTypeKey");
			if (!string.IsNullOrEmpty(defaultClassificationTypeKey))
			{
				lexicalState.DefaultClassificationType = (context.HighlightingStyleRegistry != null ? context.HighlightingStyleRegistry.GetClassificationType(defaultClassificationTypeKey) : null);
				if (lexicalState.DefaultClassificationType == null)
					lexicalState.DefaultClassificationType = AmbientHighlightingStyleRegistry.Instance.GetClassificationType(defaultClassificationTypeKey);
			}

			// Case sensitivity defaults to insensitive. An unknown name throws from Enum.Parse,
			// and the comparison ignores case.
			lexicalState.DefaultCaseSensitivity = ParseEnumValue(lexicalStateElement, "defaultCaseSensitivity", CaseSensitivity.Insensitive);
			// Any single AutoCorrect state or pattern group turns on the auto case corrector for
			// the whole language.
			if (lexicalState.DefaultCaseSensitivity == CaseSensitivity.AutoCorrect)
				context.AutoCaseCorrectorEnabled = true;

			XElement[] lexicalScopeElements = GetElements(lexicalStateElement, "lexicalScopes", "lexicalScope", context.XmlNamespace);
			if (lexicalScopeElements != null)
			{
				foreach (XElement lexicalScopeElement in lexicalScopeElements)
				{
					var lexicalScope = new DynamicLexicalScope();

					bool? isAncestorEndScopeCheckEnabled = GetBooleanAttributeValue(lexicalScopeElement, "isAncestorEndScopeCheckEnabled");
					if (isAncestorEndScopeCheckEnabled != null)
						lexicalScope.IsAncestorEndScopeCheckEnabled = isAncestorEndScopeCheckEnabled.Value;

					// A scope element may carry either kind of pattern group. The first child with
					// either name is used.
					XElement elt = GetElement(lexicalScopeElement, "startLexicalPatternGroup", new string[] { "escapedLexicalPatternGroup", "lexicalPatternGroup" }, context.XmlNamespace);
					if (elt != null)
						lexicalScope.StartLexicalPatternGroup = ReadDynamicLexicalPatternGroup(context, elt);
					elt = GetElement(lexicalScopeElement, "endLexicalPatternGroup", new string[] { "escapedLexicalPatternGroup", "lexicalPatternGroup" }, context.XmlNamespace);
					if (elt != null)
						lexicalScope.EndLexicalPatternGroup = ReadDynamicLexicalPatternGroup(context, elt);

					// Scope transitions are only read from the property element
					// "lexicalScope.transition", never from a direct child.
					XElement scopeTransitionElement = GetElement(lexicalScopeElement, "transition", "lexicalStateTransition", context.XmlNamespace);
					if (scopeTransitionElement != null)
						lexicalScope.Transition = ReadLexicalStateTransition(context, scopeTransitionElement, lexicalState);

					lexicalState.LexicalScopes.Add(lexicalScope);
				}
			}

			// Both kinds of pattern group are kept in document order. That order is the order in
			// which they are added to the state.
			XElement[] lexicalPatternGroupElements = GetExactlyElements(lexicalStateElement, "lexicalPatternGroups", new string[] { "escapedLexicalPatternGroup", "lexicalPatternGroup" }, context.XmlNamespace);
			if (lexicalPatternGroupElements != null)
				foreach (XElement lexicalPatternGroupElement in lexicalPatternGroupElements)
				{
					var lexicalPatternGroup = ReadDynamicLexicalPatternGroup(context, lexicalPatternGroupElement);
					if(lexicalPatternGroup != null)
						lexicalState.LexicalPatternGroups.Add(lexicalPatternGroup);
				}

			XElement transitionElement = GetExactlyElement(lexicalStateElement, "transition", "lexicalStateTransition", context.XmlNamespace);
			if (transitionElement != null)
				lexicalState.Transition = ReadLexicalStateTransition(context, transitionElement, lexicalState);
		}

		// Child states are linked in a second pass, so a state may name a child declared later in
		// the file. Child keys that match no state are skipped without error.
		foreach (XElement lexicalStateElement in lexicalStateElements)
		{
			string key = GetAttributeValue(lexicalStateElement, "key");
			if (string.IsNullOrEmpty(key))
				continue;

			var parentState = dynamicLexer.LexicalStates[key];
			if(parentState == null)
				continue;

			XElement[] childLexicalStateElements = GetElements(lexicalStateElement, "childLexicalStates", "childLexicalState", context.XmlNamespace);
			if (childLexicalStateElements == null)
				continue;

			foreach (XElement childLexicalStateElement in childLexicalStateElements)
			{
				string childKey = GetAttributeValue(childLexicalStateElement, "key");
				if (string.IsNullOrEmpty(childKey))
					continue;

				var lexicalState = dynamicLexer.LexicalStates[childKey];
				if(lexicalState == null)
					continue;

				parentState.ChildLexicalStates.Add(lexicalState);
			}
		}
	}

	/// <summary>
	///   Reads a lexical pattern group element.
	/// </summary>
	/// <param name = "context">The <see cref = "LanguageSerializerState" />.</param>
	/// <param name = "element">The <see cref = "XElement" />.</param>
	[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	private DynamicLexicalPatternGroup ReadDynamicLexicalPatternGroup(LanguageSerializerState context, XElement element)
	{
		// The element name picks the pattern type: the escaped group is explicit text, the plain
		// group holds regular expressions. Any other element yields null.
		DynamicLexicalPatternType type;
		var name = element.Name.LocalName;
		switch (name)
		{
			case "escapedLexicalPatternGroup":
				type = DynamicLexicalPatternType.Explicit;
				break;
			case "lexicalPatternGroup":
				type = DynamicLexicalPatternType.Regex;
				break;
			default:
				return null;
		}

		var styleKey = GetAttributeValue(element, "defaultClassificationTypeKey");
		IClassificationType defaultClassificationType = null;
		if (!string.IsNullOrEmpty(styleKey))
		{
			defaultClassificationType = (context.HighlightingStyleRegistry != null ? context.HighlightingStyleRegistry.GetClassificationType(styleKey) : null);
			if (defaultClassificationType == null)
				defaultClassificationType = AmbientHighlightingStyleRegistry.Instance.GetClassificationType(styleKey);
		}

		var lexicalPatternGroup = new DynamicLexicalPatternGroup(type, GetAttributeValue(element, "endPattern"), defaultClassificationType);

		lexicalPatternGroup.Key = GetAttributeValue(element, "key");
		int? tokenId = GetIntAttributeValue(element, "tokenId");
		if (tokenId.HasValue)
			lexicalPatternGroup.TokenId = tokenId.Value;
		lexicalPatternGroup.LookBehindPattern = GetAttributeValue(element, "lookBehindPattern");
		lexicalPatternGroup.LookAheadPattern = GetAttributeValue(element, "lookAheadPattern");
		// A nullable type is passed so that a missing attribute leaves the group without its own
		// setting. ParseEnumValue unwraps the nullable to parse the value.
		lexicalPatternGroup.CaseSensitivity = ParseEnumValue<CaseSensitivity?>(element, "caseSensitivity", null);
		// A null setting reads as the enum's default value here. So only an explicit AutoCorrect
		// enables the corrector.
		if (lexicalPatternGroup.CaseSensitivity.GetValueOrDefault() == CaseSensitivity.AutoCorrect)
			context.AutoCaseCorrectorEnabled = true;

		// The "pattern" attribute is added first. Child pattern elements follow in document order.
		string pattern = GetAttributeValue(element, "pattern");
		if (!string.IsNullOrEmpty(pattern))
			lexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern(pattern));

		foreach (XElement patternElement in element.Elements())
		{
			if (patternElement == null)
				continue;

			switch (patternElement.Name.LocalName)
			{
				case "pattern":
					pattern = GetAttributeValue(patternElement, "value");
					if (!string.IsNullOrEmpty(pattern))
						lexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern(pattern));
					break;
				case "patterns":
					// Whitespace-separated list, e.g. "if else  while" gives three patterns.
					DynamicLexicalPattern[] patterns = ParsePatterns(patternElement.Value);
					if (patterns == null)
						continue;
					foreach (DynamicLexicalPattern lexicalPattern in patterns)
						lexicalPatternGroup.Patterns.Add(lexicalPattern);
					break;
				case "lexicalPattern":
					pattern = GetAttributeValue(patternElement, "value");
					if (!string.IsNullOrEmpty(pattern))
						lexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern(pattern));
					break;
				default:
					continue;
			}
		}

		return lexicalPatternGroup;
	}

	/// <summary>
	///   Reads the language definition root element.
	/// </summary>
	/// <param name = "context">The <see cref = "LanguageSerializerState" />.</param>
	private void ReadLanguageDefinition (LanguageSerializerState context)
	{
		string key = GetAttributeValue(context.LanguageDefinition, "key");
		// Without a key nothing is read, even into a language passed in by the caller.
		if (string.IsNullOrEmpty(key))
			return;

		if(context.Language == null)
			context.Language = new SyntaxLanguage(key);

		// Classification types must be registered before the lexer is read, because lexical states
		// and pattern groups resolve their default classification types by key while being read.
		// Example text and the auto case corrector come last. The corrector depends on flags set
		// while reading the lexer.
		ReadCustom(context);
		ReadLexer(context);
		ReadExampleText(context);

		if (context.AutoCaseCorrectorEnabled)
			context.Language.RegisterAutoCorrector(new AutoCaseCorrector());
	}

	/// <summary>
	///   Reads a lexical state transition element.
	/// </summary>
	/// <param name = "context">The <see cref = "LanguageSerializerState" />.</param>
	/// <param name = "element">The transition <see cref = "XElement" />.</param>
	/// <param name = "parentState">The lexical state that owns the transition.</param>
	/// <returns>The <see cref = "LexicalStateTransition" />, if the target language has a mergable lexer; otherwise, null.</returns>
	private LexicalStateTransition ReadLexicalStateTransition(LanguageSerializerState context, XElement element, ILexicalState parentState)
	{
		ISyntaxLanguage targetLanguage = null;

		// Without a language source the transition targets the language being built, which relies
		// on its lexer already being registered.
		XElement languageSource = GetExactlyElement(element, "languageSources", "languageSource", context.XmlNamespace);
		if (languageSource == null)
			targetLanguage = context.Language;
		else
		{
			using (Stream resource = ReadLanguageSource(context, languageSource))
			{
				if (resource != null)
				{
					// The nested definition is read with the same assembly and directory, so its
					// own relative sources resolve from the same places. Each source loads a new
					// language instance.
					ISyntaxLanguage loadedLanguage = ReadResource(context.ExecutingAssembly, resource, null, context.ResourceDirectory);
					if (loadedLanguage != null)
						targetLanguage = loadedLanguage;
				}
			}
		}

		if (targetLanguage == null)
			return null;

		DynamicLexicalScope lexicalScope = null;
		XElement lexicalScopeElement = GetExactlyElement(element, "lexicalScope", "lexicalScope", context.XmlNamespace);
		if (lexicalScopeElement != null)
		{
			// Only the end group of a transition scope is read. The scope is bound to the state
			// that owns the transition.
			lexicalScope = new ParentedDynamicLexicalScope(parentState);

			var isAncestorEndScopeCheckEnabled = GetBooleanAttributeValue(lexicalScopeElement, "isAncestorEndScopeCheckEnabled");
			if (isAncestorEndScopeCheckEnabled != null)
				lexicalScope.IsAncestorEndScopeCheckEnabled = isAncestorEndScopeCheckEnabled.Value;

			XElement patternGroupEndElement = GetElement(lexicalScopeElement, "endLexicalPatternGroup", new string[] { "escapedLexicalPatternGroup", "lexicalPatternGroup" }, context.XmlNamespace);
			if (patternGroupEndElement != null)
				lexicalScope.EndLexicalPatternGroup = ReadDynamicLexicalPatternGroup(context, patternGroupEndElement);
		}

		var lexer = targetLanguage.GetService<ILexer>();

		// A target whose lexer is not mergable yields no transition. The owning state or scope is
		// then left with a null transition.
		IMergableLexer mergableLexer = lexer as IMergableLexer;
		if (mergableLexer == null)
			return null;

		// A transition always enters the target lexer's default lexical state.
		return new LexicalStateTransition(targetLanguage, mergableLexer.DefaultLexicalState, lexicalScope);
	}

	/// <summary>
	///   Extracts example text from the language definition and registers it in a newly created <see cref = "ExampleTextProvider" />.
	/// </summary>
	/// <param name = "context">The <see cref = "LanguageSerializerState" />.</param>
	[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	private void ReadExampleText(LanguageSerializerState context)
	{
		XElement exampleElement = context.LanguageDefinition.Element(XName.Get("exampleText", context.XmlNamespace));
		if (exampleElement == null)
			return;

		context.Language.RegisterService<IExampleTextProvider>(new ExampleTextProvider(exampleElement.Value));
	}

	/// <summary>
	///   Reads the lexer element.
	/// </summary>
	/// <param name = "context">The <see cref = "LanguageSerializerState" />.</param>
	private void ReadLexer(LanguageSerializerState context)
	{
		XElement lexerElement = GetElement(context.LanguageDefinition, "lexer", "dynamic", context.XmlNamespace);
		if (lexerElement != null)
			ReadDynamicLexer(context, lexerElement);
	}

	/// <summary>
	///   Creates a <see cref = "HighlightingStyle" /> from the specified <see cref = "XElement" />.
	/// </summary>
	/// <param name = "context">The <see cref = "LanguageSerializerState" />.</param>
	/// <param name = "element">An <see cref = "XElement" />.</param>
	/// <param name = "attributeName">The name of the attribute.</param>
	/// <returns> A <see cref = "HighlightingStyle" />. </returns>
	private HighlightingStyle ParseOptionalHighlightingStyle (LanguageSerializerState context, XElement element, string attributeName)
	{
		string value = GetAttributeValue(element, attributeName);
		if (!string.IsNullOrEmpty(value))
		{
			// A parse of a non-empty attribute always returns a style, so the element form is not
			// consulted once the attribute has text.
			HighlightingStyle parsedStyle = new HighlightingStyleParser().Parse(value);
			if (parsedStyle != null)
				return parsedStyle;
		}

		// A direct "highlightingStyle" child belongs to the light style only; other styles are
		// read from their property element alone.
		XElement highlightingStyleElement = (attributeName == "highlightingStyle"
			? GetExactlyElement(element, attributeName, "highlightingStyle", context.XmlNamespace)
			: GetElement(element, attributeName, "highlightingStyle", context.XmlNamespace));
		if (highlightingStyleElement == null)
			return null;

		return parseInternal();

		HighlightingStyle parseInternal()
		{
			var highlightingStyle = new HighlightingStyle
				{
					Foreground = GetColorAttributeValue(highlightingStyleElement, "foreground"), 
					Background = GetColorAttributeValue(highlightingStyleElement, "background"), 
					BackgroundSpansVirtualSpace = true.Equals(GetBooleanAttributeValue(highlightingStyleElement, "backgroundSpansVirtualSpace")), 
					Bold = GetBooleanAttributeValue(highlightingStyleElement, "bold"), 
					Italic = GetBooleanAttributeValue(highlightingStyleElement, "italic")
				};

			// Returning null for a style with only default formatting lets the caller skip the
			// palette writes and register an empty style.
			return (highlightingStyle.HasDefaultFormatting ? null : highlightingStyle);
		}
	}

	/// <summary>
	///   Parses a set of patterns from the specified value.
	/// </summary>
	/// <param name = "value">The value.</param>
	/// <returns>A <see cref = "DynamicLexicalPattern" /> set.</returns>
	internal static DynamicLexicalPattern[] ParsePatterns(string value)
	{
		// Only space, tab, CR and LF separate patterns, and runs of them produce no empty
		// patterns. An empty value gives an empty array.
		string pattern = string.Empty;
		List<DynamicLexicalPattern> patterns = new List<DynamicLexicalPattern>();
		for (int i = 0; i < value.Length; i++)
		{
			char ch = value[i];
			switch (ch)
			{
				case ' ':
				case '\t':
				case '\r':
				case '\n':
					// Delimiter
					if (pattern.Length > 0)
						patterns.Add(new DynamicLexicalPattern(pattern));
					pattern = string.Empty;
					break;
				default:
					// Add to current pattern
					pattern += ch;
					break;
			}
		}

		// Flushes the last pattern when the text does not end in whitespace.
		if (pattern.Length > 0)
			patterns.Add(new DynamicLexicalPattern(pattern));

		return patterns.ToArray();
	}

	/// <summary>
	///   Attempts to open a language definition stream from an assembly resource or a file.
	/// </summary>
	/// <param name = "context">The <see cref = "LanguageSerializerState" />.</param>
	/// <param name = "languageSourceElement">The <i>languageSource</i> element describing the source to read.</param>
	/// <returns>A Stream.  The Stream must be disposed by the caller.</returns>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	private static Stream ReadLanguageSource(LanguageSerializerState context, XElement languageSourceElement)
	{
		Stream returnedStream = null;

		if (languageSourceElement == null)
			return returnedStream;

		string resourceName = GetAttributeValue(languageSourceElement, "resource");
		if (!string.IsNullOrEmpty(resourceName))
		{
			string assemblyName = GetAttributeValue(languageSourceElement, "assembly");
			if (!string.IsNullOrEmpty(assemblyName))
			{
				Assembly assembly = GetEmbeddedAssemblyBySimpleName(assemblyName);
				if (assembly != null)
					returnedStream = assembly.GetManifestResourceStream(resourceName);
			}

			// The assembly named by the "assembly" attribute is tried first. The assembly captured
			// from the public entry point is only used when that gives no stream.
			if ((returnedStream == null) && (context.ExecutingAssembly != null))
			{
				// Tries the full resource name, then drops one leading dot-separated segment per
				// attempt. For "A.B.Lang.xml" it tries "A.B.Lang.xml", "B.Lang.xml", "Lang.xml"
				// and "xml", then stops once no dot is left. The first resource found ends the
				// loop.
				while ((returnedStream == null) && (!string.IsNullOrEmpty(resourceName)))
				{
					returnedStream = context.ExecutingAssembly.GetManifestResourceStream(resourceName);

					int dotIndex = resourceName.IndexOf('.');
					if (dotIndex != -1)
						resourceName = resourceName.Substring(dotIndex + 1);
					else
						resourceName = null;
				}
			}
		}

		if (returnedStream == null)
		{
			string path = GetAttributeValue(languageSourceElement, "path");
			if (!string.IsNullOrEmpty(path))
			{
				// The directory of the definition is tried first, then the current directory. A
				// file that exists but cannot be opened falls through to the next location instead
				// of failing.
				if (!string.IsNullOrEmpty(context.ResourceDirectory))
				{
					string fullPath = Path.Combine(context.ResourceDirectory, path);
					if (File.Exists(fullPath))
					{
						try
						{
							returnedStream = File.OpenRead(fullPath);
						}
						catch (ArgumentException) { }
						catch (DirectoryNotFoundException) { }
						catch (FileNotFoundException) { }
						catch (NotSupportedException) { }
						catch (PathTooLongException) { }
						catch (UnauthorizedAccessException) { }
					}
				}

				if (returnedStream == null)
				{
					string fullPath = Path.Combine(Directory.GetCurrentDirectory(), path);
					if (File.Exists(fullPath))
					{
						try
						{
							returnedStream = File.OpenRead(fullPath);
						}
						catch (ArgumentException) { }
						catch (DirectoryNotFoundException) { }
						catch (FileNotFoundException) { }
						catch (NotSupportedException) { }
						catch (PathTooLongException) { }
						catch (UnauthorizedAccessException) { }
					}
				}
			}
		}

		// Null when no resource or file could be opened. Callers must dispose a non-null stream.
		return returnedStream;
	}

	/// <summary>
	///   Attempts to find a child element matching one of the specified names.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "elementNameChain">The array of element names.</param>
	/// <param name = "namespace">The namespace.</param>
	/// <returns>The <see cref = "XElement" />, if found; otherwise, null.</returns>
	private static XElement GetElement(XElement element, string[] elementNameChain, string @namespace)
	{
		var childElements = element.Elements();
		if (childElements == null)
			return null;

		foreach (var child in childElements)
		{
			for (int i = 0; i < elementNameChain.Length; i++)
			{
				string name = elementNameChain[i];
				if (child.Name == XName.Get(name, @namespace))
					return child;
			}
		}
		return null;
	}

	/// <summary>
	///   Attempts to find the child elements matching any of the specified names.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "elementNameChain">The array of element names.</param>
	/// <param name = "namespace">The namespace.</param>
	/// <returns>An <see cref = "XElement" /> array; otherwise, null.</returns>
	private static XElement[] GetElementSet(XElement element, string[] elementNameChain, string @namespace)
	{
		List<XElement> retVal = new List<XElement>();

		var childElements = element.Elements();
		if (childElements!= null)
		{
			foreach (XElement child in childElements)
			{
				for (int i = 0; i < elementNameChain.Length; i++)
				{
					if (child.Name == XName.Get(elementNameChain[i], @namespace))
						retVal.Add(child);
				}
			}
		}

		// Callers test for null, so an empty result must not be returned as an empty array.
		if (retVal.Count > 0)
			return retVal.ToArray();

		return null;
	}

	/// <summary>
	///   Attempts to find an XML element within the specified property element.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "elementName">The parent element name.</param>
	/// <param name = "childElementName">The child element name.</param>
	/// <param name = "namespace">The namespace.</param>
	/// <returns>The <see cref = "XElement" />, if found; otherwise, null.</returns>
	private static XElement GetElement(XElement element, string elementName, string childElementName, string @namespace)
	{
		return GetElement(element, elementName, new string[] { childElementName }, @namespace);
	}

	/// <summary>
	///   Attempts to find an XML element within the specified property element.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "elementName">The parent element name.</param>
	/// <param name = "childElementName">The array of child element names.</param>
	/// <param name = "namespace">The namespace.</param>
	/// <returns>The <see cref = "XElement" />, if found; otherwise, null.</returns>
	private static XElement GetElement(XElement element, string elementName, string[] childElementName, string @namespace)
	{
		if(childElementName == null)
			return null;

		// Property elements are named after their owner. For an owner "lexicalState" and
		// elementName "lexicalScopes", the child looked for is "lexicalState.lexicalScopes", and
		// the wanted children are searched only inside it. Only the first matching property
		// element is used.
		XElement firstDiscoveredElement = GetElement(element, new string[] {element.Name.LocalName + '.' + elementName}, @namespace);
		if(firstDiscoveredElement != null)
			return GetElement(firstDiscoveredElement, childElementName, @namespace);

		return null;
	}

	/// <summary>
	///   Attempts to find a set of XML elements within the specified property element.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "elementName">The name of the parent element.</param>
	/// <param name = "childElementName">The name of the child element.</param>
	/// <param name = "namespace">The namespace.</param>
	/// <returns>Returns an array of <see cref = "XElement" /> objects if found; otherwise, null.</returns>
	private static XElement[] GetElements(XElement element, string elementName, string childElementName, string @namespace)
	{
		return GetElements(element, elementName, new string[] { childElementName }, @namespace);
	}

	/// <summary>
	///   Attempts to find a set of elements within the specified property element.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "elementName">The parent element name.</param>
	/// <param name = "childElementName">The array of child element names.</param>
	/// <param name = "namespace">The namespace.</param>
	/// <returns>An <see cref = "XElement" /> array, if found; otherwise, null</returns>
	private static XElement[] GetElements(XElement element, string elementName, string[] childElementName, string @namespace)
	{
		if(childElementName == null)
			return null;

		// Same property-element naming as the single-element overload, e.g.
		// "languageDefinition.classificationTypesDefinition". Returns null, not an empty array,
		// when the property element is missing or holds no matching children, and callers test for
		// null.
		XElement firstDiscoveredElement = GetElement(element, new string[] {element.Name.LocalName + '.' + elementName}, @namespace);
		if(firstDiscoveredElement != null)
			return GetElementSet(firstDiscoveredElement, childElementName, @namespace);

		return null;
	}

	/// <summary>
	///   Attempts to find a set of XML elements within the specified property element, or directly within the element.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "elementName">The name of the parent element.</param>
	/// <param name = "childElementName">The name of the child element.</param>
	/// <param name = "namespace">The namespace.</param>
	/// <returns>The discovered <see cref = "XElement" />[] set, if found; otherwise, null.</returns>
	private static XElement[] GetExactlyElements(XElement element, string elementName, string childElementName, string @namespace)
	{
		return GetExactlyElements(element, elementName, new string[] { childElementName }, @namespace);
	}

	/// <summary>
	///   Attempts to find a set of XML elements within the specified property element, or directly within the element.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "elementName">The name of the parent element.</param>
	/// <param name = "childElementName">The name of the child element array.</param>
	/// <param name = "namespace">The namespace.</param>
	/// <returns>The discovered <see cref = "XElement" />[] set, if found; otherwise, null.</returns>
	private static XElement[] GetExactlyElements(XElement element, string elementName, string[] childElementName, string @namespace)
	{
		// The property-element form wins. Children placed directly under the element are only
		// considered when no matching property element yields any children.
		return GetElements(element, elementName, childElementName, @namespace) ?? GetElementSet(element, childElementName, @namespace);
	}

	/// <summary>
	///   Attempts to find an XML element within the specified property element, or directly within the element.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "elementName">The element name.</param>
	/// <param name = "childElementName">The child element name.</param>
	/// <param name = "namespace">The namespace.</param>
	/// <returns>The <see cref = "XElement" />, if found; otherwise, null.</returns>
	private static XElement GetExactlyElement(XElement element, string elementName, string childElementName, string @namespace)
	{
		return GetExactlyElement(element, elementName, new string[] { childElementName }, @namespace);
	}

	/// <summary>
	///   Attempts to find an XML element within the specified property element, or directly within the element.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "elementName">The element name.</param>
	/// <param name = "childElementName">The child element names.</param>
	/// <param name = "namespace">The namespace.</param>
	/// <returns>The <see cref = "XElement" />, if found; otherwise, null.</returns>
	private static XElement GetExactlyElement(XElement element, string elementName, string[] childElementName, string @namespace)
	{
		// Same precedence as GetExactlyElements. A direct child is only looked for when no
		// property-element match exists.
		return GetElement(element, elementName, childElementName, @namespace) ?? GetElement(element, childElementName, @namespace);
	}

	/// <summary>
	///   Gets a color value from the specified <see cref = "XElement" /> attribute.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" />.</param>
	/// <param name = "attribute">The name of the attribute.</param>
	/// <returns>A <see cref = "Nullable" /> color if found and valid; otherwise, null.</returns>
	private static Color? GetColorAttributeValue(XElement element, string attribute)
	{
		string value = GetAttributeValue(element, attribute);
		if (value == null)
			return null;

		// Invalid color text is not caught here. It surfaces through the ArgumentException raised
		// while reading.
		return UIColor.FromWebColor(value).ToColor();
	}

	/// <summary>
	///   Parses an enum value from the specified element and attribute.
	/// </summary>
	/// <typeparam name = "TEnum">The type of the enum or nullable enum argument.</typeparam>
	/// <param name = "element">The <see cref = "XElement" /> to parse.</param>
	/// <param name = "attribute">The name of the attribute to check.</param>
	/// <param name = "defaultValue">The default value to use if not found.</param>
	/// <returns>The found <typeparamref name = "TEnum" /> value.</returns>
	private static TEnum ParseEnumValue<TEnum>(XElement element, string attribute, TEnum defaultValue)
	{
		string value = GetAttributeValue(element, attribute);
		if (value != null)
		{
			Type enumType = typeof(TEnum);
			// For a nullable enum the underlying enum type is parsed, and the result is boxed back
			// into the nullable type by the cast.
			if ((!enumType.IsSubclassOf(typeof(Enum))) && (enumType.IsGenericType))
			{
				Type[] genericTypes = enumType.GetGenericArguments();
				if ((genericTypes != null)
					&& (genericTypes.Length == 1)
					&& (genericTypes[0].IsEnum))
					enumType = genericTypes[0];
			}
			// Ignores case. An unknown or empty value throws instead of falling back to the
			// default.
			return (TEnum)Enum.Parse(enumType, value, true);
		}

		// The default only applies when the attribute is absent, not when it is empty.
		return defaultValue;
	}

	/// <summary>
	///   Gets a boolean value from the specified <see cref = "XElement" /> attribute.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" />.</param>
	/// <param name = "attribute">The name of the attribute.</param>
	/// <returns>A nullable boolean value if found; otherwise, null.</returns>
	private static bool? GetBooleanAttributeValue(XElement element, string attribute)
	{
		string value = GetAttributeValue(element, attribute);
		if (value == null)
			return null;

		// A value other than true or false throws, and it is wrapped by the read.
		return Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	///   Gets an integer value from the specified <see cref = "XElement" /> attribute.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" />.</param>
	/// <param name = "attribute">The name of the attribute.</param>
	/// <returns>A nullable integer value if found; otherwise, null.</returns>
	private static int? GetIntAttributeValue(XElement element, string attribute)
	{
		string value = GetAttributeValue(element, attribute);
		if (value == null)
			return null;

		// Parsed with the invariant culture. Non-numeric or out-of-range text throws.
		return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	///   Gets an attribute value from an element.
	/// </summary>
	/// <param name = "element">The <see cref = "XElement" />.</param>
	/// <param name = "attribute">The name of the attribute.</param>
	/// <returns>A string attribute value if found; otherwise, null.</returns>
	private static string GetAttributeValue(XElement element, string attribute)
	{
		XAttribute attributeElement = element.Attribute(attribute);
		if (attributeElement == null)
			return null;

		return attributeElement.Value;
	}

	/// <summary>
	///   Parses a highlighting style from a comma-separated attribute value.
	/// </summary>
	private class HighlightingStyleParser
	{
		/// <summary>
		///   Parses the value in the order foreground, bold, italic, background, background spans virtual space.
		/// </summary>
		/// <param name = "value">The comma-separated value.</param>
		/// <returns>A <see cref = "HighlightingStyle" />, if the value is not empty; otherwise, null.</returns>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public HighlightingStyle Parse(string value)
		{
			// Positional format: foreground, bold, italic, background, background spans virtual
			// space. For "Blue,true,,White", foreground is Blue, bold is true, italic is unset and
			// background is White.
			if (string.IsNullOrEmpty(value))
				return null;

			string[] parts = value.Split(new char[] { ',' });
			if ((parts == null) || (parts.Length == 0))
				return null;

			var highlightingStyle = new HighlightingStyle();
			for (int i = 0; i < parts.Length; i++)
			{
				// An empty slot leaves that property unset, so later positions can be given
				// without earlier ones.
				if (string.IsNullOrEmpty(parts[i]))
					continue;

				switch (i)
				{
					case 0:
						highlightingStyle.Foreground = UIColor.FromWebColor(parts[i]).ToColor();
						break;
					case 1:
						// Unparsable booleans are ignored rather than thrown, unlike the element
						// form. Unparsable colors still throw.
						if (bool.TryParse(parts[i], out bool bold))
							highlightingStyle.Bold = bold;
						break;
					case 2:
						if (bool.TryParse(parts[i], out bool italic))
							highlightingStyle.Italic = italic;
						break;
					case 3:
						highlightingStyle.Background = UIColor.FromWebColor(parts[i]).ToColor();
						break;
					// Parts beyond the fifth are ignored.
					case 4:
						if (bool.TryParse(parts[i], out bool backgroundSpansVirtualSpace))
							highlightingStyle.BackgroundSpansVirtualSpace = backgroundSpansVirtualSpace;
						break;
				}
			}

			return highlightingStyle;
		}
	}

	/// <summary>
	///   Represents a dynamic lexical scope that is bound to a lexical state.
	/// </summary>
	private class ParentedDynamicLexicalScope : DynamicLexicalScope
	{
		/// <summary>
		///   Initializes a new instance of the class.
		/// </summary>
		/// <param name = "lexicalState">The owning lexical state.</param>
		public ParentedDynamicLexicalScope(ILexicalState lexicalState)
		{
			// Binds the scope to the state that owns the transition, since no other constructor
			// here takes one.
			this.LexicalStateCore = lexicalState;
		}
	}
}
