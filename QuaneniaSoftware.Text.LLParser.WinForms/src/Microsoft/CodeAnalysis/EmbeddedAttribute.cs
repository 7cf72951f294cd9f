/*
 * Attribute whose constructor runs the shared initialization hook, while static helpers check for
 * and return the single stored instance.
 */
namespace Microsoft.CodeAnalysis {
    using System;
    using QuaneniaSoftware.Internal;

    internal sealed partial class EmbeddedAttribute : System.Attribute {
        public EmbeddedAttribute() {
            InitializationHelper.Initialize();
        }

        /// <summary>
        /// Reports whether the stored instance is still null.
        /// </summary>
        internal static bool IsInstanceNull() {
            return instance == null;
        }

        internal static EmbeddedAttribute GetInstance() {
            return instance;
        }
    }
}
