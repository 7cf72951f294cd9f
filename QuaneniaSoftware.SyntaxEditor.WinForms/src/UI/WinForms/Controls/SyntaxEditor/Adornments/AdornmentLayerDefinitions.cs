using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments {

	/// <summary>
	/// Provides the definitions of the layers that every text view has, from the bottom up.
	/// </summary>
	public static class AdornmentLayerDefinitions {

		/// <summary>
		/// Gets the layer of the current line highlight, below everything else.
		/// </summary>
		public static readonly AdornmentLayerDefinition CurrentLine = new AdornmentLayerDefinition("CurrentLine", new Ordering("Highlight", OrderPlacement.Before));

		/// <summary>
		/// Gets the layer of highlights behind the text, such as search results and the outlining margin's region.
		/// </summary>
		public static readonly AdornmentLayerDefinition Highlight = new AdornmentLayerDefinition("Highlight", new Ordering("Selection", OrderPlacement.Before));

		/// <summary>
		/// Gets the layer of the selection.
		/// </summary>
		public static readonly AdornmentLayerDefinition Selection = new AdornmentLayerDefinition("Selection", new Ordering("TextBackground", OrderPlacement.Before));

		/// <summary>
		/// Gets the layer of the backgrounds and borders of highlighted text.
		/// </summary>
		public static readonly AdornmentLayerDefinition TextBackground = new AdornmentLayerDefinition("TextBackground", new Ordering("Text", OrderPlacement.Before));

		/// <summary>
		/// Gets the layer of the guides drawn behind the text: indentation and column guides.
		/// </summary>
		public static readonly AdornmentLayerDefinition Guides = new AdornmentLayerDefinition("Guides", new Ordering("Text", OrderPlacement.Before), new Ordering("TextBackground", OrderPlacement.After));

		/// <summary>
		/// Gets the layer of the text.
		/// </summary>
		public static readonly AdornmentLayerDefinition Text = new AdornmentLayerDefinition("Text", new Ordering("Decorations", OrderPlacement.Before));

		/// <summary>
		/// Gets the layer of the decorations drawn over the text, such as squiggle lines and intra-text adornments.
		/// </summary>
		public static readonly AdornmentLayerDefinition Decorations = new AdornmentLayerDefinition("Decorations", new Ordering("Caret", OrderPlacement.Before));

		/// <summary>
		/// Gets the layer of the carets.
		/// </summary>
		public static readonly AdornmentLayerDefinition Caret = new AdornmentLayerDefinition("Caret", new Ordering("OverlayPanes", OrderPlacement.Before));

		/// <summary>
		/// Gets the layer of the overlay panes, above everything else.
		/// </summary>
		public static readonly AdornmentLayerDefinition OverlayPanes = new AdornmentLayerDefinition("OverlayPanes");

	}

}
