using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Extensions;

/// <summary>Contains extension methods for the <see cref="IDpiAwareElement"/> class.</summary>
public static class DpiAwareElementExtensions
{
	/// <summary>Auto-scales a font for the current DPI scale factor.</summary>
	/// <param name="source">The source element.</param>
	/// <param name="value">The value to auto-scale.</param>
	/// <returns>The auto-scaled value.</returns>
	public static Font AutoScaleFont(this IDpiAwareElement source, Font value)
	{
		// Validate state
		if (source == null)
			throw new ArgumentNullException(nameof(source));

		// Perform the operation
		return DpiHelper.AutoScaleFont(value, source.DpiScaleFactor);
	}

	/// <summary>Auto-scales a font size for the current DPI scale factor.</summary>
	/// <param name="source">The source element.</param>
	/// <param name="value">The value to auto-scale.</param>
	/// <returns>The auto-scaled value.</returns>
	public static float AutoScaleFontSize(this IDpiAwareElement source, float value)
	{
		// Validate state
		if (source == null)
			throw new ArgumentNullException(nameof(source));

		// Perform the operation
		return DpiHelper.AutoScaleFontSize(value, source.DpiScaleFactor);
	}

	/// <summary>Scales a logically-dependent <see cref="int"/> value for the current DPI scale factor.</summary>
	/// <param name="source">The source element.</param>
	/// <param name="value">The value to scale.</param>
	/// <returns>The scaled value.</returns>
	public static int ScaleLogicalValue(this IDpiAwareElement source, int value)
	{
		// Validate state
		if (source == null)
			throw new ArgumentNullException(nameof(source));

		// Perform the operation
		return DpiHelper.ScaleInt32(value, source.DpiScaleFactor);
	}

	/// <summary>Scales a logically-dependent <see cref="float"/> value for the current DPI scale factor.</summary>
	/// <param name="source">The source element.</param>
	/// <param name="value">The value to scale.</param>
	/// <returns>The scaled value.</returns>
	public static float ScaleLogicalValue(this IDpiAwareElement source, float value)
	{
		// Validate state
		if (source == null)
			throw new ArgumentNullException(nameof(source));

		// Perform the operation
		return DpiHelper.ScaleSingle(value, source.DpiScaleFactor);
	}

	/// <summary>Scales a logically-dependent <see cref="Size"/> value for the current DPI scale factor.</summary>
	/// <param name="source">The source element.</param>
	/// <param name="value">The value to scale.</param>
	/// <returns>The scaled value.</returns>
	public static Size ScaleLogicalValue(this IDpiAwareElement source, Size value)
	{
		// Validate state
		if (source == null)
			throw new ArgumentNullException(nameof(source));

		// Perform the operation
		return DpiHelper.ScaleSize(value, source.DpiScaleFactor);
	}

	/// <summary>Scales a logically-dependent <see cref="SizeF"/> value for the current DPI scale factor.</summary>
	/// <param name="source">The source element.</param>
	/// <param name="value">The value to scale.</param>
	/// <returns>The scaled value.</returns>
	public static SizeF ScaleLogicalValue(this IDpiAwareElement source, SizeF value)
	{
		// Validate state
		if (source == null)
			throw new ArgumentNullException(nameof(source));

		// Perform the operation
		return DpiHelper.ScaleSizeF(value, source.DpiScaleFactor);
	}

	/// <summary>Scales a logically-dependent <see cref="Point"/> value for the current DPI scale factor.</summary>
	/// <param name="source">The source element.</param>
	/// <param name="value">The value to scale.</param>
	/// <returns>The scaled value.</returns>
	public static Point ScaleLogicalValue(this IDpiAwareElement source, Point value)
	{
		// Validate state
		if (source == null)
			throw new ArgumentNullException(nameof(source));

		// Perform the operation
		return DpiHelper.ScalePoint(value, source.DpiScaleFactor);
	}

	/// <summary>Scales a logically-dependent <see cref="Padding"/> value for the current DPI scale factor.</summary>
	/// <param name="source">The source element.</param>
	/// <param name="value">The value to scale.</param>
	/// <returns>The scaled value.</returns>
	public static Padding ScaleLogicalValue(this IDpiAwareElement source, Padding value)
	{
		// Validate state
		if (source == null)
			throw new ArgumentNullException(nameof(source));

		// Perform the operation
		return DpiHelper.ScalePadding(value, source.DpiScaleFactor);
	}

	/// <summary>Scales a logically-dependent <see cref="Padding"/> value for the current DPI scale factor.</summary>
	/// <param name="source">The source element.</param>
	/// <param name="value">The value to scale.</param>
	/// <returns>The scaled value.</returns>
	public static System.Windows.Forms.Padding ScaleLogicalValue(this IDpiAwareElement source, System.Windows.Forms.Padding value)
	{
		// Validate state
		if (source == null)
			throw new ArgumentNullException(nameof(source));

		// Perform the operation
		return DpiHelper.ScalePadding(value, source.DpiScaleFactor);
	}

	/// <summary>Scales a logically-dependent <see cref="Rectangle"/> value for the current DPI scale factor.</summary>
	/// <param name="source">The source element.</param>
	/// <param name="value">The value to scale.</param>
	/// <returns>The scaled value.</returns>
	public static Rectangle ScaleLogicalValue(this IDpiAwareElement source, Rectangle value)
	{
		// Validate state
		if (source == null)
			throw new ArgumentNullException(nameof(source));

		// Perform the operation
		return DpiHelper.ScaleRectangle(value, source.DpiScaleFactor);
	}

	/// <summary>
	/// Synchronizes the <see cref="IDpiAwareElement.DpiScaleFactor"/> property value with the values of child elements.
	/// </summary>
	/// <remarks>
	/// If a <see cref="Control"/>'s <see cref="IDpiAwareElement.LogicalDpiScaleFactor"/> is changed to a new scale factor, but
	/// its child elements still have the previous scale factor, issues can occur as a the control is loaded and rendered.
	/// Typically, this issue arises when a control is marked with the designer as DPI-aware, a different <see cref="IDpiAwareElement.LogicalDpiScaleFactor"/> is set after construction but before
	/// loading and rendering, and the control contains child controls such as an <i>ImageList</i>,
	/// <id>ImageCollection</id>, etc.
	/// </remarks>
	/// <param name="source">The source element.</param>
	public static void SynchronizeScaleFactorWithChildren(this IDpiAwareElement source)
	{
		// Synchronize child items when the DPI scale changed
		// NOTE: This is necessary because items may divide sizes by the container's scale factor during the
		// rendering or other preparation process, which ultimately causes insufficient sizes to be used when
		// rendering resulting in truncated visuals.  We cannot just update the existing DpiScaleFactor property
		// because it is read-only, but that technique could also have been used.
		if (source is IUIElement uiElement)
		{
			// The children are copied into a list before the loop, so a child that changes the
			// collection while handling the new scale cannot break the enumeration. A null
			// Children collection is treated as empty.
			foreach (var child in uiElement.Children?.OfType<IUIElement>().ToList() ?? Enumerable.Empty<IUIElement>())
			{
				// Only children whose factor differs are notified, so a child already on the
				// container's scale is not scaled a second time and calling this method again does
				// no extra work.
				if (child.DpiScaleFactor != source.DpiScaleFactor)
					child.DpiScaleChanged(source.DpiScaleFactor);
			}
		}

		// Controls are notified through the helper as well, because child controls are not always
		// reached through Children; this also covers a Control that is not an IUIElement.
		if (source is Control control)
			DpiHelper.NotifyControlsDpiScaleChanged(control, source.DpiScaleFactor, true);
	}
}
