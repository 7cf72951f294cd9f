using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Text.Tagging {
	/// <summary>
	/// Represents a tagger provider that can generate taggers for an <see cref="ITextView"/>.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagger")]
	public interface ITextViewTaggerProvider
	{
		/// <summary>
		/// Retrieves a tagger.
		/// </summary>
		/// <typeparam name="T">A type inheriting from <see cref="ITag"/> that represents the type of tagger to retrieve.</typeparam>
		/// <param name="view">The <see cref="ITextView"/> to scope the tagger.</param>
		[SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagger")]
		ITagger<T> GetTagger<T>(ITextView view) where T : ITag;

		/// <summary>
		/// Gets an <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="System.Type"/> instances that represent tag types supported by the provider.
		/// </summary>
		/// <value>An <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="System.Type"/> instances that represent the tag types supported by the provider.</value>
		IEnumerable<Type> TagTypes { get; }
	}

}
