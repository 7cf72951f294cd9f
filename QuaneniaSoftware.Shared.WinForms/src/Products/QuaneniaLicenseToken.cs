namespace QuaneniaSoftware.Products {
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Provides a token to support design-time Quanenia licensing.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Quanenia"), EditorBrowsable(EditorBrowsableState.Never), LicenseProvider(typeof(QuaneniaLicenseProvider))]
    public sealed class QuaneniaLicenseToken {
        /// <summary>
        /// Declared but never read or assigned within this class.
        /// </summary>
        private static QuaneniaLicenseToken instance;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="QuaneniaLicenseToken"/> class.
        /// </summary>
        public QuaneniaLicenseToken() {
            // The LicenseProvider attribute on this class routes this check to
            // QuaneniaLicenseProvider, so constructing a token enforces the suite license.
            LicenseManager.Validate(typeof(QuaneniaLicenseToken), this);
        }
    }
}
