using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation {

	/// <summary>
	/// Represents the definition that outlining nodes of one kind share.
	/// </summary>
	public class OutliningNodeDefinition : IOutliningNodeDefinition {

		private string	collapsedContent = "...";
		private bool	isCollapsible = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutliningNodeDefinition"/> class.
		/// </summary>
		/// <param name="key">The key that identifies the definition.</param>
		public OutliningNodeDefinition(string key) {
			if (key == null)
				throw new ArgumentNullException("key");

			this.Key = key;
		}

		/// <summary>
		/// Gets or sets the text shown in place of a collapsed node.
		/// </summary>
		/// <value>The text shown in place of a collapsed node. The default is "...".</value>
		public string CollapsedContent {
			get { return collapsedContent; }
			set { collapsedContent = value; }
		}

		/// <summary>
		/// Gets or sets whether the nodes can be collapsed.
		/// </summary>
		/// <value><c>true</c> if the nodes can be collapsed; otherwise, <c>false</c>. The default is <c>true</c>.</value>
		public bool IsCollapsible {
			get { return isCollapsible; }
			set { isCollapsible = value; }
		}

		/// <summary>
		/// Gets or sets whether the nodes are collapsed when the default outlining expansion is applied.
		/// </summary>
		/// <value><c>true</c> if the nodes are collapsed by default; otherwise, <c>false</c>.</value>
		public bool IsDefaultCollapsed { get; set; }

		/// <summary>
		/// Gets or sets whether the nodes hold an implementation, such as a function body, which collapsing to definitions hides.
		/// </summary>
		/// <value><c>true</c> if the nodes hold an implementation; otherwise, <c>false</c>.</value>
		public bool IsImplementation { get; set; }

		/// <summary>
		/// Gets the key that identifies the definition.
		/// </summary>
		/// <value>The key that identifies the definition.</value>
		public string Key { get; private set; }

		/// <summary>
		/// Returns the key of the definition.
		/// </summary>
		/// <returns>The key of the definition.</returns>
		public override string ToString() {
			return this.Key;
		}

	}

}
