namespace QuaneniaSoftware.Products.Docking {

/// <summary>
/// Represents an assembly.  This class cannot be inherited.
/// </summary>
public sealed class AssemblyInfo : QuaneniaSoftware.Products.AssemblyInfo {

	private static AssemblyInfo _instance;

	/// <summary>
	/// Initializes a new instance of the AssemblyInfo class.
	/// </summary>
	private AssemblyInfo() {
	}

	/// <summary>
	/// Returns an image associated with the assembly.
	/// </summary>
	/// <param name="image">An image to return.</param>
	/// <param name="scaleFactor">The scale factor for learning which image to return.</param>
	/// <returns>The image.</returns>
	public System.Drawing.Image GetImage(ImageResource image, System.Drawing.SizeF scaleFactor) {
		// Load XAML glyph
		System.Drawing.Image LoadXamlGlyph(string key) {
			return QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyphImageRepository.Global.GetImage(key, System.Drawing.Size.Empty, scaleFactor, QuaneniaSoftware.UI.WinForms.Drawing.UIColor.FromWebColor("#3D3D3D").ToColor(), System.Drawing.Color.FromArgb(200, System.Drawing.Color.White));
		}

		// Get image
		System.Drawing.Image bitmap;
		switch (image) {
			case ImageResource.ContextReadOnly:
				bitmap = LoadXamlGlyph("ContextReadOnlyGlyph");
				break;
			default:
				bitmap = null;
				break;
		}

		// If not loading from higher DPI enhanced files, get from standard resource definitions
		if (bitmap == null)
			bitmap = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.GetScaledImage(base.GetImage(image.ToString() + "{IMAGE_RESOURCE_SUFFIX}"), scaleFactor);

		// Return the image
		return bitmap;
	}

	/// <summary>
	/// Returns the assembly information instance.
	/// </summary>
	public static AssemblyInfo Instance {
		get {
			if (AssemblyInfo._instance == null)
				AssemblyInfo._instance = new AssemblyInfo();
			return AssemblyInfo._instance;
		}
	}

	/// <summary>
	/// Gets the license type for the assembly.
	/// </summary>
	public override AssemblyLicenseType LicenseType {
		get {
#if TRIAL
			return AssemblyLicenseType.Trial;
#elif LGPL
			return AssemblyLicenseType.LGPL;
#else
			return AssemblyLicenseType.Commercial;
#endif
		}
	}

	/// <summary>
	/// Gets the product platform for the assembly.
	/// </summary>
	public override AssemblyPlatform Platform {
		get {
			return AssemblyPlatform.Windows;
		}
	}

	/// <summary>
	/// Returns the product code for the assembly.
	/// </summary>
	public override sealed string ProductCode {
		get {
			return "DW";
		}
	}

	/// <summary>
	/// Returns the product ID for the assembly.
	/// </summary>
	public override sealed int ProductId {
		get {
			return 32;
		}
	}
}


}
