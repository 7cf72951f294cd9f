namespace QuaneniaSoftware.Products {
    using System;
    using System.Diagnostics.CodeAnalysis;
    
    /// <summary>
    /// Provides an abstract base class for classes that can validate Quanenia licensing.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Quanenia")]
    public abstract class QuaneniaLicenseValidator {
        /// <summary>
        /// Internal and static, so it is shared across the assembly rather than held per subclass
        /// instance.
        /// </summary>
        internal static QuaneniaLicenseValidator instance;

        /// <summary>
        /// Validates the license.
        /// </summary>
        /// <param name="assemblyInfo">An <see cref="AssemblyInfo"/> object.</param>
        /// <param name="type">A <see cref="Type"/> that represents the component requesting the license.</param>
        /// <param name="instance">An object requesting the license.</param>
        public static AssemblyLicenseType ValidateLicense(AssemblyInfo assemblyInfo, Type type, Object instance) {
            // Validation is delegated entirely, so callers get the license type without going
            // through the provider's prompt path.
            return QuaneniaLicenseManager.ValidateLicense(assemblyInfo, type, instance);
        }
    }
}
