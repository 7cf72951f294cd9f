/*
 * Holds ITypeReference items and adds lookup by name, a read-only flag that only code in the
 * assembly can set, and shared read-only instances. The string indexer searches a dictionary keyed
 * by each item's last identifier, taken from QualifiedTypeReference.GetName. The key is the exact
 * text for a case-sensitive search and the invariant upper-case text otherwise. DelegateBaseTypes,
 * EnumBaseTypes and StructBaseTypes each lazily create a single-item list, fill it, mark it
 * read-only and then publish it. Empty is created read-only in the static constructor.
 */
namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
    using QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation;
    using QuaneniaSoftware.Text.Utility;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;

    internal class TypeReferenceCollection : SimpleSynchronizedCollection<ITypeReference>, ITypeReferenceCollection, IObservableCollection<ITypeReference>, IList<ITypeReference>, ICollection<ITypeReference>, IEnumerable<ITypeReference>, IEnumerable
    {
        /// <summary>
        /// Name maps per case mode; each stays null until the first lookup in that mode and is
        /// reused only while the collection is read-only.
        /// </summary>
        private IDictionary<string, ITypeReference> caseInsensitiveNames;
        private IDictionary<string, ITypeReference> caseSensitiveNames;
        /// <summary>
        /// Volatile so that a collection published by one thread, already filled and read-only, is
        /// visible to other threads reading the property.
        /// </summary>
        private static volatile TypeReferenceCollection delegateBaseTypes;
        private static volatile TypeReferenceCollection enumBaseTypes;
        private static volatile TypeReferenceCollection structBaseTypes;
        public static readonly ITypeReferenceCollection Empty;
        private bool isReadOnly;

        /// <summary>
        /// Builds the map by walking the items in order. Items without a name are skipped, and a
        /// later item with the same key overwrites an earlier one. For example, items named Foo and
        /// FOO share the case-insensitive key FOO, so the second one wins.
        /// </summary>
        private IDictionary<string, ITypeReference> GetNameMap(bool caseSensitive)
        {
            IDictionary<string, ITypeReference> dictionary = caseSensitive ? this.caseSensitiveNames : this.caseInsensitiveNames;
            if (dictionary == null || !this.IsReadOnly)
            {
                dictionary = new Dictionary<string, ITypeReference>();
                // The map is reused only while the list is read-only; a writable list is mapped
                // again on each lookup so added and removed items are reflected.
                foreach (ITypeReference reference in this)
                {
                    string name = QualifiedTypeReference.GetName(reference);
                    if (name != null)
                    {
                        dictionary[caseSensitive ? name : name.ToUpperInvariant()] = reference;
                    }
                }
                if (caseSensitive)
                {
                    this.caseSensitiveNames = dictionary;
                }
                else
                {
                    this.caseInsensitiveNames = dictionary;
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Lets code in the assembly lock a collection after filling it; no member of this class
        /// sets the flag back to false.
        /// </summary>
        internal bool IsReadOnlyInternal
        {
            get
            {
                return this.isReadOnly;
            }
            set
            {
                this.isReadOnly = value;
            }
        }

        /// <summary>
        /// Exposes the internal flag, which also decides in GetNameMap whether a built map may be
        /// reused.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return this.IsReadOnlyInternal;
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId="QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation.SimpleName.#ctor(System.String,QuaneniaSoftware.Text.Languages.DotNet.Reflection.IQualifiedName[])"), SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId="MulticastDelegate")]
        public static ITypeReferenceCollection DelegateBaseTypes
        {
            get
            {
                if (delegateBaseTypes == null)
                {
                    TypeReferenceCollection collection = new TypeReferenceCollection();
                    ((Collection<ITypeReference>) collection).Add(new QualifiedName(null, true, new ISimpleName[] { new SimpleName(Strings.SR(0), new IQualifiedName[0]), new SimpleName(Strings.SR(0x89e4), new IQualifiedName[0]) }).CreateTypeReference());
                    // Marked read-only only after the item is added, and assigned to the static
                    // field last, so readers never get an empty or writable list.
                    collection.IsReadOnlyInternal = true;
                    delegateBaseTypes = collection;
                }
                return delegateBaseTypes;
            }
        }

        public static ITypeReferenceCollection EnumBaseTypes
        {
            get
            {
                if (enumBaseTypes == null)
                {
                    TypeReferenceCollection collection = new TypeReferenceCollection();
                    ((Collection<ITypeReference>) collection).Add(QualifiedTypeReference.EnumTypeReference);
                    collection.IsReadOnlyInternal = true;
                    enumBaseTypes = collection;
                }
                return enumBaseTypes;
            }
        }

        /// <summary>
        /// A null name throws. In case-insensitive mode the name is upper-cased the same way as the
        /// keys, so foo finds an item named Foo. A missing name returns null rather than throwing.
        /// </summary>
        public ITypeReference this[string name, bool caseSensitive]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException(Strings.SR(0x5bf6));
                }
                IDictionary<string, ITypeReference> dictionary = this.GetNameMap(caseSensitive);
                if (!caseSensitive)
                {
                    name = name.ToUpperInvariant();
                }
                ITypeReference reference = null;
                if (dictionary.TryGetValue(name, out reference))
                {
                    return reference;
                }
                return null;
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId="QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation.SimpleName.#ctor(System.String,QuaneniaSoftware.Text.Languages.DotNet.Reflection.IQualifiedName[])"), SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId="ValueType")]
        public static ITypeReferenceCollection StructBaseTypes
        {
            get
            {
                if (structBaseTypes == null)
                {
                    TypeReferenceCollection collection = new TypeReferenceCollection();
                    ((Collection<ITypeReference>) collection).Add(new QualifiedName(null, true, new ISimpleName[] { new SimpleName(Strings.SR(0), new IQualifiedName[0]), new SimpleName(Strings.SR(0x8a0a), new IQualifiedName[0]) }).CreateTypeReference());
                    collection.IsReadOnlyInternal = true;
                    structBaseTypes = collection;
                }
                return structBaseTypes;
            }
        }

        /// <summary>
        /// Empty is read-only from the start, so it can be shared by every QualifiedTypeReference
        /// without type arguments.
        /// </summary>
        static TypeReferenceCollection()
        {
            TypeReferenceCollection collection = new TypeReferenceCollection();
            collection.IsReadOnlyInternal = true;
            Empty = collection;
        }
    }
}
