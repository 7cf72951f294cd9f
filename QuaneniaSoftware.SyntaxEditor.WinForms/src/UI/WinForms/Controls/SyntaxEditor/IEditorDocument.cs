using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a code document that <see cref="SyntaxEditor"/> controls show and edit.
	/// </summary>
	public interface IEditorDocument : ICodeDocument {

		/// <summary>
		/// Gets the editor views that show the document.
		/// </summary>
		/// <value>The <see cref="EditorView"/> objects, in the order they opened.</value>
		IList<EditorView> EditorViews { get; }

		/// <summary>
		/// Gets the indicator manager of the document: its bookmarks, breakpoints and current statement.
		/// </summary>
		/// <value>The <see cref="Indicators.IIndicatorManager"/>.</value>
		Indicators.IIndicatorManager IndicatorManager { get; }

		/// <summary>
		/// Gets the outlining manager of the document.
		/// </summary>
		/// <value>The <see cref="IOutliningManager"/>.</value>
		IOutliningManager OutliningManager { get; }

		/// <summary>
		/// Gets or sets the outlining mode that the document starts its outlining manager in.
		/// </summary>
		/// <value>An <see cref="Outlining.OutliningMode"/> value.</value>
		OutliningMode OutliningMode { get; set; }

	}

}
