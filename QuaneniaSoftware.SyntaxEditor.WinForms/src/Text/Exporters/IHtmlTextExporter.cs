namespace QuaneniaSoftware.Text.Exporters {

	/// <summary>
	/// Represents an exporter that writes text as HTML.
	/// </summary>
	public interface IHtmlTextExporter : ITextExporter {

		/// <summary>
		/// Gets or sets the title of an exported HTML page.
		/// </summary>
		/// <value>The title of an exported HTML page.</value>
		string Title { get; set; }

	}

}
