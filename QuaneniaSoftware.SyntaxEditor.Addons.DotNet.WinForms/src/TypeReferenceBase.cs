/*
 * Supplies the shared traits of a type reference, decoding access, kind and boolean traits from a
 * single Flags bit field that subclasses set. Members a subclass must describe, such as Name and
 * QualifiedName, are abstract. Array, pointer and similar traits default to false or null until
 * overridden.
 */
namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
	using System;

	internal abstract class TypeReferenceBase : ITypeReference
	{
		public TypeAccess Access
		{
			get
			{
				// Only the bits in AccessMask (0x4E0) are compared: Class|ProtectedInternal is
				// 0xC1, masked to 0xC0, giving FamilyOrAssembly. ProtectedInternal shares its bits
				// with Protected, so only an exact masked match counts. Internal alone, no access
				// bits or any other mix falls through to Assembly.
				switch ((this.Flags & TypeReferenceBase.TypeFlags.AccessMask))
				{
					case TypeReferenceBase.TypeFlags.Protected:
						return TypeAccess.Family;
					case TypeReferenceBase.TypeFlags.Private:
						return TypeAccess.Private;
					case TypeReferenceBase.TypeFlags.ProtectedInternal:
						return TypeAccess.FamilyOrAssembly;
					case TypeReferenceBase.TypeFlags.Public:
						return TypeAccess.Public;
				}
				return TypeAccess.Assembly;
			}
		}

		public virtual int ArrayRank => 0;

		public virtual IAssemblyName AssemblyName => null;

		public virtual ITypeDefinition ElementType => null;

		public bool IsAbstract => ((this.Flags & TypeReferenceBase.TypeFlags.Abstract) == TypeReferenceBase.TypeFlags.Abstract);

		public bool IsAdvanced => ((this.Flags & TypeReferenceBase.TypeFlags.Advanced) == TypeReferenceBase.TypeFlags.Advanced);

		public virtual bool IsArray => false;

		public virtual bool IsByReference => false;

		public bool IsExtension => ((this.Flags & TypeReferenceBase.TypeFlags.Extension) == TypeReferenceBase.TypeFlags.Extension);

		public bool IsGenericType => ((this.Flags & TypeReferenceBase.TypeFlags.Generic) == TypeReferenceBase.TypeFlags.Generic);

		public bool IsGenericTypeDefinition => ((this.Flags & TypeReferenceBase.TypeFlags.GenericDefinition) == TypeReferenceBase.TypeFlags.GenericDefinition);

		public bool IsHidden => ((this.Flags & TypeReferenceBase.TypeFlags.Hidden) == TypeReferenceBase.TypeFlags.Hidden);

		public bool IsObsolete => ((this.Flags & TypeReferenceBase.TypeFlags.Obsolete) == TypeReferenceBase.TypeFlags.Obsolete);

		public virtual bool IsPointer => false;

		public bool IsSealed => ((this.Flags & TypeReferenceBase.TypeFlags.Sealed) == TypeReferenceBase.TypeFlags.Sealed);

		public bool IsStandardModule => ((this.Flags & TypeReferenceBase.TypeFlags.StandardModule) == TypeReferenceBase.TypeFlags.StandardModule);

		public virtual bool IsTypeDefinition => false;

		public virtual bool IsTypeParameter => false;

		public abstract string Name
		{
			get;
		}

		public TypeDefinitionKind Kind
		{
			get
			{
				// TypeMask keeps the low five kind bits. Zero, or more than one kind bit set,
				// matches no case and yields Unknown.
				switch ((this.Flags & TypeReferenceBase.TypeFlags.TypeMask))
				{
					case TypeReferenceBase.TypeFlags.Class:
						return TypeDefinitionKind.Class;
					case TypeReferenceBase.TypeFlags.Delegate:
						return TypeDefinitionKind.Delegate;
					case TypeReferenceBase.TypeFlags.Enum:
						return TypeDefinitionKind.Enumeration;
					case TypeReferenceBase.TypeFlags.Interface:
						return TypeDefinitionKind.Interface;
					case TypeReferenceBase.TypeFlags.Struct:
						return TypeDefinitionKind.Structure;
					default:
						return TypeDefinitionKind.Unknown;
				}
			}
		}

		public abstract IQualifiedName QualifiedName
		{
			get;
		}

		public virtual ITypeReferenceCollection TypeArguments => pi3.zhJ;

		/// <summary>
		/// Each Is property above reads a single bit of this field; for example, Sealed|Class
		/// (0x80001) makes IsSealed true and Kind Class.
		/// </summary>
		internal TypeReferenceBase.TypeFlags Flags;

		[Flags]
		public enum TypeFlags
		{
			Class = 1,
			Delegate = 2,
			Enum = 4,
			Interface = 8,
			Struct = 0x10,
			TypeMask = 0x1F,
			Private = 0x20,
			Internal = 0x40,
			Protected = 0x80,
			/// <summary>
			/// Equals Internal|Protected (0x40|0x80), so it must be tested against the masked
			/// value, not as a separate bit.
			/// </summary>
			ProtectedInternal = 0xC0,
			Public = 0x400,
			AccessMask = 0x4E0,
			Abstract = 0x1000,
			Advanced = 0x2000,
			Extension = 0x4000,
			Generic = 0x8000,
			GenericDefinition = 0x10000,
			Hidden = 0x20000,
			Obsolete = 0x40000,
			Sealed = 0x80000,
			StandardModule = 0x100000
		}
	}
}
