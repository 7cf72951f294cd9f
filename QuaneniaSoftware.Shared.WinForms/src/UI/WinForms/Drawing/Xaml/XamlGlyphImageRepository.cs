namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>Represents an instance capable of rendering XAML glyphs as images.</summary>
public class XamlGlyphImageRepository : DisposableObject {
	private readonly Dictionary<string, XamlGlyph> glyphs;
	private readonly Dictionary<string, Image> images;
	private readonly object syncRoot;
	private static readonly XamlGlyphImageRepository global;

	/// <summary>Gets a singleton instance that is shared globally.</summary>
	public static XamlGlyphImageRepository Global => XamlGlyphImageRepository.global;

	/// <summary>
	/// The global instance is created and filled with the standard glyphs before any caller can
	/// read Global.
	/// </summary>
	static XamlGlyphImageRepository () {
		XamlGlyphImageRepository.global = new XamlGlyphImageRepository();
		XamlGlyphImageRepository.RegisterGlobalGlyphs(XamlGlyphImageRepository.Global);
	}

	/// <summary>Initializes a new instance of the <see cref="XamlGlyphImageRepository" /> class.</summary>
	public XamlGlyphImageRepository () {
		// Glyph keys and cache keys match without regard to case, so keys that differ only in case
		// refer to the same glyph.
		this.glyphs = new Dictionary<string, XamlGlyph>(StringComparer.InvariantCultureIgnoreCase);
		this.images = new Dictionary<string, Image>(StringComparer.InvariantCultureIgnoreCase);
		this.syncRoot = new object();
	}

	/// <summary>
	/// The key uses the scaled pixel size, so requests that round to the same pixel size share one
	/// bitmap. Example: "UpArrowGlyph-21x21-Color [Black]-Color [White]".
	/// </summary>
	private static string GetCacheKey (string glyphKey, Size size, Color foreground, Color background)
		=> $"{glyphKey}-{size.Width}x{size.Height}-{foreground}-{background}";

	/// <summary>Clears the images that have been cached.</summary>
	public void ClearCachedImages () {
		// Cached images are disposed, so callers must not keep using an image returned earlier
		// once the cache is cleared.
		lock (this.syncRoot) {
			foreach (Image image in this.images.Values) {
				try {
					// A failure to dispose one image is ignored, so the rest are still disposed
					// and the cache is always emptied.
					image.Dispose();
				}
				catch {
				}
			}
			this.images.Clear();
		}
	}

	/// <summary>Releases the resources used by the component.</summary>
	/// <param name="disposing">
	/// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
	/// </param>
	protected override void Dispose (

		bool disposing

	) {
		if (disposing)
			this.ClearCachedImages();
		base.Dispose(disposing);
	}

	/// <summary>Gets an image from one of the registered <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph" />
	/// instances with optional sizing, scaling, and colors.</summary>
	/// <param name="glyphKey">The glyph key to retrieve.</param>
	/// <param name="unscaledImageSize">The desired unscaled size of the image.</param>
	/// <param name="scaleFactor">The scale factor to use at which to scale the image.</param>
	/// <param name="foreground">The resolved <see cref="T:System.Drawing.Color" /> of foreground binding.</param>
	/// <param name="background">The resolved <see cref="T:System.Drawing.Color" /> of background binding.</param>
	/// <returns>An <see cref="T:System.Drawing.Image" />.</returns>
	public Image GetImage (

		string glyphKey,

		Size unscaledImageSize,

		SizeF scaleFactor,

		Color foreground,

		Color background

	) {
		XamlGlyph xamlGlyph = null;
		// An empty size means the glyph's canvas size is used, which needs a glyph lookup before
		// the cache key can be built. This lookup takes the lock on its own.
		if (unscaledImageSize.IsEmpty) {
			lock (this.syncRoot) {
				if (!this.glyphs.TryGetValue(glyphKey, out xamlGlyph))
					throw new KeyNotFoundException();
			}
			unscaledImageSize = xamlGlyph.CanvasSize;
		}
		Size size = DpiHelper.ScaleSize(unscaledImageSize, scaleFactor);
		string key = XamlGlyphImageRepository.GetCacheKey(glyphKey, size, foreground, background);
		Image image;
		lock (this.syncRoot) {
			// The lookup and creation happen under one lock, so concurrent callers build a given
			// key only once and share the cached image.
			if (!this.images.TryGetValue(key, out image)) {
				if (xamlGlyph == null && !this.glyphs.TryGetValue(glyphKey, out xamlGlyph))
					throw new KeyNotFoundException();
				// A size smaller than the canvas throws here, and nothing is cached for that key.
				image = xamlGlyph.ToBitmap(unscaledImageSize, scaleFactor, foreground, background);
				if (image != null)
					this.images[key] = image;
			}
		}
		return image;
	}

	/// <summary>Gets a large icon from one of the registered
	/// <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph" /> instances with optional sizing and colors.
	/// </summary>
	/// <param name="glyphKey">The glyph key to retrieve.</param>
	/// <param name="scaleFactor">The scale factor to use at which to scale the image.</param>
	/// <param name="foreground">The resolved <see cref="T:System.Drawing.Color" /> of foreground binding.</param>
	/// <param name="background">The resolved <see cref="T:System.Drawing.Color" /> of background binding.</param>
	/// <returns>An <see cref="T:System.Drawing.Image" />.</returns>
	public Image GetLargeIcon (

		string glyphKey,

		SizeF scaleFactor,

		Color foreground,

		Color background

	) => this.GetImage(glyphKey, new Size(32, 32), scaleFactor, foreground, background);

	/// <summary>Gets a small icon from one of the registered
	/// <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph" /> instances with optional sizing and colors.
	/// </summary>
	/// <param name="glyphKey">The glyph key to retrieve.</param>
	/// <param name="scaleFactor">The scale factor to use at which to scale the image.</param>
	/// <param name="foreground">The resolved <see cref="T:System.Drawing.Color" /> of foreground binding.</param>
	/// <param name="background">The resolved <see cref="T:System.Drawing.Color" /> of background binding.</param>
	/// <returns>An <see cref="T:System.Drawing.Image" />.</returns>
	public Image GetSmallIcon (

		string glyphKey,

		SizeF scaleFactor,

		Color foreground,

		Color background

	) => this.GetImage(glyphKey, new Size(16, 16), scaleFactor, foreground, background);

	/// <summary>Registers the specified <see cref="XamlGlyph" /> instance with this repository.</summary>
	/// <param name="key">The glyph key.</param>
	/// <param name="glyph">The glyph.</param>
	public void Register (

		string key,

		XamlGlyph glyph

	) {
		// Registering an existing key replaces its glyph, but images already cached under that key
		// stay until the cache is cleared.
		lock (this.syncRoot)
			this.glyphs[key] = glyph;
	}

	private static void RegisterGlobalGlyphs (

		XamlGlyphImageRepository instance

	) {
		// Paths draw in array order, so the foreground-filled arrow is painted over the
		// background-filled shape and the outline.
		instance.Register("DownArrowGlyph", new XamlGlyph(new Size(9, 11), new XamlGlyph.XamlPath[3]
		{
			new XamlGlyph.XamlPath("M0 4.5 L7 4.5 L3.5 8 Z").WithCanvasLocation(1, 0).WithFill(XamlGlyph.XamlColor.Background).WithStroke(XamlGlyph.XamlColor.Background),
			new XamlGlyph.XamlPath("M1.5 0.5 L5.5 0.5 L7.5 2.5 L7.5 6.5 L3.5 10.5 L1.5 8.5 L1.5 6.5 L2.5 6.5 L2.5 8.75 L3.5 9.5 L6.75 6.0 L6.75 3.5 L5.5 2.5 L2.5 2.5 L2.5 4.5 L1.5 4.5 Z").WithCanvasLocation(2, 1).WithStroke(XamlGlyph.XamlColor.Foreground),
			new XamlGlyph.XamlPath("M0 0.0 L7 0.0 L3.5 3.5 Z").WithCanvasLocation(1, 5).WithFill(XamlGlyph.XamlColor.Foreground)
		}));
		instance.Register("ContextReadOnlyGlyph", new XamlGlyph(new Size(7, 5), new XamlGlyph.XamlPath("M0.5 0.5 H 6.5 L 5.9 1.9 H 4.4 L 4.0 1.0 L 3.0 1.9 H 1.1 Z M 0.5 4.5 H 6.5 L 6.3 3.1 H 0.6 Z").WithFill(XamlGlyph.XamlColor.Foreground)));
		// This path has a stroke only and is not closed, so it draws an open outline.
		instance.Register("UpArrowGlyph", new XamlGlyph(new Size(7, 5), new XamlGlyph.XamlPath("M0 4.5 L3.5 0.5 L7 4.5").WithCanvasLocation(0, 1).WithStroke(XamlGlyph.XamlColor.Foreground)));
	}

	/// <summary>
	/// Provides glyph key constants that represent standard framework glyphs.
	/// </summary>
	public static class GlobalKeys {
		/// <summary>
		/// Gets the glyph key for the down arrow in <see cref="P:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyphImageRepository.Global" />.
		/// </summary>
		public const string DownArrowGlyph = "DownArrowGlyph";
		/// <summary>
		/// Gets the glyph key for the context read-only glyph in
		/// <see cref="P:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyphImageRepository.Global" />.
		/// </summary>
		public const string ContextReadOnlyGlyph = "ContextReadOnlyGlyph";
		/// <summary>
		/// Gets the glyph key for the up arrow in <see cref="P:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyphImageRepository.Global" />.
		/// </summary>
		public const string UpArrowGlyph = "UpArrowGlyph";
	}
}
