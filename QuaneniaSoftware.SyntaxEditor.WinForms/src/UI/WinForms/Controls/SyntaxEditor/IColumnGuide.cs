using QuaneniaSoftware.Text;
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Represents a line drawn at a given column within a document.
	/// </summary>
	public interface IColumnGuide
	{
		/// <summary>
		/// Gets the color of the guide.
		/// </summary>
		/// <value>The <see cref="Nullable{T}"/> <see cref="System.Drawing.Color"/> value containing the color of the guide or <c>null</c> to use the default color.</value>
		Color? Color { get; }

		/// <summary>
		/// Gets the kind of line used to draw the guide.
		/// </summary>
		/// <value>A <see cref="QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind"/> value.</value>
		QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind LineKind { get; }

		/// <summary>
		/// Gets the column placement of the guide.
		/// </summary>
		/// <value>The <see cref="ColumnGuidePlacement"/> enum value indicating whether the placement is column based or absolute coordinates.</value>
		ColumnGuidePlacement Placement { get; }

		/// <summary>
		/// Gets the placement of the guide, either a column position or an absolute position.
		/// </summary>
		/// <value>An <see cref="int"/> containing the placement value in columns or in pixels depending on the <see cref="Placement"/> property.</value>
		int PlacementValue { get; }

		/// <summary>
		/// Gets the thickness of the guide.
		/// </summary>
		/// <value>An <see cref="int"/> containing the thickness value of the column guide in pixels.</value>
		int Thickness { get; }
	}}
