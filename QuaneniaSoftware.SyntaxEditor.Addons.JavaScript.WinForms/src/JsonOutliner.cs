using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	/// <summary>
	/// Represents an <see cref="IOutliner"/> that can parse JSON documents to create an
	/// <see cref="IOutliningSource"/>.
	/// </summary>
	public class JsonOutliner : IOutliner {

		/// <summary>
		/// Returns a <see cref="IOutliningSource"/> for the specified snapshot.
		/// </summary>
		/// <returns>
		/// A <see cref="IOutliningSource"/> for the specified snapshot; or a null reference
		/// (<see langword="Nothing" /> in Visual Basic) if one could not be determined.
		/// </returns>
		public IOutliningSource GetOutliningSource(ITextSnapshot snapshot) {
			// A null result means outlining cannot be determined yet, for example before a parse
			// has produced JSON parse data.
			if (snapshot != null) {
				var document = snapshot.Document as ICodeDocument;
				if (document != null) {
					var parseData = document.ParseData as IJsonParseData;
					if (parseData != null) {
						// Nodes are built against the snapshot that was parsed, then translated so
						// offsets match the snapshot being shown even if edits happened since.
						var outliningSource = new JsonOutliningSource(parseData.Snapshot);
						outliningSource.AddNodesFromParseData(parseData);
						outliningSource.TranslateTo(snapshot);
						return outliningSource;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the <see cref="AutomaticOutliningUpdateTrigger"/>.
		/// </summary>
		public AutomaticOutliningUpdateTrigger UpdateTrigger {
			// Outlining is rebuilt only when new parse data arrives, not on every keystroke.
			get { return AutomaticOutliningUpdateTrigger.ParseDataChanged; }
		}
	}
}
