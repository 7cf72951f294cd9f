#pragma warning disable 0108 // Suppress "member hides inherited member" for overloads created for exact method signature types

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  using System;
  using System.CodeDom.Compiler;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Text;
  using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Implementation;
	using QuaneniaSoftware.Text.Languages.JavaScript;
  using QuaneniaSoftware.Text.Lexing;
  using QuaneniaSoftware.Text.Lexing.Implementation;
  using QuaneniaSoftware.Text.RegularExpressions;
  using QuaneniaSoftware.Text.Utility;
  using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
  using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
  using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;

  [GeneratedCode("LanguageDesigner", "20.1.1.0")]
  public class JavaScriptClassificationTypeProvider : IJavaScriptClassificationTypeProvider {
    // Fields
    private BuiltInClassificationTypeProvider builtInClassificationTypeProvider;
    private IClassificationType jsonPropertyName;
    private readonly IHighlightingStyleRegistry registry;

    // Constructors
    public JavaScriptClassificationTypeProvider() : this(null) { }

    public JavaScriptClassificationTypeProvider(IHighlightingStyleRegistry targetRegistry) {
	  this.registry = targetRegistry ?? AmbientHighlightingStyleRegistry.Instance;
	  this.builtInClassificationTypeProvider = new BuiltInClassificationTypeProvider(this.Registry);
    }

    // Private Methods
    private IClassificationType CreateClassificationType(string classificationType, string friendlyName, System.Drawing.Color? foreColor, System.Drawing.Color? foreDisabledColor) {
      // Add/update color mapping
      if (foreColor.HasValue) {
        IHighlightingStyleColorPalette palette = this.Registry.LightColorPalette ?? this.Registry.CurrentColorPalette; // Use light palette first, else current palette
        if (palette != null)
          palette.SetForeground(classificationType, foreColor);
      }
      if (foreDisabledColor.HasValue) {
        IHighlightingStyleColorPalette palette = this.Registry.DarkColorPalette; // Attempt to obtain explicit palette
        if (palette != null)
          palette.SetForeground(classificationType, foreDisabledColor); // Apply dark color
      }

      // Add/update default highlighting style
      ClassificationType result = new ClassificationType(classificationType, friendlyName);
      HighlightingStyle defaultStyle = new HighlightingStyle();
      this.Registry.Register(result, defaultStyle);

      return result;
    }

    // Public Properties
    public IClassificationType Comment {
      get {
        return this.builtInClassificationTypeProvider.Comment;
      }
    }

    public IClassificationType Identifier {
      get {
        return this.builtInClassificationTypeProvider.Identifier;
      }
    }

    public IClassificationType JsonPropertyName {
      get {
        if (this.jsonPropertyName == null) {
          string classificationType = QuaneniaSoftware.Text.Languages.JavaScript.Parsing.JavaScriptClassificationTypes.JsonPropertyName;
          this.jsonPropertyName = this.Registry.GetClassificationType(classificationType);
          if (this.jsonPropertyName == null) {
            this.jsonPropertyName = CreateClassificationType(classificationType, View.JavaScriptResources.GetString("ClassificationType.JsonPropertyName"), System.Drawing.Color.FromArgb(255, 163, 21, 21), System.Drawing.Color.FromArgb(255, 214, 157, 133));
          }
        }
        return this.jsonPropertyName;
      }
    }

    public IClassificationType Keyword {
      get {
        return this.builtInClassificationTypeProvider.Keyword;
      }
    }

    public IClassificationType Number {
      get {
        return this.builtInClassificationTypeProvider.Number;
      }
    }

    public IClassificationType Operator {
      get {
        return this.builtInClassificationTypeProvider.Operator;
      }
    }

    public IClassificationType Punctuation {
      get {
        return this.builtInClassificationTypeProvider.Punctuation;
      }
    }

    public IClassificationType String {
      get {
        return this.builtInClassificationTypeProvider.String;
      }
    }

    /// <summary>Gets the <see cref="IHighlightingStyleRegistry"/> for which this provider is defined.</summary>
    /// <value>The <see cref="IHighlightingStyleRegistry"/> for which this provider is defined.</value>
    public IHighlightingStyleRegistry Registry {
      get {
        return this.registry;
      }
    }

    /// <summary>Registers all classification types.</summary>
    /// <returns>A collection of <see cref="IClassificationType"/> objects.</returns>
    public IEnumerable<IClassificationType> RegisterAll() {
      return new IClassificationType[] {
        this.Comment,
        this.Identifier,
        this.JsonPropertyName,
        this.Keyword,
        this.Number,
        this.Operator,
        this.Punctuation,
        this.String
      };
    }
  }
}
