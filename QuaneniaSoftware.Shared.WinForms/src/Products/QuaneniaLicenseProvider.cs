namespace QuaneniaSoftware.Products {
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Provides design-time licensing for Quanenia components.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Quanenia")]
    public sealed class QuaneniaLicenseProvider : LicenseProvider {
        /// <summary>
        /// Declared but never read or assigned within this class.
        /// </summary>
        private static QuaneniaLicenseProvider instance;
        
        /// <summary>
        /// Gets an actual instance of the license.
        /// </summary>
        /// <param name="context">A <see cref="T:System.ComponentModel.LicenseContext" /> that specifies where you can use the licensed object.</param>
        /// <param name="type">A <see cref="T:System.Type" /> that represents the component requesting the license.</param>
        /// <param name="instance">An object requesting the license. This may be null.</param>
        /// <param name="allowExceptions">true if a <see cref="T:System.ComponentModel.LicenseException" /> should be thrown when the component cannot be granted a license; otherwise false.</param>
        public sealed override License GetLicense(LicenseContext context, Type type, Object instance, bool allowExceptions) {
            // Get the license we've already added
            QuaneniaLicense existingLicense = QuaneniaLicenseManager.GetLicense(Products.Shared.AssemblyInfo.Instance, context);
            // A null license is passed through unchanged, so no prompt is shown and no exception
            // is raised here when nothing has been registered.
            if (existingLicense != null) {
                // An invalid license and a valid license of any type other than Full are both
                // rejected.
                if (!existingLicense.IsValid || (existingLicense.LicenseType != AssemblyLicenseType.Full)) {
                    // The licensing prompt is shown here, and a licensing error is raised here
                    // rather than by the caller, whatever allowExceptions says.
                    QuaneniaLicenseManager.ShowLicenseUIAndThrowLicenseException(existingLicense, null, instance);
                }
            }
            // The license is returned only when it is null or a valid Full license, assuming the
            // call above always throws.
            return existingLicense;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuaneniaLicenseProvider"/> class.
        /// </summary>
        public QuaneniaLicenseProvider() {}
    }
}
