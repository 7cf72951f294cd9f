using System;

namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents a kind of text, such as a keyword or a comment, that is highlighted in one style.
	/// </summary>
	public class ClassificationType : IClassificationType
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ClassificationType"/> class.
		/// </summary>
		/// <param name="key">The key that identifies the classification type.</param>
		/// <param name="description">The description shown for it.</param>
		public ClassificationType(string key, string description)
		{
			if (key == null)
				throw new ArgumentNullException(nameof(key));
			this.Key = key;
			this.Description = description;
		}

		/// <summary>
		/// Gets the description shown for the classification type.
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// Gets the key that identifies the classification type.
		/// </summary>
		public string Key { get; private set; }

		/// <inheritdoc/>
		public override string ToString()
		{
			return Key;
		}
	}
}
