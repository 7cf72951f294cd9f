using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments {

	/// <summary>
	/// Represents the method that draws an adornment.
	/// </summary>
	/// <param name="context">The <see cref="TextViewDrawContext"/> to draw in.</param>
	/// <param name="adornment">The <see cref="IAdornment"/> to draw.</param>
	public delegate void DrawAdornmentCallback(TextViewDrawContext context, IAdornment adornment);

}
