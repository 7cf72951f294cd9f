using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Represents a control that shows a grid of color swatches and lets the user pick one.
/// </summary>
/// <remarks>
/// The palette has a row of grays from white to black above rows of eight hues, from light to dark.
/// A click or the arrow keys select a swatch; the <see cref="Control.Click"/> and <see cref="Control.KeyDown"/>
/// events tell the owner.
/// </remarks>
[ToolboxItem(false)]
public class ColorPalettePicker : Control
{
	private const int ColumnCount = 8;
	private static readonly double[] Lightnesses = { 0.85, 0.7, 0.5, 0.35, 0.2 };
	private static readonly Color[] PaletteColors = CreatePalette();

	private int selectedIndex;

	/// <summary>
	/// Initializes a new instance of the <see cref="ColorPalettePicker"/> class.
	/// </summary>
	public ColorPalettePicker()
	{
		SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
			| ControlStyles.Selectable | ControlStyles.UserPaint, true);
		BackColor = SystemColors.Window;
	}

	/// <summary>
	/// Gets the colors of the palette, row by row.
	/// </summary>
	[Browsable(false)]
	public Color[] Colors => (Color[])PaletteColors.Clone();

	/// <summary>
	/// Gets or sets the selected <see cref="Color"/>. A color that is not in the palette is ignored.
	/// </summary>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Color SelectedColor
	{
		get => PaletteColors[selectedIndex];
		set
		{
			int index = Array.FindIndex(PaletteColors, c => c.ToArgb() == value.ToArgb());
			if (index >= 0)
				Select(index);
		}
	}

	private static int RowCount => PaletteColors.Length / ColumnCount;

	/// <summary>
	/// Returns the bounds of the swatch at the specified palette index.
	/// </summary>
	/// <param name="index">The index of the swatch.</param>
	/// <returns>The bounds in client coordinates.</returns>
	public Rectangle GetSwatchBounds(int index)
	{
		var client = ClientRectangle;
		int column = index % ColumnCount;
		int row = index / ColumnCount;
		int left = client.Width * column / ColumnCount;
		int top = client.Height * row / RowCount;
		return Rectangle.FromLTRB(left, top, client.Width * (column + 1) / ColumnCount, client.Height * (row + 1) / RowCount);
	}

	/// <inheritdoc />
	protected override bool IsInputKey(Keys keyData)
	{
		switch (keyData & Keys.KeyCode)
		{
			case Keys.Left:
			case Keys.Right:
			case Keys.Up:
			case Keys.Down:
				return true;
		}
		return base.IsInputKey(keyData);
	}

	/// <inheritdoc />
	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		Invalidate();
	}

	/// <inheritdoc />
	protected override void OnKeyDown(KeyEventArgs e)
	{
		int column = selectedIndex % ColumnCount;
		int row = selectedIndex / ColumnCount;
		switch (e.KeyCode)
		{
			case Keys.Left:
				column = (column + ColumnCount - 1) % ColumnCount;
				break;
			case Keys.Right:
				column = (column + 1) % ColumnCount;
				break;
			case Keys.Up:
				row = (row + RowCount - 1) % RowCount;
				break;
			case Keys.Down:
				row = (row + 1) % RowCount;
				break;
		}
		Select((row * ColumnCount) + column);
		base.OnKeyDown(e);
	}

	/// <inheritdoc />
	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);
		Invalidate();
	}

	/// <inheritdoc />
	protected override void OnMouseDown(MouseEventArgs e)
	{
		// The swatch is selected before the Click event that follows, so Click handlers read the new color.
		for (int index = 0; index < PaletteColors.Length; index++)
		{
			if (GetSwatchBounds(index).Contains(e.Location))
			{
				Select(index);
				break;
			}
		}
		if (CanFocus)
			Focus();
		base.OnMouseDown(e);
	}

	/// <inheritdoc />
	protected override void OnPaint(PaintEventArgs e)
	{
		var g = e.Graphics;
		g.Clear(BackColor);
		for (int index = 0; index < PaletteColors.Length; index++)
		{
			var bounds = GetSwatchBounds(index);
			bounds.Inflate(-2, -2);
			SolidColorBackgroundFill.Draw(g, bounds, PaletteColors[index]);
			SimpleBorder.Draw(g, bounds, SimpleBorderStyle.Solid, SystemColors.ControlDark);
		}

		// The selected swatch is outlined in the highlight color, dotted while the control has no focus.
		var selectedBounds = GetSwatchBounds(selectedIndex);
		SimpleBorder.Draw(g, selectedBounds, Focused ? SimpleBorderStyle.DoubleSolid : SimpleBorderStyle.Dotted, SystemColors.Highlight);
		base.OnPaint(e);
	}

	private static Color[] CreatePalette()
	{
		var colors = new Color[ColumnCount * (Lightnesses.Length + 1)];
		for (int column = 0; column < ColumnCount; column++)
		{
			// The first row runs from white to black; the hue rows follow, 45 degrees apart.
			int gray = 255 - (255 * column / (ColumnCount - 1));
			colors[column] = Color.FromArgb(gray, gray, gray);
			for (int row = 0; row < Lightnesses.Length; row++)
				colors[((row + 1) * ColumnCount) + column] = UIColor.FromAhls(255, column * 360.0 / ColumnCount, Lightnesses[row], 1).ToColor();
		}
		return colors;
	}

	private void Select(int index)
	{
		if (selectedIndex == index)
			return;
		selectedIndex = index;
		Invalidate();
	}
}
