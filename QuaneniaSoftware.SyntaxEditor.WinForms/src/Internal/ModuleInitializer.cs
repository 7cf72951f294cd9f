/*
 * Declares a module initializer whose Initialize method and static constructor are empty, and a
 * keyed timer contract that can be started with an interval, stopped, queried and destroyed.
 */
namespace QuaneniaSoftware.Internal
{
    internal class ModuleInitializer {
        private static bool initialized;

        internal static void Initialize()
        {
        }

        static ModuleInitializer()
        {
        }
    }
}

namespace QuaneniaSoftware.Internal
{
    internal interface IIntervalTimer : QuaneniaSoftware.Text.Utility.IKeyedObject
    {
        void Destroy();
        bool IsEnabled { get; }
        void Start(int interval);
        void Stop();
    }
}
