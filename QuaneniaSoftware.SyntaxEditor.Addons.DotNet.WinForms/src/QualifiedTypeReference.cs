/*
 * Represents a type reference by a qualified name and an optional assembly name, and bases
 * equality on both. The simple name is the last identifier of the qualified name. Type arguments
 * are built lazily from that identifier's type arguments into a read-only TypeReferenceCollection
 * and then cached. Two static properties lazily create and cache shared references built from
 * fixed resource-string names, and TypeReferenceCollection.EnumBaseTypes reuses one of them.
 * GetName is static so TypeReferenceCollection can key any ITypeReference by name.
 */
namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
    using QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation;
    using System;
    using System.Diagnostics.CodeAnalysis;

    internal class QualifiedTypeReference : TypeReferenceBase
    {
        /// <summary>
        /// Set directly by other code in the assembly, since no constructor or setter here assigns
        /// it; either name field may be null.
        /// </summary>
        internal IAssemblyName assemblyName;
        internal IQualifiedName qualifiedName;
        /// <summary>
        /// Cache for TypeArguments: null means not yet computed, and TypeReferenceCollection.Empty
        /// means computed with no arguments.
        /// </summary>
        private ITypeReferenceCollection typeArguments;
        /// <summary>
        /// Shared across all instances; filled on first read of the matching static property and
        /// reused after that.
        /// </summary>
        private static ITypeReference enumerableTypeReference;
        private static ITypeReference enumTypeReference;

        /// <summary>
        /// Equal only to another QualifiedTypeReference whose qualified name and assembly name both
        /// match, where two nulls match and null never matches a non-null value.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            QualifiedTypeReference other = obj as QualifiedTypeReference;
            if (other != null)
            {
                if (this.qualifiedName == null)
                {
                    if (other.qualifiedName != null)
                    {
                        return false;
                    }
                }
                else if ((other.qualifiedName == null) || !this.qualifiedName.Equals(other.qualifiedName))
                {
                    return false;
                }
                if (this.assemblyName == null)
                {
                    if (other.assemblyName != null)
                    {
                        return false;
                    }
                }
                else if ((other.assemblyName == null) || !this.assemblyName.Equals(other.assemblyName))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// XOR of the name hash and the assembly hash; a null assembly name contributes 0, so it
        /// leaves the name hash unchanged.
        /// </summary>
        public override int GetHashCode()
        {
            return (((this.qualifiedName != null) ? this.qualifiedName.GetHashCode() : base.GetHashCode()) ^ ((this.assemblyName != null) ? this.assemblyName.GetHashCode() : 0));
        }

        /// <summary>
        /// Returns the text of the last identifier, so a qualified name with identifiers A, B and C
        /// yields the text of C. The result is null for a null reference, a reference with no
        /// qualified name, or one with zero identifiers.
        /// </summary>
        public static string GetName(ITypeReference typeReference)
        {
            if (typeReference != null)
            {
                IQualifiedName name = typeReference.QualifiedName;
                if ((name != null) && (name.Identifiers.Count > 0))
                {
                    return name.Identifiers[name.Identifiers.Count - 1].Text;
                }
            }
            return null;
        }

        public override IAssemblyName AssemblyName
        {
            get
            {
                return this.assemblyName;
            }
        }

        public override string Name
        {
            get
            {
                return GetName(this);
            }
        }

        public override IQualifiedName QualifiedName
        {
            get
            {
                return this.qualifiedName;
            }
        }

        /// <summary>
        /// On first read this builds a four-part qualified name whose identifiers are resource
        /// strings with no type arguments, then caches the reference so later reads return the same
        /// instance.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId="QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation.SimpleName.#ctor(System.String,QuaneniaSoftware.Text.Languages.DotNet.Reflection.IQualifiedName[])"), SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId="IEnumerable")]
        public static ITypeReference EnumerableTypeReference
        {
            get
            {
                if (enumerableTypeReference == null)
                {
                    enumerableTypeReference = new QualifiedName(null, true, new ISimpleName[] { new SimpleName(Strings.SR(0), new IQualifiedName[0]), new SimpleName(Strings.SR(0x7000), new IQualifiedName[0]), new SimpleName(Strings.SR(0x7324), new IQualifiedName[0]), new SimpleName(Strings.SR(0x709e), new IQualifiedName[0]) }).CreateTypeReference();
                }
                return enumerableTypeReference;
            }
        }

        /// <summary>
        /// Built like EnumerableTypeReference, but from a two-part qualified name;
        /// TypeReferenceCollection.EnumBaseTypes wraps this same instance.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId="QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation.SimpleName.#ctor(System.String,QuaneniaSoftware.Text.Languages.DotNet.Reflection.IQualifiedName[])")]
        public static ITypeReference EnumTypeReference
        {
            get
            {
                if (enumTypeReference == null)
                {
                    enumTypeReference = new QualifiedName(null, true, new ISimpleName[] { new SimpleName(Strings.SR(0), new IQualifiedName[0]), new SimpleName(Strings.SR(0x2350), new IQualifiedName[0]) }).CreateTypeReference();
                }
                return enumTypeReference;
            }
        }

        /// <summary>
        /// Wraps the qualified name's text in two resource strings; a null name concatenates as
        /// empty, leaving only the wrappers.
        /// </summary>
        public override string ToString()
        {
            return (Strings.SR(0x8c1a) + ((this.QualifiedName != null) ? this.QualifiedName.ToString() : null) + Strings.SR(0x6edc));
        }

        /// <summary>
        /// Computed once and cached, so later changes to qualifiedName are not reflected. Only the
        /// last identifier's type arguments count. For example, a last identifier with arguments X
        /// and null yields a read-only collection holding one reference, created from X.
        /// </summary>
        public override ITypeReferenceCollection TypeArguments
        {
            get
            {
                if (this.typeArguments == null)
                {
                    // Set before the checks so that a reference with no name, no identifiers or no
                    // type arguments caches Empty and is not recomputed on later reads.
                    this.typeArguments = TypeReferenceCollection.Empty;
                    if ((this.qualifiedName != null) && (this.qualifiedName.Identifiers.Count > 0))
                    {
                        ISimpleName name = this.qualifiedName.Identifiers[this.qualifiedName.Identifiers.Count - 1];
                        if ((name != null) && name.HasTypeArguments)
                        {
                            this.typeArguments = new TypeReferenceCollection();
                            foreach (IQualifiedName name2 in name.TypeArguments)
                            {
                                if (name2 != null)
                                {
                                    this.typeArguments.Add(name2.CreateTypeReference());
                                }
                            }
                            ((TypeReferenceCollection) this.typeArguments).IsReadOnlyInternal = true;
                        }
                    }
                }
                return this.typeArguments;
            }
        }
    }
}
