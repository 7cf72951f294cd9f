namespace QuaneniaSoftware.Text.Implementation;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;
using System.Drawing;

/// <summary>
/// Provides the classification types that most languages share (comments, identifiers, keywords, numbers, operators,
/// punctuation and strings), each registered with its default style in a highlighting style registry when first asked for.
/// </summary>
public class BuiltInClassificationTypeProvider
{
	private readonly IHighlightingStyleRegistry registry;

	/// <summary>
	/// Initializes a new instance of the <see cref="BuiltInClassificationTypeProvider"/> class.
	/// </summary>
	/// <param name="registry">The <see cref="IHighlightingStyleRegistry"/>; <c>null</c> for the ambient registry.</param>
	public BuiltInClassificationTypeProvider(IHighlightingStyleRegistry registry)
	{
		this.registry = registry ?? AmbientHighlightingStyleRegistry.Instance;
	}

	/// <summary>
	/// Gets the built-in classification type with a key, registering it if the registry does not know it yet.
	/// </summary>
	/// <param name="key">The key of the classification type.</param>
	/// <returns>The <see cref="IClassificationType"/>; or <c>null</c> if the key is no built-in key.</returns>
	public IClassificationType this[string key]
	{
		get
		{
			switch (key)
			{
				case "Comment":
					return this.Comment;
				case "Identifier":
					return this.Identifier;
				case "Keyword":
					return this.Keyword;
				case "Number":
					return this.Number;
				case "Operator":
					return this.Operator;
				case "Punctuation":
					return this.Punctuation;
				case "String":
					return this.String;
				default:
					return null;
			}
		}
	}

	/// <summary>
	/// Gets the classification type of comments.
	/// </summary>
	public IClassificationType Comment => this.GetOrRegister("Comment", "Comment", Color.FromArgb(0, 128, 0), Color.FromArgb(87, 166, 74));

	/// <summary>
	/// Gets the classification type of identifiers.
	/// </summary>
	public IClassificationType Identifier => this.GetOrRegister("Identifier", "Identifier", null, null);

	/// <summary>
	/// Gets the classification type of keywords.
	/// </summary>
	public IClassificationType Keyword => this.GetOrRegister("Keyword", "Keyword", Color.FromArgb(0, 0, 255), Color.FromArgb(86, 156, 214));

	/// <summary>
	/// Gets the classification type of numbers.
	/// </summary>
	public IClassificationType Number => this.GetOrRegister("Number", "Number", null, null);

	/// <summary>
	/// Gets the classification type of operators.
	/// </summary>
	public IClassificationType Operator => this.GetOrRegister("Operator", "Operator", null, null);

	/// <summary>
	/// Gets the classification type of punctuation.
	/// </summary>
	public IClassificationType Punctuation => this.GetOrRegister("Punctuation", "Punctuation", null, null);

	/// <summary>
	/// Gets the classification type of strings.
	/// </summary>
	public IClassificationType String => this.GetOrRegister("String", "String", Color.FromArgb(163, 21, 21), Color.FromArgb(214, 157, 133));

	/// <summary>
	/// Returns the registered classification type with a key, or registers a new one with the palette colors and an
	/// empty default style.
	/// </summary>
	private IClassificationType GetOrRegister(string key, string name, Color? lightForeground, Color? darkForeground)
	{
		IClassificationType classificationType = this.registry.GetClassificationType(key);
		if (classificationType != null)
			return classificationType;

		if (lightForeground.HasValue && (this.registry.LightColorPalette != null))
			this.registry.LightColorPalette.SetForeground(key, lightForeground);
		if (darkForeground.HasValue && (this.registry.DarkColorPalette != null))
			this.registry.DarkColorPalette.SetForeground(key, darkForeground);

		classificationType = new ClassificationType(key, name);
		this.registry.Register(classificationType, new HighlightingStyle());
		return classificationType;
	}
}
