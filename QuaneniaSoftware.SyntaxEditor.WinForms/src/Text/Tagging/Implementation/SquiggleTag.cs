namespace QuaneniaSoftware.Text.Tagging.Implementation;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

/// <summary>
/// Represents a classification associated with a span of code.
/// </summary>
public class SquiggleTag : ISquiggleTag {

    /// <summary>
    /// Both fields stay null with the parameterless constructor. Each single-argument constructor
    /// leaves the other one null.
    /// </summary>
    private IClassificationType classificationType;
    private IContentProvider contentProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="SquiggleTag"/> class.
    /// </summary>
    public SquiggleTag() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SquiggleTag"/> class.
    /// </summary>
    /// <param name="classificationType">The classification type.</param>
    public SquiggleTag(IClassificationType classificationType)
        : this(classificationType, null) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SquiggleTag"/> class.
    /// </summary>
    /// <param name="contentProvider">An <see cref="IContentProvider" /> instance that supports displaying custom content in a <see cref="PopupWindow" /> for this instance.</param>
    public SquiggleTag(IContentProvider contentProvider)
        : this(null, contentProvider) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SquiggleTag"/> class.
    /// </summary>
    /// <param name="classificationType">The classification type.</param>
    /// <param name="contentProvider">An <see cref="IContentProvider" /> instance that supports displaying custom content in a <see cref="PopupWindow" /> for this instance.</param>
    public SquiggleTag(IClassificationType classificationType, IContentProvider contentProvider)
        : this() {
        // Both values go through the property setters, so constructors and later assignments share
        // one path.
        this.ClassificationType = classificationType;
        this.ContentProvider = contentProvider;
    }

    /// <summary>
    /// Gets or sets the type of the classification of the span of code associated with this tag.
    /// </summary>
    /// <value>The type of the classification of the span of code associated with this tag.</value>
    public IClassificationType ClassificationType { get => this.classificationType; set => this.classificationType = value; }

    /// <summary>
    /// Gets or sets an <see cref="IContentProvider" /> instance that supports displaying custom content in a <see cref="PopupWindow" /> for this instance.
    /// </summary>
    /// <value>An <see cref="IContentProvider" /> instance that supports displaying custom content in a <see cref="PopupWindow" /> for this instance.</value>
    public IContentProvider ContentProvider {
        get => this.contentProvider;
        set => this.contentProvider = value;
    }
}
