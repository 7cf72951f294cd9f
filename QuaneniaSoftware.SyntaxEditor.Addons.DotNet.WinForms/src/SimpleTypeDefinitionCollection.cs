/*
 * Stores type definitions in a synchronized list and answers name lookups through two
 * dictionaries, one keyed by exact name and one by upper-invariant name, each built on its first
 * lookup. IsLocked is reported as IsReadOnly. The internal InsertFirst and RemoveTypeDefinition
 * clear it only while they work under SyncRoot, and they keep any index already built in step.
 */
namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
	using QuaneniaSoftware.Text.Utility;
	using System;
	using System.Collections;
	using System.Collections.Generic;

	internal class SimpleTypeDefinitionCollection : SimpleSynchronizedCollection<ITypeDefinition>, ITypeDefinitionCollection, IObservableCollection<ITypeDefinition>, IList<ITypeDefinition>, ICollection<ITypeDefinition>, IEnumerable<ITypeDefinition>
	{
		/// <summary>
		/// Empty is one shared locked instance, used by SimpleTypeDefinition.NestedTypes when no
		/// nested types exist.
		/// </summary>
		static SimpleTypeDefinitionCollection()
		{
			SimpleTypeDefinitionCollection collection = new SimpleTypeDefinitionCollection();
			collection.IsLocked = true;
			Empty = collection;
		}

		internal void InsertFirst(ITypeDefinition typeDefinition)
		{
			if (typeDefinition == null)
			{
				throw new ArgumentNullException("typeDefinition");
			}

			lock (((ICollection)this).SyncRoot)
			{
				// The previous lock state is saved and restored, so the call works on a locked
				// collection without leaving it unlocked for others.
				bool flag = this.IsLocked;
				this.IsLocked = false;
				base.Insert(0, typeDefinition);
				// Unnamed types are stored but not indexed. Indexes not yet built are left alone,
				// since GetIndex includes this item when it builds them.
				if (typeDefinition.Name != null)
				{
					if (this.caseInsensitiveIndex != null)
					{
						this.caseInsensitiveIndex[typeDefinition.Name.ToUpperInvariant()] = typeDefinition;
					}
					if (this.caseSensitiveIndex != null)
					{
						this.caseSensitiveIndex[typeDefinition.Name] = typeDefinition;
					}
				}
				this.IsLocked = flag;
			}
		}

		private IDictionary<string, ITypeDefinition> GetIndex(bool sensitive)
		{
			// Built from the current items; for duplicate names, the later item in enumeration
			// order overwrites the earlier key.
			IDictionary<string, ITypeDefinition> dictionary = sensitive ? this.caseSensitiveIndex : this.caseInsensitiveIndex;
			if (dictionary == null)
			{
				dictionary = new Dictionary<string, ITypeDefinition>();
				foreach (ITypeDefinition typeDefinition in this)
				{
					if (typeDefinition.Name != null)
						dictionary[sensitive ? typeDefinition.Name : typeDefinition.Name.ToUpperInvariant()] = typeDefinition;
				}
				if (sensitive)
					this.caseSensitiveIndex = dictionary;
				else
					this.caseInsensitiveIndex = dictionary;
			}
			return dictionary;
		}

		internal bool IsLocked
		{
			get
			{
				return this.isLocked;
			}
			set
			{
				this.isLocked = value;
			}
		}

		internal void RemoveTypeDefinition(ITypeDefinition typeDefinition)
		{
			if (typeDefinition == null)
				throw new ArgumentNullException("typeDefinition");

			lock (((ICollection)this).SyncRoot)
			{
				bool flag = this.IsLocked;
				this.IsLocked = false;
				if (base.Remove(typeDefinition))
				{
					if (typeDefinition.Name != null)
					{
						if (this.caseInsensitiveIndex != null)
						{
							this.caseInsensitiveIndex.Remove(typeDefinition.Name.ToUpperInvariant());
						}
						if (this.caseSensitiveIndex != null)
						{
							this.caseSensitiveIndex.Remove(typeDefinition.Name);
						}
					}
				}
				this.IsLocked = flag;
			}
		}

		public override bool IsReadOnly => this.IsLocked;

		public ITypeDefinition this[string name, bool sensitive]
		{
			get
			{
				if (name == null)
					throw new ArgumentNullException("name");

				lock (((ICollection)this).SyncRoot)
				{
					ITypeDefinition res;
					// The insensitive index is probed with the upper-invariant name, so "list"
					// finds a type named "List". A miss returns null, and a null name throws.
					if (this.GetIndex(sensitive).TryGetValue(sensitive ? name : name.ToUpperInvariant(), out res))
					{
						return res;
					}
					return null;
				}
			}
		}

		public static readonly ITypeDefinitionCollection Empty;
		private IDictionary<string, ITypeDefinition> caseInsensitiveIndex;
		private IDictionary<string, ITypeDefinition> caseSensitiveIndex;
		private bool isLocked;
	}
}
