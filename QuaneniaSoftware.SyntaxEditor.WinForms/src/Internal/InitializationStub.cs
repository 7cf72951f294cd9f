/*
 * Declares an internal class whose Initialize method has an empty body, and an interface for a
 * timer that can be started, stopped, destroyed and queried for whether it is enabled.
 */
namespace QuaneniaSoftware.Internal
{
    internal class InitializationStub
    {
        private static bool initialized;

        internal static void Initialize()
        {
        }
    }
}

namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.Text.Utility;

    internal interface IKeyedTimer : IKeyedObject
    {
        void Destroy();
        void Start(int interval);
        void Stop();

        bool IsEnabled { get; }
    }
}
