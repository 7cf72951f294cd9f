namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies the pointer event of a view's canvas that the editor raises as its own.
	/// </summary>
	internal enum ViewMouseEventKind {

		/// <summary>A button is pressed.</summary>
		Down,

		/// <summary>The pointer moves.</summary>
		Move,

		/// <summary>A button is released.</summary>
		Up,

		/// <summary>A button is pressed twice.</summary>
		DoubleClick,

	}

}
