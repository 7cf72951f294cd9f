using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Text.Tagging {
	/// <summary>
	/// Represents a tag that can force a line to be taller than normal.
	/// </summary>
	public interface IIntraLineSpacerTag : ITag
	{
		/// <summary>
		/// Gets the size to leave as margin beneath the spacer.
		/// </summary>
		/// <value>An <see cref="int"/> containing the bottom margin in pixels.</value>
		int BottomMargin { get; }

		/// <summary>
		/// Gets the unique lookup key for the tagged spacer.
		/// </summary>
		/// <value>The item that uniquely identifies the tagged spacer.</value>
		object Key { get; }

		/// <summary>
		/// Gets the size to leave as margin above the spacer.
		/// </summary>
		/// <value>An <see cref="int"/> containing the top margin in pixels.</value>
		int TopMargin { get; }
	}
}
