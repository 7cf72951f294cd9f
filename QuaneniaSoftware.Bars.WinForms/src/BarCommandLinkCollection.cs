/*
 * Holds the command links of one UI element on top of UIElementCollection, with typed Add, Insert,
 * Remove and lookup members that forward to the base's core methods so the overridden hooks run
 * for each change. Validation admits only BarCommandLink values and refuses a link instance
 * already held at another index. When the collection does not assign parents automatically, the
 * hooks set each link's OwnerCommandLink to the owner on add and clear it on remove. Lookups by
 * command full name can also filter by default text and by visibility.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

#pragma warning disable 1591

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	public class BarCommandLinkCollection : UIElementCollection
	{
		/// <summary>
		/// autoAssignParent chooses how links learn their owner; see OnObjectAdded and
		/// OnObjectRemoving.
		/// </summary>
		internal BarCommandLinkCollection(IUIElement owner, bool autoAssignParent) : base(owner)
		{
			base.AutoAssignParent = autoAssignParent;
		}

		#region Methods

		public BarCommandLink Add(BarCommandLink item)
		{
			base.AddCore(item);
			return item;
		}

		public void AddRange(BarCommandLink[] items)
		{
			foreach (BarCommandLink item in items)
			{
				if (item != null)
					this.Add(item);
			}
		}

		public new void Clear()
		{
			base.ClearCore();
		}

		/// <summary>
		/// Fills the array with each element's own Clone, in list order, leaving the collection
		/// unchanged.
		/// </summary>
		public BarCommandLink[] CloneToArray()
		{
			BarCommandLink[] clonedCommandLinks = new BarCommandLink[this.Count];
			for (int index = 0; index < clonedCommandLinks.Length; index++)
				clonedCommandLinks[index] = this[index].Clone();

			return clonedCommandLinks;
		}

		public virtual bool Contains(string commandFullName)
		{
			return (this.IndexOf(commandFullName, false) != -1);
		}

		/// <summary>
		/// Searches strictly after startIndex, so -1 starts at the first link; returns -1 when no
		/// later link is visible.
		/// </summary>
		public int FindNextVisibleCommandLink(int startIndex)
		{
			for (int index = (startIndex + 1); index < this.Count; index++)
			{
				if (this[index].VisibleCore)
					return index;
			}
			return -1;
		}

		/// <summary>
		/// Searches strictly before startIndex, so passing Count starts at the last link.
		/// </summary>
		public int FindPreviousVisibleCommandLink(int startIndex)
		{
			for (int index = (startIndex - 1); index >= 0; index--)
			{
				if (this[index].VisibleCore)
					return index;
			}
			return -1;
		}

		public virtual int IndexOf(string commandFullName, bool visibleOnly)
		{
			return this.IndexOf(commandFullName, null, 0, visibleOnly);
		}

		/// <summary>
		/// A link matches when its command FullName equals commandFullName and, if defaultText is
		/// not null, its DefaultText equals it too; with visibleOnly a hidden match is skipped and
		/// the scan goes on. For links A hidden then A visible, visibleOnly true gives 1 and false
		/// gives 0.
		/// </summary>
		public virtual int IndexOf(string commandFullName, string defaultText, int startIndex, bool visibleOnly)
		{
			for (int index = startIndex; index < base.InnerList.Count; index++)
			{
				if (this[index].CommandCore.FullName == commandFullName)
				{
					if (defaultText == null)
					{
						if (!visibleOnly)
							return index;

						if (this[index].VisibleCore)
							return index;
					}
					else if (this[index].DefaultText == defaultText)
					{
						if (!visibleOnly)
							return index;

						if (this[index].VisibleCore)
							return index;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Matches links whose Tag holds another BarCommandLink for that command, not the link's
		/// own command.
		/// </summary>
		internal int IndexOfInTag(string commandFullName)
		{
			for (int index = 0; (index < base.InnerList.Count); index++)
			{
				BarCommandLink commandLink = this[index].Tag as BarCommandLink;
				if ((commandLink != null) && (commandLink.CommandCore.FullName == commandFullName))
					return index;
			}

			return -1;
		}

		public BarCommandLink Insert(int index, BarCommandLink item)
		{
			base.InsertCore(index, item);
			return item;
		}

		protected override void OnObjectAdded(int index, ILogicalTreeNode value)
		{
			// In this mode the owner is cast to BarCommandLink, so such a collection must be owned
			// by a command link.
			if (!base.AutoAssignParent)
				((BarCommandLink)value).OwnerCommandLink = (BarCommandLink)base.OwnerCore;

			base.OnObjectAdded(index, value);
		}

		protected override void OnValidate(ILogicalTreeNode value, int existingIndex)
		{
			base.OnValidate(value, existingIndex);

			if (value is BarCommandLink)
			{
				BarCommandLink barCommandLink = (BarCommandLink)value;
				int index = base.IndexOf(barCommandLink);
				// A hit at existingIndex is the slot being replaced and is allowed; any other hit
				// is a duplicate.
				if ((index != existingIndex) && (index != -1))
				{
					throw new ArgumentException(String.Format("Command link \"{0}\" already exists in this collection.", (barCommandLink.CommandCore != null ? barCommandLink.CommandCore.FullName : barCommandLink.GetType().FullName)));
				}
			}
			else
				throw new ArgumentException("Value must be inherited from BarCommandLink.", "value");
		}

		protected override void OnObjectRemoving(int index, ILogicalTreeNode value)
		{
			base.OnObjectRemoving (index, value);

			// Runs after the base hook and undoes the owner set in OnObjectAdded.
			if (!base.AutoAssignParent)
				((BarCommandLink)value).OwnerCommandLink = null;
		}

		public void Remove(BarCommandLink item)
		{
			base.RemoveCore(item);
		}

		public void RemoveAt(int index)
		{
			base.RemoveAtCore(index);
		}

		internal void ProcessRemoveCommandLinksForCommand(BarProcessEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (e.Flag != BarProcessFlag.RemoveCommandLinksForCommand)
				throw new ArgumentException("Flag must be set to RemoveCommandLinksForCommand");

			// Walks backward so a removal does not shift links not yet visited. Links bound by
			// reference to the command in Param1 are removed; the rest receive the event through
			// Process.
			for (int index = (base.InnerList.Count - 1); (index >= 0); index--)
			{
				BarCommandLink commandLink = this[index];
				if (commandLink.CommandCore == e.Param1)
					this.RemoveAt(index);
				else
					commandLink.Process(e);
			}
		}

		internal void Sort(IComparer comparer)
		{
			// Reorders the inner list directly, so no add, remove or validation hook runs.
			base.InnerList.Sort(comparer);
		}

		public new BarCommandLink[] ToArray()
		{
			return (BarCommandLink[])base.InnerList.ToArray(typeof(BarCommandLink));
		}

		#endregion

		#region Properties

		protected override string SingularElementName
		{
			get { return "command link"; }
		}

		public new BarCommandLink this[int index]
		{
			get { return (BarCommandLink)base.InnerList[index]; }
		}

		/// <summary>
		/// First match by full name regardless of visibility or text, or null when there is none.
		/// </summary>
		public BarCommandLink this[string commandFullName]
		{
			get
			{
				int index = this.IndexOf(commandFullName, false);
				if (index != -1)
					return this[index];
				else
					return null;
			}
		}

		#endregion
	}
}
