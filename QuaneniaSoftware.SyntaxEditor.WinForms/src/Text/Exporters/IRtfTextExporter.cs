namespace QuaneniaSoftware.Text.Exporters {

	/// <summary>
	/// Represents an exporter that writes text as RTF.
	/// </summary>
	public interface IRtfTextExporter : ITextExporter {

		/// <summary>
		/// Gets or sets the name of the font family of the exported text.
		/// </summary>
		/// <value>The name of the font family of the exported text.</value>
		string FontFamily { get; set; }

		/// <summary>
		/// Gets or sets the size in points of the font of the exported text.
		/// </summary>
		/// <value>The size in points of the font of the exported text.</value>
		double FontSizeInPoints { get; set; }

	}

}
