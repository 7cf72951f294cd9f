using System;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {
	/// <summary>
	/// Represents a column guide that defines a line drawn at a specific location within editor views.
	/// </summary>
	public class ColumnGuide : IColumnGuide {
		
		// Private fields
		private readonly Nullable<Color> color;
		/// <summary>
		/// The fields are readonly and have no setters, so a guide cannot change after
		/// construction; to change a guide, replace it in its collection.
		/// </summary>
		private readonly QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind lineKind;
		private readonly ColumnGuidePlacement placement;
		private readonly Int32 placementValue;
		private readonly Int32 thickness;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnGuide"/> class.
		/// </summary>
		/// <param name="placement">The <see cref="ColumnGuidePlacement"/> that indicates how the offset given by placementValue is interpreted.</param>
		/// <param name="placementValue">The relative offset of the guide depending on the indicated placement.</param>
		/// <param name="lineKind">The edge kind of the guide line.</param>
		/// <param name="thickness">The thickness in pixels of the column guide.</param>
		/// <param name="color">The color used to draw the guide line.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="placementValue"/> is less than zero.</para> -or-
		/// <para><paramref name="thickness"/> is less than or equal to zero.</para>
		/// </exception>
		public ColumnGuide(ColumnGuidePlacement placement, Int32 placementValue, QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind lineKind, Int32 thickness, Nullable<Color> color) {
			// Zero is accepted, so a guide can sit at offset 0; only negatives are rejected. Both
			// checks run before any field is assigned.
			if (placementValue < 0) throw new ArgumentOutOfRangeException("placementValue", "Must be greater than or equal to zero");
			// A guide must be at least one pixel thick.
			if (thickness <= 0) throw new ArgumentOutOfRangeException("thickness", "Must be greater than zero");
			this.placement = placement;
			this.placementValue = placementValue;
			this.lineKind = lineKind;
			this.thickness = thickness;
			// A null color is stored as given; this class assigns no fallback color.
			this.color = color;
		}

		/// <summary>
		/// Gets the color used to draw the guide line.
		/// </summary>
		/// <value>The color used to draw the guide line.</value>
		public Nullable<Color> Color { get { return this.color; } }

		/// <summary>
		/// Gets the <see cref="QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind"/> used to draw the guide.
		/// </summary>
		/// <value>The kind of line.</value>
		public QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind LineKind { get { return this.lineKind; } }

		/// <summary>
		/// Gets the <see cref="ColumnGuidePlacement"/> that indicates how the offset given by <see cref="PlacementValue"/> is interpreted.
		/// </summary>
		/// <value>The <see cref="ColumnGuidePlacement"/> that indicates how the offset given by <see cref="PlacementValue"/> is interpreted.</value>
		public ColumnGuidePlacement Placement { get { return this.placement; } }

		/// <summary>
		/// Gets the relative offset of the guide depending on the indicated <see cref="Placement"/>.
		/// </summary>
		/// <value>The relative offset of the guide depending on the indicated <see cref="ColumnGuide.Placement"/>.</value>
		public Int32 PlacementValue { get { return this.placementValue; } }

		/// <summary>
		/// Gets the thickness of the column guide.
		/// </summary>
		/// <value>The thickness of the column guide.</value>
		public Int32 Thickness { get { return this.thickness; } }

	}
}
