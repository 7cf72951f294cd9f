using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents the collection of <see cref="IColumnGuide"/> objects that an editor draws, which notifies when it changes.
	/// </summary>
	public interface IColumnGuideCollection : IList<IColumnGuide>, INotifyCollectionChanged {

		/// <summary>
		/// Adds a solid, one pixel guide at a column.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <returns>The <see cref="IColumnGuide"/> that was added.</returns>
		IColumnGuide Add(Int32 column);

		/// <summary>
		/// Adds a one pixel guide at a column.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <param name="lineKind">How the guide is drawn.</param>
		/// <returns>The <see cref="IColumnGuide"/> that was added.</returns>
		IColumnGuide Add(Int32 column, QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind lineKind);

		/// <summary>
		/// Adds a guide.
		/// </summary>
		/// <param name="placement">How the guide is placed.</param>
		/// <param name="placementValue">The column or other value that places the guide.</param>
		/// <param name="lineKind">How the guide is drawn.</param>
		/// <param name="thickness">The thickness of the guide.</param>
		/// <param name="color">The color of the guide, or <c>null</c> for the default.</param>
		/// <returns>The <see cref="IColumnGuide"/> that was added.</returns>
		IColumnGuide Add(ColumnGuidePlacement placement, Int32 placementValue, QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind lineKind, Int32 thickness, Nullable<Color> color);

	}

}
