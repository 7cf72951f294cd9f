using System.Drawing;

namespace QuaneniaSoftware.Text.Tagging {
	/// <summary>
	/// Represents a tag that reserves room within a line of text, before or after the tagged range, where an adornment is
	/// drawn.
	/// </summary>
	public interface IIntraTextSpacerTag : ITag
	{
		/// <summary>
		/// Gets the baseline of the spacer, measured in pixels from its top.
		/// </summary>
		/// <value>The baseline of the spacer.</value>
		float Baseline { get; }

		/// <summary>
		/// Gets whether the spacer goes before the tagged range rather than after it.
		/// </summary>
		/// <value><c>true</c> if the spacer goes before the tagged range; otherwise, <c>false</c>.</value>
		bool IsSpacerBefore { get; }

		/// <summary>
		/// Gets the unique lookup key for the tagged spacer.
		/// </summary>
		/// <value>The item that uniquely identifies the tagged spacer.</value>
		object Key { get; }

		/// <summary>
		/// Gets the size of the spacer.
		/// </summary>
		/// <value>The size of the spacer in pixels.</value>
		Size Size { get; }
	}
}
