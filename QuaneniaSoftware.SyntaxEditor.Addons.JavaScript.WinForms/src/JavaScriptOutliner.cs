using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	/// <summary>
	/// Represents an outliner for the JavaScript language.
	/// </summary>
	public class JavaScriptOutliner : IOutliner {

		/// <summary>
		/// Gets the outlining source for the specified snapshot which has just been created.
		/// </summary>
		/// <param name="snapshot">The snapshot being initially parsed.</param>
		/// <returns>The outlining source, or <c>null</c> if one cannot be created.</returns>
		public IOutliningSource GetOutliningSource(ITextSnapshot snapshot) {
			if ((snapshot != null) && (snapshot.Document is ICodeDocument)) {
				// Can access parse data
				IJavaScriptParseData parseData = ((ICodeDocument)snapshot.Document).ParseData as IJavaScriptParseData;
				// Only parse data of the JavaScript kind can supply outlining nodes. Any other
				// kind yields no source.
				if (parseData != null) {
					// Create an outlining source
					JavaScriptOutliningSource outliningSource = new JavaScriptOutliningSource(((IParseErrorProvider)parseData).Snapshot);

					// Add nodes from parse data
					outliningSource.AddNodesFromParseData(parseData);

					// Translate them to the latest snapshot
					outliningSource.TranslateTo(snapshot);
					// The nodes come from the snapshot that was parsed, which can lag behind the
					// snapshot passed in. The translation step moves their ranges onto the newer
					// text before the source is handed out.
					return outliningSource;
				}
			}

			// Unable to create an outliner
			return null;
		}

		/// <summary>
		/// Gets when this language will automatically trigger an update of the outlining source. 
		/// </summary>
		/// <value>The update trigger type.</value>
		public AutomaticOutliningUpdateTrigger UpdateTrigger {
			// Outlining is rebuilt only when new parse data arrives. Typing alone does not rebuild
			// it.
			get { return AutomaticOutliningUpdateTrigger.ParseDataChanged; }
		}

	}
}
