namespace QuaneniaSoftware.Text.Tagging.Implementation;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

/// <summary>
/// Represents a classification associated with a span of code that use a specific <see cref="IHighlightingStyleRegistry"/>.
/// </summary>
public class StyleRegistryClassificationTag : ClassificationTag, IHighlightingStyleRegistryProvider {

    /// <summary>
    /// Null when the tag has no registry separate from the default one.
    /// </summary>
    private IHighlightingStyleRegistry? highlightingStyleRegistry;

    /// <summary>
    /// Initializes a new instance of the <see cref="StyleRegistryClassificationTag"/> class.
    /// </summary>
    public StyleRegistryClassificationTag() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="StyleRegistryClassificationTag"/> class.
    /// </summary>
    /// <param name="classificationType">The <see cref="ClassificationType" /> value.</param>
    /// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> value.</param>
    public StyleRegistryClassificationTag(IClassificationType classificationType, IHighlightingStyleRegistry? highlightingStyleRegistry)
        : this() {
        // ClassificationType is the inherited ClassificationTag property.
        this.ClassificationType = classificationType;
        this.HighlightingStyleRegistry = highlightingStyleRegistry;
    }

    /// <summary>
    /// Gets or sets the <see cref="IHighlightingStyleRegistry" /> instance, if it is separate from the default registry.
    /// </summary>
    public IHighlightingStyleRegistry? HighlightingStyleRegistry {
        get => this.highlightingStyleRegistry;
        set {
            // Only a different value is stored. No notification is raised, so the check has no
            // other effect.
            if (this.highlightingStyleRegistry != value) {
                this.highlightingStyleRegistry = value;
            }
        }
    }
}
