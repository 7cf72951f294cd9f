namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining {

	/// <summary>
	/// Represents the definition that outlining nodes of one kind share.
	/// </summary>
	public interface IOutliningNodeDefinition {

		/// <summary>
		/// Gets the text shown in place of a collapsed node.
		/// </summary>
		/// <value>The text shown in place of a collapsed node.</value>
		string CollapsedContent { get; }

		/// <summary>
		/// Gets whether the nodes can be collapsed.
		/// </summary>
		/// <value><c>true</c> if the nodes can be collapsed; otherwise, <c>false</c>.</value>
		bool IsCollapsible { get; }

		/// <summary>
		/// Gets whether the nodes are collapsed when the default outlining expansion is applied.
		/// </summary>
		/// <value><c>true</c> if the nodes are collapsed by default; otherwise, <c>false</c>.</value>
		bool IsDefaultCollapsed { get; }

		/// <summary>
		/// Gets whether the nodes hold an implementation, such as a function body, which collapsing to definitions hides.
		/// </summary>
		/// <value><c>true</c> if the nodes hold an implementation; otherwise, <c>false</c>.</value>
		bool IsImplementation { get; }

		/// <summary>
		/// Gets the key that identifies the definition.
		/// </summary>
		/// <value>The key that identifies the definition.</value>
		string Key { get; }

	}

}
