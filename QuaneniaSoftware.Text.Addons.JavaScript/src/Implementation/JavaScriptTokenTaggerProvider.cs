using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents a token tagger provider.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "13.1.581.0")]
  public class JavaScriptTokenTaggerProvider : TaggerProviderBase<JavaScriptTokenTagger>, ICodeDocumentTaggerProvider {
    private IJavaScriptClassificationTypeProvider classificationTypeProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="JavaScriptTokenTaggerProvider"/> class.
    /// </summary>
    /// <param name="classificationTypeProvider">An <see cref="IJavaScriptClassificationTypeProvider"/> that provides language-specific classification types to use when classifying tokens.</param>
    /// <exception cref="T:ArgumentNullException">
    /// 	<para>
    /// <paramref name="classificationTypeProvider"/> is <see langword="null"/>.
    /// </para>
    /// </exception>
    public JavaScriptTokenTaggerProvider(IJavaScriptClassificationTypeProvider classificationTypeProvider) {
      if (classificationTypeProvider == null)
        throw new ArgumentNullException("classificationTypeProvider");
      this.classificationTypeProvider = classificationTypeProvider;
    }

    /// <summary>
    /// Gets an existing tagger or creates a new one.
    /// </summary>
    /// <typeparam name="T">The tag type to be aggregated.</typeparam>
    /// <param name="document">The <see cref="ICodeDocument"/> that will be the tagger's source of input.</param>
    /// <returns>
    /// An instance of the requested tagger, or <see langword="null"/> if one cannot be provided.
    /// </returns>
    public ITagger<T> GetTagger<T> (ICodeDocument document) where T : ITag {
      if (typeof(ITagger<T>).IsAssignableFrom(typeof(JavaScriptTokenTagger))) {
        var taggerFactory = new TaggerFactory(this, document);
        return (ITagger<T>)document.Properties.GetOrCreateSingleton<JavaScriptTokenTagger>(typeof(ITagger<ITokenTag>), taggerFactory.CreateTagger);
      }
      return null;
    }

    /// <summary>
    /// Provides the ability to create a tagger.
    /// </summary>
    public class TaggerFactory {
      private ICodeDocument document;
      private JavaScriptTokenTaggerProvider provider;

      internal TaggerFactory(JavaScriptTokenTaggerProvider provider, ICodeDocument document) {
        this.provider = provider;
        this.document = document;
      }

      /// <summary>
      /// Creates a new tagger.
      /// </summary>
      /// <returns>A new tagger.</returns>
      public JavaScriptTokenTagger CreateTagger() => new JavaScriptTokenTagger(this.document, this.provider.classificationTypeProvider);
    }
  }
}
