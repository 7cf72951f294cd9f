using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents the brush used to paint the background of a rectangular element.
/// </summary>
[System.ComponentModel.Editor("QuaneniaSoftware.Products.Shared.Design.Editors.BackgroundFillEditor, QuaneniaSoftware.Shared.WinForms.DesignTools.Server, Version=25.1.1.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(System.Drawing.Design.UITypeEditor))]
[TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
public abstract class BackgroundFill : ICloneable
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BackgroundFill"/> class.
	/// </summary>
	protected BackgroundFill()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BackgroundFill"/> class.
	/// </summary>
	/// <param name="copyFrom">A <see cref="BackgroundFill"/> to copy settings from.</param>
	[SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "For future use for clone pattern.")]
	protected BackgroundFill(BackgroundFill copyFrom)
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
	public abstract BackgroundFill Clone();

	/// <summary>
	/// Draws the filled background.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> bounds of the item the filled background is drawn for.</param>
	public void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle bounds)
		=> DrawScaled(g, bounds, bounds, Sides.Top, DrawingHelper.UnscaledFactor);

	/// <summary>
	/// Draws the filled background.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> bounds of the item the filled background is drawn for.</param>
	/// <param name="brushBounds">The <see cref="System.Drawing.Rectangle"/> bounds used to draw the brush.</param>
	public void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.Rectangle brushBounds)
		=> DrawScaled(g, bounds, brushBounds, Sides.Top, DrawingHelper.UnscaledFactor);

	/// <summary>
	/// Draws the filled background.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> bounds of the item the filled background is drawn for.</param>
	/// <param name="side">A <see cref="Sides"/> enumeration value that specifies the side to draw for.</param>
	public void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, Sides side)
		=> DrawScaled(g, bounds, bounds, side, DrawingHelper.UnscaledFactor);

	/// <summary>
	/// Draws the filled background.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> bounds of the item the filled background is drawn for.</param>
	/// <param name="brushBounds">The <see cref="System.Drawing.Rectangle"/> bounds used to draw the brush.</param>
	/// <param name="side">A <see cref="Sides"/> enumeration value that specifies the side to draw for.</param>
	public void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.Rectangle brushBounds, Sides side)
		=> DrawScaled(g, bounds, brushBounds, side, DrawingHelper.UnscaledFactor);

	/// <summary>
	/// Draws the filled background.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> bounds of the item the filled background is drawn for.</param>
	/// <param name="scaleFactor">The <see cref="System.Drawing.SizeF"/> factor that scales the width and height values.</param>
	public void DrawScaled(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.SizeF scaleFactor)
		=> DrawScaled(g, bounds, bounds, Sides.Top, scaleFactor);

	/// <summary>
	/// Draws the filled background.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> bounds of the item the filled background is drawn for.</param>
	/// <param name="brushBounds">The <see cref="System.Drawing.Rectangle"/> bounds used to draw the brush.</param>
	/// <param name="scaleFactor">The <see cref="System.Drawing.SizeF"/> factor that scales the width and height values.</param>
	public void DrawScaled(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.Rectangle brushBounds, System.Drawing.SizeF scaleFactor)
		=> DrawScaled(g, bounds, brushBounds, Sides.Top, scaleFactor);

	/// <summary>
	/// Draws the filled background.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> bounds of the item the filled background is drawn for.</param>
	/// <param name="brushBounds">The <see cref="System.Drawing.Rectangle"/> bounds used to draw the brush.</param>
	/// <param name="side">A <see cref="Sides"/> enumeration value that specifies the side to draw for.</param>
	/// <param name="scaleFactor">The <see cref="System.Drawing.SizeF"/> factor that scales the width and height values.</param>
	public abstract void DrawScaled(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.Rectangle brushBounds, Sides side, System.Drawing.SizeF scaleFactor);

	/// <summary>
	/// Draws the filled background.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> bounds of the item the filled background is drawn for.</param>
	/// <param name="side">A <see cref="Sides"/> enumeration value that specifies the side to draw for.</param>
	/// <param name="scaleFactor">The <see cref="System.Drawing.SizeF"/> factor that scales the width and height values.</param>
	public void DrawScaled(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, Sides side, System.Drawing.SizeF scaleFactor)
		=> DrawScaled(g, bounds, bounds, side, scaleFactor);

	/// <summary>
	/// Returns a value indicating whether the specified object is equal to the current object instance.
	/// </summary>
	/// <param name="obj">The object to compare against the current object.</param>
	/// <returns>
	/// <c>true</c> if the specified object is equal to the current object instance; otherwise, <c>false</c>.
	/// </returns>
	public override bool Equals(object? obj)
	{
		// Null is never equal to a fill.
		if (obj == null)
			return false;
		// This compares exact runtime types. Two fills of different derived classes are never
		// equal, even if one derives from the other.
		if (obj.GetType() != GetType())
			return false;

		// The base class holds no settings, so any two fills of the same runtime type are equal at
		// this level. Any comparison of fill settings must come from a derived override.
		return true;
	}

	/// <summary>
	/// Returns the <see cref="System.Drawing.Brush"/> used to paint the background side for the specified bounds.
	/// </summary>
	/// <param name="bounds">A <see cref="System.Drawing.Rectangle"/> in which to calculate the brush for.</param>
	/// <param name="side">A <see cref="Sides"/> enumeration value that specifies the side to draw.</param>
	public virtual System.Drawing.Brush? GetBrush(System.Drawing.Rectangle bounds, Sides side)
		=> null;

	/// <summary>
	/// Fills the bounds with the brush that <see cref="GetBrush"/> returns for the brush bounds; empty bounds paint nothing.
	/// </summary>
	/// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="System.Drawing.Rectangle"/> to fill.</param>
	/// <param name="brushBounds">The <see cref="System.Drawing.Rectangle"/> bounds used to make the brush.</param>
	/// <param name="side">A <see cref="Sides"/> enumeration value that specifies the side to draw for.</param>
	private protected void FillWithBrush(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.Rectangle brushBounds, Sides side)
	{
		if ((bounds.Width <= 0) || (bounds.Height <= 0))
			return;

		using var brush = GetBrush(brushBounds, side);
		g.FillRectangle(brush!, bounds);
	}

	/// <summary>
	/// Returns the hash code of the object.
	/// </summary>
	/// <returns>The hash code of the object.</returns>
	public override int GetHashCode()
		=> base.GetHashCode();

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
