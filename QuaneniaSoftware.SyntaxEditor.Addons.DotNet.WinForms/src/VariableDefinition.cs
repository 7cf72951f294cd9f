/*
 * Describes a variable by its type, name, declaring member and two flags, all fixed at
 * construction. The constructor also derives a source location from the offsets of the name node
 * and the source-file key of the declaring member, so the location marks the name inside that
 * member's file. Only the name is required; the type, declaring member and name node may each be
 * null.
 */
namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Languages.DotNet.Ast.Implementation;
    using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
    using System;

    internal class VariableDefinition : IVariableDefinition, IReflectionDefinition
    {
        private ITypeMemberDefinition declaringMember;
        private bool isDynamicType;
        private bool isRangeVariable;
        private string name;
        private ISourceFileLocation sourceFileLocation;
        private ITypeReference type;

        /// <summary>
        /// A null name throws. Type is stored without a check, so it may be null.
        /// </summary>
        public VariableDefinition(ITypeReference type, string name, ITypeMemberDefinition declaringMember, SimpleName nameNode, bool isRangeVariable, bool isDynamicType)
        {
            if (name == null)
            {
                throw new ArgumentNullException(Strings.SR(0x5bf6));
            }
            this.Type = type;
            this.Name = name;
            this.DeclaringMember = declaringMember;
            this.IsRangeVariable = isRangeVariable;
            this.IsDynamicType = isDynamicType;

            // A location needs both offsets, so a name node lacking either one leaves
            // SourceFileLocation null.
            if ((nameNode != null) && nameNode.StartOffset.HasValue && nameNode.EndOffset.HasValue)
            {
                // The key is borrowed from the declaring member. A null member, a member without a
                // location, or a null or empty key also leaves SourceFileLocation null.
                string key = ((declaringMember != null) && (declaringMember.SourceFileLocation != null)) ? declaringMember.SourceFileLocation.Key : null;
                if (!string.IsNullOrEmpty(key))
                {
                    TextRange range = new TextRange(nameNode.StartOffset.Value, nameNode.EndOffset.Value);
                    // For name-node offsets 40 and 45, the location covers 40 to 45 in the
                    // member's file and passes 40 as the third argument, the range start.
                    this.SourceFileLocation = new QuaneniaSoftware.Text.Languages.DotNet.Reflection.Implementation.SourceFileLocation(key, range, new int?(range.StartOffset));
                }
            }
        }

        public ITypeMemberDefinition DeclaringMember
        {
            get
            {
                return this.declaringMember;
            }
            private set
            {
                this.declaringMember = value;
            }
        }

        public bool IsDynamicType
        {
            get
            {
                return this.isDynamicType;
            }
            private set
            {
                this.isDynamicType = value;
            }
        }

        public bool IsRangeVariable
        {
            get
            {
                return this.isRangeVariable;
            }
            private set
            {
                this.isRangeVariable = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            private set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Null unless the constructor could derive a location from the name node and the declaring
        /// member.
        /// </summary>
        public ISourceFileLocation SourceFileLocation
        {
            get
            {
                return this.sourceFileLocation;
            }
            private set
            {
                this.sourceFileLocation = value;
            }
        }

        /// <summary>
        /// Wraps Name in two resource strings; the closing string is the same one the other types
        /// here use.
        /// </summary>
        public override string ToString()
        {
            return (Strings.SR(0x8c82) + this.Name + Strings.SR(0x6edc));
        }

        public ITypeReference Type
        {
            get
            {
                return this.type;
            }
            private set
            {
                this.type = value;
            }
        }
    }
}
