namespace QuaneniaSoftware.Text.Parsing
{
	/// <summary>
	/// Provides the requirements for the result of a parse.
	/// </summary>
	public interface IParseData
	{
	}
}
