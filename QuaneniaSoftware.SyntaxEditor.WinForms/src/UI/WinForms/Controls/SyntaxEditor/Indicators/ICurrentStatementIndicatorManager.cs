using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators {

	/// <summary>
	/// Represents the manager of the current statement of a document, which a debugger marks.
	/// </summary>
	public interface ICurrentStatementIndicatorManager : ISingleTextRangeIndicatorManager<CurrentStatementIndicatorTagger, CurrentStatementIndicatorTag> {
	}

}
