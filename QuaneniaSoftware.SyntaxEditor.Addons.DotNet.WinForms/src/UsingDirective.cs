/*
 * Represents a using directive by its qualified name plus global and static flags, all set once by
 * the constructors. Equality compares the static flag and the name but not the global flag. The
 * hash uses only the name, so equal directives hash alike.
 */
namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
    using System;

    internal class UsingDirective : IUsingDirective
    {
        private bool isGlobal;
        private bool isStatic;
        private IQualifiedName name;

        /// <summary>
        /// A null name throws, and IsStatic stays false with this overload.
        /// </summary>
        public UsingDirective(bool isGlobal, IQualifiedName name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(Strings.SR(0x5bf6));
            }
            this.IsGlobal = isGlobal;
            this.Name = name;
        }

        /// <summary>
        /// Runs the two-argument constructor first, including its null check, and then sets the
        /// static flag.
        /// </summary>
        public UsingDirective(bool isGlobal, IQualifiedName name, bool isStatic) : this(isGlobal, name)
        {
            this.IsStatic = isStatic;
        }

        /// <summary>
        /// Two directives with the same name are equal even when only one is global, but are not
        /// equal when only one is static.
        /// </summary>
        public override bool Equals(object obj)
        {
            UsingDirective other = obj as UsingDirective;
            if (other == null)
            {
                return false;
            }
            if (this.IsStatic != other.IsStatic)
            {
                return false;
            }
            if (this.Name != null)
            {
                return this.Name.Equals(other.Name);
            }
            return (other.Name == null);
        }

        public override int GetHashCode()
        {
            if (this.Name != null)
            {
                return this.Name.GetHashCode();
            }
            return base.GetHashCode();
        }

        public bool IsGlobal
        {
            get
            {
                return this.isGlobal;
            }
            private set
            {
                this.isGlobal = value;
            }
        }

        public bool IsStatic
        {
            get
            {
                return this.isStatic;
            }
            private set
            {
                this.isStatic = value;
            }
        }

        public IQualifiedName Name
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
        /// Wraps the name's text in two resource strings, like the ToString of the other types
        /// here.
        /// </summary>
        public override string ToString()
        {
            return (Strings.SR(0x8c56) + ((this.Name != null) ? this.Name.ToString() : null) + Strings.SR(0x6edc));
        }
    }
}
