using System;
using System.Reflection.Emit;
using System.Reflection;

namespace QuaneniaSoftware.Internal {
    /// <summary>
    /// Binds delegate fields to their target methods at run time.
    /// </summary>
    internal class DelegateBinder {

        /// <summary>
        /// The base of type definition tokens.
        /// </summary>
        private const Int32 TypeDefTokenBase = 0x02000000;

        /// <summary>
        /// The offset that turns a field token into the token of the matching method reference.
        /// </summary>
        private const Int32 MethodTokenOffset = 0x06000000;

        internal static Module TargetModule;

        internal delegate void ObjectCallback(Object o);

        /// <summary>
        /// Sets every field of a delegate type to a delegate for the method that matches the field's token.
        /// </summary>
        /// <param name="typemdt">The row of the delegate type in the type definition table.</param>
        internal static void BindDelegates(Int32 typemdt) {
            // Adding the row number to the base forms the type definition token, so the row must
            // exist in this module.
            var resolvedClassType = TargetModule.ResolveType(TypeDefTokenBase + typemdt);
            var classMembers = resolvedClassType.GetFields();

            foreach (var member in classMembers) {
                //  Bind the field to a delegate for its matching method
                var delegatePtr = (MulticastDelegate)Delegate.CreateDelegate(resolvedClassType, (MethodInfo)TargetModule.ResolveMethod(member.MetadataToken + MethodTokenOffset));
                // Fields are static, so the target argument is null.
                member.SetValue(null, delegatePtr);
            }
        }

        static DelegateBinder()
        {
            // Tokens are resolved against the module of the assembly holding this class.
            TargetModule = typeof(DelegateBinder).Assembly.ManifestModule;
        }
    }
}
