namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

/// <summary>
/// Provides a GDI-based rendering surface.
/// </summary>
/// <remarks>
/// <para>Great care should be used when calling members of this class as asserts may not be present to ensure all arguments are non-null.</para>
/// </remarks>
/// <threadsafety instance="false" static="true" />
internal class NativeRenderer : DisposableObject {

	#region Enumerations

	/// <summary>
	/// These are the outcomes of TextShape. MissingFont tells the caller to try a fallback font.
	/// </summary>
	public enum TextShapeResult {
		Fail,
		MissingFont,
		Success
	}

	#endregion

	#region Fields
	#region Private

	private Rectangle clipBounds;
	private Graphics graphics;
	private IntPtr hdc;
	private IntPtr newClipRegion;
	private Color previousTextColor = Color.Empty;
	private FontData previousFontData;
	private IntPtr previousHFont;
	private float scale;

	private static FontFamilyMapRepository fontFamilyMapRepository;

	#endregion
	#endregion

	#region Constructors and Destructor

	/// <summary>
	///  Initializes a new instance of the NativeRenderer class.
	/// </summary>
	public NativeRenderer(Graphics g, bool isForPrinter) {
		if (g == null)
			throw new ArgumentNullException(nameof(g));

		graphics = g;

		// The scale is set before CommonInitialize, which reads it to decide whether to apply a
		// world transform.
		scale = GetDpiScale(g, isForPrinter);
		CommonInitialize();
	}

	#endregion

	#region Methods
	#region Private

	private static IntPtr CreateGDIPen(System.Drawing.Drawing2D.DashStyle dashStyle, float strokeWidth, Color color) {
		int penStyle;
		switch (dashStyle) {
			case System.Drawing.Drawing2D.DashStyle.Dash:
				penStyle = NativeMethods.PS_DOT;
				break;
			case System.Drawing.Drawing2D.DashStyle.DashDot:
				penStyle = NativeMethods.PS_DASHDOT;
				break;
			case System.Drawing.Drawing2D.DashStyle.Dot:
				penStyle = NativeMethods.PS_ALTERNATE;
				break;
			default:
				penStyle = NativeMethods.PS_SOLID;
				break;
		}

		// PS_ALTERNATE is only available through ExtCreatePen as a cosmetic pen with width 1, so
		// strokeWidth is not used here.
		if (penStyle == NativeMethods.PS_ALTERNATE) {
			var logBrush = new NativeMethods.LOGBRUSH {
				lbColor = System.Drawing.ColorTranslator.ToWin32(color)
			};

			return NativeMethods.ExtCreatePen(penStyle, 1, ref logBrush, 0, null);
		}

		// The width is rounded to whole device units. For example, 1.5 becomes 2 and 2.4 becomes
		// 2.
		return NativeMethods.CreatePen(penStyle, (int)Math.Round(strokeWidth, MidpointRounding.AwayFromZero), System.Drawing.ColorTranslator.ToWin32(color));
	}

	/// <summary>
	/// This builds a native path from a GraphicsPath, offset by location. A point with the Line bit
	/// set is joined by a straight line, and any other point starts a new figure. Bezier points
	/// (type 3) also carry the Line bit. Coordinates are truncated to integers. The caller strokes
	/// or fills the path after EndPath.
	/// </summary>
	private void DrawAndFillPathAsPolyBezier(Point location, GraphicsPath geometry) {
		NativeMethods.BeginPath(hdc);

		// Draw the path
		for (var i = 0; i < geometry.PointCount; i++) {
			// PathPoints and PathTypes return new arrays, so reading them inside the loop copies
			// them for every point.
			var point = geometry.PathPoints[i];
			var pathType = geometry.PathTypes[i];

			// Start or add lines
			if ((pathType & (int)PathPointType.Line) == (int)PathPointType.Line)
				NativeMethods.LineTo(hdc, (int)(location.X + point.X), (int)(location.Y + point.Y));
			else
				NativeMethods.MoveToEx(hdc, (int)(location.X + point.X), (int)(location.Y + point.Y), IntPtr.Zero);

			// Handle figure closure
			if ((pathType & (int)PathPointType.CloseSubpath) == (int)PathPointType.CloseSubpath)
				NativeMethods.CloseFigure(hdc);
		}

		NativeMethods.EndPath(hdc);
	}

	private static float GetDpiScale(Graphics g, bool isForPrinter) {
		if (g == null)
			throw new ArgumentNullException(nameof(g));

		// Only printers are scaled, by their DPI over 100. For example, 600 DPI gives a scale of
		// 6. A printer below 100 DPI gets 1.
		if (isForPrinter && g.DpiX >= 100f)
			return g.DpiX / 100f;

		return 1f;
	}

	private void CommonInitialize() {
		// The method returns early if a device context is already held, so a second call can't
		// take another one.
		if (hdc != IntPtr.Zero)
			return;

		var graphicsClip = graphics.ClipBounds;
		// The float clip is widened to whole pixels. For example, X = 10.5 becomes 10 and Width =
		// 20.2 becomes 21.
		clipBounds = new Rectangle((int)Math.Floor(graphicsClip.X), (int)Math.Floor(graphicsClip.Y), (int)Math.Ceiling(graphicsClip.Width), (int)Math.Ceiling(graphicsClip.Height));

		// The region has to be read before GetHdc, because the Graphics can't be used while its
		// device context is held.
		var clipRegionRef = graphics.Clip.GetHrgn(graphics);
		hdc = graphics.GetHdc();

		// Handle DPI scaling
		if (scale > 1f)
			SetMetaRegionVariables(scale);

		// Ensure we render text with a transparent background so the image background renders as expected
		NativeMethods.SetBkMode(hdc, NativeMethods.TRANSPARENT);

		// Set the clip
		NativeMethods.SelectClipRgn(hdc, clipRegionRef);
		// SelectClipRgn copies the region, so the handle is deleted at once.
		NativeMethods.DeleteObject(clipRegionRef);
	}

	/// <summary>
	/// This is true only for alpha 0.
	/// </summary>
	private static bool HasAlpha(Color a) => a.A == 0;

	/// <summary>
	/// Opaque colors are always supported. For any other alpha, the result is HasAlpha.
	/// </summary>
	internal bool IsSupportedColor(Color color) {
		if (color.A != 255)
			return HasAlpha(color);

		return true;
	}

	private void ReleaseDeviceContext() {
		if (hdc != IntPtr.Zero) {
			// The transform and graphics mode are undone before the context goes back to WinForms.
			if (scale > 1f)
				ResetTransformations();

			// This puts back the font that was selected before the first SetFont.
			if (previousHFont != IntPtr.Zero)
				NativeMethods.SelectObject(hdc, previousHFont);

			// Restore the previous clip
			NativeMethods.SelectClipRgn(hdc, IntPtr.Zero);

			// Destroy current clip
			if (newClipRegion != IntPtr.Zero)
				NativeMethods.DeleteObject(newClipRegion);

			// Release back to WinForms
			graphics.ReleaseHdc();
			// Clearing the handle makes a second dispose do nothing.
			hdc = IntPtr.Zero;
		}
	}

	private void ResetTransformations() {
		// Reset the transformation
		NativeMethods.ModifyWorldTransform(hdc, IntPtr.Zero, NativeMethods.MWT_IDENTITY);

		// Restore the original graphics mode
		NativeMethods.SetGraphicsMode(hdc, NativeMethods.GM_COMPATIBLE);
	}

	private void SetMetaRegionVariables(float scaleFactor) {
		NativeMethods.SetGraphicsMode(hdc, NativeMethods.GM_ADVANCED);
		var transform = new NativeMethods.XFORM {
			eM11 = scaleFactor,
			eM12 = 0f,
			eM21 = 0f,
			eM22 = scaleFactor,
			eDx = 0f,
			eDy = 0f
		};

		// The transform scales both axes equally and applies no shear or offset.
		NativeMethods.SetWorldTransform(hdc, transform);
	}

	#endregion
	#region Public

	/// <summary>
	/// Gets the clipping bounds.
	/// </summary>
	public Rectangle ClipBounds => clipBounds;

	/// <inheritdoc/>
	protected override void Dispose(bool disposing) => ReleaseDeviceContext();

	/// <summary>
	/// Draws an ellipse with the specified pen.
	/// </summary>
	/// <param name="bounds">The <see cref="Rectangle"/> structure that defines the bounds of the ellipse.</param>
	/// <param name="color">A <see cref="Color"/> structure that represents the color of the line to draw.</param>
	/// <param name="dashStyle">A <see cref="DashStyle"/> enumeration value that represents the dash style to use.</param>
	/// <param name="strokeWidth">A float value that represents the width of the line to draw.</param>
	public void DrawEllipse(Rectangle bounds, Color color, System.Drawing.Drawing2D.DashStyle dashStyle, float strokeWidth) {
		// Nothing is drawn when HasAlpha returns true. The same check guards every shape method.
		if (!HasAlpha(color)) {
			var gdiPen = CreateGDIPen(dashStyle, strokeWidth, color);
			var previousPen = NativeMethods.SelectObject(hdc, gdiPen);

			try {
				// Select hollow brush
				var previousBrush = NativeMethods.SelectObject(hdc, NativeMethods.GetStockObject(NativeMethods.HOLLOW_BRUSH));
				try {
					NativeMethods.Ellipse(hdc, bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
				}
				finally {
					// Select previous brush back in
					NativeMethods.SelectObject(hdc, previousBrush);
				}
			}
			finally {
				// Select previous pen back in
				NativeMethods.SelectObject(hdc, previousPen);

				// Cleanup
				NativeMethods.DeleteObject(gdiPen);
			}
		}
	}

	/// <summary>
	/// Draws the specified geometry using the specified pen.
	/// </summary>
	/// <param name="location">Offsets the GraphicsPath to the specified location.</param>
	/// <param name="geometry">The GraphicsPath to draw.</param>
	/// <param name="color">A Color structure that represents the color of the line to draw.</param>
	/// <param name="dashStyle">A DashStyle enumeration value that represents the dash style to use.</param>
	/// <param name="strokeWidth">A float value that represents the width of the line to draw</param>
	public void DrawGeometry(Point location, GraphicsPath geometry, Color color, System.Drawing.Drawing2D.DashStyle dashStyle, float strokeWidth) {
		if (!HasAlpha(color)) {
			var gdiPen = CreateGDIPen(dashStyle, strokeWidth, color);
			var previousPen = NativeMethods.SelectObject(hdc, gdiPen);

			try {
				DrawAndFillPathAsPolyBezier(location, geometry);
				NativeMethods.StrokePath(hdc);
			}
			finally {
				// Select previous pen back in
				NativeMethods.SelectObject(hdc, previousPen);

				// Cleanup
				NativeMethods.DeleteObject(gdiPen);
			}
		}
	}

	/// <summary>
	/// Draws the specified image.
	/// </summary>
	/// <param name="location">The location of the image.</param>
	/// <param name="image">An <see cref="System.Drawing.Image"/> object to draw.</param>
	public void DrawImage(Point location, System.Drawing.Image image) {
		// A null image draws nothing. A Graphics is created on the held context for this call and
		// disposed afterwards.
		if (image != null)
			using (var renderGraphics = System.Drawing.Graphics.FromHdc(hdc))
				renderGraphics.DrawImage(image, location);
	}

	/// <summary>
	/// Draws a line using the specified pen.
	/// </summary>
	/// <param name="x1">The x-coordinate of the first point.</param>
	/// <param name="y1">The y-coordinate of the first point.</param>
	/// <param name="x2">The x-coordinate of the second point.</param>
	/// <param name="y2">The y-coordinate of the second point.</param>
	/// <param name="color">A <see cref="Color"/> structure that represents the color of the line to draw.</param>
	/// <param name="dashStyle">A <see cref="DashStyle"/> enumeration value that represents the dash style to use.</param>
	/// <param name="strokeWidth">A float value that represents the width of the line to draw</param>
	public void DrawLine(int x1, int y1, int x2, int y2, Color color, System.Drawing.Drawing2D.DashStyle dashStyle, float strokeWidth) {
		if (HasAlpha(color))
			return;

		var gdiPen = CreateGDIPen(dashStyle, strokeWidth, color);
		var previousPen = NativeMethods.SelectObject(hdc, gdiPen);

		try {
			NativeMethods.MoveToEx(hdc, x1, y1, IntPtr.Zero);
			NativeMethods.LineTo(hdc, x2, y2);
		}
		finally {
			// Select previous pen back in
			NativeMethods.SelectObject(hdc, previousPen);

			// Cleanup
			NativeMethods.DeleteObject(gdiPen);
		}
	}

	/// <summary>
	/// Draws a rectangle with the specified pen.
	/// </summary>
	/// <param name="bounds">The <see cref="Rectangle"/> structure that defines the bounds of the rectangle.</param>
	/// <param name="color">A <see cref="Color"/> structure that represents the color of the line to draw.</param>
	/// <param name="dashStyle">A <see cref="DashStyle"/> enumeration value that represents the dash style to use.</param>
	/// <param name="strokeWidth">A float value that represents the width of the line to draw</param>
	public void DrawRectangle(Rectangle bounds, Color color, System.Drawing.Drawing2D.DashStyle dashStyle, float strokeWidth) {
		if (!HasAlpha(color)) {
			var gdiPen = CreateGDIPen(dashStyle, strokeWidth, color);
			var previousPen = NativeMethods.SelectObject(hdc, gdiPen);

			try {
				// Select null brush
				var previousBrush = NativeMethods.SelectObject(hdc, NativeMethods.GetStockObject(NativeMethods.HOLLOW_BRUSH));
				try {
					NativeMethods.Rectangle(hdc, bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
				}
				finally {
					// Select previous brush back in
					NativeMethods.SelectObject(hdc, previousBrush);
				}
			}
			finally {
				// Select previous pen back in
				NativeMethods.SelectObject(hdc, previousPen);

				// Cleanup
				NativeMethods.DeleteObject(gdiPen);
			}
		}
	}

	/// <summary>
	/// Draws a rounded rectangle with the specified pen.
	/// </summary>
	/// <param name="bounds">The <see cref="Rectangle"/> structure that defines the bounds of the rounded rectangle.</param>
	/// <param name="radius">The value of the arc.</param>
	/// <param name="color">A <see cref="Color"/> structure that represents the color of the line to draw.</param>
	/// <param name="dashStyle">A <see cref="DashStyle"/> enumeration value that represents the dash style to use.</param>
	/// <param name="strokeWidth">A float value that represents the width of the line to draw</param>
	public void DrawRoundedRectangle(Rectangle bounds, float radius, Color color, System.Drawing.Drawing2D.DashStyle dashStyle, float strokeWidth) {
		if (!HasAlpha(color)) {
			var gdiPen = CreateGDIPen(dashStyle, strokeWidth, color);
			var previousPen = NativeMethods.SelectObject(hdc, gdiPen);

			try {
				// Select null brush
				var previousBrush = NativeMethods.SelectObject(hdc, NativeMethods.GetStockObject(NativeMethods.HOLLOW_BRUSH));
				try {
					// RoundRect takes the corner ellipse's size, so the radius is doubled. For
					// example, 4.6 becomes 9 after truncation.
					var ellipseWidth = (int)(radius * 2f);
					NativeMethods.RoundRect(hdc, bounds.X, bounds.Y, bounds.Right, bounds.Bottom, ellipseWidth, ellipseWidth);
				}
				finally {
					// Select previous brush back in
					NativeMethods.SelectObject(hdc, previousBrush);
				}
			}
			finally {
				// Select previous pen back in
				NativeMethods.SelectObject(hdc, previousPen);

				// Cleanup
				NativeMethods.DeleteObject(gdiPen);
			}
		}
	}

	/// <summary>
	/// Fills the interior of an ellipse using the specified color.
	/// </summary>
	/// <param name="bounds">The <see cref="Rectangle"/> structure that defines the bounds of the ellipse.</param>
	/// <param name="color">The <see cref="Color"/> to fill with.</param>
	public void FillEllipse(Rectangle bounds, Color color) {
		if (!HasAlpha(color)) {
			// Create the pen
			var gdiPen = CreateGDIPen(System.Drawing.Drawing2D.DashStyle.Solid, 1f, color);
			var previousPen = NativeMethods.SelectObject(hdc, gdiPen);

			try {
				// Create the brush
				var gdiBrush = NativeMethods.CreateSolidBrush(System.Drawing.ColorTranslator.ToWin32(color));
				var previousBrush = NativeMethods.SelectObject(hdc, gdiBrush);

				try {
					NativeMethods.Ellipse(hdc, bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
				}
				finally {
					// Select the previous brush back in
					NativeMethods.SelectObject(hdc, previousBrush);

					// Cleanup
					NativeMethods.DeleteObject(gdiBrush);
				}
			}
			finally {
				// Select previous pen back in
				NativeMethods.SelectObject(hdc, previousPen);

				// Cleanup
				NativeMethods.DeleteObject(gdiPen);
			}
		}
	}

	/// <summary>
	/// Fills the interior of a geometry using the specified color.
	/// </summary>
	/// <param name="location">A <see cref="Point"/> that specifies how much to offset the path during the fill.</param>
	/// <param name="geometry">The <see cref="GraphicsPath"/> to fill.</param>
	/// <param name="color">A <see cref="Color"/> that represents the color to fill with.</param>
	public void FillGeometry(Point location, GraphicsPath geometry, Color color) {
		if (!HasAlpha(color)) {
			// Create the pen
			var gdiPen = CreateGDIPen(System.Drawing.Drawing2D.DashStyle.Solid, 1f, color);
			var previousPen = NativeMethods.SelectObject(hdc, gdiPen);

			try {
				// Create the brush
				var gdiBrush = NativeMethods.CreateSolidBrush(System.Drawing.ColorTranslator.ToWin32(color));
				var previousBrush = NativeMethods.SelectObject(hdc, gdiBrush);

				try {
					DrawAndFillPathAsPolyBezier(location, geometry);
					NativeMethods.FillPath(hdc);
				}
				finally {
					NativeMethods.SelectObject(hdc, previousBrush);
					NativeMethods.DeleteObject(gdiBrush);
				}
			}
			finally {
				// Select previous pen back in
				NativeMethods.SelectObject(hdc, previousPen);

				// Cleanup
				NativeMethods.DeleteObject(gdiPen);
			}
		}
	}

	/// <summary>
	/// Fills the interior of a rectangle using the specified color.
	/// </summary>
	/// <param name="bounds">The <see cref="Rectangle"/> structure that defines the bounds of the rectangle.</param>
	/// <param name="color">The <see cref="Color"/> to fill with.</param>
	public void FillRectangle(Rectangle bounds, Color color) {
		if (HasAlpha(color))
			return;

		var gdiBrush = NativeMethods.CreateSolidBrush(System.Drawing.ColorTranslator.ToWin32(color));

		try {
			// FillRect uses no pen. Its right and bottom edges are excluded from the fill.
			NativeMethods.FillRect(hdc, new NativeMethods.RECT(bounds), gdiBrush);
		}
		finally {
			NativeMethods.DeleteObject(gdiBrush);
		}
	}

	/// <summary>
	/// Fills the interior of a rounded rectangle using the specified color.
	/// </summary>
	/// <param name="bounds">A <see cref="Rectangle"/> that represents the bounds of the rounded rectangle.</param>
	/// <param name="radius">The radius of the ellipse defining the rounded corners.</param>
	/// <param name="color">A <see cref="Color"/> structure that represents the color to fill with.</param>
	public void FillRoundedRectangle(Rectangle bounds, float radius, Color color) {
		if (!HasAlpha(color)) {
			// Create the pen
			var gdiPen = CreateGDIPen(System.Drawing.Drawing2D.DashStyle.Solid, 1f, color);
			var previousPen = NativeMethods.SelectObject(hdc, gdiPen);

			try {
				// Create the brush
				var gdiBrush = NativeMethods.CreateSolidBrush(System.Drawing.ColorTranslator.ToWin32(color));
				var previousBrush = NativeMethods.SelectObject(hdc, gdiBrush);

				try {
					// The diameter is derived the same way as in DrawRoundedRectangle, so filled
					// and outlined corners match.
					var ellipseWidth = (int)(radius * 2f);
					NativeMethods.RoundRect(hdc, bounds.X, bounds.Y, bounds.Right, bounds.Bottom, ellipseWidth, ellipseWidth);
				}
				finally {
					// Select the previous brush back in
					NativeMethods.SelectObject(hdc, previousBrush);

					// Cleanup
					NativeMethods.DeleteObject(gdiBrush);
				}
			}
			finally {
				// Select previous pen back in
				NativeMethods.SelectObject(hdc, previousPen);

				// Cleanup
				NativeMethods.DeleteObject(gdiPen);
			}
		}
	}

	/// <summary>
	/// Retrieves a list of font names to fall back on when the <see cref="FontData"/> doesn't contain the specified character.
	/// </summary>
	/// <param name="fontData">The <see cref="FontData"/> to search.</param>
	/// <param name="ch">The character.</param>
	/// <returns>
	/// A list of strings containing font names.
	/// </returns>
	public IEnumerable<string> GetFallbackFonts(FontData fontData, int ch) {
		// The repository is created on first use and shared by all instances.
		if (fontFamilyMapRepository == null)
			fontFamilyMapRepository = FontFamilyMapRepository.Create();

		// Font-linking names are yielded first, then names chosen for the character. The two lists
		// may repeat names.
		foreach (var fontFamilyName in fontFamilyMapRepository.GetFontFamiliesNamesFromFontLinking(fontData))
			yield return fontFamilyName;

		foreach (var fontFamilyName in fontFamilyMapRepository.GetFontFamiliesNamesForCharacter(ch))
			yield return fontFamilyName;
	}

	/// <summary>
	/// Measures the specified string.
	/// </summary>
	/// <param name="text">The text to measure.</param>
	/// <returns>
	/// The width and height, in pixels, of the text.
	/// </returns>
	public Size MeasureText(string text) {
		// The text is measured in the font currently selected into the device context, in logical
		// units. A null text throws.
		var textSize = new Size();
		NativeMethods.GetTextExtentPoint32(hdc, text, text.Length, ref textSize);
		return textSize;
	}

	/// <summary>
	/// Sets the clipping rectangle.
	/// </summary>
	/// <param name="newClipBounds">The <see cref="Rectangle"/>.</param>
	public void SetClip(Rectangle newClipBounds) {
		clipBounds = newClipBounds;

		// Clip regions use device units and ignore the world transform, so the rectangle is scaled
		// here. For example, at scale 6, X = 10 becomes 60. ClipBounds keeps the unscaled value.
		newClipBounds = new Rectangle(
			(int)(newClipBounds.X * scale),
			(int)(newClipBounds.Y * scale),
			(int)(newClipBounds.Width * scale),
			(int)(newClipBounds.Height * scale)
		);

		var hrgn = NativeMethods.CreateRectRgn(newClipBounds.X, newClipBounds.Y, newClipBounds.Right, newClipBounds.Bottom);
		NativeMethods.SelectClipRgn(hdc, hrgn);

		// The old region is deleted only after the new one is selected. Only the latest region is
		// owned, and it is freed on release.
		if (newClipRegion != IntPtr.Zero)
			NativeMethods.DeleteObject(newClipRegion);
		newClipRegion = hrgn;
	}

	/// <summary>
	/// Sets the text font.
	/// </summary>
	/// <param name="fontData">The <see cref="FontData"/> to set.</param>
	public void SetFont(FontData fontData) {
		// This compares references, so reselecting the same FontData does nothing. A different
		// FontData with an equal font is still selected.
		if (previousFontData != fontData) {
			previousFontData = fontData;
			var result = NativeMethods.SelectObject(hdc, fontData.HFont);
			// Only the first replaced font is kept, because that is the one to restore on release.
			if ((previousHFont == IntPtr.Zero))
				previousHFont = result;
		}
	}

	/// <summary>
	/// Sets the text color.
	/// </summary>
	/// <param name="color">The <see cref="Color"/> to set.</param>
	public void SetTextColor(Color color) {
		// The field starts as Color.Empty, so the first call always sets the device color.
		if (previousTextColor != color) {
			previousTextColor = color;
			NativeMethods.SetTextColor(hdc, System.Drawing.ColorTranslator.ToWin32(color));
		}
	}

	/// <summary>
	/// This fills in break opportunities for one run. It returns true only when ScriptBreak reports
	/// S_OK.
	/// </summary>
	public static bool TextBreak(string runText, int runTextLength, NativeMethods.SCRIPT_ANALYSIS analysis, List<NativeMethods.SCRIPT_LOGATTR> charLogicalAttributes) {
		// One logical attribute is produced per character. They are appended after whatever the
		// list already holds.
		var charLogicalAttributesArray = new NativeMethods.SCRIPT_LOGATTR[runTextLength];
		var result = NativeMethods.ScriptBreak(runText, runTextLength, ref analysis, charLogicalAttributesArray) == 0;

		charLogicalAttributes.AddRange(charLogicalAttributesArray);

		return result;
	}

	/// <summary>
	/// Itemizes the specified text into script runs.
	/// </summary>
	/// <param name="text">The text to itemize.</param>
	/// <param name="itemArray">The resulting script items.</param>
	/// <param name="scriptTagArray">The resulting OpenType script tags.</param>
	/// <returns><c>true</c> if the itemization succeeded; otherwise, <c>false</c>.</returns>
	public static bool TextItemize(string text, out NativeMethods.SCRIPT_ITEM[] itemArray, out NativeMethods.OPENTYPE_TAG[] scriptTagArray) {
		// The length comes from the string, so a null text throws here.
		var cInChars = text.Length;

		// Set up and initialize the script control and state structures;
		// these become an integral part of itemization
		var scriptControl = new NativeMethods.SCRIPT_CONTROL();
		var scriptState = new NativeMethods.SCRIPT_STATE();

		var kMaxRunCount = 16;
		uint retval;

		itemArray = null;
		scriptTagArray = null;

		// This loop may have to execute multiple times if there are lots of
		// different runs in the input text.
		while (true) {
			// There is one more item slot than the run count passed in, because itemization writes
			// a closing item. With 16 slots, up to 15 runs fit, each with one tag.
			Array.Resize(ref itemArray, kMaxRunCount);
			Array.Resize(ref scriptTagArray, kMaxRunCount - 1);

			retval = NativeMethods.ScriptItemizeOpenType(text, cInChars, kMaxRunCount - 1, ref scriptControl, ref scriptState, itemArray, scriptTagArray, out var cItems);

			switch (retval) {
				case NativeMethods.S_OK:
					// Resize the items and tags arrays to reflect the actual number of items
					// returned in the results of ScriptItemizeOpenType
					Array.Resize(ref itemArray, cItems + 1);
					Array.Resize(ref scriptTagArray, cItems);
					return true;
				case NativeMethods.E_OUTOFMEMORY:
					// Output buffers are too small - increase each by factor of 2 and redo
					kMaxRunCount *= 2;
					break;
				default:
					// unexpected error case
					return false;
			}
		}
	}

	/// <summary>
	/// This computes the visual order of a line's runs. The map is null when the visual order
	/// matches the logical order.
	/// </summary>
	public static void TextLayout(IList<TextLayoutLineRun> runItems, bool hasHardLineBreak, out int[] visualToLogical) {
		var runCount = runItems.Count;

		// Initialize the visualToLogicalMap explicitly, as ScriptLayout won't initialize it if no flip is required.
		visualToLogical = new int[runCount];

		var levels = new byte[runCount];

		// Each run's embedding level comes from its script analysis. ScriptLayout derives the
		// visual order from these levels.
		for (var i = 0; i < runCount; i++)
			levels[i] = runItems[i].Analysis.s.BidiLevel;

		// A trailing hard line break takes no part in bidi reordering. It is pinned as the last
		// visual run afterwards.
		NativeMethods.ScriptLayout(runCount - (hasHardLineBreak ? 1 : 0), levels, visualToLogical, null);

		if (hasHardLineBreak)
			visualToLogical[runCount - 1] = runCount - 1;

		// If no runs were reordered, clear the map so callers can use the logical order
		var swapped = false;
		for (var i = 0; i < runCount; i++)
			if (visualToLogical[i] != i) {
				swapped = true;
				break;
			}

		if (!swapped)
			visualToLogical = null;
	}

	/// <summary>
	/// This draws a range of glyphs starting at startGlyphIndex, using the font and color set
	/// through SetFont and SetTextColor. It returns true only on S_OK.
	/// </summary>
	public bool TextOut(Rectangle bounds, ref IntPtr scriptCache, NativeMethods.SCRIPT_ANALYSIS analysis, int startGlyphIndex, int glyphCount, ushort[] glyphs, int[] glyphAdvanceWidths, NativeMethods.GOFFSET[] glyphOffsets) {
		// Text with partial alpha is drawn into an offscreen 32-bit DIB of the bounds' size, then
		// blended back with a constant alpha. Color.Empty and opaque colors take the direct path
		// below.
		if (previousTextColor.A < 255 && !previousTextColor.IsEmpty) {
			var bitmapInfo = new NativeMethods.BITMAPINFO();
			bitmapInfo.biSize = Marshal.SizeOf(bitmapInfo);

			bitmapInfo.biWidth = bounds.Width;
			bitmapInfo.biHeight = bounds.Height;
			bitmapInfo.biPlanes = 1;
			bitmapInfo.biBitCount = 32;

			var renderHdc = NativeMethods.CreateCompatibleDC(this.hdc);

			NativeMethods.SetBkMode(renderHdc, NativeMethods.TRANSPARENT);

			var renderDIB = NativeMethods.CreateDIBSection(this.hdc, ref bitmapInfo, 0, out _, IntPtr.Zero, 0);
			var previousBitmap = NativeMethods.SelectObject(renderHdc, renderDIB);
			try {
				// The destination pixels are copied in first, so areas the text doesn't touch
				// blend onto themselves and stay as they were. Only the glyph pixels change.
				NativeMethods.BitBlt(renderHdc, 0, 0, bounds.Width, bounds.Height, this.hdc, bounds.X, bounds.Y, NativeMethods.SRCCOPY);

				if (previousFontData != null)
					NativeMethods.SelectObject(renderHdc, previousFontData.HFont);

				NativeMethods.SetTextColor(renderHdc, System.Drawing.ColorTranslator.ToWin32(previousTextColor));
				// Offscreen coordinates start at the bounds' origin, so the text is drawn at 0,0
				// here and placed by AlphaBlend.
				var result = NativeMethods.ScriptTextOut(renderHdc, ref scriptCache, 0, 0, 0, IntPtr.Zero, ref analysis, IntPtr.Zero, 0, ref glyphs[startGlyphIndex], glyphCount, ref glyphAdvanceWidths[startGlyphIndex], IntPtr.Zero, ref glyphOffsets[startGlyphIndex]) == 0;

				// The whole offscreen block is blended with the text color's alpha. For example, A
				// = 128 gives about half coverage.
				var blendFunction = new NativeMethods.BLENDFUNCTION { SourceConstantAlpha = previousTextColor.A };

				NativeMethods.AlphaBlend(this.hdc, bounds.X, bounds.Y, bounds.Width, bounds.Height, renderHdc, 0, 0, bounds.Width, bounds.Height, blendFunction);

				// The offscreen DC is deleted in the finally block, so this selection only applies
				// to that DC.
				if (previousHFont != IntPtr.Zero)
					NativeMethods.SelectObject(renderHdc, previousHFont);

				return result;
			}
			finally {
				NativeMethods.SelectObject(renderHdc, previousBitmap);
				NativeMethods.DeleteObject(renderDIB);
				NativeMethods.DeleteDC(renderHdc);
			}
		}
		else {
			// The opaque path draws straight onto the device at the bounds' top-left.
			var result = NativeMethods.ScriptTextOut(this.hdc, ref scriptCache, bounds.X, bounds.Y, 0, IntPtr.Zero, ref analysis, IntPtr.Zero, 0, ref glyphs[startGlyphIndex], glyphCount, ref glyphAdvanceWidths[startGlyphIndex], IntPtr.Zero, ref glyphOffsets[startGlyphIndex]) == 0;

			return result;
		}
	}

	/// <summary>
	/// This computes advances and offsets for the shaped glyphs of one run and appends them to the
	/// caller's lists.
	/// </summary>
	public bool TextPlace(ref IntPtr scriptCache, string runText, int runTextLength, NativeMethods.SCRIPT_ANALYSIS analysis, NativeMethods.OPENTYPE_TAG scriptTag, ushort[] runLogicalClusters, NativeMethods.SCRIPT_CHARPROP[] runCharProps, ushort[] runGlyphs, NativeMethods.SCRIPT_GLYPHPROP[] runGlyphProps, List<int> glyphAdvanceWidths, List<NativeMethods.GOFFSET> glyphOffsets) {
		var glyphCount = runGlyphs.Length;
		var runGlyphAdvanceWidths = new int[glyphCount];
		var runGlyphOffsets = new NativeMethods.GOFFSET[glyphCount];

		var absWidth = new NativeMethods.ABC();

		// The same tag is passed as both script and language tag. The ABC width result is not
		// used.
		var result = NativeMethods.ScriptPlaceOpenType(
				this.hdc,
				ref scriptCache,
				ref analysis,
				scriptTag,
				scriptTag,
				null,
				null,
				0,
				runText,
				runLogicalClusters,
				runCharProps,
				runTextLength,
				runGlyphs,
				runGlyphProps,
				glyphCount,
				runGlyphAdvanceWidths,
				runGlyphOffsets,
				ref absWidth) == 0;

		// The results are appended even when placing fails, so the lists grow by the glyph count
		// either way.
		glyphAdvanceWidths.AddRange(runGlyphAdvanceWidths);
		glyphOffsets.AddRange(runGlyphOffsets);
		return result;
	}

	/// <summary>
	/// This shapes one run into glyphs, growing the buffers until they fit. It reports a missing
	/// font either from Uniscribe or when a default glyph appears.
	/// </summary>
	public TextShapeResult TextShape(ref IntPtr scriptCache, string runText, int runTextLength, bool setUndefinedFallback, ref NativeMethods.SCRIPT_ANALYSIS analysis, NativeMethods.OPENTYPE_TAG scriptTag, out ushort[] runLogicalClusters, out NativeMethods.SCRIPT_CHARPROP[] runCharProps, out ushort[] runGlyphs, out NativeMethods.SCRIPT_GLYPHPROP[] runGlyphProps) {

		// This first guess at the glyph buffer is 1.5 glyphs per character plus 16. For example,
		// 10 characters give 31 slots.
		var tempglyphCount = runTextLength * 3 / 2 + 16;
		runLogicalClusters = new ushort[runTextLength];
		runCharProps = new NativeMethods.SCRIPT_CHARPROP[runTextLength];
		runGlyphs = new ushort[tempglyphCount];
		runGlyphProps = new NativeMethods.SCRIPT_GLYPHPROP[tempglyphCount];

		// This changes the caller's analysis through ref, so later placing and drawing use the
		// same undefined-script setting.
		if (setUndefinedFallback)
			analysis.SetUndefinedScript();

		do {
			// On S_OK, the out value holds the number of glyphs actually produced, and the arrays
			// are trimmed to it below.
			var hr = NativeMethods.ScriptShapeOpenType(this.hdc, ref scriptCache, ref analysis, scriptTag, scriptTag, null, null, 0, runText, runTextLength, tempglyphCount, runLogicalClusters, runCharProps, runGlyphs, runGlyphProps, out var glyphsProduced);
			switch (hr) {
				// The return codes are compared as unsigned values, as the function returns the
				// HRESULT as a uint.
				case NativeMethods.E_OUTOFMEMORY:
								 // Out of buffer space. Simply increment the buffer size.
					tempglyphCount *= 2;
					Array.Resize(ref runGlyphs, tempglyphCount);
					Array.Resize(ref runGlyphProps, tempglyphCount);
					break;
				case NativeMethods.E_PENDING:
					return TextShapeResult.Fail;
				case NativeMethods.USP_E_SCRIPT_NOT_IN_FONT:
					return TextShapeResult.MissingFont;
				case NativeMethods.S_OK:
					tempglyphCount = glyphsProduced;
					Array.Resize(ref runGlyphs, tempglyphCount);
					Array.Resize(ref runGlyphProps, tempglyphCount);

					// The font properties supply the default glyph, which is the glyph the font
					// uses for characters it lacks.
					NativeMethods.ScriptGetFontProperties(this.hdc, ref scriptCache, out var sfp);

					// Check if glyphs were found, but fallback didn't occur
					for (var i = 0; i < tempglyphCount; i++)
						if (runGlyphs[i] == sfp.wgDefault)
							return TextShapeResult.MissingFont;

					return TextShapeResult.Success;
				default:
					return TextShapeResult.Fail;
			}
		}
		while (true);
	}

	#endregion
	#endregion

}
