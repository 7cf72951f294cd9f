#define CODE_ANALYSIS

namespace QuaneniaSoftware.Text.Implementation;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Xml.Linq;

/// <summary>
///   Represents the state used while reading a language definition.
/// </summary>
internal class LanguageSerializerState
{
	/// <summary>
	///   Represents the definition of the language.
	/// </summary>
	public XElement LanguageDefinition { get; set; }

	/// <summary>
	///   Gets or sets the <see cref = "ISyntaxLanguage" /> being serialized.
	/// </summary>
	public ISyntaxLanguage Language { get; set; }

	/// <summary>
	///   Gets or sets the <see cref = "IHighlightingStyleRegistry" />.
	/// </summary>
	public IHighlightingStyleRegistry HighlightingStyleRegistry { get; set; }

	/// <summary>
	///   Gets or sets an <see cref = "Assembly" />
	/// </summary>
	public Assembly ExecutingAssembly { get; set; }

	/// <summary>
	///   Gets or sets the directory from which the resource will be read from or <c>null</c> if none.
	/// </summary>
	public string ResourceDirectory { get; set; }

	/// <summary>
	///   Gets or sets whether an automatic case corrector must be registered for the language.
	/// </summary>
	public bool AutoCaseCorrectorEnabled { get; set; }

	/// <summary>
	///   Gets the default namespace.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
	public string XmlNamespace
	{
		// Every element name in a definition, the root included, must be in this namespace to be
		// recognized.
		get { return "http://schemas.quaneniasoftware.com/xsd/SyntaxLanguageLibrary"; }
	}
}
