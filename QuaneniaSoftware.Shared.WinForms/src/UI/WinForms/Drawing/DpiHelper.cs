using System.Drawing.Imaging;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QuaneniaSoftware.Win32;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;

/// <summary>Provides a set of assistant helper APIs specific to DPI mechanics.</summary>
public abstract class DpiHelper
{
	/// <summary>Gets the default DPI used when the screen device could not be identified.</summary>
	public const int DefaultDeviceDpi = 96;
	private static Graphics systemGraphics;
	
	/// <summary>Normalizes some special DPIs values to their real value found on device.</summary>
	/// <param name="deviceDpi">The DPI.</param>
	/// <returns>The normalized DPI.</returns>
	internal static int NormalizeDeviceDpi(int deviceDpi)
	{
		// Zero or negative DPI values are treated as "unknown" and replaced with the system DPI.
		// This keeps the division in GetDeviceDpiChangeFactor from using zero or a negative
		// divisor.
		if (deviceDpi <= 0)
			return GetSystemDeviceDpi();

		return deviceDpi;
	}
	
	/// <summary>
	/// Notifies a parent's child controls of a DPI change if they support it through implementing the <see cref="IDpiAwareElement"/> interface.
	/// </summary>
	/// <param name="parent">The parent control.</param>
	/// <param name="deviceDpiOld">The old DPI value.</param>
	/// <param name="deviceDpiNew">The new DPI value.</param>
	/// <param name="recurse"><see langword="true" /> to be notified of child controls as well; otherwise <see langword="false" />.</param>
	[SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "API consistency and possible future use")]
	internal static void NotifyControlsDpiChanged(Control parent, int deviceDpiOld, int deviceDpiNew, bool recurse)
	{
		// Only the new DPI is needed, because elements receive an absolute scale factor rather
		// than a relative change.
		var scaleFactor = GetDpiScale(deviceDpiNew);
		NotifyControlsDpiScaleChanged(parent,  scaleFactor, recurse);
	}
	
	/// <summary>
	/// Notifies a parent's child controls of a DPI change if they support it through implementing the <see cref="IDpiAwareElement"/> interface.
	/// </summary>
	/// <param name="parent">The parent control.</param>
	/// <param name="scaleFactor">The new DPI scale.</param>
	/// <param name="recurse"><see langword="true" /> to be notified of child controls as well; otherwise <see langword="false" />.</param>
	internal static void NotifyControlsDpiScaleChanged(Control parent, SizeF scaleFactor, bool recurse)
	{
		// Only direct children are visited at each level.
		foreach (Control control in parent.Controls)
		{
			// A control that implements IDpiAwareElement is expected to handle its own children.
			// Recursion only goes down through controls that do not implement it.
			if (control is IDpiAwareElement element)
			{
				// A control already at the requested factor is not notified again, which avoids
				// scaling it twice.
				if (element.DpiScaleFactor != scaleFactor)
					element.DpiScaleChanged(scaleFactor);
			}
			else if (recurse)
				NotifyControlsDpiScaleChanged(control, scaleFactor, recurse);
		}
	}
	
	/// <summary>Auto scales a <see cref="Font"/> object using the specified DPI.</summary>
	/// <param name="value">The font to scale.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled font.</returns>
	public static Font AutoScaleFont(Font value, int deviceDpi)
	{
		// The font is assumed to be sized for the system DPI. For example, with a 96 DPI system
		// and a 144 DPI target, a 9 pt font becomes 13.5 pt.
		var deviceDpiSystem = GetSystemDeviceDpi();
		return RescaleFont(value, deviceDpiSystem, deviceDpi);
	}
	
	/// <summary>Auto scales a <see cref="Font"/> object using the specified scale factor.</summary>
	/// <param name="value">The font to scale.</param>
	/// <param name="scaleFactor">The DPI scale factor.</param>
	/// <returns>The scaled font.</returns>
	public static Font AutoScaleFont(Font value, SizeF scaleFactor)
	{
		// The font is assumed to be sized for the system scale factor. It is taken back to 100%
		// and then scaled by the given factor.
		var scaleFactorSystem = GetSystemDpiScale();
		return RescaleFont(value, scaleFactorSystem, scaleFactor);
	}
	
	/// <summary>Auto scales a <see cref="float"/> font size using the specified device DPI.</summary>
	/// <param name="value">The font size to scale.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled font size.</returns>
	public static float AutoScaleFontSize(float value, int deviceDpi)
	{
		var deviceDpiSystem = GetSystemDeviceDpi();
		return RescaleSingle(value, deviceDpiSystem, deviceDpi);
	}

	/// <summary>Auto scales a <see cref="float"/> font size using the specified scale factor.</summary>
	/// <param name="value">The font size to scale.</param>
	/// <param name="scaleFactor">The scale factor.</param>
	/// <returns>The scaled font size.</returns>
	public static float AutoScaleFontSize(float value, SizeF scaleFactor)
	{
		// The factor is turned back into a DPI relative to 96, for example 1.25 gives 120. With a
		// 96 DPI system, a size of 10 then becomes 12.5.
		int deviceDpiSystem = ScaleInt32(DefaultDeviceDpi, scaleFactor);
		return AutoScaleFontSize(value, deviceDpiSystem);
	}

	/// <summary>Auto scales a <see cref="System.Windows.Forms.Padding"/> object based on the provided scaling factor.</summary>
	/// <param name="value">The padding.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>A <see cref="System.Windows.Forms.Padding"/> object scaled to the device DPI.</returns>
	public static System.Windows.Forms.Padding AutoScalePadding(System.Windows.Forms.Padding value, int deviceDpi) => AutoScalePadding(value, GetDpiScale(deviceDpi));

	/// <summary>Auto scales a <see cref="System.Windows.Forms.Padding"/> object based on the provided scaling factor.</summary>
	/// <param name="value">The padding.</param>
	/// <param name="scaleFactor">The scale factor.</param>
	/// <returns>A <see cref="System.Windows.Forms.Padding"/> object scaled to the scale factor.</returns>
	public static System.Windows.Forms.Padding AutoScalePadding(System.Windows.Forms.Padding value, SizeF scaleFactor)
	{
		// Do nothing as WinForms does the auto-scaling once for us
		return value;
	}

	/// <summary>Descales a <see cref="Font"/> object using the specified device DPI.</summary>
	/// <param name="value">The font to descale.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The descaled font.</returns>
	public static Font DescaleFont(Font value, int deviceDpi) => DescaleFont(value, GetDpiScale(deviceDpi));

	/// <summary>Descales a <see cref="Font"/> object using the specified scale factor.</summary>
	/// <param name="value">The font to descale.</param>
	/// <param name="factor">The DPI scale factor.</param>
	/// <returns>The descaled font.</returns>
	public static Font DescaleFont(Font value, SizeF factor)
	{
		// A new Font is returned, and the caller is responsible for disposing it. Only the size
		// changes; family, style, unit and charset are copied.
		return new Font(value.FontFamily,
						DescaleSingle(value.Size, factor),
						value.Style,
						value.Unit,
						value.GdiCharSet,
						value.GdiVerticalFont);
	}

	/// <summary>Descales a <see cref="Int32"/> numeric value using the specified device DPI.</summary>
	/// <param name="value">The value with current scaling applied.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The value descaled to 100% scaling.</returns>
	public static int DescaleInt32(int value, int deviceDpi) => DescaleInt32(value, GetDpiScale(deviceDpi));

	/// <summary>Descales a <see cref="Int32"/> numeric value using the specified scale factor.</summary>
	/// <param name="value">The value with current scaling applied.</param>
	/// <param name="factor">The DPI scale factor.</param>
	/// <returns>The value descaled to 100% scaling.</returns>
	public static int DescaleInt32(int value, SizeF factor)
	{
		// Ignore factors that don't require scaling
		if (factor.Width == 1)
			return value;

		// Rounding is away from zero. For example, 15 at 1.5 gives 10, 3 at 2 gives 2, and -3 at 2
		// gives -2. Only factor.Width is used, which is why the Point and Size overloads pass a
		// square factor for each axis.
		return (int)Math.Round((double)value / factor.Width, MidpointRounding.AwayFromZero);
	}

	/// <summary>Descales a <see cref="Point"/> object using the specified device DPI.</summary>
	/// <param name="value">The point with current scaling applied.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The point descaled to 100% scaling.</returns>
	public static Point DescalePoint(Point value, int deviceDpi) => DescalePoint(value, GetDpiScale(deviceDpi));

	/// <summary>Descales a <see cref="Point"/> object using the specified scale factor.</summary>
	/// <param name="value">The point with current scaling applied.</param>
	/// <param name="factor">The DPI scale factor.</param>
	/// <returns>The point descaled to 100% scaling.</returns>
	public static Point DescalePoint(Point value, SizeF factor) => new Point(DescaleInt32(value.X, new SizeF(factor.Width, factor.Width)),
																			 DescaleInt32(value.Y, new SizeF(factor.Height, factor.Height)));

	/// <summary>Descales a <see cref="Rectangle"/> object using the specified device DPI.</summary>
	/// <param name="value">The rectangle with current scaling applied.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The rectangle descaled to 100% scaling.</returns>
	public static Rectangle DescaleRectangle(Rectangle value, int deviceDpi) => DescaleRectangle(value, GetDpiScale(deviceDpi));

	/// <summary>Descales a <see cref="Rectangle"/> object using the specified scale factor.</summary>
	/// <param name="value">The rectangle with current scaling applied.</param>
	/// <param name="factor">The DPI scale factor.</param>
	/// <returns>The rectangle descaled to 100% scaling.</returns>
	public static Rectangle DescaleRectangle(Rectangle value, SizeF factor) => new Rectangle(DescalePoint(value.Location, factor), DescaleSize(value.Size, factor));

	/// <summary>Descales a <see cref="Size"/> object using the specified device DPI.</summary>
	/// <param name="value">The size with current scaling applied.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The size descaled to 100% scaling.</returns>
	public static Size DescaleSize(Size value, int deviceDpi) => DescaleSize(value, GetDpiScale(deviceDpi));

	/// <summary>Descales a <see cref="Size"/> object using the specified scale factor.</summary>
	/// <param name="value">The size with current scaling applied.</param>
	/// <param name="factor">The DPI scale factor.</param>
	/// <returns>The size descaled to 100% scaling.</returns>
	public static Size DescaleSize(Size value, SizeF factor) => new Size(DescaleInt32(value.Width, new SizeF(factor.Width, factor.Width)), DescaleInt32(value.Height, new SizeF(factor.Height, factor.Height)));

	/// <summary>Descales a <see cref="float"/> numeric value using the specified device DPI.</summary>
	/// <param name="value">The value with current scaling applied.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The value descaled to 100% scaling.</returns>
	public static float DescaleSingle(float value, int deviceDpi) => DescaleSingle(value, GetDpiScale(deviceDpi));

	/// <summary>Descales a <see cref="float"/> numeric value using the specified scale factor.</summary>
	/// <param name="value">The value with current scaling applied.</param>
	/// <param name="factor">The DPI scale factor.</param>
	/// <returns>The value descaled to 100% scaling.</returns>
	public static float DescaleSingle(float value, SizeF factor) => value / factor.Width;

	/// <summary>Returns the default DPI-scaled pen width for the specified DPI.</summary>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The default scaled pen width.</returns>
	public static float GetDefaultScaledPenWidth(int deviceDpi) => ScalePenWidth(1, GetDpiScale(deviceDpi));

	/// <summary>Returns the default DPI-scaled pen width for the specified DPI scale factor.</summary>
	/// <param name="scaleFactor">The current DPI scale factor.</param>
	/// <returns>The default scaled pen width.</returns>
	public static float GetDefaultScaledPenWidth(SizeF scaleFactor) => ScalePenWidth(1, scaleFactor);
	
	/// <summary>
	/// Returns the DPI for the device the provided control resides on.
	/// </summary>
	/// <param name="control">The control to query the DPI for.</param>
	/// <returns>The DPI of the device.</returns>
	public static int GetDeviceDpi(Control control)
	{
		// Without a per-monitor v2 thread context, every window reports the system DPI, so the
		// window handle is not consulted.
		if (!IsPerMonitorV2Aware)
			return GetSystemDeviceDpi();
		
		// GetDpiForWindow needs a real window handle. This finds the control itself, or its
		// nearest ancestor, that already has a handle, so no new handle is created just to answer
		// the query.
		var parentControl = control!.FindAncestorOrSelf(c => c.IsHandleCreated);
		while (parentControl != null)
			return (int) NativeMethods.GetDpiForWindow(new HandleRef(parentControl, parentControl.Handle));

		// This is reached when neither the control nor any ancestor has a handle yet.
		return GetSystemDeviceDpi();
	}
	
	/// <summary>
	/// Retrieves the current thread's DPI awareness description for debug logging purpose.
	/// </summary>
	/// <returns>A string indicating the type of thread DPI awareness.</returns>
	public static string GetDpiAwarenessDescription()
	{
		if (EnvironmentHelper.IsFeatureSupported(WindowsFeatureKind.PerMonitorV2DpiAwareness))
		{
			nint threadContext = NativeMethods.GetThreadDpiAwarenessContext();
	
			// Awareness contexts are compared with AreDpiAwarenessContextsEqual instead of by
			// handle value, because different handles can describe the same awareness.
			if (NativeMethods.AreDpiAwarenessContextsEqual(threadContext, NativeMethods.DPI_AWARENESS_CONTEXT_UNAWARE))
				return "Unaware";
			
			if (NativeMethods.AreDpiAwarenessContextsEqual(threadContext, NativeMethods.DPI_AWARENESS_CONTEXT_SYSTEM_AWARE))
				return "System aware";
			
			if (NativeMethods.AreDpiAwarenessContextsEqual(threadContext, NativeMethods.DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE))
				return "Per-Monitor aware";
			
			if (NativeMethods.AreDpiAwarenessContextsEqual(threadContext, NativeMethods.DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2))
				return "Per-Monitor aware v2";
			
			if (NativeMethods.AreDpiAwarenessContextsEqual(threadContext, NativeMethods.DPI_AWARENESS_CONTEXT_UNAWARE_GDISCALED))
				return "Unaware GDI scaled";
		}
		
		// This is returned on systems without per-monitor v2 support, or when the context matches
		// none of the checks above.
		return "Unknown";
	}

	/// <summary>Returns the DPI scale factor for the specified DPI.</summary>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scale factor needed to scale the device DPI to 100%.</returns>
	public static SizeF GetDpiScale(int deviceDpi)
	{
		// Zero maps to DrawingHelper.UnscaledFactor instead of a zero factor, which would collapse
		// every scaled value to 0. Negative values are not checked and give a negative factor.
		if (deviceDpi == 0)
			return DrawingHelper.UnscaledFactor;

		// The same factor is used for both axes, for example 120 DPI gives 1.25 and 144 DPI gives
		// 1.5.
		float factor = deviceDpi / (float)DefaultDeviceDpi;
		return new SizeF(factor, factor);
	}

	/// <summary>Returns the DPI scale factor for the provided <see cref="Graphics"/> object.</summary>
	/// <param name="g">The graphics context.</param>
	/// <returns>The scale factor needed to scale the device DPI to 100%.</returns>
	public static SizeF GetDpiScale(Graphics g)
	{
		// Only DpiX is read, and it is applied to both axes.
		float factor = g.DpiX / DefaultDeviceDpi;
		return new SizeF(factor, factor);
	}

	/// <summary>Returns the DPI scale factor for the device the provided control resides on.</summary>
	/// <param name="control">The control.</param>
	/// <returns>The scale factor needed to scale the parent screen DPI to 100%.</returns>
	public static SizeF GetDpiScale(Control control) => GetDpiScale(GetDeviceDpi(control));

	/// <summary>Returns the DPI scale factor for the provided screen.</summary>
	/// <param name="screen">The screen.</param>
	/// <returns>The scale factor needed to scale the screen DPI to 100%.</returns>
	public static SizeF GetDpiScale(Screen screen) => GetDpiScale(GetScreenDeviceDpi(screen));

	/// <summary>Calculates a scale factor for the device DPI change.</summary>
	/// <param name="deviceDpiOld">The old device DPI.</param>
	/// <param name="deviceDpiNew">The new device DPI.</param>
	/// <returns>The calculated scale factor to transform a previous size to a new one.</returns>
	public static SizeF GetDeviceDpiChangeFactor(int deviceDpiOld, int deviceDpiNew)
	{
		// Both values are normalized first, so an old or new DPI of 0 is replaced with the system
		// DPI before dividing. For example, an old DPI of 96 and a new DPI of 144 give a factor of
		// 1.5.
		float factor = NormalizeDeviceDpi(deviceDpiNew) / (float)NormalizeDeviceDpi(deviceDpiOld);
		return new SizeF(factor, factor);
	}

	/// <summary>Returns a scaled size for the provided image.</summary>
	/// <param name="image">The image.</param>
	/// <param name="scaleFactor">The DPI scale factor.</param>
	/// <returns>The scaled image size.</returns>
	public static Size GetScaledImageSize(Image image, SizeF scaleFactor) => GetScaledImageSize(image, scaleFactor, allowAutoScale: true);

	/// <summary>Returns a scaled size for the provided image.</summary>
	/// <param name="image">The image.</param>
	/// <param name="scaleFactor">The DPI scale factor.</param>
	/// <param name="allowAutoScale">Whether to allow the image size to be scaled by the provided "scaleFactor".</param>
	/// <returns>The scaled image size.</returns>
	public static Size GetScaledImageSize(Image image, SizeF scaleFactor, bool allowAutoScale)
	{
		// A null image gives Size.Empty instead of throwing.
		if (image == null)
			return Size.Empty;
			
		// With auto-scaling off, the image's own pixel size is returned unchanged.
		if (!allowAutoScale)
			return image.Size;

		return ScaleSize(image.Size, scaleFactor);
	}
	
	/// <summary>Returns the system <see cref="SystemInformation.VerticalScrollBarArrowHeight"/> value, scaled for the provided DPI scale factor.</summary>
	/// <param name="dpiScaleFactor">The device DPI scale factor.</param>
	/// <returns>The value of <see cref="SystemInformation.VerticalScrollBarArrowHeight"/> scaled to the provided DPI.</returns>
	public static int GetScaledSystemVerticalScrollBarArrowHeight(SizeF dpiScaleFactor) => ScaleInt32(
				DescaleInt32(SystemInformation.VerticalScrollBarArrowHeight, GetSystemDpiScale()), 
				dpiScaleFactor);

	/// <summary>Returns the system <see cref="SystemInformation.VerticalScrollBarWidth"/> value, scaled for the provided DPI scale factor.</summary>
	/// <param name="dpiScaleFactor">The device DPI scale factor.</param>
	/// <returns>The value of <see cref="SystemInformation.VerticalScrollBarWidth"/> scaled to the provided DPI.</returns>
	public static int GetScaledSystemVerticalScrollBarWidth(SizeF dpiScaleFactor) => ScaleInt32(
				DescaleInt32(SystemInformation.VerticalScrollBarWidth, GetSystemDpiScale()), 
				dpiScaleFactor);

	/// <summary>Returns the system <see cref="SystemInformation.HorizontalScrollBarArrowWidth"/> value, scaled for the provided DPI scale factor.</summary>
	/// <param name="dpiScaleFactor">The device DPI scale factor.</param>
	/// <returns>The value of <see cref="SystemInformation.HorizontalScrollBarArrowWidth"/> scaled to the provided DPI.</returns>
	public static int GetScaledSystemHorizontalScrollBarArrowWidth(SizeF dpiScaleFactor) => ScaleInt32(
				DescaleInt32(SystemInformation.HorizontalScrollBarArrowWidth, GetSystemDpiScale()), 
				dpiScaleFactor);

	/// <summary>Returns the system <see cref="SystemInformation.HorizontalScrollBarHeight"/> value, scaled for the provided DPI scale factor.</summary>
	/// <param name="dpiScaleFactor">The device DPI scale factor.</param>
	/// <returns>The value of <see cref="SystemInformation.HorizontalScrollBarHeight"/> scaled to the provided DPI.</returns>
	public static int GetScaledSystemHorizontalScrollBarHeight(SizeF dpiScaleFactor) => ScaleInt32(
				DescaleInt32(SystemInformation.HorizontalScrollBarHeight, GetSystemDpiScale()), 
				dpiScaleFactor);
	
	/// <summary>Returns a new image based on the specified image and DPI adjusted size.</summary>
	/// <param name="sourceImage">The source image.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled image.</returns>
	public static Image GetScaledImage(Image sourceImage, int deviceDpi) => GetScaledImage(sourceImage, GetDpiScale(deviceDpi));

	/// <summary>Returns a new image based on the specified image and DPI adjusted size.</summary>
	/// <param name="sourceImage">The source image.</param>
	/// <param name="scaleFactor">The DPI scale factor.</param>
	/// <returns>The scaled image.</returns>
	public static Image GetScaledImage(Image sourceImage, SizeF scaleFactor)
	{
		// A null source gives null, which the caller must handle.
		if (sourceImage == null)
			return null;
			
		// The target size is rounded for each axis, for example a 16 by 16 image at 1.25 gives 20
		// by 20.
		var sizeScaled = ScaleSize(sourceImage.Size, scaleFactor);
		return GetScaledImage(sourceImage, sizeScaled);
	}

	/// <summary>Returns a new image based on the specified image and desired size.</summary>
	/// <param name="sourceImage">The source image.</param>
	/// <param name="size">The size to scale to.</param>
	/// <returns>The scaled image.</returns>
	public static Image GetScaledImage(Image sourceImage, Size size)
	{
		// A null source gives null, which the caller must handle.
		if (sourceImage == null)
			return null;

		// Replace indexed pixel formats, which cannot be drawn on, with a format that supports an alpha channel
		var pixelFormat = sourceImage.PixelFormat;
		// Graphics.FromImage throws for indexed pixel formats, so the target bitmap must use a
		// format that can be drawn on. All other formats are kept as they are.
		if ((pixelFormat == PixelFormat.Format1bppIndexed) || (pixelFormat == PixelFormat.Format4bppIndexed) || (pixelFormat == PixelFormat.Format8bppIndexed))
			pixelFormat = PixelFormat.Format32bppArgb;

		// The returned bitmap is a new object that the caller owns and must dispose. The source
		// image is only read from.
		var image = new Bitmap(size.Width, size.Height, pixelFormat);
		var g = Graphics.FromImage(image);
		try
		{
			// High-quality settings
			var ratio = Math.Round((float)size.Width / sourceImage.Width, 2, MidpointRounding.AwayFromZero);
			// The ratio is rounded to two decimals, so tiny float noise still counts as a
			// whole-number ratio. Whole ratios such as 1, 2 or 3 use nearest neighbour, which
			// copies pixels exactly and keeps icon edges sharp. Fractional ratios interpolate, for
			// example 16 to 24 pixels is 1.5 and uses bicubic, while 32 to 24 pixels is 0.75 and
			// uses bilinear. The ratio is taken from the width only, so the height is assumed to
			// scale the same way.
			if (ratio % 1 != 0)
				g.InterpolationMode = ratio < 1
					? InterpolationMode.HighQualityBilinear
					: InterpolationMode.HighQualityBicubic;
			else
				g.InterpolationMode = InterpolationMode.NearestNeighbor;

			var sourceRect = new RectangleF(0, 0, sourceImage.Size.Width, sourceImage.Size.Height);
			var destinationRect = new RectangleF(0, 0, size.Width, size.Height);
			// GDI+ treats integer coordinates as pixel centres, so the source rectangle is moved
			// up and left by half a pixel to line sampling up with the source pixel grid. This
			// keeps the scaled result from drifting by half a pixel and from blending a soft edge
			// in from outside the image along the top and left borders.
			sourceRect.Offset(-0.5f, -0.5f);
			g.DrawImage(sourceImage, destinationRect, sourceRect, GraphicsUnit.Pixel);

			return image;
		}
		finally
		{
			// Only the drawing surface is released here. The bitmap is handed back to the caller.
			g?.Dispose();
		}
	}
	
	/// <summary>
	/// Returns the DPI for the screen.
	/// </summary>
	/// <param name="screen">The screen.</param>
	/// <returns>The DPI of <paramref name="screen"/>, or system DPI if feature is not supported.</returns>
	public static int GetScreenDeviceDpi(Screen screen) => GetScreenDeviceDpi(new Point(screen.Bounds.Left + 1, screen.Bounds.Y + 1));

	/// <summary>
	/// Returns the DPI of the screen using the provided screen location.
	/// </summary>
	/// <param name="screenLocation">The screen location.</param>
	/// <returns>The device DPI of the screen at the provided location.</returns>
	public static int GetScreenDeviceDpi(Point screenLocation)
	{
		// GetDpiForMonitor needs per-monitor v1 support. On older systems every screen reports the
		// system DPI.
		if (!EnvironmentHelper.IsFeatureSupported(WindowsFeatureKind.PerMonitorV1DpiAwareness))
			return GetSystemDeviceDpi();

		// Because of MONITOR_DEFAULTTONEAREST, a point outside all screens still resolves to the
		// closest monitor.
		var monitor = NativeMethods.MonitorFromPoint(screenLocation, NativeMethods.MONITOR_DEFAULTTONEAREST);
		if (monitor == IntPtr.Zero)
			return GetSystemDeviceDpi();

		// Only the horizontal effective DPI is read. The vertical value is discarded.
		NativeMethods.GetDpiForMonitor(monitor, NativeMethods.DpiType.Effective, out uint dpiX, out _);
		
		return (int)dpiX;
	}

	/// <summary>Returns the system device DPI.</summary>
	/// <returns>The system device DPI.</returns>
	public static int GetSystemDeviceDpi()
	{
		// When per-monitor v2 awareness is supported, the system DPI is read directly and no
		// Graphics object is ever created.
		if (EnvironmentHelper.IsFeatureSupported(WindowsFeatureKind.PerMonitorV2DpiAwareness))
			return (int)NativeMethods.GetDpiForSystem();

		// The desktop Graphics is created once, on first use, and is kept in a static field for
		// the life of the process. Its DpiX reports the system DPI. If no Graphics is available,
		// 96 is used.
		systemGraphics ??= Graphics.FromHwnd(IntPtr.Zero);
		return (int)(systemGraphics?.DpiX ?? DefaultDeviceDpi);
	}

	/// <summary>Returns the system DPI scale factor.</summary>
	/// <returns>The system DPI scale factor.</returns>
	public static SizeF GetSystemDpiScale() => GetDpiScale(GetSystemDeviceDpi());

	/// <summary>Returns a value indicating whether the current runtime environment is .NET 6 or greater.</summary>
	[Obsolete("Only .NET 6 and greater are currently supported, so this method is obsolete and will be removed in a future release.")]
	public static bool IsDotNet6OrGreater => true;

	/// <summary>
	/// Gets whether per-monitor DPI has been detected.
	/// </summary>
	public static bool IsPerMonitorScalingRequired
	{
		get
		{
			if (!IsPerMonitorV2Aware)
				return false;
					
			var deviceDpi = GetScreenDeviceDpi(Screen.PrimaryScreen);
			// This is true when at least one screen has a DPI different from the primary screen.
			// It is always false when the thread is not per-monitor v2 aware.
			return Screen.AllScreens.Any(screen => GetScreenDeviceDpi(screen) != deviceDpi);
		}
	}
	
	/// <summary>
	/// Gets whether the running environment supports and is made aware of PMV2 DPI awareness.
	/// </summary>
	public static bool IsPerMonitorV2Aware
	{
		get
		{
			if (!EnvironmentHelper.IsFeatureSupported(WindowsFeatureKind.PerMonitorV2DpiAwareness))
				return false;

			var threadContextToTest = NativeMethods.GetThreadDpiAwarenessContext();
			// Only the per-monitor v2 context counts. A thread running with the per-monitor v1
			// context reports false here.
			return NativeMethods.AreDpiAwarenessContextsEqual(threadContextToTest, NativeMethods.DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2);
		}
	}
	
	/// <summary>Rescales a <see cref="Font"/> to a new device DPI.</summary>
	/// <param name="value">The font.</param>
	/// <param name="deviceDpiOld">The old device DPI.</param>
	/// <param name="deviceDpiNew">The new device DPI.</param>
	/// <returns>The font rescaled to the new device DPI.</returns>
	public static Font RescaleFont(Font value, int deviceDpiOld, int deviceDpiNew)
	{
		// This scales relative to the change: for example, 96 to 120 DPI gives a factor of 1.25,
		// so a 10 pt font becomes 12.5 pt.
		var factor = GetDeviceDpiChangeFactor(deviceDpiOld, deviceDpiNew);
		var size = ScaleSingle(value.Size, factor);

		return new Font(value.FontFamily, size, value.Style, value.Unit, value.GdiCharSet, value.GdiVerticalFont);
	}

	/// <summary>Rescales a <see cref="Font"/> to a new DPI using the provided scale factors.</summary>
	/// <param name="value">The font.</param>
	/// <param name="scaleFactorOld">The DPI scale factor used for the <paramref name="value"/>.</param>
	/// <param name="scaleFactorNew">The new DPI scale factor.</param>
	/// <returns>The font rescaled to the new device DPI.</returns>
	public static Font RescaleFont(Font value, SizeF scaleFactorOld, SizeF scaleFactorNew)
	{
		// Need to descale the existing value first, and then rescale it
		// scaleFactorOld -> 100% -> scaleFactorNew
		var size = ScaleSingle(DescaleSingle(value.Size, scaleFactorOld), scaleFactorNew);

		return new Font(value.FontFamily, size, value.Style, value.Unit, value.GdiCharSet, value.GdiVerticalFont);
	}
	
	/// <summary>Rescales an <see cref="int"/> to a new device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpiOld">The old device DPI.</param>
	/// <param name="deviceDpiNew">The new device DPI.</param>
	/// <returns>The value rescaled to the new device DPI.</returns>
	public static int RescaleInt32(int value, int deviceDpiOld, int deviceDpiNew)
	{
		// When the two DPIs are equal, the value is returned unchanged, with no rounding.
		if (deviceDpiOld == deviceDpiNew)
			return value;

		var sizeScale = GetDpiScale(deviceDpiOld);
		// The value is first descaled to 100% and then scaled to the new DPI, and the result is
		// rounded away from zero. For example, 100 at 96 DPI becomes 150 at 144 DPI, and 15 at 144
		// DPI becomes 13 at 120 DPI (12.5 rounded up).
		return (int) Math.Round(value / sizeScale.Width * GetDpiScale(deviceDpiNew).Width, MidpointRounding.AwayFromZero);
	}
	
	/// <summary>
	/// Rescales the <see cref="ListView"/> column widths for DPI.
	/// </summary>
	/// <param name="listView">The <see cref="ListView"/>.</param>
	/// <param name="deviceDpiOld">The previous DPI.</param>
	/// <param name="deviceDpiNew">The new DPI.</param>
	public static void RescaleListViewColumns(ListView listView, int deviceDpiOld, int deviceDpiNew)
	{
		// An unchanged DPI, a null list view or a list view with no columns leaves the widths
		// untouched.
		if (deviceDpiOld == deviceDpiNew || listView == null || listView.Columns.Count <= 0)
			return;

		// Each width is rounded separately, so the total width can differ from the rescaled total
		// by a pixel per column.
		foreach (ColumnHeader column in listView.Columns)
			column.Width = RescaleInt32(column.Width, deviceDpiOld, deviceDpiNew);
	}
	
	/// <summary>Rescales a <see cref="float"/> to a new device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpiOld">The old device DPI.</param>
	/// <param name="deviceDpiNew">The new device DPI.</param>
	/// <returns>The value rescaled to the new device DPI.</returns>
	public static float RescaleSingle(float value, int deviceDpiOld, int deviceDpiNew)
	{
		if (deviceDpiOld == deviceDpiNew)
			return value;

		var sizeScale = GetDpiScale(deviceDpiOld);
		// Unlike RescaleInt32, the float result is not rounded.
		return value / sizeScale.Width * GetDpiScale(deviceDpiNew).Width;
	}

	/// <summary>Rescales a <see cref="Point"/> to a new device DPI.</summary>
	/// <param name="value">The point.</param>
	/// <param name="deviceDpiOld">The old device DPI.</param>
	/// <param name="deviceDpiNew">The new device DPI.</param>
	/// <returns>The point rescaled to the new device DPI.</returns>
	public static Point RescalePoint(Point value, int deviceDpiOld, int deviceDpiNew)
	{
		if (deviceDpiOld == deviceDpiNew)
			return value;
		
		// Each coordinate is rounded on its own.
		return new Point(RescaleInt32(value.X, deviceDpiOld, deviceDpiNew), RescaleInt32(value.Y, deviceDpiOld, deviceDpiNew));
	}
	
	/// <summary>Rescales a <see cref="Rectangle"/> to a new device DPI.</summary>
	/// <param name="value">The point.</param>
	/// <param name="deviceDpiOld">The old device DPI.</param>
	/// <param name="deviceDpiNew">The new device DPI.</param>
	/// <returns>The rectangle rescaled to the new device DPI.</returns>
	public static Rectangle RescaleRectangle(Rectangle value, int deviceDpiOld, int deviceDpiNew) => deviceDpiOld == deviceDpiNew
																										? value
																										: new Rectangle(RescalePoint(value.Location, deviceDpiOld, deviceDpiNew), RescaleSize(value.Size, deviceDpiOld, deviceDpiNew));

	/// <summary>Rescales a <see cref="Size"/> to a new device DPI.</summary>
	/// <param name="value">The point.</param>
	/// <param name="deviceDpiOld">The old device DPI.</param>
	/// <param name="deviceDpiNew">The new device DPI.</param>
	/// <returns>The size rescaled to the new device DPI.</returns>
	public static Size RescaleSize(Size value, int deviceDpiOld, int deviceDpiNew)
	{
		if (deviceDpiOld == deviceDpiNew)
			return value;
		
		// Width and height are rounded on their own.
		return new Size(RescaleInt32(value.Width, deviceDpiOld, deviceDpiNew), RescaleInt32(value.Height, deviceDpiOld, deviceDpiNew));
	}
	
	/// <summary>Scales an <see cref="int"/> using the specified device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled value.</returns>
	public static int ScaleInt32(int value, int deviceDpi) => ScaleInt32(value, GetDpiScale(deviceDpi));

	/// <summary>Scales an <see cref="int"/> using the specified scale factor.</summary>
	/// <param name="value">The value.</param>
	/// <param name="factor">The DPI factor.</param>
	/// <returns>The scaled value.</returns>
	public static int ScaleInt32(int value, SizeF factor) => factor.Width == 1
																? value // Ignore factors that don't require scaling
																: (int)Math.Round(((double)value * factor.Width), MidpointRounding.AwayFromZero);

	/// <summary>
	/// Calculates the device DPI given the scale factor.
	/// </summary>
	/// <param name="factor">The scale factor.</param>
	/// <returns>The device DPI.</returns>
	public static int ScaleFactorToDeviceDpi(SizeF factor) => ScaleInt32(DefaultDeviceDpi, factor);
	
	/// <summary>Scales a <see cref="Padding"/> object using the specified device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled value.</returns>
	public static Padding ScalePadding(Padding value, int deviceDpi) => ScalePadding(value, GetDpiScale(deviceDpi));

	/// <summary>Scales a <see cref="Padding"/> object using the specified scale factor.</summary>
	/// <param name="value">The value.</param>
	/// <param name="factor">The DPI factor.</param>
	/// <returns>The scaled value.</returns>
	public static Padding ScalePadding(Padding value, SizeF factor)
	{
		// Left and right use the horizontal factor, and top and bottom use the vertical one,
		// because ScaleInt32 reads only the Width of its factor.
		var horizontal = new SizeF(factor.Width, factor.Width);
		var vertical = new SizeF(factor.Height, factor.Height);
		return new Padding(ScaleInt32(value.Left, horizontal),
						   ScaleInt32(value.Top, vertical),
						   ScaleInt32(value.Right, horizontal),
						   ScaleInt32(value.Bottom, vertical));
	}
	
	/// <summary>Scales a <see cref="System.Windows.Forms.Padding"/> object using the specified device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled value.</returns>
	public static System.Windows.Forms.Padding ScalePadding(System.Windows.Forms.Padding value, int deviceDpi) => ScalePadding(value, GetDpiScale(deviceDpi));

	/// <summary>Scales a <see cref="System.Windows.Forms.Padding"/> object using the specified scale factor.</summary>
	/// <param name="value">The value.</param>
	/// <param name="factor">The DPI factor.</param>
	/// <returns>The scaled value.</returns>
	public static System.Windows.Forms.Padding ScalePadding(System.Windows.Forms.Padding value, SizeF factor)
	{
		// Left and right use the horizontal factor, and top and bottom use the vertical one,
		// because ScaleInt32 reads only the Width of its factor.
		var horizontal = new SizeF(factor.Width, factor.Width);
		var vertical = new SizeF(factor.Height, factor.Height);
		return new System.Windows.Forms.Padding(ScaleInt32(value.Left, horizontal),
												ScaleInt32(value.Top, vertical),
												ScaleInt32(value.Right, horizontal),
												ScaleInt32(value.Bottom, vertical));
	}

	/// <summary>Scales a <see cref="float"/> pen width using the specified device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled value.</returns>
	public static float ScalePenWidth(float value, int deviceDpi) => ScalePenWidth(value, GetDpiScale(deviceDpi));

	/// <summary>Scales a <see cref="float"/> pen width using the specified scale factor.</summary>
	/// <param name="value">The value.</param>
	/// <param name="factor">The DPI factor.</param>
	/// <returns>The scaled value.</returns>
	public static float ScalePenWidth(float value, SizeF factor)
	{
		// At factor 1 the value is returned as it is, so a width below 1 is not clamped in that
		// case.
		if (factor.Width == 1f)
			return value; // Ignore factors that don't require scaling

		var scaledValue = ScaleSingle(value, factor);
		// A scaled pen is never thinner than 1. For example, a width of 1 at factor 0.75 stays 1
		// instead of becoming 0.75.
		return Math.Max(1, scaledValue);
	}
	
	/// <summary>Scales a <see cref="Point"/> using the specified device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled value.</returns>
	public static Point ScalePoint(Point value, int deviceDpi) => ScalePoint(value, GetDpiScale(deviceDpi));

	/// <summary>Scales a <see cref="Point"/> using the specified scale factor.</summary>
	/// <param name="value">The value.</param>
	/// <param name="factor">The DPI factor.</param>
	/// <returns>The scaled value.</returns>
	public static Point ScalePoint(Point value, SizeF factor) => new Point(ScaleInt32(value.X, new SizeF(factor.Width, factor.Width)), ScaleInt32(value.Y, new SizeF(factor.Height, factor.Height)));
	
	/// <summary>Scales a <see cref="Rectangle"/> using the specified device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled value.</returns>
	public static Rectangle ScaleRectangle(Rectangle value, int deviceDpi) => ScaleRectangle(value, GetDpiScale(deviceDpi));

	/// <summary>Scales a <see cref="Rectangle"/> using the specified scale factor.</summary>
	/// <param name="value">The value.</param>
	/// <param name="factor">The DPI factor.</param>
	/// <returns>The scaled value.</returns>
	public static Rectangle ScaleRectangle(Rectangle value, SizeF factor) => new Rectangle(ScalePoint(value.Location, factor), ScaleSize(value.Size, factor));
	
	/// <summary>Scales a <see cref="float"/> using the specified device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled value.</returns>
	public static float ScaleSingle(float value, int deviceDpi) => ScaleSingle(value, GetDpiScale(deviceDpi));

	/// <summary>Scales a <see cref="float"/> using the specified scale factor.</summary>
	/// <param name="value">The value.</param>
	/// <param name="factor">The DPI factor.</param>
	/// <returns>The scaled value.</returns>
	public static float ScaleSingle(float value, SizeF factor) => factor.Width == 1f
																	? value // Ignore factors that don't require scaling
																	: value * factor.Width;

	/// <summary>Scales a <see cref="Size"/> using the specified device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled value.</returns>
	public static Size ScaleSize(Size value, int deviceDpi) => ScaleSize(value, GetDpiScale(deviceDpi));

	/// <summary>Scales a <see cref="Size"/> using the specified scale factor.</summary>
	/// <param name="value">The value.</param>
	/// <param name="factor">The DPI factor.</param>
	/// <returns>The scaled value.</returns>
	public static Size ScaleSize(Size value, SizeF factor) => new Size(ScaleInt32(value.Width, new SizeF(factor.Width, factor.Width)), 
																	   ScaleInt32(value.Height, new SizeF(factor.Height, factor.Height)));
	
	/// <summary>Scales a <see cref="SizeF"/> using the specified device DPI.</summary>
	/// <param name="value">The value.</param>
	/// <param name="deviceDpi">The device DPI.</param>
	/// <returns>The scaled value.</returns>
	public static SizeF ScaleSizeF(SizeF value, int deviceDpi) => ScaleSizeF(value, GetDpiScale(deviceDpi));

	/// <summary>Scales a <see cref="SizeF"/> using the specified scale factor.</summary>
	/// <param name="value">The value.</param>
	/// <param name="factor">The DPI factor.</param>
	/// <returns>The scaled value.</returns>
	public static SizeF ScaleSizeF(SizeF value, SizeF factor) => new SizeF(ScaleSingle(value.Width, new SizeF(factor.Width, factor.Width)), 
																		   ScaleSingle(value.Height, new SizeF(factor.Height, factor.Height)));
}
