using QuaneniaSoftware.Text;
using System.Drawing;
using QuaneniaSoftware.Text.RegularExpressions;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.Text.Tagging {
	/// <summary>
	/// Represents a glyph that can draw at the left side of a view line.
	/// </summary>
	public interface IIndicatorTag : ITag
	{
		/// <summary>
		/// Gets or sets the content provider for use with the tagged indicator glyph.
		/// </summary>
		/// <value>The <see cref="IContentProvider"/> for the tagged indicator glyph.</value>
		IContentProvider ContentProvider { get; set; }

		/// <summary>
		/// Draws the line indicator for the tagger.
		/// </summary>
		/// <param name="context">The <see cref="TextViewDrawContext"/> to use when performing the draw operation.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> being drawn.</param>
		/// <param name="tagRange">The <see cref="TagSnapshotRange{TagT}"/> representing the range covered by the  <see cref="ITextViewLine"/>.</param>
		/// <param name="bounds">Available <see cref="Rectangle"/> in which to draw.</param>
		void DrawGlyph(TextViewDrawContext context, ITextViewLine viewLine, TagSnapshotRange<IIndicatorTag> tagRange, Rectangle bounds);

		/// <summary>
		/// Gets or sets any user-defined object.
		/// </summary>
		/// <value>The user-supplied object.</value>
		object Tag { get; set; }
	}

}
