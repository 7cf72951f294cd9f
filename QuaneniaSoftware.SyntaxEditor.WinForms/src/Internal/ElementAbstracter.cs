using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Holds the <see cref="SyntaxEditor"/> whose elements it stands for.
	/// </summary>
	internal class ElementAbstracter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ElementAbstracter"/> class.
		/// </summary>
		/// <param name="syntaxEditor">The editor.</param>
		public ElementAbstracter(SyntaxEditor syntaxEditor)
		{
			SyntaxEditor = syntaxEditor ?? throw new ArgumentNullException(nameof(syntaxEditor));
		}

		/// <summary>
		/// Gets the editor.
		/// </summary>
		public SyntaxEditor SyntaxEditor { get; }
	}
}
