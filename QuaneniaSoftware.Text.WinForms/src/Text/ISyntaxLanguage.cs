using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides a syntax language: a keyed set of services, such as a lexer and a parser, that a code document uses.
	/// </summary>
	public interface ISyntaxLanguage : IKeyedObject, IServiceLocator
	{
	}
}
