using System.Collections.Generic;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {

	/// <summary>
	/// Represents a code document that <see cref="SyntaxEditor"/> controls show and edit: a <see cref="CodeDocument"/> that
	/// knows the views showing it and has an outlining manager.
	/// </summary>
	public class EditorDocument : CodeDocument, IEditorDocument {

		private readonly List<EditorView> editorViews = new List<EditorView>();
		private Indicators.IIndicatorManager indicatorManager;
		private OutliningManager outliningManager;
		private OutliningMode outliningMode = OutliningMode.Automatic;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorDocument"/> class.
		/// </summary>
		public EditorDocument() {
		}

		/// <summary>
		/// Gets the editor views that show the document.
		/// </summary>
		/// <value>The <see cref="EditorView"/> objects, in the order they opened.</value>
		public IList<EditorView> EditorViews {
			get { return editorViews; }
		}

		/// <summary>
		/// Gets the indicator manager of the document, which is created on first use.
		/// </summary>
		/// <value>The <see cref="Indicators.IIndicatorManager"/>.</value>
		public Indicators.IIndicatorManager IndicatorManager {
			get {
				if (indicatorManager == null)
					indicatorManager = new QuaneniaSoftware.Internal.IndicatorManager(this);
				return indicatorManager;
			}
		}

		/// <summary>
		/// Gets the outlining manager of the document, which is created on first use.
		/// </summary>
		/// <value>The <see cref="IOutliningManager"/>.</value>
		public IOutliningManager OutliningManager {
			get {
				if (outliningManager == null)
					outliningManager = new OutliningManager(this) { ActiveMode = outliningMode };
				return outliningManager;
			}
		}

		/// <summary>
		/// Gets or sets the outlining mode that the document allows; setting it also sets the outlining manager's active mode.
		/// </summary>
		/// <value>An <see cref="Outlining.OutliningMode"/> value. The default is <see cref="OutliningMode.Automatic"/>.</value>
		public OutliningMode OutliningMode {
			get { return outliningMode; }
			set {
				if (outliningMode == value)
					return;
				outliningMode = value;
				if (outliningManager != null)
					outliningManager.ActiveMode = value;
			}
		}

	}

}
