/*
 * Represents a .NET type reference identified by a qualified name and an assembly name, and both
 * of these decide equality and hashing. The simple name and the type arguments are both read from
 * the last identifier of the qualified name. The type arguments are built on first access and then
 * cached on the instance. Two shared static references, one for
 * System.Collections.Generic.IEnumerable and one for System.Void, are built lazily through
 * ReflectionExtensions.CreateTypeReference.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation;

namespace QuaneniaSoftware.Internal
{
	internal class QualifiedTypeReference : Rgs
	{
		internal IAssemblyName assemblyName;

		internal IQualifiedName qualifiedName;

		private ITypeReferenceCollection typeArguments;

		private static ITypeReference genericEnumerableTypeReference;

		private static ITypeReference voidTypeReference;

		public override IAssemblyName AssemblyName
		{
			get
			{
				return this.assemblyName;
			}
		}

		/// <summary>
		/// Two references are equal when their qualified names match and their assembly names
		/// match. A null on one side matches only a null on the other, so a reference with no
		/// assembly never equals the same name with an assembly.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			QualifiedTypeReference other = obj as QualifiedTypeReference;
			if (other == null)
			{
				return false;
			}
			if (this.qualifiedName == null)
			{
				if (other.qualifiedName != null)
				{
					return false;
				}
			}
			else if (other.qualifiedName == null || !this.qualifiedName.Equals(other.qualifiedName))
			{
				return false;
			}
			if (this.assemblyName == null)
			{
				return other.assemblyName == null;
			}
			return other.assemblyName != null && this.assemblyName.Equals(other.assemblyName);
		}

		/// <summary>
		/// The qualified-name hash is XORed with the assembly-name hash, and a null assembly adds
		/// 0. When the name is null, the object's own identity hash is used instead.
		/// </summary>
		public override int GetHashCode()
		{
			int num;
			if (this.qualifiedName == null)
			{
				num = base.GetHashCode();
			}
			else
			{
				num = this.qualifiedName.GetHashCode();
			}
			int num2 = num ^ ((this.assemblyName == null) ? 0 : this.assemblyName.GetHashCode());
			return num2;
		}

		/// <summary>
		/// Returns the text of the last identifier, so System.Collections.Generic.IEnumerable gives
		/// "IEnumerable". It returns null when the value is null, when it has no qualified name, or
		/// when the name has no identifiers.
		/// </summary>
		public static string GetSimpleName(ITypeReference value)
		{
			if (value != null)
			{
				IQualifiedName qualifiedName = value.QualifiedName;
				if (qualifiedName != null && qualifiedName.Identifiers.Count > 0)
				{
					return qualifiedName.Identifiers[qualifiedName.Identifiers.Count - 1].Text;
				}
			}
			return null;
		}

		public override string Name
		{
			get
			{
				return QualifiedTypeReference.GetSimpleName(this);
			}
		}

		public override IQualifiedName QualifiedName
		{
			get
			{
				return this.qualifiedName;
			}
		}

		[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "IEnumerable")]
		[SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation.SimpleName.#ctor(System.String,QuaneniaSoftware.Text.Languages.DotNet.Reflection.IQualifiedName[])")]
		public static ITypeReference GenericEnumerableTypeReference
		{
			get
			{
				// Built on first access and kept in the static field for all later calls.
				if (QualifiedTypeReference.genericEnumerableTypeReference == null)
				{
					QualifiedTypeReference.genericEnumerableTypeReference = ReflectionExtensions.CreateTypeReference(new QualifiedName(null, true, new ISimpleName[]
					{
						new SimpleName("System", new IQualifiedName[0]),
						new SimpleName("Collections", new IQualifiedName[0]),
						new SimpleName("Generic", new IQualifiedName[0]),
						new SimpleName("IEnumerable", new IQualifiedName[0])
					}));
				}
				return QualifiedTypeReference.genericEnumerableTypeReference;
			}
		}

		[SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation.SimpleName.#ctor(System.String,QuaneniaSoftware.Text.Languages.DotNet.Reflection.IQualifiedName[])")]
		public static ITypeReference VoidTypeReference
		{
			get
			{
				if (QualifiedTypeReference.voidTypeReference == null)
				{
					QualifiedTypeReference.voidTypeReference = ReflectionExtensions.CreateTypeReference(new QualifiedName(null, true, new ISimpleName[]
					{
						new SimpleName("System", new IQualifiedName[0]),
						new SimpleName("Void", new IQualifiedName[0])
					}));
				}
				return QualifiedTypeReference.voidTypeReference;
			}
		}

		public override string ToString()
		{
			// A null qualified name gives "[]".
			return "[" + this.QualifiedName?.ToString() + "]";
		}

		public override ITypeReferenceCollection TypeArguments
		{
			get
			{
				// Computed once per instance. The default collection is stored first, so a name
				// without type arguments caches that value and is not inspected again.
				if (this.typeArguments == null)
				{
					this.typeArguments = igU.cyg;
					if (this.qualifiedName != null && this.qualifiedName.Identifiers.Count > 0)
					{
						// Only the last identifier's type arguments are used. For
						// Outer<X>.Inner<Y>, only Y becomes a type argument.
						ISimpleName simpleName = this.qualifiedName.Identifiers[this.qualifiedName.Identifiers.Count - 1];
						if (simpleName != null && simpleName.HasTypeArguments)
						{
							igU collection = new igU();
							this.typeArguments = collection;
							foreach (IQualifiedName typeArgument in simpleName.TypeArguments)
							{
								// Null entries are skipped, so the result may hold fewer items
								// than simpleName.TypeArguments.
								if (typeArgument != null)
								{
									collection.Add(ReflectionExtensions.CreateTypeReference(typeArgument));
								}
							}
							collection.Ywe(true);
						}
					}
				}
				return this.typeArguments;
			}
		}

		public QualifiedTypeReference()
		{
			BsV.lDZIYz();
		}
	}
}
