namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining {

	/// <summary>
	/// Represents the source of the outlining nodes of one snapshot: where nodes start and end.
	/// </summary>
	public interface IOutliningSource {

		/// <summary>
		/// Returns the action that should be performed at the specified offset. If no action
		/// should be performed, returns <see cref="OutliningNodeAction.None"/>.
		/// </summary>
		/// <param name="offset">[in] The offset to search for. [out] The offset where the next action may be.</param>
		/// <param name="definition">[out] If the return value is not None, contains the definition of the node.</param>
		/// <returns>The <see cref="OutliningNodeAction"/> at the offset.</returns>
		OutliningNodeAction GetNodeAction(ref int offset, out IOutliningNodeDefinition definition);

	}

}
