/*
 * Base class for member definitions that packs the member kind, its access, any differing getter
 * or setter access, and boolean traits into a single MemberFlags value. The public properties
 * decode those bits. The virtual members return empty or null defaults that subclasses can
 * override.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
	internal abstract class TypeMemberDefinitionBase : ITypeMemberDefinition, ITypeMemberReference, IReflectionDefinition
	{
		/// <summary>
		/// Bits 1 to 32 give the member kind, and only one of them should be set. Bits 128, 256 and
		/// 512 give the access. Bits 1024 and 2048 mark which accessor has its own access, and bits
		/// 4096 to 16384 hold that accessor's access. Every bit from 32768 upward is an independent
		/// trait.
		/// </summary>
		[Flags]
		internal enum MemberFlags
		{
			Constructor = 1,
			Event = 2,
			Field = 4,
			Method = 8,
			Operator = 16,
			Property = 32,
			/// <summary>
			/// KindMask is 63, which covers all six kind bits.
			/// </summary>
			KindMask = 63,
			Assembly = 128,
			Family = 256,
			/// <summary>
			/// FamilyOrAssembly is Assembly (128) combined with Family (256).
			/// </summary>
			FamilyOrAssembly = 384,
			Public = 512,
			AccessMask = 960,
			GetterAccessDiffers = 1024,
			SetterAccessDiffers = 2048,
			/// <summary>
			/// AccessorAccessDiffersMask is GetterAccessDiffers (1024) combined with
			/// SetterAccessDiffers (2048).
			/// </summary>
			AccessorAccessDiffersMask = 3072,
			AccessorPrivate = 4096,
			AccessorAssembly = 8192,
			AccessorFamily = 16384,
			/// <summary>
			/// AccessorFamilyOrAssembly is AccessorAssembly (8192) combined with AccessorFamily
			/// (16384).
			/// </summary>
			AccessorFamilyOrAssembly = 24576,
			AccessorAccessMask = 28672,
			Abstract = 32768,
			Advanced = 65536,
			Async = 131072,
			Default = 262144,
			Extension = 524288,
			Final = 1048576,
			GenericMethod = 2097152,
			GenericMethodDefinition = 4194304,
			Hidden = 8388608,
			Literal = 16777216,
			Obsolete = 33554432,
			ReadOnly = 67108864,
			Static = 134217728,
			Virtual = 268435456,
			WriteOnly = 536870912,
			DynamicReturnType = 1073741824
		}

		internal ITypeDefinition declaringType;

		internal string documentationComment;

		internal TypeMemberDefinitionBase.MemberFlags flags;

		internal string name;

		internal ISourceFileLocation sourceFileLocation;

		public TypeMemberAccess Access
		{
			get
			{
				// Any masked value other than the four listed ones becomes Private, and that
				// includes having no access bits at all. For example, Public|Static masks to 512
				// and gives Public, while Assembly|Public masks to 640 and gives Private.
				switch (this.flags & TypeMemberDefinitionBase.MemberFlags.AccessMask)
				{
				case TypeMemberDefinitionBase.MemberFlags.FamilyOrAssembly:
					return TypeMemberAccess.FamilyOrAssembly;
				case TypeMemberDefinitionBase.MemberFlags.Family:
					return TypeMemberAccess.Family;
				case TypeMemberDefinitionBase.MemberFlags.Assembly:
					return TypeMemberAccess.Assembly;
				case TypeMemberDefinitionBase.MemberFlags.Public:
					return TypeMemberAccess.Public;
				}
				return TypeMemberAccess.Private;
			}
		}

		public ITypeDefinition DeclaringType
		{
			get
			{
				return this.declaringType;
			}
		}

		public string DocumentationComment
		{
			get
			{
				return this.documentationComment;
			}
		}

		/// <summary>
		/// Not virtual, so this class always returns null here.
		/// </summary>
		public ITypeDefinition ExtensionType
		{
			get
			{
				return null;
			}
		}

		public TypeMemberAccess GetterAccess
		{
			get
			{
				// The getter's own access applies only when GetterAccessDiffers is set and
				// SetterAccessDiffers is not. With both set, the masked value is 3072 and the
				// check fails. For example, Public|GetterAccessDiffers|AccessorPrivate gives a
				// Private getter. Without a matching accessor access bit, the code falls back to
				// Access.
				if ((this.flags & TypeMemberDefinitionBase.MemberFlags.AccessorAccessDiffersMask) == TypeMemberDefinitionBase.MemberFlags.GetterAccessDiffers)
				{
					switch (this.flags & TypeMemberDefinitionBase.MemberFlags.AccessorAccessMask)
					{
					case TypeMemberDefinitionBase.MemberFlags.AccessorPrivate:
						return TypeMemberAccess.Private;
					case TypeMemberDefinitionBase.MemberFlags.AccessorAssembly:
						return TypeMemberAccess.Assembly;
					case TypeMemberDefinitionBase.MemberFlags.AccessorFamily:
						return TypeMemberAccess.Family;
					case TypeMemberDefinitionBase.MemberFlags.AccessorFamilyOrAssembly:
						return TypeMemberAccess.FamilyOrAssembly;
					}
				}
				return this.Access;
			}
		}

		public bool IsAbstract
		{
			get
			{
				// Each Is* property tests one bit of flags. The traits are independent, so any
				// combination can be set.
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Abstract) == TypeMemberDefinitionBase.MemberFlags.Abstract;
			}
		}

		public bool IsAdvanced
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Advanced) == TypeMemberDefinitionBase.MemberFlags.Advanced;
			}
		}

		public bool IsAsync
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Async) == TypeMemberDefinitionBase.MemberFlags.Async;
			}
		}

		public bool IsDefault
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Default) == TypeMemberDefinitionBase.MemberFlags.Default;
			}
		}

		public bool IsDynamicReturnType
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.DynamicReturnType) == TypeMemberDefinitionBase.MemberFlags.DynamicReturnType;
			}
		}

		public bool IsExtension
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Extension) == TypeMemberDefinitionBase.MemberFlags.Extension;
			}
		}

		public virtual bool IsImplicitDefaultConstructor
		{
			get
			{
				return false;
			}
		}

		public bool IsFinal
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Final) == TypeMemberDefinitionBase.MemberFlags.Final;
			}
		}

		public bool IsGenericMethod
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.GenericMethod) == TypeMemberDefinitionBase.MemberFlags.GenericMethod;
			}
		}

		public bool IsGenericMethodDefinition
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.GenericMethodDefinition) == TypeMemberDefinitionBase.MemberFlags.GenericMethodDefinition;
			}
		}

		public bool IsHidden
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Hidden) == TypeMemberDefinitionBase.MemberFlags.Hidden;
			}
		}

		public bool IsLiteral
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Literal) == TypeMemberDefinitionBase.MemberFlags.Literal;
			}
		}

		public bool IsObsolete
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Obsolete) == TypeMemberDefinitionBase.MemberFlags.Obsolete;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.ReadOnly) == TypeMemberDefinitionBase.MemberFlags.ReadOnly;
			}
		}

		public bool IsStatic
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Static) == TypeMemberDefinitionBase.MemberFlags.Static;
			}
		}

		public bool IsVirtual
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.Virtual) == TypeMemberDefinitionBase.MemberFlags.Virtual;
			}
		}

		public bool IsWriteOnly
		{
			get
			{
				return (this.flags & TypeMemberDefinitionBase.MemberFlags.WriteOnly) == TypeMemberDefinitionBase.MemberFlags.WriteOnly;
			}
		}

		public TypeMemberDefinitionKind Kind
		{
			get
			{
				// Exactly one kind bit must be set. A combination such as Method|Property, which
				// masks to 40, gives Unknown, and so does no kind bit at all.
				switch (this.flags & TypeMemberDefinitionBase.MemberFlags.KindMask)
				{
				case TypeMemberDefinitionBase.MemberFlags.Constructor:
					return TypeMemberDefinitionKind.Constructor;
				case TypeMemberDefinitionBase.MemberFlags.Event:
					return TypeMemberDefinitionKind.Event;
				case TypeMemberDefinitionBase.MemberFlags.Field:
					return TypeMemberDefinitionKind.Field;
				case TypeMemberDefinitionBase.MemberFlags.Method:
					return TypeMemberDefinitionKind.Method;
				case TypeMemberDefinitionBase.MemberFlags.Operator:
					return TypeMemberDefinitionKind.Operator;
				case TypeMemberDefinitionBase.MemberFlags.Property:
					return TypeMemberDefinitionKind.Property;
				}
				return TypeMemberDefinitionKind.Unknown;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		/// <summary>
		/// Subclasses override this to supply their own parameters.
		/// </summary>
		public virtual IParameterDefinitionCollection Parameters
		{
			get
			{
				return g0.JU2;
			}
		}

		/// <summary>
		/// Null by default. Subclasses with a return type override it.
		/// </summary>
		public virtual ITypeReference ReturnType
		{
			get
			{
				return null;
			}
		}

		public TypeMemberAccess SetterAccess
		{
			get
			{
				// Mirrors GetterAccess. The setter's own access applies only when
				// SetterAccessDiffers alone is set; otherwise the code falls back to Access.
				if ((this.flags & TypeMemberDefinitionBase.MemberFlags.AccessorAccessDiffersMask) == TypeMemberDefinitionBase.MemberFlags.SetterAccessDiffers)
				{
					switch (this.flags & TypeMemberDefinitionBase.MemberFlags.AccessorAccessMask)
					{
					case TypeMemberDefinitionBase.MemberFlags.AccessorPrivate:
						return TypeMemberAccess.Private;
					case TypeMemberDefinitionBase.MemberFlags.AccessorAssembly:
						return TypeMemberAccess.Assembly;
					case TypeMemberDefinitionBase.MemberFlags.AccessorFamily:
						return TypeMemberAccess.Family;
					case TypeMemberDefinitionBase.MemberFlags.AccessorFamilyOrAssembly:
						return TypeMemberAccess.FamilyOrAssembly;
					}
				}
				return this.Access;
			}
		}

		public ISourceFileLocation SourceFileLocation
		{
			get
			{
				return this.sourceFileLocation;
			}
		}

		/// <summary>
		/// Shows the name in brackets, and a null name gives "[]".
		/// </summary>
		public override string ToString()
		{
			return "[" + this.name + "]";
		}

		public virtual ITypeReferenceCollection TypeArguments
		{
			get
			{
				return igU.cyg;
			}
		}

		public virtual ITypeParameterCollection TypeParameters
		{
			get
			{
				return jgr.Owx;
			}
		}

		protected TypeMemberDefinitionBase()
		{
			BsV.lDZIYz();
		}
	}
}
