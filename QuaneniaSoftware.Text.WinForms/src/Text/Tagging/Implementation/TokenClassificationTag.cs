namespace QuaneniaSoftware.Text.Tagging.Implementation;

using QuaneniaSoftware.Text.Lexing;

/// <summary>
/// Represents a tag for text classification.
/// </summary>
public class TokenClassificationTag : IClassificationTag, ITag, ITokenTag {
	/// <summary>
	/// Initializes a new instance of the <see cref="TokenClassificationTag"/> class.
	/// </summary>
	public TokenClassificationTag() {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TokenClassificationTag"/> class.
	/// </summary>
	/// <param name="token">The <see cref="IToken"/> associated with this tag.</param>
	/// <param name="classificationType">The <see cref="IClassificationType"/> associated with the tag.</param>
	public TokenClassificationTag(IToken token, IClassificationType classificationType) {
		// Values are stored as given. The parameterless constructor leaves both null.
		Token = token;
		ClassificationType = classificationType;
	}

	/// <summary>
	/// Gets or sets the <see cref="IClassificationType"/> associated with the tag.
	/// </summary>
	/// <value>An <see cref="IClassificationType"/>.</value>
	public IClassificationType? ClassificationType { get; set; }

	/// <summary>
	/// Gets or sets the <see cref="IToken"/> associated with this tag.
	/// </summary>
	public IToken? Token { get; set; }

	/// <summary>
	/// Returns a string that represents the current <see cref="Object"/>.
	/// </summary>
	/// <returns>A <see cref="String"/> that represents the current <see cref="Object"/>.</returns>
	public override string ToString() {
		// GetType gives the runtime type, so a subclass prints its own name. With a classification
		// key of Keyword the result is "TokenClassificationTag (Keyword)". Without a
		// classification type, only the type name is returned.
		if (ClassificationType != null)
			return GetType().Name + " (" + ClassificationType.Key + ")";
		else
			return GetType().Name;
		}
}
