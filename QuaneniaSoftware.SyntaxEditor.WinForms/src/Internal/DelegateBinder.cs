/*
 * Binds static delegate fields to methods by metadata token. The static constructor caches this
 * assembly's manifest module. BindDelegates then uses that module to resolve a delegate type, and
 * gives each of the type's public fields a delegate whose target method is resolved from that
 * field's own token. Because the module is cached in the static constructor, it is set before any
 * BindDelegates call.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Security;
using System.Security.Policy;
using System.Runtime.CompilerServices;
namespace QuaneniaSoftware.Internal
{
    internal class DelegateBinder
    {
        public DelegateBinder()
        {
            Bootstrap.Initialize();
        }

        static DelegateBinder()
        {
            Bootstrap.Initialize();
            DelegateBinder.ResolvingModule = typeof(DelegateBinder).Assembly.ManifestModule;
        }

        internal delegate void ObjectCallback(object o);

        internal static DelegateBinder Instance = null;

        internal static Module ResolvingModule = null;

        internal static void BindDelegates(int typeToken)
        {
            // The argument plus 33554432 forms the metadata token passed to ResolveType, so
            // typeToken 3 resolves token 33554435.
            Type delegateType = DelegateBinder.ResolvingModule.ResolveType(33554432 + typeToken);
            foreach (FieldInfo fieldInfo in delegateType.GetFields())
            {
                // The target method's token is the field's own metadata token plus 100663296, so
                // each field picks its method purely through its own token.
                MethodInfo methodInfo = (MethodInfo)DelegateBinder.ResolvingModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
                // SetValue with a null target works only for static fields; an instance field
                // returned by GetFields would make it throw.
                fieldInfo.SetValue(null, (MulticastDelegate)Delegate.CreateDelegate(delegateType, methodInfo));
            }
        }

        internal static bool IsInstanceMissing()
        {
            return Instance == null;
        }

        internal static DelegateBinder GetInstance()
        {
            return Instance;
        }
    }
}
