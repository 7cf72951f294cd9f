using System;
using System.Collections;

namespace QuaneniaSoftware.UI.WinForms
{
	/// <summary>
	/// Represents the base class for a collection of <see cref="ILogicalTreeNode"/> objects that belong to an owner node.
	/// </summary>
	/// <remarks>
	/// Derived classes add typed members that call the protected <c>...Core</c> methods.
	/// </remarks>
	public class LogicalTreeNodeCollection : IList
	{
		/// <summary>The nodes in the collection.</summary>
		private readonly ArrayList innerList = new ArrayList();

		/// <summary>The node that owns the collection.</summary>
		private readonly ILogicalTreeNode owner;

		/// <summary>Whether added nodes get the owner as their parent.</summary>
		private bool autoAssignParent = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="LogicalTreeNodeCollection"/> class.
		/// </summary>
		/// <param name="owner">The node that owns the collection.</param>
		public LogicalTreeNodeCollection(ILogicalTreeNode owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Gets or sets whether added nodes get the owner as their parent, and removed nodes lose it.
		/// </summary>
		protected bool AutoAssignParent
		{
			get { return autoAssignParent; }
			set { autoAssignParent = value; }
		}

		/// <summary>
		/// Gets the number of nodes in the collection.
		/// </summary>
		public int Count => innerList.Count;

		/// <summary>
		/// Gets the list that holds the nodes.
		/// </summary>
		protected ArrayList InnerList => innerList;

		/// <summary>
		/// Gets whether the collection is read-only.
		/// </summary>
		public virtual bool IsReadOnly => false;

		/// <summary>
		/// Gets the node that owns the collection.
		/// </summary>
		protected ILogicalTreeNode OwnerCore => owner;

		/// <summary>
		/// Gets the name of several elements, as shown by designers.
		/// </summary>
		protected internal virtual string PluralElementName => SingularElementName + "s";

		/// <summary>
		/// Gets the name of one element, as shown by designers.
		/// </summary>
		protected internal virtual string SingularElementName => "Element";

		/// <summary>
		/// Gets or sets the node at the specified index.
		/// </summary>
		/// <param name="index">The index of the node.</param>
		public object this[int index]
		{
			get { return innerList[index]; }
			set { SetCore(index, (ILogicalTreeNode)value); }
		}

		/// <summary>
		/// Adds a node to the end of the collection.
		/// </summary>
		/// <param name="value">The node to add.</param>
		/// <returns>The index at which the node was added.</returns>
		protected int AddCore(ILogicalTreeNode value)
		{
			int index = innerList.Count;
			InsertCore(index, value);
			return index;
		}

		/// <summary>
		/// Removes every node from the collection.
		/// </summary>
		protected virtual void ClearCore()
		{
			for (int index = innerList.Count - 1; index >= 0; index--)
				RemoveAtCore(index);
		}

		/// <summary>
		/// Removes every node from the collection.
		/// </summary>
		public void Clear()
		{
			ClearCore();
		}

		/// <summary>
		/// Returns whether the collection holds the node.
		/// </summary>
		/// <param name="value">The node to find.</param>
		/// <returns><c>true</c> if the node is in the collection; otherwise, <c>false</c>.</returns>
		public bool Contains(object value) => innerList.Contains(value);

		/// <summary>
		/// Returns an enumerator over the nodes.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/>.</returns>
		public IEnumerator GetEnumerator() => innerList.GetEnumerator();

		/// <summary>
		/// Returns the index of the node.
		/// </summary>
		/// <param name="value">The node to find.</param>
		/// <returns>The index, or <c>-1</c> if the node is not in the collection.</returns>
		public int IndexOf(object value) => innerList.IndexOf(value);

		/// <summary>
		/// Inserts a node at the specified index.
		/// </summary>
		/// <param name="index">The index at which to insert.</param>
		/// <param name="value">The node to insert.</param>
		protected void InsertCore(int index, ILogicalTreeNode value)
		{
			if ((index < 0) || (index > innerList.Count))
				throw new ArgumentOutOfRangeException(nameof(index));

			OnValidate(value, -1);
			innerList.Insert(index, value);
			OnObjectAdded(index, value);
		}

		/// <summary>
		/// Called after a node was added.
		/// </summary>
		/// <param name="index">The index of the node.</param>
		/// <param name="value">The node.</param>
		protected virtual void OnObjectAdded(int index, ILogicalTreeNode value)
		{
			if (autoAssignParent)
				value.Parent = owner;
		}

		/// <summary>
		/// Called before a node is removed.
		/// </summary>
		/// <param name="index">The index of the node.</param>
		/// <param name="value">The node.</param>
		protected virtual void OnObjectRemoving(int index, ILogicalTreeNode value)
		{
			if (autoAssignParent && (value != null) && (value.Parent == owner))
				value.Parent = null;
		}

		/// <summary>
		/// Checks a node before it is stored.
		/// </summary>
		/// <param name="value">The node.</param>
		/// <param name="existingIndex">The index that the node replaces, or <c>-1</c> when it is added.</param>
		protected virtual void OnValidate(ILogicalTreeNode value, int existingIndex)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));
		}

		/// <summary>
		/// Removes the node at the specified index.
		/// </summary>
		/// <param name="index">The index of the node.</param>
		protected void RemoveAtCore(int index)
		{
			var value = (ILogicalTreeNode)innerList[index];
			OnObjectRemoving(index, value);
			innerList.RemoveAt(index);
		}

		/// <summary>
		/// Removes the node, if the collection holds it.
		/// </summary>
		/// <param name="value">The node to remove.</param>
		protected void RemoveCore(ILogicalTreeNode value)
		{
			int index = innerList.IndexOf(value);
			if (index != -1)
				RemoveAtCore(index);
		}

		/// <summary>
		/// Replaces the node at the specified index.
		/// </summary>
		/// <param name="index">The index of the node.</param>
		/// <param name="value">The new node.</param>
		protected void SetCore(int index, ILogicalTreeNode value)
		{
			if ((index < 0) || (index >= innerList.Count))
				throw new ArgumentOutOfRangeException(nameof(index));

			OnValidate(value, index);
			var oldValue = (ILogicalTreeNode)innerList[index];
			if (oldValue == value)
				return;

			OnObjectRemoving(index, oldValue);
			innerList[index] = value;
			OnObjectAdded(index, value);
		}

		#region IList

		bool IList.IsFixedSize => false;

		bool ICollection.IsSynchronized => false;

		object ICollection.SyncRoot => innerList.SyncRoot;

		int IList.Add(object value) => AddCore((ILogicalTreeNode)value);

		void ICollection.CopyTo(Array array, int index) => innerList.CopyTo(array, index);

		void IList.Insert(int index, object value) => InsertCore(index, (ILogicalTreeNode)value);

		void IList.Remove(object value) => RemoveCore((ILogicalTreeNode)value);

		void IList.RemoveAt(int index) => RemoveAtCore(index);

		#endregion
	}
}
