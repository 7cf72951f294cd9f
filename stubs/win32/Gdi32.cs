using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;

namespace QuaneniaSoftware.Win32.StandIn
{

	/// <summary>
	/// A stand-in for gdi32 on Linux. A device context is either the HDC that Mono's <see cref="Graphics.GetHdc()"/>
	/// hands out (drawn on through <see cref="Graphics.FromHdc(IntPtr)"/>) or a memory DC made here (drawn on through the
	/// bitmap selected into it). Pens, brushes, regions and bitmaps are System.Drawing objects kept in a handle table; a
	/// font handle is the one <see cref="Font.ToHfont()"/> hands out, read back through libgdiplus.
	/// </summary>
	public static unsafe class Gdi32
	{

		private const int BLACK_PEN = 7;
		private const int DEFAULT_GUI_FONT = 17;
		private const int NULL_BRUSH = 5;
		private const int NULL_PEN = 8;
		private const int GM_ADVANCED = 2;
		private const int MWT_IDENTITY = 1;
		private const int PS_NULL = 5;
		private const int SRCCOPY = 0x00CC0020;
		private const int WHITE_BRUSH = 0;
		private const uint GDI_ERROR = 0xFFFFFFFF;

		/// <summary>
		/// The state of one device context.
		/// </summary>
		internal sealed class DeviceContext
		{
			public IntPtr Brush = GetStockObject(WHITE_BRUSH);
			public IntPtr Font = GetStockObject(DEFAULT_GUI_FONT);
			public IntPtr Pen = GetStockObject(BLACK_PEN);
			public IntPtr Bitmap;
			public Region Clip;
			public Matrix Transform;
			public int GraphicsMode = 1;
			public int BkMode = 2;
			public Color TextColor = Color.Black;
			public Point Position;
			public GraphicsPath Path;
			public bool IsMemory;
			public Graphics Owned;
		}

		private sealed class GdiPen
		{
			public int Style;
			public int Width;
			public Color Color;
		}

		private sealed class GdiBrush
		{
			public Color? Color;
		}

		private static readonly Dictionary<IntPtr, DeviceContext> deviceContexts = new Dictionary<IntPtr, DeviceContext>();
		private static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
		private static readonly Dictionary<int, IntPtr> stockObjects = new Dictionary<int, IntPtr>();
		private static readonly Dictionary<IntPtr, Font> foreignFonts = new Dictionary<IntPtr, Font>();
		private static readonly HashSet<IntPtr> foreignRegions = new HashSet<IntPtr>();
		private static readonly Graphics measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
		private static readonly StringFormat measureFormat = CreateMeasureFormat();
		private static long nextHandle = 0x1000;

		[DllImport("gdiplus")]
		private static extern int GdipGetFamily(IntPtr font, out IntPtr family);

		[DllImport("gdiplus", CharSet = CharSet.Unicode)]
		private static extern int GdipGetFamilyName(IntPtr family, StringBuilder name, int language);

		[DllImport("gdiplus")]
		private static extern int GdipDeleteFontFamily(IntPtr family);

		[DllImport("gdiplus")]
		private static extern int GdipGetFontSize(IntPtr font, out float size);

		[DllImport("gdiplus")]
		private static extern int GdipGetFontStyle(IntPtr font, out int style);

		[DllImport("gdiplus")]
		private static extern int GdipGetFontUnit(IntPtr font, out int unit);

		[DllImport("gdiplus")]
		private static extern int GdipCloneRegion(IntPtr region, out IntPtr clone);

		[DllImport("gdiplus")]
		private static extern int GdipDeleteRegion(IntPtr region);

		private static StringFormat CreateMeasureFormat()
		{
			StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			return format;
		}

		private static IntPtr AddObject(object value)
		{
			lock (objects)
			{
				IntPtr handle = new IntPtr(nextHandle += 4);
				objects[handle] = value;
				return handle;
			}
		}

		private static object ObjectOf(IntPtr handle)
		{
			lock (objects)
				return objects.TryGetValue(handle, out object value) ? value : null;
		}

		/// <summary>
		/// Returns the state of a device context; an HDC from Mono's Graphics is taken on when first seen.
		/// </summary>
		internal static DeviceContext ContextOf(IntPtr hdc)
		{
			lock (deviceContexts)
			{
				if (!deviceContexts.TryGetValue(hdc, out DeviceContext context))
					deviceContexts[hdc] = context = new DeviceContext();
				return context;
			}
		}

		/// <summary>
		/// Takes the HDC of a Graphics that the stand-in created and must dispose when the HDC is released.
		/// </summary>
		internal static IntPtr AttachGraphics(Graphics graphics)
		{
			IntPtr hdc = graphics.GetHdc();
			lock (deviceContexts)
				deviceContexts[hdc] = new DeviceContext { Owned = graphics };
			return hdc;
		}

		/// <summary>
		/// Releases an HDC that <see cref="AttachGraphics"/> took.
		/// </summary>
		internal static bool DetachGraphics(IntPtr hdc)
		{
			DeviceContext context;
			lock (deviceContexts)
			{
				if (!deviceContexts.TryGetValue(hdc, out context) || context.Owned == null)
					return false;
				deviceContexts.Remove(hdc);
			}
			context.Owned.ReleaseHdc(hdc);
			context.Owned.Dispose();
			return true;
		}

		/// <summary>
		/// Opens a Graphics on a device context with its clip and world transform, or returns <c>null</c> when a memory
		/// DC has no bitmap to draw on.
		/// </summary>
		internal static Graphics Open(IntPtr hdc)
		{
			DeviceContext context = ContextOf(hdc);
			Graphics graphics;
			if (context.IsMemory)
			{
				Bitmap bitmap = ObjectOf(context.Bitmap) as Bitmap;
				if (bitmap == null)
					return null;
				graphics = Graphics.FromImage(bitmap);
			}
			else
				graphics = Graphics.FromHdc(hdc);
			if (context.Clip != null)
				graphics.Clip = context.Clip;
			if (context.Transform != null && context.GraphicsMode == GM_ADVANCED)
				graphics.Transform = context.Transform;
			return graphics;
		}

		/// <summary>
		/// Returns the System.Drawing font of a font handle.
		/// </summary>
		internal static Font FontOf(IntPtr hfont)
		{
			if (ObjectOf(hfont) is Font font)
				return font;
			lock (foreignFonts)
			{
				if (foreignFonts.TryGetValue(hfont, out font))
					return font;
				// A handle that is not in the table comes from Font.ToHfont, which on Mono is the libgdiplus font itself.
				GdipGetFamily(hfont, out IntPtr family);
				StringBuilder name = new StringBuilder(64);
				GdipGetFamilyName(family, name, 0);
				GdipDeleteFontFamily(family);
				GdipGetFontSize(hfont, out float size);
				GdipGetFontStyle(hfont, out int style);
				GdipGetFontUnit(hfont, out int unit);
				font = new Font(name.ToString(), size, (FontStyle)style, (GraphicsUnit)unit);
				foreignFonts[hfont] = font;
				return font;
			}
		}

		/// <summary>
		/// Measures the width of a string in a font, as System.Drawing lays it out.
		/// </summary>
		internal static float MeasureWidth(string text, Font font)
		{
			if (text.Length == 0)
				return 0f;
			lock (measureGraphics)
				return measureGraphics.MeasureString(text, font, PointF.Empty, measureFormat).Width;
		}

		/// <summary>
		/// Draws a string with its top-left corner at a point, in the device context's font and text colour.
		/// </summary>
		internal static void DrawText(IntPtr hdc, string text, float x, float y)
		{
			DeviceContext context = ContextOf(hdc);
			using (Graphics graphics = Open(hdc))
			using (SolidBrush brush = new SolidBrush(context.TextColor))
				if (graphics != null)
					graphics.DrawString(text, FontOf(context.Font), brush, x, y, measureFormat);
		}

		/// <summary>
		/// Runs a fill on a device context with a brush, unless the brush is hollow.
		/// </summary>
		internal static void Fill(IntPtr hdc, IntPtr brush, Action<Graphics, Brush> fill)
		{
			GdiBrush gdiBrush = ObjectOf(brush) as GdiBrush;
			if (gdiBrush == null || gdiBrush.Color == null)
				return;
			using (Graphics graphics = Open(hdc))
			using (SolidBrush solidBrush = new SolidBrush(gdiBrush.Color.Value))
				if (graphics != null)
					fill(graphics, solidBrush);
		}

		/// <summary>
		/// Draws the outline and fills the inside of a shape with the device context's pen and brush.
		/// </summary>
		private static void DrawShape(IntPtr hdc, Func<GraphicsPath> shape)
		{
			DeviceContext context = ContextOf(hdc);
			using (Graphics graphics = Open(hdc))
			using (GraphicsPath path = shape())
			{
				if (graphics == null)
					return;
				if (ObjectOf(context.Brush) is GdiBrush brush && brush.Color != null)
					using (SolidBrush solidBrush = new SolidBrush(brush.Color.Value))
						graphics.FillPath(solidBrush, path);
				using (Pen pen = PenOf(context.Pen))
					if (pen != null)
						graphics.DrawPath(pen, path);
			}
		}

		private static Pen PenOf(IntPtr handle)
		{
			GdiPen gdiPen = ObjectOf(handle) as GdiPen;
			if (gdiPen == null || gdiPen.Style == PS_NULL)
				return null;
			Pen pen = new Pen(gdiPen.Color, Math.Max(1, gdiPen.Width));
			switch (gdiPen.Style)
			{
				case 1: pen.DashStyle = DashStyle.Dash; break;
				case 2: pen.DashStyle = DashStyle.Dot; break;
				case 3: pen.DashStyle = DashStyle.DashDot; break;
				case 4: pen.DashStyle = DashStyle.DashDotDot; break;
				case 8: pen.DashPattern = new float[] { 1f, 1f }; break;
			}
			return pen;
		}

		public delegate IntPtr CreateCompatibleDCHandler(IntPtr hdc);

		/// <summary>
		/// Creates a memory device context; drawing on it needs a bitmap selected into it.
		/// </summary>
		public static IntPtr CreateCompatibleDC(IntPtr hdc)
		{
			IntPtr memoryDC = AddObject(null);
			lock (deviceContexts)
				deviceContexts[memoryDC] = new DeviceContext { IsMemory = true };
			return memoryDC;
		}

		public delegate bool DeleteDCHandler(IntPtr hdc);

		/// <summary>
		/// Deletes a memory device context.
		/// </summary>
		public static bool DeleteDC(IntPtr hdc)
		{
			lock (deviceContexts)
				deviceContexts.Remove(hdc);
			lock (objects)
				objects.Remove(hdc);
			return true;
		}

		public delegate IntPtr CreateDIBSectionHandler(IntPtr hdc, IntPtr info, int usage, IntPtr bits, IntPtr section, int offset);

		/// <summary>
		/// Creates a 32-bit bitmap, transparent at first, of the size the BITMAPINFO header gives; its bits are not
		/// handed out.
		/// </summary>
		public static IntPtr CreateDIBSection(IntPtr hdc, IntPtr info, int usage, IntPtr bits, IntPtr section, int offset)
		{
			int* header = (int*)info;
			if (bits != IntPtr.Zero)
				*(IntPtr*)bits = IntPtr.Zero;
			if (header[1] <= 0 || header[2] == 0)
				return IntPtr.Zero;
			return AddObject(new Bitmap(header[1], Math.Abs(header[2]), PixelFormat.Format32bppArgb));
		}

		public delegate IntPtr CreateCompatibleBitmapHandler(IntPtr hdc, int cx, int cy);

		/// <summary>
		/// Creates a 32-bit bitmap of a size, to select into a memory DC.
		/// </summary>
		public static IntPtr CreateCompatibleBitmap(IntPtr hdc, int cx, int cy)
		{
			return cx > 0 && cy > 0 ? AddObject(new Bitmap(cx, cy, PixelFormat.Format32bppArgb)) : IntPtr.Zero;
		}

		public delegate IntPtr CreatePenHandler(int style, int width, int color);

		/// <summary>
		/// Creates a pen of a style, width and COLORREF colour.
		/// </summary>
		public static IntPtr CreatePen(int style, int width, int color)
		{
			return AddObject(new GdiPen { Style = style & 0xF, Width = width, Color = ColorTranslator.FromWin32(color) });
		}

		public delegate IntPtr ExtCreatePenHandler(int style, int width, IntPtr brush, int count, IntPtr styles);

		/// <summary>
		/// Creates a pen whose colour is the LOGBRUSH's.
		/// </summary>
		public static IntPtr ExtCreatePen(int style, int width, IntPtr brush, int count, IntPtr styles)
		{
			return CreatePen(style, width, ((int*)brush)[1]);
		}

		public delegate IntPtr CreateSolidBrushHandler(int color);

		/// <summary>
		/// Creates a brush of a COLORREF colour.
		/// </summary>
		public static IntPtr CreateSolidBrush(int color)
		{
			return AddObject(new GdiBrush { Color = ColorTranslator.FromWin32(color) });
		}

		public delegate IntPtr CreateRectRgnHandler(int left, int top, int right, int bottom);

		/// <summary>
		/// Creates a rectangular region.
		/// </summary>
		public static IntPtr CreateRectRgn(int left, int top, int right, int bottom)
		{
			return AddObject(new Region(System.Drawing.Rectangle.FromLTRB(left, top, right, bottom)));
		}

		public delegate bool DeleteObjectHandler(IntPtr handle);

		/// <summary>
		/// Deletes a pen, brush, region or bitmap; a font handle belongs to its Font, which frees it.
		/// </summary>
		public static bool DeleteObject(IntPtr handle)
		{
			object value;
			lock (objects)
			{
				if (stockObjects.ContainsValue(handle))
					return true;
				if (objects.TryGetValue(handle, out value))
					objects.Remove(handle);
			}
			(value as IDisposable)?.Dispose();
			lock (foreignFonts)
				if (foreignFonts.TryGetValue(handle, out Font font))
				{
					foreignFonts.Remove(handle);
					font.Dispose();
				}
			lock (foreignRegions)
				if (foreignRegions.Remove(handle))
					GdipDeleteRegion(handle);
			return true;
		}

		public delegate IntPtr GetStockObjectHandler(int index);

		/// <summary>
		/// Returns a stock brush, pen or font.
		/// </summary>
		public static IntPtr GetStockObject(int index)
		{
			lock (objects)
			{
				if (stockObjects.TryGetValue(index, out IntPtr handle))
					return handle;
				object value = null;
				if (index >= 0 && index <= 4)
					value = new GdiBrush { Color = Color.FromArgb(new[] { 255, 192, 128, 64, 0 }[index], new[] { 255, 192, 128, 64, 0 }[index], new[] { 255, 192, 128, 64, 0 }[index]) };
				else if (index == NULL_BRUSH)
					value = new GdiBrush();
				else if (index >= 6 && index <= NULL_PEN)
					value = new GdiPen { Style = index == NULL_PEN ? PS_NULL : 0, Width = 1, Color = index == 6 ? Color.White : Color.Black };
				else if (index >= 10 && index <= DEFAULT_GUI_FONT)
					value = SystemFonts.DefaultFont;
				handle = AddObject(value);
				stockObjects[index] = handle;
				return handle;
			}
		}

		public delegate IntPtr SelectObjectHandler(IntPtr hdc, IntPtr handle);

		/// <summary>
		/// Selects a pen, brush, font, bitmap or region into a device context and returns the one it replaces.
		/// </summary>
		public static IntPtr SelectObject(IntPtr hdc, IntPtr handle)
		{
			DeviceContext context = ContextOf(hdc);
			IntPtr previous;
			object value = ObjectOf(handle);
			if (value is GdiPen)
			{
				previous = context.Pen;
				context.Pen = handle;
			}
			else if (value is GdiBrush)
			{
				previous = context.Brush;
				context.Brush = handle;
			}
			else if (value is Bitmap)
			{
				previous = context.Bitmap;
				context.Bitmap = handle;
			}
			else if (value is Region)
			{
				SelectClipRgn(hdc, handle);
				return new IntPtr(3);
			}
			else if (value is Font || handle != IntPtr.Zero)
			{
				previous = context.Font;
				context.Font = handle;
			}
			else
				return IntPtr.Zero;
			return previous;
		}

		public delegate int SelectClipRgnHandler(IntPtr hdc, IntPtr rgn);

		/// <summary>
		/// Sets a copy of a region as the clip of a device context; zero removes the clip.
		/// </summary>
		public static int SelectClipRgn(IntPtr hdc, IntPtr rgn)
		{
			DeviceContext context = ContextOf(hdc);
			context.Clip?.Dispose();
			context.Clip = null;
			if (rgn == IntPtr.Zero)
				return 1;
			if (ObjectOf(rgn) is Region region)
				context.Clip = region.Clone();
			else
			{
				// Any other handle is a libgdiplus region that Mono's Region.GetHrgn handed out.
				lock (foreignRegions)
					foreignRegions.Add(rgn);
				GdipCloneRegion(rgn, out IntPtr clone);
				context.Clip = Region.FromHrgn(clone);
			}
			return 3;
		}

		public delegate int SetBkModeHandler(IntPtr hdc, int mode);

		/// <summary>
		/// Sets the background mode and returns the previous one.
		/// </summary>
		public static int SetBkMode(IntPtr hdc, int mode)
		{
			DeviceContext context = ContextOf(hdc);
			int previous = context.BkMode;
			context.BkMode = mode;
			return previous;
		}

		public delegate int SetTextColorHandler(IntPtr hdc, int color);

		/// <summary>
		/// Sets the text colour and returns the previous one.
		/// </summary>
		public static int SetTextColor(IntPtr hdc, int color)
		{
			DeviceContext context = ContextOf(hdc);
			int previous = ColorTranslator.ToWin32(context.TextColor);
			context.TextColor = ColorTranslator.FromWin32(color);
			return previous;
		}

		public delegate int SetGraphicsModeHandler(IntPtr hdc, int mode);

		/// <summary>
		/// Sets the graphics mode; the world transform applies in the advanced mode only.
		/// </summary>
		public static int SetGraphicsMode(IntPtr hdc, int mode)
		{
			DeviceContext context = ContextOf(hdc);
			int previous = context.GraphicsMode;
			context.GraphicsMode = mode;
			return previous;
		}

		public delegate bool SetWorldTransformHandler(IntPtr hdc, IntPtr xform);

		/// <summary>
		/// Sets the world transform from an XFORM.
		/// </summary>
		public static bool SetWorldTransform(IntPtr hdc, IntPtr xform)
		{
			float* f = (float*)xform;
			ContextOf(hdc).Transform = new Matrix(f[0], f[1], f[2], f[3], f[4], f[5]);
			return true;
		}

		public delegate bool ModifyWorldTransformHandler(IntPtr hdc, IntPtr xform, int mode);

		/// <summary>
		/// Resets the world transform (MWT_IDENTITY) or multiplies it by an XFORM.
		/// </summary>
		public static bool ModifyWorldTransform(IntPtr hdc, IntPtr xform, int mode)
		{
			DeviceContext context = ContextOf(hdc);
			if (mode == MWT_IDENTITY)
				context.Transform = null;
			else
			{
				float* f = (float*)xform;
				Matrix matrix = context.Transform ?? new Matrix();
				matrix.Multiply(new Matrix(f[0], f[1], f[2], f[3], f[4], f[5]), mode == 2 ? MatrixOrder.Prepend : MatrixOrder.Append);
				context.Transform = matrix;
			}
			return true;
		}

		public delegate bool BeginPathHandler(IntPtr hdc);

		/// <summary>
		/// Starts collecting a path from the line calls that follow.
		/// </summary>
		public static bool BeginPath(IntPtr hdc)
		{
			ContextOf(hdc).Path = new GraphicsPath();
			return true;
		}

		public delegate bool CloseFigureHandler(IntPtr hdc);

		/// <summary>
		/// Closes the figure of the path being collected.
		/// </summary>
		public static bool CloseFigure(IntPtr hdc)
		{
			ContextOf(hdc).Path?.CloseFigure();
			return true;
		}

		public delegate bool EndPathHandler(IntPtr hdc);

		/// <summary>
		/// Ends the path; it stays selected until it is stroked or filled.
		/// </summary>
		public static bool EndPath(IntPtr hdc)
		{
			return ContextOf(hdc).Path != null;
		}

		public delegate bool StrokePathHandler(IntPtr hdc);

		/// <summary>
		/// Draws the outline of the path with the pen.
		/// </summary>
		public static bool StrokePath(IntPtr hdc)
		{
			DeviceContext context = ContextOf(hdc);
			GraphicsPath path = context.Path;
			context.Path = null;
			if (path == null)
				return false;
			using (path)
			using (Graphics graphics = Open(hdc))
			using (Pen pen = PenOf(context.Pen))
				if (graphics != null && pen != null)
					graphics.DrawPath(pen, path);
			return true;
		}

		public delegate bool FillPathHandler(IntPtr hdc);

		/// <summary>
		/// Fills the inside of the path with the brush.
		/// </summary>
		public static bool FillPath(IntPtr hdc)
		{
			DeviceContext context = ContextOf(hdc);
			GraphicsPath path = context.Path;
			context.Path = null;
			if (path == null)
				return false;
			using (path)
				DrawShape(hdc, () => (GraphicsPath)path.Clone());
			return true;
		}

		public delegate bool MoveToExHandler(IntPtr hdc, int x, int y, IntPtr point);

		/// <summary>
		/// Moves the current position; in a path it starts a new figure.
		/// </summary>
		public static bool MoveToEx(IntPtr hdc, int x, int y, IntPtr point)
		{
			DeviceContext context = ContextOf(hdc);
			if (point != IntPtr.Zero)
				*(Point*)point = context.Position;
			context.Position = new Point(x, y);
			context.Path?.StartFigure();
			return true;
		}

		public delegate bool LineToHandler(IntPtr hdc, int x, int y);

		/// <summary>
		/// Draws a line with the pen from the current position, or adds it to the path being collected.
		/// </summary>
		public static bool LineTo(IntPtr hdc, int x, int y)
		{
			DeviceContext context = ContextOf(hdc);
			Point from = context.Position;
			context.Position = new Point(x, y);
			if (context.Path != null)
			{
				context.Path.AddLine(from, context.Position);
				return true;
			}
			using (Graphics graphics = Open(hdc))
			using (Pen pen = PenOf(context.Pen))
				if (graphics != null && pen != null)
					graphics.DrawLine(pen, from, context.Position);
			return true;
		}

		public delegate void RectangleHandler(IntPtr hdc, int left, int top, int right, int bottom);

		/// <summary>
		/// Draws a rectangle, right and bottom edges excluded, with the pen and brush.
		/// </summary>
		public static void Rectangle(IntPtr hdc, int left, int top, int right, int bottom)
		{
			DrawShape(hdc, () =>
			{
				GraphicsPath path = new GraphicsPath();
				path.AddRectangle(System.Drawing.Rectangle.FromLTRB(left, top, right - 1, bottom - 1));
				return path;
			});
		}

		public delegate void EllipseHandler(IntPtr hdc, int left, int top, int right, int bottom);

		/// <summary>
		/// Draws an ellipse inside a rectangle with the pen and brush.
		/// </summary>
		public static void Ellipse(IntPtr hdc, int left, int top, int right, int bottom)
		{
			DrawShape(hdc, () =>
			{
				GraphicsPath path = new GraphicsPath();
				path.AddEllipse(System.Drawing.Rectangle.FromLTRB(left, top, right - 1, bottom - 1));
				return path;
			});
		}

		public delegate void RoundRectHandler(IntPtr hdc, int left, int top, int right, int bottom, int width, int height);

		/// <summary>
		/// Draws a rectangle with corners rounded by ellipses of the given size, with the pen and brush.
		/// </summary>
		public static void RoundRect(IntPtr hdc, int left, int top, int right, int bottom, int width, int height)
		{
			DrawShape(hdc, () =>
			{
				GraphicsPath path = new GraphicsPath();
				float r = right - 1, b = bottom - 1;
				float w = Math.Max(1, Math.Min(width, r - left)), h = Math.Max(1, Math.Min(height, b - top));
				path.AddArc(left, top, w, h, 180, 90);
				path.AddArc(r - w, top, w, h, 270, 90);
				path.AddArc(r - w, b - h, w, h, 0, 90);
				path.AddArc(left, b - h, w, h, 90, 90);
				path.CloseFigure();
				return path;
			});
		}

		public delegate bool BitBltHandler(IntPtr hdc, int x, int y, int cx, int cy, IntPtr source, int sx, int sy, int rop);

		/// <summary>
		/// Copies a block of pixels from the bitmap of a memory DC. An HDC of a Graphics cannot be read back, so a
		/// copy from it leaves the destination as it is.
		/// </summary>
		public static bool BitBlt(IntPtr hdc, int x, int y, int cx, int cy, IntPtr source, int sx, int sy, int rop)
		{
			return Blend(hdc, x, y, cx, cy, source, sx, sy, cx, cy, 255, rop == SRCCOPY);
		}

		public delegate bool GdiAlphaBlendHandler(IntPtr hdc, int x, int y, int cx, int cy, IntPtr source, int sx, int sy, int scx, int scy, int blend);

		/// <summary>
		/// Draws a block of a memory DC's bitmap with the BLENDFUNCTION's constant alpha.
		/// </summary>
		public static bool GdiAlphaBlend(IntPtr hdc, int x, int y, int cx, int cy, IntPtr source, int sx, int sy, int scx, int scy, int blend)
		{
			return Blend(hdc, x, y, cx, cy, source, sx, sy, scx, scy, (blend >> 16) & 0xFF, false);
		}

		private static bool Blend(IntPtr hdc, int x, int y, int cx, int cy, IntPtr source, int sx, int sy, int scx, int scy, int alpha, bool copy)
		{
			DeviceContext sourceContext = ContextOf(source);
			Bitmap bitmap = sourceContext.IsMemory ? ObjectOf(sourceContext.Bitmap) as Bitmap : null;
			if (bitmap == null)
				return true;
			using (Graphics graphics = Open(hdc))
			using (ImageAttributes attributes = new ImageAttributes())
			{
				if (graphics == null)
					return false;
				attributes.SetColorMatrix(new ColorMatrix { Matrix33 = alpha / 255f });
				if (copy)
					graphics.CompositingMode = CompositingMode.SourceCopy;
				graphics.DrawImage(bitmap, new System.Drawing.Rectangle(x, y, cx, cy), sx, sy, scx, scy, GraphicsUnit.Pixel, attributes);
			}
			return true;
		}

		public delegate uint GetFontDataHandler(IntPtr hdc, uint table, uint offset, IntPtr buffer, uint size);

		/// <summary>
		/// Reading a font's tables needs the font file, which System.Drawing does not give; reports GDI_ERROR.
		/// </summary>
		public static uint GetFontData(IntPtr hdc, uint table, uint offset, IntPtr buffer, uint size)
		{
			return GDI_ERROR;
		}

		public delegate bool GetTextExtentPoint32WHandler(IntPtr hdc, IntPtr text, int length, IntPtr size);

		/// <summary>
		/// Measures a string in the selected font: its width as System.Drawing lays it out, rounded, and the font's
		/// height.
		/// </summary>
		public static bool GetTextExtentPoint32W(IntPtr hdc, IntPtr text, int length, IntPtr size)
		{
			Font font = FontOf(ContextOf(hdc).Font);
			int* s = (int*)size;
			s[0] = (int)Math.Round(MeasureWidth(Marshal.PtrToStringUni(text, length), font));
			s[1] = font.Height;
			return true;
		}
	}

}
