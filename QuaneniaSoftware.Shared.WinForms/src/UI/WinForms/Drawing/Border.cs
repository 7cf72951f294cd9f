using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents the border used to outline a rectangular element.
/// </summary>
[System.ComponentModel.Editor("QuaneniaSoftware.Products.Shared.Design.Editors.BorderEditor, QuaneniaSoftware.Shared.WinForms.DesignTools.Server, Version=25.1.1.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(System.Drawing.Design.UITypeEditor))]
[TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
public abstract class Border : ICloneable
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Border"/> class.
	/// </summary>
	protected Border()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Border"/> class.
	/// </summary>
	/// <param name="copyFrom">A <see cref="Border"/> to copy settings from.</param>
	[SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "For future use for clone pattern.")]
	protected Border(Border copyFrom)
	{
	}

	/// <summary>
	/// Clones the object.
	/// </summary>
	/// <returns>The clone of the object.</returns>
	object ICloneable.Clone()
		=> Clone();

	/// <summary>
	/// Clones the object.
	/// </summary>
	/// <returns>The clone of the object.</returns>
	public abstract Border Clone();

	/// <summary>
	/// Draws the border.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> bounds of the item the border is drawn for.</param>
	public virtual void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle bounds)
		=> Draw(g, bounds, Sides.All);

	/// <summary>
	/// Draws the border.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> bounds of the item the border is drawn for.</param>
	/// <param name="sides">A <see cref="Sides"/> enumeration value that specifies the sides to draw.</param>
	public abstract void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, Sides sides);

	/// <summary>
	/// Returns a value indicating whether the specified object is equal to the current object instance.
	/// </summary>
	/// <param name="obj">The object to compare against the current object.</param>
	/// <returns>
	/// <c>true</c> if the specified object is equal to the current object instance; otherwise, <c>false</c>.
	/// </returns>
	public override bool Equals(object? obj)
	{
		// Null and non-Border objects fail this test.
		if (obj is not Border)
			return false;

		// Unlike BackgroundFill, the runtime type is not compared here, so at this level every
		// Border is equal to every other Border, whatever its derived type.
		return true;
	}

	/// <summary>
	/// Returns the hash code of the object.
	/// </summary>
	/// <returns>The hash code of the object.</returns>
	public override int GetHashCode()
		=> base.GetHashCode();

	/// <summary>
	/// Returns the border width used by the border.
	/// </summary>
	/// <returns>The border width used by the border.</returns>
	public abstract int GetBorderWidth();

	/// <summary>
	/// Returns the remaining rectangle inside the border.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to use for drawing purposes.</param>
	/// <param name="bounds">The initial bounding rectangle.</param>
	public virtual System.Drawing.Rectangle GetInnerBounds(System.Drawing.Graphics g, System.Drawing.Rectangle bounds)
		=> GetInnerBounds(g, bounds, Sides.All);

	/// <summary>
	/// Returns the remaining rectangle inside the border.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to use for drawing purposes.</param>
	/// <param name="bounds">The initial bounding rectangle.</param>
	/// <param name="sides">A <see cref="Sides"/> enumeration value that specifies the sides drawn on the border.</param>
	public virtual System.Drawing.Rectangle GetInnerBounds(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, Sides sides)
	{
		// A single width is applied to every selected side.
		var borderWidth = GetBorderWidth();
		// Rectangle is a struct, so the caller's bounds are left unchanged.
		var result = bounds;

		if (sides.HasFlag(Sides.Top))
		{
			// For the top and left sides, the origin moves inward and the size shrinks by the same
			// amount. This keeps the far edge in place.
			result.Offset(0, borderWidth);
			result.Height -= borderWidth;
		}

		if (sides.HasFlag(Sides.Left))
		{
			result.Offset(borderWidth, 0);
			result.Width -= borderWidth;
		}

		// For the bottom and right sides, only the size shrinks and the origin stays put. With
		// bounds (10,20,100,50), width 2 and Top|Left|Bottom|Right, the result is (12,22,96,46).
		if (sides.HasFlag(Sides.Bottom))
			result.Height -= borderWidth;
		if (sides.HasFlag(Sides.Right))
			result.Width -= borderWidth;

		// Nothing clamps the result. A border wider than half the bounds yields a negative Width
		// or Height, which is returned as is.
		return result;
	}

	/// <summary>
	/// Returns the primary color of the border.
	/// </summary>
	/// <returns>The <see cref="System.Drawing.Color"/> of the border.</returns>
	public abstract System.Drawing.Color GetPrimaryColor();

	/// <summary>
	/// Raises the <see cref="PropertyChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains event data.</param>
	protected virtual void OnPropertyChanged(EventArgs e)
		=> PropertyChanged?.Invoke(this, e);

	/// <summary>
	/// Occurs after a property is changed.
	/// </summary>
	[Category("Action"), Description("Occurs after a property is changed.")]
	public event EventHandler? PropertyChanged;
}
