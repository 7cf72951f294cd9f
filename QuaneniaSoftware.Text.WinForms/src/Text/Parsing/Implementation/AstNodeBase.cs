namespace QuaneniaSoftware.Text.Parsing.Implementation
{
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// Provides the base implementation of an <see cref="IAstNode"/>; derived classes supply the node type identifier
	/// and enumerate their children.
	/// </summary>
	public abstract class AstNodeBase : IAstNode
	{
		/// <summary>
		/// Gets the child nodes as enumerated by <see cref="GetChildrenEnumerator"/>, skipping <c>null</c> ones.
		/// The base returns a read-only list.
		/// </summary>
		public virtual IList<IAstNode> Children
		{
			get
			{
				List<IAstNode> children = new List<IAstNode>();
				IEnumerator<IAstNode> enumerator = this.GetChildrenEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						if (enumerator.Current != null)
							children.Add(enumerator.Current);
					}
				}
				return children.AsReadOnly();
			}
		}

		/// <inheritdoc/>
		public int? EndOffset { get; set; }

		/// <inheritdoc/>
		public IAstNode FindDescendantNode(int offset)
		{
			foreach (IAstNode child in this.Children)
			{
				if (child.StartOffset.HasValue && child.EndOffset.HasValue && (child.StartOffset.Value <= offset) && (offset < child.EndOffset.Value))
					return child.FindDescendantNode(offset) ?? child;
			}
			return null;
		}

		/// <summary>
		/// Returns an enumerator over the child nodes. The base has no children.
		/// </summary>
		/// <returns>An enumerator over the child nodes.</returns>
		protected virtual IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			yield break;
		}

		/// <inheritdoc/>
		public bool HasChildren
		{
			get
			{
				IEnumerator<IAstNode> enumerator = this.GetChildrenEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						if (enumerator.Current != null)
							return true;
					}
				}
				return false;
			}
		}

		/// <inheritdoc/>
		public abstract int Id { get; }

		/// <inheritdoc/>
		public IAstNode Parent { get; set; }

		/// <inheritdoc/>
		public int? StartOffset { get; set; }

		/// <inheritdoc/>
		public virtual string ToTreeString(int indentLevel)
		{
			StringBuilder text = new StringBuilder();
			text.Append(' ', indentLevel * 4);
			text.Append(this.ToString());
			text.Append(": ");
			text.Append(this.StartOffset);
			text.Append('-');
			text.Append(this.EndOffset);
			text.AppendLine();
			foreach (IAstNode child in this.Children)
				text.Append(child.ToTreeString(indentLevel + 1));
			return text.ToString();
		}

		/// <summary>
		/// Returns a string that represents the node.
		/// </summary>
		/// <returns>The type name of the node, with its value if it has one.</returns>
		public override string ToString()
			=> (this.Value != null) ? this.GetType().Name + " \"" + this.Value + "\"" : this.GetType().Name;

		/// <inheritdoc/>
		public string Value { get; protected set; }
	}
}
