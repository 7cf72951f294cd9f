/*
 * Supplies Initialize, which DelegateBinder and IntPair call before their own setup; in this code
 * its body and both constructors are empty.
 */
using System.Runtime.CompilerServices;

namespace QuaneniaSoftware.Internal
{
    internal class Bootstrap
    {
        public Bootstrap()
        {
        }

        static Bootstrap()
        {
        }

        internal static void Initialize()
        {
        }

        private static bool initialized;
    }
}
