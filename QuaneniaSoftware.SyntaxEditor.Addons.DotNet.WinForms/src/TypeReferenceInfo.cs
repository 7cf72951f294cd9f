/*
 * Captures two things from one type reference: its qualified name and, when the same object also
 * implements ITypeDefinition, that definition. Both are fixed at construction through private
 * setters.
 */
namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
    using System;

    internal class TypeReferenceInfo
    {
        private IQualifiedName qualifiedName;
        private ITypeDefinition typeDefinition;

        /// <summary>
        /// A null reference throws. A reference that is not also an ITypeDefinition leaves
        /// TypeDefinition null while QualifiedName is still copied.
        /// </summary>
        public TypeReferenceInfo(ITypeReference typeReference)
        {
            if (typeReference == null)
            {
                throw new ArgumentNullException(Strings.SR(0x8bfe));
            }
            this.QualifiedName = typeReference.QualifiedName;
            this.TypeDefinition = typeReference as ITypeDefinition;
        }

        public IQualifiedName QualifiedName
        {
            get
            {
                return this.qualifiedName;
            }
            private set
            {
                this.qualifiedName = value;
            }
        }

        public ITypeDefinition TypeDefinition
        {
            get
            {
                return this.typeDefinition;
            }
            private set
            {
                this.typeDefinition = value;
            }
        }
    }
}
