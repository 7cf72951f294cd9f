/*
 * Holds a type's member definitions with optional name indexes: one keyed by exact name and one
 * keyed by upper-invariant name. Each index is built on the first lookup of its kind. After that,
 * InsertAtStart and RemoveMember keep any index that already exists up to date. Lookups and these
 * edits run while holding the collection's SyncRoot lock. The shared Empty instance is marked
 * read-only when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
	internal class TypeMemberDefinitionCollection : SimpleSynchronizedCollection<ITypeMemberDefinition>, ITypeMemberDefinitionCollection, IObservableCollection<ITypeMemberDefinition>, IList<ITypeMemberDefinition>, ICollection<ITypeMemberDefinition>, IEnumerable<ITypeMemberDefinition>, System.Collections.IEnumerable
	{
		/// <summary>
		/// Keys are names passed through ToUpperInvariant. Stays null until the first
		/// case-insensitive lookup.
		/// </summary>
		private IDictionary<string, List<ITypeMemberDefinition>> upperNameIndex;

		/// <summary>
		/// Keys are exact names. Stays null until the first case-sensitive lookup.
		/// </summary>
		private IDictionary<string, List<ITypeMemberDefinition>> nameIndex;

		private bool isReadOnly;

		public static readonly ITypeMemberDefinitionCollection Empty;

		public override bool IsReadOnly
		{
			get
			{
				return this.GetIsReadOnly();
			}
		}

		/// <summary>
		/// Throws on a null name and returns null, not an empty sequence, when nothing matches.
		/// Results are copied to an array, so later edits do not change them. For example, a
		/// case-insensitive lookup of "tostring" looks up the key "TOSTRING".
		/// </summary>
		public IEnumerable<ITypeMemberDefinition> this[string name, bool isCaseSensitive]
		{
			get
			{
				if (name == null)
				{
					throw new ArgumentNullException("name");
				}
				object syncRoot = ((System.Collections.ICollection)this).SyncRoot;
				bool flag = false;
				try
				{
					Monitor.Enter(syncRoot, ref flag);
					// Obtained inside the lock because GetNameIndex may build the index and store
					// it in a field.
					IDictionary<string, List<ITypeMemberDefinition>> dictionary = this.GetNameIndex(isCaseSensitive);
					if (!isCaseSensitive)
					{
						name = name.ToUpperInvariant();
					}
					List<ITypeMemberDefinition> result;
					if (dictionary.TryGetValue(name, out result))
					{
						return result.ToArray();
					}
					return null;
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		public TypeMemberDefinitionCollection()
		{
			BsV.lDZIYz();
		}

		/// <summary>
		/// Inserts the item at index 0 while holding the lock. The current read-only state is
		/// saved, cleared for the insert, and set back afterwards.
		/// </summary>
		internal void InsertAtStart(ITypeMemberDefinition item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			object syncRoot = ((System.Collections.ICollection)this).SyncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				bool value = this.GetIsReadOnly();
				this.SetIsReadOnly(false);
				this.Insert(0, item);
				// Only indexes that already exist are updated. An index that has not been built
				// will pick up the item when it is later built from the collection itself.
				if (item.Name != null)
				{
					if (this.upperNameIndex != null)
					{
						string text = item.Name.ToUpperInvariant();
						List<ITypeMemberDefinition> list;
						if (!this.upperNameIndex.TryGetValue(text, out list))
						{
							list = new List<ITypeMemberDefinition>();
							this.upperNameIndex[text] = list;
						}
						list.Add(item);
					}
					if (this.nameIndex != null)
					{
						string text2 = item.Name;
						List<ITypeMemberDefinition> list2;
						if (!this.nameIndex.TryGetValue(text2, out list2))
						{
							list2 = new List<ITypeMemberDefinition>();
							this.nameIndex[text2] = list2;
						}
						list2.Add(item);
					}
				}
				this.SetIsReadOnly(value);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		/// <summary>
		/// Returns the requested index and builds it on first use by scanning every member. Items
		/// with null names are skipped, and members that share a key, such as overloads, go into
		/// one list. This method takes no lock, so callers must hold SyncRoot.
		/// </summary>
		private IDictionary<string, List<ITypeMemberDefinition>> GetNameIndex(bool isCaseSensitive)
		{
			IDictionary<string, List<ITypeMemberDefinition>> dictionary = isCaseSensitive ? this.nameIndex : this.upperNameIndex;
			if (dictionary == null)
			{
				dictionary = new Dictionary<string, List<ITypeMemberDefinition>>();
				foreach (ITypeMemberDefinition typeMemberDefinition in this)
				{
					if (typeMemberDefinition.Name != null)
					{
						string key = (!isCaseSensitive) ? typeMemberDefinition.Name.ToUpperInvariant() : typeMemberDefinition.Name;
						List<ITypeMemberDefinition> list;
						if (!dictionary.TryGetValue(key, out list))
						{
							list = new List<ITypeMemberDefinition>();
							dictionary[key] = list;
						}
						list.Add(typeMemberDefinition);
					}
				}
				if (isCaseSensitive)
				{
					this.nameIndex = dictionary;
				}
				else
				{
					this.upperNameIndex = dictionary;
				}
			}
			return dictionary;
		}

		internal bool GetIsReadOnly()
		{
			return this.isReadOnly;
		}

		internal void SetIsReadOnly(bool value)
		{
			this.isReadOnly = value;
		}

		internal void RemoveMember(ITypeMemberDefinition item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			object syncRoot = ((System.Collections.ICollection)this).SyncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				bool value = this.GetIsReadOnly();
				this.SetIsReadOnly(false);
				// The indexes are touched only when the item was actually removed. A key whose
				// list becomes empty is dropped, so later lookups return null for it.
				if (base.Remove(item))
				{
					if (item.Name != null)
					{
						if (this.upperNameIndex != null)
						{
							string text = item.Name.ToUpperInvariant();
							List<ITypeMemberDefinition> list;
							if (this.upperNameIndex.TryGetValue(text, out list) && list.Remove(item) && list.Count == 0)
							{
								this.upperNameIndex.Remove(text);
							}
						}
						if (this.nameIndex != null)
						{
							string text2 = item.Name;
							List<ITypeMemberDefinition> list;
							if (this.nameIndex.TryGetValue(text2, out list) && list.Remove(item) && list.Count == 0)
							{
								this.nameIndex.Remove(text2);
							}
						}
					}
				}
				this.SetIsReadOnly(value);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		/// <summary>
		/// Empty is a single shared instance that is marked read-only.
		/// </summary>
		static TypeMemberDefinitionCollection()
		{
			BsV.lDZIYz();
			TypeMemberDefinitionCollection collection = new TypeMemberDefinitionCollection();
			collection.SetIsReadOnly(true);
			TypeMemberDefinitionCollection.Empty = collection;
		}
	}
}
