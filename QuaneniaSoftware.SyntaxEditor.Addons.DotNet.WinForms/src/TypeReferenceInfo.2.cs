/*
 * Stores the qualified name of a type reference and, when that reference is also an
 * ITypeDefinition, the definition itself.
 */
using System;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection;

namespace QuaneniaSoftware.Internal
{
	internal class TypeReferenceInfo
	{
		private IQualifiedName qualifiedName;

		private ITypeDefinition typeDefinition;

		public TypeReferenceInfo(ITypeReference typeRef)
		{
			BsV.lDZIYz();
			if (typeRef == null)
			{
				throw new ArgumentNullException("typeRef");
			}
			// Throws on a null reference. The stored definition is null when typeRef does not
			// implement ITypeDefinition.
			this.SetQualifiedName(typeRef.QualifiedName);
			this.SetTypeDefinition(typeRef as ITypeDefinition);
		}

		public IQualifiedName GetQualifiedName()
		{
			return this.qualifiedName;
		}

		private void SetQualifiedName(IQualifiedName value)
		{
			this.qualifiedName = value;
		}

		public ITypeDefinition GetTypeDefinition()
		{
			return this.typeDefinition;
		}

		private void SetTypeDefinition(ITypeDefinition value)
		{
			this.typeDefinition = value;
		}
	}
}
