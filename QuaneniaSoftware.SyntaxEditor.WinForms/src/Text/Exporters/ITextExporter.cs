namespace QuaneniaSoftware.Text.Exporters {
	using System.Collections.Generic;

	/// <summary>
	/// Represents an exporter that writes ranges of a snapshot, with their highlighting, in a data format such as HTML or RTF.
	/// </summary>
	public interface ITextExporter {

		/// <summary>
		/// Gets the data format, as named by <see cref="System.Windows.Forms.DataFormats"/>, in which the exporter writes.
		/// </summary>
		/// <value>The data format in which the exporter writes.</value>
		string DataFormat { get; }

		/// <summary>
		/// Exports ranges of a snapshot, one after another with a line break between them.
		/// </summary>
		/// <param name="snapshot">The <see cref="ITextSnapshot"/> whose text is exported.</param>
		/// <param name="ranges">The ranges to export.</param>
		/// <returns>The exported text; or <see langword="null"/> if there is no range.</returns>
		string Export(ITextSnapshot snapshot, ICollection<TextRange> ranges);

	}

}
