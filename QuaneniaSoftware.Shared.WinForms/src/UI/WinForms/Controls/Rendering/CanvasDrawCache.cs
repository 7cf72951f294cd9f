using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// The draw cache for an <see cref="ICanvas"/> instance.
/// </summary>
internal class CanvasDrawCache : DisposableObject
{
	private Dictionary<Color, SolidBrush> solidColorBrushesCache;
	private Dictionary<SquiggleLineCacheKey, Pen> squiggleLinesCache;
	private WeakReference canvasReference;
	internal const float DefaultSquiggleLineThickness = 1f;
	private float fontScale;

	private CachingList<Color> brushesCache;
	private CachingList<string> fontFamiliesCache;
	private Dictionary<TextLayoutFormat, FontData> fontDataCache;
	private CachingList<float> fontSizesCache;

	/// <summary>
	/// Initializes a new instance of the <see cref="CanvasDrawCache"/> class.
	/// </summary>
	/// <param name="canvas">The owning <see cref="ICanvas"/> instance.</param>
	/// <param name="fontScale">The initial font scale to use.</param>
	/// <exception cref="ArgumentNullException"><i>canvas</i> is <c>null</c>.</exception>
	public CanvasDrawCache(ICanvas canvas, float fontScale)
	{
		// The index lists and font cache are created before the null check on canvas, so a thrown
		// exception leaves nothing that needs disposal.
		this.brushesCache = new CachingList<Color>();
		this.fontFamiliesCache = new CachingList<string>();
		this.fontDataCache = new Dictionary<TextLayoutFormat, FontData>();
		this.fontSizesCache = new CachingList<float>();

		if (canvas == null)
			throw new ArgumentNullException("canvas");
		// Held weakly so this cache does not keep its owning canvas alive.
		this.canvasReference = new WeakReference(canvas);
		this.FontScale = fontScale;
	}
	/// <summary>
	/// Clears all caches as well as the cached <see cref="FontData"/> instances.
	/// </summary>
	private void InitializeCachedResources()
	{
		// Font data is disposed before the index lists are cleared, since each FontData was built
		// from entries in those lists.
		this.ClearFontData();

		this.brushesCache.Clear();
		this.fontFamiliesCache.Clear();
		this.fontSizesCache.Clear();
	}
	/// <summary>
	/// Clears the solid color brushes cache.
	/// </summary>
	private void InitializeSolidColorBrushesCache()
	{
		// The brush and pen caches are created lazily, so they may still be null when cleared.
		if (this.solidColorBrushesCache != null)
		{
			foreach (SolidBrush brush in this.solidColorBrushesCache.Values)
				brush.Dispose();
			this.solidColorBrushesCache.Clear();
		}
	}
	/// <summary>
	/// Clears the squiggle lines cache.
	/// </summary>
	private void InitializeSquiggleLinesCache()
	{
		if (this.squiggleLinesCache != null)
		{
			foreach (Pen pen in this.squiggleLinesCache.Values)
				pen.Dispose();
			this.squiggleLinesCache.Clear();
		}
	}
	/// <summary>
	/// Gets or sets the factor to scale all fonts with when obtaining or creating <see cref="Font"/> instances.
	/// </summary>
	/// <value>The factor to scale all fonts with when obtaining or creating <see cref="Font"/> instances.</value>
	internal float FontScale
	{
		get { return this.fontScale; }
		set
		{
			this.fontScale = value;
		}
	}
	/// <summary>
	/// Gets the owning canvas.
	/// </summary>
	/// <value>The owning canvas.</value>
	public ICanvas Canvas
	{
		get
		{
			// A null reference means an earlier call found the canvas collected; the reference is
			// dropped then so later calls return null without probing it again.
			if (this.canvasReference == null)
				return null;
			if (!this.canvasReference.IsAlive)
			{
				this.canvasReference = null;
				return null;
			}
			// The target may be collected between the IsAlive check and this read, so null can
			// still be returned here.
			return this.canvasReference.Target as ICanvas;
		}
	}
	/// <summary>
	/// Clears all allocated cached resources.
	/// </summary>
	public void Clear()
	{
		// Pens are released first because each one was created from a brush held in the solid
		// color brush cache.
		this.InitializeSquiggleLinesCache();
		this.InitializeSolidColorBrushesCache();
		this.InitializeCachedResources();
	}
	/// <summary>
	/// Disposes the object.
	/// </summary>
	/// <param name="disposing"><see langword="true" /> if explicitly being disposed; <see langword="false" /> if being finalized.</param>
	protected override void Dispose(bool disposing)
	{
		// Managed resources are released only on explicit disposal; during finalization the
		// brushes, pens and fonts may already have been finalized.
		if (disposing)
			this.Clear();
		base.Dispose(disposing);
	}
	/// <summary>
	/// Gets a solid color brush.
	/// </summary>
	/// <param name="color">The color of the brush to get.</param>
	/// <returns>The <see cref="SolidBrush"/> instance.</returns>
	/// <remarks>This class will retain ownership of the returned solid color brush.  It will be disposed when this class is disposed.</remarks>
	public SolidBrush GetSolidColorBrush(Color color)
	{
		if (this.solidColorBrushesCache == null)
			this.solidColorBrushesCache = new Dictionary<Color, SolidBrush>();

		SolidBrush brush;
		if (!this.solidColorBrushesCache.TryGetValue(color, out brush))
		{
			brush = new SolidBrush(color);
			// The brush stays owned by this cache; callers must not dispose it.
			this.solidColorBrushesCache[color] = brush;
		}
		return brush;
	}
	/// <summary>
	/// Gets a cached <see cref="Pen"/> instance that may be used to draw a squiggly lines.
	/// </summary>
	/// <param name="color">The color of the lines.</param>
	/// <returns>The <see cref="Pen"/> instance.</returns>
	/// <remarks>This class will retain ownership of the returned squiggle pen.  It will be disposed when this class is disposed.  Only a single type of squiggle line can be drawn for a particular <i>color</i>.</remarks>
	public Pen GetSquiggleLinePen(Color color)
	{
		return this.GetSquiggleLinePen(color, DefaultSquiggleLineThickness);
	}
	/// <summary>
	/// Gets a cached <see cref="Pen"/> instance that may be used to draw a squiggly lines.
	/// </summary>
	/// <param name="color">The color of the lines.</param>
	/// <param name="thickness">The thickness, or width, of the pen.</param>
	/// <returns>The <see cref="Pen"/> instance.</returns>
	/// <remarks>This class will retain ownership of the returned squiggle pen.  It will be disposed when this class is disposed.  Only a single type of squiggle line can be drawn for a particular <i>color</i>.</remarks>
	public Pen GetSquiggleLinePen(Color color, float thickness)
	{
		if (this.squiggleLinesCache == null)
			this.squiggleLinesCache = new Dictionary<SquiggleLineCacheKey, Pen>();

		// Pens are keyed by color and thickness together, so each pair gets its own pen.
		SquiggleLineCacheKey key = new SquiggleLineCacheKey(color, thickness);
		Pen pen;
		if (!this.squiggleLinesCache.TryGetValue(key, out pen))
		{
			// The pen is built from the shared cached brush, so the brush outlives the pen only
			// while both caches are cleared together; Clear disposes pens before brushes for that
			// reason.
			pen = new Pen(
				this.GetSolidColorBrush(color),
				thickness)
			{
				EndCap = LineCap.Flat,
				LineJoin = LineJoin.Round,
				MiterLimit = 10,
				StartCap = LineCap.Flat
			};
			// The pen stays owned by this cache and is disposed when the cache is cleared.
			this.squiggleLinesCache[key] = pen;
		}
		return pen;
	}
	#region Internal Methods

	/// <summary>
	/// Clears the cached <see cref="FontData"/> instances.
	/// </summary>
	internal void ClearFontData()
	{
		if (this.fontDataCache == null)
			return;

		foreach (FontData cachedFont in this.fontDataCache.Values)
			cachedFont.Dispose();
		this.fontDataCache.Clear();
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// Gets the solid color brush at the specified index.
	/// </summary>
	/// <param name="index">Index of the solid color brush.</param>
	/// <returns>The <see cref="Color"/> instance.</returns>
	public Color GetBrushAtIndex(int index)
	{
		// Index lookups assume the index came from the matching Get...Index call on this same
		// cache; after Clear, older indexes may not be valid.
		return this.brushesCache[index];
	}
	/// <summary>
	/// Gets the index of the specified solid color brush.  If the brush doesn't exist, it will be added.
	/// </summary>
	/// <param name="brush">The <see cref="Color"/> instance.  May be <c>null</c>.</param>
	/// <returns>Index of the solid color brush.</returns>
	public int GetBrushIndex(Color? brush)
	{
		// Null maps to index 0, so callers treat index 0 as the no-brush value.
		if (brush == null)
			return 0;
		return this.brushesCache.GetIndex(brush.Value);
	}
	/// <summary>
	/// Gets the <see cref="FontData"/> that represents the font, caching the result if needed.
	/// </summary>
	/// <param name="format">The format containing the font data.</param>
	/// <param name="maxHeight">The maximum height in pixels to accommodate when creating the font.</param>
	/// <returns>The <see cref="FontData"/> instance.</returns>
	public FontData GetFontData(TextLayoutFormat format, float maxHeight = float.MaxValue)
	{
		// Convert to the font-data-only variant
		format = format.ToFontDataOnlyFormat();

		// Find an existing matching instance?
		if (this.fontDataCache.TryGetValue(format, out FontData font))
			return font;

		// Find the font details
		string fontName = this.GetFontFamilyAtIndex(format.FontFamilyIndex);
		float fontSize = this.GetFontSizeAtIndex(format.FontSizeIndex);
		// Bold and italic flags are combined; Regular is the zero value, so it adds nothing when
		// ORed.
		FontStyle fontStyle = (format.IsItalic ? FontStyle.Italic : FontStyle.Regular) | (format.IsBold ? FontStyle.Bold : FontStyle.Regular);

		// Create the new instance, fit it to the height and put it in the cache
		font = new FontData(fontName, fontSize, fontStyle);
		// The cached entry is the fitted font, keyed only by format; a later call with a different
		// maxHeight for the same format returns this first fitted instance, not a new fit.
		font = font.FitToHeight(maxHeight);
		this.fontDataCache[format] = font;
		return font;
	}
	/// <summary>
	/// Gets the font family at the specified index.
	/// </summary>
	/// <param name="index">Index of the font family.</param>
	/// <returns>The <see cref="String"/> instance.</returns>
	public string GetFontFamilyAtIndex(int index)
	{
		return this.fontFamiliesCache[index];
	}
	/// <summary>
	/// Gets the index of the specified font family.  If the font family doesn't exist, it will be added.
	/// </summary>
	/// <param name="fontFamilyName">Name of the font family.</param>
	/// <returns>Index of the font family.</returns>
	public int GetFontFamilyIndex(string fontFamilyName)
	{
		// Null or empty names map to index 0, the same index reserved as the no-family value.
		if (String.IsNullOrEmpty(fontFamilyName))
			return 0;
		return this.fontFamiliesCache.GetIndex(fontFamilyName);
	}
	/// <summary>
	/// Gets the font size at the specified index.
	/// </summary>
	/// <param name="index">Index of the font size.</param>
	/// <returns>The font size.</returns>
	public float GetFontSizeAtIndex(int index)
	{
		return this.fontSizesCache[index];
	}
	/// <summary>
	/// Gets the index of the specified font size.  If the font size doesn't exist, it will be added.
	/// </summary>
	/// <param name="fontSize">The font size.</param>
	/// <returns>Index of the font size.</returns>
	public int GetFontSizeIndex(float fontSize)
	{
		// The scale is applied when the index is taken, so stored sizes are already scaled; for a
		// scale of 1.5, a size of 10 is stored as 15. Changing FontScale later does not rescale
		// sizes already indexed.
		fontSize *= this.FontScale;

		// Written as a negated comparison so NaN, zero and negative sizes all map to index 0.
		if (!(fontSize > 0))
			return 0;
		return this.fontSizesCache.GetIndex(fontSize);
	}
	#endregion

	#region SquiggleLineCacheKey Structure

	private struct SquiggleLineCacheKey
	{
		private readonly Color color;
		private readonly float thickness;

		/// <summary>
		/// Initializes a new instance of the <see cref="SquiggleLineCacheKey"/> struct.
		/// </summary>
		/// <param name="color">The squiggle color.</param>
		/// <param name="thickness">The thickness.</param>
		public SquiggleLineCacheKey(Color color, float thickness)
		{
			this.color = color;
			this.thickness = thickness;
		}

		/// <summary>
		/// Gets the color.
		/// </summary>
		/// <value>The color.</value>
		public readonly Color Color
		{
			get { return this.color; }
		}
		/// <summary>
		/// Indicates whether this instance and a specified object are equal.
		/// </summary>
		/// <param name="obj">Another object to compare to.</param>
		/// <returns><c>true</c> if <i>obj</i> and this instance are the same type and represent the same value; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj)
		{
			// The type pattern already rules out other types, so the GetType comparison that
			// follows never changes the result.
			if (obj is SquiggleLineCacheKey)
			{
				SquiggleLineCacheKey key = (SquiggleLineCacheKey)obj;
				return
					(obj.GetType().Equals(this.GetType())) &&
					(this.Color.Equals(key.Color)) &&
					(this.Thickness.Equals(key.Thickness));
			}
			else
				return false;
		}
		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
		public override int GetHashCode()
		{
			// Combines color and thickness with XOR; keys with equal values always hash the same,
			// matching Equals.
			return this.Color.GetHashCode() ^ this.Thickness.GetHashCode();
		}
		/// <summary>
		/// Gets the thickness.
		/// </summary>
		/// <value>The thickness.</value>
		public readonly float Thickness
		{
			get { return this.thickness; }
		}
		/// <summary>
		/// Converts this structure to its string representation.
		/// </summary>
		/// <returns>A string that represents this key.</returns>
		public override string ToString()
		{
			return $"{this.Color}-{this.Thickness}";
		}
	}

	#endregion
}
