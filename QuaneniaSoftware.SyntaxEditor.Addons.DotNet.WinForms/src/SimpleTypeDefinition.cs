/*
 * Holds a type definition whose parts are assigned directly to its internal fields, with
 * flag-based traits inherited from TypeReferenceBase. Getters for unset collections fall back to
 * static defaults, and nested types are kept in a locked SimpleTypeDefinitionCollection. FullName
 * is built recursively through declaring types.
 */
namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
	using QuaneniaSoftware.Text.Utility;
	using System;

	internal class SimpleTypeDefinition : TypeReferenceBase, ITypeDefinition, IReflectionDefinition, ITypeReference
	{
		internal IAssemblyName assemblyName;
		internal pi3 baseTypes;
		internal ITypeDefinition declaringType;
		internal string documentationComment;
		internal Hia members;
		internal string name;
		internal string namespaceName;
		internal INamespaceDeclaration namespaceDeclaration;
		internal SimpleTypeDefinitionCollection nestedTypes;
		internal IQualifiedName qualifiedName;
		internal sid sourceFileLocations;

		/// <summary>
		/// The collection is created locked and only unlocked around the insert, so outside callers
		/// see it as read-only. Each new type goes first, so nested types are listed in reverse
		/// order of addition.
		/// </summary>
		internal void AddNestedType(ITypeDefinition typeDefinition)
		{
			if ((this.nestedTypes == null))
			{
				SimpleTypeDefinitionCollection collection = new SimpleTypeDefinitionCollection();
				collection.IsLocked = true;
				this.nestedTypes = collection;
			}
			this.nestedTypes.IsLocked = false;
			this.nestedTypes.InsertFirst(typeDefinition);
			this.nestedTypes.IsLocked = true;
		}

		public override IAssemblyName AssemblyName => this.assemblyName;

		public ITypeReferenceCollection BaseTypes
		{
			get
			{
				if ((this.baseTypes == null))
				{
					return pi3.zhJ;
				}
				return this.baseTypes;
			}
		}

		public ITypeDefinition DeclaringType => this.declaringType;

		public string DocumentationComment => this.documentationComment;

		/// <summary>
		/// Prefixes the declaring type's full name when nested, else the namespace: Inner declared
		/// in Outer of namespace N gives "N.Outer.Inner". The check against this keeps a type that
		/// declares itself from recursing forever.
		/// </summary>
		public string FullName
		{
			get
			{
				if ((this.declaringType != null) && (this.declaringType != this))
				{
					return (this.declaringType.FullName + '.' + this.Name);
				}
				if (!String.IsNullOrEmpty(this.Namespace))
				{
					return (this.Namespace + '.' + this.Name);
				}
				return this.Name;
			}
		}

		/// <summary>
		/// The location is ignored, and every location yields the one stored declaration.
		/// </summary>
		public INamespaceDeclaration GetNamespaceDeclaration(ISourceFileLocation sourceLocation)
		{
			return this.namespaceDeclaration;
		}

		public bool IsAnonymous => false;

		public bool IsNested => (this.declaringType != null);

		public override bool IsTypeDefinition => true;

		/// <summary>
		/// An unset field yields Hia.hVq instead of null.
		/// </summary>
		public ITypeMemberDefinitionCollection Members
		{
			get
			{
				if ((this.members == null))
				{
					return Hia.hVq;
				}
				return this.members;
			}
		}

		public override string Name => this.name;

		public string Namespace => this.namespaceName;

		public ITypeDefinitionCollection NestedTypes
		{
			get
			{
				if ((this.nestedTypes == null))
				{
					return SimpleTypeDefinitionCollection.Empty;
				}
				return this.nestedTypes;
			}
		}

		public override IQualifiedName QualifiedName => this.qualifiedName;

		public ISourceFileLocationCollection SourceFileLocations
		{
			get
			{
				if ((this.sourceFileLocations == null))
				{
					return sid.mNo;
				}
				return this.sourceFileLocations;
			}
		}

		public override string ToString()
		{
			return ("[TypeDefinition \"" + FullName + "\"]");
		}

		public virtual ITypeParameterCollection TypeParameters => Si1.NVF;
	}
}
