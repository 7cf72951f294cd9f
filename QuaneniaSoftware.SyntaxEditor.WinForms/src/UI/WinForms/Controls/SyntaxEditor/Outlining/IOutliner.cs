using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining {

	/// <summary>
	/// Represents a language service that makes the outlining source of a snapshot, from which automatic outlining builds
	/// its nodes.
	/// </summary>
	public interface IOutliner {

		/// <summary>
		/// Returns the outlining source of the specified snapshot.
		/// </summary>
		/// <param name="snapshot">The <see cref="ITextSnapshot"/> to outline.</param>
		/// <returns>The <see cref="IOutliningSource"/>; or <see langword="null"/> if none can be made yet.</returns>
		IOutliningSource GetOutliningSource(ITextSnapshot snapshot);

		/// <summary>
		/// Gets the document event after which a new outlining source is asked for.
		/// </summary>
		/// <value>An <see cref="AutomaticOutliningUpdateTrigger"/>.</value>
		AutomaticOutliningUpdateTrigger UpdateTrigger { get; }

	}

}
