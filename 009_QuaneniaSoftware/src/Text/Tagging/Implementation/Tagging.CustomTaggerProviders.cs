#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.Text.Tagging.Implementation
{
	/// <summary>
	/// A <see cref="T:QuaneniaSoftware.Text.Tagging.ITaggerProvider`1" /> for <see cref="T:QuaneniaSoftware.Text.Tagging.ITokenTag" />
	/// instances.
	/// </summary>
	/// <typeparam name="TTagger">The type of tagger to create.</typeparam>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagger")]
	public class TokenTaggerProvider<TTagger> : CodeDocumentTaggerProvider<TTagger> where TTagger : class, ITagger<ITokenTag>
	{
	}
}
