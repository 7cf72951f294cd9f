using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators {

	/// <summary>
	/// Represents the manager of the breakpoints of a document.
	/// </summary>
	public interface IBreakpointIndicatorManager : ITextRangeIndicatorManager<BreakpointIndicatorTagger, BreakpointIndicatorTag> {

		/// <summary>
		/// Enables a disabled breakpoint, or disables an enabled one.
		/// </summary>
		/// <param name="tag">The breakpoint's tag.</param>
		/// <returns><c>true</c> if the document holds the breakpoint; otherwise, <c>false</c>.</returns>
		bool ToggleEnabledState(BreakpointIndicatorTag tag);

	}

}
