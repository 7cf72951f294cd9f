namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Provides the keys of the margins that every editor view has.
	/// </summary>
	public static class EditorViewMarginKeys {

		/// <summary>The key of the indicator margin.</summary>
		public const string Indicator = "Indicator";

		/// <summary>The key of the line number margin.</summary>
		public const string LineNumber = "LineNumber";

		/// <summary>The key of the outlining margin.</summary>
		public const string Outlining = "Outlining";

		/// <summary>The key of the ruler margin.</summary>
		public const string Ruler = "Ruler";

		/// <summary>The key of the selection margin.</summary>
		public const string Selection = "Selection";

		/// <summary>The key of the word wrap glyph margin.</summary>
		public const string WordWrapGlyph = "WordWrapGlyph";

	}

}
