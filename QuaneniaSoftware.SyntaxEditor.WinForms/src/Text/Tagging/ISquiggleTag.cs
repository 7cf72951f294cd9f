using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.Text.Tagging {
	/// <summary>
	/// Represents a squiggle tag.
	/// </summary>
	public interface ISquiggleTag : ITag
	{
		/// <summary>
		/// Gets or sets the classification type used for drawing the squiggle and the area around it.
		/// </summary>
		/// <value>An <see cref="QuaneniaSoftware.Text.IClassificationType"/> defining the characteristics of the squiggle.</value>
		QuaneniaSoftware.Text.IClassificationType ClassificationType { get; set; }

		/// <summary>
		/// Gets or sets the content provider for use with the tagged squiggle.
		/// </summary>
		/// <value>The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IContentProvider"/> for the tagged squiggle.</value>
		/// <remarks>If this value is not a <c>null</c> reference, it takes precedence over the 
		/// <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.IContentProvider"/> property of any squiggle taggers.</remarks>
		IContentProvider ContentProvider { get; set; }
	}}
