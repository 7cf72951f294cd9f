using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {
	/// <summary>
	/// Represents a collection of <see cref="IColumnGuide"/> instances.
	/// </summary>
	public class ColumnGuideCollection : ObservableCollection<IColumnGuide>, IColumnGuideCollection {
		
		/// <summary>
		/// Adds the specified column.
		/// </summary>
		/// <param name="column">The column.</param>
		public IColumnGuide Add(Int32 column) {
			// Column placement, a solid line, 1 pixel thick and a null color. A negative column
			// still throws ArgumentOutOfRangeException from the ColumnGuide constructor, before
			// anything is added.
			return this.Add(ColumnGuidePlacement.Column, column, QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind.Solid, 1, null);
		}
		
		/// <summary>
		/// Adds the specified column.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <param name="lineKind">The edge kind of the guide line.</param>
		public IColumnGuide Add(Int32 column, QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind lineKind) {
			// Same defaults as the column-only overload, except for the line kind.
			return this.Add(ColumnGuidePlacement.Column, column, lineKind, 1, null);
		}
		
		/// <summary>
		/// Adds the specified column guide.
		/// </summary>
		/// <param name="placement">The <see cref="ColumnGuidePlacement"/> that indicates how the offset given by placementValue is interpreted.</param>
		/// <param name="placementValue">The relative offset of the guide depending on the indicated placement.</param>
		/// <param name="lineKind">The edge kind of the guide line.</param>
		/// <param name="thickness">The thickness in pixels of the column guide.</param>
		/// <param name="color">The color of the guide line.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="placementValue"/> is less than zero.</para> -or-
		/// <para><paramref name="thickness"/> is less than or equal to zero.</para>
		/// </exception>
		public IColumnGuide Add(ColumnGuidePlacement placement, Int32 placementValue, QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind lineKind, Int32 thickness, Nullable<Color> color) {
			
			// Create a guide
			var guide = new ColumnGuide(placement, placementValue, lineKind, thickness, color);

			// Add to collection
			this.Add(guide);
			
			// The guide is built before it is added, so invalid arguments leave the collection
			// unchanged. Duplicates are not checked, so the same column can be added twice. The
			// returned instance is the one to pass to Remove.
			return guide;
		}

	}
}
