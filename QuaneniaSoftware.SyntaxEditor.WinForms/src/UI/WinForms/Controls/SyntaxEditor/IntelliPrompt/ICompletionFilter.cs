using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents a filter that decides which items of a completion session are listed.
	/// </summary>
	public interface ICompletionFilter : IKeyedObject {

		/// <summary>
		/// Gets the name of the group of filters to which the filter belongs.
		/// </summary>
		string GroupName { get; }

		/// <summary>
		/// Gets or sets whether the filter is active; only active filters are applied.
		/// </summary>
		bool IsActive { get; set; }

		/// <summary>
		/// Returns whether the specified item is listed.
		/// </summary>
		/// <param name="session">The session whose items are filtered.</param>
		/// <param name="item">The item to test.</param>
		/// <returns>A <see cref="CompletionFilterResult"/>.</returns>
		CompletionFilterResult Filter(ICompletionSession session, ICompletionItem item);

	}

}
